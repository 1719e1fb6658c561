/*
 * Advances an angle at ySpinSpeed degrees per second and wraps it into 0 to 360. The local y
 * rotation is set to rotLUT evaluated at that angle, so the curve shapes the spin.
 */
using UnityEngine;

[System.Serializable]
public class spinMe : MonoBehaviour {
	public float ySpinSpeed = 1.0f;
	private float myRotY;
	public AnimationCurve rotLUT;
	
	public virtual void Start () {
		myRotY = transform.localEulerAngles.y;
	}
	
	public virtual void Update () {
		myRotY += ySpinSpeed*Time.deltaTime;
		if(myRotY > 360) myRotY -= 360;
		else if (myRotY < 0) myRotY += 360;
		float yAngle = rotLUT.Evaluate(myRotY);
		Vector3 angles = transform.localEulerAngles;
		angles.y = yAngle;
		transform.localEulerAngles = angles;
	}
}
