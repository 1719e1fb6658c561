/*
 * Puts a user's saved face and pose onto the character by reading two JSON strings carried by a
 * SpacemanUserData, placing the face texture and facial features, then moving the hand and foot
 * controls. Awake records the rest pose of the body controls so that BodyReset can restore it
 * later. Start waits half a second, builds a separate face mesh object from the scene's faceSkin,
 * and only then calls api.UnityReady. getUserData depends on that order, because FaceInit and
 * ChangePhoto use SkinnedMeshScr and mr, and InitFace is what fills them. getUserData also fades
 * the screen in, plays the audio and enables the view rotation and zoom scripts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// 外面讀取 使用者ＡＰＩ的pose位置與顏色
/// </summary>
public class DataReader_History : MonoBehaviour
{
	private string facePath; //臉部材質貼圖路徑
	private string bodyPath; //衣服材質貼圖路徑

	public int PlayerID = 1;

	private Vector2 faceUV;
	private float faceScale;
	private float faceRotation;
	 
	private Vector3 eyeOffset;
	private Vector3 noseOffset;
	private Vector3 mouthOffset;
 
	public Transform[] bodyCtrls;
	public Vector3[] bodyOrgValue = new Vector3[5];

	public Transform eyeL;
	public Transform eyeR;
	public Transform nose;
	public Transform mouthL;
	public Transform mouthR;

	private int currentPhoto;

	private MeshFilter mf;
	private MeshRenderer mr;
 
	private float fixScaleY;

	private float cx;
	private float cy;
	private float mx;
    private float ang;

	private SkinnedMesh SkinnedMeshScr;

	public AudioSource audioS;

    public WebAPI api;
	public ScreenFader_2 scrrenFader;

	private SpacemanUserData spaceman;
    public rotMe rotScript;
    public Zoom zoomScript;
    

    private void Awake()
    {
		// Hands this object to the web API as its callbackCatcher in Awake, which runs before
		// Start calls UnityReady.
		api.callbackCatcher = gameObject;

		// Index 0 is stored as a world rotation and indices 1 to 4 as local positions. BodyReset
		// writes them back the same way, so both methods must keep the same meaning for each
		// index.
		bodyOrgValue[0] = bodyCtrls[0].eulerAngles;
		bodyOrgValue[1] = bodyCtrls[1].localPosition;
		bodyOrgValue[2] = bodyCtrls[2].localPosition;
		bodyOrgValue[3] = bodyCtrls[3].localPosition;
		bodyOrgValue[4] = bodyCtrls[4].localPosition;
        
    }

	private IEnumerator Start()
    {
        yield return new WaitForSeconds(0.5f);
		InitFace();
		
		api.UnityReady ();

        // Frees unused assets every 20 seconds, starting 20 seconds after the face has been set
        // up.
        InvokeRepeating("Unload", 20, 20);
    }

    void Unload()
    {
        Resources.UnloadUnusedAssets();
    }

	void getUserData(SpacemanUserData userData)
	{
		scrrenFader.fadeIn(1);
		userData.DebugLog();
		spaceman = userData;

		FaceInit();
		BodyInit();
		audioS.Play();

        //控制視角
        rotScript.enabled = true;
        rotScript.InitRot();

        zoomScript.isReady = true;
    }

    void FaceInit()
    {
        // The face JSON holds faceUV as a two-number array, faceScale and faceRotation as numbers,
        // and each facial feature as a three-number array that becomes a local position.
        JSONNode blogData = JSON.Parse(spaceman.faceDataJsonString);

		faceUV = new Vector2(blogData["faceUV"][0].AsFloat,blogData["faceUV"][1].AsFloat);
		faceScale = blogData ["faceScale"].AsFloat;
        faceRotation = blogData["faceRotation"].AsFloat;

		SkinnedMeshScr.offsetV = faceUV;
		SkinnedMeshScr.multV = faceScale;
        SkinnedMeshScr.ang = faceRotation;

		eyeL.localPosition = new Vector3(blogData["eyeL"][0].AsFloat,blogData["eyeL"][1].AsFloat,blogData["eyeL"][2].AsFloat);
		eyeR.localPosition = new Vector3(blogData["eyeR"][0].AsFloat,blogData["eyeR"][1].AsFloat,blogData["eyeR"][2].AsFloat);
		nose.localPosition = new Vector3(blogData["nose"][0].AsFloat,blogData["nose"][1].AsFloat,blogData["nose"][2].AsFloat);
		mouthL.localPosition = new Vector3(blogData["mouthL"][0].AsFloat,blogData["mouthL"][1].AsFloat,blogData["mouthL"][2].AsFloat);
		mouthR.localPosition = new Vector3(blogData["mouthR"][0].AsFloat,blogData["mouthR"][1].AsFloat,blogData["mouthR"][2].AsFloat);

		// Called after the offset, scale and angle have been set on SkinnedMeshScr, so the update
		// sees the new values.
		SkinnedMeshScr.UpdateCollisionMesh ();

        ChangePhoto(spaceman.photoTexture);
    }

	public void BodyReset()
	{
		// Undoes BodyInit and any later moves by writing back the values captured in Awake.
		bodyCtrls[0].eulerAngles = bodyOrgValue[0];
		bodyCtrls[1].localPosition = bodyOrgValue[1];
		bodyCtrls[2].localPosition = bodyOrgValue[2];
		bodyCtrls[3].localPosition = bodyOrgValue[3];
		bodyCtrls[4].localPosition = bodyOrgValue[4];
	}

    void BodyInit()
    {
        // The pose JSON moves only the four hand and foot controls; bodyCtrls[0] keeps its current
        // rotation.
        JSONNode JsonData = JSON.Parse(spaceman.poseDataJsonString);

		bodyCtrls[1].localPosition = new Vector3(JsonData["handLeft"][0].AsFloat,JsonData["handLeft"][1].AsFloat,JsonData["handLeft"][2].AsFloat);
		bodyCtrls[2].localPosition = new Vector3(JsonData["handRight"][0].AsFloat,JsonData["handRight"][1].AsFloat,JsonData["handRight"][2].AsFloat);
		bodyCtrls[3].localPosition = new Vector3(JsonData["footLeft"][0].AsFloat,JsonData["footLeft"][1].AsFloat,JsonData["footLeft"][2].AsFloat);
		bodyCtrls[4].localPosition = new Vector3(JsonData["footRight"][0].AsFloat,JsonData["footRight"][1].AsFloat,JsonData["footRight"][2].AsFloat);
    }

    void Update()
    {
    }

    public void ChangePhoto(Texture2D faceTex)
    {
		mr.material.mainTexture = faceTex;

        // The 1f makes this a float division, so an 800 by 600 photo gives a ratio of 1.333 rather
        // than 1.
        SkinnedMeshScr.textureRatio = faceTex.width * 1f / faceTex.height;
    }

    void InitFace()
    {
		//計算數字---
		SkinnedMeshScr = GameObject.Find ("faceSkin").GetComponent<SkinnedMesh>();

		cx = SkinnedMeshScr.offsetV.x;
		cy = SkinnedMeshScr.offsetV.y;
		mx = SkinnedMeshScr.multV;
        ang = SkinnedMeshScr.ang;

        // Creates a new object that shares the SkinnedMesh's mesh and copies faceSkin's material
        // and placement. faceSkin's own renderer is then hidden, so from here on the face is drawn
        // by newFace. ChangePhoto later sets its texture through mr.
        GameObject faceTex = new GameObject("newFace");

		mf = faceTex.AddComponent<MeshFilter>(); 
		mf.mesh = SkinnedMeshScr.myMesh;

		mr = faceTex.AddComponent<MeshRenderer>(); 
		faceTex.transform.parent = GameObject.Find("transform2").transform;

		GameObject tempFaceTex = GameObject.Find("faceSkin");
		 
		mr.material=tempFaceTex.GetComponent<Renderer>().material;
		faceTex.transform.position = tempFaceTex.transform.position;
		faceTex.transform.rotation = tempFaceTex.transform.rotation;
		faceTex.transform.localScale = tempFaceTex.transform.lossyScale;
		tempFaceTex.GetComponent<Renderer>().enabled = false;
		SkinnedMeshScr.UpdateCollisionMesh();

		 
		MeshRenderer mr2 = faceTex.GetComponent<MeshRenderer>();
		// A texture scale of -1 on x mirrors the face texture horizontally on the new mesh. mr2 is
		// the same renderer as mr.
		mr2.material.mainTextureScale = new Vector2(-1,1);
	}
}
