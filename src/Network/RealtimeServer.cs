/*
 * The realtime connection contract for PvP. It covers setting the address and logging in and
 * connecting, with callbacks for incoming messages (a code and text), disconnects, and the
 * opponent leaving or joining. It also covers sending RealTimeEvents and starting or cancelling
 * matchmaking, which MatchMakingHelper does once for each step.
 */
using KitchenParadise.Game.PvP;
using System;

namespace Network
{
    public interface RealtimeServer
    {
        void Init();
        void SetRealTimeAddress(string address, int port);
        void SendData(RealTimeEvent data, Action<bool> callback, Action<string> errback);
        void LeaveMatchAndPool();
        void ResetAll();
        void LoginAndConnect(Action onConnectSucceeded, Action onConnectFailed, Action<int, string> onMessageRecieved, Action onDisconnect, Action<bool> OnOpponentLeaveOrJoin);
        void TryLoginAndConnect(Action onConnectSucceeded, Action onConnectFailed, Action<int, string> onMessageRecieved, Action onDisconnect, Action<bool> OnOpponentLeaveOrJoin);
        void StartMatchMaking(MatchMakingParamtersData parametersData, Action<string> matchMakingSucceeded, Action matchMakingFailed);
        bool IsMatchMakingCancelable();
        void CancelMatchMaking();
    }
}
