using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads images by URL with WWW and keeps them in memory; CCRemoteFileCache's worker.
/// </summary>
public class CCRemoteFileCacheWorker : MonoBehaviour
{
	// The most textures kept; the least recently cached or touched one goes first.
	private const int Capacity = 64;

	private Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D>();
	// The cached URLs, least recently used first.
	private List<string> recent = new List<string>();
	// Callbacks of the requests still downloading, by request id.
	private Dictionary<uint, Action<Texture2D>> pending = new Dictionary<uint, Action<Texture2D>>();
	// 0 means a refused request, so ids start at 1.
	private uint nextRequestId = 1;

	/// <summary>
	/// The cached Texture2D for url, or null.
	/// </summary>
	public object Get(string url)
	{
		Texture2D texture;
		if (url != null && cache.TryGetValue(url, out texture))
			return texture;
		return null;
	}

	/// <summary>
	/// Marks url's texture as recently used, so it is kept longest.
	/// </summary>
	public void Touch(string url)
	{
		if (url != null && recent.Remove(url))
			recent.Add(url);
	}

	/// <summary>
	/// Calls onDone with the texture: at once when it is cached (unless ignoreCache), else when its
	/// download ends (null on an error). Returns the request id.
	/// </summary>
	public uint Request(string url, Action<Texture2D> onDone, bool ignoreCache)
	{
		uint id = nextRequestId++;
		if (nextRequestId == 0)
			nextRequestId = 1;

		Texture2D texture;
		if (!ignoreCache && cache.TryGetValue(url, out texture))
		{
			if (onDone != null)
				onDone(texture);
			return id;
		}

		pending[id] = onDone;
		StartCoroutine(Download(id, url));
		return id;
	}

	public void CancelRequest(uint id)
	{
		pending.Remove(id);
	}

	/// <summary>
	/// Drops the outstanding requests, and the cached textures too unless outstandingOnly.
	/// </summary>
	public void Flush(bool outstandingOnly)
	{
		StopAllCoroutines();
		pending.Clear();

		if (!outstandingOnly)
		{
			cache.Clear();
			recent.Clear();
		}
	}

	private IEnumerator Download(uint id, string url)
	{
		WWW www = new WWW(url);
		yield return www;

		Texture2D texture = null;
		if (string.IsNullOrEmpty(www.error))
		{
			texture = www.texture;
			cache[url] = texture;
			recent.Remove(url);
			recent.Add(url);
			if (recent.Count > Capacity)
			{
				cache.Remove(recent[0]);
				recent.RemoveAt(0);
			}
		}
		else
		{
			Debug.LogWarning(string.Format("CCRemoteFileCache: cannot get '{0}': {1}", url, www.error));
		}

		Action<Texture2D> onDone;
		if (pending.TryGetValue(id, out onDone))
		{
			pending.Remove(id);
			if (onDone != null)
				onDone(texture);
		}
	}
}
