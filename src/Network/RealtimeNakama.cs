/*
 * Realtime multiplayer client for a Nakama server. It logs in with a generated custom ID, opens
 * the socket, sets the user's full name, joins the matchmaker pool, joins the matched game and
 * exchanges opcode-tagged JSON messages. _client, _matchmakeTicket and _match hold the state, and
 * null in each means no client, no pool ticket and no joined match. SetRealTimeAddress must run
 * before LoginAndConnect, because host and port are read when the client is built. Most results
 * reach callers through UnityMainThreadDispatcher rather than inside the client's own callbacks.
 */
using KitchenParadise.Foundation.Unity;
using KitchenParadise.Game.PvP;
using Nakama;
using System;
using System.Text;
using UnityEngine;

namespace Network
{
    public class RealtimeNakama : RealtimeServer
    {
        private uint ServerPort;  // The port for nakama server.
        private const string ServerKey = "YOUR_SERVER_KEY";  // The server encryption key.
        private const bool ServerSsl = false;
        private string ServerHost = string.Empty;  // The host for nakama server.

        private INClient _client;  // could be a IRealtimeClient or a IClient
        /// <summary>
        /// Ticket from the last successful pool add. It is cleared when the matchmaker finds a
        /// match or when a removal is confirmed.
        /// </summary>
        private INMatchmakeTicket _matchmakeTicket;
        /// <summary>
        /// The joined match. Its Id addresses all outgoing data, and while it is null matchmaking
        /// counts as cancelable.
        /// </summary>
        private INMatch _match;

        public void Init()
        {
        }

        public void SetRealTimeAddress(string address, int port)
        {
            ServerHost = address;
            // The port is cast to uint and read only when LoginAndConnect builds the next client,
            // so an existing client keeps its old address.
            ServerPort = (uint)port;
        }

        ////////////////////////////////////////////////////////////////////////////////
        #region // Data

        public void SendData(RealTimeEvent data, Action<bool> callback, Action<string> errback)
        {
            // Without a client the error goes to errback straight away as "Disconnected", not
            // through the dispatcher.
            if (_client != null)
            {
                // The event's code becomes the Nakama op code, and its JSON text is sent as UTF-8
                // bytes to the current match.
                var message = NMatchDataSendMessage.Default(_match.Id, data.GetCode(), Encoding.UTF8.GetBytes(data.GetJsonString()));
                _client.Send(message,
                    boolVal =>
                    {
                        Debug.Log("RT _ Sent " + data.GetCode() + "_" + data.GetJsonString());
                        // The send result reaches callback through the dispatcher, while the log
                        // line runs inside the client's callback.
                        ServiceLocator.Find<UnityMainThreadDispatcher>().Enqueue(() =>
                        {
                            callback(boolVal);
                        });
                    }, // send successful callback
                    error =>
                    {
                        ServiceLocator.Find<UnityMainThreadDispatcher>().Enqueue(() =>
                        {
                            errback(error.Message);
                        });


                        Debug.LogErrorFormat("Send error: code '{1}' with '{0}'.", error.Message,
                        error.Code);
                    } //error callback
                   );
            }
            else
            {
                errback("Disconnected");
            }
        }

        #endregion 
        ////////////////////////////////////////////////////////////////////////////////

        private void LeaveMatch()
        {
            // This needs both a joined match and a client. _match is cleared only once the server
            // confirms the leave; an error only writes a log line.
            if (_match != null)
            {
                if (_client != null)
                {
                    string matchId = _match.Id;
                    var message = NMatchLeaveMessage.Default(matchId);
                    _client.Send(message, complete =>
                    {
                        Debug.Log("Successfully left match.");
                        _match = null;
                    },
                                      err => Debug.LogErrorFormat("Error: code '{0}' with '{1}'.", err.Code, err.Message));
                }
            }
        }

        private void LeaveMatchMakePool()
        {
            // The ticket is cleared only on a confirmed removal. On error it stays set and only a
            // log line is written.
            if (_matchmakeTicket != null && _client != null)
            {
                var message = NMatchmakeRemoveMessage.Default(_matchmakeTicket);
                _client.Send(message, complete =>
                {
                    _matchmakeTicket = null;
                    Debug.Log("Matchmaking stopped.");
                },
                err => Debug.LogErrorFormat("Error: code '{0}' with '{1}'.", err.Code, err.Message));
            }
        }

        public void LeaveMatchAndPool()
        {
            // The match is left before the pool. Both messages are sent independently and neither
            // waits for the other's reply.
            LeaveMatch();
            LeaveMatchMakePool();
        }
        
        public  void ResetAll()
        {
            if (_client != null)
            {
                // Leave messages are sent before Disconnect, and the client is then dropped so
                // TryLoginAndConnect will build a new one.
                LeaveMatchAndPool();
                _client.Disconnect();
                _client = null;
            }
        }

