/*
 * Runs the same fade as ScreenFader, but nothing is drawn until fadeIn or fadeOut is called. Those
 * calls set isInit, which gates Update and is cleared together with the component when the fade
 * ends; Start leaves the image untouched.
 */
using UnityEngine;
using UnityEngine.UI;
public class ScreenFader_2 : MonoBehaviour {
	public Image FadeImg;
	public enum fadeDir { fadeIn=1, fadeOut}
	
	private float startTime;
	private bool isInit;
	public float fadeTime = 1.5f;	
	
	public bool sceneStartBlack = true;
	
	private Color blackColor = new Color (0,0, 0, 1);
	private Color trnblackColor = new Color (0,0, 0, 0);
	
	
	
	
	
	public fadeDir myFadeDir = fadeDir.fadeIn; 
	
	void Start() {
		
	}
	
	
	void Update() {
		// Without this gate Update would fade from startTime 0, that is, from scene start.
		if(!isInit){
			return;
		}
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
			isInit=false;
			enabled=false;
		}
	}
	
	public void fadeIn(float fTime){
		isInit=true;
		fadeTime = fTime;
		startTime = Time.time;
		myFadeDir = fadeDir.fadeIn;
		enabled = true;
		
	}
	
	public void fadeOut(float fTime){
		isInit=true;
		fadeTime = fTime;
		startTime = Time.time;
		myFadeDir = fadeDir.fadeOut;
		enabled = true;
		
	}
	
	
	
}
