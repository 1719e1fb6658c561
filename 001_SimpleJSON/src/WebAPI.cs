/*
 * Bridges the app to a PHP back end and to the hosting web page. Awake prefixes the relative
 * endpoint paths with the domain picked by server. Requests are WWW form posts: apiUrl picks the
 * operation through a method field, and photoUploadUrl takes PNG uploads. Results go out as
 * SendMessage calls to callbackCatcher, so that object must be assigned before a request runs; the
 * flow scripts do this in Start. userId and sCode, set by the new-user step, ride along with the
 * later upload and set calls, so that step has to come first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WebAPI : MonoBehaviour
{

	/// <summary>
	/// A value other than the three checked in Awake leaves the endpoint paths relative and
	/// unprefixed.
	/// </summary>
	public ServerType server;

	public GameObject callbackCatcher;
	public int userId = 0;
	/// <summary>
	/// Replaced by getQueuedUsers, and read by getDataFlow to build the displayed-ids list.
	/// </summary>
	public SpacemanUserData[] queuedUsers;

	//=====================================Base Setting======================================

	string localDomain = @"../";
	string obvitoDomain = @"http://203.0.113.10/Spaceman/";
	string ralmeliaServer = @"http://www.webserver.example/cosmoswalker/";

	string apiUrl = @"UnityAPI/api.php";
	string photoUploadUrl = @"UnityAPI/uploadPhoto.php";
	string photoUrl = @"UploadPhoto/";
	string webUrl = @"Web/";


	/// <summary>
	/// Stays empty until newUser or getNewUserDatafromWeb stores the server's sCode.
	/// </summary>
	public string sCode = string.Empty;

	void Awake ()
	{
		// Runs once, prepending the chosen domain; for the local server, apiUrl becomes
		// "../UnityAPI/api.php".
		if (this.server == ServerType.local_server_for_web) {
			this.apiUrl = localDomain + apiUrl;
			this.photoUploadUrl = localDomain + photoUploadUrl;
			this.photoUrl = localDomain + photoUrl;
			this.webUrl = localDomain + webUrl;
		} else if (this.server == ServerType.OBVITO_test_server) {
			this.apiUrl = obvitoDomain + apiUrl;
			this.photoUploadUrl = obvitoDomain + photoUploadUrl;
			this.photoUrl = obvitoDomain + photoUrl;
			this.webUrl = obvitoDomain + webUrl;
		} else if (this.server == ServerType.ralmelia_web_server) {
			this.apiUrl = ralmeliaServer + apiUrl;
			this.photoUploadUrl = ralmeliaServer + photoUploadUrl;
			this.photoUrl = ralmeliaServer + photoUrl;
			this.webUrl = ralmeliaServer + webUrl;
		}
	}

	#region enter infomation as new user

	/// <summary>
	/// The page opens its new-user dialog; its answer comes back through getNewUserDatafromWeb.
	/// </summary>
	public void openNewUserDialog ()
	{
		Application.ExternalCall ("webNewUserDialog");
	}

	public void getNewUserDatafromWeb (string jsonData)
	{

		var json = SimpleJSON.JSON.Parse (jsonData);
		// An error is only logged, and no userDataOK is sent.
		if (json ["error"] != null) {
			Debug.Log ("Error: " + json ["error"]);
			return;
		}

		// Stored before userDataOK is sent, so the receiver can read userId and sCode right away.
		this.userId = json ["user_id"].AsInt;
		this.sCode = json ["sCode"];
		//make sure callback catcher can get message
		this.callbackCatcher.SendMessage ("userDataOK");
	}

	/// <summary>
	/// Does the same as the page dialog path through a direct post, but on success it only stores
	/// the ids and sends no callback; it must run as a coroutine.
	/// </summary>
	public IEnumerator newUser (string userName, string userEmail)
	{
		
		WWWForm form = new WWWForm ();
		form.AddField ("user_name", userName);
		form.AddField ("user_email", userEmail);
		form.AddField ("method", "AddNewUser");

		WWW sendform = new WWW (apiUrl, form);
		yield return sendform;
		if (!wwwErrorHandling (sendform))
			yield break;
		Debug.Log (sendform.text);
		var json = SimpleJSON.JSON.Parse (sendform.text);
		if (json ["error"] != null) {
			Debug.Log ("Error: " + json ["error"]);
		} else {
			this.userId = json ["user_id"].AsInt;
			this.sCode = json ["sCode"];
		}
	}

	#endregion

	#region uploadPhotoTake pic as texture2d
	public void openFileDialog ()
	{
		// using outside external JS function webUploadPhoto to create web upload pic file dialog 
		Application.ExternalCall ("webUploadPhoto", 
			new object[]{ 
				this.userId,
				this.sCode
			}
		);
	}

	#region callback
	/// <summary>
	/// Relays the page's upload events to callbackCatcher unchanged.
	/// </summary>
	public void startUploadPhoto ()
	{
		this.callbackCatcher.SendMessage ("startUploadPhoto");
	}

	public void getUploadProgress (float progressRatio)
	{
		this.callbackCatcher.SendMessage ("getUploadProgress", progressRatio);
	}

	#endregion

	public IEnumerator getPhotoFromWeb (string photoName)
	{
		//wait for saving photo, this script is coexisting with php file 
		yield return new WaitForSeconds (0.5f);

		// photoName is appended as is to the photo folder path.
		WWW photoData = new WWW (photoUrl + photoName);

		yield return photoData;
		if (!wwwErrorHandling (photoData))
			yield break;

		this.callbackCatcher.SendMessage ("getPhotoFromWeb", photoData.texture);
	}

	/// <summary>
	/// This and the two methods below differ only in photo_type; each encodes the texture to PNG
	/// and hands the form to UploadTextureToServer.
	/// </summary>
	public void UploadTexture (Texture2D faceTexture)
	{
		Debug.Log ("texture uploaded");
		WWWForm form = new WWWForm ();
		form.AddBinaryData ("photo_data", faceTexture.EncodeToPNG ()); 
		form.AddField ("user_id", this.userId);
		form.AddField ("sCode", this.sCode);
		form.AddField ("photo_type", "upload");
		//wait for uploading
		StartCoroutine (UploadTextureToServer (form));
	}


	public void UploadUserThumbnail (Texture2D thumbnailTexture)
	{
		Debug.Log ("thumbnail upload called");
		WWWForm form = new WWWForm ();
		form.AddBinaryData ("photo_data", thumbnailTexture.EncodeToPNG ()); 
		form.AddField ("user_id", this.userId);
		form.AddField ("sCode", this.sCode);
		form.AddField ("photo_type", "thumbnail");
		//wait for uploading
		StartCoroutine (UploadTextureToServer (form));
	}

	public void UploadSpacemanFullPic (Texture2D spacemanPic)
	{
		Debug.Log ("spaceman pic upload called");
		WWWForm form = new WWWForm ();
		form.AddBinaryData ("photo_data", spacemanPic.EncodeToPNG ()); 
		form.AddField ("user_id", this.userId);
		form.AddField ("sCode", this.sCode);
		form.AddField ("photo_type", "spaceman");
		//wait for uploading
		StartCoroutine (UploadTextureToServer (form));
	}

	public IEnumerator UploadTextureToServer (WWWForm form)
	{
		WWW send = new WWW (photoUploadUrl, form);
		yield return send;
		if (!wwwErrorHandling (send))
			yield break;
		//make sure callback catcher can get message
		var json = SimpleJSON.JSON.Parse (send.text);
		Debug.Log (json);
		// A result of "O" sends UploadFinished; any other result sends UploadFailed.
		if (json ["result"] == "O") {
			this.callbackCatcher.SendMessage ("UploadFinished");
		} else {
			this.callbackCatcher.SendMessage ("UploadFailed");
		}
	}


	#endregion

	#region set facedata json string ( compatible with given step )

	/// <summary>
	/// Sends the face JSON under the current user and only logs the reply; no callback is sent on
	/// success.
	/// </summary>
	public IEnumerator setFaceData (string facedata_json)
	{
		Debug.Log ("face data setted");
		WWWForm form = new WWWForm ();
		form.AddField ("user_id", this.userId);
		form.AddField ("sCode", this.sCode);
		form.AddField ("facedata_json", facedata_json);
		form.AddField ("method", "SetFaceData");

		WWW send = new WWW (apiUrl, form);
		yield return send;
		if (!wwwErrorHandling (send))
			yield break;
		Debug.Log (send.text);

	}
	#endregion

	#region set posedata 
	public IEnumerator setPoseData (string posedata_json)
	{
		Debug.Log ("pose data setted");
		WWWForm form = new WWWForm ();
		form.AddField ("user_id", this.userId);
		form.AddField ("sCode", this.sCode);
		form.AddField ("posedata_json", posedata_json);
		form.AddField ("method", "SetUserPose");

		WWW send = new WWW (apiUrl, form);
		yield return send;
		if (!wwwErrorHandling (send))
			yield break;
		Debug.Log (send.text);
	}
	#endregion

	#region set in queue

	/// <summary>
	/// Queues the current user by id and sCode; the reply is only logged.
	/// </summary>
	public IEnumerator setInQueue ()
	{
		Debug.Log ("queue setted");
		WWWForm form = new WWWForm ();
		form.AddField ("user_id", this.userId);
		form.AddField ("sCode", this.sCode);
		form.AddField ("method", "SetInQueue");

		WWW send = new WWW (apiUrl, form);
		yield return send;
		if (!wwwErrorHandling (send))
			yield break;
		Debug.Log (send.text);
	}
	#endregion

	#region get Queued users
	/// <summary>
	/// Expects the reply to be indexable by position, one element per user; the returned count sets
	/// the array size, whatever amount was asked for.
	/// </summary>
	public IEnumerator getQueuedUsers (int amount)
	{
		Debug.Log ("get today's queued users");
		WWWForm form = new WWWForm ();	
		form.AddField ("get_amount", amount);
		form.AddField ("method", "GetQueuedUsersData");

		WWW send = new WWW (apiUrl, form);
		yield return send;
		if (!wwwErrorHandling (send))
			yield break;
		Debug.Log (send.text);

		var json = SimpleJSON.JSON.Parse (send.text);
		Debug.Log ("json count:" + json.Count);

		// move received userdata into return value
		SpacemanUserData[] spacemen = new SpacemanUserData[json.Count];

		for (int i = 0; i < json.Count; i++) {

			spacemen [i] = new SpacemanUserData ();
			spacemen [i].userId = json [i] ["user_id"].AsInt;
			spacemen [i].userName = json [i] ["user_name"];

			string oldName = json [i] ["photo"];
			// Keeps the text before the first dot and adds ".png": "a.jpg" becomes "a.png", and
			// "a.b.jpg" also becomes "a.png".
			string[] tempName = oldName.Split ('.');
			string newName = tempName [0] + ".png";
			spacemen [i].photoImgName = newName;

			Debug.Log ("userName" + json [i] ["user_name"]);
			spacemen [i].faceDataJsonString = json [i] ["facedata_json"];
			spacemen [i].poseDataJsonString = json [i] ["posedata_json"];

			// Images are fetched one at a time, each request finishing before the next user is
			// built.
			WWW imgGetter = new WWW (photoUrl + spacemen [i].photoImgName);
			yield return imgGetter;
			spacemen [i].photoTexture = imgGetter.texture;
		}
		// queuedUsers is replaced only after every image has loaded, then getUsersOK is sent.
		this.queuedUsers = spacemen;
		callbackCatcher.SendMessage ("getUsersOK");
	}

	#endregion

	#region set users displayed
	public IEnumerator setUsersDisplayed (int[] userIds)
	{
		Debug.Log ("user displayed called");

		SimpleJSON.JSONClass json = new SimpleJSON.JSONClass ();
		for (int i = 0; i < userIds.Length; i++) {
			// Keys are the positions as strings, "0", "1", and so on, in the order of userIds.
			json [i.ToString ()].AsInt = userIds [i];
		}
		Debug.Log (json.ToString ());

		WWWForm form = new WWWForm ();	
		form.AddField ("method", "SetDisplayedUsers");
		form.AddField ("users_json", json.ToString ());

		WWW send = new WWW (apiUrl, form);
		yield return send;
		if (!wwwErrorHandling (send))
			yield break;
		Debug.Log (send.text);
		// The application quits once the displayed-users call succeeds.
		Application.Quit ();
	}
	#endregion

	#region getSettings
	public IEnumerator getSettings ()
	{
		Debug.Log ("get settings called");
		WWWForm form = new WWWForm ();	
		form.AddField ("method", "GetSettings");

		WWW send = new WWW (apiUrl, form);
		yield return send;
		if (!wwwErrorHandling (send))
			yield break;
		Debug.Log (send.text);
		var json = SimpleJSON.JSON.Parse (send.text);
		// move received settings into static settings
		SpacemanSettings.spacemanPerDay = json ["spacemans_per_day"].AsInt;
		SpacemanSettings.playSeconds = json ["display_seconds"].AsInt;
	}
	#endregion

	#region getUserData
	public void UnityReady ()
	{
		Application.ExternalCall ("UnityReady");
	}

	/// <summary>
	/// Wraps getUserData in StartCoroutine on this component, so a plain method call can start it.
	/// </summary>
	public void getPageDisplayId (int userId)
	{
		StartCoroutine (getUserData (userId));
	}

	/// <summary>
	/// userName is not filled here; if the photo request fails, no getUserData message is sent.
	/// </summary>
	public IEnumerator getUserData (int inputUserId)
	{
		Debug.Log ("get user data called");
		Debug.Log ("Current API UrL : " + apiUrl);
		WWWForm form = new WWWForm ();	
		form.AddField ("user_id", inputUserId);
		form.AddField ("method", "GetUserData");

		WWW send = new WWW (apiUrl, form);
		yield return send;
		if (!wwwErrorHandling (send))
			yield break;
		var json = SimpleJSON.JSON.Parse (send.text);

		// move received userdata into return value
		SpacemanUserData userData = new SpacemanUserData ();
		userData.userId = inputUserId;
		string oldName = json ["photo"];
		string[] tempName = oldName.Split ('.');
		string newName = tempName [0] + ".png";
		userData.photoImgName = newName;
		userData.faceDataJsonString = json ["facedata_json"];
		userData.poseDataJsonString = json ["posedata_json"];

		WWW photoWWW = new WWW (photoUrl + userData.photoImgName);
		yield return photoWWW;
		if (!wwwErrorHandling (photoWWW))
			yield break;
		userData.photoTexture = photoWWW.texture;
		//make sure callback catcher can get message
		this.callbackCatcher.SendMessage ("getUserData", userData);
	}
	#endregion

	#region FBShare
	public void openFBShareDialog ()
	{
		// The user id is passed as the fromUser query value on the share link, which opens through
		// Application.OpenURL.
		string fb_share_url = "https://www.facebook.com/share.php?u=" + webUrl + "/intro.php?fromUser=" + userId;
		Application.OpenURL (fb_share_url);
	}
	#endregion

	#region internal method

	/// <summary>
	/// Returns false and sends WWWError when the request reports an error or the body is empty;
	/// callers stop at false.
	/// </summary>
	public bool wwwErrorHandling (WWW wwwObj)
	{
		if (wwwObj.error != null) { // error happens
			callbackCatcher.SendMessage ("WWWError");
			return false;
		}

		if (wwwObj.text == string.Empty) {
			callbackCatcher.SendMessage ("WWWError");
			return false;
		}
		return true;
	}
	#endregion
}
