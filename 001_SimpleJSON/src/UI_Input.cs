/*
 * Writes a one-word message to the Unity console for each pointer event on this UI object: down,
 * up, enter, exit and click. The callbacks arrive only when an EventSystem is in the scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_Input : MonoBehaviour, IPointerDownHandler ,IPointerEnterHandler ,IPointerExitHandler ,IPointerClickHandler ,IPointerUpHandler
{
	#region IPointerClickHandler implementation

	/// <summary>
	/// Called when a press and release both happen over this object.
	/// </summary>
	public void OnPointerClick (PointerEventData eventData)
	{
		Debug.Log("Click");
	}

	#endregion

	#region IPointerEnterHandler implementation

	public void OnPointerEnter (PointerEventData eventData)
	{
		Debug.Log("Enter");
	}

	#endregion

	#region IPointerExitHandler implementation

	public void OnPointerExit (PointerEventData eventData)
	{
		Debug.Log("Exit");
	}

	#endregion

	#region IPointerDownHandler implementation

	public void OnPointerDown (PointerEventData eventData)
	{
		Debug.Log("Down");
	}

	#endregion

	#region IPointerUpHandler implementation

	public void OnPointerUp (PointerEventData eventData)
	{
		Debug.Log("Up");
	}

	#endregion
}
