/*
 * A share button. The first time the pointer enters it, a full-body capture starts, and a press
 * triggers the share. isEnter stops repeated enter events from starting another capture until the
 * pointer exits.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FBShareBtn : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler {

	public StepController fbCapture;

	private bool isEnter = false;

    public void OnPointerDown(PointerEventData eventData)
    {
        userPlayFlow_2.Instance.FBShare();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(!isEnter)
			StartCoroutine(fbCapture.FullBodyCapture());

		isEnter = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isEnter = false;
    }
}
