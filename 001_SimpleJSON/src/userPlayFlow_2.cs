using UnityEngine;
using UnityEngine.UI;
public class userPlayFlow_2 : MonoBehaviour {

	public WebAPI api;
	StepController stepCtrl;


	private static userPlayFlow_2 s_Instance = null;

	public bool isDebug;

	public Texture2D test;
	
	public static userPlayFlow_2 Instance {
		get {
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(userPlayFlow_2)) as userPlayFlow_2;
				if (s_Instance == null)
				{
					GameObject go = new GameObject("UserPlayFlow");
					s_Instance = go.AddComponent<userPlayFlow_2>();
				}
			}
			return s_Instance;
		}
	}
	
	// Use this for initialization
	void Start () {
			// Overrides any Inspector value, so Start always opens the new-user dialog.
			isDebug = false;
		stepCtrl = GetComponent<StepController>();
		
		// Destroy removes only this component, not its GameObject, and takes effect after the
		// frame, so a duplicate returns at once.
		if (Instance != this) {
			Destroy(this);    
			return;
		}
		
		api.callbackCatcher = this.gameObject;     

		if(!isDebug) {
			api.openNewUserDialog();
		}

	}


	public RectTransform loading;
	public float speed = 10.0f;
	// Update is called once per frame
	void Update () {
		if (isLoading) {
			// Turns by speed degrees per second; with speed 10 at 60 fps that is about 0.17
			// degrees a frame.
			loading.eulerAngles -= Vector3.forward * Time.deltaTime * speed;

		}	
	}


#region API
	/// <summary>
	/// 註冊新使用者(name, email)
	/// </summary>
	/// <param name="userName">User name.</param>
	/// <param name="userMail">User mail.</param>
	public void NewUser(string userName, string userMail) {			
		Debug.Log ("NewUser_ UserName : " + userName+"UserMail : "+userMail);

		if(!isDebug)		
		api.StartCoroutine(api.newUser(userName, userMail));
	}
	
	public void OpenFileDialog() {
		//open file dialog
		if(!isDebug)
		api.openFileDialog();
	}
	
	/// <summary>
	/// Uploads the texture.
	/// </summary>
	/// <param name="tex">Tex.</param>     
	public void UploadTexture(Texture2D tex) {
		if(!isDebug)
		api.UploadTexture(tex);
	}
	
	/// <summary>
	/// Sets the face data.
	/// </summary>
	/// <param name="jsonData">JSON data.</param>
	public void SetFaceData(string jsonData) {
		if(!isDebug)
		api.StartCoroutine(api.setFaceData(jsonData));
	}
	
	public void UploadUserThumbnail(Texture2D tex) {
		if(!isDebug)
		api.UploadUserThumbnail(tex);
	}
	
	/// <summary>
	/// Sets the pose data.
	/// </summary>
	/// <param name="jsonData">JSON data.</param>
	public void SetPoseData(string jsonData) {
		if(!isDebug)
		api.StartCoroutine(api.setPoseData(jsonData));
	}
	
	/// <summary>
	/// Adds the queue.
	/// </summary>
	public void AddQueue() {
		if(!isDebug)
		api.StartCoroutine(api.setInQueue());
	}
	
	public void UploadSpacemanFullPic(Texture2D tex) {
		if(!isDebug)
		api.UploadSpacemanFullPic(tex);
	}
	
	public void FBShare() {
		// The comment line does not end the if; it still guards the share call.
		if(!isDebug)
		//FB Share
		api.openFBShareDialog();
	}
	
	public void userDataOK() {
		if (!isDebug)

		stepCtrl.BtnsClick(2);
	}
#endregion
	
	void startUploadPhoto() {
	}
	
	void getPhotoFromWeb(Texture2D getTexture) {
		// Needs at least two entries in Steps; if that step has no NextStep, nothing happens.
		stepCtrl.Steps[1].SendMessage("NextStep", getTexture, SendMessageOptions.DontRequireReceiver);
		test = getTexture;
		Debug.Log ("OK");
	}

	public void LocalSelectPhoto(Texture2D getTexture) {		
		stepCtrl.Steps[1].SendMessage("NextStep", getTexture, SendMessageOptions.DontRequireReceiver);
	}

	//////進度條//////////////
	bool isLoading;
	bool testLoading;
	float testLoadingValue;
	/// <summary>
	/// Values below 1 show and spin the indicator; 1 or above hides it, e.g. 0.4 shows it and 1.0
	/// hides it.
	/// </summary>
	public void getUploadProgress(float value){
		if (value < 1.0f) {
			isLoading = true;
		}else{
			isLoading = false;
		}
		loading.gameObject.SetActive(isLoading);

	}

	void UploadFinished(){
	}
	
	void UploadFailed(){
	}

	//错误消息
	public GameObject errorLog;
	void WWWError(){
		errorLog.SetActive (true);
	}

}
