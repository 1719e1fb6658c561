/*
 * At start, puts myPhoto on this object's renderer and stretches the X scale to the photo's aspect
 * ratio at the original Y scale.
 */
using UnityEngine;

public class loadPix : MonoBehaviour {

	public Texture2D myPhoto;
	private float fixScaleY;
	
	void Start () {
		fixScaleY=transform.localScale.y;
		transform.localScale=new Vector3(myPhoto.width*1f/myPhoto.height*fixScaleY,fixScaleY,1);
		GetComponent<Renderer>().material.mainTexture=myPhoto;
	}
	
	void Update () {
	
	}
}
