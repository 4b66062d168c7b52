// Stand-in for the old Nakama client API (Nakama), written from the calls the game makes: the
// session, match, ticket and error types and what the server pushes to a client.
using System;
using System.Collections.Generic;

namespace Nakama
{
    public interface INSession
    {
        string Id { get; }
    }

    public interface INMatchmakeTicket
    {
    }

    public interface INMatch
    {
        string Id { get; }
        IList<NUserPresence> Presence { get; }
    }

    public interface INError
    {
        ErrorCode Code { get; }
        string Message { get; }
    }

    public enum ErrorCode
    {
        RuntimeException,
        UserNotFound
    }

    /// <summary>
    /// Thrown inside the stand-in server and handed to the client's error callback.
    /// </summary>
    public class NError : Exception, INError
    {
        public NError(ErrorCode code, string message) : base(message)
        {
            Code = code;
        }

        public ErrorCode Code { get; private set; }
    }

    public class NResultSet<T>
    {
        public IList<T> Results = new List<T>();
    }

    public class NUserPresence
    {
        public string UserId;
        public string Handle;
    }

    public class NMatchPresence
    {
        public IList<NUserPresence> Join = new List<NUserPresence>();
        public IList<NUserPresence> Leave = new List<NUserPresence>();
    }

    public class NMatchData
    {
        public string MatchId;
        public long OpCode;
        public byte[] Data;
    }

    public class NMatchmakeMatched
    {
        public string Token;
    }
}
