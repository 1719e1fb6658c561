/*
 * Holds one user's record as WebAPI builds it from server replies, plus the static settings that
 * WebAPI.getSettings fills in.
 */
using UnityEngine;

#region Serialize User Data
public class SpacemanUserData
{

	public int userId;
	public string userName;
	public string faceDataJsonString;
	public string poseDataJsonString;
	public string photoImgName;
	public Texture2D photoTexture;

	public SpacemanUserData ()
	{

	}

	/// <summary>
	/// Logs every field except photoTexture.
	/// </summary>
	public void DebugLog ()
	{
		string debugText = "[ID : " + userId + "] \n";
		debugText += "userName : " + userName + '\n';
		debugText += "photoName : " + photoImgName + '\n';
		debugText += "faceDataJsonString : " + faceDataJsonString + '\n';
		debugText += "poseDataJsonString : " + poseDataJsonString + '\n';
		Debug.Log (debugText);
	}
}

public static class SpacemanSettings
{
	/// <summary>
	/// Sent as get_amount by the data-flow test button, so requesting users before getSettings runs
	/// sends 0.
	/// </summary>
	public static int spacemanPerDay = 0;
	public static int playSeconds;
}
#endregion
