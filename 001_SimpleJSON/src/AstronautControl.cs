using UnityEngine;

public class AstronautControl : MonoBehaviour {
	private Quaternion originalRotation;
	private Quaternion offsetRotation;
	
	public float rotScale=2;
	public Vector2 scaleLimit=new Vector2(0.5f,2);
	public Vector3 screenSpace;
	float myZ;
	
	float scaleValue=1;
	public Transform TargetObj;
	
	public Rect moveLimit;
	private Vector3 orgMousePoint;
	
	private Rect orgMoveLimit;
	
	public AnimationCurve scaleValCurve;

	// Use this for initialization
	void Start () {
		orgMoveLimit=moveLimit;
	}
	
	// Update is called once per frame
	void Update () {
		// The scroll wheel accumulates into scaleValue, clamped to scaleLimit (default 0.5 to 2).
		// Each frame the transform eases 8% of the way toward that scale.
		scaleValue+=Input.GetAxisRaw("Mouse ScrollWheel");
		scaleValue=Mathf.Clamp(scaleValue,scaleLimit.x,scaleLimit.y);
		Vector3 endScale=Vector3.one*scaleValue;
		TargetObj.localScale=Vector3.Lerp(TargetObj.localScale,endScale,0.08f);
		// Depth of the drag plane is the larger of depth minus rotScale and 85% of depth. For
		// example, at depth 10 with rotScale 2 it is max(8, 8.5) = 8.5.
		myZ=Mathf.Max(screenSpace.z-rotScale,screenSpace.z*0.85f);
		if(Input.GetMouseButton(1)){
			// Mouse movement since last frame, because orgMousePoint is updated at the end of
			// every Update.
			Vector3 diffPos=orgMousePoint-Input.mousePosition;
			// Pan speed falls linearly with scale: factor 1 at 0.5, 0 at 2. For example, scale
			// 1.25 gives 0.5.
			Vector3 pos=TargetObj.position+new Vector3(-diffPos.x,-diffPos.y,0)*Time.deltaTime*(1-(TargetObj.localScale.x-scaleLimit.x)/(scaleLimit.y-scaleLimit.x))*0.48f;
			if(TargetObj.localScale.x>1){
				pos=TargetObj.position+new Vector3(-diffPos.x,-diffPos.y,0)*Time.deltaTime*Mathf.Clamp(scaleLimit.y-TargetObj.localScale.x,0.8f,scaleLimit.y-1)/(scaleLimit.y-1)*scaleValCurve.Evaluate(TargetObj.localScale.x);
				// The move range widens from 1x at scale 1 to 4x at scaleLimit.y. For example,
				// scale 1.5 with a limit of 2 gives 1 + 0.5 * 3 = 2.5.
				float limitMul=1+(TargetObj.localScale.x-1)/(scaleLimit.y-1)*3;
				Debug.Log((TargetObj.localScale.x-1)/(scaleLimit.y-1));
				moveLimit=new Rect(moveLimit.x,moveLimit.y,orgMoveLimit.width*limitMul,orgMoveLimit.height*limitMul);
			}else{
				moveLimit=orgMoveLimit;
			}
			
			// moveLimit is used as two ranges: x to y clamps horizontal position, width to height
			// clamps vertical. Z is always fixed at 0.35.
			pos=new Vector3(Mathf.Clamp(pos.x,moveLimit.x,moveLimit.y),Mathf.Clamp(pos.y,moveLimit.width,moveLimit.height),0.35f);
			TargetObj.position=pos;
		}
		orgMousePoint=Input.mousePosition;
	}
	
	/// <summary>
	/// Stores the rotation and grab direction at press time so dragging rotates relative to the
	/// grab point.
	/// </summary>
	void OnMouseDown () {
		//screenSpace property holds the screen position of the game object as you might have guessed.
		screenSpace = Camera.main.WorldToScreenPoint(TargetObj.position);
		myZ=Mathf.Max(screenSpace.z-rotScale,screenSpace.z*0.85f);
		Vector3 offset = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, myZ));
		//store the original rotation of the tranform
		originalRotation = TargetObj.rotation;
		//offset is the vector from the cube to the point we initially clicked in world space.
		Vector3 dir = offset - TargetObj.position;
		//rotation we need to get from the original rotation to the rotation that is looking at the point they clicked instead.
		offsetRotation = Quaternion.Inverse(Quaternion.LookRotation(dir));
	}
	
	void OnMouseDrag() {
		Vector3 curScreenSpace = Camera.main.ScreenToWorldPoint( new Vector3(Input.mousePosition.x, Input.mousePosition.y, myZ));
		//this time we don't need to know the original click position so just take the position we are dragging to and subtract the game objects position to get the direction
		Vector3 dir = curScreenSpace - TargetObj.position;
		//Then we get the rotation required to look in that direction TargetObj we rotate by the opposite of the initial rotation.
		TargetObj.rotation=Quaternion.LookRotation(dir)*offsetRotation*originalRotation;
		
	}
}
