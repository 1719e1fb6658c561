/*
 * Shows a sprite and then fades it out. Each enable resets the sprite to white with three seconds
 * left. Update dims it by animCurve evaluated at the remaining time and hides the object once no
 * time is left.
 */
using UnityEngine;

public class Error : MonoBehaviour
{
    SpriteRenderer spRenderer;
    public AnimationCurve animCurve;

    float fadeTime;

    void Awake ()
    {
        spRenderer = GetComponent<SpriteRenderer>();
    }

	void OnEnable ()
    {
        spRenderer.color = Color.white;

        fadeTime = 3;
	}
	
	void Update ()
    {
        if (fadeTime > 0)
        {
            fadeTime -= Time.deltaTime;
        }
        else
        {    
            gameObject.SetActive(false);
        }

        spRenderer.color = Color.white * animCurve.Evaluate(fadeTime);
	}
}
