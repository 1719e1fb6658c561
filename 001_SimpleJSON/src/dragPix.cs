/*
 * Drags a handle inside a box around its start and turns its displacement into controlFace input.
 * The input is scaled by a gain that Update derives each frame from scaleFace_2.scaleValue.
 * Dragging enables SkinnedMesh rebuilding and mouse-up disables it.
 */
using UnityEngine;

public class dragPix : MonoBehaviour {
	public Vector2 xLimit = new Vector2(-0.5f, 0.5f);
	public Vector2 yLimit = new Vector2(-0.3f, 0.3f);
	public float scaleVal = 0.6f;
	private Vector3 orgPos;
	private Vector2 xlimP, ylimP;
	private Vector3 screenSpace;
	private Vector3 offset;
	
	private faceControl2_model_2 faceControl2_modelScr;
	
	public scaleFace_2 scaleFace;

	private SkinnedMesh SkinnedMeshScr;
	
	void Start() {
		SkinnedMeshScr = GameObject.Find("faceSkin").GetComponent<SkinnedMesh> ();

		orgPos = transform.position;
		xlimP = new Vector2 (orgPos.x + xLimit.x, orgPos.x + xLimit.y);
		ylimP = new Vector2 (orgPos.y + yLimit.x, orgPos.y + yLimit.y);
		faceControl2_modelScr = GameObject.Find("faceControl").GetComponent<faceControl2_model_2>();


	}
	
	void Update() {
		// The gain grows as scaleValue shrinks, with a steeper slope below 0.3: 0.5 gives 7, 0.2
		// gives 28.8, and 0.95 gives 0.7, which is clamped up to 1.2.
		float tscaleVal = (1f-this.scaleFace.scaleValue)*2f*7f;
		if(this.scaleFace.scaleValue<0.3f){
			tscaleVal = (1f-this.scaleFace.scaleValue)*2f*18f;
		}
		
		scaleVal = Mathf.Clamp (tscaleVal, 1.2f, 36f);
	}
	void OnMouseDown() {
		screenSpace = Camera.main.WorldToScreenPoint(transform.position);
		offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));

	}
	
	void OnMouseDrag() {

		Vector3 curScreenSpace = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, screenSpace.z);
		Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;
		transform.position = new Vector3 (Mathf.Clamp (curPosition.x, xlimP.x, xlimP.y), Mathf.Clamp (curPosition.y, ylimP.x, ylimP.y), curPosition.z);
		
		float xShift = transform.position.x - orgPos.x;
		float yShift = transform.position.y - orgPos.y;
		
		// Sends the offset from the start position times the gain; for example, a 0.1 move right
		// with gain 7 sends 0.7.
		faceControl2_modelScr.controlFace(xShift*scaleVal, yShift*scaleVal);
		
		SkinnedMeshScr.ifOn = true;
	}
	
	void OnMouseUp() {
		
		SkinnedMeshScr.ifOn = false;
		
	}
	
}
