/*
 * Counts down toward a moment 40 seconds after Start, slowed by 0.3, one character per TextMesh.
 */
using UnityEngine;

[System.Serializable]
public class counting : MonoBehaviour {
	private float t;
	public TextMesh[] tm;

	public virtual void Start () {
		t = Time.time + 40;
	}
	
	public virtual void Update () {
		float elapsedT = (t - Time.time)*0.3f;
		string str = elapsedT.ToString();
		for(int i = 0; i < str.Length; i++){
			tm[i].text = str.Substring(i, 1);
			// Stops after index 4, so at most five characters are written.
			if(i == 4) return;
		}	
	}
}
