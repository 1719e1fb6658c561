/*
 * Fades a UI image between opaque and transparent black. Start can paint it black and start the
 * clock, Update lerps the color by the elapsed fraction, and fadeIn or fadeOut restart the clock
 * in either direction and re-enable the component, which disables itself once the fade completes.
 */
using UnityEngine;
using UnityEngine.UI;
public class ScreenFader : MonoBehaviour {
	public Image FadeImg;
	public enum fadeDir { fadeIn=1, fadeOut}

	 private float startTime;
	 public float fadeTime = 1.5f;	
	 
	 public bool sceneStartBlack = true;
	 
	 private Color blackColor = new Color (0,0, 0, 1);
	 private Color trnblackColor = new Color (0,0, 0, 0);
	
	


 
	public fadeDir myFadeDir = fadeDir.fadeIn; 
 
 void Start() {
		if (sceneStartBlack) {
			FadeImg.color = blackColor;
			startTime = Time.time;
		
		}
		 
 }

 
 void Update() {
	 
	 // For example, 0.75 s into a 1.5 s fade gives t = 0.5, and fadeIn then gives alpha 0.5.
	 float t = (Time.time - startTime)/fadeTime;
	 if(t<=1){
		 switch(myFadeDir){
		 case fadeDir.fadeIn:
			 FadeImg.color = Color.Lerp (blackColor, trnblackColor, t);
			 
			 break;
		 
		 case fadeDir.fadeOut:
			 FadeImg.color = Color.Lerp (trnblackColor,blackColor,t);
			 
			 break;
			 
		 }
	 }
	 else{
		 enabled=false;
	 }
 }

	public void fadeIn(float fTime){
		fadeTime = fTime;
		startTime = Time.time;
		myFadeDir = fadeDir.fadeIn;
		enabled = true;

	}
	
	public void fadeOut(float fTime){
		fadeTime = fTime;
		startTime = Time.time;
		myFadeDir = fadeDir.fadeOut;
		enabled = true;
		
	}
	
	
	
}
