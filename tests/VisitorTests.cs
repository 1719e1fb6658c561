/*
 * Walks the visitor scene (Player.Load(2)) through registration, the steps and their camera moves,
 * photos from a file, the web page or a webcam, face handles, body posing, saving and sharing,
 * mostly against a live Server. Visit loads the scene and lets it run 0.1 s. Registering is the
 * command sequence that fills the form, registers Ann and moves to step 2; Run replays it in a
 * child process where a native dialog is needed. Photo writes a blank PNG of the given size to the
 * temp folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Play;

public class VisitorTests
{
	/// <summary>
	/// The 0.1 s wait lets start-up calls, such as the new-user dialog call, happen before a test
	/// looks.
	/// </summary>
	static void Visit() { Player.Load(2); Cmd("wait 0.1"); }

	static string Photo(int w, int h)
	{
		// The file name depends only on the size, so repeated calls with one size overwrite the
		// same file.
		string path = Path.Combine(Path.GetTempPath(), "spaceman_" + w + "x" + h + ".png");
		File.WriteAllBytes(path, new Texture2D(w, h).EncodeToPNG());
		return path;
	}

	/// <summary>
	/// The final 2.2 s wait covers the step change and its camera move before the next command.
	/// </summary>
	static readonly string[] Registering = { "type NameField Ann", "type EmailField ann@mail.com", "wait 0.05", "send Register InitUser", "wait 0.1", "send UserPlayFlow BtnsClick 2", "wait 2.2" };

	static void Register() { Cmd(Registering); }

	[Fact]
	public void RegistrationFormChecksTheEmailRegistersAndTabs()
	{
		using var server = new Server();
		Visit();
		Assert.Contains("ExternalCall webNewUserDialog()", Host.Logs);
		// A second userPlayFlow_2 on the same WebAPI must neither send the dialog call again nor
		// take over the callback catcher, which stays UserPlayFlow.
		new GameObject("second").AddComponent<userPlayFlow_2>().api = Get<WebAPI>("WebAPI");
		Cmd("wait 0.05");
		Assert.Single(Host.Logs, "ExternalCall webNewUserDialog()");
		Assert.Equal("UserPlayFlow", Get<WebAPI>("WebAPI").callbackCatcher.name);
		// Tab moves from one field to the other and back; Tab with LeftShift walks the other way.
		Cmd("key Tab");
		Assert.Equal("EmailField", EventSystem.current.currentSelectedGameObject.name);
		Cmd("key Tab");
		Assert.Equal("NameField", EventSystem.current.currentSelectedGameObject.name);
		Cmd("key Tab LeftShift");
		Assert.Equal("EmailField", EventSystem.current.currentSelectedGameObject.name);
		Cmd("key Tab LeftShift");
		Assert.Equal("NameField", EventSystem.current.currentSelectedGameObject.name);

		Cmd("type NameField Ann", "type EmailField ann@mail.org", "wait 0.05");
		Assert.False(Go("Next").activeInHierarchy);
		Cmd("type EmailField annmail.com", "wait 0.05");
		Assert.False(Go("Next").activeInHierarchy);
		Cmd("type EmailField ann@mail.com", "wait 0.05");
		Assert.True(Go("Next").activeInHierarchy);
		Cmd("send Register InitUser", "wait 0.1");
		// The first registration on a fresh server gets id 1 and a 16-character code.
		Assert.Equal(1, Get<WebAPI>("WebAPI").userId);
		Assert.Equal(16, Get<WebAPI>("WebAPI").sCode.Length);
	}

	[Fact]
	public void StepsShowInOrderAndMoveTheCamera()
	{
		Visit();
		var steps = Get<StepController>("UserPlayFlow");
		var cam = Go("MainCamera").transform;
		// Each step button activates its own panel among the four in Steps, sets the matching
		// subtitle sprite and moves the camera to that step's position.
		Cmd("send UserPlayFlow BtnsClick 1");
		Assert.True(Go("Register").activeInHierarchy);
		Cmd("send UserPlayFlow BtnsClick 2", "wait 1.1");
		Assert.Equal(new[] { false, true, false, false }, steps.Steps.Select(s => s.activeInHierarchy));
		Assert.Equal("subtitle2", steps.subTittle.sprite.name);
		Assert.Equal(new Vector3(0, 1.03f, -0.202f), cam.position);
		Cmd("send UserPlayFlow BtnsClick 3", "wait 2.1");
		// The blend's last frame falls just short of its end, by how the clock rounds.
		Assert.True((new Vector3(0, 0.556f, -0.202f) - cam.position).magnitude < 0.001f);
		Assert.False(Go("CameraCtrl_Face").activeInHierarchy);
		Assert.True(Go("CameraCtrl_Body").activeInHierarchy);
		Cmd("send UserPlayFlow BtnsClick 4", "wait 0.6");
		Assert.Equal(new Vector3(0, -0.03f, -3.08f), cam.position);
		Assert.True(Go("CameraCtrl_Photo").activeInHierarchy);
		Assert.Equal("subtitle4", steps.subTittle.sprite.name);
		// Back to the face and to the body again, each a move and not a jump.
		Cmd("send UserPlayFlow BtnsClick 2", "wait 0.05");
		// Going back from step 4 to step 2, the camera is still below the face height after 0.05
		// s; going from 2 to 4 it is still above 0, so both are moves.
		Assert.True(cam.position.y < 1.02f);
		Cmd("wait 1.1", "send UserPlayFlow BtnsClick 4", "wait 0.05");
		Assert.True(cam.position.y > 0);
		Cmd("wait 0.6");
		Assert.Equal(new Vector3(0, -0.03f, -3.08f), cam.position);
	}

	[Fact]
	public void HalfBodyCameraOnlyAfterTheFaceStep()
	{
		Visit();
		var cam = Go("MainCamera").transform;
		Vector3 start = cam.position;
		// Jumping straight to step 3 shows Calibrate but leaves the face camera in place, since no
		// face step came first.
		Cmd("send UserPlayFlow BtnsClick 3", "wait 2.1");
		Assert.True(Go("Calibrate").activeInHierarchy);
		Assert.Equal(start, cam.position);
		Assert.True(Go("CameraCtrl_Face").activeInHierarchy);
	}

	[Fact]
	public void PhotoFromAFileIsShownFittedAndUploaded()
	{
		using var server = new Server();
		Visit();
		Register();
		// Clicking the photo button without choosing a file must log no error and keep selectMesh
		// hidden.
		Cmd("click PhotoButton", "wait 0.1");
		Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Error"));
		Assert.False(Go("selectMesh").activeInHierarchy);
		Cmd("send PhotoButton FileBrowser_FileOpened " + Photo(80, 40), "wait 0.1");
		// An 80x40 photo makes selectMesh 80/40 = 2 wide and fits the image at 0.5 in y. After 0.6
		// s, a 512-wide capture becomes the face texture and 1_upload.png is stored.
		Assert.Equal(2f, Go("selectMesh").transform.localScale.x, 3);
		Assert.True(Go("SelectNext").activeInHierarchy);
		Assert.Equal(0.5f, Go("selectMeshImage").transform.localScale.y, 3);
		Cmd("wait 0.6");
		var capture = Get<Step1Ctrl>("Photo").FaceSelectTex;
		Assert.Equal(512, capture.width);
		Assert.Same(capture, Get<Renderer>("facePlane").material.mainTexture);
		Assert.Equal(1, Get<SkinnedMesh>("faceSkin").textureRatio);
		Assert.True(File.Exists(Path.Combine(server.Photos, "1_upload.png")));
		// Another photo is fitted into the same box, not into the last one's.
		Cmd("send PhotoButton FileBrowser_FileOpened " + Photo(40, 80), "wait 0.1");
		// A 40x80 photo gives x 0.5 and y 1, the reverse of the 80x40 case.
		Assert.Equal(new Vector3(0.5f, 1, 1), Go("selectMeshImage").transform.localScale);
	}

	[Fact]
	public void PhotoButtonOpensTheNativeDialogAndUploadsThePick()
	{
		using var server = new Server();
		// The child inherits SPACEMAN_PAGE_URL from this process, so the replayed registration
		// reaches the same server.
		string output = Run(Photo(80, 40), new[] { "visitor" }, Registering.Concat(new[] { "click PhotoButton", "wait 0.1", "print selectMesh", "wait 0.6" }).ToArray());
		// The printed state shows selectMesh active and 2 wide, as expected for the 80x40 pick.
		Assert.Contains("selectMesh active=True position=(0.00, 0.00, 0.00) eulerAngles=(-0.00, 0.00, 0.00) localScale=(2.00, 1.00, 1.00)", output);
		Assert.True(File.Exists(Path.Combine(server.Photos, "1_upload.png")));
		// A TIFF, which the texture loader can't read, is not offered.
		string tif = Path.Combine(Path.GetTempPath(), "spaceman.tif");
		// Only a few header bytes are written; the dialog is expected not to offer the file, so
		// selectMesh stays inactive.
		File.WriteAllText(tif, "II*");
		output = Run(tif, new[] { "visitor" }, Registering.Concat(new[] { "click PhotoButton", "wait 0.1", "print selectMesh" }).ToArray());
		Assert.Contains("selectMesh active=False", output);
	}

	[Fact]
	public void PhotoFromTheWebPage()
	{
		using var server = new Server();
		Visit();
		Register();
		var api = Get<WebAPI>("WebAPI");
		Cmd("send UserPlayFlow OpenFileDialog");
		// Asking the page for a photo logs an ExternalCall carrying the user id and the
		// registration code.
		Assert.Contains("ExternalCall webUploadPhoto(1, \"" + api.sCode + "\")", Host.Logs);
		File.WriteAllBytes(Path.Combine(server.Photos, "page.png"), new Texture2D(30, 60).EncodeToPNG());
		// Progress below 1 shows Loading, and progress 1 hides it.
		Cmd("send WebAPI startUploadPhoto", "send WebAPI getUploadProgress 0.4");
		Assert.True(Go("Loading").activeInHierarchy);
		Cmd("send WebAPI getUploadProgress 1");
		Assert.False(Go("Loading").activeInHierarchy);
		// The 30x60 page photo gives 30/60 = 0.5 for both the mesh and the image.
		Cmd("send WebAPI getPhotoFromWeb page.png", "wait 0.7");
		Assert.Equal(0.5f, Go("selectMesh").transform.localScale.x, 3);
		Assert.Equal(0.5f, Go("selectMeshImage").transform.localScale.x, 3);
	}

	[Fact]
	public void WebcamNeedsACameraNamedInTheSetting()
	{
		using var server = new Server();
		Visit();
		Register();
		// With no webcam listed, the camera button is disabled and NoCamera is shown.
		Assert.False(Get<UnityEngine.UI.Button>("CamButton").interactable);
		Assert.True(Go("NoCamera").activeInHierarchy);

		// With two cameras listed, the test expects the last one, "back", to be used; the variable
		// is cleared after registration has read it.
		Environment.SetEnvironmentVariable("SPACEMAN_WEBCAMS", "front,back");
		Visit();
		Register();
		Environment.SetEnvironmentVariable("SPACEMAN_WEBCAMS", null);
		var step1 = Get<Step1Ctrl>("Photo");
		Assert.True(step1.camUI.interactable);
		var cam = (WebCamTexture)step1.rendMesh.material.mainTexture;
		Assert.Equal("back", cam.deviceName);
		Cmd("send Photo StepClick 2");
		Assert.True(cam.isPlaying);
		// Capture shows the finished mesh with FaceTex. After returning to step 0 the webcam
		// stops, and the uploaded image is expected to be 1024 wide when decoded with
		// StbImageSharp.
		Cmd("send Photo CaptureImage");
		Assert.True(Go("camFinishMesh").activeInHierarchy);
		Assert.Same(step1.FaceTex, step1.rendFinishMesh.material.mainTexture);
		Cmd("send Photo ChangeFacePhoto", "send Photo UploadCamPhoto", "send Photo StepClick 0", "wait 0.1");
		Assert.False(cam.isPlaying);
		Assert.Same(step1.FaceTex, Get<Renderer>("facePlane").material.mainTexture);
		Assert.Equal(1024, StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(Path.Combine(server.Photos, "2_upload.png"))).Width);
	}

	[Fact]
	public void DraggingTheHandlesFitsTheFace()
	{
		Visit();
		Cmd("send UserPlayFlow BtnsClick 2", "wait 1.1");
		var skin = Get<SkinnedMesh>("faceSkin");
		// Records one face-mesh vertex, so the test can check that the eye drag changes the mesh
		// itself and not only the eye object.
		Vector3 eyeVertex = skin.myMesh.vertices[4 * 7 + 4];
		Vector3 eyeL = Go("eye_L").transform.position;
		Cmd("drag eyeHandle_L 40 20");
		Vector3 moved = Go("eye_L").transform.position;
		Assert.True(moved.x > eyeL.x && moved.y > eyeL.y);
		// The right eye mirrors the left: same y, negated x.
		Assert.Equal(-moved.x, Go("eye_R").transform.position.x, 4);
		Assert.Equal(moved.y, Go("eye_R").transform.position.y, 4);
		Assert.NotEqual(eyeVertex, skin.myMesh.vertices[4 * 7 + 4]);

		Vector3 nose = Go("nose").transform.position;
		Cmd("drag noseHandle 0 -30");
		Assert.True(Go("nose").transform.position.y < nose.y);
		float mouthWidth = Go("m_L").transform.position.x;
		Cmd("drag mouthHandle 40 0");
		Assert.True(Go("m_L").transform.position.x > mouthWidth);
		Cmd("drag scaleHandle 0 50");
		// Dragging the scale handle 50 pixels gives 0.44 on both the mesh and the handle. The face
		// drag then shifts the texture offset and clears ifOn.
		Assert.Equal(0.44f, skin.multV, 3);
		Assert.Equal(0.44f, Get<scaleFace_2>("scaleHandle").scaleValue, 3);
		Cmd("drag faceHandle 30 0");
		Assert.True(skin.offsetV.x > 0);
		Assert.False(skin.ifOn);
	}

	[Fact]
	public void HandlesStayWithinTheirLimits()
	{
		Visit();
		Cmd("send UserPlayFlow BtnsClick 2", "wait 1.1");
		float eyeStart = Go("eyeHandle_L").transform.position.x;
		// Large drags are limited: the eye handle to 0.02 past its start, the scale to 1 and, in
		// the other direction, to 0.1, the mouth handle's scale to 0.3 and the face handle's
		// scaleVal to 32.4.
		Cmd("drag eyeHandle_L 900 0", "drag scaleHandle 0 900");
		Assert.Equal(eyeStart + 0.02f, Go("eyeHandle_L").transform.position.x, 4);
		Assert.Equal(1f, Get<SkinnedMesh>("faceSkin").multV);
		Cmd("drag scaleHandle 0 -2000", "drag mouthHandle -900 0");
		Assert.Equal(0.1f, Get<SkinnedMesh>("faceSkin").multV, 4);
		Assert.Equal(0.3f * 0.04f, Go("mouthHandle").transform.lossyScale.x * 0.04f, 4);
		Assert.Equal(32.4f, Get<dragPix>("faceHandle").scaleVal, 3);
	}

	[Fact]
	public void SavingTheFaceSendsItsThumbnailAndData()
	{
		using var server = new Server();
		Visit();
		Register();
		// A locale whose decimal separator is a comma still writes JSON numbers.
		var culture = CultureInfo.CurrentCulture;
		var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		CultureInfo.CurrentCulture = comma;
		try
		{
			// After saving, the server holds a thumbnail and face JSON that SimpleJSON reads back
			// as faceScale 0.34 and the dragged eye's x.
			Cmd("drag eyeHandle_L 20 0", "send UserPlayFlow BtnsClick 3", "wait 0.05", "send Calibrate SaveFace", "wait 0.2");
			Assert.True(File.Exists(Path.Combine(server.Photos, "1_thumbnail.png")));
			var face = SimpleJSON.JSON.Parse(GetUser(server)["facedata_json"]);
			Assert.Equal(0.34f, face["faceScale"].AsFloat);
			Assert.Equal(Go("eye_L").transform.localPosition.x, face["eyeL"][0].AsFloat, 4);
			var pose = SimpleJSON.JSON.Parse(Get<DataManager>("DataManager").GetBodyDate());
			Assert.Equal(Go("HandL").transform.localPosition.x, pose["handLeft"][0].AsFloat, 4);
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	static SimpleJSON.JSONNode GetUser(Server server)
	{
		// Posts straight to the server's api.php with the form below and reads the text at once,
		// so the response is expected to be complete by then.
		var www = new WWW(server.Url + "/UnityAPI/api.php", Form("GetUserData"));
		return SimpleJSON.JSON.Parse(www.text);
	}

	static WWWForm Form(string method)
	{
		// user_id is fixed at 1, the id of the first user registered on a fresh server.
		var f = new WWWForm();
		f.AddField("method", method);
		f.AddField("user_id", 1);
		f.AddField("get_amount", 5);
		return f;
	}

	[Fact]
	public void PosingTheBodySendsThePoseAndQueues()
	{
		using var server = new Server();
		Visit();
		Register();
		// ChangeCamState 0 is expected to bring up the hand drag meshes within 2.1 s.
		Cmd("send UserPlayFlow BtnsClick 3", "send switchMode_2 ChangeCamState 0", "wait 2.1");
		Assert.True(Go("handL_mesh").activeInHierarchy);
		Vector3 hand = Go("HandL").transform.localPosition;
		Cmd("drag handL_drag 120 60");
		Vector3 moved = Go("HandL").transform.localPosition;
		Assert.True(moved.x > hand.x && moved.y > hand.y);
		// SaveData uploads the pose and queues the user. The queue read returns Ann first, with
		// the moved hand and the body's current y angle.
		Cmd("send Calibrate SaveData", "wait 0.2");
		var queued = SimpleJSON.JSON.Parse(new WWW(server.Url + "/UnityAPI/api.php", Form("GetQueuedUsersData")).text);
		Assert.Equal("Ann", (string)queued[0]["user_name"]);
		var pose = SimpleJSON.JSON.Parse(queued[0]["posedata_json"]);
		Assert.Equal(moved.x, pose["handLeft"][0].AsFloat, 4);
		Assert.Equal(Go("body").transform.eulerAngles.y, pose["body"][1].AsFloat, 3);
	}

	[Fact]
	public void PhotoModeUploadsTheFullBodyAndShares()
	{
		using var server = new Server();
		Visit();
		Register();
		// The share button appears between 0.7 s and 1 s into step 4, by which time the full-body
		// image is stored as 1_spaceman.png.
		Cmd("send UserPlayFlow BtnsClick 4", "wait 0.7");
		Assert.False(Go("FBShare").activeInHierarchy);
		Cmd("wait 0.3");
		Assert.True(Go("FBShare").activeInHierarchy);
		Assert.True(File.Exists(Path.Combine(server.Photos, "1_spaceman.png")));
		// The share link carries the user id in fromUser.
		Cmd("click FBShare");
		Assert.Contains("OpenURL https://www.facebook.com/share.php?u=../Web//intro.php?fromUser=1", Host.Logs);
	}

	[Fact]
	public void FailedRequestShowsTheErrorThatFadesOut()
	{
		Visit();
		// The fade image starts almost opaque and is nearly clear within 1.5 s.
		Assert.True(Get<UnityEngine.UI.Image>("FadeImg").color.a > 0.9f);
		Cmd("wait 1.5");
		Assert.True(Get<UnityEngine.UI.Image>("FadeImg").color.a < 0.05f);
		// With the page URL on loopback port 9, where the test expects no server, registration
		// fails; ErrorLog shows and is hidden again within 3 s.
		Environment.SetEnvironmentVariable("SPACEMAN_PAGE_URL", "http://127.0.0.1:9/Web/index.html");
		Cmd("send Register InitUser", "wait 0.1");
		Assert.True(Go("ErrorLog").activeInHierarchy);
		Cmd("wait 3");
		Assert.False(Go("ErrorLog").activeInHierarchy);
	}

	[Fact]
	public void TestPanelButtonsMakeTheirCalls()
	{
		using var server = new Server();
		Visit();
		Cmd("active TestPanel true", "wait 0.05");
		// The panel carries its own WebAPI; registering Bob on a fresh server gives id 1, which
		// the buttons then use.
		var api = Go("TestPanel").GetComponent<WebAPI>();
		api.StartCoroutine(api.newUser("Bob", "bob@mail.com"));
		// Each button gets 0.05 s for its request. The test then expects the literal test JSON
		// strings, the upload file name and both images stored for user 1.
		foreach (string b in new[] { "0: Open Input Dialog", "2-1: Upload Photo", "2-2: Camera Capture Photo", "3: Upload FaceData Json", "4: Upload thumbnail photo", "5: Upload PoseData Json", "6: Put User Into Queue", "7: Upload user Spaceman photo", "8: FB Share" })
			Cmd("gui " + b, "wait 0.05");
		Assert.Contains("ExternalCall webUploadPhoto(1, \"" + api.sCode + "\")", Host.Logs);
		Assert.Contains("OpenURL https://www.facebook.com/share.php?u=../Web//intro.php?fromUser=1", Host.Logs);
		var user = GetUser(server);
		Assert.Equal("{testdata}", (string)user["facedata_json"]);
		Assert.Equal("{test pose data}", (string)user["posedata_json"]);
		Assert.Equal("1_upload.png", (string)user["photo"]);
		Assert.True(File.Exists(Path.Combine(server.Photos, "1_thumbnail.png")) && File.Exists(Path.Combine(server.Photos, "1_spaceman.png")));
		// Two dialog calls: one from loading the scene and one from the "0: Open Input Dialog"
		// button.
		Assert.Equal(2, Host.Logs.Count(l => l == "ExternalCall webNewUserDialog()"));
	}
}
