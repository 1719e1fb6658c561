/*
 * Gives each object a random grey tint and a random size behaviour at Start. About 20% of objects
 * are disabled and stay at their size. For the rest, modes 0 to 4 pulse smoothly on a sine and
 * mode 5 flickers.
 */
using UnityEngine;

[System.Serializable]
public class randomPulse : MonoBehaviour {
	private Vector3 mySize;
	private float rChance;
	public int myMode;
	public float mySpeed = 1.0f;
	public float myTime;

	public virtual void Start () {
		float alpha = Random.Range(0.1f, 0.74f); 
		GetComponent<Renderer>().material.SetColor ("_TintColor", new Color(alpha, alpha, alpha, alpha));
		mySize = transform.localScale;
		rChance = Random.Range(0.7f, 1.0f);
		mySpeed = Random.Range(1f, 7f);
		if(Random.Range(0.0f, 1.0f) > 0.8f) enabled = false;
		myMode = Random.Range(0, 6);
	}
	
	public virtual void Update () {
		if(myMode <= 4){
			myTime = myTime + mySpeed*Time.deltaTime;
			// The factor (sin + 1.2)/1.6 ranges from 0.125 to 1.375.
			transform.localScale = mySize*(Mathf.Sin(myTime) + 1.2f)/1.6f;
		} else if(Random.value > rChance){
			transform.localScale = mySize*Random.Range(0.2f, 1.0f);
		} else {
			transform.localScale = mySize;
		}
	}
}
