/*
 * Sends HTTP calls to the game server and runs session requests one at a time. A request that is
 * not a session request is sent at once. Session requests go into a queue whose head is the one in
 * flight. Each head's onComplete leads to OnRequestComplete, which drops it and starts the next.
 * While the player is not authorized, a CreateProfileRequest is queued ahead of the new request.
 * If that request finishes without authorizing, every waiting request is cancelled. DoRequest runs
 * a coroutine that builds the URL, sends a GET or POST and returns the body text or a failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MainApplication.Models.Data;
using MainApplication.Models.Singletons;
using MainApplication.Models.Social;
using UnityEngine;
using UnityEngine.Networking;
using JSON = SimpleJSON.JSON;
using JSONNode = SimpleJSON.JSONNode;
using WWW = UnityEngine.WWW;

namespace MainApplication.Models.Server
{
	public class ServerRequestManager : UnitySingleton<ServerRequestManager>
	{
		private static readonly string ServerUri = "http://server.example/api";
		private static readonly string Version = "v1.0";
		/// <summary>
		/// While non-empty, index 0 is the request currently sent and awaiting its onComplete.
		/// </summary>
		private List<BaseRequest> _sessionRequestsQueue = new List<BaseRequest>();

		public void SendRequest(BaseRequest request)
		{
			if (!request.IsSessionRequest())
			{
				request.SendRequest(null);
				return;
			}

			if (request.SingleInstance())
			{
				// For single-instance types, older queued requests of the same type are cancelled
				// and replaced by this one.
				RemoveRequestsByType(request.GetType());
			}

			// Taken before anything is added. If the queue was already busy, the new request
			// starts later from OnRequestComplete rather than now.
			bool beginQuery = _sessionRequestsQueue.Count == 0;
			// Queued only once, so repeated calls before authorization share one profile request.
			if (!Prefs.Instance.IsAuthorized && !IsRequestsQueueContainRequestType(typeof(CreateProfileRequest)))
			{
				_sessionRequestsQueue.Add(new CreateProfileRequest(null, null));
			}

			_sessionRequestsQueue.Add(request);

			if (beginQuery)
				SendNextRequest();
		}

		private void RemoveRequestsByType(Type requestType)
		{
			// Walks backwards so RemoveAt does not shift items not yet visited. It stops at 1 so
			// the in-flight head is never cancelled.
			for (int i = _sessionRequestsQueue.Count - 1; i >= 1; i--)
			{
				if (_sessionRequestsQueue[i].GetType() == requestType)
				{
					_sessionRequestsQueue[i].CancelRequest();
					_sessionRequestsQueue.RemoveAt(i);
				}
			}
		}

		private bool IsRequestsQueueContainRequestType(Type requestType)
		{
			for (int i = 0; i < _sessionRequestsQueue.Count; i++)
			{
				if (_sessionRequestsQueue[i].GetType() == requestType)
				{
					return true;
				}
			}

			return false;
		}

		private void SendNextRequest()
		{
			if (_sessionRequestsQueue.Count == 0)
				return;

			_sessionRequestsQueue[0].SendRequest(() =>
			{
				OnRequestComplete();
			});
		}

		private void OnRequestComplete()
		{
			if (_sessionRequestsQueue.Count == 0)
				return;

			BaseRequest completeRequest = _sessionRequestsQueue[0];
			// The head must be removed before SendNextRequest, which always sends index 0.
			_sessionRequestsQueue.RemoveAt(0);

			if (completeRequest.GetType() == typeof(CreateProfileRequest))
			{
				// Profile creation did not authorize, so every waiting session request gets its
				// failure callback and is dropped unsent.
				if (!Prefs.Instance.IsAuthorized)
				{
					for (int i = 0; i < _sessionRequestsQueue.Count; i++)
					{
						_sessionRequestsQueue[i].CancelRequest();
					}

					_sessionRequestsQueue.Clear();
				}
			}

			if (_sessionRequestsQueue.Count > 0)
				SendNextRequest();
		}

		public void DoRequest(
			string action, string method, Dictionary<string, string> parameters, Action<string> onSuccess, Action onFailure)
		{
			StartCoroutine(HttpRequest(action, method, parameters, onSuccess, onFailure));
		}

		private IEnumerator HttpRequest(
			string action, string method, Dictionary<string, string> parameters, Action<string> onSuccess, Action onFailure)
		{
			if (parameters == null)
				parameters = new Dictionary<string, string>();

			// For GameId "g" and action "data" this gives ServerUri + "/v1.0/g/data/".
			string uri = string.Format("{0}/{1}/{2}/{3}/", ServerUri, Version, Settings.Instance.GameId, action);

			UnityWebRequest www;
			if ("POST".Equals(method))
			{
				www = UnityWebRequest.Post(uri, parameters);
			}
			else
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string,string> valuePair in parameters)
				{
					if (sb.Length > 0)
						sb.Append("&");

					// An empty key marks a pre-built query fragment, such as ScoreListRequest's
					// "ids=1&ids=2", appended unescaped.
					if (string.IsNullOrEmpty(valuePair.Key))
						 sb.Append(valuePair.Value);
					else
						sb.Append(WWW.EscapeURL(valuePair.Key)).Append("=").Append(WWW.EscapeURL(valuePair.Value));
				}

				// "?" is added only when there is at least one parameter.
				uri += sb.Length == 0 ? string.Empty : "?" + sb;
				www = UnityWebRequest.Get(uri);
			}

			if (www == null)
			{
				if (onFailure != null)
					onFailure();
				yield break;
			}

			yield return www.Send();

			// Only transport errors go to onFailure. A reply with an HTTP error status still
			// reaches onSuccess with its body, so callers check the error code in the JSON.
			if (www.isNetworkError)
			{
				Debug.Log("onFailure: " + www.error);
				if (onFailure != null)
					onFailure();
			}
			else
			{
				if (onSuccess != null)
					onSuccess(www.downloadHandler.text);
			}

			www.Dispose();
		}
	}
}
