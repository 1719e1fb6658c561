/*
 * When pressed, opens the same Windows file-open dialog as OpenFileDialog_FN. After the chosen
 * image loads, its texture is passed to userPlayFlow_2.Instance.LocalSelectPhoto.
 * FileBrowser_FileOpened feeds a path into the same loading step.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;
using  UnityEngine.EventSystems;

public class SendSelectPhoto : MonoBehaviour, IPointerDownHandler
{
    public PUIFileBrowser file_browser;

    public void OnPointerDown(PointerEventData eventData)
    {
        OpeningFile();
    }

    void OpeningFile()
    {
		OpenFileName ofn = new OpenFileName();

		ofn.structSize = Marshal.SizeOf(ofn);

			ofn.filter = "Image\0" + "*.jpg;" + "*.png" + "\0\0" ;

		ofn.file = new string(new char[256]);
		ofn.maxFile = ofn.file.Length;
		ofn.fileTitle = new string(new char[64]);
		ofn.maxFileTitle = ofn.fileTitle.Length;

		ofn.initialDir = Application.dataPath;//默认路径  

		ofn.title = "Open Project";

		ofn.defExt = "JPG";//显示文件的类型  
						   //注意 一下项目不一定要全选 但是0x00000008项不要缺少  
		ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000008;//OFN_EXPLORER|OFN_FILEMUSTEXIST|OFN_PATHMUSTEXIST|OFN_NOCHANGEDIR  

		// A false result, such as a cancelled dialog, loads nothing.
		if (DllTest.GetOpenFileName(ofn))
		{
			StartCoroutine(WaitLoad(ofn.file));
		}
	}

	void FileBrowser_FileOpened(string path)
	{ 
		StartCoroutine(WaitLoad(path));
	}

	IEnumerator WaitLoad(string fileName)
    {
        WWW wwwTexture = new WWW("file://" + fileName);

		yield return wwwTexture;

		// Runs only after the yield, so the texture has finished loading when it is handed on.
		userPlayFlow_2.Instance.LocalSelectPhoto(wwwTexture.texture);
    }
}
