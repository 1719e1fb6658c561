/*
 * Rotates the object by dragging: the cursor's direction from the object, at a depth fixed on
 * mouse-down, drives a rotation relative to the pose at the press.
 */
using UnityEngine;

public class dragRot : MonoBehaviour {
	
	
	Quaternion originalRotation;
	Quaternion offsetRotation;
	public Vector3 screenSpace;
	
	
	private float myZ;
	
	
	public float rotScale = 2.0f;

	void Start () {
	
	}

	void Update () {
	
	}

	

	
	void OnMouseDown() {
		screenSpace = Camera.main.WorldToScreenPoint(transform.position);
		// Uses a depth closer to the camera by rotScale but by at most 15%: z 10 gives 8.5, and z
		// 20 gives 18.
		myZ = Mathf.Max(screenSpace.z-rotScale, screenSpace.z*0.85f);

		Vector3 myScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, myZ);
		Vector3 curPosition = Camera.main.ScreenToWorldPoint(myScreenSpace);
		originalRotation = transform.rotation;
		Vector3 relativePos = curPosition - transform.position;
		
		offsetRotation = Quaternion.Inverse(Quaternion.LookRotation(relativePos));
		
	}
	
	
	
	void OnMouseDrag() {
		

		Vector3 newPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, myZ));


		
		Vector3 relativePos = newPos - transform.position;
		
		
		
		// At the press the first two factors cancel, so the object starts unchanged; after that,
		// any change in cursor direction is applied on top of originalRotation.
		transform.rotation = Quaternion.LookRotation(relativePos) * offsetRotation * originalRotation;
		
	}
}
