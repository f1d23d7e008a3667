using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using LitJson;
using UnityEngine;

/// <summary>
/// Posts JSON requests to the game's web APIs with .NET's HttpClient. The request runs on a worker
/// task that only stores its answer; a coroutine of this component takes it on the next frame and
/// builds the B1Response and calls the callback on the main thread.
/// </summary>
public class B1BestHTTPManager : MonoSingleton<B1BestHTTPManager>
{
	public delegate void Callback(B1Response response);

	// Takes the place of the host the code names: the setting where set, else the coupon server on this machine.
	public const string ApiHostVariable = "B1_API_HOST";
	public const string DefaultApiHost = "http://127.0.0.1:5080";

	private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

	private class HttpResult
	{
		public B1GameResultCode ResultCode;
		public string Message;
		public string Text;
	}

	public static string ComposeRequestUrl(string host, string param)
	{
		string apiHost = Environment.GetEnvironmentVariable(ApiHostVariable);
		host = string.IsNullOrEmpty(apiHost) ? DefaultApiHost : apiHost;
		return host.TrimEnd('/') + "/" + param.TrimStart('/');
	}

	public void PostHttpAsync(string url, Dictionary<string, string> headers, object body, B1Response.dataLoader loader, Callback callback)
	{
		string json = JsonMapper.ToJson(body);
		Task<HttpResult> task = Task.Run(() => Post(url, headers, json));
		StartCoroutine(WaitResponse(task, loader, callback));
	}

	private static async Task<HttpResult> Post(string url, Dictionary<string, string> headers, string json)
	{
		try
		{
			using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url))
			{
				request.Content = new StringContent(json, Encoding.UTF8, "application/json");
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> header in headers)
					{
						request.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
				using (HttpResponseMessage response = await _client.SendAsync(request).ConfigureAwait(false))
				{
					string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					int status = (int)response.StatusCode;
					B1GameResultCode code;
					if (status >= 200 && status < 300)
					{
						code = B1GameResultCode.Success;
					}
					else if (status >= 100 && status < 600 && Enum.IsDefined(typeof(B1GameResultCode), status))
					{
						code = (B1GameResultCode)status;
					}
					else
					{
						code = B1GameResultCode.NotExistGameResultCode;
					}
					return new HttpResult { ResultCode = code, Message = response.ReasonPhrase ?? string.Empty, Text = text };
				}
			}
		}
		catch (Exception e)
		{
			// No server, refused connection, timeout, bad URL.
			return new HttpResult { ResultCode = B1GameResultCode.NetworkError, Message = e.Message, Text = string.Empty };
		}
	}

	private IEnumerator WaitResponse(Task<HttpResult> task, B1Response.dataLoader loader, Callback callback)
	{
		// The answer is taken on the next frame whatever the wall clock says (the frame loop keeps
		// its own time): the frame waits here for the worker, at most the client's timeout.
		yield return null;
		task.Wait();

		HttpResult result = task.Result;
		B1Response response;
		try
		{
			// Only a success answer's body is read; B1Response.Load parses the text it is given.
			response = B1Response.Load(loader, result.ResultCode, result.Message, result.ResultCode == B1GameResultCode.Success ? result.Text : "{}");
		}
		catch (JsonException e)
		{
			response = B1Response.Load(loader, B1GameResultCode.UnknownError, e.Message, "{}");
		}

		if (callback != null)
		{
			callback(response);
		}
	}
}
