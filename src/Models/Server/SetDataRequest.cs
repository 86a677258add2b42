/*
 * Uploads the serialized game state with the session code through a POST to "data". A network
 * failure, a non-zero error code or an exception while parsing calls _onFailure; otherwise
 * _onSuccess runs. onComplete follows in each case so the request queue advances.
 */
using System;
using System.Collections.Generic;
using MainApplication.Models.Data;
using MainApplication.Models.Social;
using SimpleJSON;

namespace MainApplication.Models.Server
{
	public class SetDataRequest : BaseRequest
	{
		private Action _onSuccess;
		private Action _onFailure;
		private GameState _gameState;

		public SetDataRequest(GameState gameState, Action onSuccess, Action onFailure)
		{
			_gameState = gameState;
			_onSuccess = onSuccess;
			_onFailure = onFailure;
		}

		public override void SendRequest(Action onComplete)
		{
			ServerRequestManager.Instance.DoRequest(
				"data", "POST", new Dictionary<string, string>
				{
					{"scode", Prefs.Instance.SessionCode},
					{"data", _gameState.GetParametersString()}
				}, result =>
					{
						try
						{
							JSONNode json = JSON.Parse(result);
							int errorCode = GetErrorCode(json);
							// Any non-zero code counts as failure. The early return keeps
							// onComplete from being called twice.
							if (errorCode != 0)
							{
								if (_onFailure != null)
									_onFailure();

								if (onComplete != null)
									onComplete();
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

		/// <summary>
		/// Reports failure without calling onComplete; the manager drops cancelled requests from
		/// its queue on its own.
		/// </summary>
		public override void CancelRequest()
		{
			if (_onFailure != null)
				_onFailure();
		}
	}
}
