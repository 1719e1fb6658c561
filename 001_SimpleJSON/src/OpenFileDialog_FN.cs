/*
 * A test tool that opens the Windows file-open dialog from an on-screen button and shows the
 * chosen image on a mesh. OnGUI fills an OpenFileName with the filter, buffers and flags and
 * passes it to GetOpenFileName from Comdlg32.dll. When that call returns true, the selected path
 * is in ofn.file, and WaitLoad reads it through a file URL into a texture.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;

/// <summary>
/// 可选择图片，在editor下测试
/// </summary>
public class OpenFileDialog_FN : MonoBehaviour
{
	public UnityEngine.Texture2D tex;
	public MeshRenderer meshRender;
	string[] strExtension = new string[]{ ".gif", ".jpg", ".jpeg", ".png" };  

	void OnGUI()
	{
		if (GUI.Button(new Rect(0, 0, 100, 35), "OpenDialog"))
		{
			OpenFileName ofn = new OpenFileName();
			// The native call reads structSize to learn which layout it was given, so the size is
			// measured from the marshalled object.
			ofn.structSize = Marshal.SizeOf(ofn);
			// The filter is pairs of display name and pattern, separated by null characters and
			// ended by two nulls. Patterns within one pair are split by semicolons.
			ofn.filter = "Image\0" + "*.jpg;" + "*.png" + "\0\0" ;
			// A buffer of 256 null characters that the dialog writes the chosen path into; maxFile
			// tells it how big the buffer is.
			ofn.file = new string(new char[256]);
			ofn.maxFile = ofn.file.Length; 
			ofn.fileTitle = new string(new char[64]);
			ofn.maxFileTitle = ofn.fileTitle.Length;
			ofn.initialDir = Application.dataPath;//默认路径  
			ofn.title = "Open Project";
			ofn.defExt = "JPG";//显示文件的类型  
			//注意 一下项目不一定要全选 但是0x00000008项不要缺少  
			ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000008;//OFN_EXPLORER|OFN_FILEMUSTEXIST|OFN_PATHMUSTEXIST|OFN_NOCHANGEDIR  

			if (DllTest.GetOpenFileName(ofn))
			{   
				StartCoroutine(WaitLoad(ofn.file));
				Debug.Log("Selected file with full path: {0}" + ofn.file);
			}
		}
	}

	IEnumerator WaitLoad(string fileName)
	{
		WWW wwwTexture = new WWW("file://" + fileName);
		Debug.Log(wwwTexture.url);
		// Yielding the WWW waits until the file has been read before its texture is taken.
		yield return wwwTexture;
		tex= wwwTexture.texture;
		meshRender.material.mainTexture = tex;

	}
} 







#region 引入dll
/// <summary>
/// Field order and types must stay as they are, because sequential layout passes the fields in
/// declaration order to match the native structure. CharSet.Auto here and on the import keeps
/// strings marshalled with the same character width.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public class OpenFileName
{
	public int structSize = 0;
	public System.IntPtr dlgOwner = System.IntPtr.Zero;
	public System.IntPtr instance = System.IntPtr.Zero;
	public String filter = null;
	public String customFilter = null;
	public int maxCustFilter = 0;
	public int filterIndex = 0;
	public String file = null;
	public int maxFile = 0;
	public String fileTitle = null;
	public int maxFileTitle = 0;
	public String initialDir = null;
	public String title = null;
	public int flags = 0;
	public short fileOffset = 0;
	public short fileExtension = 0;
	public String defExt = null;
	public IntPtr custData = IntPtr.Zero;
	public IntPtr hook = IntPtr.Zero;
	public String templateName = null;
	public IntPtr reservedPtr = IntPtr.Zero;
	public int reservedInt = 0;
	public int flagsEx = 0;
}

public class DllTest
{

	[DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
	public static extern bool GetOpenFileName([In, Out] OpenFileName ofn);

	
	public static bool GetOpenFileName1([In, Out] OpenFileName ofn)
	{
		return GetOpenFileName(ofn);
	}
}


#endregion
