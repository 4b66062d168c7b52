// Stand-in for the old Nakama client API (Nakama): a client reaches the in-process stand-in server
// (NakamaServer) started at the host and port given to its builder. Replies and pushed messages
// come on the caller's thread; a request's reply comes before what it causes.
using System;

namespace Nakama
{
    public interface INClient
    {
        Action<string> OnDisconnect { get; set; }
        Action<NMatchPresence> OnMatchPresence { get; set; }
        Action<NMatchData> OnMatchData { get; set; }
        Action<NMatchmakeMatched> OnMatchmakeMatched { get; set; }

        void Login(NAuthenticateMessage message, Action<INSession> callback, Action<INError> errback);
        void Register(NAuthenticateMessage message, Action<INSession> callback, Action<INError> errback);
        void Connect(INSession session, Action<bool> callback);
        void Send<T>(NMessage<T> message, Action<T> callback, Action<INError> errback);
        void Disconnect();
    }

    public class NClient : INClient
    {
        readonly string host;
        readonly uint port;
        NakamaServer server;
        bool connected;

        internal string userId;

        public Action<string> OnDisconnect { get; set; }
        public Action<NMatchPresence> OnMatchPresence { get; set; }
        public Action<NMatchData> OnMatchData { get; set; }
        public Action<NMatchmakeMatched> OnMatchmakeMatched { get; set; }

        NClient(string host, uint port)
        {
            this.host = host;
            this.port = port;
        }

        /// <summary>
        /// The stand-in server takes any server key and plain connections.
        /// </summary>
        public class Builder
        {
            string host;
            uint port;

            public Builder(string serverKey)
            {
            }

            public Builder Host(string host)
            {
                this.host = host;
                return this;
            }

            public Builder Port(uint port)
            {
                this.port = port;
                return this;
            }

            public Builder SSL(bool ssl)
            {
                return this;
            }

            public INClient Build()
            {
                return new NClient(host, port);
            }
        }

        public void Login(NAuthenticateMessage message, Action<INSession> callback, Action<INError> errback)
        {
            server = NakamaServer.At(host, port);
            Call(s => s.Login(message.customId), callback, errback);
        }

        public void Register(NAuthenticateMessage message, Action<INSession> callback, Action<INError> errback)
        {
            // Register uses only the server that an earlier Login looked up, so calling it first
            // fails with the no-server error. The real client reaches the server by itself.
            Call(s => s.Register(message.customId), callback, errback);
        }

        public void Connect(INSession session, Action<bool> callback)
        {
            // Connect opens no socket, unlike the real client. It takes the session Id as the user
            // id and succeeds only when Login found a server.
            connected = server != null;
            userId = session.Id;
            callback(connected);
        }

        public void Send<T>(NMessage<T> message, Action<T> callback, Action<INError> errback)
        {
            Call(s =>
            {
                if (!connected)
                {
                    throw new NError(ErrorCode.RuntimeException, "Socket not connected");
                }
                return message.handle(s, this);
            }, callback, errback);
        }

        public void Disconnect()
        {
            if (connected)
            {
                connected = false;
                server.Disconnect(this);
                server.Flush();
            }
        }

        void Call<T>(Func<NakamaServer, T> request, Action<T> callback, Action<INError> errback)
        {
            T result;
            try
            {
                if (server == null)
                {
                    throw new NError(ErrorCode.RuntimeException, "No server at " + host + ":" + port);
                }
                result = request(server);
            }
            catch (NError error)
            {
                errback(error);
                return;
            }
            callback(result);
            server.Flush();
        }
    }
}
