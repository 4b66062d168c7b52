/*
 * Tests realtime login, matchmaking and match messaging through the game's ServerManager, with a
 * second RealtimeNakama client logged in as "bob" against the local realtime server that
 * TestScene.Load starts. Match builds the shared state that the matchmaking and messaging tests
 * read: the bob client, the match ids both sides report, and bobReceived, which bob's data
 * callback fills. Each test loads a fresh scene first, so nothing carries over between tests.
 * Results come back through callbacks, so tests pump frames with TestScene.RunUntil or Run and
 * then check the callback values and TestScene.Count over the console log.
 */
using System.Collections.Generic;
using KitchenParadise.Game.PvP;
using Network;
using Xunit;

public class RealtimeTests
{
    /// <summary>
    /// Sets the id on the profile the login reads, so the next login runs as that user; this is how
    /// one process gets both "bob" and "alice".
    /// </summary>
    static void SetUserId(string userId)
    {
        ServiceLocator.Find<PvpProfileManager>().GetUserProfileData().UserId = userId;
    }

    static bool? Connect(ServerManager serverManager)
    {
        // Stays null until one of the two callbacks runs. Connect therefore returns null, not
        // false, if neither fires within RunUntil's ten seconds.
        bool? connected = null;
        serverManager.TryRealTimeServerLoginAndConnect(() => connected = true, () => connected = false);
        TestScene.RunUntil(() => connected != null);
        return connected;
    }

    readonly List<string> bobReceived = new List<string>();
    RealtimeNakama bob;
    string aliceMatch;
    string bobMatch;

    /// <summary>
    /// Bob waits in the pool with 3 items and takes 0 to 10; Alice, with the token, asks for a
    /// match with 2 ids selected, so only the backend's second step (0 to 4) takes Bob.
    /// </summary>
    ServerManager Match()
    {
        TestScene.Load();
        SetUserId("bob");
        bob = new RealtimeNakama();
        bob.SetRealTimeAddress("127.0.0.1", TestScene.RealtimePort);
        bool bobConnected = false;
        // Bob's data callback stores each message as "code data", so a test can compare a whole
        // delivered message with one string.
        bob.LoginAndConnect(() => bobConnected = true, null, (code, data) => bobReceived.Add(code + " " + data), null, joined => { });
        TestScene.RunUntil(() => bobConnected);
        var step = new MatchMakingParamtersData();
        // Bob's single pool entry has the value 3 with accepted range 0 to 10.
        step.AddParameter("items", 3, 0, 10);
        bob.StartMatchMaking(step, id => bobMatch = id, null);

        SetUserId("alice");
        var serverManager = ServiceLocator.Find<ServerManager>();
        // Set before Alice starts matchmaking; the no-token test below shows that a failed step
        // request ends matchmaking in failure.
        serverManager.SetAccessToken("t");
        Assert.True(Connect(serverManager));
        serverManager.StartRealTimeMatchMaking(new[] { 1 }, new[] { 2 }, id => aliceMatch = id, null);
        // Two pool additions are bob's and Alice's first step.
        TestScene.RunUntil(() => TestScene.Count("Added to the pool") == 2);
        // After 4.5 simulated seconds Alice still has no match and can still cancel, which shows
        // that her first step did not pick up bob.
        TestScene.Run(4.5f);
        Assert.Null(aliceMatch);
        Assert.True(serverManager.IsMatchMakingCancelable());
        TestScene.RunUntil(() => aliceMatch != null && bobMatch != null);
        return serverManager;
    }

    [Fact]
    public void ConnectingRegistersANewUserOnceAndReusesTheClient()
    {
        TestScene.Load();
        var serverManager = ServiceLocator.Find<ServerManager>();

        Assert.True(Connect(serverManager));
        // Exactly one registration shows that the new user is created once during this first
        // connect.
        Assert.Equal(1, TestScene.Count("Registered user."));
        bool reused = false;
        // With a live client, the success callback runs during the call itself, since no frames
        // are pumped before the assert.
        serverManager.TryRealTimeServerLoginAndConnect(() => reused = true, null);
        Assert.True(reused);

        var events = new EventRecorder();
        bool connectedAgain = false;
        serverManager.RealTimeServerLoginAndConnect(() => connectedAgain = true, null);
        Assert.True(TestScene.RunUntil(() => connectedAgain));
        TestScene.Run(0.1f);
        Assert.Empty(events.events);
        reused = false;
        serverManager.TryRealTimeServerLoginAndConnect(() => reused = true, null);
        Assert.True(reused);
    }

