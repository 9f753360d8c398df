/*
 * Runs the start sequence outside Unity: args are server URL, data root, SDK type and APK info,
 * then Run drives the coroutines.
 */
#:project ../src/Assembly-CSharp.csproj
using com.game.start;
using UnityEngine;

ClientUpdate.ServerUrl = args [0];
Application.persistentDataPath = args [1] + "/persistent";
Application.streamingAssetsPath = args [1] + "/streaming";
Application.platform = RuntimePlatform.Android;
AppStart appStart = new GameObject ().AddComponent<AppStart> ();
appStart.SetApkInfo (args [3]);
appStart.SetSDKType (args [2]);
MonoBehaviour.Run ();
