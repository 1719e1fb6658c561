/*
 * Drives the display scene (Player.Load(1)) and the intro scene (Player.Load(0)) with typed
 * commands, then checks the scene objects they leave behind. DataPath writes two face and body
 * JSON pairs and one photo into a temporary JsonData folder. Show points SPACEMAN_DATA_PATH at a
 * folder only while the scene loads, so each test reads its own data. Most tests advance simulated
 * time with "wait" commands, then read transforms, materials and component fields through Go and
 * Get. The tests run one at a time, with parallelization turned off for the assembly.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class DisplayTests
{
	/// <summary>
	/// Builds a fresh temp folder with FaceData1/2, BodyData1/2 and a single 40x20 Photo1.png.
	/// Entry i differs in eyeL x (0.0i), faceScale (0.i), handLeft x (0.i) and body y (i*10), so
	/// asserts can tell which entry is applied; for example i=2 gives eyeL x 0.02, faceScale 0.2,
	/// handLeft x 0.2 and body y 20.
	/// </summary>
	static string DataPath()
	{
		string dir = Directory.CreateTempSubdirectory("spaceman").FullName, json = Path.Combine(dir, "JsonData");
		Directory.CreateDirectory(json);
		for (int i = 1; i <= 2; i++)
		{
			// Each number is assembled by string concatenation, so the JSON stays valid only for
			// single-digit i; i=1 yields "0.01" and "0.1".
			File.WriteAllText(Path.Combine(json, "FaceData" + i + ".json"), "{\"faceUV\":[0.1,0.2],\"faceScale\":0." + i + ",\"faceRotation\":0,\"eyeL\":[0.0" + i + ",0.02,0],\"eyeR\":[-0.03,0.02,0],\"nose\":[0,-0.02,0],\"mouthL\":[0.02,-0.05,0],\"mouthR\":[-0.02,-0.05,0]}");
			File.WriteAllText(Path.Combine(json, "BodyData" + i + ".json"), "{\"body\":[0," + i * 10 + ",0],\"handLeft\":[0." + i + ",0.4,0],\"handRight\":[-0.4,0.4,0],\"footLeft\":[0.2,-0.8,0],\"footRight\":[-0.2,-0.8,0]}");
		}
		// Only entry 1 gets a photo; for entry 2 the test expects a 64-pixel-wide texture instead.
		File.WriteAllBytes(Path.Combine(json, "Photo1.png"), new Texture2D(40, 20).EncodeToPNG());
		return dir;
	}

	/// <summary>
	/// The variable is cleared in finally even if loading throws, so later tests don't inherit this
	/// folder; the path therefore has to be read during Load itself.
	/// </summary>
	static void Show(string dataPath)
	{
		Environment.SetEnvironmentVariable("SPACEMAN_DATA_PATH", dataPath);
		try { Player.Load(1); } finally { Environment.SetEnvironmentVariable("SPACEMAN_DATA_PATH", null); }
	}

	[Fact]
	public void ShowLoopAppliesEachEntryInTurnAndWraps()
	{
		Show(DataPath());
		// Sets the per-entry duration to 6 seconds, so the loop reaches entry 2 after about 6 s
		// and wraps back after 12 s.
		Get<MainController>("MainController").duration = 6;
		// At 1.1 s the first entry is applied: eye 0.01, scale 0.1, hand 0.1 and body 10, and the
		// 40x20 photo gives textureRatio 40/20 = 2.
		Cmd("wait 1.1");
		Assert.Equal(0.01f, Go("eye_L").transform.localPosition.x, 4);
		Assert.Equal(0.1f, Get<SkinnedMesh>("faceSkin").multV, 4);
		Assert.Equal(0.1f, Go("HandL").transform.localPosition.x, 4);
		Assert.Equal(10f, Go("body").transform.eulerAngles.y, 2);
		Assert.Equal(2f, Get<SkinnedMesh>("faceSkin").textureRatio);
		Assert.Equal(40, Get<Renderer>("newFace").material.mainTexture.width);
		Assert.Equal(ScreenFader_2.fadeDir.fadeIn, Get<ScreenFader_2>("ScreenFader").myFadeDir);
		Assert.True(Get<Animator>("transform1").bools["Play"]);
		// At 6.1 s, just past the 6-second duration, the fader is expected to be fading out before
		// the next entry appears.
		Cmd("wait 5");
		Assert.Equal(ScreenFader_2.fadeDir.fadeOut, Get<ScreenFader_2>("ScreenFader").myFadeDir);
		Cmd("wait 1");
		Assert.Equal(0.02f, Go("eye_L").transform.localPosition.x, 4);
		Assert.Equal(0.2f, Go("HandL").transform.localPosition.x, 4);
		Assert.Equal(64, Get<Renderer>("newFace").material.mainTexture.width);
		// At 13.1 s both entries have been shown, counter reads 2 and entry 1's eye offset is
		// back, so the loop wraps rather than stopping.
		Cmd("wait 6");
		Assert.Equal(2, Get<MainController>("MainController").counter);
		Assert.Equal(0.01f, Go("eye_L").transform.localPosition.x, 4);
	}

	[Fact]
	public void SampleDataShipsWithTheScripts()
	{
		// Uses the scripts folder's own JsonData, which the test expects to hold exactly one face
		// entry, shown as multV 0.3.
		Show(ScriptsFolder());
		Assert.Single(Get<DataReader>("MainController").Faces);
		Cmd("wait 1.1");
		Assert.Equal(0.3f, Get<SkinnedMesh>("faceSkin").multV, 4);
	}

	[Fact]
	public void QueuePanelGetsSettingsLogsTheQueueAndMarksItShown()
	{
		// Creating the Server sets SPACEMAN_PAGE_URL to its loopback address, so it comes before
		// Show and the variable is already set when the scene loads.
		using var server = new Server();
		Show(DataPath());
		Cmd("active getDataFlow true", "wait 0.05");
		var api = Get<WebAPI>("getDataFlow");
		// Registers and queues two users; the 0.05 s waits let each coroutine's request finish
		// before the next starts, so Ann gets id 1 and Bob id 2.
		foreach (string name in new[] { "Ann", "Bob" })
		{
			api.StartCoroutine(api.newUser(name, name + "@mail.com"));
			Cmd("wait 0.05");
			api.StartCoroutine(api.setInQueue());
			Cmd("wait 0.05");
		}
		// The server was started with SpacemansPerDay 3, which Get Settings is expected to copy
		// into SpacemanSettings.spacemanPerDay.
		Cmd("gui 1: Get Settings", "wait 0.05", "gui 2: Get Data Play", "wait 0.1");
		Assert.Equal(3, SpacemanSettings.spacemanPerDay);
		Assert.Contains("user name: Ann", Host.Logs);
		Assert.Contains("[ UserID:2 ]", Host.Logs);
		// After the users are marked shown, the test expects a quit request and an empty queue on
		// the next fetch.
		Cmd("gui 3: Set Users Displayed", "wait 0.1");
		Assert.True(Host.QuitRequested);
		api.StartCoroutine(api.getQueuedUsers(3));
		Host.Step(0.02f);
		Assert.Empty(api.queuedUsers);
	}

	[Fact]
	public void SettingsPanelSavesToPlayerPrefsForTheNextStart()
	{
		// Points player prefs at a new temp file, so the saved slider values persist between the
		// two Show calls without touching other tests' prefs.
		Environment.SetEnvironmentVariable("SPACEMAN_PREFS", Path.GetTempFileName());
		Show(DataPath());
		// No sliders are drawn until G is pressed; after the reload, a second G draws them with
		// the saved values.
		Cmd("wait 0.05", "gui");
		Assert.DoesNotContain(Host.GuiDrawn, d => d.StartsWith("slider"));
		Cmd("key G", "slider 0 0.5", "slider 1 0.25", "slider 2 1.5");
		Assert.Equal(0.5f, Get<Renderer>("screen1").material.color.a);
		Assert.Equal(1.5f, Get<Light>("light2").intensity);
		Cmd("gui Save");
		// Reloading checks that the values came back from the prefs file: slider 1 sets screen2's
		// alpha and slider 2 sets light2's intensity.
		Show(DataPath());
		Cmd("wait 0.05");
		Assert.Equal(0.25f, Get<Renderer>("screen2").material.color.a);
		Assert.Equal(1.5f, Get<Light>("light2").intensity);
		Cmd("key G", "wait 0.05");
		Environment.SetEnvironmentVariable("SPACEMAN_PREFS", null);
		Assert.Equal(new[] { "slider 0 = 0.5", "slider 1 = 0.25", "slider 2 = 1.5" }, Host.GuiDrawn.Where(d => d.StartsWith("slider")));
	}

	[Fact]
	public void FadeOutButtonFadesTheScreenOverFiveSeconds()
	{
		Show(DataPath());
		// The fade-out button is pressed at 6.1 s. Alpha is expected near 0.5 after 2.5 s of the
		// five-second fade and at 1 after 5 s.
		Cmd("wait 6.1", "gui fade out", "wait 2.5");
		Assert.Equal(0.5f, Get<UnityEngine.UI.Image>("FadeImg").color.a, 1);
		Cmd("wait 2.5");
		Assert.Equal(1f, Get<UnityEngine.UI.Image>("FadeImg").color.a, 2);
	}

	[Fact]
	public void WindowPlacementIsReadFromTheArgumentsBeforeTheScene()
	{
		// Runs the player as a child process, where the four leading numbers are x, y, width and
		// height. The printed output must start with SetWindowPos, before the scene line.
		string output = Run(null, new[] { "10", "20", "1280", "720", "display" }, "print commandline");
		Assert.StartsWith("SetWindowPos 10 20 1280 720\nscene display\n", output);
		Assert.DoesNotContain("Error", output);
		// Without the numbers the window keeps its place and size.
		Assert.DoesNotContain("SetWindowPos", Run(null, new[] { "display" }, "wait 0.05"));
	}

	[Fact]
	public void BackdropTurnsAndFillsWithPulsingStars()
	{
		Show(DataPath());
		// Caps the star field at 10. Looking up clone names #1 to #20, the test expects 12 star
		// clones and the spawner disabled afterwards.
		Get<createStars>("starField").starNo = 10;
		float z = Go("galaxy").transform.localEulerAngles.z;
		Cmd("wait 1");
		// After one second the galaxy's z angle is expected to drop by 2 degrees, wrapped into
		// 0–360 by adding 360 before the modulo; for example z=1 gives (1-2+360)%360 = 359.
		Assert.Equal((z - 2 + 360) % 360, Go("galaxy").transform.localEulerAngles.z, 1);
		var stars = Enumerable.Range(1, 20).Select(i => Go("star(Clone)#" + i)).Where(s => s != null).ToArray();
		Assert.Equal(12, stars.Length);
		Assert.False(Get<createStars>("starField").enabled);
		Vector3[] sizes = stars.Select(s => s.transform.localScale).ToArray();
		Cmd("wait 0.5");
		// Half a second later at least one star's scale must differ from its recorded value,
		// showing that the stars pulse.
		Assert.Contains(stars, s => s.transform.localScale != sizes[Array.IndexOf(stars, s)]);
		// The light and bloom intensities are expected to follow their animation curves, evaluated
		// at the current time.
		Assert.Equal(Get<lightIntensityVariation>("galaxyLight").intensityAC.Evaluate(Time.time), Get<Light>("galaxyLight").intensity, 4);
		Assert.Equal(Get<bloomIntensity>("MainCamera").myBloomAC.Evaluate(Time.time), Get<UnityStandardAssets.ImageEffects.Bloom>("MainCamera").bloomIntensity, 4);
	}

	[Fact]
	public void IntroCountsFadesTurnsAndLoadsTheDisplay()
	{
		// Scene 0 is the intro; setting cx on offsetCamV to 40 makes the projection's sideways
		// shift testable below.
		Player.Load(0);
		Get<offsetCamV>("MainCamera").cx = 40;
		Cmd("wait 0.5");
		Assert.Equal("1", Get<TextMesh>("digit0").text);
		Assert.Equal(".", Get<TextMesh>("digit2").text);
		Assert.Equal(0.1f, Get<Light>("introLight").intensity, 2);
		Assert.Equal(0f, Get<Renderer>("card").material.color.a);
		// m00 is cot(fov/2)/aspect: 1/sin(π/6)·cos(π/6) = √3 ≈ 1.732, times 9/16 ≈ 0.974, which
		// matches a 60-degree vertical field of view at 16:9.
		Assert.Equal(1 / Mathf.Sin(Mathf.PI / 6) * Mathf.Cos(Mathf.PI / 6) * 9 / 16, Camera.main.projectionMatrix.m00, 3);
		// A negative m02 means the projection is shifted sideways, which is the effect of the cx
		// offset.
		Assert.True(Camera.main.projectionMatrix[0, 2] < 0);
		var face = Go("screenFace").transform;
		// screenFace must face Camera_screen, with its forward axis equal to the unit vector
		// toward that camera.
		Assert.Equal((Go("Camera_screen").transform.position - face.position).normalized, face.rotation * Vector3.forward);
		float y = Go("planet").transform.localEulerAngles.y;
		Cmd("wait 3");
		Assert.Equal(1f, Get<Renderer>("card").material.color.a);
		Assert.True(Go("planet").transform.localEulerAngles.y > y);
		// The card is fully shown by 3.5 s. The counting object still exists at 4.9 s and is gone
		// by 5.1 s, when MainController has loaded, so the scene switch falls between those times.
		Cmd("wait 1.4");
		Assert.NotNull(Go("counting"));
		Cmd("wait 0.2");
		Assert.Null(Go("counting"));
		Assert.NotNull(Go("MainController"));
	}
}
