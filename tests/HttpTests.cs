using KitchenParadise.Foundation.Base.Server;
using KitchenParadise.Foundation.Unity.Server;
using Network;
using NiceJson;
using UnityEngine;
using Xunit;

public class HttpTests
{
    const string MatchMakingBody = "{\"premiumIngredients\":[4,5],\"powerUps\":[6]}";

    static HTTPRequest Post(string url, string body)
    {
        return new HTTPRequest { url = url, requestType = HTTPRequestType.POST, body = body };
    }

    static string Request(HTTPRequest request)
    {
        // Answers come back prefixed "ok " on success and "failed " on failure, so one string
        // shows both the path taken and the payload.
        string answer = null;
        ServiceLocator.Find<UnityServerConnection>().Request(request, s => answer = "ok " + s, f => answer = "failed " + f);
        // This fails the test if no callback runs within the frames RunUntil allows.
        Assert.True(TestScene.RunUntil(() => answer != null));
        return answer;
    }

    [Fact]
    public void TheConnectionPostsTheBodyAndHeadersAndHandsOnTheAnswer()
    {
        TestScene.Load();
        var request = Post(TestScene.BackendUrl + "matchmaking/parameters", MatchMakingBody);
        request.headers["Authorization"] = "Bearer t";

        // The test backend accepts only this body with a bearer token. Without the header it
        // answers unauthorized, and with a body of the wrong shape it answers bad_request.
        Assert.Contains("\"value\":3,\"min\":1,\"max\":5", Request(request));
        request.headers.Clear();
        Assert.Equal("failed {\"msg\":\"unauthorized\"}", Request(request));
        request.headers["Authorization"] = "Bearer t";
        request.body = "[]";
        Assert.Equal("failed {\"msg\":\"bad_request\"}", Request(request));
    }

    [Fact]
    public void AGetCarriesItsParametersAsAQueryString()
    {
        TestScene.Load();
        var request = new HTTPRequest { url = TestScene.BackendUrl + "x", requestType = HTTPRequestType.GET };
        request.parameters["a"] = "1";
        request.parameters["b"] = "2 & c=3";

        Assert.Equal("failed {\"msg\":\"not_found\"}", Request(request));
        // Parameters are URL-encoded into the query: a space becomes %20, & becomes %26 and =
        // becomes %3D. So "2 & c=3" stays one value and adds no parameter c.
        Assert.Contains("x?a=1&b=2%20%26%20c%3D3 |", TestScene.log.ToString());
    }

    [Fact]
    public void NoAnswerWithinTheConfiguredTimeoutIsATimeOut()
    {
        TestScene.Load();
        string answer = null;
        ServiceLocator.Find<UnityServerConnection>().Request(Post(TestScene.Answering(200, null), "{}"), s => answer = s, f => answer = f);

        // This endpoint never answers. There is nothing by 4.8 s and a time_out by 5.3 s, so the
        // configured timeout lies between the two.
        TestScene.Run(4.8f);
        Assert.Null(answer);
        TestScene.Run(0.5f);
        Assert.Equal("time_out", answer);
    }

    static string Send(ServerManager serverManager, HTTPRequest request)
    {
        string answer = null;
        serverManager.SendHttpRequest(request, data => answer = data.ToJsonString(), () => answer = "failed");
        TestScene.RunUntil(() => answer != null);
        return answer;
    }

    [Fact]
    public void TheServerManagerSendsToTheBaseUrlWithTheTokenAndHandsOnTheData()
    {
        TestScene.Load();
        var serverManager = ServiceLocator.Find<ServerManager>();
        serverManager.SetAccessToken("t");

        // A relative URL goes to the backend's base URL with the token, and the data of the answer
        // reaches the callback.
        Assert.StartsWith("{\"steps\":[", Send(serverManager, Post("matchmaking/parameters", MatchMakingBody)));
    }

    [Fact]
    public void AnotherMessageOrAnErrorStatusIsAnHttpException()
    {
        // A 200 answer whose msg is not ok fails the request and raises an HttpExceptionEvent
        // carrying that msg and the data as JSON.
        TestScene.Load(TestScene.Answering(200, "{\"msg\":\"banned\",\"data\":{\"days\":2}}"));
        var events = new EventRecorder();
        Assert.Equal("failed", Send(ServiceLocator.Find<ServerManager>(), Post("a", "{}")));

        TestScene.Load();
        // Each recorder is made after its own Load, and each ends with exactly one event.
        // Reloading therefore keeps the first recorder from seeing the later error.
        var errors = new EventRecorder();
        // Without the token the backend answers unauthorized, which is also logged to analytics as
        // a server error.
        Assert.Equal("failed", Send(ServiceLocator.Find<ServerManager>(), Post("matchmaking/parameters", MatchMakingBody)));

        var banned = Assert.IsType<HttpExceptionEvent>(Assert.Single(events.events));
        Assert.Equal("banned", banned.message);
        Assert.Equal("{\"days\":2}", banned.data);
        Assert.Equal("unauthorized", Assert.IsType<HttpExceptionEvent>(Assert.Single(errors.events)).message);
        Assert.Contains("Analytics pvp ServerError: {\"msg\":\"unauthorized\"}", TestScene.log.ToString());
    }

    [Fact]
    public void ATimeOutAsksToTurnTheVpnOff()
    {
        // With no answer the request times out, and a time-out shows the message asking to turn
        // the VPN off.
        TestScene.Load(TestScene.Answering(200, null));

        Assert.Equal("failed", Send(ServiceLocator.Find<ServerManager>(), Post("a", "{}")));
        Assert.Contains("لطفا VPN دستگاه را قطع کنید", TestScene.log.ToString());
    }

    [Fact]
    public void OfflineNothingIsSentAndTheConnectionMessageShows()
    {
        TestScene.Load(TestScene.Answering(200, "{\"msg\":\"ok\",\"data\":1}"));
        // With no reachability the request is never sent: the failure callback runs and only the
        // connection message is logged.
        Application.internetReachability = NetworkReachability.NotReachable;
        string answer = null;

        ServiceLocator.Find<ServerManager>().SendHttpRequest(Post("a", "{}"), data => answer = "sent", () => answer = "failed");
        TestScene.Run(1f);

        Assert.Equal("failed", answer);
        Assert.Contains("لطفا اینترنت دستگاه را وصل کنید", TestScene.log.ToString());
        Assert.DoesNotContain("requesting", TestScene.log.ToString());
    }
}
