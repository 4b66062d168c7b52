using KitchenParadise.Foundation.Base.Configuration;
using KitchenParadise.Foundation.Base.Server;
using System;

namespace Network
{
    /// <summary>
    /// The game's backend: requests carry relative urls and, once logged in, the access token.
    /// </summary>
    public class HttpMainServer : HttpServer
    {
        private string baseUrl;
        private string accessToken;
        private ServerConnection connection;

        /// <summary>
        /// The ConfigurationManager and a ServerConnection must already be registered.
        /// </summary>
        public void Init()
        {
            ServiceLocator.Find<ConfigurationManager>().Configure(this);
            connection = ServiceLocator.Find<ServerConnection>();
        }

        public void SetBaseUrl(string baseUrl)
        {
            this.baseUrl = baseUrl;
        }

        public void SetAccessToken(string accessToken)
        {
            this.accessToken = accessToken;
        }

        public void SendRequest(HTTPRequest request, Action<string> onSuccess, Action<string> onFailure)
        {
            request.url = baseUrl + request.url;
            if (accessToken != null)
            {
                request.headers["Authorization"] = "Bearer " + accessToken;
            }
            connection.Request(request, onSuccess, onFailure);
        }
    }
}
