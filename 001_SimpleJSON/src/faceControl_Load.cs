/*
 * In Awake, shows the photo at currentPhoto on the object named facePlane, keeping the plane's
 * height and matching its width to the photo's aspect ratio. It then builds a new object holding
 * the mesh from the SkinnedMesh on faceSkin and uses faceSkin's material with the same photo. The
 * new object is placed under transform2 with faceSkin's position, rotation and world scale, and
 * faceSkin's own renderer is hidden. Start waits 0.01 s and assigns myMesh to the filter again.
 */
using UnityEngine;
using System.Collections;

public class faceControl_Load : MonoBehaviour {

	MeshFilter mf;
    MeshRenderer mr;

	GameObject myFaceCardGo;

    public Texture2D[] myPhotos;
    
    int currentPhoto;
    int oldPhoto;
	float fixScaleY;
	
	SkinnedMesh SkinnedMeshScr;

    float cx, cy, mx, ang;

    // Use this for initialization
    void Awake()
    {
		myFaceCardGo = GameObject.Find("facePlane");
		fixScaleY = myFaceCardGo.transform.localScale.y;
        oldPhoto = currentPhoto;
		// A 1200x800 photo with plane height 2 gives a width of 1.5 * 2 = 3.
		myFaceCardGo.transform.localScale = new Vector3(myPhotos[currentPhoto].width/(float)myPhotos[currentPhoto].height*fixScaleY,fixScaleY,1);
		myFaceCardGo.GetComponent<Renderer>().material.mainTexture = myPhotos[currentPhoto];
		SkinnedMeshScr = GameObject.Find("faceSkin").GetComponent<SkinnedMesh>();

        cx = SkinnedMeshScr.offsetV.x;
        cy = SkinnedMeshScr.offsetV.y;
        mx = SkinnedMeshScr.multV;
        ang = SkinnedMeshScr.ang;

        GameObject fm = new GameObject("newFace");
        mf = fm.AddComponent<MeshFilter>();
        mf.mesh = SkinnedMeshScr.myMesh;
        mr = fm.AddComponent<MeshRenderer>();
        fm.transform.parent =GameObject.Find("transform2").transform;
        GameObject fc = GameObject.Find("faceSkin");

        mr.material = fc.GetComponent<Renderer>().material;
		mr.material.mainTexture = myPhotos[currentPhoto];
		// The SkinnedMesh script gets the same width-to-height ratio used for the plane.
		SkinnedMeshScr.textureRatio = myPhotos[currentPhoto].width/(float)myPhotos[currentPhoto].height;
        fm.transform.position = fc.transform.position;
        fm.transform.rotation = fc.transform.rotation;
        fm.transform.localScale = fc.transform.lossyScale;
        fc.GetComponent<Renderer>().enabled = false;
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.01f);
        mf.mesh = SkinnedMeshScr.myMesh;
    }
}
