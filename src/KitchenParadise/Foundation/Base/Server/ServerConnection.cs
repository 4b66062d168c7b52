/*
 * Sends a request and reports the resulting text to exactly one of two callbacks.
 */
using System;

namespace KitchenParadise.Foundation.Base.Server {
    public interface ServerConnection {
        void Request(HTTPRequest request, Action<string> onSuccess, Action<string> onFailure);
    }
}
