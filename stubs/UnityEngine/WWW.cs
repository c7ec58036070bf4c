// Stand-in for Unity's UnityEngine.WWW and WWWForm (engine stand-in; not the real engine).
// A real HTTP request (System.Net.Http) made in the background: GET, or POST of the form's fields; 5 s timeout.
// WWW.HostRemap (like a hosts file) replaces a URL's host before sending, e.g. { "example.org": "127.0.0.1" }; a
// replacement with a scheme, e.g. "http://127.0.0.1:8080", replaces the scheme and port too.
// A coroutine that yields a WWW waits for it to finish (the frame blocks on it, so game time does not run ahead of it).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { mFields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
	}

	public sealed class WWW : IDisposable
	{
		private static readonly HttpClient sClient = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

		// Host setting: host name -> replacement host.
		public static readonly Dictionary<string, string> HostRemap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		private readonly Task mTask;
		private volatile bool mDone;
		private string mError;
		private byte[] mBytes = new byte[0];

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			mTask = Task.Run(() => Fetch(url, form));
		}

		public bool isDone { get { return mDone; } }
		public string error { get { return mDone ? mError : null; } }
		public string text { get { return mDone ? System.Text.Encoding.UTF8.GetString(mBytes) : ""; } }

		internal void WaitUntilDone() { mTask.Wait(TimeSpan.FromSeconds(10)); }

		public void Dispose() { }

		private async Task Fetch(string url, WWWForm form)
		{
			try
			{
				Uri uri = Remap(new Uri(url));
				HttpResponseMessage response;
				if (form == null) response = await sClient.GetAsync(uri);
				else response = await sClient.PostAsync(uri, new FormUrlEncodedContent(form.mFields));
				mBytes = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) mError = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (TaskCanceledException)
			{
				mError = "Request timeout";
			}
			catch (HttpRequestException e)
			{
				mError = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			catch (Exception e)
			{
				mError = e.Message;
			}
			finally
			{
				mDone = true;
			}
		}

		private static Uri Remap(Uri uri)
		{
			string to;
			if (!HostRemap.TryGetValue(uri.Host, out to)) return uri;
			UriBuilder b = new UriBuilder(uri);
			if (to.Contains("://"))
			{
				Uri target = new Uri(to);
				b.Scheme = target.Scheme;
				b.Port = target.Port;
				to = target.Host;
			}
			b.Host = to;
			return b.Uri;
		}
	}
}
