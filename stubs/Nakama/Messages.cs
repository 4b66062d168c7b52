// Stand-in for the old Nakama client API (Nakama): the messages the game sends, each carrying what
// the stand-in server does with it and the reply it gives.
using System;
using System.Collections.Generic;

namespace Nakama
{
    public abstract class NMessage<T>
    {
        /// <summary>
        /// A real message is serialized and sent over the socket, but here it carries a delegate
        /// that the client runs directly against the in-process server.
        /// </summary>
        internal Func<NakamaServer, NClient, T> handle;
    }

    public class NAuthenticateMessage
    {
        internal string customId;

        public static NAuthenticateMessage Custom(string id)
        {
            return new NAuthenticateMessage { customId = id };
        }
    }

    public class NSelfUpdateMessage : NMessage<bool>
    {
        public class Builder
        {
            string fullname;

            public Builder Fullname(string fullname)
            {
                this.fullname = fullname;
                return this;
            }

            public NSelfUpdateMessage Build()
            {
                string name = fullname;
                return new NSelfUpdateMessage { handle = (server, client) => server.UpdateFullname(client, name) };
            }
        }
    }

    public class NMatchmakeAddMessage : NMessage<INMatchmakeTicket>
    {
        /// <summary>
        /// The stand-in server matches tickets two by two, so only a count of 2 is served.
        /// </summary>
        public class Builder
        {
            readonly Dictionary<string, long> properties = new Dictionary<string, long>();
            readonly List<(string key, long min, long max)> filters = new List<(string, long, long)>();

            public Builder(int count)
            {
                if (count != 2)
                {
                    throw new NotSupportedException("The stand-in matches two users");
                }
            }

            public Builder AddProperty(string key, long value)
            {
                properties[key] = value;
                return this;
            }

            public Builder AddRangeFilter(string key, long min, long max)
            {
                filters.Add((key, min, max));
                return this;
            }

            public NMatchmakeAddMessage Build()
            {
                return new NMatchmakeAddMessage { handle = (server, client) => server.AddTicket(client, properties, filters) };
            }
        }
    }

    public class NMatchmakeRemoveMessage : NMessage<bool>
    {
        public static NMatchmakeRemoveMessage Default(INMatchmakeTicket ticket)
        {
            return new NMatchmakeRemoveMessage { handle = (server, client) => server.RemoveTicket(ticket) };
        }
    }

    public class NMatchJoinMessage : NMessage<NResultSet<INMatch>>
    {
        public static NMatchJoinMessage Default(string token)
        {
            return new NMatchJoinMessage { handle = (server, client) => server.Join(client, token) };
        }
    }

    public class NMatchLeaveMessage : NMessage<bool>
    {
        public static NMatchLeaveMessage Default(string matchId)
        {
            return new NMatchLeaveMessage { handle = (server, client) => server.Leave(client, matchId) };
        }
    }

    public class NMatchDataSendMessage : NMessage<bool>
    {
        public static NMatchDataSendMessage Default(string matchId, long opCode, byte[] data)
        {
            return new NMatchDataSendMessage { handle = (server, client) => server.SendData(client, matchId, opCode, data) };
        }
    }
}
