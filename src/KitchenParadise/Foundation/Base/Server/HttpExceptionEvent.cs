namespace KitchenParadise.Foundation.Base.Server {
    /// <summary>
    /// The backend answered with a message other than "ok", or with an error.
    /// </summary>
    public class HttpExceptionEvent : GameEvent {
        public readonly string message;
        public readonly string data;

        public HttpExceptionEvent(string message, string data) {
            this.message = message;
            this.data = data;
        }
    }
}
