// Stand-in for Unity's WWW: file:// reads the file at once; http:// and https:// GET in the
// background and are done when the response has arrived.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		Task<byte[]> download;
		byte[] data;
		string failure;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				try
				{
					data = File.ReadAllBytes(new Uri(url).LocalPath);
				}
				catch (Exception e)
				{
					failure = e.Message;
				}
			}
			else
			{
				download = client.GetByteArrayAsync(url);
			}
		}

		public bool isDone
		{
			get
			{
				if (download == null)
					return true;
				if (!download.IsCompleted)
					return false;
				if (download.IsFaulted)
					failure = download.Exception.GetBaseException().Message;
				else if (download.IsCanceled)
					failure = "canceled";
				else
					data = download.Result;
				download = null;
				return true;
			}
		}

		public string error { get { return isDone ? failure : null; } }

		public byte[] bytes { get { return isDone && data != null ? data : new byte[0]; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}

		public void Dispose()
		{
			// Only the task is dropped and the request keeps running, while Unity aborts the
			// download.
			download = null;
		}
	}
}
