/*
 * Works like faceControl2_model, except that photos arrive through ChangePhoto instead of a
 * slider. Start keeps "facePlane" square at its original Y scale until a photo is given. Once the
 * SkinnedMesh has a mesh, Update builds "newFace" on layer 9 under "transform2" with faceSkin's
 * pose and material, and hides faceSkin. After that, Update reassigns the mesh each frame. The
 * control methods map screen points to the eye, nose and mouth transforms, or set offset, angle
 * and scale on the SkinnedMesh.
 */
using UnityEngine;

public class faceControl2_model_2 : MonoBehaviour {
	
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
		// With no photo yet, X equals Y, so the card stays square.
		myFaceCardGo.transform.localScale=new Vector3(1*fixScaleY,fixScaleY,1);
		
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
		if(!ifStart &&SkinnedMeshScr.myMesh!=null){
			ifStart=true;
			GameObject newFace=new GameObject("newFace");
			// The layer number lets camera culling masks and raycast masks select this object.
			newFace.layer=9;
			mf=newFace.AddComponent<MeshFilter>();
			mf.mesh=SkinnedMeshScr.myMesh;
			mr=newFace.AddComponent<MeshRenderer>();
			newFace.transform.parent=GameObject.Find("transform2").transform;
			GameObject cylinderFaceGo=GameObject.Find("faceSkin");
			mr.material=cylinderFaceGo.GetComponent<Renderer>().material;
			newFace.transform.position=cylinderFaceGo.transform.position;
			newFace.transform.rotation=cylinderFaceGo.transform.rotation;
			newFace.transform.localScale=cylinderFaceGo.transform.lossyScale;
			cylinderFaceGo.GetComponent<Renderer>().enabled=false;
		}else if(ifStart){
			// Updates newFace every frame with the current mesh.
			mf.mesh=SkinnedMeshScr.myMesh;
		}
	}
	
	public void controlEyesL(Vector3 screenSpace) {
		float dist2cam=Mathf.Abs(EyeTrnL.position.z-Camera.main.transform.position.z);
		Vector3 mousePosition=new Vector3(screenSpace.x,screenSpace.y,dist2cam);
		EyeTrnL.position=Camera.main.ScreenToWorldPoint(mousePosition);
		EyeTrnR.position=new Vector3(-EyeTrnL.position.x,EyeTrnL.position.y,EyeTrnL.position.z);
	}
	public void controlEyesR(Vector3 screenSpace) {
		// Both eyes share depth through mirroring, so the left eye's z serves here too.
		float dist2cam=Mathf.Abs(EyeTrnL.position.z-Camera.main.transform.position.z);
		Vector3 mousePosition=new Vector3(screenSpace.x,screenSpace.y,dist2cam);
		EyeTrnR.position=Camera.main.ScreenToWorldPoint(mousePosition);
		EyeTrnL.position=new Vector3(-EyeTrnR.position.x,EyeTrnR.position.y,EyeTrnR.position.z);
	}
	public void controlFace(float x, float y) {
		// The offset builds on the starting values from Start; cx 0.5 with x 0.2 gives 0.7.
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
	/// <summary>
	/// ChangePhoto relies on mr, so it should be called only after Update has built newFace.
	/// </summary>
	public void ChangePhoto(Texture2D faceTex,int type=0){
		myFaceCardGo.transform.localScale=new Vector3(faceTex.width*1f/faceTex.height*fixScaleY,fixScaleY,1);
		myFaceCardGo.GetComponent<Renderer>().material.mainTexture=faceTex;
		mr.material.mainTexture=faceTex;
		// The X scale is flipped only while it is non-negative, so repeated calls keep it
		// negative; 1 becomes -1 and then stays -1.
		if(mr.material.mainTextureScale.x>=0)
			mr.material.mainTextureScale=new Vector2(mr.material.mainTextureScale.x*-1f,mr.material.mainTextureScale.y);
		// The ratio is stored before UpdateCollisionMesh is called.
		SkinnedMeshScr.textureRatio=faceTex.width*1f/faceTex.height;
		SkinnedMeshScr.UpdateCollisionMesh();
	}
}
