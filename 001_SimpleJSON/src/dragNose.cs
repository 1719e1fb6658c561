/*
 * Drags a nose handle vertically within yLimit of its start, keeping x at the start value, and
 * passes its screen position to controlNose on each drag frame. Mouse-down records the depth and
 * grab offset for the drag. The SkinnedMesh ifOn flag is set while dragging and cleared on
 * mouse-up, so the face mesh rebuilds only during a drag.
 */
using UnityEngine;

public class dragNose : MonoBehaviour {
	public Vector2 yLimit = new Vector2(-0.3f, 0.3f);
	
	private Vector3 orgPos;
	
	private Vector2 ylimP;
	private Vector3 screenSpace;
	private Vector3 offset;
	
	
	private faceControl2_model_2 faceControl2_modelScr;
	
	private SkinnedMesh SkinnedMeshScr;
	
	void Start() {
		SkinnedMeshScr = GameObject.Find("faceSkin").GetComponent<SkinnedMesh> ();
		
		orgPos = transform.position;
		ylimP = new Vector2 (orgPos.y + yLimit.x, orgPos.y + yLimit.y);
		faceControl2_modelScr = GameObject.Find("faceControl").GetComponent<faceControl2_model_2>();
		
		
	}
	
	void Update() {
		
	}
	
	void OnMouseEnter() {
		// Hover highlight brightens the body color and the _Emission color; OnMouseExit sets both
		// to darker values.
		GetComponent<Renderer>().material.color = new Color(0.45f, 1f, 1f);		
		GetComponent<Renderer>().material.SetColor("_Emission", new Color(0.3f, 1f, 1f));
		
	}
	
	void OnMouseExit() {
		GetComponent<Renderer>().material.color = new Color(0f, .7f, .7f);
		GetComponent<Renderer>().material.SetColor("_Emission", Color.black);
		
	}
	
	void OnMouseDown() {
		screenSpace = Camera.main.WorldToScreenPoint(transform.position);
		// Keeps the cursor-to-handle distance so the first drag frame does not jump.
		offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
		
	}
	
	
	
	void OnMouseUp() {
		
		
		
		SkinnedMeshScr.ifOn = false;
		
	}
	
	void OnMouseDrag() {
		SkinnedMeshScr.ifOn = true;
		
		Vector3 curScreenSpace = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, screenSpace.z);
		Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;
		transform.position = new Vector3 (orgPos.x, Mathf.Clamp (curPosition.y, ylimP.x, ylimP.y), curPosition.z);
		

		Vector3 q=Camera.main.WorldToScreenPoint(transform.position);

		faceControl2_modelScr.controlNose(q);
		

	}
}
