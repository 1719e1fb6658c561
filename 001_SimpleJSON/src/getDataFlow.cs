/*
 * Test panel for the display side: buttons run getSettings, then getQueuedUsers with the fetched
 * daily amount, then report those users as displayed, and Start makes this object the
 * callbackCatcher.
 */
using UnityEngine;

public class getDataFlow : MonoBehaviour {
	public WebAPI api;


	// Use this for initialization
	void Start () {
		api.callbackCatcher = gameObject;
	}

	void OnGUI () {
		if (GUILayout.Button("1: Get Settings")) {
			api.StartCoroutine(api.getSettings());
		}

		if (GUILayout.Button("2: Get Data Play")) {
			api.StartCoroutine(api.getQueuedUsers(SpacemanSettings.spacemanPerDay));
		}

		if (GUILayout.Button("3: Set Users Displayed")) {
			// Uses the ids fetched by step 2, so this step depends on it.
			int[] tempIds = new int[api.queuedUsers.Length];
			for (int i = 0; i < api.queuedUsers.Length; i++) {
				tempIds[i] = api.queuedUsers[i].userId;
			}
			api.StartCoroutine(api.setUsersDisplayed(tempIds));
		}
	}

	/// <summary>
	/// Receives the getUsersOK message once every queued user's image has loaded.
	/// </summary>
	void getUsersOK(){
		foreach (SpacemanUserData user in api.queuedUsers) {
			Debug.Log("[ UserID:" + user.userId + " ]");
			Debug.Log("user name: " + user.userName);
			Debug.Log("face data json: " + user.faceDataJsonString);
			Debug.Log("pose data json: " + user.poseDataJsonString);
			Debug.Log("face img name: " + user.photoImgName);
		}
	}
}
