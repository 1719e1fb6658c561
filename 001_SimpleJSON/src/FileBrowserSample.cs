/*
 * Demonstrates the three PUIFileBrowser modes, each started in the data folder with this object as
 * the response target. The browser answers through SendMessage using the FileBrowser_* method
 * names, so those names must stay spelled exactly as written. Each handler logs the path and shows
 * it in a Text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class FileBrowserSample : MonoBehaviour
{
	public PUIFileBrowser file_browser;
	
	public Text opened_text, folder_text, saved_text;
	
	public void OpenExample()
	{
		file_browser.OpenFile( "Load Save File", Application.dataPath, gameObject );
	}
	
	public void FolderExample()
	{
		file_browser.SelectFolder( "Select Folder", Application.dataPath, gameObject );
	}
	
	public void SaveExample()
	{
		file_browser.SaveFile( "Save Game", Application.dataPath, "MyGame.sav", gameObject );
	}
	
	//Example File Browser Function Responses
	public void FileBrowser_Cancelled()
	{
		Debug.Log( "User cancelled File Browser." );
	}
	
	public void FileBrowser_FileOpened( string path )
	{
		Debug.Log( "User selected file to open: "+path );
		opened_text.text = path;
	}
	
	public void FileBrowser_FolderSelected( string path )
	{
		Debug.Log( "User selected folder to open: "+path );
		folder_text.text = path;
	}
	
	public void FileBrowser_FileSaved( string path )
	{
		Debug.Log( "User selected to save a file to: "+path );
		saved_text.text = path;
	}
}
