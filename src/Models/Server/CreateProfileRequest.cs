/*
 * Asks the server to create a new profile and saves the returned session code in Prefs.
 * SendRequest POSTs to 'create' with the Unity platform name, for example 'Android', and sends no
 * session code. The reply's 'response' string is the new code.
 */
using System;
using MainApplication.Models.Singletons;
using SimpleJSON;
using UnityEngine;

namespace MainApplication.Models.Server
{
    public class CreateProfileRequest : BaseRequest
    {
        private Action<string> _onSuccess;
        private Action _onFailure;

        public CreateProfileRequest(Action<string> onSuccess, Action onFailure)
        {
            _onSuccess = onSuccess;
            _onFailure = onFailure;
        }


        public override void SendRequest(Action onComplete)
        {
            UnitySingleton<ServerRequestManager>.Instance.DoRequest("create", "POST", new System.Collections.Generic.Dictionary<string, string>()
            {
                {"platform", Application.platform.ToString()}
            }, delegate(string result)
            {
                // Exceptions from parsing or from the callbacks inside this try are sent to
                // _onFailure and then onComplete.
                try
                {
                    var json = JSON.Parse(result);
                    var sessionCode = json["response"].Value;

                    // The error field is not read here, so an empty or absent 'response' alone
                    // marks failure.
                    if (string.IsNullOrEmpty(sessionCode))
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

                    // Saved before _onSuccess, so Prefs.IsAuthorized is already true inside the
                    // callback. DataRequest and LinkRequest later send this value as scode.
                    Singleton<Prefs>.Instance.SessionCode = sessionCode;

                    if (_onSuccess != null)
                    {
                        _onSuccess(sessionCode);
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
        /// Reports failure only and does not call onComplete.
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
