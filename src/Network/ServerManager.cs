/*
 * Service that fronts two servers: an HTTP server for JSON requests and a realtime server for
 * matchmaking and in-match messages, both built in the constructor. HTTP replies are accepted only
 * when their msg field is ok. Other replies and transport errors become HttpExceptionEvent notices
 * on the EventManager before the failure callback runs. Realtime messages are decoded by op code
 * into event types and propagated, and disconnects and opponent leaves also become events. Send
 * failures show a connection message, optionally after a number of resends.
 */
using KitchenParadise;
using KitchenParadise.Foundation.Base.Logging;
using KitchenParadise.Foundation.Base.Server;
using KitchenParadise.Foundation.Unity.Network.SendData;
using KitchenParadise.Game;
using KitchenParadise.Game.PvP;
using Network;
using NiceJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
    public class ServerManager : Service
    {
        RealtimeServer realtimeServer;
        HttpServer httpServer;

        public ServerManager()
        {
            httpServer = new HttpMainServer();
            realtimeServer = new RealtimeNakama();
        }

        public void Init()
        {
            // Realtime initialisation runs before HTTP. SetRealTimeAddress must still be called
            // before any realtime login.
            InitRealTimeServer();
            InitHttpServer();
        }

        private void InitRealTimeServer()
        {
            realtimeServer.Init();
        }

        public void InitHttpServer()
        {
            httpServer.Init();
        }

        public void SetAccessToken(string accessToken)
        {
            httpServer.SetAccessToken(accessToken);
        }

        public void SetRealTimeAddress(string address, int port)
        {
            realtimeServer.SetRealTimeAddress(address, port);
        }

        ////////////////////////////////////////////////////////////////////////////////
        #region // Real Time Server

        public void StartRealTimeMatchMaking(int[] selectedPremiumIngredients, int[] selectedPowerUps, Action<string> matchMakingSucceeded, Action matchMakingFailed)
        {
            // Matchmaking has two stages. An HTTP request sends the chosen ingredients and
            // power-ups and returns the steps, which MatchMakingHelper then runs against the
            // realtime server. An HTTP failure calls matchMakingFailed directly.
            NetworkHttpObject httpObject = new NetworkHttpObject();
            httpObject.SendMatchMakingParametersRequest(selectedPremiumIngredients, selectedPowerUps,
                eventData =>
                {
                    StartMatchMakingProcess(eventData.steps, matchMakingSucceeded, matchMakingFailed);
                }, matchMakingFailed);
        }

        void StartMatchMakingProcess(List<MatchMakingParamtersData> matchMakingSteps, Action<string> matchMakingSucceeded, Action matchMakingFailed)
        {
            new MatchMakingHelper(realtimeServer, matchMakingSteps, matchMakingSucceeded, matchMakingFailed).Start();
        }

        public void SendRealTimeData(RealTimeEvent data, Action<bool> callback, Action<string> errback)
        {
            // The sender's player ID is stamped on every outgoing event, overwriting any value the
            // caller set.
            data.playerId = ServiceLocator.Find<PvpProfileManager>().GetUserProfileData().UserId;
            Debug.LogFormat("Sending real time message {0} with code {1}", data.GetJsonString(), data.GetCode());
            // This overload makes a single attempt: a failure shows the connection message and
            // then reaches errback.
            realtimeServer.SendData(data, callback,
                realtimeError =>
                {
                    OnRealTimeErrorCallback(realtimeError);
                    errback(realtimeError);
                });
        }

        /// <summary>
        /// retryCount is the number of extra attempts, so 2 allows up to three sends. callback
        /// fires for whichever send succeeds.
        /// </summary>
        public void SendRealTimeData(RealTimeEvent data, Action<bool> callback, Action<string> errback, int retryCount)
        {
            data.playerId = ServiceLocator.Find<PvpProfileManager>().GetUserProfileData().UserId;
            Debug.LogFormat("Sending real time message {0} with code {1}", data.GetJsonString(), data.GetCode());
            realtimeServer.SendData(data, callback,
                realtimeError =>
                {
                    RetryOnError(realtimeError, data, callback, errback, retryCount);
                });
        }

        void RetryOnError(string error, RealTimeEvent data, Action<bool> callback, Action<string> errback, int retryCount)
        {
            if(retryCount > 0)
            {
                // Resends use the retrying overload, so the connection message is shown only after
                // the last failure.
                SendRealTimeData(data, callback, errback, retryCount - 1);
            }
            else
            {
                OnRealTimeErrorCallback(error);
                errback(error);
            }
        }

        #endregion
        ////////////////////////////////////////////////////////////////////////////////
        #region // HTTP SERVER

        public void SendHttpRequest(HTTPRequest request, Action<JsonNode> onSuccess, Action onFailure)
        {
            // With no network the request is not sent: onFailure runs first, then a fixed message
            // is logged in-game.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                httpServer.SendRequest(request,
                    response =>
                    {
                        TryParseMessage(response, onSuccess, onFailure);
                    }, err =>
                    {
                        CheckError(err, onFailure);
                    });
            }
            else
            {
                onFailure();
                ServiceLocator.Find<InGameMessageLogger>().Log("لطفا اینترنت دستگاه را وصل کنید");
            }
        }

        void TryParseMessage(string response, Action<JsonNode> onSuccess, Action onFailure)
        {
            // Success needs a msg field equal to ok in any letter case. Its data node goes to
            // onSuccess, and the method returns before reaching onFailure.
            JsonNode jdata = JsonNode.ParseJsonString(response);
            if (jdata.ContainsKey("msg"))
            {
                string message = jdata["msg"].ToString();
                if (message.ToLower() == "ok")
                {
                    onSuccess(jdata["data"]);
                    return;
                }
                else
                {
                    // Any other msg is propagated as HttpExceptionEvent with the data node as JSON
                    // text, then onFailure runs. A reply without msg only runs onFailure.
                    ServiceLocator.Find<EventManager>().Propagate(new HttpExceptionEvent(message, TryGetValue(jdata, "data", string.Empty)), this);
                }
            }

            onFailure();
        }

        void CheckError(string err, Action onFailure)
        {
            try
            {
                // Every transport error is reported to analytics first.
                AnalyticsManager.SendPvpEventAdjust(AnalyticsEventType.ServerError, err);
                // The time_out case shows its own message and returns, but the finally block still
                // calls onFailure.
                if (err == "time_out")
                {
                    ServiceLocator.Find<InGameMessageLogger>().Log("لطفا VPN دستگاه را قطع کنید");
                    return;
                }
                // Other errors are read as JSON with a msg field. Anything thrown while parsing or
                // reading it is caught, and the raw error text is propagated instead.
                JsonNode jdata = JsonNode.ParseJsonString(err);               
                string message = jdata["msg"].ToString();               
                ServiceLocator.Find<EventManager>().Propagate(new HttpExceptionEvent(message, TryGetValue(jdata, "data", string.Empty)), this);
            }
            catch (Exception)
            {
                ServiceLocator.Find<EventManager>().Propagate(new HttpExceptionEvent(err, string.Empty), this);
            }
            finally
            {
                // onFailure runs once on each path, including the early return and the catch.
                onFailure();
            }
        }

        #endregion
        ////////////////////////////////////////////////////////////////////////////////
        #region // CallBacks

        void OnRealTimeErrorCallback(string error)
        {            
            // The error text is unused; the same fixed message is shown for any realtime failure.
            ServiceLocator.Find<InGameMessageLogger>().Log("لطفا اینترنت دستگاه را وصل کنید");
        }

        public void OnRealTimeMessageRecieved(int code, string data)
        {
            RealTimeEvent eventData = null;

            // Op codes are compared with each event type's Code(), and the JSON is read with
            // JsonUtility into the matching class.
            if (code == RealTimeMatchMadeEvent.Code())
            {
                eventData = JsonUtility.FromJson<RealTimeMatchMadeEvent>(data);
            }
            else if(code == RealTimeReadyEvent.Code()){
                eventData = JsonUtility.FromJson<RealTimeReadyEvent>(data);
                // A ready event also marks the opponent as ready on the current match data before
                // it is propagated.
                ServiceLocator.Find<PvpProfileManager>().GetPvpMatchData().isOpponentReady = true;
            }
            else if (code == RealTimeDeliverEvent.Code())
            {
                eventData = JsonUtility.FromJson<RealTimeDeliverEvent>(data);
            }
            else if(code == RealTimeMatchCommitedEvent.Code())
            {
                eventData = JsonUtility.FromJson<RealTimeMatchCommitedEvent>(data);
            }

            ServiceLocator.Find<EventManager>().Propagate(eventData, null);
        }

        void OnRealTimeDisconnect()
        {
            RealTimeDisconnectedEvent eventData = new RealTimeDisconnectedEvent();

            ServiceLocator.Find<EventManager>().Propagate(eventData, null);
        }

        void OnOpponentLeaveOrJoin(bool isJoin)
        {
            // Joins are ignored; only a leave becomes a RealTimeOpponentLeftEvent.
            if(!isJoin)
            {
                ServiceLocator.Find<EventManager>().Propagate(new RealTimeOpponentLeftEvent(), this);
            }
        }

        #endregion
        ////////////////////////////////////////////////////////////////////////////////
        #region // UTILITY

        public void LeaveMatchAndPool()
        {
            realtimeServer.LeaveMatchAndPool();
        }

        public void ResetRealTimeServer()
        {
            realtimeServer.ResetAll();
        }

        public void RealTimeServerLoginAndConnect(Action onConnectSucceeded, Action onConnectFailed)
        {
            // This calls ResetAll first and builds a new client. The handlers passed are this
            // service's own, so messages, disconnects and presence changes are routed here.
            realtimeServer.LoginAndConnect(onConnectSucceeded, onConnectFailed, OnRealTimeMessageRecieved, OnRealTimeDisconnect, OnOpponentLeaveOrJoin);
        }

        public void TryRealTimeServerLoginAndConnect(Action onConnectSucceeded, Action onConnectFailed)
        {
            // An existing client is reused and success is reported at once; only without one does
            // a full login run.
            realtimeServer.TryLoginAndConnect(onConnectSucceeded, onConnectFailed, OnRealTimeMessageRecieved, OnRealTimeDisconnect, OnOpponentLeaveOrJoin);
        }

        static string TryGetValue(JsonNode node, string key, string defaultValue)
        {
            // Returns the value's JSON text when the key exists and is not null, otherwise the
            // default.
            return (node.ContainsKey(key) && node[key] != null)
                    ? node[key].ToJsonString()
                    : defaultValue;
        }

        public RealtimeServer RealtimeServer()
        {
            return realtimeServer;
        }

        public bool IsMatchMakingCancelable()
        {
            // True until a match has been joined.
            return realtimeServer.IsMatchMakingCancelable();
        }

        public void CancelMatchMaking()
        {
            realtimeServer.CancelMatchMaking();
        }

        #endregion
    }
}
