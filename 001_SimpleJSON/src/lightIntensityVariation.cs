/*
 * Each frame sets this object's light intensity by evaluating the curve at the time since startup.
 */
using UnityEngine;

public class lightIntensityVariation : MonoBehaviour {

	public AnimationCurve intensityAC;
	private Light myLight;
	
	void Start () {
		myLight=GetComponent<Light>();
	}
	
	void Update () {
		myLight.intensity=intensityAC.Evaluate(Time.time);
	}
}
