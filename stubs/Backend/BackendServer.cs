// Stand-in for the game's HTTP backend, which is not to be had here: an HttpListener on the loopback
// prefix its caller gives, answering the one request the game sends it, the matchmaking steps.
using System;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Backend
{
    public class BackendServer
    {
        readonly HttpListener listener = new HttpListener();

        public BackendServer(string prefix)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            int status = 200;
            string body;
            if (request.HttpMethod != "POST" || !request.Url.AbsolutePath.EndsWith("/matchmaking/parameters"))
            {
                status = 404;
                body = "{\"msg\":\"not_found\"}";
            }
            else if (request.Headers["Authorization"] == null)
            {
                status = 401;
                body = "{\"msg\":\"unauthorized\"}";
            }
            else
            {
                body = MatchMakingSteps(new System.IO.StreamReader(request.InputStream).ReadToEnd());
                if (body == null)
                {
                    status = 400;
                    body = "{\"msg\":\"bad_request\"}";
                }
            }
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Two steps of five seconds over the number N of ids sent: first exactly N items, then
        /// N - 2 to N + 2. Null for a body that is not {"premiumIngredients":[..],"powerUps":[..]}.
        /// </summary>
        static string MatchMakingSteps(string requestBody)
        {
            int n;
            try
            {
                using (var document = JsonDocument.Parse(requestBody))
                {
                    var root = document.RootElement;
                    n = root.GetProperty("premiumIngredients").GetArrayLength() + root.GetProperty("powerUps").GetArrayLength();
                }
            }
            catch (Exception)
            {
                return null;
            }
            return "{\"msg\":\"ok\",\"data\":{\"steps\":[" + Step(n, n, n) + "," + Step(n, n - 2, n + 2) + "]}}";
        }

        static string Step(int value, int min, int max)
        {
            return "{\"timeout\":5,\"parameters\":[{\"key\":\"items\",\"value\":" + value + ",\"min\":" + min + ",\"max\":" + max + "}]}";
        }
    }
}
