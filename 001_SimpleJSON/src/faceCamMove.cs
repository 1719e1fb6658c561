/*
 * Spawns myInterfaceGo and each frame places it camDistRatio of the way from the main camera to
 * this object (40% at 0.4), facing this object.
 */
using UnityEngine;

public class faceCamMove : MonoBehaviour {
	public GameObject myInterfaceGo;
	private Transform miTrn, mainCamTrn;
	public float camDistRatio = 0.4f;
	void Start () {
		GameObject go = Instantiate(myInterfaceGo, Vector3.zero, Quaternion.identity) as GameObject;
		miTrn = go.transform;
		mainCamTrn = Camera.main.transform;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		miTrn.position = Vector3.Lerp(mainCamTrn.position, transform.position, camDistRatio);
		
		miTrn.LookAt(transform);
	}
}
