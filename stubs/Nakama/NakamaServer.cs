// Stand-in for the Nakama server, in process: the users, the matchmaking pool and the matches that
// the game's client uses. A client reaches it by the host and port it was started on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Nakama
{
    public class NakamaServer
    {
        class Session : INSession
        {
            public string Id { get; set; }
        }

        class Ticket : INMatchmakeTicket
        {
            public NClient client;
            public Dictionary<string, long> properties;
            public List<(string key, long min, long max)> filters;
        }

        class Match : INMatch
        {
            public string Id { get; set; }
            public IList<NUserPresence> Presence { get; set; }
        }

        static readonly Dictionary<string, NakamaServer> servers = new Dictionary<string, NakamaServer>();

        readonly Dictionary<string, string> fullnames = new Dictionary<string, string>();
        readonly List<Ticket> pool = new List<Ticket>();
        readonly Dictionary<string, List<NClient>> matches = new Dictionary<string, List<NClient>>();
        readonly Queue<Action> notifications = new Queue<Action>();

        /// <summary>
        /// A new, empty server at that address, in place of any started there before.
        /// </summary>
        public static NakamaServer Start(string host, int port)
        {
            var server = new NakamaServer();
            servers[host + ":" + port] = server;
            return server;
        }

        internal static NakamaServer At(string host, uint port)
        {
            NakamaServer server;
            servers.TryGetValue(host + ":" + port, out server);
            return server;
        }

        /// <summary>
        /// Runs what the last requests pushed to clients, in order.
        /// </summary>
        internal void Flush()
        {
            while (notifications.Count > 0)
            {
                notifications.Dequeue()();
            }
        }

        internal INSession Login(string customId)
        {
            if (!fullnames.ContainsKey(customId))
            {
                throw new NError(ErrorCode.UserNotFound, "User not found: " + customId);
            }
            return new Session { Id = customId };
        }

        internal INSession Register(string customId)
        {
            fullnames[customId] = null;
            return new Session { Id = customId };
        }

        internal bool UpdateFullname(NClient client, string fullname)
        {
            fullnames[client.userId] = fullname;
            return true;
        }

        /// <summary>
        /// Pairs the new ticket with the first one in the pool that accepts it and that it accepts;
        /// else it waits in the pool.
        /// </summary>
        internal INMatchmakeTicket AddTicket(NClient client, Dictionary<string, long> properties, List<(string key, long min, long max)> filters)
        {
            var ticket = new Ticket { client = client, properties = properties, filters = filters };
            var other = pool.FirstOrDefault(t => t.client != client && Accepts(t, ticket) && Accepts(ticket, t));
            if (other == null)
            {
                pool.Add(ticket);
                return ticket;
            }
            pool.Remove(other);
            var matched = new NMatchmakeMatched { Token = Guid.NewGuid().ToString() };
            Push(other.client, c => c.OnMatchmakeMatched, matched);
            Push(client, c => c.OnMatchmakeMatched, matched);
            return ticket;
        }

        static bool Accepts(Ticket ticket, Ticket other)
        {
            long value;
            return ticket.filters.All(f => other.properties.TryGetValue(f.key, out value) && value >= f.min && value <= f.max);
        }

        internal bool RemoveTicket(INMatchmakeTicket ticket)
        {
            pool.Remove((Ticket)ticket);
            return true;
        }

        internal NResultSet<INMatch> Join(NClient client, string token)
        {
            List<NClient> members;
            if (!matches.TryGetValue(token, out members))
            {
                // Any token opens a match here, even one that matchmaking never issued, whereas
                // the real server checks the token. The first client to join creates the match,
                // and each later joiner's arrival is pushed to those already in it.
                members = matches[token] = new List<NClient>();
            }
            var presence = new NMatchPresence();
            presence.Join.Add(PresenceOf(client));
            foreach (var member in members)
            {
                Push(member, c => c.OnMatchPresence, presence);
            }
            members.Add(client);
            var result = new NResultSet<INMatch>();
            result.Results.Add(new Match { Id = token, Presence = members.Select(PresenceOf).ToList() });
            return result;
        }

        internal bool Leave(NClient client, string matchId)
        {
            var members = MembersOf(client, matchId);
            members.Remove(client);
            var presence = new NMatchPresence();
            presence.Leave.Add(PresenceOf(client));
            foreach (var member in members)
            {
                Push(member, c => c.OnMatchPresence, presence);
            }
            return true;
        }

        internal bool SendData(NClient client, string matchId, long opCode, byte[] data)
        {
            foreach (var member in MembersOf(client, matchId).Where(m => m != client))
            {
                Push(member, c => c.OnMatchData, new NMatchData { MatchId = matchId, OpCode = opCode, Data = data });
            }
            return true;
        }

        /// <summary>
        /// The client leaves the pool and its matches, and then hears its own disconnect.
        /// </summary>
        internal void Disconnect(NClient client)
        {
            pool.RemoveAll(t => t.client == client);
            foreach (var match in matches.Where(m => m.Value.Contains(client)).ToList())
            {
                Leave(client, match.Key);
            }
            Push(client, c => c.OnDisconnect, "Disconnected");
        }

        List<NClient> MembersOf(NClient client, string matchId)
        {
            List<NClient> members;
            if (matchId == null || !matches.TryGetValue(matchId, out members) || !members.Contains(client))
            {
                throw new NError(ErrorCode.RuntimeException, "Not in match " + matchId);
            }
            return members;
        }

        NUserPresence PresenceOf(NClient client)
        {
            // The handle is the full name set by the self update, or the user id when none was
            // set. On a real server the handle is the user's own unique handle, separate from the
            // full name.
            return new NUserPresence { UserId = client.userId, Handle = fullnames[client.userId] ?? client.userId };
        }

        void Push<T>(NClient client, Func<NClient, Action<T>> handler, T message)
        {
            notifications.Enqueue(() => handler(client)?.Invoke(message));
        }
    }
}
