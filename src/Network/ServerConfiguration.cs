using KitchenParadise.Foundation.Base.Configuration;
using KitchenParadise.Foundation.Unity.Server;

namespace Network
{
    /// <summary>
    /// Where the servers are and how long an HTTP request may take, in seconds.
    /// </summary>
    public class ServerConfiguration : ScriptableConfiguration
    {
        public float timeOut;
        public string baseUrl;
        public string realtimeHost;
        public int realtimePort;

        public override void RegisterSelf(ConfigurationManager manager)
        {
            manager.Register<UnityServerConnection>(connection => connection.SetTimeOut(timeOut));
            manager.Register<HttpMainServer>(server => server.SetBaseUrl(baseUrl));
            manager.Register<ServerManager>(server => server.SetRealTimeAddress(realtimeHost, realtimePort));
        }
    }
}