        public void LoginAndConnect(Action onConnectSucceeded, Action onConnectFailed, Action<int, string> onMessageRecieved, Action onDisconnect, Action<bool> OnOpponentLeaveOrJoin)
        {
            // Any previous client is left, disconnected and dropped first, so each call starts
            // from a freshly built client.
            ResetAll();
            // The local copy lets the disconnect handler below tell whether an event belongs to
            // this client or to one built later.
            var client = _client = new NClient.Builder(ServerKey).Host(ServerHost).Port(ServerPort).SSL(ServerSsl).Build();
            // Clearing _client here makes the next TryLoginAndConnect build a new client. A client
            // that a later LoginAndConnect replaced is neither cleared nor reported.
            _client.OnDisconnect = evt =>
            {
                ServiceLocator.Find<UnityMainThreadDispatcher>().Enqueue(() =>
                {
                    if (_client == null || _client == client)
                    {
                        Debug.Log("Disconnected from the server.");
                        _client = null;
                        onDisconnect();
                    }
                });
            };

            _client.OnMatchPresence = presences =>
            {
                // Each joining and each leaving presence is queued as its own callback, so two
                // joins in one update call OnOpponentLeaveOrJoin(true) twice.
                foreach (var presence in presences.Join)
                {
                    ServiceLocator.Find<UnityMainThreadDispatcher>().Enqueue(() =>
                    {
                        OnOpponentLeaveOrJoin(true);
                        Debug.LogFormat("Presence update: User handle '{0}' joined the match.", presence.Handle);
                    });
                }

                foreach (var presence in presences.Leave)
                {
                    ServiceLocator.Find<UnityMainThreadDispatcher>().Enqueue(() =>
                    {
                        OnOpponentLeaveOrJoin(false);
                        Debug.LogFormat("Presence update: User handle '{0}' left the match.", presence.Handle);
                    });
                }
            };

            _client.OnMatchData = matchData =>
            {
                ServiceLocator.Find<UnityMainThreadDispatcher>().Enqueue(() =>
                {
                    Debug.Log("RT _ Received Code is " + matchData.OpCode);
                    // Payloads are decoded as UTF-8 text and passed on with the op code cast to
                    // int.
                    string data = Encoding.UTF8.GetString(matchData.Data);
                    Debug.Log("RT _ Received " + matchData.OpCode + "_" + data);
                    onMessageRecieved((int)matchData.OpCode, data);
                });
            };

            // All handlers are attached before Connect starts the login, so they are in place once
            // the socket opens.
            Connect(onConnectSucceeded, onConnectFailed);
        }

        private void Connect(Action onConnectSucceeded, Action onConnectFailed)
        {
            // The ID is built from the current local time in milliseconds, so each call logs in
            // under a new one.
            string id = string.Format("nakama_demo_{0}", DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);
            // This is shared by the login and registration paths. It opens the socket with the
            // session, then on the dispatcher either sets the full name or drops the client and
            // reports failure.
            Action<INSession> connectionHandler = sessionNakama =>
            {
                Debug.LogFormat("User Connected.");
                _client.Connect(sessionNakama, connected =>
                {
                    ServiceLocator.Find<UnityMainThreadDispatcher>().Enqueue(() =>
                    {
                        if (connected)
                        {
                            // The connection counts as successful only after the profile's UserId
                            // is stored as the Nakama full name. If that update fails, the socket
                            // is closed and the client dropped.
                            SendFullNameData(
                                ServiceLocator.Find<PvpProfileManager>().GetUserProfileData().UserId,
                                onConnectSucceeded,
                                () =>
                                {
                                    _client?.Disconnect();
                                    _client = null;
                                    onConnectFailed();
                                });
                        }
                        else
                        {
                            // A socket that did not connect drops the client, so the next
                            // TryLoginAndConnect builds a new one.
                            _client = null;
                            onConnectFailed();
                        }

                        Debug.Log("Socket connected.");
                    });
                }); // connect with socket  
            };

            var message = NAuthenticateMessage.Custom(id);
            _client.Login(message, connectionHandler, err =>
            {
                // An unknown ID is registered and then takes the same connect path. A registration
                // error drops the client and reports failure.
                if (err.Code == ErrorCode.UserNotFound)
                {
                    _client.Register(message, session =>
                    {
                        Debug.LogFormat("Registered user.");
                        connectionHandler(session);
                    }, // registration succeeded
                    error =>
                    {
                        Debug.LogErrorFormat("ID register '{0}' failed: {1}", id, error);
                        ServiceLocator.Find<UnityMainThreadDispatcher>().Enqueue(() =>
                        {
                            _client = null;
                            onConnectFailed();
                        });
                    } // registration failed callback
                    );
                }
                else
                {
                    ServiceLocator.Find<UnityMainThreadDispatcher>().Enqueue(() =>
                    {
                        Debug.Log("Error Loging in: " + err);

                        _client = null;
                        onConnectFailed();
                    });
                }
            }); // authentication error
        }

