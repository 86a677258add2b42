/*
 * Abstract base for the server requests: subclasses implement sending and cancelling, may override
 * the two flags, and read error codes through GetErrorCode.
 */
using System;
using SimpleJSON;
using UnityEngine;

namespace MainApplication.Models.Server
{
    public abstract class BaseRequest
    {
        protected static readonly int UserNotLinkedErrorCode = 7; 
        public abstract void SendRequest(Action onComplete);
        public abstract void CancelRequest();

        public virtual bool IsSessionRequest() { return true; }
        public virtual bool SingleInstance() { return true; }
        
        /// <summary>
        /// Returns 0 when reading error.code throws, and callers treat 0 as no error.
        /// </summary>
        public int GetErrorCode(JSONNode json)
        {
            try
            {
                return json["error"]["code"].AsInt;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
