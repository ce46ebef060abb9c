using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using GNetworking;
using Newtonsoft.Json.Linq;
using Nito.AsyncEx;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Xunit;

public class MatchmakingStandIn
{
    /// <summary>
    /// Binds the port before the thread starts, so a request made right after the fixture is built
    /// has a listener to reach; the background thread dies with the test run.
    /// </summary>
    public MatchmakingStandIn()
    {
        var listener = MatchmakingServer.Listen();
        new Thread(() => MatchmakingServer.Serve(listener)) { IsBackground = true }.Start();
    }
}

public class NetworkingTests : IClassFixture<MatchmakingStandIn>, ILogEventSink
{
    readonly List<string> logged = new List<string>();
    readonly HttpRequests requests;

    public NetworkingTests()
    {
        // Debug level lets the request and response messages reach the sink, so tests can match on
        // them.
        requests = new HttpRequests(new LoggerConfiguration().MinimumLevel.Debug().WriteTo.Sink(this).CreateLogger());
    }

    public void Emit(LogEvent logEvent)
    {
        // Keeps the message with its values filled in, which is what the tests match against.
        logged.Add(logEvent.RenderMessage());
    }

    string List()
    {
        // Runs the async call to completion on the current thread, so tests can assert on the
        // result at once.
        return AsyncContext.Run(() => requests.GetServerList());
    }

    [Fact]
    public void AnnounceListJoinAndCloseAGame()
    {
        var completed = 0;
        AsyncContext.Run(() => requests.AnnounceServer("Night run", "secret", 4, 7777, () => completed++));
        Assert.Contains(logged, line => line.Contains("[Announce Server] response") && line.Contains("Night run"));

        var game = (JObject)((JArray)Json.GetObject(List())).First;
        Assert.Equal("Night run", (string)game["name"]);
        Assert.Equal(7777, (int)game["port"]);
        Assert.Null(game["password"]);

        AsyncContext.Run(() => requests.JoinServer("Night run", "secret"));
        Assert.Contains("Connection successful!", logged);

        // This call is not wrapped in AsyncContext.Run, so the next three assertions need the
        // close and its callback to be done when it returns.
        requests.ServerClose("Night run", () => completed++);
        Assert.Equal("[]", List());
        Assert.Equal(2, completed);

        requests.Stop();
        Assert.Contains("Shutting down HttpRequest system.", logged);
    }

    [Fact]
    public void JoinFailsOnAWrongPasswordOrAnUnknownGame()
    {
        AsyncContext.Run(() => requests.AnnounceServer("Locked", "secret", 2, 7778));
        AsyncContext.Run(() => requests.JoinServer("Locked", "wrong"));
        AsyncContext.Run(() => requests.JoinServer("Nobody", ""));
        requests.ServerClose("Locked");
        Assert.Contains(logged, line => line.StartsWith("Connection failed:") && line.Contains("incorrect Server password"));
        Assert.Contains(logged, line => line.StartsWith("Connection failed:") && line.Contains("match not found"));
    }

    [Fact]
    public void AnnounceAndJoinRefuseWhatTheyCannotSend()
    {
        AsyncContext.Run(() => requests.AnnounceServer("", "x", 4, 1));
        AsyncContext.Run(() => requests.AnnounceServer("Solo", "", 1, 7779));
        AsyncContext.Run(() => requests.JoinServer("", ""));
        Assert.Equal(2, logged.FindAll(line => line.StartsWith("[Announce Server] Can't announce game")).Count);
        Assert.Contains("[Join Server] Can't join game without name!", logged);
        Assert.Equal("[]", List());
    }

    class UnreachableRequests : HttpRequests
    {
        public UnreachableRequests(Logger logger) : base(logger)
        {
            // Points the client at port 9, where nothing here is expected to listen, so every
            // request fails to connect.
            ActiveHttpClient = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:9/") };
        }
    }

    [Fact]
    public void AnnounceAndJoinReportAnUnreachableServer()
    {
        var unreachable = new UnreachableRequests(new LoggerConfiguration().WriteTo.Sink(this).CreateLogger());
        var completed = 0;
        AsyncContext.Run(() => unreachable.AnnounceServer("Night run", "", 4, 7777, () => completed++));
        AsyncContext.Run(() => unreachable.JoinServer("Night run", ""));
        Assert.Equal(2, logged.FindAll(line => line == "matchmaking Server down, unable to connect").Count);
        // The completion callback must not run when the announce never got through.
        Assert.Equal(0, completed);
    }

    public class Game
    {
        public string name;
        public int port;
    }

    [Fact]
    public void JsonReadsUntypedAndTypedAndWritesIndented()
    {
        Assert.Equal(7777, (int)((JObject)Json.GetObject("{\"name\":\"A\",\"port\":7777}"))["port"]);
        Assert.Equal("A", Json.GetObject<Game>("{\"name\":\"A\",\"port\":7777}").name);
        // Expects two-space indentation; carriage returns are dropped so the comparison also holds
        // with Windows line ends.
        Assert.Equal("{\n  \"name\": \"A\",\n  \"port\": 7777\n}", Json.GetString(new Game { name = "A", port = 7777 }).Replace("\r", ""));
    }
}
