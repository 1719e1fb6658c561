/*
 * Test panel that tells the page the app is ready, then loads a user's data and logs it.
 */
using UnityEngine;

public class showHistoryFlow : MonoBehaviour {
	public WebAPI api;


	// Use this for initialization
	void Start () {
		api.callbackCatcher = gameObject;
	}

	void OnGUI () {

		if (GUILayout.Button("1: Tell Browser Unity is Ready")) {
			api.UnityReady();
		}

		if (GUILayout.Button("2: Get User Data")) {
			// Requests a fixed user id, 124.
			api.getPageDisplayId(124);
		}
	}

	void getUserData(SpacemanUserData userData){
		userData.DebugLog ();
	}

}
