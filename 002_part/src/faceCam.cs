/*
 * Each frame, turns this object toward the Camera_screen object found once at Start.
 */
using UnityEngine;

[System.Serializable]
public class faceCam : MonoBehaviour {
	private Transform cam;

	public virtual void Start () {
		cam = GameObject.Find("Camera_screen").transform;
	}
	
	public virtual void Update () {
		transform.LookAt(cam);
	}
}
