using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh back end stand-in on a free loopback port; the page address points at it.</summary>
public sealed class Server : IDisposable
{
	public readonly WebApplication App;
	public readonly string Url, Photos;

	public Server()
	{
		Photos = Directory.CreateTempSubdirectory("spaceman").FullName;
		App = SpacemanServer.Build(new[] { "--urls", "http://127.0.0.1:0", "--PhotoFolder", Photos, "--SpacemansPerDay", "3", "--DisplaySeconds", "45" });
		App.StartAsync().GetAwaiter().GetResult();
		Url = App.Urls.First();
		Environment.SetEnvironmentVariable("SPACEMAN_PAGE_URL", Url + "/Web/index.html");
		Host.Logs.Clear();
	}

	public void Dispose() { App.StopAsync().GetAwaiter().GetResult(); App.DisposeAsync().AsTask().GetAwaiter().GetResult(); }
}

/// <summary>Records the messages WebAPI sends to its callback catcher.</summary>
public class Catcher : MonoBehaviour
{
	public readonly List<string> got = new List<string>();
	public SpacemanUserData user;
	public Texture2D photo;
	void userDataOK() { got.Add("userDataOK"); }
	void UploadFinished() { got.Add("UploadFinished"); }
	void UploadFailed() { got.Add("UploadFailed"); }
	void WWWError() { got.Add("WWWError"); }
	void getUsersOK() { got.Add("getUsersOK"); }
	void getUserData(SpacemanUserData u) { got.Add("getUserData"); user = u; }
	void getPhotoFromWeb(Texture2D t) { got.Add("getPhotoFromWeb"); photo = t; }
}

public static class Play
{
	/// <summary>Typed commands, as the player takes them.</summary>
	public static void Cmd(params string[] lines) { foreach (string l in lines) Player.Run(l); }
	/// <summary>The scripts' folder, which holds the sample JsonData.</summary>
	public static string ScriptsFolder()
	{
		var d = new DirectoryInfo(AppContext.BaseDirectory);
		while (!Directory.Exists(Path.Combine(d.FullName, "001_SimpleJSON"))) d = d.Parent;
		return Path.Combine(d.FullName, "001_SimpleJSON");
	}
	/// <summary>The player as a process: a setting reaches the native stand-in only through a child's environment.</summary>
	public static string Run(string openFile, string[] args, params string[] lines)
	{
		var p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("dotnet", new[] { typeof(Player).Assembly.Location }.Concat(args))
		{ RedirectStandardInput = true, RedirectStandardOutput = true, Environment = { ["SPACEMAN_DATA_PATH"] = ScriptsFolder(), ["SPACEMAN_OPEN_FILE"] = openFile } });
		foreach (string l in lines) p.StandardInput.WriteLine(l);
		p.StandardInput.Close();
		string output = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		return output;
	}
	public static GameObject Go(string name) { return Host.Find(name); }
	public static T Get<T>(string name) where T : class { return Host.Find(name).GetComponent<T>(); }

	public static void Frames(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds * 60); i++) Host.Step(1 / 60f);
	}
}
