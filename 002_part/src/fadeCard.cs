/*
 * Fades the alpha of the renderer's material in or out over fTime seconds of real time. fadeIn and
 * fadeOut set the direction and end time and enable the component, and Update interpolates alpha.
 * With ifBlackStart set, Start runs the fade-out branch for initFadeTime seconds and then switches
 * to fade-in. Without it, Start disables the component. delayFadeOut forces full opacity, waits,
 * then fades out over three seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public enum fadeDir {
	fin,
	fout
}

[System.Serializable]
public class fadeCard : MonoBehaviour {
	public float fTime;
	public fadeDir fadeDir = fadeDir.fin;
	/// <summary>
	/// Holds the real-time moment the fade ends (the call time plus the fade length), not when it
	/// starts.
	/// </summary>
	private double startFTime;
	public bool ifBlackStart = true;
	public bool ifDelay;
	public float delayTime = 3.0f;
	public float initFadeTime = 3.0f;
	
	public virtual IEnumerator Start () {
		if(ifBlackStart){
			fadeDir = fadeDir.fout;
			yield return new WaitForSeconds(initFadeTime);
			fadeDir = fadeDir.fin;
			yield break;
		} else {
			enabled = false;
		}

	}
	
	public virtual void Update () {
		// t climbs from 0 to 1; with fTime 2, t is 1 - 2/2 = 0 at the call and 1 when no time is
		// left.
		float t = (float)(1 - (startFTime - Time.realtimeSinceStartup)/fTime);
		if(fadeDir == fadeDir.fin){
			float c = Mathf.Lerp(0.0f, 1.0f, t);
			Color oldColor = GetComponent<Renderer>().material.color;
			oldColor.a = c;
			GetComponent<Renderer>().material.color = oldColor;
			if(t >= 1){
				float c2 = 1.0f;
				Color oldColor2 = GetComponent<Renderer>().material.color;
				oldColor2.a = c2;
				GetComponent<Renderer>().material.color = oldColor2;
				enabled = false;
			}
		} else if (fadeDir == fadeDir.fout){
			float c1 = Mathf.Lerp(1.0f, 0.0f, t);
			Color oldColor1 = GetComponent<Renderer>().material.color;
			oldColor1.a = c1;
			GetComponent<Renderer>().material.color = oldColor1;
			// Lerp clamps t, so alpha stays at 0 after the fade ends; this branch disables the
			// component only when fTime is zero or negative.
			if(fTime <= 0){
				float c3 = 0.0f;
				Color oldColor3 = GetComponent<Renderer>().material.color;
				oldColor3.a = c3;
				GetComponent<Renderer>().material.color = oldColor3;
				enabled = false;
			}
		}
	}
	
	public virtual void fadeIn(float fadeTime){
		this.fadeDir = fadeDir.fin;
		Debug.Log("fadeIn");
		enabled = true;
		fTime = fadeTime;
		startFTime = Time.realtimeSinceStartup + fadeTime;
	}
	public virtual void fadeOut(float fadeTime){
		this.fadeDir = fadeDir.fout;
		Debug.Log("fadeOut");
		enabled = true;
		fTime = fadeTime;
		startFTime = Time.realtimeSinceStartup + fadeTime;
	}
	public virtual IEnumerator delayFadeOut(float delayTime){
		// A coroutine, so it runs through StartCoroutine; alpha is set to 1 first so the later
		// fade starts from full opacity.
		enabled = true;
		float c2 = 1.0f;
		Color oldColor2 = GetComponent<Renderer>().material.color;
		oldColor2.a = c2;
		GetComponent<Renderer>().material.color = oldColor2;
		yield return new WaitForSeconds(delayTime);
		this.fadeDir = fadeDir.fout;
		Debug.Log("fadeOut");
		fTime = 3.0f;
		startFTime = Time.realtimeSinceStartup + fTime;
	}
}
