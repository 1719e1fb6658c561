/*
 * One row in the browser's list. Setup stores its index, kind and owning browser, and Clicked and
 * OnDeselect (called by the EventSystem when the row loses selection) forward that index to the
 * browser's folder or file handlers. A directory index points into the browser's folder list, and
 * a file index into its unfiltered file list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PUIFileListItem : MonoBehaviour, IDeselectHandler
{
	public Image icon_image;
	public Text file_name_text;
	
	private int index;
	private bool is_directory;
	private PUIFileBrowser file_browser;
	
	public void Setup( int set_index, string set_file_name, Sprite set_image_sprite, bool set_is_directory, PUIFileBrowser set_delegate_file_browser )
	{
		index = set_index;
		file_name_text.text = set_file_name;
		icon_image.sprite = set_image_sprite;
		is_directory = set_is_directory;
		file_browser = set_delegate_file_browser;
	}
	
	public void Clicked()
	{
		if( file_browser != null )
		{
			if( is_directory ){ file_browser.DirectoryClicked( index ); }
			else{ file_browser.FileClicked(index); }
		}else{ Debug.Log( "No File Browser Delegate found on item: "+file_name_text.text ); }
	}
	
	public void OnDeselect( BaseEventData eventData )
	{
		if( file_browser != null )
		{
			if( is_directory ){ file_browser.DirectoryDeselected( index ); }
			else{ file_browser.FileDeselected( index ); }
		}else{ Debug.Log( "No File Browser Delegate found on item: "+file_name_text.text ); }
	}
}
