using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using LitJson;
using UnityEngine;

namespace Ixvovik
{
	/// <summary>
	/// Requests to the game server's HTTP API. The server address is a setting
	/// (Resources/ServerSettings, "server=..." and "cdn=..."); the version reply may move both. A
	/// request runs in the background and its JSON reply is handed to DataManager.handleData on the
	/// main thread. SendPopError and Send cover the UI with the wait view and SendPopError shows the
	/// server's error; SendInBackground shows nothing. A transport failure calls sysFail with the
	/// HTTP status, or -1 when no reply came. Cookies persist until ClearCookie.
	/// </summary>
	public class HttpManager : MonoBehaviour
	{
		const float TimeoutSeconds = 20f;

		HttpClient _client;
		int _nextRequestId;
		Dictionary<int, CancellationTokenSource> _requests = new Dictionary<int, CancellationTokenSource>();

		/// <summary>
		/// The game server's address, without a trailing slash.
		/// </summary>
		public string ServerBase { get; set; }

		/// <summary>
		/// The address of the CDN for downloads (language files, loading backgrounds, adverts).
		/// </summary>
		public string CdnBase { get; set; }

		public static HttpManager Instance
		{
			get
			{
				return GameRoot.Instance != null ? GameRoot.Instance.httpManager : null;
			}
		}

		public void Init()
		{
			TextAsset settings = Resources.Load("ServerSettings") as TextAsset;
			if (settings != null)
			{
				foreach (string line in settings.text.Split('\n'))
				{
					int eq = line.IndexOf('=');
					if (eq <= 0) continue;
					string key = line.Substring(0, eq).Trim();
					string value = line.Substring(eq + 1).Trim().TrimEnd('/');
					if (key == "server") ServerBase = value;
					else if (key == "cdn") CdnBase = value;
				}
			}
			ClearCookie();
		}

		public int SendPopError(string url, string method, Dictionary<string, string> parameters, Action<JsonData> succ, Action<int> fail = null, Action<int> sysFail = null)
		{
			return StartRequest(url, method, parameters, succ, fail, sysFail, true, false);
		}

		public int Send(string url, string method, Dictionary<string, string> parameters, Action<JsonData> succ, Action<int> fail = null, Action<int> sysFail = null)
		{
			return StartRequest(url, method, parameters, succ, fail, sysFail, false, false);
		}

		public int SendInBackground(string url, string method, Dictionary<string, string> parameters, Action<JsonData> succ, Action<int> fail = null, Action<int> sysFail = null)
		{
			return StartRequest(url, method, parameters, succ, fail, sysFail, false, true);
		}

		/// <summary>
		/// Cancels the requests; none of their callbacks runs.
		/// </summary>
		public void AbortRequests(List<int> requestIds)
		{
			if (requestIds == null)
			{
				return;
			}
			foreach (int id in requestIds)
			{
				CancellationTokenSource cts;
				if (_requests.TryGetValue(id, out cts))
				{
					cts.Cancel();
					_requests.Remove(id);
				}
			}
		}

		/// <summary>
		/// Starts a new session: the cookies of the old one are dropped.
		/// </summary>
		public void ClearCookie()
		{
			if (_client != null)
			{
				_client.Dispose();
			}
			HttpClientHandler handler = new HttpClientHandler();
			handler.CookieContainer = new CookieContainer();
			_client = new HttpClient(handler);
			_client.Timeout = TimeSpan.FromSeconds(TimeoutSeconds);
		}

		int StartRequest(string url, string method, Dictionary<string, string> parameters, Action<JsonData> succ, Action<int> fail, Action<int> sysFail, bool popError, bool isBackground)
		{
			int id = ++_nextRequestId;
			CancellationTokenSource cts = new CancellationTokenSource();
			_requests[id] = cts;
			StartCoroutine(Run(id, cts, BuildRequest(url, method, parameters), succ, fail, sysFail, popError, isBackground));
			return id;
		}

		HttpRequestMessage BuildRequest(string url, string method, Dictionary<string, string> parameters)
		{
			string address = url.StartsWith("http") ? url : ServerBase + url;
			FormUrlEncodedContent form = new FormUrlEncodedContent(parameters ?? new Dictionary<string, string>());
			if (string.Equals(method, "get", StringComparison.OrdinalIgnoreCase))
			{
				string query = form.ReadAsStringAsync().Result;
				return new HttpRequestMessage(HttpMethod.Get, query.Length > 0 ? address + "?" + query : address);
			}
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, address);
			request.Content = form;
			return request;
		}

		IEnumerator Run(int id, CancellationTokenSource cts, HttpRequestMessage request, Action<JsonData> succ, Action<int> fail, Action<int> sysFail, bool popError, bool isBackground)
		{
			if (!isBackground)
			{
				HudManager.Instance.PopWaitView();
			}
			Task<string> task = Fetch(request, cts.Token);
			while (!task.IsCompleted)
			{
				yield return null;
			}
			if (!isBackground)
			{
				HudManager.Instance.HideWaitView();
			}
			if (cts.IsCancellationRequested)
			{
				yield break;
			}
			_requests.Remove(id);
			JsonData data = null;
			int sysError = -1;
			if (task.Status == TaskStatus.RanToCompletion)
			{
				try
				{
					data = JsonMapper.ToObject(task.Result);
				}
				catch (Exception e)
				{
					Debug.LogError(string.Format("[HttpManager] bad reply from {0}: {1}", request.RequestUri, e.Message));
				}
			}
			else if (task.Exception != null && task.Exception.InnerException is HttpRequestException)
			{
				HttpRequestException he = (HttpRequestException)task.Exception.InnerException;
				if (he.StatusCode.HasValue)
				{
					sysError = (int)he.StatusCode.Value;
				}
			}
			if (data == null || !data.IsObject)
			{
				Debug.LogWarning(string.Format("[HttpManager] {0} failed ({1})", request.RequestUri, sysError));
				if (sysFail != null)
				{
					sysFail(sysError);
				}
				yield break;
			}
			DataManager.Instance.handleData(data, popError, isBackground, succ, fail);
		}

		async Task<string> Fetch(HttpRequestMessage request, CancellationToken token)
		{
			using (HttpResponseMessage response = await _client.SendAsync(request, token))
			{
				response.EnsureSuccessStatusCode();
				return await response.Content.ReadAsStringAsync();
			}
		}
	}
}
