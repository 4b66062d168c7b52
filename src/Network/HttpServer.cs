/*
 * The backend contract: call Init first, optionally set an access token, then send requests with
 * success and failure callbacks.
 */
using KitchenParadise.Foundation.Base.Server;
using System;

namespace Network
{
    public interface HttpServer
    {
        void Init();
        void SetAccessToken(string accessToken);
        void SendRequest(HTTPRequest request, Action<string> onSuccess, Action<string> onFailure);
    }
}
