/*
 * Static front for a remote file cache. The first call that needs it creates a worker component on
 * a GameObject kept across scene loads, and each method forwards to that worker. Get trims the URL
 * and Request prefixes baseUrl; Touch and CancelRequest rely on an earlier Init.
 */
using Ionic.Zlib;
using UnityEngine;
using System;

public static class CCRemoteFileCache
{
    #region core instance
    
    private static GameObject workerGO = null;
	private static CCRemoteFileCacheWorker worker = null;

    private static string baseUrl = string.Empty;

	public static void Init()
	{
		if(workerGO == null)
		{
			workerGO = new GameObject("RemoteFileCacheWorker");
			GameObject.DontDestroyOnLoad(workerGO);
			worker = workerGO.AddComponent<CCRemoteFileCacheWorker>();
		}
	}
	
	public static object Get(string url)
	{
		if (!string.IsNullOrEmpty(url)) url = url.Trim();
		CCRemoteFileCache.Init();
		return worker.Get(url);
	}
	public static void Touch(string url)
	{
		worker.Touch(url);
	}
	
	public static uint Request(string url, Action<Texture2D> completionAction)
	{
		if ( string.IsNullOrEmpty( url ) == true ) return 0;
		// URLs shorter than ten characters are also rejected; a returned 0 means no request was
		// made.
		if (url.Length < 10) return 0;
		CCRemoteFileCache.Init();
		return worker.Request(baseUrl + url, completionAction, false);
	}

	public static void CancelRequest(uint index)
	{
		worker.CancelRequest(index);
	}

	public static void Flush(bool outstandingOnly = false)
	{
		CCRemoteFileCache.Init();
		worker.Flush(outstandingOnly);
	}
	
	#endregion
}
