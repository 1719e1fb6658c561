/*
 * Drags a mouth handle vertically within yLimit of its start while keeping its x fixed, and
 * horizontal mouse travel since the press stretches its x scale. On each drag frame it enables
 * SkinnedMesh rebuilding and sends controlMouth a screen point built from the x of the mesh
 * bounds' max corner and the handle's own y and z.
 */
using UnityEngine;

public class dragMouth : MonoBehaviour {
	public Vector2 yLimit = new Vector2(-0.3f, 0.3f);
	public Vector2 scaleXLimit = new Vector2(0.3f, 1.4f);
	private float orgXScale;
	private Vector3 orgPos;
	private Vector2 ylimP;
	private Vector3 screenSpace;
	private Vector3 offset;
	
	public float screenRatio = 0.2f;
	private Vector2 msDnPt;
	
	private faceControl2_model_2 faceControl2_modelScr;
	
	private SkinnedMesh SkinnedMeshScr;
	
	void Start() {
		
		SkinnedMeshScr = GameObject.Find("faceSkin").GetComponent<SkinnedMesh> ();
		
		orgPos = transform.position;
		orgXScale = transform.localScale.x;
		ylimP = new Vector2 (orgPos.y + yLimit.x, orgPos.y + yLimit.y);
		faceControl2_modelScr = GameObject.Find("faceControl").GetComponent<faceControl2_model_2>();
		
	}
	
	void Update() {
		
	}
	
	
	
	
	
	void OnMouseEnter() {
		GetComponent<Renderer>().material.color = new Color(0.45f, 1f, 1f);		
		GetComponent<Renderer>().material.SetColor("_Emission", new Color(0.3f, 1f, 1f));
		
	}
	
	void OnMouseExit() {
		GetComponent<Renderer>().material.color = new Color(0f, .7f, .7f);
		GetComponent<Renderer>().material.SetColor("_Emission", Color.black);
		
	}
	
	void OnMouseDown() {
		screenSpace = Camera.main.WorldToScreenPoint(transform.position);
		offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
		// Records the press point in pixels, which is the origin for the width change in
		// OnMouseDrag.
		msDnPt = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
	}
	
	void OnMouseUp() {
		SkinnedMeshScr.ifOn = false;
		
	}
	
	void OnMouseDrag() {
		SkinnedMeshScr.ifOn = true;
		
		
		Vector3 curScreenSpace = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, screenSpace.z);
		Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;
		transform.position = new Vector3 (orgPos.x, Mathf.Clamp (curPosition.y, ylimP.x, ylimP.y), curPosition.z);

		// For example, with screenRatio 0.2, moving 1 pixel right gives a factor of 1.2, 2 pixels
		// reaches the 1.4 cap, and 4 pixels left gives 0.2, clamped to 0.3; the factor then
		// multiplies the starting x scale.
		float xShift = (Input.mousePosition.x-msDnPt.x)*screenRatio;
		transform.localScale = new Vector3 (Mathf.Clamp(1f+xShift, scaleXLimit.x, scaleXLimit.y)*orgXScale, transform.localScale.y, transform.localScale.z);

		// Converts the max corner of the local mesh bounds to world space; only its x is used for
		// the point sent on.
		Vector3 bndPnt = transform.TransformPoint(gameObject.GetComponent<MeshFilter>().mesh.bounds.max);

		
		Vector3 o=Camera.main.WorldToScreenPoint(new Vector3(bndPnt.x, transform.position.y, transform.position.z));
		
		faceControl2_modelScr.controlMouth(o);
	}
}
