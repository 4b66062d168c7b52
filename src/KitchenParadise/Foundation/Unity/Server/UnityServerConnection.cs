/*
 * Sends HTTP GET and POST requests through Unity's WWW with a time limit, and reports the result
 * through callbacks. Request builds a TimeoutableWWW from the HTTPRequest and copies the current
 * limit onto it. It then starts the Connecting coroutine on the UnityClock service, which it finds
 * through ServiceLocator. The coroutine waits on the download until it finishes or the limit
 * passes. It then calls exactly one of the two callbacks and disposes the download. The
 * constructor hands the instance to the ConfigurationManager, and SetTimeOut sets the limit in
 * seconds of frame time.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using KitchenParadise.Foundation.Base.Server;
using KitchenParadise.Foundation.Base.Configuration;
using UnityEngine;


namespace KitchenParadise.Foundation.Unity.Server {
    public class UnityServerConnection : ServerConnection, Service {

        /// <summary>
        /// Stays 0 until SetTimeOut is called. With a limit of 0, the second frame of waiting
        /// already counts as a timeout.
        /// </summary>
        private float timeOut;
        
        public UnityServerConnection() {
            ServiceLocator.Find<ConfigurationManager>().Configure(this);
        }

        public void SetTimeOut(float timeOut) {
            this.timeOut = timeOut;
        }

        public void Request(HTTPRequest request, Action<string> onSuccess, Action<string> onFailure)
        {
            Debug.Log("requesting " + request.url);
            TimeoutableWWW www = CreateWWWFrom(request);
            // The limit is copied onto each download when it is created, so a later SetTimeOut
            // does not affect requests already running.
            www.SetTimeOut(timeOut);
            UnityClock unityClock = ServiceLocator.Find<UnityClock>();
            // Code in a coroutine runs only up to its first yield when it starts, so the callbacks
            // always fire in a later frame, after Request has returned.
            unityClock.StartCoroutine(Connecting(www, onSuccess, onFailure));
        }

        private TimeoutableWWW CreateWWWFrom(HTTPRequest request) {
            switch (request.requestType)
            {
                case HTTPRequestType.POST:
                    // POST sends the body as UTF-8 bytes and ignores the parameters. GET sends no
                    // body and appends the parameters to the URL.
                    byte[] body = Encoding.UTF8.GetBytes(request.body);
                    return new TimeoutableWWW(request.url, body, request.headers);
                case HTTPRequestType.GET:
                    string parameterURL = FormatedParameters(request.parameters);
                    return new TimeoutableWWW(request.url+parameterURL, null, request.headers);
                default: 
                    return null;
            }
        }
        
        private string FormatedParameters(Dictionary<string, string> parameters) {
            // An empty dictionary adds nothing, so the URL is used exactly as given.
            if (parameters.Count==0){
                return string.Empty;
            }
            
            StringBuilder parmStr = new StringBuilder("?");
            foreach (var parameter in parameters) {
                parmStr.Append(Uri.EscapeDataString(parameter.Key));
                parmStr.Append("=");
                parmStr.Append(Uri.EscapeDataString(parameter.Value));
                parmStr.Append("&");
            }

            // Drops the trailing "&". For example, {a:1, b:"2 & 3"} gives "?a=1&b=2%20%26%203".
            parmStr.Length--;
            return parmStr.ToString();
        }

        private IEnumerator Connecting(TimeoutableWWW request, Action<string> successCallback, Action<string> failCallback) {
            // TimeoutableWWW.keepWaiting decides when this resumes: when the download completes or
            // when the limit passes.
            yield return request;
            // logging
            if (request.isDone){
                Debug.LogFormat("Response url: {0} | Message {1} ", request.url, request.text);
            }

            // The timeout is checked first, so a timed-out request reports "time_out" whatever
            // error or text it has.
            if (request.IsTimeOuted) {
                Debug.LogErrorFormat("Error: {0}", "Time Out");
                failCallback("time_out");
            } else if (!string.IsNullOrEmpty(request.error)) {
                Debug.LogErrorFormat("Error: {0}", request.error);
                // On an error, the failure callback receives the response text, and the error
                // string goes only to the log.
                failCallback(request.text);
            } else {
                successCallback(request.text);
            }
            // Also stops a timed-out download.
            request.Dispose();
        }

    }

    /// <summary>
    /// IsTimeOuted tells the waiting coroutine whether the wait ended because of the time limit.
    /// </summary>
    public class TimeoutableWWW : WWW {

        public bool IsTimeOuted { get; private set; }

        private float timeOut;
        private float elapsedTime;
        
        public TimeoutableWWW(string url, byte[] postData, Dictionary<string, string> headers) : base(url, postData, headers) {
            elapsedTime = 0.0f;
            IsTimeOuted = false;
        }

        public void SetTimeOut(float timeOut) {
            this.timeOut = timeOut;
        }

        /// <summary>
        /// Checked once per frame while a coroutine yields on this object, and each check under the
        /// limit adds that frame's deltaTime. For example, with a limit of 5 and frames of 0.5
        /// seconds, the eleventh check sees exactly 5.0, which is not greater than 5, so it keeps
        /// waiting. The twelfth check sees 5.5 and ends the wait.
        /// </summary>
        public override bool keepWaiting {
            get {
                if (elapsedTime > timeOut) {
                    IsTimeOuted = true;
                    return false;
                }
                elapsedTime = elapsedTime + Time.deltaTime; 
                return base.keepWaiting;
            }
        }
    }

}
