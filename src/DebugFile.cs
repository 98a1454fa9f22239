/*
 * A debug panel that tests local file storage and two ways of loading an asset bundle from
 * streamingAssets. Save and Read round-trip the text field through a fixed Test.txt under
 * LocalSave's path, and labels show the storage, streamingAssets and data paths. Load File uses a
 * plain WWW request and Load FromCatch uses Unity's versioned cache. Each coroutine stores its
 * finished request in its own static dictionary keyed by bundle name, so a second press skips the
 * download and only times LoadAll. ClearWWW unloads those bundles and empties both dictionaries.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using System.IO;

public class DebugFile : MonoBehaviour
{
	public static bool isOpen = false;

	string toWrite = string.Empty;
	string readed = string.Empty;

	/// <summary>
	/// Static, so cached requests outlive any one panel instance; ClearWWW is the only code here
	/// that removes entries.
	/// </summary>
	public static Dictionary<string, WWW> cacheWWW = new Dictionary<string, WWW>();
	public static Dictionary<string, WWW> fileWWW = new Dictionary<string, WWW>();

	public void OnGUI()
	{
		if (!isOpen)
			return;

		Show_Open();
	}

	private void Show_Open()
	{
		int defaultX = Screen.width - 150;
		int defaultY = 10;
		int defaultWidth = 100;
		int defaultHeight = 40 * Screen.height / 640;
		if (GUI.Button(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), "Close"))
		{
			isOpen = false;
		}
		defaultY += defaultHeight;
		defaultY += defaultHeight;

		GUI.Label(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), "LocalPath");

		defaultY += defaultHeight;
		// The label widens by 5 pixels per path character plus the base width and is right-aligned
		// to the screen edge. For a 40-character path it is 300 pixels wide.
		int defaultWidthLong = LocalSave.GetLocalPath().Length * 5 + defaultWidth;
		GUI.Label(new Rect(Screen.width - defaultWidthLong, defaultY, defaultWidthLong, defaultHeight), LocalSave.GetLocalPath());

		defaultY += defaultHeight;
		GUI.Label(new Rect(defaultX - 200, defaultY, defaultWidth, defaultHeight), "toWrite");
		toWrite = GUI.TextField(new Rect(defaultX - 100, defaultY, defaultWidth, defaultHeight), toWrite);
		if (GUI.Button(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), "Save"))
		{
			// This writes the same Test.txt that the Read button below loads, so the two buttons
			// round-trip the text field.
			LocalSave.SaveFile(LocalSave.GetLocalPath() + "Test.txt", System.Text.Encoding.Default.GetBytes(toWrite));
		}

		defaultY += defaultHeight;
		GUI.Label(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), "readed::");
		defaultY += defaultHeight;
		GUI.Label(new Rect(defaultX - 200, defaultY, defaultWidth, defaultHeight), readed);
		if (GUI.Button(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), "Read"))
		{
			string readTemp = string.Empty;
			readTemp = LocalSave.readFile(LocalSave.GetLocalPath() + "Test.txt");
			readed = readTemp;
		}
		defaultY += defaultHeight;

		GUI.Label(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), "streamingAssetsPath");
		defaultY += defaultHeight;
		GUI.Label(new Rect(defaultX - 200, defaultY, 350, defaultHeight), Application.streamingAssetsPath);
		defaultY += defaultHeight;

		GUI.Label(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), "dataPath");
		defaultY += defaultHeight;
		GUI.Label(new Rect(defaultX - 200, defaultY, 350, defaultHeight), Application.dataPath);
		defaultY += defaultHeight;

		if (GUI.Button(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), "Load File"))
		{
			StartCoroutine(loadFile("txt.unity3d"));
		}
		defaultY += defaultHeight;
		if (GUI.Button(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), "Load FromCatch"))
		{
			StartCoroutine(loadFromCatch("txt.unity3d"));
		}
		defaultY += defaultHeight;

		if (GUI.Button(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), "ClearWWW"))
		{
			ClearWWW(fileWWW);
			ClearWWW(cacheWWW);
		}
	}

	void ClearWWW(Dictionary<string, WWW> wwws)
	{
		foreach (var www in wwws.Values)
		{
			// Requests without a bundle are skipped. Unload(false) frees the bundle but leaves
			// assets already loaded from it in memory.
			if (www.assetBundle == null)
			{
				continue;
			}
			www.assetBundle.Unload(false);
		}
		// The dictionary is cleared after the loop, so skipped entries are dropped as well and the
		// next load starts a new request.
		wwws.Clear();
	}

	IEnumerator loadFromCatch(string name)
	{
		// load from Unity Caching
		WWW www = null;
		if (!cacheWWW.TryGetValue(name, out www))
		{
			var time = UnityEngine.Time.time;
			CatDebugger.Log(TimeUtil.GetNowTimeString());
			var path = "file://" + Path.Combine(Application.streamingAssetsPath, name);
			CatDebugger.Log(path);
			// Version 2 is part of the cache key, so a copy cached under another version number is
			// fetched again.
			www = WWW.LoadFromCacheOrDownload(path, 2);
			yield return www;

			// If the yielded request has already finished, this wait loop exits at once.
			while (!www.isDone)
				yield return null;
			if (www.error != null)
			{
				CatDebugger.LogError("WWW download had an error:" + www.error);
			}
			// The request is stored even if it reported an error, so later presses reuse that
			// result until ClearWWW runs.
			cacheWWW.Add(name, www);
			CatDebugger.Log("cost : " + (UnityEngine.Time.time - time));
		}
		{
			var time = UnityEngine.Time.time;
			// This block runs on every call, whether the request was just made or came from the
			// dictionary. The cost it logs covers only the LoadAll.
			AssetBundle bundle = www.assetBundle;
			CatDebugger.LogError(bundle.LoadAll().Length);
			CatDebugger.Log("cost : " + (UnityEngine.Time.time - time));
		}
	}

	private static void saveFile(string name, byte[] content)
	{
		var savePath = Path.Combine(Application.streamingAssetsPath, name);
		File.WriteAllBytes(savePath, content);
	}

	IEnumerator loadFile(string name)
	{
		WWW www = null;
		if (!fileWWW.TryGetValue(name, out www))
		{
			var path = "file://" + Path.Combine(Application.streamingAssetsPath, name);
			CatDebugger.Log(path);
			var time = UnityEngine.Time.time;
			www = new WWW(path);
			yield return www;

			if (www.error != null)
			{
				CatDebugger.LogError("WWW download had an error:" + www.error);
			}
			fileWWW.Add(name, www);
			// A copy of the downloaded bytes goes to bkp.unity3d in streamingAssets, replacing any
			// earlier copy.
			saveFile("bkp.unity3d", www.bytes);
			{
				// crc
				CatDebugger.Log("crc : " + CRC.CRC16Str(www.bytes));
			}
			CatDebugger.Log("cost : " + (UnityEngine.Time.time - time));
		}
		{
			var time = UnityEngine.Time.time;
			AssetBundle bundle = www.assetBundle;
			CatDebugger.LogError(bundle.LoadAll().Length);
			CatDebugger.Log("cost : " + (UnityEngine.Time.time - time));
		}
	}
}
