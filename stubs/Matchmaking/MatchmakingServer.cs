// Stand-in for the game's matchmaking server at http://127.0.0.1:27014/: it keeps the announced
// games in memory and answers the four routes that GNetworking.HttpRequests calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

public static class MatchmakingServer
{
    class Game
    {
        public string name;
        public string password;
        public int maxplayers;
        public string address;
        public int port;
    }

    static readonly Dictionary<string, Game> games = new Dictionary<string, Game>();

    public static void Main()
    {
        var listener = Listen();
        Console.WriteLine("Matchmaking stand-in listening on http://127.0.0.1:27014/");
        Serve(listener);
    }

    public static HttpListener Listen()
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:27014/");
        listener.Start();
        return listener;
    }

    public static void Serve(HttpListener listener)
    {
        while (true)
        {
            var context = listener.GetContext();
            var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
            // Like an HTTP server, it refuses a body in a content coding that it can't decode.
            var coded = context.Request.Headers["Content-Encoding"] != null;
            var answer = coded ? null : Answer(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath, form,
                context.Request.RemoteEndPoint.Address.ToString());
            context.Response.StatusCode = coded ? 415 : answer == null ? 404 : 200;
            var body = Encoding.UTF8.GetBytes(coded ? "unsupported content encoding" : answer ?? "not found");
            context.Response.OutputStream.Write(body);
            context.Response.Close();
        }
    }

    static string Answer(string route, System.Collections.Specialized.NameValueCollection form, string address)
    {
        switch (route)
        {
            case "POST /matchmaking/create":
                games[form["gamename"]] = new Game
                {
                    name = form["gamename"],
                    password = form["password"] ?? "",
                    maxplayers = int.Parse(form["maxplayers"]),
                    address = address,
                    port = int.Parse(form["port"]),
                };
                return "match created: " + form["gamename"];
            case "GET /matchmaking/list":
                return JsonSerializer.Serialize(games.Values.Select(g => new { g.name, g.maxplayers, g.address, g.port }));
            case "POST /matchmaking/join":
                if (!games.TryGetValue(form["name"], out var game)) return "match not found";
                if (game.password != (form["password"] ?? "")) return "incorrect Server password";
                return game.address + ":" + game.port;
            case "POST /matchmaking/close":
                return games.Remove(form["name"]) ? "match closed: " + form["name"] : "match not found";
            default:
                return null;
        }
    }
}
