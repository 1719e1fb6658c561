/*
 * Drives an in-scene browser for opening an image file, choosing a folder or naming a file to
 * save. Each public entry point sets the mode flags, title, button label and response object, then
 * SetDirectory lists the folder and RefreshView rebuilds one PUIFileListItem per entry. Rows
 * report clicks and deselection back by index. OpenClicked turns the current selection into a full
 * path, sends it to the response object with SendMessage and hides the browser. Selection lives in
 * the index fields, which SetDirectory clears on every navigation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using System.IO;

public class PUIFileBrowser : MonoBehaviour
{
	public Sprite file, folder, back;
	public Text title_text, path_text;

	public Transform scroll_content_transform;
	public GameObject file_list_item_prefab;

	public GameObject save_as_gameobject;
	public InputField save_as_input_field;

	public Button open_button;
	public Text open_button_text;

	private DirectoryInfo current_directory;
	/// <summary>
	/// Holds the parent folder at index 0 when one exists, followed by the subfolders; directory
	/// rows carry indices into this list.
	/// </summary>
	private List<DirectoryInfo> directories = new List<DirectoryInfo>();
	
	private List<FileInfo> files = new List<FileInfo>();

	private List<GameObject> list_item_gameobjects = new List<GameObject>();

	private int selected_file_index = -1;
	private int selected_directory_index = -1;
	/// <summary>
	/// Keep the index of an entry that lost UI selection, so OpenClicked can still act on it after
	/// focus moves off the row.
	/// </summary>
	private int previous_selected_file_index = -1;
	private int previous_selected_directory_index = -1;
	public bool click_directory_once_to_open = true;

	private GameObject response_delegate;
	private string selected_path = null;
	private bool select_folder_mode = false;
	private bool save_file_mode = false;
	
	//External Call Functions
	public void OpenFile( string set_title_text, string set_initial_path, GameObject set_response_delegate )
	{
		title_text.text = set_title_text;
		select_folder_mode = false;
		save_file_mode = false;
		response_delegate = set_response_delegate;
		save_as_gameobject.SetActive( false );
		open_button_text.text = "Open";
		save_as_gameobject.SetActive( false );
		save_as_input_field.gameObject.SetActive( false );
		SetDirectory( set_initial_path );
		gameObject.SetActive( true );
	}
	
	public void SelectFolder( string set_title_text, string set_initial_path, GameObject set_response_delegate )
	{
		title_text.text = set_title_text;
		select_folder_mode = true;
		save_file_mode = false;
		response_delegate = set_response_delegate;
		save_as_gameobject.SetActive( false );
		open_button_text.text = "Select";
		save_as_gameobject.SetActive( false );
		save_as_input_field.gameObject.SetActive( false );
		SetDirectory( set_initial_path );
		gameObject.SetActive( true );
	}
	
	public void SaveFile( string set_title_text, string set_initial_path, string set_initial_file_name, GameObject set_response_delegate )
	{
		title_text.text = set_title_text;
		select_folder_mode = false;
		save_file_mode = true;
		save_as_input_field.text = set_initial_file_name;
		response_delegate = set_response_delegate;
		open_button_text.text = "Save";
		save_as_gameobject.SetActive( true );
		save_as_input_field.gameObject.SetActive( true );
		SetDirectory( set_initial_path );
		UpdateButtons();
		gameObject.SetActive( true );
	}
	
	public void SetDirectory( string path )
	{
		//Reset
		selected_file_index = selected_directory_index = -1;
		previous_selected_file_index = previous_selected_directory_index = -1;
		
		// DirectoryInfo.GetDirectories and GetFiles throw for a path that does not exist, so path
		// must name an existing folder.
		current_directory = new DirectoryInfo( path );
		
		directories.Clear();
		directories.AddRange( current_directory.GetDirectories() );
		if( current_directory.Parent != null ){ directories.Insert( 0, current_directory.Parent ); }
		
		files.Clear();
		// Folder mode lists subfolders only, so no file rows appear.
		if( !select_folder_mode ){ files.AddRange( current_directory.GetFiles() ); }
		
		path_text.text = path;
		
		RefreshView();
		
		UpdateButtons();
	}
	
	public void RefreshView()
	{
		//Destroy Old Items
		for( int i=0; i<list_item_gameobjects.Count; i++ ){ Destroy( list_item_gameobjects[i] ); }
		list_item_gameobjects.Clear();
		
		//Populate Directory Items
		if( current_directory.Parent != null )
		{
			GameObject item_go = (GameObject)Instantiate( file_list_item_prefab );
			item_go.GetComponent<PUIFileListItem>().Setup( 0, current_directory.Parent.Name, back, true, this );
			item_go.transform.SetParent( scroll_content_transform, false );
			list_item_gameobjects.Add( item_go );
		}
		// When a parent exists, the back row takes index 0 and the loop starts at 1. Because the
		// row count then equals i, each folder row's index matches its position in directories.
		int first_directory = ( current_directory.Parent != null ) ? 1 : 0;
		for( int i=first_directory; i<directories.Count; i++ )
		{
			GameObject item_go = (GameObject)Instantiate( file_list_item_prefab );
			item_go.GetComponent<PUIFileListItem>().Setup( ( list_item_gameobjects.Count ), directories[i].Name, folder, true, this );
			item_go.transform.SetParent( scroll_content_transform, false );
			list_item_gameobjects.Add( item_go );
		}
		
		//Populate File Items
		for( int i=0; i<files.Count; i++ )
		{
			// Only image names are shown, matched by case-sensitive substring: photo.tiff passes
			// through .tif, PHOTO.JPG is skipped, and photo.jpg.meta is dropped by the next check.
			// File rows carry i, the index into files, not the row position, because filtered-out
			// files leave gaps.
			if (files[i].Name.Contains (".jpg") || files[i].Name.Contains (".png") || files [i].Name.Contains (".tif") || files [i].Name.Contains (".bmp"))
			{
				if(!files [i].Name.Contains(".meta")){
					GameObject item_go = (GameObject)Instantiate( file_list_item_prefab );
					item_go.GetComponent<PUIFileListItem>().Setup( i, files[i].Name, file, false, this );
					item_go.transform.SetParent( scroll_content_transform, false );
					list_item_gameobjects.Add( item_go );
				}
			}
		}
	}

	//UI Button Functions
	public void CancelClicked()
	{
		// Hides the browser without sending any message to the response object.
		gameObject.SetActive( false );
	}
	
	public void OpenClicked()
	{
		if( save_file_mode )
		{
			// Until a name is typed nothing happens and the browser stays open; the typed name is
			// joined to the current folder's full path.
			if( save_as_input_field.text != string.Empty && response_delegate != null )
			{
				response_delegate.SendMessage( "FileBrowser_FileSaved", System.IO.Path.Combine( current_directory.FullName, save_as_input_field.text ) );
				gameObject.SetActive( false );
			}
		}else{
			if( selected_directory_index < 0 ){ selected_directory_index = previous_selected_directory_index; }
			if( selected_file_index < 0 ){ selected_file_index = previous_selected_file_index; }
				
			if( select_folder_mode )
			{
				if( selected_directory_index > -1 ){
					if( response_delegate != null ){ response_delegate.SendMessage( "FileBrowser_FolderSelected", ( directories[selected_directory_index] ).FullName ); }
					gameObject.SetActive( false );
				}
			}else{
				// In open mode a selected file wins over a selected folder, and a selected folder
				// is entered rather than returned.
				if( selected_file_index > -1 ){
					if( response_delegate != null ){ response_delegate.SendMessage( "FileBrowser_FileOpened", ( files[selected_file_index] ).FullName ); }
					gameObject.SetActive( false );
				}else if( selected_directory_index > -1 ){
					SetDirectory( ( directories[selected_directory_index] ).FullName );
				}
			}
		}
	}
	
	//File List Item Delegate Functions
	public void FileClicked( int index )
	{
		// A second click on the already selected file opens it; the index updates below still run
		// afterwards.
		if( selected_file_index == index ){ OpenClicked(); }
		selected_file_index = index;
		selected_directory_index = -1;
		previous_selected_file_index = -1;
		previous_selected_directory_index = -1;
		UpdateButtons();
	}
	
	public void DirectoryClicked( int index )
	{
		if( select_folder_mode ) {
			if( selected_directory_index == index )
			{
				SetDirectory( ( directories[selected_directory_index] ).FullName );
			}else{
				selected_file_index = -1;
				selected_directory_index = index;
				previous_selected_file_index = -1;
				previous_selected_directory_index = -1;
			}
		}else{
			// Outside folder mode, one click enters the folder when click_directory_once_to_open
			// is set. Otherwise, as in folder mode, the first click selects the row and a second
			// click on the same row enters it.
			if( click_directory_once_to_open ){
				selected_file_index = -1;
				selected_directory_index = index;
				SetDirectory( ( directories[selected_directory_index] ).FullName );
			}else{
				if( selected_directory_index == index )
				{
					SetDirectory( ( directories[selected_directory_index] ).FullName );
				}else{
					selected_file_index = -1;
					selected_directory_index = index;
					previous_selected_file_index = -1;
					previous_selected_directory_index = -1;
				}
			}
		}
		UpdateButtons();
	}
	
	public void FileDeselected( int index )
	{
		// Saves the index before clearing it; OpenClicked uses it when no row is currently
		// selected.
		previous_selected_file_index = selected_file_index;
		selected_file_index = -1;
		UpdateButtons();
	}
	
	public void DirectoryDeselected( int index )
	{
		previous_selected_directory_index = selected_directory_index;
		selected_directory_index = -1;
		UpdateButtons();
	}

	//Save File Delegate Functions
	public void SaveFileNameTextChanged()
	{
		UpdateButtons();
	}
	
	//File Browser Button Controller
	private void UpdateButtons()
	{
		if( save_file_mode )
		{
			// Save mode enables the button from a non-empty name alone. Other modes need a current
			// file or folder selection, and the saved previous indices do not count.
			if( save_as_input_field.text == string.Empty ){ open_button.interactable = false; }
			else{ open_button.interactable = true; }
		}else{
			if( selected_directory_index < 0 && selected_file_index < 0 ){ open_button.interactable = false; }
			else{ open_button.interactable = true; }
		}
	}
}