    [Fact]
    public void WithNoServerAtTheAddressConnectingFails()
    {
        // The realtime server always listens on RealtimePort, so pointing the client one port
        // higher leaves nothing to connect to and Connect returns false.
        TestScene.Load(realtimePort: TestScene.RealtimePort + 1);

        Assert.False(Connect(ServiceLocator.Find<ServerManager>()));
    }

    [Fact]
    public void TheStepsRunInOrderUntilBothPlayersAreInOneMatch()
    {
        var serverManager = Match();

        Assert.NotNull(aliceMatch);
        Assert.Equal(aliceMatch, bobMatch);
        Assert.False(serverManager.IsMatchMakingCancelable());
        Assert.Equal(1, TestScene.Count("User handle 'alice' is in the match"));
        Assert.Equal(1, TestScene.Count("Matchmaking stopped."));
    }

    [Fact]
    public void WithNoOpponentEachStepIsCancelledAndMatchmakingFails()
    {
        TestScene.Load();
        var serverManager = ServiceLocator.Find<ServerManager>();
        serverManager.SetAccessToken("t");
        Connect(serverManager);
        int failures = 0;
        // No one else is in the pool, so cancelling is the only way this attempt can end.
        serverManager.StartRealTimeMatchMaking(new int[0], new[] { 2 }, null, () => failures++);
        TestScene.RunUntil(() => TestScene.Count("Added to the pool") == 1);

        serverManager.CancelMatchMaking();
        // The cancel logs its stop at once, before any frame runs.
        Assert.Equal(1, TestScene.Count("Matchmaking stopped."));
        // Eleven simulated seconds pass, enough for the remaining step to end. After that the
        // failure callback has run exactly once and a second stop has been logged.
        TestScene.Run(11f);

        Assert.Equal(1, failures);
        Assert.Equal(2, TestScene.Count("Matchmaking stopped."));
    }

    [Fact]
    public void AFailedStepsRequestFailsMatchmaking()
    {
        TestScene.Load();
        bool failed = false;

        // With no access token and no connect, the step request itself fails and the failure
        // callback runs.
        ServiceLocator.Find<ServerManager>().StartRealTimeMatchMaking(new int[0], new int[0], null, () => failed = true);

        Assert.True(TestScene.RunUntil(() => failed));
    }

    [Fact]
    public void MatchMessagesLeavesAndDisconnectsReachTheOtherSide()
    {
        var serverManager = Match();
        var events = new EventRecorder();

        serverManager.SendRealTimeData(new RealTimeDeliverEvent(), sent => { }, null);
        Assert.True(TestScene.RunUntil(() => bobReceived.Count == 1));
        // Bob gets the event code followed by JSON that carries Alice's player id, which the
        // sender filled in.
        Assert.Equal(RealTimeDeliverEvent.Code() + " {\"playerId\":\"alice\"}", bobReceived[0]);

        bob.SendData(new RealTimeReadyEvent { playerId = "bob" }, sent => { }, null);
        Assert.True(TestScene.RunUntil(() => events.events.Count == 1));
        Assert.Equal("bob", Assert.IsType<RealTimeReadyEvent>(events.events[0]).playerId);
        // Receiving a ready event also marks the opponent as ready in the PvP match data.
        Assert.True(ServiceLocator.Find<PvpProfileManager>().GetPvpMatchData().isOpponentReady);

        bob.LeaveMatchAndPool();
        Assert.True(TestScene.RunUntil(() => events.events.Count == 2));
        Assert.IsType<RealTimeOpponentLeftEvent>(events.events[1]);

        serverManager.ResetRealTimeServer();
        Assert.True(TestScene.RunUntil(() => events.events.Count == 3));
        Assert.IsType<RealTimeDisconnectedEvent>(events.events[2]);
        string error = null;
        // After the reset, the send fails synchronously with the error "Disconnected".
        serverManager.SendRealTimeData(new RealTimeReadyEvent(), null, e => error = e);
        Assert.Equal("Disconnected", error);
    }

    [Fact]
    public void TheRetryingSendShowsTheConnectionMessageOnceAfterTheLastTry()
    {
        TestScene.Load();
        int errors = 0;

        // The last argument gives two retries, so one send makes three tries in all, counted right
        // after the call without running frames.
        ServiceLocator.Find<ServerManager>().SendRealTimeData(new RealTimeReadyEvent(), null, e => errors++, 2);

        Assert.Equal(3, TestScene.Count("Sending real time message"));
        Assert.Equal(1, errors);
        // The connection message is logged once, after the last try, and not once per try.
        Assert.Equal(1, TestScene.Count("لطفا اینترنت دستگاه را وصل کنید"));
    }
}
