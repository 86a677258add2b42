/*
 * Fetches scores for a list of social-platform user ids and turns the reply into PlayerInfo
 * entries. SendRequest builds a GET action from the platform and a query of repeated ids= pairs,
 * then hands both to ServerRequestManager.DoRequest. The reply is parsed as JSON. Every outcome
 * (success, a server error code, a parse exception or a network failure) calls the caller's
 * success or failure callback and then onComplete, which lets the manager's session queue move on.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Fillwords.Models;
using MainApplication.Models.Data;
using MainApplication.Models.Social;
using SimpleJSON;
using UnityEngine;

namespace MainApplication.Models.Server
{
	public class ScoreListRequest : BaseRequest
	{
		private SocialPlatform _socialPlatform;
		private List<string> _userIds;
		private Action<List<PlayerInfo>> _onSuccess;
		private Action _onFailure;

		public ScoreListRequest(
			SocialPlatform socialPlatform, List<string> userIds, Action<List<PlayerInfo>> onSuccess, Action onFailure)
		{
			_socialPlatform = socialPlatform;
			_userIds = userIds;
			_onSuccess = onSuccess;
			_onFailure = onFailure;
		}

		public override void SendRequest(Action onComplete)
		{
			string action = string.Format("score_list/{0}", _socialPlatform.StringValue());

			StringBuilder userIdBuilder = new StringBuilder();
			for (int i = 0; i < _userIds.Count; i++)
			{
				if (userIdBuilder.Length > 0)
					userIdBuilder.Append("&");
				// For ids ["1", "2"] the builder holds "ids=1&ids=2"; each id is escaped here
				// because the string is passed on as-is.
				userIdBuilder.Append("ids").Append("=").Append(WWW.EscapeURL(_userIds[i]));
			}

			// The empty key tells HttpRequest to append the value raw instead of escaping it as
			// one key=value pair.
			ServerRequestManager.Instance.DoRequest(
				action, "GET", new Dictionary<string, string> {{string.Empty, userIdBuilder.ToString()}}, result =>
					{
						try
						{
							JSONNode json = JSON.Parse(result);
							int errorCode = GetErrorCode(json);
							if (errorCode == 0)
							{
								List<PlayerInfo> playerInfos = new List<PlayerInfo>();
								// A reply with no "response" array reads as an empty array, so it
								// still succeeds, with an empty list.
								JSONArray scoreList = json["response"].AsArray;
								for (int i = 0; i < scoreList.Count; i++)
								{
									// The list is capped at ProgressArcMaxFriendsCount entries;
									// with a cap of 0 the success callback gets an empty list.
									if (playerInfos.Count >= Settings.Instance.ProgressArcMaxFriendsCount)
										break;
									// A missing "id" reads as "" and a missing or non-integer
									// "score" as 0.
									playerInfos.Add(new PlayerInfo(scoreList[i]["id"].Value, scoreList[i]["score"].AsInt, false, 100));
								}

								if (_onSuccess != null)
									_onSuccess(playerInfos);

								if(onComplete != null)
									onComplete();
							}
							else
							{
								if (_onFailure != null)
									_onFailure();

								if(onComplete != null)
									onComplete();
							}
						}
						catch (Exception)
						{
							if (_onFailure != null)
								_onFailure();

							if(onComplete != null)
								onComplete();
						}
					}, () =>
					{
						if (_onFailure != null)
							_onFailure();

						if(onComplete != null)
							onComplete();
					});
		}

		/// <summary>
		/// Only the failure callback runs; onComplete is not called, because the manager removes
		/// cancelled requests itself.
		/// </summary>
		public override void CancelRequest()
		{
			if (_onFailure != null)
				_onFailure();
		}
	}
}
