/*
 * Shows one "fade out" button; each click sends faderGo a fadeOut message with the value 5.
 */
using UnityEngine;

public class fadeOutContrl : MonoBehaviour {
	
	public GameObject faderGo;
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	void OnGUI(){
		GUILayout.BeginVertical();
		if(GUILayout.Button("fade out")){
			faderGo.SendMessage("fadeOut",5f);
		}
		GUILayout.EndVertical();
	}
}
