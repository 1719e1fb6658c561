/*
 * Drives a face preview from outside calls and a photo slider. Start caches the eye positions and
 * scales the "facePlane" card to the current photo's aspect ratio while keeping its Y scale. It
 * also copies the base map offset, scale and angle from the SkinnedMesh found on "faceSkin". Once
 * that mesh exists, Update builds a "newFace" object under "transform2" that is posed like
 * faceSkin, uses faceSkin's material and the photo, and replaces faceSkin on screen. After that,
 * Update reassigns the mesh every frame. The public control methods move the eye, nose and mouth
 * transforms to screen points or change map values.
 */
using UnityEngine;

public class faceControl2_model : MonoBehaviour {
	
	private bool ifStart;
	private MeshFilter mf;
	private MeshRenderer mr;

	public Transform EyeTrnL;
	public Transform EyeTrnR;
	private Vector3 orgP_eyeL;
	private Vector3 orgP_eyeR;
	public Transform noseTrn;
	public Transform mouthTrnL;
	public Transform mouthTrnR;
	
	private GameObject myFaceCardGo;
	public Texture2D[] myPhotos;
	private int currentPhoto;
	private int oldPhoto;
	private float fixScaleY;

	private SkinnedMesh SkinnedMeshScr;
	private float cx;
	private float cy;
	private float mx;
	private float ang;

	void Start () {
		orgP_eyeL=EyeTrnL.localPosition;
		orgP_eyeR=EyeTrnR.localPosition;
		myFaceCardGo=GameObject.Find("facePlane");
		fixScaleY=myFaceCardGo.transform.localScale.y;
		oldPhoto=currentPhoto;
		// The X scale follows the photo's aspect ratio at a fixed height; an 800x600 photo with a
		// Y scale of 2 gives an X scale of 2.667.
		myFaceCardGo.transform.localScale=new Vector3(myPhotos[currentPhoto].width*1f/myPhotos[currentPhoto].height*fixScaleY,fixScaleY,1);
		myFaceCardGo.GetComponent<Renderer>().material.mainTexture=myPhotos[currentPhoto];
		
		SkinnedMeshScr=GameObject.Find("faceSkin").GetComponent<SkinnedMesh>();
		cx=SkinnedMeshScr.offsetV.x;
		cy=SkinnedMeshScr.offsetV.y;
		mx=SkinnedMeshScr.multV;
		ang=SkinnedMeshScr.ang;
		
		GameObject face=GameObject.Find("facePlane");
		Vector3 fP1=face.transform.TransformPoint(face.GetComponent<MeshFilter>().mesh.bounds.min);
		Vector3 fP2=face.transform.TransformPoint(face.GetComponent<MeshFilter>().mesh.bounds.max);
		GameObject line_face=GameObject.Find("line_face");
		Vector3 lP1=line_face.transform.TransformPoint(line_face.GetComponent<MeshFilter>().mesh.bounds.min);
		Vector3 lP2=line_face.transform.TransformPoint(line_face.GetComponent<MeshFilter>().mesh.bounds.max);
	}
	
	void Update () {
		// mf is assigned only once this build has run; until then the else branch is skipped.
		if(!ifStart &&SkinnedMeshScr.myMesh!=null){
			ifStart=true;
			GameObject newFace=new GameObject("newFace");
			mf=newFace.AddComponent<MeshFilter>();
			mf.mesh=SkinnedMeshScr.myMesh;
			mr=newFace.AddComponent<MeshRenderer>();
			newFace.transform.parent=GameObject.Find("transform2").transform;
			GameObject cylinderFaceGo=GameObject.Find("faceSkin");
			mr.material=cylinderFaceGo.GetComponent<Renderer>().material;
			mr.material.mainTexture=myPhotos[currentPhoto];
			SkinnedMeshScr.textureRatio=myPhotos[currentPhoto].width*1f/myPhotos[currentPhoto].height;
			newFace.transform.position=cylinderFaceGo.transform.position;
			newFace.transform.rotation=cylinderFaceGo.transform.rotation;
			newFace.transform.localScale=cylinderFaceGo.transform.lossyScale;
			// Hiding faceSkin's renderer leaves newFace as the only visible copy of the face.
			cylinderFaceGo.GetComponent<Renderer>().enabled=false;
		}else if(ifStart){
			// Reassigning every frame lets newFace show the latest mesh the SkinnedMesh holds.
			mf.mesh=SkinnedMeshScr.myMesh;
		}
	}
	
