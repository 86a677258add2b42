/*
 * Fetches the saved game state for the current session. SendRequest GETs 'data' with
 * Prefs.SessionCode as scode, read at send time, so if no session was ever stored it sends the
 * key-text default. A reply without an error becomes a GameState built from the 'response' string.
 */
using System;
using MainApplication.Models.Data;
using MainApplication.Models.Singletons;
using SimpleJSON;
using UnityEngine;

namespace MainApplication.Models.Server
{
    public class DataRequest : BaseRequest
    {
        private Action<GameState> _onSuccess;
        private Action _onFailure;

        public DataRequest(Action<GameState> onSuccess, Action onFailure)
        {
            _onSuccess = onSuccess;
            _onFailure = onFailure;
        }


        public override void SendRequest(Action onComplete)
        {
            UnitySingleton<ServerRequestManager>.Instance.DoRequest("data", "GET", new System.Collections.Generic.Dictionary<string, string>()
            {
                {"scode", Singleton<Prefs>.Instance.SessionCode}
            }, delegate(string result)
            {
                try
                {
                    var json = JSON.Parse(result);
                    var errorCode = GetErrorCode(json);

                    // Any non-zero error code counts as failure, 7 included. GetErrorCode also
                    // returns 0 when the error lookup throws.
                    if (errorCode != 0)
                    {
                        if (_onFailure != null)
                        {
                            _onFailure();
                        }

                        if (onComplete != null)
                        {
                            onComplete();
                        }

                        return;
                    }

                    if (_onSuccess != null)
                    {
                        // If building the GameState throws, the catch below reports failure
                        // instead.
                        _onSuccess(new GameState(json["response"].Value));
                    }

                    if (onComplete != null)
                    {
                        onComplete();
                    }
                }
                catch (Exception)
                {
                    if (_onFailure != null)
                    {
                        _onFailure();
                    }

                    if (onComplete != null)
                    {
                        onComplete();
                    }
                }

            }, delegate()
            {
                // Second delegate handed to DoRequest, which keeps the same order of _onFailure
                // then onComplete.
                if (_onFailure != null)
                {
                    _onFailure();
                }

                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }

        /// <summary>
        /// Calls _onFailure only, and onComplete is not invoked.
        /// </summary>
        public override void CancelRequest()
        {
            if (_onFailure != null)
            {
                _onFailure();
            }
        }
    }
}
