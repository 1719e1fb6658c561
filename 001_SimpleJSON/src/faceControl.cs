/*
 * Lets a user tune a face mesh through GUI sliders. Start finds the eye, nose and mouth transforms
 * under fixed child paths and records a slider range of plus or minus 0.5 around each starting
 * local position. It also spawns a marker copy at each of those points and copies the map offset,
 * scale and angle from the SkinnedMesh component. Update waits until that component has a mesh,
 * then builds a "newFace" object once to show it with the chosen texture. OnGUI draws only after
 * that, writes slider values back to the transforms and markers, and finishes with processUV.
 */
using UnityEngine;

public class faceControl : MonoBehaviour {
	
	private bool ifStart;
	
	private float eyeX;
	private float eyeY;
	private float eyeXMin,eyeXMax;
	private float eyeYMin,eyeYMax;
	private Transform eyeLTrn;
	private Transform eyeRTrn;
	private Transform eyeLMarkerTrn;
	private Transform eyeRMarkerTrn;
	
	private float noseY;
	private float noseYMin,noseYMax;
	private Transform noseTrn;
	private Transform noseMarkerTrn;
	
	private float cheekX;
	
	private float mouthX;
	private float mouthY;
	private float mouthXMin,mouthXMax;
	private float mouthYMin,mouthYMax;
	private Transform mouthLTrn;
	private Transform mouthRTrn;
	private Transform mouthLMarkerTrn;
	private Transform mouthRMarkerTrn;
	
	private float cx;
	private float cy;
	private float mx;
	private float ang;
	
	private int whichFace;
	private int oldWhichFace;
	public Texture2D[] faceTextures;
	public SkinnedMesh smScr;
	public Material faceMat;
	
	private MeshFilter mf;
	private MeshRenderer mr;
	public GameObject marker;
	
	void Start () {
		// eye
		eyeLTrn=transform.Find("root/face_Left/eye_L");
		eyeRTrn=transform.Find("root/face_Right/eye_R");
		// Ranges are built from the left eye alone; for example, a starting x of 1.2 gives a
		// slider from 0.7 to 1.7. The right eye gets no range of its own because OnGUI mirrors it
		// from the left.
		eyeXMin=eyeLTrn.localPosition.x-.5f;
		eyeXMax=eyeLTrn.localPosition.x+.5f;
		eyeX=eyeLTrn.localPosition.x;
		eyeYMin=eyeLTrn.localPosition.y-.5f;
		eyeYMax=eyeLTrn.localPosition.y+.5f;
		eyeY=eyeLTrn.localPosition.y;
		GameObject eyeLMarkerGo=Instantiate(marker,eyeLTrn.position,Quaternion.identity) as GameObject;
		eyeLMarkerTrn=eyeLMarkerGo.transform;
		GameObject eyeRMarkerGo=Instantiate(marker,eyeRTrn.position,Quaternion.identity) as GameObject;
		eyeRMarkerTrn=eyeRMarkerGo.transform;
		// nose
		noseTrn=transform.Find("root/nose");
		noseY=noseTrn.localPosition.y;
		noseYMin=noseTrn.localPosition.y-.5f;
		noseYMax=noseTrn.localPosition.y+.5f;
		GameObject noseMarkerGo=Instantiate(marker,noseTrn.position,Quaternion.identity) as GameObject;
		noseMarkerTrn=noseMarkerGo.transform;
		// mouth
		mouthLTrn=transform.Find("root/face_Left/m_L");
		mouthRTrn=transform.Find("root/face_Right/m_R");
		mouthXMin=mouthLTrn.localPosition.x-.5f;
		mouthXMax=mouthLTrn.localPosition.x+.5f;
		mouthX=mouthLTrn.localPosition.x;
		mouthYMin=mouthLTrn.localPosition.y-.5f;
		mouthYMax=mouthLTrn.localPosition.y+.5f;
		mouthY=mouthLTrn.localPosition.y;
		GameObject mouthLMarkerGo=Instantiate(marker,mouthLTrn.position,Quaternion.identity) as GameObject;
		mouthLMarkerTrn=mouthLMarkerGo.transform;
		GameObject mouthRMarkerGo=Instantiate(marker,mouthRTrn.position,Quaternion.identity) as GameObject;
		mouthRMarkerTrn=mouthRMarkerGo.transform;
		// map
		cx=smScr.offsetV.x;
		cy=smScr.offsetV.y;
		mx=smScr.multV;
		ang=smScr.ang;
	}
	
