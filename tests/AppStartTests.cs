using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Assets.Plugins.SDKManager;
using com.game.start;
using UnityEngine;
using Xunit;

public class AppStartTests
{
	string server = Directory.CreateTempSubdirectory ().FullName;

	public AppStartTests ()
	{
		ClientUpdate.ServerUrl = "file://" + server + "/";
		Application.persistentDataPath = Directory.CreateTempSubdirectory ().FullName;
	}

	void Boot ()
	{
		AppStart.MainAssembly = null;
		new GameObject ().AddComponent<AppStart> ();
		MonoBehaviour.Run ();
	}

	[Fact]
	public void SetApkInfoStoresBranchVersion ()
	{
		new GameObject ().AddComponent<AppStart> ().SetApkInfo ("1.2.3");
		Assert.Equal (23, PlayerPrefs.GetInt ("LocalBranchVersion"));
	}

	[Fact]
	public void StepLogSendsChannelOnce ()
	{
		string url = "http://127.0.0.1:38417/";
		List<string> queries = new List<string> ();
		HttpListener listener = new HttpListener ();
		listener.Prefixes.Add (url);
		listener.Start ();
		// Records every request's query; the loop runs until the process ends.
		Task.Run (() => {
			while (true) {
				HttpListenerContext context = listener.GetContext ();
				queries.Add (context.Request.Url.Query);
				context.Response.Close ();
			}
		});
		new GameObject ().AddComponent<AppStart> ().SetSDKType ("000502");
		Assert.False (SDKType.IsFantiSDKManager ());
		AppStart.StepLog (url, 9001);
		AppStart.StepLog (url, 9001);
		Assert.StartsWith ("?cmd=set&step=9001&", Assert.Single (queries));
		Assert.Contains ("platform=000502", queries [0]);
		SDKType.init ("292001");
		Assert.True (SDKType.IsFantiSDKManager ());
	}

	[Fact]
	public void BootUpdatesAndLoadsGameCode ()
	{
		// The encoded assembly sits at offset 24 of a buffer 32 bytes longer, leaving 24 zero
		// bytes before it and 8 after.
		byte[] code = com.game.Main.GetCodeBytes (File.ReadAllBytes (typeof (AppStart).Assembly.Location));
		byte[] bundle = new byte[code.Length + 32];
		code.CopyTo (bundle, 24);
		Directory.CreateDirectory (server + "/Code");
		File.WriteAllBytes (server + "/Code/Assembly-CSharp.assetbundle", bundle);
		// Lowercase MD5 here; ClientUpdate compares it uppercased.
		File.WriteAllText (server + "/files.txt", "Code/Assembly-CSharp.assetbundle," + Convert.ToHexStringLower (MD5.HashData (bundle)) + "," + bundle.Length + "\n");
		Boot ();
		Assert.NotNull (AppStart.MainAssembly.GetType ("com.game.Main"));
		// The list MD5 still matches the local file, so this boot fetches nothing and totalSize
		// stays at the bundle length.
		File.WriteAllBytes (server + "/Code/Assembly-CSharp.assetbundle", new byte[40]);
		Boot ();
		Assert.Equal (bundle.Length, UpdateView.Instance.totalSize);
		// Hash 00 matches neither file, so the download check fails before writing and the first
		// boot's local copy stays.
		File.WriteAllText (server + "/files.txt", "Code/Assembly-CSharp.assetbundle,00,0\n");
		Boot ();
		Assert.NotNull (AppStart.MainAssembly);
		// Without the list, ClientStart calls finish right after the failed request.
		File.Delete (server + "/files.txt");
		Boot ();
		Assert.NotNull (AppStart.MainAssembly);
	}
}
