/*
 * Test panel for the player side, with one button per upload or set call in the order of the game
 * flow, using testTexture wherever a captured image would be. Start makes this object the
 * callbackCatcher.
 */
using UnityEngine;
using System.Collections;

public class userPlayFlow : MonoBehaviour {

	public WebAPI api;

	public Texture2D testTexture;

	// Use this for initialization
	void Start () {
		api.callbackCatcher = gameObject;
	}

	void OnGUI () {
		// 遊戲流程第一幕 紀錄使用者資料
		if (GUILayout.Button("0: Open Input Dialog")) {
			api.openNewUserDialog();
		}

		if (GUILayout.Button("2-1: Upload Photo")) {
			api.openFileDialog();
		}

		// Uploads testTexture as if it came from the camera, through the same path as a real
		// capture.
		if (GUILayout.Button("2-2: Camera Capture Photo")) {
			api.UploadTexture(testTexture);
		}

		if (GUILayout.Button("3: Upload FaceData Json")) {
			api.StartCoroutine(api.setFaceData("{testdata}"));
		}

		if (GUILayout.Button("4: Upload thumbnail photo")) {
			api.UploadUserThumbnail(testTexture);
		}
		if (GUILayout.Button("5: Upload PoseData Json")) {
			api.StartCoroutine(api.setPoseData("{test pose data}"));
		}

		if (GUILayout.Button("6: Put User Into Queue")) {
			api.StartCoroutine(api.setInQueue());
		}

		if (GUILayout.Button("7: Upload user Spaceman photo")) {
			api.UploadSpacemanFullPic(testTexture);
		}

		// 遊戲流程最後一幕 fb分享
		if (GUILayout.Button("8: FB Share")) {
			api.openFBShareDialog();
		}
	}

// for testing callback 
	void userDataOK(){
		
	}

	/// <summary>
	/// These empty methods give each WebAPI SendMessage a receiver; SendMessage logs an error when
	/// no receiver exists.
	/// </summary>
	void startUploadPhoto(){
		
	}

	void getUploadProgress(float value){

	}

	void getPhotoFromWeb(Texture2D getTexture){

	}

	void UploadFinished(){
		
	}

	void UploadFailed(){
		
	}
}
