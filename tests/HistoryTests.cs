/*
 * Checks the history scene (Player.Load(3)), which shows one stored visitor at a time, against a
 * live Server. Visitor seeds the server through a throwaway WebAPI object: it registers users
 * until the last has the wanted id, then uploads a 90x30 photo, face data and pose data for that
 * user. The tests then load that visitor by id by sending getPageDisplayId.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class HistoryTests
{
	/// <summary>Registers visitors until the last has the given id, and gives that one a photo, a face fit and a pose.</summary>
	static void Visitor(int id)
	{
		var api = new GameObject("setup").AddComponent<WebAPI>();
		api.callbackCatcher = api.gameObject;
		// Each newUser call adds one user, so after id calls the last user has that id, and the
		// uploads below go to that user.
		for (int i = 0; i < id; i++) api.StartCoroutine(api.newUser("v" + i, "v@mail.com"));
		Cmd("wait 0.05");
		// A 90x30 photo, so the test later expects textureRatio 90/30 = 3.
		api.UploadTexture(new Texture2D(90, 30));
		api.StartCoroutine(api.setFaceData("{\"faceUV\":[0.1,0.2],\"faceScale\":0.25,\"faceRotation\":0,\"eyeL\":[0.04,0.03,0],\"eyeR\":[-0.04,0.03,0],\"nose\":[0,-0.02,0],\"mouthL\":[0.03,-0.05,0],\"mouthR\":[-0.03,-0.05,0]}"));
		api.StartCoroutine(api.setPoseData("{\"body\":[0,0,0],\"handLeft\":[0.3,0.2,0.1],\"handRight\":[-0.4,0.6,0],\"footLeft\":[0.15,-0.8,0],\"footRight\":[-0.15,-0.8,0]}"));
		Cmd("wait 0.05");
	}

	[Fact]
	public void PageShowsTheVisitorItIsAskedFor()
	{
		using var server = new Server();
		Player.Load(3);
		Visitor(1);
		// UnityReady must not yet have been sent by 0.4 s, and must have been logged as an
		// ExternalCall by 0.5 s.
		Cmd("wait 0.4");
		Assert.DoesNotContain("ExternalCall UnityReady()", Host.Logs);
		Cmd("wait 0.1");
		Assert.Contains("ExternalCall UnityReady()", Host.Logs);
		Assert.NotNull(Go("newFace"));
		Assert.False(Get<rotMe>("transform1").enabled);
		Cmd("send WebAPI getPageDisplayId 1", "wait 0.1");
		Assert.Equal(0.04f, Go("eye_L").transform.localPosition.x, 4);
		Assert.Equal(0.25f, Get<SkinnedMesh>("faceSkin").multV);
		Assert.Equal(3f, Get<SkinnedMesh>("faceSkin").textureRatio);
		Assert.Equal(0.3f, Go("HandL").transform.localPosition.x, 4);
		Assert.Equal(90, Get<Renderer>("newFace").material.mainTexture.width);
		// A mainTextureScale x of -1 means the photo is expected to be mirrored horizontally.
		Assert.Equal(-1f, Get<Renderer>("newFace").material.mainTextureScale.x);
		Assert.Equal(ScreenFader_2.fadeDir.fadeIn, Get<ScreenFader_2>("ScreenFader").myFadeDir);
		Assert.True(Get<AudioSource>("music").isPlaying);
		Assert.True(Get<rotMe>("transform1").enabled);
		Assert.True(Get<Zoom>("MainCamera").isReady);
	}

	[Fact]
	public void DragTurnsTheAstronautAndTheWheelZooms()
	{
		using var server = new Server();
		Player.Load(3);
		Visitor(1);
		Vector3 cam = Go("MainCamera").transform.position;
		Cmd("wait 0.5", "scroll 1");
		Assert.Equal(cam, Go("MainCamera").transform.position);
		// Before a visitor is loaded, scrolling leaves the camera alone and a 100-pixel drag
		// leaves the astronaut at 180 degrees. After loading, the same drag is expected to turn it
		// to 130.
		Cmd("ldrag 100 0");
		Assert.Equal(180f, Go("transform1").transform.eulerAngles.y, 2);
		Cmd("send WebAPI getPageDisplayId 1", "wait 0.1", "ldrag 100 0");
		Assert.Equal(130f, Go("transform1").transform.eulerAngles.y, 2);
		// InitRot returns the astronaut to 180 degrees.
		Cmd("send transform1 InitRot");
		Assert.Equal(180f, Go("transform1").transform.eulerAngles.y, 2);
		Vector3 end = Go("transform2").transform.position + new Vector3(0, -0.05f, -0.7f);
		Cmd("scroll 1");
		// Each scroll step moves the camera part of the way from its start to a point just in
		// front of transform2. One step gives the midpoint; three more end clamped at that point.
		Assert.Equal(Vector3.Lerp(cam, end, 0.5f), Go("MainCamera").transform.position);
		Cmd("scroll 3");
		Assert.Equal(end, Go("MainCamera").transform.position);
	}

	[Fact]
	public void TestPanelTellsTheBrowserAndLoadsVisitor124()
	{
		using var server = new Server();
		Player.Load(3);
		Visitor(124);
		Cmd("active showHistoryFlow true", "wait 0.05", "gui 1: Tell Browser Unity is Ready", "gui 2: Get User Data", "wait 0.1");
		// The two buttons together send UnityReady exactly once and load visitor 124, whose photo
		// name is built from the id.
		Assert.Equal(1, Host.Logs.Count(l => l == "ExternalCall UnityReady()"));
		Assert.Contains(Host.Logs, l => l.StartsWith("[ID : 124]") && l.Contains("photoName : 124_upload.png"));
	}
}
