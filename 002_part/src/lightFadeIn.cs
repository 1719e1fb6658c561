/*
 * Ramps light l from zero up to its original intensity over fadeTime seconds after Start. Lerp
 * clamps the value, and the component disables itself once the ramp is past its end.
 */
using UnityEngine;

[System.Serializable]
public class lightFadeIn : MonoBehaviour {
	private float oldIntensity;
	public Light l;
	private float t;
	public float fadeTime = 5.0f;
	
	public virtual void Start () {
		oldIntensity = l.intensity;
		l.intensity = 0;
		t = Time.time;
	}
	
	public virtual void Update () {
		float nowT = (Time.time - t)/fadeTime;
		l.intensity = Mathf.Lerp(0, oldIntensity, nowT);
		if(nowT > 1) enabled = false;
	}
}
