/*
 * Exercises the patch path and the lookups around it. PatchCommands.Patch is pointed at a local
 * HTTP server that serves the Resources/Patch folder, and the test checks what is stored, recorded
 * and verified. Other tests call the catalogue steps directly: MarkUpToDated,
 * MakeDownloadRequiredList, SaveToLocal and VerifyLocalFiles. They also check the name lookups of
 * DownloadableAssetSet and CCAssetReferenceSet, and the texture cache CCRemoteFileCache.
 * DownloadableAssets keeps static state, so each test clears the catalogue on construction and
 * restores the base URL, patch root and environment variable on disposal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test keeps its player prefs and patch files in a folder of its own, removed afterwards.
/// </summary>
public class PatchTests : GameTest, IDisposable
{
	/// <summary>
	/// The patch fixtures beside the test assembly; Server serves this folder and the texture-cache
	/// test loads icon.png from it as a file URI.
	/// </summary>
	static readonly string PatchData = Path.Combine(AppContext.BaseDirectory, "Resources", "Patch");
	/// <summary>
	/// Both previous values are captured at construction so Dispose can put them back after the
	/// test changes them.
	/// </summary>
	readonly string previousPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
	readonly string previousBaseUrl = DownloadableAssets.baseUrl;
	/// <summary>
	/// A Guid in "N" format gives each test instance a folder name no other run shares.
	/// </summary>
	readonly string folder = Path.Combine(Path.GetTempPath(), "patch-test-" + Guid.NewGuid().ToString("N"));

	public PatchTests()
	{
		// The stored file that the first test looks for is found under this folder, so local
		// storage follows this variable.
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
		// The catalogue is static; clearing it keeps earlier entries out of Assert.Single and out
		// of the skip count.
		DownloadableAssets.localCatalogue.Clear();
	}

	/// <summary>
	/// Because the class lists IDisposable again, this public method is the one the interface
	/// calls. It restores static state, removes the folder, and calls the base Dispose last.
	/// </summary>
	public new void Dispose()
	{
		DownloadableAssets.localCatalogue.Clear();
		DownloadableAssets.baseUrl = previousBaseUrl;
		DownloadableAssets.patchRoot = string.Empty;
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", previousPath);
		// The folder exists only if something was stored; the delete is recursive.
		if (Directory.Exists(folder))
			Directory.Delete(folder, true);
		base.Dispose();
	}

	[Fact]
	public void PatchFetchesChangedFilesFromServerAndVerifiesThem()
	{
		using (Server server = new Server(PatchData))
		{
			// The first patch finds nothing recorded locally, so it downloads the set once.
			PatchCommands.Patch(server.Url + "v1");

			// The stored file is named by EncryptString of the platform, root and set name
			// together, not by the plain set name.
			string stored = Path.Combine(folder, DownloadableAssets.EncryptString("Android_v1_sounds"));
			Assert.True(File.Exists(stored));
			Assert.Equal(1, server.Hits("/v1/Android/736f756e6473"));
			Assert.Equal(3, DownloadableAssets.Version);
			DownloadableAssets.CatalogueItem item = Assert.Single(DownloadableAssets.localCatalogue);
			Assert.Equal("462f1cfdf0cc75532213ba79b17027c2", item.checksum);
			// Get<AudioClip> with a slash path descends into the nested Voice set of the
			// downloaded set.
			Assert.Equal(1.25f, item.assetSet.Get<AudioClip>("Voice/Hello").length);
			// 32 characters is the length of an MD5 digest written in hex.
			Assert.Equal(32, DownloadableAssets.LocalFilesHash.Length);

			// Patching again with an unchanged catalogue makes no second request for the set, and
			// the log reports it as skipped.
			PatchCommands.Patch(server.Url + "v1");
			Assert.Equal(1, server.Hits("/v1/Android/736f756e6473"));
			Assert.Contains("0 to fetch, 1 skipped", Log.ToString());

			// Overwriting the file makes its MD5 differ from the recorded checksum, so
			// verification fails and names the set.
			File.WriteAllText(stored, "tampered");
			string error;
			Assert.False(DownloadableAssets.VerifyLocalFiles(out error));
			Assert.Equal("sounds file is corrupt", error);
		}
	}

	[Fact]
	public void DownloadListHoldsNewFilesAndChangedChecksumsOnly()
	{
		DownloadableAssets.MarkUpToDated("same", 1, DateTime.MinValue, 10, "aaa");
		DownloadableAssets.MarkUpToDated("renumbered", 1, DateTime.MinValue, 10, "bbb");
		DownloadableAssets.MarkUpToDated("changed", 1, DateTime.MinValue, 10, "ccc");

		// The catalogue text has four full lines and one line with only two fields, which yields
		// no item.
		List<DownloadableAssets.CatalogueItem> list = DownloadableAssets.MakeDownloadRequiredList(
			Line("same", 1, "aaa") + Line("renumbered", 2, "bbb") + Line("changed", 2, "ddd") + Line("new", 1, "eee") + "short,line\n");

		// "renumbered" is left out although its version rose, so only a new name or a changed
		// checksum causes a download.
		Assert.Equal(new[] { "changed", "new" }, list.Select(i => i.name));
		Assert.Equal(2, list[0].version);
		Assert.Equal("ddd", list[0].checksum);
		// The item carries the server line's version, checksum and date, not the values recorded
		// locally.
		Assert.Equal(new DateTime(2014, 6, 1), list[0].date);
	}

	[Fact]
	public void ASetNamedWithCapitalsIsStoredRecordedFoundAndVerifiedUnderOneName()
	{
		// SaveToLocal and the MD5 lookup work under this patch root; Dispose sets it back to
		// empty.
		DownloadableAssets.patchRoot = "v1";
		using (FileStream file = DownloadableAssets.SaveToLocal("Fonts"))
			file.WriteByte(1);
		// The file is saved as "Fonts" and its MD5 is read as "fonts"; both name the same file.
		DownloadableAssets.MarkUpToDated("Fonts", 1, DateTime.MinValue, 1, DownloadableAssets.GetLocalFileMD5("fonts"));

		string error;
		Assert.True(DownloadableAssets.VerifyLocalFiles(out error), error);
		// Given a server line for "Fonts" with the recorded checksum, nothing needs downloading.
		Assert.Empty(DownloadableAssets.MakeDownloadRequiredList(Line("Fonts", 1, DownloadableAssets.localCatalogue[0].checksum)));
	}

	static string Line(string name, int version, string checksum)
	{
		// One catalogue line in the server's form: the EncryptString name, version, date, checksum
		// and a last field. The newline lets several lines be joined into one catalogue.
		return string.Format("{0},{1},2014-06-01,{2},10\n", DownloadableAssets.EncryptString(name), version, checksum);
	}

	[Fact]
	public void AssetSetGetDescendsNestedSetsByName()
	{
		DownloadableAssetSet voice = Set("Voice", new AudioClip { name = "Hello" });
		DownloadableAssetSet sounds = Set("Sounds", new AudioClip { name = "Jump" }, voice);

		// Get splits the path on '/' and matches each part ignoring case, descending into a nested
		// set at each step.
		Assert.Same(voice.assets[0], sounds.Get("VOICE/hello"));
		Assert.Same(voice, sounds.Get("voice"));
		// A path stops with null when a step names an asset that is not a set, or a name that is
		// missing.
		Assert.Null(sounds.Get("jump/hello"));
		Assert.Null(sounds.Get("voice/missing"));
		// Get<T> gives null when the asset found is not of type T.
		Assert.Null(sounds.Get<DownloadableAssetSet>("jump"));
	}

	static DownloadableAssetSet Set(string name, params UnityEngine.Object[] assets)
	{
		// DownloadableAssetSet is made through ScriptableObject.CreateInstance, as Unity requires
		// for ScriptableObjects.
		DownloadableAssetSet set = ScriptableObject.CreateInstance<DownloadableAssetSet>();
		set.name = name;
		set.assets = assets;
		return set;
	}

	[Fact]
	public void AssetReferenceSetFindsEntriesByLowerCaseName()
	{
		CCAssetReferenceSet references = new GameObject("References").AddComponent<CCAssetReferenceSet>();
		AudioClip clip = new AudioClip { name = "Bgm" };
		references.assets = new[] { new CCAssetReferenceSet.Asset { name = "bgm", asset = clip } };

		// The static lookups find the component just added; entries are kept lower case and a
		// query in any case matches them.
		Assert.Same(clip, CCAssetReferenceSet.TryGetAsset("BGM"));
		Assert.True(CCAssetReferenceSet.Contains("bgm"));
		Assert.Null(CCAssetReferenceSet.GetAsset("jingle"));
		Assert.Null(CCAssetReferenceSet.TryGetAsset(""));
		// DestroyImmediate removes the set now, rather than at the end of the frame, so later
		// tests' static lookups cannot find it.
		UnityEngine.Object.DestroyImmediate(references.gameObject);
	}

	[Fact]
	public void RemoteFileCacheCallsBackOnceThenServesFromCache()
	{
		string url = new Uri(Path.Combine(PatchData, "icon.png")).AbsoluteUri;
		List<Texture2D> got = new List<Texture2D>();

		// A non-zero id means the load started; the texture arrives only after frames have run, so
		// Get is still null here.
		Assert.NotEqual(0u, CCRemoteFileCache.Request(url, got.Add));
		Assert.Null(CCRemoteFileCache.Get(url));
		Frames(3);
		Texture2D texture = Assert.Single(got);
		Assert.Equal(4, texture.width);
		Assert.Equal(2, texture.height);
		Assert.Same(texture, CCRemoteFileCache.Get(url));
		// With the texture cached, the callback runs at once, before any frame.
		CCRemoteFileCache.Request(url, got.Add);
		Assert.Equal(new[] { texture, texture }, got);

		CCRemoteFileCache.Flush();
		Assert.Null(CCRemoteFileCache.Get(url));
		// A cancelled request never calls back, even though the cache was flushed and the load had
		// to start again.
		CCRemoteFileCache.CancelRequest(CCRemoteFileCache.Request(url, got.Add));
		Frames(3);
		Assert.Equal(2, got.Count);
		// This URL gets id 0 and no callback.
		Assert.Equal(0u, CCRemoteFileCache.Request("file:///a", got.Add));
	}

	/// <summary>Serves a folder's files on a free port of 127.0.0.1 and counts the requests.</summary>
	sealed class Server : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		/// <summary>
		/// The serve thread and the test thread both use the request list, so every access locks
		/// it.
		/// </summary>
		readonly List<string> requests = new List<string>();
		readonly string root;
		public readonly string Url;

		public Server(string root)
		{
			this.root = root;
			// Binding port 0 lets the system choose a free port; the probe is stopped so
			// HttpListener can take that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Url = string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)probe.LocalEndpoint).Port);
			probe.Stop();
			listener.Prefixes.Add(Url);
			listener.Start();
			// A background thread does not keep the test process alive if the listener is never
			// closed.
			new Thread(Serve) { IsBackground = true }.Start();
		}

		void Serve()
		{
			try
			{
				while (true)
				{
					// GetContext blocks until a request comes and throws once the listener is
					// closed, which ends the loop.
					HttpListenerContext context = listener.GetContext();
					string path = context.Request.Url.AbsolutePath;
					lock (requests)
						requests.Add(path);
					// The request path, without its leading slash, is looked up under root; a
					// missing file gets status 404.
					string file = Path.Combine(root, path.TrimStart('/'));
					if (File.Exists(file))
						context.Response.OutputStream.Write(File.ReadAllBytes(file));
					else
						context.Response.StatusCode = 404;
					// Closing the response sends it to the client.
					context.Response.Close();
				}
			}
			catch (Exception)
			{
				// The listener was closed.
			}
		}

		public int Hits(string path)
		{
			lock (requests)
				return requests.Count(p => p == path);
		}

		public void Dispose()
		{
			// Closing the listener makes the blocked GetContext on the serve thread throw, so that
			// thread ends.
			listener.Close();
		}
	}
}
