/*
 * Trades a social-platform token for a server session code and saves that code in Prefs.
 * SendRequest sends a GET to 'oauth/' plus the platform's StringValue() with the token. It then
 * sorts the reply into three outcomes: not linked, failure, or success with a code. Each branch
 * calls the matching caller callback and then onComplete.
 */
using System;
using MainApplication.Models.Singletons;
using MainApplication.Models.Social;
using SimpleJSON;
using CommonUtil = MainApplication.Utils.CommonUtil;

namespace MainApplication.Models.Server
{
    public class AuthRequest : BaseRequest
    {
        private SocialPlatform _socialPlatform;
        private string _token;
        private Action<string> _onSuccess;
        private Action _onFailure;

        public AuthRequest(SocialPlatform socialPlatform, string token, Action<string> onSuccess, Action onFailure)
        {
            _socialPlatform = socialPlatform;
            _token = token;
            _onSuccess = onSuccess;
            _onFailure = onFailure;
        }


        public override void SendRequest(Action onComplete)
        {
            var action = string.Format("oauth/{0}", _socialPlatform.StringValue());

            UnitySingleton<ServerRequestManager>.Instance.DoRequest(action, "GET", new System.Collections.Generic.Dictionary<string, string>()
            {
                {"token", _token}
            }, delegate(string result)
            {
                // The try also wraps the callbacks, so an exception from parsing, _onSuccess or
                // onComplete ends in _onFailure followed by onComplete.
                try
                {
                    var json = JSON.Parse(result);
                    var errorCode = GetErrorCode(json);

                    // Error code 7 (UserNotLinkedErrorCode) is reported as success with a null
                    // code, and nothing is saved. Other non-zero codes are not checked here, so
                    // those replies are judged only by whether 'response' is empty.
                    if (errorCode == UserNotLinkedErrorCode)
                    {
                        if (_onSuccess != null)
                        {
                            _onSuccess(null);
                        }

                        if (onComplete != null)
                        {
                            onComplete();
                        }

                        return;
                    }

                    var sessionCode = json["response"].Value;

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

                    // Saving before _onSuccess makes Prefs.IsAuthorized true by the time the
                    // callback runs.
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
        /// Reports failure only, and onComplete is not called here.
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
