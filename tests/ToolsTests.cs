/*
 * Covers the tools scene (Player.Load(4)): a file browser, face and photo tuners, a body switch,
 * viewer controls, pointer logging and a native open dialog. Tools builds a temp folder with two
 * images, a text file, a .meta file, a JsonData subfolder holding face.png and an empty sub2
 * folder. It then points SPACEMAN_DATA_PATH at that folder and loads the scene. Items reads the
 * browser's visible row texts, and Item maps a row text back to the clone name that commands
 * address.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class ToolsTests
{
	/// <summary>
	/// Holds the current test's folder path for assertions; each test calls Tools first, which
	/// replaces it.
	/// </summary>
	static string data;

	static void Tools()
	{
		data = Directory.CreateTempSubdirectory("spaceman").FullName;
		Directory.CreateDirectory(Path.Combine(data, "JsonData"));
		Directory.CreateDirectory(Path.Combine(data, "sub2"));
		// Empty files are enough, since the browser lists by name; notes.txt and c.png.meta are
		// expected to be left out of the list.
		foreach (string f in new[] { "a.png", "b.jpg", "notes.txt", "c.png.meta", "JsonData/face.png" }) File.WriteAllText(Path.Combine(data, f), "");
		Environment.SetEnvironmentVariable("SPACEMAN_DATA_PATH", data);
		Player.Load(4);
	}

	static string[] Items()
	{
		// Looks up clones named "#1" to "#20"; the first row is expected to be the parent folder's
		// entry.
		return Enumerable.Range(1, 20).Select(i => Go("FileListItem(Clone)#" + i)).Where(g => g != null).Select(g => g.GetComponent<PUIFileListItem>().file_name_text.text).ToArray();
	}
	/// <summary>
	/// IndexOf is zero-based while clone names start at #1, hence the +1; a text that isn't listed
	/// yields "#0".
	/// </summary>
	static string Item(string text) { return "FileListItem(Clone)#" + (Array.IndexOf(Items(), text) + 1); }
	static string Text(string name) { return Get<UnityEngine.UI.Text>(name).text; }

	[Fact]
	public void FileBrowserOpensFoldersAndFilesSelectsFoldersAndSaves()
	{
		Tools();
		Cmd("active FileBrowserSample true", "send FileBrowserSample OpenExample", "wait 0.05");
		var items = Items();
		Assert.Equal(new DirectoryInfo(data).Parent.Name, items[0]);
		// Rows after the parent entry are compared in ordinal order, so the browser's own order
		// doesn't matter; only folders and the png and jpg files appear.
		Assert.Equal(new[] { "JsonData", "a.png", "b.jpg", "sub2" }, items.Skip(1).OrderBy(s => s, StringComparer.Ordinal));
		// Open stays disabled until a file row is selected.
		Assert.False(Get<UnityEngine.UI.Button>("OpenButton").interactable);
		// With click_directory_once_to_open at its default, a single click on a folder opens it
		// and updates the Path text.
		Cmd("send " + Item("JsonData") + " Clicked", "wait 0.05");
		Assert.Equal(Path.Combine(data, "JsonData"), Text("Path"));
		Cmd("send " + Item("face.png") + " Clicked");
		Assert.True(Get<UnityEngine.UI.Button>("OpenButton").interactable);
		Cmd("click OpenButton");
		Assert.Equal(Path.Combine(data, "JsonData", "face.png"), Text("OpenedText"));
		Assert.False(Go("FileBrowser").activeInHierarchy);

		Cmd("send FileBrowserSample OpenExample", "wait 0.05");
		// Clicking the same file twice opens it directly, without the Open button.
		Cmd("send " + Item("a.png") + " Clicked", "send " + Item("a.png") + " Clicked");
		Assert.Equal(Path.Combine(data, "a.png"), Text("OpenedText"));

		// A row that lost the selection to the Open button still opens.
		Cmd("send FileBrowserSample OpenExample", "wait 0.05");
		// Moving the selection from the row to the Open button disables the button, yet clicking
		// it still opens the last chosen file.
		Cmd("send " + Item("b.jpg") + " Clicked", "select " + Item("b.jpg"), "select OpenButton");
		Assert.False(Get<UnityEngine.UI.Button>("OpenButton").interactable);
		Cmd("click OpenButton");
		Assert.Equal(Path.Combine(data, "b.jpg"), Text("OpenedText"));

		// Folder mode lists only folders and writes the chosen one to FolderText.
		Cmd("send FileBrowserSample FolderExample", "wait 0.05");
		Assert.DoesNotContain("a.png", Items());
		Cmd("send " + Item("sub2") + " Clicked", "click OpenButton");
		Assert.Equal(Path.Combine(data, "sub2"), Text("FolderText"));

		// An empty save name keeps Open disabled and the browser shown; once game.sav is typed,
		// Open saves into the current folder.
		Cmd("send FileBrowserSample SaveExample", "type SaveAsField", "send FileBrowser SaveFileNameTextChanged", "click OpenButton");
		Assert.False(Get<UnityEngine.UI.Button>("OpenButton").interactable);
		Assert.True(Go("FileBrowser").activeInHierarchy);
		Cmd("type SaveAsField game.sav", "send FileBrowser SaveFileNameTextChanged", "click OpenButton");
		Assert.Equal(Path.Combine(data, "game.sav"), Text("SavedText"));

		Cmd("send FileBrowserSample OpenExample", "send FileBrowser CancelClicked");
		Assert.False(Go("FileBrowser").activeInHierarchy);

		// Folders open on a second click; the new folder starts with nothing selected.
		Get<PUIFileBrowser>("FileBrowser").click_directory_once_to_open = false;
		// With the flag off, the first click on sub2 only selects it and Path stays on the data
		// folder. The second click opens it with nothing selected.
		Cmd("send FileBrowserSample OpenExample", "wait 0.05", "send " + Item("sub2") + " Clicked");
		Assert.Equal(data, Text("Path"));
		Cmd("send " + Item("sub2") + " Clicked", "wait 0.05");
		Assert.Equal(Path.Combine(data, "sub2"), Text("Path"));
		Assert.False(Get<UnityEngine.UI.Button>("OpenButton").interactable);
		Environment.SetEnvironmentVariable("SPACEMAN_DATA_PATH", null);
	}

	[Fact]
	public void FaceTunerSlidersChooseTheTextureMapAndMirroredFeatures()
	{
		Tools();
		// The face tuner is expected to start on an 80-pixel-wide image with ratio 80/60; slider 0
		// at 1 switches to ratio 60/90.
		Cmd("active faceControl true", "wait 0.05");
		var skin = Get<SkinnedMesh>("faceSkin");
		Assert.Equal(80 / 60f, skin.textureRatio);
		Assert.Equal(80, Get<Renderer>("newFace").material.mainTexture.width);
		// Slider 5 moves the left eye and mirrors the right eye to the negative x, and slider 9
		// sets the right mouth corner's y. The marker clones follow the features: the first sits
		// on eye_L and #5 on m_R.
		Cmd("slider 0 1", "slider 1 0.4", "slider 5 0.05", "slider 9 -0.06");
		Assert.Equal(60 / 90f, skin.textureRatio);
		Assert.Equal(0.4f, skin.offsetV.x);
		Assert.Equal(0.05f, Go("eye_L").transform.localPosition.x);
		Assert.Equal(-0.05f, Go("eye_R").transform.localPosition.x);
		Assert.Equal(-0.06f, Go("m_R").transform.localPosition.y);
		Assert.Equal(Go("eye_L").transform.position, Go("marker(Clone)").transform.position);
		Assert.Equal(Go("m_R").transform.position, Go("marker(Clone)#5").transform.position);
	}

	[Fact]
	public void PhotoCardTakesTheChosenPhotosAspect()
	{
		Tools();
		Cmd("active faceControl2_model true", "wait 0.05");
		// The photo card's x scale equals the chosen image's width over height (80/60, then
		// 60/90), and both the card and the face mesh take the new 60-wide texture.
		Assert.Equal(80 / 60f, Go("facePlane").transform.localScale.x, 4);
		Cmd("slider 0 1");
		Assert.Equal(60 / 90f, Go("facePlane").transform.localScale.x, 4);
		Assert.Equal(60, Get<Renderer>("facePlane").material.mainTexture.width);
		Assert.Equal(60, Get<Renderer>("newFace").material.mainTexture.width);
	}

	[Fact]
	public void LoadedFaceSceneSetsCameraAndGalaxy()
	{
		Tools();
		// This variant is expected to place the camera at (0, -0.15, -2.1) and scale the galaxy to
		// 38.8.
		Cmd("active faceControl_Load true", "wait 0.05");
		Assert.Equal(80, Get<Renderer>("newFace").material.mainTexture.width);
		Assert.Equal(new Vector3(0, -0.15f, -2.1f), Go("MainCamera").transform.position);
		Assert.Equal(Vector3.one * 38.8f, Go("galaxy").transform.localScale);
	}

	[Fact]
	public void SwitchBlendsToTheBodyWithIkAndBack()
	{
		Tools();
		// One second into the switch, IK is still off and the face controls are hidden. By 2.1 s
		// the camera is within 0.01 of the body view and IK is on. Switching back for 2.1 s
		// returns the camera to the face view, turns IK off and shows the face controls again.
		Cmd("active faceControl true", "active switchMode true", "wait 0.05", "gui switch", "wait 1");
		Assert.False(Get<RootMotion.FinalIK.CCDIK>("HandL").enabled);
		Assert.False(Go("faceControl").activeInHierarchy);
		Cmd("wait 1.1");
		Assert.True((new Vector3(0, -0.15f, -2.1f) - Go("MainCamera").transform.position).magnitude < 0.01f);
		Assert.True(Get<RootMotion.FinalIK.CCDIK>("HandL").enabled);
		Assert.Equal(38.8f, Go("galaxy").transform.localScale.x, 2);
		Cmd("gui switch", "wait 2.1");
		Assert.True((new Vector3(0, 0.534f, -0.202f) - Go("MainCamera").transform.position).magnitude < 0.01f);
		Assert.False(Get<RootMotion.FinalIK.CCDIK>("HandL").enabled);
		Assert.True(Go("faceControl").activeInHierarchy);
	}

	[Fact]
	public void ViewerControls()
	{
		Tools();
		var astronaut = Go("transform1").transform;
		// Two seconds after one scroll step the astronaut's scale is 2. A large right-drag is
		// expected to stop its position at (0.5, 0, 0.35), and a drag on the control turns it.
		Cmd("active AstronautControl true", "scroll 1", "wait 2");
		Assert.Equal(2f, astronaut.localScale.x, 2);
		Cmd("rdrag 2000 0");
		Assert.Equal(new Vector3(0.5f, 0, 0.35f), astronaut.position);
		Quaternion r = astronaut.rotation;
		Cmd("drag AstronautControl 80 0");
		Assert.NotEqual(r.eulerAngles, astronaut.rotation.eulerAngles);

		Cmd("active dragRot true", "wait 0.05", "drag dragRot 60 0");
		Assert.True(Go("dragRot").transform.eulerAngles.y > 0);

		Cmd("active faceCamMove true", "wait 0.05");
		Transform overlay = Go("interface(Clone)").transform, target = Go("faceCamMove").transform, cam = Go("MainCamera").transform;
		// The overlay sits 40% of the way from the camera to faceCamMove and faces that target.
		Assert.Equal(Vector3.Lerp(cam.position, target.position, 0.4f), overlay.position);
		Assert.Equal((target.position - overlay.position).normalized, overlay.rotation * Vector3.forward);

		Cmd("active loadPix true", "wait 0.05");
		// loadPix is expected to scale to 2 and show a 120-pixel-wide texture.
		Assert.Equal(2f, Go("loadPix").transform.localScale.x);
		Assert.Equal(120, Get<Renderer>("loadPix").material.mainTexture.width);
	}

	[Fact]
	public void PointerEventsAreLogged()
	{
		Tools();
		Cmd("active UI_Input true", "click UI_Input", "exit UI_Input");
		// Clicking and then leaving UI_Input logs exactly these five pointer events, in this
		// order.
		Assert.Equal(new[] { "Enter", "Down", "Up", "Click", "Exit" }, Host.Logs.TakeLast(5));
	}

	[Fact]
	public void NativeDialogLoadsThePickedPhotoOntoItsMesh()
	{
		// The pick is handed over through SPACEMAN_OPEN_FILE, which Run sets only in the child's
		// environment, so this test runs the player as a process.
		string photo = Path.Combine(Directory.CreateTempSubdirectory("spaceman").FullName, "picked.png");
		File.WriteAllBytes(photo, new Texture2D(8, 8).EncodeToPNG());
		string[] open = { "active OpenFileDialog_FN true", "wait 0.05", "gui OpenDialog", "wait 0.05", "print OpenFileDialog_FN" };
		string output = Run(photo, new[] { "tools" }, open);
		// The logged line keeps a literal {0} in front of the path, and the test matches it as is.
		Assert.Contains("Selected file with full path: {0}" + photo + "\n", output);
		Assert.Contains("tex = (Texture2D)", output);
		// A path that doesn't exist must leave tex null, with no Error in the output.
		output = Run(photo + ".gone", new[] { "tools" }, open);
		Assert.Contains("tex = null", output);
		Assert.DoesNotContain("Error", output);
		// The filter offers no TIFF, which the texture loader can't read.
		string tif = Path.ChangeExtension(photo, ".tif");
		File.Move(photo, tif);
		Assert.Contains("tex = null", Run(tif, new[] { "tools" }, open));
	}
}
