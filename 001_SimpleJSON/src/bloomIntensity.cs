using UnityEngine;

public class bloomIntensity : MonoBehaviour {
	public UnityStandardAssets.ImageEffects.Bloom myBloom;
	public AnimationCurve myBloomAC;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Sampled by seconds since startup, so the curve's time axis is in seconds.
		myBloom.bloomIntensity = myBloomAC.Evaluate(Time.time);
	}
}
