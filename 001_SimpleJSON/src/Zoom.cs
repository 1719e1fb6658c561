/*
 * Moves this object along the line from its start position to a point just behind and below the
 * face transform, driven by the scroll wheel once isReady is set.
 */
using UnityEngine;
using System;

public class Zoom : MonoBehaviour {
	float scaleValue;
	public Transform spacemanFacePoint;
	Vector3 orgPoint;
	Vector3 endPoint;
	float preValue;

	[NonSerialized]
	public bool isReady;
	// Use this for initialization
	void Start () {
		orgPoint = transform.position;
		endPoint = spacemanFacePoint.position + Vector3.back* 0.7f + Vector3.down* 0.05f;
	}
	
	// Update is called once per frame
	void Update () {
		if ( !isReady) return;
		Vector3 currentPos = transform.position ;
		scaleValue += Input.GetAxisRaw("Mouse ScrollWheel") * 0.5f;
		// The clamp keeps the object between the two endpoints; 0.9 plus a 0.4 scroll step (0.2
		// after scaling) stays at 1.
		scaleValue = Mathf.Clamp01(scaleValue);
		transform.position = Vector3.Lerp(orgPoint,endPoint,scaleValue);
	}
}