        /// <summary>
        /// Sets the Nakama full name to the given user ID. Success and failure both reach the
        /// caller through the dispatcher, while the log lines run inside the client's callback.
        /// </summary>
        private void SendFullNameData(string userId, Action onConnectSucceeded, Action onConnectFailed)
        {
            var updateMessageBuilder = new NSelfUpdateMessage.Builder();
            updateMessageBuilder.Fullname(userId);
            var updateMessage = updateMessageBuilder.Build();
            _client.Send(updateMessage,
                (bool completed) =>
                {
                    ServiceLocator.Find<UnityMainThreadDispatcher>().Enqueue(() =>
                    {
                        onConnectSucceeded();
                    });
                    Debug.Log("Successfully updated user information");
                },
                error =>
                {
                    ServiceLocator.Find<UnityMainThreadDispatcher>().Enqueue(() =>
                    {
                        onConnectFailed();
                    });
                    Debug.LogErrorFormat("Send error: code '{1}' with '{0}'.", error.Message, error.Code);
                });
        }

        public void StartMatchMaking(MatchMakingParamtersData parametersData, Action<string> matchMakingSucceeded, Action matchMakingFailed)
        {
            // The matched handler is installed before the pool request, so it is ready as soon as
            // a ticket exists. Without a client this only queues the failure, and DoMatchmake then
            // does nothing.
            SetMatchMakingCallback(matchMakingSucceeded, matchMakingFailed);
            DoMatchmake(parametersData, matchMakingFailed);
        }

        private  void SetMatchMakingCallback(Action<string> matchMakingSucceeded, Action matchMakingFailed)
        {
            if (_client != null)
            {
                // Each call replaces the previous handler, so only the latest success and failure
                // callbacks are used.
                _client.OnMatchmakeMatched = matched =>
                {
                    // Once matched, the ticket is spent, so CancelMatchMaking has nothing left to
                    // remove.
                    _matchmakeTicket = null;
                    Debug.Log("Matchmaker found an opponent.");
                    // The matchmaker token is exchanged for an actual match by a join request.
                    var joinMessage = NMatchJoinMessage.Default(matched.Token);
                    _client.Send(joinMessage,
                        matches =>
                        {
                            ServiceLocator.Find<UnityMainThreadDispatcher>().Enqueue(() =>
                            {
                                Debug.Log("Successfully joined matches.");
                                // Only the first joined match is kept. Its Id is what the success
                                // callback receives and what SendData later targets.
                                _match = matches.Results[0];

                                matchMakingSucceeded(_match.Id);
                                foreach (var presence in
_match.Presence)
                                {
                                    Debug.LogFormat("Presence initial state: User handle '{0}' is in the match.",
                                    presence.Handle);
                                }
                            });
                        }, error =>
                        {
                            ServiceLocator.Find<UnityMainThreadDispatcher>().Enqueue(() =>
                            {
                                matchMakingFailed();
                                Debug.LogErrorFormat("Send error: code '{1}' with '{0}'.", error.Message, error.Code);
                            });
                        });
                };
            }
            else
            {
                ServiceLocator.Find<UnityMainThreadDispatcher>().Enqueue(matchMakingFailed);
            }
        }

        public void DoMatchmake(MatchMakingParamtersData parametersData, Action matchMakingFailed)
        {
            if (_client != null)
            {
                // The 2 asks the matchmaker for a two-player match.
                var builder = new NMatchmakeAddMessage.Builder(2);
                foreach (MatchMakingParamtersData.Parameter item in parametersData.paramters)
                {
                    // Each parameter advertises this player's value and restricts opponents to the
                    // minValue..maxValue range on the same key. For example, key level with
                    // current 12 and range 10..15 matches only players whose level is within 10 to
                    // 15.
                    builder.AddProperty(item.key, item.currentValue);
                    builder.AddRangeFilter(item.key, item.minValue, item.maxValue);
                }

                var message = builder.Build();
                // The ticket is stored only on success. An error reports failure.
                _client.Send(message, ticket =>
                {
                    Debug.Log("Added to the pool by Matchmaker.");
                    _matchmakeTicket = ticket;
                },
                               error =>
                               {
                                   ServiceLocator.Find<UnityMainThreadDispatcher>().Enqueue(matchMakingFailed);
                                   Debug.LogErrorFormat("Send error: code '{1}' with '{0}'.", error.Message, error.Code);
                               });
            }
        }

        public void TryLoginAndConnect(Action onConnectSucceeded, Action onConnectFailed, Action<int, string> onMessageRecieved, Action onDisconnect, Action<bool> OnOpponentLeaveOrJoin)
        {
            // An existing client counts as connected. Success is reported at once and
            // synchronously, and the handlers from the earlier login stay in place.
            if (_client == null)
            {
                LoginAndConnect(onConnectSucceeded, onConnectFailed, onMessageRecieved, onDisconnect,  OnOpponentLeaveOrJoin);
            }
            else
            {
                onConnectSucceeded();
            }
        }

        public bool IsMatchMakingCancelable()
        {
            // Matchmaking stays cancelable until a match has been joined; a pending ticket is not
            // required.
            return _match == null;
        }

        public void CancelMatchMaking()
        {
            // Once a match is joined, the pool is not left here; LeaveMatchAndPool covers that
            // case.
            if(_match == null)
            {
                LeaveMatchMakePool();
            }
        }
    }
}
