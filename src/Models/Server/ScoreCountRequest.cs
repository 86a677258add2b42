/*
 * Requests the '<language>/score_count' action with a min_score value and passes the integer
 * 'response' to the caller. No session code is sent. Each outcome calls its callback and then
 * onComplete, and exceptions inside the try are turned into failure.
 */
using System;
using MainApplication.Models.Singletons;
using SimpleJSON;
using UnityEngine;

namespace MainApplication.Models.Server
{
    public class ScoreCountRequest : BaseRequest
    {
        private int _minScore;
        private Action<int> _onSuccess;
        private Action _onFailure;

        public ScoreCountRequest(int minScore, Action<int> onSuccess, Action onFailure)
        {
            _minScore = minScore;
            _onSuccess = onSuccess;
            _onFailure = onFailure;
        }

        public override void SendRequest(Action onComplete)
        {
            // The path starts with the Language name, for example 'Ru/score_count'. Reading
            // CurrentLanguage also refreshes Prefs' cached language and, on first use, saves the
            // fallback language.
            var action = string.Format("{0}/score_count", Singleton<Prefs>.Instance.CurrentLanguage);

            UnitySingleton<ServerRequestManager>.Instance.DoRequest(action, "GET", new System.Collections.Generic.Dictionary<string, string>()
            {
                {"min_score", _minScore.ToString()}
            }, delegate(string result)
            {
                try
                {
                    var json = JSON.Parse(result);
                    var scoreCount = json["response"].AsInt;

                    // Only a negative count fails, while 0 goes to _onSuccess as a valid count.
                    if (scoreCount < 0)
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
                        _onSuccess(scoreCount);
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
        /// Failure only, without onComplete.
        /// </summary>
        public override void CancelRequest()
        {
            if (_onFailure != null)
            {
                _onFailure();
            }
        }

        /// <summary>
        /// The base returns true here and in SingleInstance, and ScoreCountRequest is the only
        /// request in these classes that overrides either one, setting both to false.
        /// </summary>
        public override bool IsSessionRequest()
        {
            return false;
        }

        public override bool SingleInstance()
        {
            return false;
        }
    }
}
