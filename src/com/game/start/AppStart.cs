/*
 * Boots the app from a scene component. Start sets screen and frame-rate options and the SDK type,
 * then either runs the client update coroutine or calls appStart directly. appStart logs a startup
 * step and runs loadMain, which reads a code asset bundle, may turn its bytes into an assembly
 * through a GetCodeBytes method, and adds the com.game.Main type it finds as a component. StepLog
 * reports each startup step number once, through coroutines on the shared instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Reflection;
using Assets.Plugins.SDKManager;

namespace com.game.start
{
	public class AppStart : MonoBehaviour
	{
		public const ushort START_STEP_SET_SDKTYPE = 8001;
		public const ushort START_STEP_ASSET_UPDATE_START = 8002;
		public const ushort START_STEP_ASSET_UPDATE_SERVERGET_START = 8003;
		public const ushort START_STEP_ASSET_UPDATE_SERVERGET_OVER = 8004;
		public const ushort START_STEP_ASSET_UPDATED = 8005;
		private const string CODE_FILE_NAME = "Code/Assembly-CSharp.assetbundle";
		public static Assembly MainAssembly = null;
		static private AppStart This=null;
		public static Camera MainCamera=null;
		// Use this for initialization
		void Start ()
		{
			// StepLog starts its coroutines on This, so it is set before any step can be logged.
			This = this;
			MainCamera = Camera.main;
			initApp ();
			if (AppStart.IsDebug()) {
				appStart();
			} else {
				// appStart is passed as the UpdateFinish callback to the client update coroutine.
				this.StartCoroutine (ClientUpdate.ClientStart (this.gameObject, new UpdateFinish (appStart), false));
			}
		}

		void update ()
		{
			UpdateView.Instance.UpdateDownLoadSize ();
		}

		//初始化APPs
		void initApp ()
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			Application.targetFrameRate = 30;
			Application.runInBackground = true;
			if (AppStart.IsDebug())
			{
				SetSDKType ("900000");
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				using (AndroidJavaClass jc = new AndroidJavaClass ("com.syribex.game.GameActivity")) {
					jc.CallStatic ("getSDKType");
				}
			}
		}

		public void SetSDKType(string value){
			// StepLog returns early until SDKType reports it is inited, so init must run before
			// the step below is logged.
			SDKType.init(value);
			// Only these SDK type values add an UpdateDataManager component.
			if(value == "000502" || value == "002001" ||value == "001101" || value == "292001"){
				this.gameObject.AddComponent<UpdateDataManager>();
			}
			StepLog (null, START_STEP_SET_SDKTYPE);
		}

		public void SetApkInfo(string value){
			versionName = value;
			// Seeded once from the version name: "1.2.3" splits into 1, 2, 3 and gives 2*10+3 =
			// 23. A name with fewer than three parts throws on the index.
			if (!PlayerPrefs.HasKey ("LocalBranchVersion")) {
				char[] charSeparators = new char[]{'.' };
				string[] temp = versionName.Split (charSeparators, StringSplitOptions.RemoveEmptyEntries);
				int currentVer = int.Parse (temp [1]) * 10 + int.Parse (temp [2]);

				PlayerPrefs.SetInt ("LocalBranchVersion", currentVer);
				Debug.LogWarning ("init LocalBranchVersion:" + currentVer);
			}
		}

		private static int debug=1;
		/// <summary>
		/// True only when debug is 0. With the value 1 set here it returns false, so the update and
		/// assembly-loading paths run.
		/// </summary>
		public static bool  IsDebug(){
			return debug == 0;
		}
		void appStart()
		{
			StepLog (null, START_STEP_ASSET_UPDATED);
			this.StartCoroutine (loadMain());
		}

		IEnumerator loadMain ()
		{
			string codeAssetPath = ClientUpdate.GetLocalAssetBundlePath (CODE_FILE_NAME, false);
			WWW www = new WWW (codeAssetPath);
			yield return www;
			// On a load error the request is disposed and no main component is added.
			if(www.error != null)
			{
				www.Dispose ();
				Debug.LogError ("脚本文件加载错误");
				yield break;
			}
			
			AssetBundle bundle = www.assetBundle;
			TextAsset txt = bundle.mainAsset as TextAsset;
			Debug.Log ("txt size:"+txt.bytes.Length);
			try {
				Type mainType = typeof(AppStart); 
				var assemblys = AppDomain.CurrentDomain.GetAssemblies ();
				// Takes the first assembly named Assembly-CSharp and stops there even if it has no
				// com.game.Main, so AppStart stays the fallback type.
				foreach (var item in assemblys) {
					if (item.FullName.StartsWith ("Assembly-CSharp,")) {
						var type  = item.GetType ("com.game.Main");
						if (type != null) {
							mainType = type;
						}
						break;
					}
				}
				if (AppStart.IsDebug()) {
					Debug.Log("Use current Main Assembly.....");
				} else {
					// Drops the first 24 and last 8 bytes: a 1032-byte asset yields 1000 bytes.
					byte[] bytes = new byte[txt.bytes.Length - 32];
					Array.Copy (txt.bytes, 24, bytes, 0, bytes.Length);
					// GetCodeBytes is invoked as a static method on the trimmed bytes, and its
					// result is loaded as the main assembly.
					MethodInfo mf = mainType.GetMethod ("GetCodeBytes");
					object[] obj = { bytes }; 
					bytes = (byte[])mf.Invoke (null, obj);
					Assembly assembly = Assembly.Load (bytes);
					MainAssembly = assembly;
					Debug.Log ("load main: assembly == null " + (assembly == null));
					mainType = assembly.GetType ("com.game.Main");
				}
				Component com = this.gameObject.AddComponent (mainType);
				Debug.Log ("gameObject.AddComponent(type) main == null "+(com==null));
				bundle.Unload(false);
			    www.Dispose ();
			} catch (Exception e) { 
				Debug.Log ("Exception:" + e.StackTrace);
			}    
		}


		static private Dictionary<int, int> logCache = new Dictionary<int, int> ();
		static public string versionName="1";

		public static void StepLog(string url, int step)
		{
			if (IsDebug())
				return;
			if (SDKType.IsInited () == false)
				return;
			// logCache makes each step number report at most once per run.
			if (logCache.ContainsKey (step))
				return;
			logCache.Add (step, step);
			if(url == null)
				url = SDKType.IsFantiSDKManager()?"http://stats-tw.example:8001/load_step":"http://stats.example:8001/load_step";
			url+="?cmd=set";
			url+="&step="+step;
			url+="&imei="+WWW.EscapeURL(SystemInfo.deviceUniqueIdentifier);
			url+="&platform="+WWW.EscapeURL(SDKType.GetValue());
			url+="&os="+WWW.EscapeURL(SystemInfo.operatingSystem);
			url+="&os_version=2.3.4";
			url+="&device="+WWW.EscapeURL(SystemInfo.deviceModel);
			url+="&screen="+WWW.EscapeURL(Screen.width+"*"+Screen.height);
			// realStepLog sends the request and only logs errors.
			This.StartCoroutine(realStepLog(url));
		}
		private static IEnumerator realStepLog(string url)
		{
			WWW www = new WWW(url);
			yield return www;
			if (www.error != null)
			{
				Debug.LogError("step日志错误："+www.error);
			}
		}
	}
}
