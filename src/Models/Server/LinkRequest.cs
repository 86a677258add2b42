/*
 * Links a social-platform account to the current session. SendRequest POSTs to 'link/' plus the
 * platform's StringValue() with the session code and the token. It stores nothing and reads the
 * outcome only from the reply's error code. Each path calls _onSuccess or _onFailure and then
 * onComplete.
 */
using System;
using MainApplication.Models.Singletons;
using MainApplication.Models.Social;
using SimpleJSON;
using UnityEngine;

namespace MainApplication.Models.Server
{
    public class LinkRequest : BaseRequest
    {
        private SocialPlatform _socialPlatform;
        private string _token;
        private Action _onSuccess;
        private Action _onFailure;

        public LinkRequest(SocialPlatform socialPlatform, string token, Action onSuccess, Action onFailure)
        {
            _socialPlatform = socialPlatform;
            _token = token;
            _onSuccess = onSuccess;
            _onFailure = onFailure;
        }

        public override void SendRequest(Action onComplete)
        {
            var action = string.Format("link/{0}", _socialPlatform.StringValue());

            // scode is read from Prefs when the request is sent, so AuthRequest or
            // CreateProfileRequest must already have stored a session code for a real one to go
            // out.
            UnitySingleton<ServerRequestManager>.Instance.DoRequest(action, "POST", new System.Collections.Generic.Dictionary<string, string>()
            {
                {"scode", Singleton<Prefs>.Instance.SessionCode},
                {"token", _token}
            }, delegate(string result)
            {
                // Exceptions from parsing or from the callbacks inside this try end in _onFailure
                // followed by onComplete.
                try
                {
                    var json = JSON.Parse(result);
                    var errorCode = GetErrorCode(json);

                    // Success means error code 0, which GetErrorCode also returns when the error
                    // cannot be read. Code 7 and every other code fall through to failure.
                    if (errorCode == 0)
                    {
                        if (_onSuccess != null)
                        {
                            _onSuccess();
                        }

                        if (onComplete != null)
                        {
                            onComplete();
                        }

                        return;
                    }

                    if (_onFailure != null)
                    {
                        _onFailure();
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
        /// Reports failure without calling onComplete.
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