	void Update () {
		// Setting ifStart here is what allows OnGUI to run, and mf and mr stay null until this
		// block has run.
		if(!ifStart &&smScr.myMesh!=null){
			ifStart=true;
			GameObject newFace=new GameObject("newFace");
			mf=newFace.AddComponent<MeshFilter>();
			mf.mesh=smScr.myMesh;
			mr=newFace.AddComponent<MeshRenderer>();
			mr.material=faceMat;
			oldWhichFace=whichFace;
			mr.material.mainTexture=faceTextures[whichFace];
			// The 1f multiply forces float division, so a 1024x768 texture gives 1.333 rather than
			// the integer 1.
			smScr.textureRatio=faceTextures[whichFace].width*1f/faceTextures[whichFace].height;
		}
	}
	
	void OnGUI(){
		if(ifStart){
			GUILayout.BeginVertical("box",GUILayout.MinWidth(300), GUILayout.MinHeight(100));
			// face
			GUILayout.Label ("1 which face");
			// The cast truncates the slider's float, so the index stays whole within 0..Length-1.
			whichFace=(int)GUILayout.HorizontalSlider(whichFace,0,faceTextures.Length-1);
			// The texture and ratio are swapped only when the index changes, not on every GUI
			// pass.
			if(oldWhichFace!=whichFace){
				oldWhichFace=whichFace;
				mr.material.mainTexture=faceTextures[whichFace];
				smScr.textureRatio=faceTextures[whichFace].width*1f/faceTextures[whichFace].height;
			}
			// map
			GUILayout.Label ("2 map offset x & y");
			cx=GUILayout.HorizontalSlider(cx,0,1);
			cy=GUILayout.HorizontalSlider(cy,0,1);
			GUILayout.Label ("3 map scale");
			mx=GUILayout.HorizontalSlider(mx,1,5);
			GUILayout.Label ("4 map rotate");
			ang=GUILayout.HorizontalSlider(ang,-Mathf.PI,Mathf.PI);
			// face eye
			GUILayout.Label ("5 eye width & height");
			eyeX=GUILayout.HorizontalSlider(eyeX,eyeXMin,eyeXMax);
			eyeY=GUILayout.HorizontalSlider(eyeY,eyeYMin,eyeYMax);
			eyeLTrn.localPosition=new Vector3(eyeX,eyeY,eyeLTrn.localPosition.z);
			// The right eye takes the negated x, mirroring it across local x = 0, and reuses the
			// left eye's z so both stay at one depth.
			eyeRTrn.localPosition=new Vector3(-eyeX,eyeY,eyeLTrn.localPosition.z);
			// Markers copy world positions after the local positions change, so they follow the
			// moved parts.
			eyeLMarkerTrn.position=eyeLTrn.position;
			eyeRMarkerTrn.position=eyeRTrn.position;
			// nose
			GUILayout.Label ("6 nose up/down");
			noseY=GUILayout.HorizontalSlider(noseY,noseYMin,noseYMax);
			noseTrn.localPosition=new Vector3(noseTrn.localPosition.x,noseY,noseTrn.localPosition.z);
			noseMarkerTrn.position=noseTrn.position;
			// mouth
			GUILayout.Label ("7 mouth width & height");
			mouthX=GUILayout.HorizontalSlider(mouthX,mouthXMin,mouthXMax);
			mouthY=GUILayout.HorizontalSlider(mouthY,mouthYMin,mouthYMax);
			mouthLTrn.localPosition=new Vector3(mouthX,mouthY,mouthLTrn.localPosition.z);
			mouthRTrn.localPosition=new Vector3(-mouthX,mouthY,mouthLTrn.localPosition.z);
			mouthLMarkerTrn.position=mouthLTrn.position;
			mouthRMarkerTrn.position=mouthRTrn.position;
			
			GUILayout.EndVertical();
			// This runs after all sliders are read, so new map values reach the SkinnedMesh in the
			// same GUI pass.
			processUV();
		}
	}
	
	void processUV() {
		smScr.offsetV.x=cx;
		smScr.offsetV.y=cy;
		smScr.multV=mx;
		smScr.ang=ang;
		// Reassigning picks up whatever mesh the SkinnedMesh holds at this moment.
		mf.mesh=smScr.myMesh;
	}
}
