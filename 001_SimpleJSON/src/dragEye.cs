/*
 * Lets the mouse drag an eye handle inside a box around its start position, mirrors the move onto
 * mirrorTrn, and passes the handle's screen point to faceControl2_model_2 for the left or right
 * eye. OnMouseDown records the depth and grab offset that OnMouseDrag needs. Dragging sets the
 * SkinnedMesh ifOn flag and mouse-up clears it, so the face mesh rebuilds only during a drag.
 */
using UnityEngine;

public class dragEye : MonoBehaviour {
	public Vector2 xLimit = new Vector2(-0.5f, 0.5f);
	public Vector2 yLimit = new Vector2(-0.3f, 0.3f);
	public float scaleVal = 0.6f;
	private Vector3 orgPos;
	private Vector2 xlimP, ylimP;
	private Vector3 screenSpace;
	private Vector3 offset;
	
	public Transform mirrorTrn;
	private faceControl2_model_2 faceControl2_modelScr;
	
	private SkinnedMesh SkinnedMeshScr;
	
	public enum leftOrRight {left=1, right}
	
	public leftOrRight myLeftOrRight=leftOrRight.left;
	
	void Start() {
		
		SkinnedMeshScr = GameObject.Find("faceSkin").GetComponent<SkinnedMesh> ();
		
		orgPos = transform.position;
		// The limits become absolute: orgPos.x of 1 with xLimit (-0.5, 0.5) allows x from 0.5 to
		// 1.5.
		xlimP = new Vector2 (orgPos.x + xLimit.x, orgPos.x + xLimit.y);
		ylimP = new Vector2 (orgPos.y + yLimit.x, orgPos.y + yLimit.y);
		faceControl2_modelScr = GameObject.Find("faceControl").GetComponent<faceControl2_model_2>();
		
		
	}
	
	void Update() {
		
	}
	void OnMouseDown() {
		screenSpace = Camera.main.WorldToScreenPoint(transform.position);
		// Stores the offset between the handle and the cursor's world point at the handle's depth,
		// so the handle does not jump to the cursor on the first drag frame.
		offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
		
	}
	
	
	void OnMouseEnter() {
		GetComponent<Renderer>().material.color = new Color(0.45f, 1f, 1f);		
		GetComponent<Renderer>().material.SetColor("_Emission", new Color(0.3f, 1f, 1f));
		
	}
	
	void OnMouseExit() {
		GetComponent<Renderer>().material.color = new Color(0f, .7f, .7f);
		GetComponent<Renderer>().material.SetColor("_Emission", Color.black);
		
	}
	
	void OnMouseUp() {
		
		
		
		SkinnedMeshScr.ifOn = false;
		
	}
	
	void OnMouseDrag() {
		SkinnedMeshScr.ifOn = true;

		Vector3 curScreenSpace = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, screenSpace.z);
		Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;
		transform.position = new Vector3 (Mathf.Clamp (curPosition.x, xlimP.x, xlimP.y), Mathf.Clamp (curPosition.y, ylimP.x, ylimP.y), curPosition.z);
		// The mirror keeps the same local y and z but negates local x, so 0.2 becomes -0.2.
		mirrorTrn.localPosition = new Vector3(-transform.localPosition.x, transform.localPosition.y,transform.localPosition.z);

		float xShift = transform.position.x - orgPos.x;
		float yShift = transform.position.y - orgPos.y;
		
		Vector3 o=Camera.main.WorldToScreenPoint(transform.position);
		
		if(myLeftOrRight == leftOrRight.left){
			faceControl2_modelScr.controlEyesL(o);
			
		}
		else{
			faceControl2_modelScr.controlEyesR(o);
		}
		
	}
	
}
