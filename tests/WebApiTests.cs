/*
 * These tests exercise the WebAPI component against a local Server fixture. Each test builds a
 * scene in which WebAPI's callbackCatcher points at a Catcher, then starts WebAPI coroutines and
 * runs frames with Play.Frames. It then checks the callback names recorded in catcher.got,
 * WebAPI's fields, Host.Logs and files under server.Photos. Visitor ids follow registration order
 * (first 1, second 2), and uploads are named by that id, so each test registers before uploading.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WebApiTests
{
	static WebAPI Scene(out Catcher catcher)
	{
		// Locals are needed because C# forbids using an out parameter inside a lambda, so the
		// Catcher is copied to catcher after Host.Load returns.
		WebAPI api = null; Catcher c = null;
		Host.Load(() =>
		{
			api = new GameObject("WebAPI").AddComponent<WebAPI>();
			c = new GameObject("catcher").AddComponent<Catcher>();
			api.callbackCatcher = c.gameObject;
		});
		catcher = c;
		return api;
	}

	static void Register(WebAPI api, string name)
	{
		api.StartCoroutine(api.newUser(name, name + "@mail.com"));
		Play.Frames(0.1f);
	}

	[Fact]
	public void RegistersAVisitor()
	{
		using var server = new Server();
		var api = Scene(out var catcher);
		Register(api, "Ann");
		Assert.Equal(1, api.userId);
		// Registration alone sets an id and a 16-character sCode but sends no callback, as the
		// empty catcher.got shows.
		Assert.Equal(16, api.sCode.Length);
		Assert.Empty(catcher.got);

		// Web-supplied JSON overwrites both userId and sCode and is the only step here that
		// reports userDataOK.
		api.getNewUserDatafromWeb("{\"user_id\":7,\"sCode\":\"abc\"}");
		Assert.Equal(7, api.userId);
		Assert.Equal("abc", api.sCode);
		Assert.Equal(new[] { "userDataOK" }, catcher.got);
		api.openNewUserDialog();
		Assert.Contains("ExternalCall webNewUserDialog()", Host.Logs);
	}

	[Fact]
	public void UploadsPhotosUnderTheVisitorsIdAndType()
	{
		using var server = new Server();
		var api = Scene(out var catcher);
		Register(api, "Ann");
		api.UploadTexture(new Texture2D(4, 2));
		api.UploadUserThumbnail(new Texture2D(3, 3));
		api.UploadSpacemanFullPic(new Texture2D(5, 1));
		Play.Frames(0.1f);
		Assert.Equal(new[] { "UploadFinished", "UploadFinished", "UploadFinished" }, catcher.got);
		// Visitor 1's plain upload is stored as 1_upload.png, and decoding it gives back the 4x2
		// size that was sent.
		var saved = StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(Path.Combine(server.Photos, "1_upload.png")));
		Assert.Equal((4, 2), (saved.Width, saved.Height));
		Assert.True(File.Exists(Path.Combine(server.Photos, "1_thumbnail.png")));
		Assert.True(File.Exists(Path.Combine(server.Photos, "1_spaceman.png")));

		// A wrong sCode makes the server reject the next upload, which arrives as UploadFailed.
		api.sCode = "wrong";
		api.UploadTexture(new Texture2D(4, 2));
		Play.Frames(0.1f);
		Assert.Equal("UploadFailed", catcher.got.Last());
	}

	[Fact]
	public void DisplayStationGetsTheQueueOldestFirstAndMarksItShown()
	{
		using var server = new Server();
		var api = Scene(out var catcher);
		foreach (string name in new[] { "Ann", "Bob", "Cy" })
		{
			Register(api, name);
			// Bob uploads no photo but is still queued, so the queue does not depend on a photo.
			if (name != "Bob") api.UploadTexture(new Texture2D(6, 4));
			api.StartCoroutine(api.setFaceData("{\"faceScale\":\"0.3\",\"who\":\"" + name + "\"}"));
			api.StartCoroutine(api.setPoseData("{\"body\":[1,2,3]}"));
			api.StartCoroutine(api.setInQueue());
			Play.Frames(0.1f);
		}
		api.StartCoroutine(api.getSettings());
		Play.Frames(0.1f);
		Assert.Equal((3, 45), (SpacemanSettings.spacemanPerDay, SpacemanSettings.playSeconds));

		api.StartCoroutine(api.getQueuedUsers(2));
		Play.Frames(0.2f);
		Assert.Equal("getUsersOK", catcher.got.Last());
		// Asking for 2 returns the two oldest entries, Ann then Bob.
		Assert.Equal(new[] { "Ann", "Bob" }, api.queuedUsers.Select(u => u.userName));
		Assert.Equal("Ann", (string)SimpleJSON.JSON.Parse(api.queuedUsers[0].faceDataJsonString)["who"]);
		Assert.Equal("{\"body\":[1,2,3]}", api.queuedUsers[1].poseDataJsonString);
		Assert.Equal("1_upload.png", api.queuedUsers[0].photoImgName);
		Assert.Equal(6, api.queuedUsers[0].photoTexture.width);

		api.StartCoroutine(api.setUsersDisplayed(api.queuedUsers.Select(u => u.userId).ToArray()));
		Play.Frames(0.1f);
		// Marking users displayed is expected to set the quit request. The flag is cleared before
		// the next query.
		Assert.True(Host.QuitRequested);
		Host.QuitRequested = false;
		api.StartCoroutine(api.getQueuedUsers(3));
		Play.Frames(0.2f);
		// Ann and Bob are now marked shown, so asking for 3 leaves only Cy.
		Assert.Equal(new[] { "Cy" }, api.queuedUsers.Select(u => u.userName));
	}

	[Fact]
	public void PageLoadsOneVisitorsDataAndPhoto()
	{
		using var server = new Server();
		var api = Scene(out var catcher);
		Register(api, "Ann");
		api.UploadTexture(new Texture2D(6, 4));
		api.StartCoroutine(api.setFaceData("{\"faceScale\":\"0.3\"}"));
		api.StartCoroutine(api.setPoseData("{\"body\":[1,2,3]}"));
		Play.Frames(0.1f);
		// With userId zeroed, the loaded data can only come from the id 1 passed to
		// getPageDisplayId.
		api.userId = 0;
		api.getPageDisplayId(1);
		Play.Frames(0.1f);
		Assert.Equal("getUserData", catcher.got.Last());
		Assert.Equal(1, catcher.user.userId);
		Assert.Equal("{\"faceScale\":\"0.3\"}", catcher.user.faceDataJsonString);
		Assert.Equal("{\"body\":[1,2,3]}", catcher.user.poseDataJsonString);
		Assert.Equal((6, 4), (catcher.user.photoTexture.width, catcher.user.photoTexture.height));
	}

	[Fact]
	public void PhotoUploadedByThePageArrivesDecoded()
	{
		using var server = new Server();
		var api = Scene(out var catcher);
		File.WriteAllBytes(Path.Combine(server.Photos, "page.png"), new Texture2D(7, 3).EncodeToPNG());
		api.StartCoroutine(api.getPhotoFromWeb("page.png"));
		// No callback after 0.4 but one after 0.6 in total, so the photo is delivered only after a
		// delay within that window.
		Play.Frames(0.4f);
		Assert.Empty(catcher.got);
		Play.Frames(0.2f);
		Assert.Equal(new[] { "getPhotoFromWeb" }, catcher.got);
		Assert.Equal((7, 3), (catcher.photo.width, catcher.photo.height));
	}

	[Fact]
	public void ShareLinkCarriesTheVisitorsId()
	{
		using var server = new Server();
		var api = Scene(out _);
		Register(api, "Ann");
		Register(api, "Bob");
		api.openFBShareDialog();
		// Bob registered second, so the share link carries fromUser=2.
		Assert.Contains(Host.Logs, l => l.StartsWith("OpenURL https://www.facebook.com/share.php?u=../Web//intro.php?fromUser=2"));
	}

	[Fact]
	public void ServerDownOrEmptySendsOnlyWWWError()
	{
		var api = Scene(out var catcher);
		// With no Server fixture and the page URL pointed at a local address, both requests fail.
		// Each sends WWWError and leaves userId at 0 and queuedUsers null.
		Environment.SetEnvironmentVariable("SPACEMAN_PAGE_URL", "http://127.0.0.1:9/Web/index.html");
		api.StartCoroutine(api.newUser("Ann", "a@b.com"));
		api.StartCoroutine(api.getQueuedUsers(2));
		Play.Frames(0.1f);
		Assert.Equal(new[] { "WWWError", "WWWError" }, catcher.got);
		Assert.Equal(0, api.userId);
		Assert.Null(api.queuedUsers);
	}
}
