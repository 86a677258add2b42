/*
 * Posts the player's current level as a score under a language-specific action, with the session
 * code. A network failure, a non-zero error code or a parse exception calls _onFailure; otherwise
 * _onSuccess runs. onComplete follows in each case.
 */
using System;
using System.Collections.Generic;
using MainApplication.Models.Data;
using MainApplication.Models.Social;
using SimpleJSON;

namespace MainApplication.Models.Server
{
	public class SetScoreRequest : BaseRequest
	{
		private Action _onSuccess;
		private Action _onFailure;

		public SetScoreRequest(Action onSuccess, Action onFailure)
		{
			_onSuccess = onSuccess;
			_onFailure = onFailure;
		}

		public override void SendRequest(Action onComplete)
		{
			// For CurrentLanguage "en" the action is "en/score", giving a separate score table per
			// language.
			string action = string.Format("{0}/score", Prefs.Instance.CurrentLanguage);
			// The score sent is the current level number, read when the request is sent, not when
			// it is created.
			int score = Prefs.Instance.CurrentLevel;

			ServerRequestManager.Instance.DoRequest(
				action, "POST", new Dictionary<string, string>
				{
					{"scode", Prefs.Instance.SessionCode},
					{"score", score.ToString()}
				}, result =>
					{
						try
						{
							JSONNode json = JSON.Parse(result);
							int errorCode = GetErrorCode(json);
							if (errorCode != 0)
							{
								if (_onFailure != null)
									_onFailure();

								if (onComplete != null)
									onComplete();
								// Returning here keeps onComplete from running twice.
								return;
							}

							if (_onSuccess != null)
								_onSuccess();

							if (onComplete != null)
								onComplete();
						}
						catch (Exception)
						{
							if (_onFailure != null)
								_onFailure();

							if(onComplete != null)
								onComplete();
						}
					},
				() =>
				{
					if (_onFailure != null)
						_onFailure();

					if(onComplete != null)
						onComplete();
				});
		}

		public override void CancelRequest()
		{
			if (_onFailure != null)
				_onFailure();
		}
	}
}
