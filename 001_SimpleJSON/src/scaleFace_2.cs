using UnityEngine;

/// <summary>
/// Face-scale handle: dragging it up or down sets scaleValue within scaleLimit and hands it to
/// faceControl2_model_2.controlFaceScale. scaleValue starts at faceSkin's multV.
/// </summary>
public class scaleFace_2 : MonoBehaviour {
	public Vector2 scaleLimit = new Vector2(0.1f, 1f);
	public float screenRatio = 0.002f;
	public float scaleValue;
	private float orgScaleValue;
	private Vector2 msDnPt;

	private faceControl2_model_2 faceControl2_modelScr;

	private SkinnedMesh SkinnedMeshScr;

	void Start() {
		SkinnedMeshScr = GameObject.Find("faceSkin").GetComponent<SkinnedMesh> ();
		scaleValue = SkinnedMeshScr.multV;
		faceControl2_modelScr = GameObject.Find("faceControl").GetComponent<faceControl2_model_2>();
	}

	void OnMouseDown() {
		msDnPt = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		orgScaleValue = scaleValue;
	}

	void OnMouseUp() {
		SkinnedMeshScr.ifOn = false;
	}

	void OnMouseDrag() {
		SkinnedMeshScr.ifOn = true;

		// Pixels moved up since the press times screenRatio, e.g. 50 px at 0.002 adds 0.1.
		float yShift = (Input.mousePosition.y - msDnPt.y) * screenRatio;
		scaleValue = Mathf.Clamp(orgScaleValue + yShift, scaleLimit.x, scaleLimit.y);
		faceControl2_modelScr.controlFaceScale(scaleValue);
	}
}
