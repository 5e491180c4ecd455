// Stand-in for Unity's WWW: a real HTTP GET (or POST with a form) run as a task. Whatever host the
// game names, the request goes to Stubs.Settings.ServerAddress with the path and query kept.
// The engine calls WaitForPending each frame, so a request never spans game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		const int TimeoutMilliseconds = 10000;

		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromMilliseconds(TimeoutMilliseconds) };
		static readonly List<Task> pending = new List<Task>();

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task task;
		string errorText;
		byte[] body = new byte[0];

		public WWW(string url)
		{
			task = Start(url, HttpMethod.Get, null, null);
		}

		public WWW(string url, WWWForm form)
		{
			task = Start(url, HttpMethod.Post, form.data, form.headers);
		}

		public bool isDone { get { return task.IsCompleted; } }

		/// <summary>Null after a 2xx answer, otherwise "404 Not Found" or the reason the request failed.</summary>
		public string error { get { return task.IsCompleted ? errorText : null; } }

		public byte[] bytes { get { return task.IsCompleted ? body : new byte[0]; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		/// <summary>Drops the request if it is still running.</summary>
		public void Dispose()
		{
			cancel.Cancel();
		}

		Task Start(string url, HttpMethod method, byte[] postData, Hashtable headers)
		{
			Task t = Run(url, method, postData, headers);
			lock (pending)
				pending.Add(t);
			return t;
		}

		async Task Run(string url, HttpMethod method, byte[] postData, Hashtable headers)
		{
			string address = Stubs.Settings.ServerAddress;
			if (string.IsNullOrEmpty(address))
			{
				errorText = "No server address is set";
				return;
			}
			int hostStart = url.IndexOf("://", StringComparison.Ordinal);
			string scheme = hostStart < 0 ? "" : url.Substring(0, hostStart);
			if (scheme != "http" && scheme != "https")
			{
				errorText = "Unsupported URL: " + url;
				return;
			}
			int pathStart = url.IndexOfAny(new[] { '/', '?' }, hostStart + 3);
			string target = address.TrimEnd('/') + (pathStart < 0 ? "/" : url[pathStart] == '?' ? "/" + url.Substring(pathStart) : url.Substring(pathStart));

			try
			{
				await Task.Yield();
				HttpRequestMessage request = new HttpRequestMessage(method, target);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					foreach (DictionaryEntry h in headers)
					{
						if ((string)h.Key == "Content-Type")
							request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse((string)h.Value);
						else
							request.Headers.TryAddWithoutValidation((string)h.Key, (string)h.Value);
					}
				}
				using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
				{
					body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
					if (!response.IsSuccessStatusCode)
						errorText = (int)response.StatusCode + " " + (response.ReasonPhrase ?? response.StatusCode.ToString());
				}
			}
			catch (Exception e)
			{
				errorText = e.Message;
			}
		}

		/// <summary>
		/// Blocks until every request started so far has finished, for at most 10 s of real time
		/// in all.
		/// </summary>
		internal static void WaitForPending()
		{
			Task[] waiting;
			lock (pending)
			{
				waiting = pending.ToArray();
				pending.Clear();
			}
			if (waiting.Length == 0)
				return;
			Task.WaitAll(waiting, TimeoutMilliseconds);
			lock (pending)
			{
				foreach (Task t in waiting)
				{
					if (!t.IsCompleted)
						pending.Add(t);
				}
			}
		}
	}
}
