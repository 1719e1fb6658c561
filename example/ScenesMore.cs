/*
 * Builds the Display, History, Intro and Tools scenes with the factories from Scenes. Backdrop
 * adds the galaxy spin, a star field that receives a star prefab, and a varying light. JsonData
 * loads face data, body data and photos from disk into a DataReader. Fader2 makes a black fade
 * image. Display and History reuse BuildRig with the camera 3 units back and wire a reader to the
 * rig's face bones and body controls. Tools builds face-tuning, file-browser and astronaut-control
 * objects, most of them inactive, which share two blank photos.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
	/// <summary>The galaxy, a star field whose stars pulse, and its light.</summary>
	static void Backdrop(GameObject galaxy, int stars)
	{
		galaxy.AddComponent<spinGalaxy>();
		var star = Host.Prefab("star");
		star.AddComponent<MeshFilter>();
		star.AddComponent<MeshRenderer>();
		star.AddComponent<randomPulse>();
		// Every caller passes a galaxy with no parent, so the star field is a root object at z 5.
		// That is in front of a rig's galaxy at 6 and of the Intro galaxy at 20.
		var field = Quad("starField", galaxy.transform.parent, 0, 0, 5, 8).AddComponent<createStars>();
		field.starGo = star;
		field.starNo = stars;
		var light = Obj("galaxyLight");
		light.AddComponent<Light>();
		// The intensity curve has keys (0, 0.2) and (10, 1.2).
		light.AddComponent<lightIntensityVariation>().intensityAC = Curve(0, 0.2f, 10, 1.2f);
	}

	/// <summary>Each FaceData*.json of the data path's JsonData folder, with its BodyData and Photo of the same suffix.</summary>
	static void JsonData(DataReader reader)
	{
		string dir = Path.Combine(Application.dataPath, "JsonData");
		// Substring(8) strips "FaceData", so FaceData_01.json gives "_01". The suffixes are sorted
		// so all three arrays follow one order. A missing JsonData folder throws from GetFiles.
		var suffixes = Directory.GetFiles(dir, "FaceData*.json").Select(f => Path.GetFileNameWithoutExtension(f).Substring(8)).OrderBy(s => s).ToArray();
		reader.Faces = suffixes.Select(s => new TextAsset(File.ReadAllText(Path.Combine(dir, "FaceData" + s + ".json")))).ToArray();
		// Every face file needs a BodyData file with the same suffix, or ReadAllText throws.
		reader.Bodys = suffixes.Select(s => new TextAsset(File.ReadAllText(Path.Combine(dir, "BodyData" + s + ".json")))).ToArray();
		reader.myPhotos = suffixes.Select(s =>
		{
			// .png is tried before .jpg; if neither exists, a blank 64 x 64 texture is used.
			string photo = new[] { ".png", ".jpg" }.Select(e => Path.Combine(dir, "Photo" + s + e)).FirstOrDefault(File.Exists);
			return photo == null ? Blank() : new WWW("file://" + photo).texture;
		}).ToArray();
	}

	static ScreenFader_2 Fader2()
	{
		var fader = Obj("ScreenFader").AddComponent<ScreenFader_2>();
		fader.FadeImg = UI("FadeImg", null).AddComponent<Image>();
		fader.FadeImg.color = Color.black;
		return fader;
	}

	static void Display()
	{
		// At height 0.3 and 3 units back, the camera frames the whole astronaut rather than just
		// the face.
		var rig = BuildRig(new Vector3(0, 0.3f, -3));
		rig.astronaut.AddComponent<Animator>();
		var bloom = rig.camera.gameObject.AddComponent<bloomIntensity>();
		// The Bloom effect is on the same camera object, and bloomIntensity receives it together
		// with a curve with keys (0, 0.2) and (10, 1).
		bloom.myBloom = rig.camera.gameObject.AddComponent<Bloom>();
		bloom.myBloomAC = Curve(0, 0.2f, 10, 1);
		Backdrop(rig.galaxy, 40);
		var fader = Fader2();

		var go = Obj("MainController");
		var reader = go.AddComponent<DataReader>();
		reader.FaceTexCtrl = rig.skin;
		reader.bodyCtrls = rig.BodyCtrls;
		reader.eyeL = rig.eyeL; reader.eyeR = rig.eyeR; reader.nose = rig.nose; reader.mouthL = rig.mouthL; reader.mouthR = rig.mouthR;
		JsonData(reader);
		var main = go.AddComponent<MainController>();
		main.doll = rig.astronaut.transform;
		// The target copies the astronaut's starting position and 180° turn.
		main.targetTran = Obj("dollTarget", null, 0, 0, 0.35f).transform;
		main.targetTran.localEulerAngles = new Vector3(0, 180, 0);
		main.animCtrl = rig.astronaut.GetComponent<Animator>();
		main.sFader = fader;

		var fix = Obj("FixCtrl").AddComponent<FixCtrl>();
		fix.screen1 = Quad("screen1", null, -1, 0, 1, 1).GetComponent<Renderer>();
		fix.screen2 = Quad("screen2", null, 1, 0, 1, 1).GetComponent<Renderer>();
		fix.light1 = Obj("light1").AddComponent<Light>();
		fix.light2 = Obj("light2").AddComponent<Light>();
		fix.texBG = Blank();
		Obj("fadeOutContrl").AddComponent<fadeOutContrl>().faderGo = fader.gameObject;
		Obj("commandline").AddComponent<commandline>().textMesh = Obj("commandlineText").AddComponent<TextMesh>();

		var panel = Inactive(Obj("getDataFlow"));
		// getDataFlow.api is the WebAPI added to the same inactive panel.
		panel.AddComponent<getDataFlow>().api = panel.AddComponent<WebAPI>();
	}

	static void History()
	{
		var rig = BuildRig(new Vector3(0, 0.3f, -3));
		var zoom = rig.camera.gameObject.AddComponent<Zoom>();
		zoom.spacemanFacePoint = rig.head.transform;
		var go = Obj("DataReader_History");
		var reader = go.AddComponent<DataReader_History>();
		reader.bodyCtrls = rig.BodyCtrls;
		reader.eyeL = rig.eyeL; reader.eyeR = rig.eyeR; reader.nose = rig.nose; reader.mouthL = rig.mouthL; reader.mouthR = rig.mouthR;
		reader.audioS = Obj("music").AddComponent<AudioSource>();
		reader.api = Obj("WebAPI").AddComponent<WebAPI>();
		reader.scrrenFader = Fader2();
		// Adding rotMe to an active object runs its Awake before enabled is cleared, so the start
		// rotation is recorded while dragging stays off.
		reader.rotScript = rig.astronaut.AddComponent<rotMe>();
		reader.rotScript.enabled = false;
		reader.zoomScript = zoom;

		var panel = Inactive(Obj("showHistoryFlow"));
		panel.AddComponent<showHistoryFlow>().api = panel.AddComponent<WebAPI>();
	}

	static void Intro()
	{
		// Intro builds no rig. The camera is 10 units back and the galaxy quad, 30 across, is at z
		// 20.
		var camera = MainCamera(0, 0, -10);
		camera.gameObject.AddComponent<offsetCamV>();
		Obj("Camera_screen", null, 0, 0, -5);
		var galaxy = Quad("galaxy", null, 0, 0, 20, 30);
		Backdrop(galaxy, 40);
		var counting = Obj("counting", null, 0, 2, 0).AddComponent<counting>();
		// Five TextMesh digits, 0.5 apart in x, are placed under counting.
		counting.tm = Enumerable.Range(0, 5).Select(i => Obj("digit" + i, counting.transform, i * 0.5f).AddComponent<TextMesh>()).ToArray();
		// The rotation curve has keys (0, 0), (180, 90) and (360, 360).
		Obj("planet", null, 3, 0, 5).AddComponent<spinMe>().rotLUT = Curve(0, 0, 180, 90, 360, 360);
		Quad("card", null, 0, 0, 1, 2).AddComponent<fadeCard>().fTime = 3;
		var light = Obj("introLight");
		light.AddComponent<lightFadeIn>().l = light.AddComponent<Light>();
		Quad("screenFace", null, 0, -2, 2, 1).AddComponent<faceCam>();
		Obj("delayLoad").AddComponent<delayLoad>();
	}

	static void Tools()
	{
		var rig = BuildRig(new Vector3(0, 1.03f, -0.202f));
		rig.skin.forceUpdate = true;
		var marker = Host.Prefab("marker");
		marker.AddComponent<MeshRenderer>();
		// Two blank photos, one 80 x 60 and one 60 x 90, are shared by faceControl,
		// faceControl2_model and faceControl_Load.
		var photos = new[] { Blank(80, 60), Blank(60, 90) };

		// The rig's faceControl object is deactivated before the tuner is added, so the tuner does
		// not start with the scene.
		Inactive(rig.faceControl);
		var tuner = rig.faceControl.AddComponent<faceControl>();
		tuner.faceTextures = photos; tuner.smScr = rig.skin; tuner.faceMat = new Material(); tuner.marker = marker;

		var card = Inactive(Obj("faceControl2_model")).AddComponent<faceControl2_model>();
		card.EyeTrnL = rig.eyeL; card.EyeTrnR = rig.eyeR; card.noseTrn = rig.nose; card.mouthTrnL = rig.mouthL; card.mouthTrnR = rig.mouthR;
		card.myPhotos = photos;

		var load = Inactive(Obj("faceControl_Load"));
		load.AddComponent<faceControl_Load>().myPhotos = photos;
		var loadMode = load.AddComponent<switchMode_Load>();
		var mode = Inactive(Obj("switchMode")).AddComponent<switchMode>();
		// Chained assignment gives switchMode_Load and switchMode the same four transforms.
		loadMode.astronautTrn = mode.astronautTrn = rig.astronaut.transform;
		loadMode.astronautTrnRoot = mode.astronautTrnRoot = rig.root.transform;
		loadMode.myCamTrn = mode.myCamTrn = rig.camera.transform;
		loadMode.galaxyTrn = mode.galaxyTrn = rig.galaxy.transform;

		// The file browser, its sample and the list-item prefab.
		var sample = Inactive(UI("FileBrowserSample", null)).AddComponent<FileBrowserSample>();
		sample.opened_text = UI("OpenedText", sample.transform).AddComponent<Text>();
		sample.folder_text = UI("FolderText", sample.transform).AddComponent<Text>();
		sample.saved_text = UI("SavedText", sample.transform).AddComponent<Text>();
		var browser = Inactive(UI("FileBrowser", null)).AddComponent<PUIFileBrowser>();
		sample.file_browser = browser;
		browser.file = new Sprite { name = "file" }; browser.folder = new Sprite { name = "folder" }; browser.back = new Sprite { name = "back" };
		browser.title_text = UI("Title", browser.transform).AddComponent<Text>();
		browser.path_text = UI("Path", browser.transform).AddComponent<Text>();
		browser.scroll_content_transform = UI("Content", browser.transform).transform;
		browser.save_as_gameobject = UI("SaveAs", browser.transform);
		browser.save_as_input_field = UI("SaveAsField", browser.save_as_gameobject.transform).AddComponent<InputField>();
		var open = UI("OpenButton", browser.transform);
		browser.open_button = open.AddComponent<Button>();
		open.AddComponent<PUIOpenButton>().file_browser = browser;
		browser.open_button_text = UI("OpenButtonText", open.transform).AddComponent<Text>();
		// Tools has its own EventSystem, which the browser's UI needs.
		Obj("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
		// The list item comes from Host.Prefab, and its Icon and Name children are wired into
		// PUIFileListItem.
		var item = Host.Prefab("FileListItem");
		var listItem = item.AddComponent<PUIFileListItem>();
		listItem.icon_image = Obj("Icon", item.transform).AddComponent<Image>();
		listItem.file_name_text = Obj("Name", item.transform).AddComponent<Text>();
		browser.file_list_item_prefab = item;

		var dialog = Inactive(Quad("OpenFileDialog_FN", null, 0, 1.03f, 0.3f, 0.2f));
		dialog.AddComponent<OpenFileDialog_FN>().meshRender = dialog.GetComponent<MeshRenderer>();
		var control = Inactive(Obj("AstronautControl", null, 0, 0.5f, 0.35f)).AddComponent<AstronautControl>();
		control.TargetObj = rig.astronaut.transform;
		control.moveLimit = new Rect(-0.5f, 0.5f, -0.5f, 0.5f);
		// The scale curve has keys (1, 1) and (2, 0.5).
		control.scaleValCurve = Curve(1, 1, 2, 0.5f);
		Inactive(Quad("dragRot", null, 0, 1.03f, 0.3f, 0.1f)).AddComponent<dragRot>();
		var overlay = Host.Prefab("interface");
		overlay.AddComponent<MeshRenderer>();
		Inactive(Obj("faceCamMove", null, 0, 1.03f, 0.25f)).AddComponent<faceCamMove>().myInterfaceGo = overlay;
		Inactive(Quad("loadPix", null, 0.3f, 1.03f, 0.3f, 0.1f)).AddComponent<loadPix>().myPhoto = Blank(120, 60);
		Inactive(UI("UI_Input", null)).AddComponent<UI_Input>();
	}
}
