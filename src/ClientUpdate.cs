/*
 * Syncs local asset files with a server list. ClientStart fetches files.txt, then downloads,
 * checks and saves each entry whose copy under the persistent path is missing or has another MD5,
 * or every entry when forced. It yields on each WWW fetch, adds byte counts to UpdateView's
 * singleton, and calls finish on the error exits and at the end. GetLocalAssetBundlePath then
 * prefers the saved copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using com.game.start;

public delegate void UpdateFinish ();

public class ClientUpdate
{
	public static string ServerUrl = "https://update.example:8001/";

	public static IEnumerator ClientStart (GameObject go, UpdateFinish finish, bool forceUpdate)
	{
		AppStart.StepLog (null, AppStart.START_STEP_ASSET_UPDATE_START);
		AppStart.StepLog (null, AppStart.START_STEP_ASSET_UPDATE_SERVERGET_START);
		WWW www = new WWW (ServerUrl + "files.txt");
		yield return www;
		AppStart.StepLog (null, AppStart.START_STEP_ASSET_UPDATE_SERVERGET_OVER);
		if (www.error != null) {
			Debug.LogError ("更新列表加载错误");
			finish ();
			yield break;
		}
		List<AssetFileDes> files = new List<AssetFileDes> ();
		// Each line is name,md5,length, and Trim drops the \r of CRLF lines.
		foreach (string line in Encoding.UTF8.GetString (www.bytes).Split ('\n', StringSplitOptions.RemoveEmptyEntries)) {
			string[] temp = line.Trim ().Split (',');
			AssetFileDes des = new AssetFileDes (temp [0], temp [1], int.Parse (temp [2]));
			string path = Application.persistentDataPath + "/" + des.fileName;
			// Hashes compare as uppercase hex, so the list may give the MD5 in either case.
			if (forceUpdate || !File.Exists (path) || Convert.ToHexString (MD5.HashData (File.ReadAllBytes (path))) != des.md5.ToUpper ()) {
				files.Add (des);
				UpdateView.Instance.totalSize += des.length;
			}
		}
		foreach (AssetFileDes des in files) {
			www = new WWW (ServerUrl + des.fileName);
			yield return www;
			// A failed or mismatched download aborts the run; files saved earlier stay and are
			// skipped on the next run unless forced.
			if (www.error != null || Convert.ToHexString (MD5.HashData (www.bytes)) != des.md5.ToUpper ()) {
				Debug.LogError ("资源下载错误：" + des.fileName);
				finish ();
				yield break;
			}
			string path = Application.persistentDataPath + "/" + des.fileName;
			Directory.CreateDirectory (Path.GetDirectoryName (path));
			File.WriteAllBytes (path, www.bytes);
			UpdateView.Instance.downLoadSize += des.length;
			UpdateView.Instance.UpdateDownLoadSize ();
		}
		finish ();
	}

	public static string GetLocalAssetBundlePath (string fileName, bool fromStreaming)
	{
		string path = Application.persistentDataPath + "/" + fileName;
		// The streaming path is returned without checking that the file exists.
		if (!fromStreaming && File.Exists (path))
			return "file://" + path;
		return "file://" + Application.streamingAssetsPath + "/" + fileName;
	}
}
