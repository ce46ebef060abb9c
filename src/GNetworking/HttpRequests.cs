/*
 * Game service that talks to a matchmaking HTTP server on the local machine through one shared
 * HttpClient, whose base address makes every request path relative. Public calls build
 * form-encoded bodies and post them to matchmaking/create, close or join, or fetch
 * matchmaking/list. Results are only logged, except the list, which is returned as text. Start and
 * Update do nothing and Stop disposes the client, so requests must come between construction and
 * Stop.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Serilog.Core;
using Core.Service;
using System.Net.Http.Headers;

namespace GNetworking
{
    public class HttpRequests : GameService
    {
        /// <summary>
        /// Static, so one guard is shared by every instance; JoinServer returns early whenever it
        /// is non-null.
        /// </summary>
        public static Task<HttpResponseMessage> Join = null;
        /// <summary>
        /// AnnounceServer returns without posting while this is non-null.
        /// </summary>
        public Task<HttpResponseMessage> Announce;
        public readonly string RequestAddress = "http://127.0.0.1:27014/";

        /// <summary>
        /// Passes a display name and false to GameService; the logger must be non-null because it
        /// is used right away.
        /// </summary>
        public HttpRequests(Logger requestLogger)
            : base("http request service", false)
        {
            ActiveHttpClient = new HttpClient()
            {
                BaseAddress = new Uri(RequestAddress)
            };
          
            RequestLogger = requestLogger;
            RequestLogger.Debug("[HttpClient] Max Allowed size: {size}", ActiveHttpClient.MaxResponseContentBufferSize);
            RequestLogger.Debug("[HttpClient] Finished creating http Client for requests!");
        }

        public HttpClient ActiveHttpClient { get; protected set; }
        Logger RequestLogger { get; set; }

        public override void Start() { }

        public override void Update() { }

        public override void Stop()
        {
            RequestLogger.Information("Shutting down HttpRequest system.");
            // Disposes the client and drops the reference; later calls on this instance will
            // throw on the null client.
            ActiveHttpClient?.Dispose();
            ActiveHttpClient = null;
        }

        /// <summary>
        /// Returns the raw body of a GET to matchmaking/list; GetStringAsync faults the task when
        /// the connection fails or the status is not a success.
        /// </summary>
        private async Task<string> RequestServerList()
        {
            return await ActiveHttpClient.GetStringAsync("matchmaking/list");
        }

        public Task<string> GetServerList()
        {
            return RequestServerList();
        }

        private async Task<string> RequestAnnounceServer(string name, string password, int maxPlayers, int port)
        {
            var form = new Dictionary<string, string>
                 {
                        {"gamename", name}
                 };

            // Only the exact empty string leaves the password out of the form.
            if (password != string.Empty)
            {
                RequestLogger.Debug("[Announce Server] Password set");
                form.Add("password", password);
            }
            // Numbers are sent as their ToString text, e.g. 8 becomes "8".
            form.Add("maxplayers", maxPlayers.ToString());
            form.Add("port", port.ToString());

            var content = new FormUrlEncodedContent(form);

            // The charset goes on the Content-Type header; the body is form-url-encoded either way.
            content.Headers.ContentType.CharSet = "UTF-8";

            
            RequestLogger.Debug("Encoding used: {encoding}", content.Headers.ContentType.CharSet);

            var response = await ActiveHttpClient.PostAsync("matchmaking/create", content);

            RequestLogger.Debug("[Announce Server] DEBUG: {info}", response.ToString());

            // The body is read whatever the status code, so an error page comes back as a normal
            // result.
            return await response.Content.ReadAsStringAsync();
        }

        public async void AnnounceServer(string name, string password, int max_player, int port, Generic OnCompleted = null)
        {
            if (Announce != null)
            {
                return;
            }
            // Needs a non-empty name and at least 2 players; e.g. max_player 1 is logged and
            // nothing is sent.
            if (name == string.Empty || max_player < 2)
            {
                RequestLogger.Information("[Announce Server] Can't announce game without name and without player count which exeedes one!");
                return;
            }

            RequestLogger.Information("[Announce Server] Announcing Server: {name}", name);

            // async void: exceptions from the request are not returned to the caller and
            // OnCompleted is skipped if it throws; an unreachable server is logged.
            string response;
            try
            {
                response = await RequestAnnounceServer(name, password, max_player, port);
            }
            catch (HttpRequestException)
            {
                RequestLogger.Information("matchmaking Server down, unable to connect");
                return;
            }

            RequestLogger.Debug("[Announce Server] response {r}", response);

            OnCompleted?.Invoke();
        }

        public delegate void Generic();

        /// <summary>
        /// Blocks the calling thread on .Result until the post and the body read finish; a failed
        /// connection reaches the caller as an exception rather than being logged.
        /// </summary>
        public void ServerClose(string name, Generic OnCompleted = null)
        {
            var form = new Dictionary<string, string>
                {
                    {"name",name},
                };

            var content = new FormUrlEncodedContent(form);

            content.Headers.ContentType.CharSet = "UTF-8";

            RequestLogger.Debug("Encoding used: {encoding}", content.Headers.ContentType.CharSet);

            var response = ActiveHttpClient.PostAsync("matchmaking/close", content).Result;

            // The body is logged only on success, but the response itself is logged and
            // OnCompleted runs in both cases.
            if (response.IsSuccessStatusCode)
            {
                var responseString = response.Content.ReadAsStringAsync().Result;
                RequestLogger.Information("[Close Server] DEBUG: {info}", responseString);
            }

            RequestLogger.Information("[Close Server] closing game response: {r}", response);

            OnCompleted?.Invoke();
        }

        private async Task<HttpResponseMessage> RequestJoinServer(string name, string password)
        {
            var form = new Dictionary<string, string>
            {
                    {"name",name}
            };
            if(password != string.Empty)
            {
                form.Add("password", password);
            }
            var content = new FormUrlEncodedContent(form);

            return await ActiveHttpClient.PostAsync("matchmaking/join", content);
        }
        
        /// <summary>
        /// A connection failure and a non-success status end the same way: response stays null or
        /// fails the check, and the else branch logs the server as down.
        /// </summary>
        public async void JoinServer(string name, string password)
        {
            if (Join != null)
            {
                return;
            }
            if (name == string.Empty)
            {
                RequestLogger.Information("[Join Server] Can't join game without name!");
                return;
            }
            
            HttpResponseMessage response = null;
            try
            {
                response = await RequestJoinServer(name, password);
            }
            catch (HttpRequestException) { }
           
            if (response != null && response.IsSuccessStatusCode)
            {
                RequestLogger.Information("[Join Server] Received a response, processing!");
                ProcessResponse(await response.Content.ReadAsStringAsync());
            } else
            {
                RequestLogger.Information("matchmaking Server down, unable to connect");
            }
        }

        /// <summary>
        /// Any body other than these two exact strings counts as success, including an empty one.
        /// </summary>
        void ProcessResponse(string response)
        {
            if (response != "match not found" && response != "incorrect Server password")
            {
                RequestLogger.Information("Connection successful!");
            }
            else
            {
                RequestLogger.Information("Connection failed: {response}", response);
            }
        }
    }
}
