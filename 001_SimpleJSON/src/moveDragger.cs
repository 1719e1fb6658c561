/*
 * Acts as a draggable handle. When not held, it eases each frame toward ikGo's screen position at
 * a fixed distance from the camera. While dragged, it follows the mouse, and a ray from the camera
 * through it pulls ikGo partway toward where the ray hits dragMeshTrn. The tint alpha rises to 0.5
 * while the handle is pressed and drops back to 0.2 on release.
 */
using UnityEngine;

public class moveDragger : MonoBehaviour {

	public float dist2Cam=2.4f;
	public float approRatio=.1f;
	
	public Transform dragMeshTrn;
	public GameObject ikGo;
	private Transform mainCamTrn;
	
	private bool ifMouseDn;
	private Vector3 screenSpace;
	
	private Material myMat;
	
	void Start () {
		mainCamTrn=Camera.main.transform;
		myMat=GetComponent<Renderer>().material;
		myMat.SetColor("_TintColor",new Color(1,1,1,.2f));
	}
	
	void Update () {
		if(!ifMouseDn){
			screenSpace=Camera.main.WorldToScreenPoint(ikGo.transform.position);
			Vector3 p1 = Camera.main.ScreenToWorldPoint(new Vector3(screenSpace.x, screenSpace.y, dist2Cam));
			// Each frame closes an approRatio share of the gap; at 0.1, a gap of 1 becomes 0.9.
			transform.position+=(p1-transform.position)*approRatio;
		}
	}
	
	void OnMouseDown(){
		ifMouseDn=true;
		myMat.SetColor("_TintColor",new Color(1,1,1,.5f));
	}
	
	void OnMouseUp(){
		ifMouseDn=false;
		myMat.SetColor("_TintColor",new Color(1,1,1,.2f));
	}
	
	void OnMouseDrag(){
		Vector3 mousePosition=new Vector3(Input.mousePosition.x,Input.mousePosition.y,dist2Cam);
		transform.position=Camera.main.ScreenToWorldPoint(mousePosition);
		// The ray runs from the camera through the handle, up to 30 units.
		RaycastHit[] hits=Physics.RaycastAll(transform.position,transform.position-mainCamTrn.position, 30);
		bool ifHit=false;
		for(int i=0;i<hits.Length;i++){
			RaycastHit hit=hits[i];
			if(hit.transform==dragMeshTrn){
				// Only the first hit on dragMeshTrn in the returned array moves ikGo, and then
				// only by an approRatio share of the distance.
				ikGo.transform.position+=(hit.point-ikGo.transform.position)*approRatio;
				ifHit=true;
				break;
			}
		}
	}
}
