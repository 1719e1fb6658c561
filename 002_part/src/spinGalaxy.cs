/*
 * Each frame, lowers the local z rotation by spinSpeed degrees per second to spin the object
 * steadily.
 */
using UnityEngine;

[System.Serializable]
public class spinGalaxy : MonoBehaviour {
	public float spinSpeed = 2.0f;
	
	public virtual void Start () {
	}
	
	public virtual void Update () {
		Vector3 angles = transform.localEulerAngles;
		angles.z = transform.localEulerAngles.z - spinSpeed * Time.deltaTime;
		transform.localEulerAngles = angles;
	}
}
