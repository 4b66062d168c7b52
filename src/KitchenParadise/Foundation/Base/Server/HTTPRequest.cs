/*
 * One backend request: a url, GET or POST, an optional body, and header and parameter maps. The
 * maps start empty, so callers can add entries without null checks.
 */
using System.Collections.Generic;

namespace KitchenParadise.Foundation.Base.Server {
    public class HTTPRequest {
        public string url;
        public HTTPRequestType requestType;
        public string body;
        public Dictionary<string, string> headers = new Dictionary<string, string>();
        public Dictionary<string, string> parameters = new Dictionary<string, string>();
    }

    public enum HTTPRequestType {
        GET,
        POST
    }
}
