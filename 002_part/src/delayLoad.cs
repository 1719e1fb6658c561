/*
 * Waits five seconds after Start, then loads the scene at build index 1.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class delayLoad : MonoBehaviour {
	
	public virtual IEnumerator Start () {
		yield return new WaitForSeconds (5);
		Application.LoadLevel(1);
	}
	
	public virtual void Update () {
		
	}
}
