/*
 * Loads saved face and body presets from JSON text assets and applies a chosen preset to a face
 * mesh and five body control transforms. Awake parses every asset, records the starting body pose
 * and builds a displayed copy of the faceSkin mesh. ChangeUser then writes a preset's texture fit,
 * feature positions, photo and pose, resetting the body first. FaceInit and BodyInit rely on
 * InitFace having already set SkinnedMeshScr, mf and mr.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DataReader : MonoBehaviour {
	public SkinnedMesh FaceTexCtrl;
	string facePath;
	string bodyPath;
	Vector2 faceUV;
	float faceScale;
	float faceRotation;

	Vector3 eyeOffset;
	Vector3 noseOffset;
	Vector3 mouthOffset;

	public Transform[] bodyCtrls;

	public Transform eyeL,eyeR;
	public Transform nose;
	public Transform mouthL,mouthR;


	int currentPhoto;
	public Texture2D[] myPhotos;
	MeshFilter mf;
	MeshRenderer mr;

	float fixScaleY;
	float cx;
	float cy;
	float mx;
	float ang;
	SkinnedMesh SkinnedMeshScr;

	SimpleJSON.JSONNode[] faceDatas;
	SimpleJSON.JSONNode[] bodyDatas;
	
	public TextAsset[] Faces;
	public TextAsset[] Bodys;

	public Vector3[] bodyOrgValue=new Vector3[5];
	void Awake(){
		faceDatas=new SimpleJSON.JSONNode[Faces.Length];
		bodyDatas=new SimpleJSON.JSONNode[Bodys.Length];
		// The loop counts Faces but also indexes Bodys, so Bodys needs at least as many entries as
		// Faces.
		for(int i=0;i<Faces.Length;i++){
			faceDatas[i]= SimpleJSON.JSONNode.Parse(Faces[i].text);
			bodyDatas[i]= SimpleJSON.JSONNode.Parse(Bodys[i].text);
		}

		// Stores the pose in the same form BodyInit writes it (world Euler angles for index 0,
		// local positions for the rest), so BodyReset can restore it exactly.
		bodyOrgValue[0]=bodyCtrls[0].eulerAngles;
		bodyOrgValue[1]=bodyCtrls[1].localPosition;
		bodyOrgValue[2]=bodyCtrls[2].localPosition;
		bodyOrgValue[3]=bodyCtrls[3].localPosition;
		bodyOrgValue[4]=bodyCtrls[4].localPosition;

		InitFace();

	}
	public IEnumerator ChangeUser(int num){
		FaceInit(num);
		BodyReset();
		// The body preset is applied only after a wait of at least one frame following the reset.
		yield return new WaitForSeconds(0.01f);
		BodyInit(num);
		
		mf.mesh=SkinnedMeshScr.myMesh;


	}
	void FaceInit(int num=0){
		// Wraps the index: with three presets, num 4 selects preset 1. num must be non-negative
		// because C# % keeps the sign, and myPhotos needs an entry for each face preset.
		num=num%faceDatas.Length;
		SimpleJSON.JSONNode faceD=faceDatas[num];
		faceUV=new Vector2(faceD["faceUV"][0].AsFloat,faceD["faceUV"][1].AsFloat);
		faceScale=faceD["faceScale"].AsFloat ;
		faceRotation=faceD["faceRotation"].AsFloat;

		SkinnedMeshScr.offsetV=faceUV;
		SkinnedMeshScr.multV=faceScale;
		SkinnedMeshScr.ang=faceRotation;

		eyeL.localPosition=new Vector3(faceD["eyeL"][0].AsFloat,faceD["eyeL"][1].AsFloat,faceD["eyeL"][2].AsFloat);
		eyeR.localPosition=new Vector3(faceD["eyeR"][0].AsFloat,faceD["eyeR"][1].AsFloat,faceD["eyeR"][2].AsFloat);
		nose.localPosition=new Vector3(faceD["nose"][0].AsFloat,faceD["nose"][1].AsFloat,faceD["nose"][2].AsFloat);
		mouthL.localPosition=new Vector3(faceD["mouthL"][0].AsFloat,faceD["mouthL"][1].AsFloat,faceD["mouthL"][2].AsFloat);
		mouthR.localPosition=new Vector3(faceD["mouthR"][0].AsFloat,faceD["mouthR"][1].AsFloat,faceD["mouthR"][2].AsFloat);

		ChangePhoto(myPhotos[num]);


	}
	public void BodyReset(){
		bodyCtrls[0].eulerAngles=bodyOrgValue[0];
		bodyCtrls[1].localPosition=bodyOrgValue[1];
		bodyCtrls[2].localPosition=bodyOrgValue[2];
		bodyCtrls[3].localPosition=bodyOrgValue[3];
		bodyCtrls[4].localPosition=bodyOrgValue[4];
	}
	void BodyInit(int num=0){
		num=num%bodyDatas.Length;
		SimpleJSON.JSONNode bodyD=bodyDatas[num];
		bodyCtrls[0].eulerAngles=new Vector3(bodyD["body"][0].AsFloat,bodyD["body"][1].AsFloat,bodyD["body"][2].AsFloat);
		bodyCtrls[1].localPosition=new Vector3(bodyD["handLeft"][0].AsFloat,bodyD["handLeft"][1].AsFloat,bodyD["handLeft"][2].AsFloat);
		bodyCtrls[2].localPosition=new Vector3(bodyD["handRight"][0].AsFloat,bodyD["handRight"][1].AsFloat,bodyD["handRight"][2].AsFloat);
		bodyCtrls[3].localPosition=new Vector3(bodyD["footLeft"][0].AsFloat,bodyD["footLeft"][1].AsFloat,bodyD["footLeft"][2].AsFloat);
		bodyCtrls[4].localPosition=new Vector3(bodyD["footRight"][0].AsFloat,bodyD["footRight"][1].AsFloat,bodyD["footRight"][2].AsFloat);
	}
	void Update () {
	}
	public void ChangePhoto(Texture2D faceTex) {
		mr.material.mainTexture=faceTex;
		// Multiplying by 1f forces float division, so a 512x1024 photo gives 0.5 instead of the
		// integer result 0.
		SkinnedMeshScr.textureRatio=1f*faceTex.width/faceTex.height;
	}
	
	void InitFace(){
		SkinnedMeshScr=GameObject.Find("faceSkin").GetComponent<SkinnedMesh>();

		cx=SkinnedMeshScr.offsetV.x;
		cy=SkinnedMeshScr.offsetV.y;
		mx=SkinnedMeshScr.multV;
		ang=SkinnedMeshScr.ang;

		// The copy shares faceSkin's mesh and material and takes its world position, rotation and
		// scale. faceSkin's own renderer is then hidden so that only the copy shows.
		GameObject newFace=new GameObject("newFace");
		newFace.layer=8;

		mf=newFace.AddComponent<MeshFilter>();
		mf.mesh=SkinnedMeshScr.myMesh;
		mr=newFace.AddComponent<MeshRenderer>();

		
		newFace.transform.parent=GameObject.Find("transform2").transform;

		GameObject faceOrigin=GameObject.Find("faceSkin");
		mr.material=faceOrigin.GetComponent<Renderer>().material;

		newFace.transform.position=faceOrigin.transform.position;
		newFace.transform.rotation=faceOrigin.transform.rotation;
		newFace.transform.localScale=faceOrigin.transform.lossyScale;

		faceOrigin.GetComponent<Renderer>().enabled=false;
	}

}
