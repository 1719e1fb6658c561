using UnityEngine;

/// <summary>
/// Lets the viewer turn the astronaut: while enabled, dragging with the left mouse button turns
/// this object about y by the horizontal mouse travel. InitRot puts back the starting rotation.
/// </summary>
public class rotMe : MonoBehaviour {
	public float rotSpeed = 0.5f;
	private Quaternion orgRot;
	private Vector3 oldMousePos;

	// Awake runs even while the component starts disabled, so InitRot has a rotation to go back to.
	void Awake () {
		orgRot = transform.rotation;
	}

	void Update () {
		if (Input.GetMouseButton(0)) {
			float xShift = Input.mousePosition.x - oldMousePos.x;
			transform.rotation = Quaternion.Euler(0, -xShift * rotSpeed, 0) * transform.rotation;
		}
		oldMousePos = Input.mousePosition;
	}

	public void InitRot () {
		transform.rotation = orgRot;
		oldMousePos = Input.mousePosition;
	}
}
