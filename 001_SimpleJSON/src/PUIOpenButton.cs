/*
 * Triggers the browser's OpenClicked on pointer press rather than on click release, and logs when
 * no browser is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PUIOpenButton : MonoBehaviour, IPointerDownHandler
{
	public PUIFileBrowser file_browser;
	public void OnPointerDown( PointerEventData eventData )
	{
		if( file_browser != null ){ file_browser.OpenClicked(); }
		else{ Debug.Log( "No File Browser Attached to Open Button." ); }
	}
}
