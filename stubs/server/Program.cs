// Stand-in of the PHP web back end (UnityAPI/api.php, UnityAPI/uploadPhoto.php, UploadPhoto/), which is not in the
// repository: users live in memory, photos in a folder (setting PhotoFolder), every answer computed from what was sent.
using System.Security.Cryptography;
using System.Text.Json;

public class SpacemanServer
{
	class User
	{
		public int id, queuedAt;
		public string name, email, sCode, photo = "", facedata = "", posedata = "";
		public bool displayed;
	}

	readonly Dictionary<int, User> users = new Dictionary<int, User>();
	int queueCounter;
	readonly string photoFolder;
	readonly IConfiguration config;

	SpacemanServer(IConfiguration config)
	{
		this.config = config;
		photoFolder = Path.GetFullPath(config["PhotoFolder"] ?? "UploadPhoto");
		Directory.CreateDirectory(photoFolder);
	}

	static void Main(string[] args) { Build(args).Run(); }

	/// <summary>Settings: PhotoFolder, SpacemansPerDay, DisplaySeconds (command line or environment).</summary>
	public static WebApplication Build(string[] args)
	{
		var app = WebApplication.CreateBuilder(args).Build();
		var server = new SpacemanServer(app.Configuration);
		app.MapPost("/UnityAPI/api.php", async (HttpRequest req) => Results.Text(server.Api(await req.ReadFormAsync()), "application/json"));
		app.MapPost("/UnityAPI/uploadPhoto.php", async (HttpRequest req) => Results.Text(await server.Upload(await req.ReadFormAsync()), "application/json"));
		app.MapGet("/UploadPhoto/{name}", (string name) =>
		{
			string path = Path.Combine(server.photoFolder, Path.GetFileName(name));
			return File.Exists(path) ? Results.File(path, "image/png") : Results.NotFound();
		});
		return app;
	}

	static string Json(object o) { return JsonSerializer.Serialize(o); }
	static string Error(string message) { return Json(new Dictionary<string, string> { ["error"] = message }); }

	User Find(IFormCollection f) { return int.TryParse(f["user_id"], out int id) && users.TryGetValue(id, out var u) ? u : null; }
	User Authorised(IFormCollection f) { var u = Find(f); return u != null && u.sCode == f["sCode"] ? u : null; }

	string Api(IFormCollection f)
	{
		lock (users)
		{
			string method = f["method"];
			User u;
			switch (method)
			{
				case "AddNewUser":
					u = new User { id = users.Count + 1, name = f["user_name"], email = f["user_email"], sCode = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)) };
					users[u.id] = u;
					return Json(new Dictionary<string, object> { ["user_id"] = u.id, ["sCode"] = u.sCode });
				case "SetFaceData":
				case "SetUserPose":
				case "SetInQueue":
					u = Authorised(f);
					if (u == null) return Error("wrong user_id or sCode");
					if (method == "SetFaceData") u.facedata = f["facedata_json"];
					else if (method == "SetUserPose") u.posedata = f["posedata_json"];
					else u.queuedAt = ++queueCounter;
					return Json(new Dictionary<string, object> { ["result"] = "O" });
				case "GetQueuedUsersData":
					int.TryParse(f["get_amount"], out int amount);
					return Json(users.Values.Where(x => x.queuedAt > 0 && !x.displayed).OrderBy(x => x.queuedAt).Take(amount)
						.Select(x => new Dictionary<string, object> { ["user_id"] = x.id, ["user_name"] = x.name, ["photo"] = x.photo, ["facedata_json"] = x.facedata, ["posedata_json"] = x.posedata }));
				case "SetDisplayedUsers":
					using (var doc = JsonDocument.Parse(f["users_json"].ToString()))
						foreach (var p in doc.RootElement.EnumerateObject())
							if (int.TryParse(p.Value.ToString(), out int id) && users.TryGetValue(id, out u)) u.displayed = true;
					return Json(new Dictionary<string, object> { ["result"] = "O" });
				case "GetSettings":
					return Json(new Dictionary<string, object> { ["spacemans_per_day"] = int.Parse(config["SpacemansPerDay"] ?? "10"), ["display_seconds"] = int.Parse(config["DisplaySeconds"] ?? "120") });
				case "GetUserData":
					u = Find(f);
					if (u == null) return Error("unknown user");
					return Json(new Dictionary<string, object> { ["photo"] = u.photo, ["facedata_json"] = u.facedata, ["posedata_json"] = u.posedata });
				default:
					return Error("unknown method " + method);
			}
		}
	}

	static readonly string[] photoTypes = { "upload", "thumbnail", "spaceman" };

	/// <summary>Saves UploadPhoto/{id}_{type}.png; the upload one becomes the user's photo.</summary>
	async Task<string> Upload(IFormCollection f)
	{
		var file = f.Files["photo_data"];
		User u;
		lock (users) u = Authorised(f);
		string type = f["photo_type"];
		if (u == null || file == null || !photoTypes.Contains(type)) return Json(new Dictionary<string, string> { ["result"] = "X" });
		string name = u.id + "_" + type + ".png";
		using (var s = File.Create(Path.Combine(photoFolder, name))) await file.CopyToAsync(s);
		if (type == "upload") lock (users) u.photo = name;
		return Json(new Dictionary<string, string> { ["result"] = "O" });
	}
}
