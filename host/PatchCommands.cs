// The host's `patch URL` and `image URL`: the calls the patch screen and the screens that show
// remote images would make, waiting on downloads frame by frame as their coroutines would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

public static class PatchCommands
{
	/// <summary>
	/// One engine frame, 1/60 s, the same step Program uses, so waiting here advances the scene at
	/// the usual rate.
	/// </summary>
	const float Frame = 1f / 60f;

	/// <summary>
	/// URL is the patch root folder: its last segment is patchRoot, the rest baseUrl. The folder
	/// holds PlatformName/version.txt ("version,date"), PlatformName/catalogue.txt and the files.
	/// </summary>
	public static void Patch(string url)
	{
		url = url.TrimEnd('/');
		int slash = url.LastIndexOf('/');
		DownloadableAssets.baseUrl = url.Substring(0, slash + 1);
		DownloadableAssets.patchRoot = url.Substring(slash + 1);
		DownloadableAssets.StaticInit();
		Console.WriteLine("patch: local version {0}, {1} files", DownloadableAssets.Version, DownloadableAssets.localCatalogue.Count);

		// With PlatformName "Android" the remote files are read from
		// ".../patch1/Android/version.txt" and ".../patch1/Android/catalogue.txt".
		string folder = url + "/" + BuiltInfo.PlatformName + "/";
		WWW versionFile = Wait(new WWW(folder + "version.txt"));
		WWW catalogueFile = Wait(new WWW(folder + "catalogue.txt"));
		if (DownloadableAssets.HasError(versionFile) || DownloadableAssets.HasError(catalogueFile))
		{
			Console.WriteLine("patch: cannot read the remote version or catalogue: " + versionFile.error + catalogueFile.error);
			return;
		}
		DateTime date;
		int version = DownloadableAssets.ParseVersion(versionFile.bytes, out date);
		int remoteCount = DownloadableAssets.MakeCatalogueFromString(catalogueFile.text).Count;
		List<DownloadableAssets.CatalogueItem> required = DownloadableAssets.MakeDownloadRequiredList(catalogueFile.text);
		// Skipped is the remote catalogue's size less the required list's: 40 files with 3 to
		// fetch prints 37 skipped.
		Console.WriteLine("patch: remote version {0} of {1:yyyy-MM-dd}, {2} files, {3} to fetch, {4} skipped", version, date, remoteCount, required.Count, remoteCount - required.Count);

		// Files are fetched one at a time; the first failed download or checksum mismatch returns
		// before FinishUpdate, so the new version is not recorded.
		foreach (DownloadableAssets.CatalogueItem item in required)
		{
			WWW download = Wait(DownloadableAssets.DownloadFile(item.name));
			if (DownloadableAssets.HasError(download))
			{
				Console.WriteLine("patch: cannot fetch {0}: {1}", item.name, download.error);
				return;
			}
			using (FileStream file = DownloadableAssets.SaveToLocal(item.name))
				file.Write(download.bytes, 0, download.bytes.Length);
			// The using block has closed the file before SaveToLocalDone checks it against the
			// catalogue checksum.
			if (!DownloadableAssets.SaveToLocalDone(item.name, item.checksum))
			{
				Console.WriteLine("patch: {0} does not match its checksum", item.name);
				return;
			}
			DownloadableAssets.MarkUpToDated(item.name, item.version, item.date, item.fileSize, item.checksum);
			Console.WriteLine("patch: fetched {0} v{1}, {2} bytes, from {3}", item.name, item.version, download.bytes.Length, download.url);
		}
		DownloadableAssets.FinishUpdate(version, date);

		string error;
		if (!DownloadableAssets.VerifyLocalFiles(out error))
		{
			Console.WriteLine("patch: verify failed: " + error);
			return;
		}
		Console.WriteLine("patch: version {0}, {1} files verified, hash {2}", DownloadableAssets.Version, DownloadableAssets.localCatalogue.Count, DownloadableAssets.LocalFilesHash);

		// Walks the whole local catalogue, not only the fetched files; each item's bytes pass
		// through EncryptDecryptPatch before the asset bundle is built from them.
		foreach (DownloadableAssets.CatalogueItem item in DownloadableAssets.localCatalogue)
		{
			WWW local = Wait(DownloadableAssets.Load(item.name, item.version));
			byte[] bytes = local.bytes;
			DownloadableAssets.EncryptDecryptPatch(bytes);
			DownloadableAssets.MarkLoaded(item.name, AssetBundle.CreateFromMemoryImmediate(bytes).mainAsset);
			Console.WriteLine("patch: loaded {0} from {1}", item.name, Path.GetFileName(new Uri(local.url).LocalPath));
			Found(item.assetSet, item.assetSet, "");
		}
	}

	/// <summary>Prints every asset below set with what set.Get finds at its path.</summary>
	static void Found(DownloadableAssetSet root, DownloadableAssetSet set, string prefix)
	{
		// Nested sets recurse with their name added to the prefix, so asset "jump" inside set
		// "sfx" is looked up as root.Get("sfx/jump").
		foreach (UnityEngine.Object asset in set.assets)
		{
			string path = prefix + asset.name;
			if (asset is DownloadableAssetSet)
				Found(root, (DownloadableAssetSet)asset, path + "/");
			else
				Console.WriteLine("patch: {0}.Get(\"{1}\") = {2}", root.name, path, Describe(root.Get(path)));
		}
	}

	static string Describe(UnityEngine.Object asset)
	{
		AudioClip clip = asset as AudioClip;
		return clip != null ? string.Format("{0} ({1} s)", asset, clip.length) : "" + asset;
	}

	/// <summary>Requests the texture, waits for the callback, then asks the cache again.</summary>
	public static void Image(string url)
	{
		// If the callback runs before Request returns, calls is already 1 and the loop below
		// reports 0 frames.
		int calls = 0;
		uint id = CCRemoteFileCache.Request(url, texture =>
		{
			calls++;
			Console.WriteLine(texture == null ? "image: the callback got nothing" : string.Format("image: the callback got {0} x {1}", texture.width, texture.height));
		});
		Console.WriteLine("image: request id {0}", id);
		// An id of 0 ends the command without waiting for a callback.
		if (id == 0)
			return;
		int frames = 0;
		for (; calls == 0; frames++)
			Step();
		Console.WriteLine("image: called back after {0} frames", frames);
		Texture2D cached = CCRemoteFileCache.Get(url) as Texture2D;
		Console.WriteLine(cached == null ? "image: not in the cache" : string.Format("image: from the cache {0} x {1}", cached.width, cached.height));
	}

	static WWW Wait(WWW www)
	{
		while (www != null && !www.isDone)
			Step();
		return www;
	}

	static void Step()
	{
		// Sleeping a millisecond before each frame lets real time pass, giving a running download
		// time to progress between frames.
		Thread.Sleep(1);
		Engine.Step(Frame);
	}
}
