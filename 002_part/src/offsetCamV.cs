/*
 * Moves the camera's vanishing point each frame by rebuilding its projection as an off-centre
 * frustum. Update passes cx and cy divided by 40 as the offset, and setCam changes them.
 * SetVanishingPoint recovers the near-plane size from the current matrix and shifts the plane's
 * bounds. PerspectiveOffCenter then builds the new matrix.
 */
using UnityEngine;

[System.Serializable]
public class offsetCamV : MonoBehaviour {

	public float cx = 0.0f;
	public float cy = 0.0f;
	private Camera myCam;

	public virtual void Start () {
		myCam = gameObject.GetComponent<Camera>();
	}
	
	public virtual void Update () {
		SetVanishingPoint(myCam, new Vector2(cx/40, cy/40));
	}
	
	public virtual void SetVanishingPoint(Camera cam, Vector2 perspectiveOffset){
		Matrix4x4 matrix = cam.projectionMatrix;
		// m00 equals 2·near/width, so near 0.3 and m00 1.5 give w 0.4. The off-centre matrix keeps
		// m00, so the size is preserved and the offset replaces the previous one instead of adding
		// to it.
		float w = 2 * cam.nearClipPlane / matrix.m00;
		float h = 2 * cam.nearClipPlane / matrix.m11;
		float left = -w / 2 - perspectiveOffset.x;
		float right = left + w;
		float bottom = -h / 2 - perspectiveOffset.y;
		float top = bottom + h;
		cam.projectionMatrix = PerspectiveOffCenter(left, right, bottom, top, cam.nearClipPlane, cam.farClipPlane);
	}

	public static Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far) {
		// Builds an OpenGL-style frustum matrix, as glFrustum does; a and b shift the frustum
		// centre off the view axis.
		float x =  (2.0f * near) / (right - left);
		float y =  (2.0f * near) / (top - bottom);
		float a =  (right + left) / (right - left);
		float b =  (top + bottom) / (top - bottom);
		float c  = -(far + near) / (far - near);
		float d  = -(2.0f * far * near) / (far - near);
		float e  = -1.0f;
		Matrix4x4 m  = new Matrix4x4();
		m[0,0] = x;  m[0,1] = 0;  m[0,2] = a;  m[0,3] = 0;
		m[1,0] = 0;  m[1,1] = y;  m[1,2] = b;  m[1,3] = 0;
		m[2,0] = 0;  m[2,1] = 0;  m[2,2] = c;  m[2,3] = d;
		m[3,0] = 0;  m[3,1] = 0;  m[3,2] = e;  m[3,3] = 0;
		return m;
	}
	
	public virtual void setCam(float cx1, float cy1){
		cx = cx1;
		cy = cy1;
	}
}