	public void controlEyesL(Vector3 screenSpace) {
		// The distance from the camera in z becomes the screen point's depth, so the eye stays
		// near its current depth plane when the camera looks along z.
		float dist2cam=Mathf.Abs(EyeTrnL.position.z-Camera.main.transform.position.z);
		Vector3 mousePosition=new Vector3(screenSpace.x,screenSpace.y,dist2cam);
		EyeTrnL.position=Camera.main.ScreenToWorldPoint(mousePosition);
		// The other eye mirrors across world x = 0 and shares its y and z.
		EyeTrnR.position=new Vector3(-EyeTrnL.position.x,EyeTrnL.position.y,EyeTrnL.position.z);
	}
	public void controlEyesR(Vector3 screenSpace) {
		// This uses the left eye's depth, which equals the right eye's depth once the mirroring
		// has run.
		float dist2cam=Mathf.Abs(EyeTrnL.position.z-Camera.main.transform.position.z);
		Vector3 mousePosition=new Vector3(screenSpace.x,screenSpace.y,dist2cam);
		EyeTrnR.position=Camera.main.ScreenToWorldPoint(mousePosition);
		EyeTrnL.position=new Vector3(-EyeTrnR.position.x,EyeTrnR.position.y,EyeTrnR.position.z);
	}
	public void controlFace(float x, float y) {
		// Offsets are relative to the values captured in Start, with x added and y subtracted; if
		// cx and cy are 0.5, then x = 0.1 and y = 0.1 give 0.6 and 0.4.
		SkinnedMeshScr.offsetV.x=cx+x;
		SkinnedMeshScr.offsetV.y=cy-y;
	}
	public void controlFaceRot(float ang) {
		SkinnedMeshScr.ang=ang;
	}
	public void controlNose(Vector3 screenSpace) {
		float dist2cam=Mathf.Abs(noseTrn.position.z-Camera.main.transform.position.z);
		Vector3 mousePosition=new Vector3(screenSpace.x,screenSpace.y,dist2cam);
		noseTrn.position=Camera.main.ScreenToWorldPoint(mousePosition);
	}
	public void controlMouth(Vector3 screenSpace) {
		float dist2cam=Mathf.Abs(mouthTrnL.position.z-Camera.main.transform.position.z);
		Vector3 mousePosition=new Vector3(screenSpace.x,screenSpace.y,dist2cam);
		mouthTrnL.position=Camera.main.ScreenToWorldPoint(mousePosition);
		mouthTrnR.position=new Vector3(-mouthTrnL.position.x,mouthTrnL.position.y,mouthTrnL.position.z);
	}
	public void controlFaceScale(float fScale) {
		SkinnedMeshScr.multV=fScale;
	}
	
	void OnGUI(){
		GUILayout.BeginVertical();
		GUILayout.Label("___________set face___________");
		// The cast truncates the slider value to a whole photo index.
		currentPhoto=(int)GUILayout.HorizontalSlider(currentPhoto,0,myPhotos.Length-1);
		if(oldPhoto!=currentPhoto){
			oldPhoto=currentPhoto;
			myFaceCardGo.transform.localScale=new Vector3(myPhotos[currentPhoto].width*1f/myPhotos[currentPhoto].height*fixScaleY,fixScaleY,1);
			myFaceCardGo.GetComponent<Renderer>().material.mainTexture=myPhotos[currentPhoto];
			mr.material.mainTexture=myPhotos[currentPhoto];
			// The ratio is width over height as a float, matching the card's X scale above.
			SkinnedMeshScr.textureRatio=myPhotos[currentPhoto].width*1f/myPhotos[currentPhoto].height;
			Debug.Log(myPhotos[currentPhoto].width+" "+myPhotos[currentPhoto].height);
		}
		GUILayout.EndVertical();
	}
}
