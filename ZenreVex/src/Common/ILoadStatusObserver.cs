namespace ZenreVex.Common
{
    /// <summary>
    /// Receives start-up progress: status text and the state of the connection to the server.
    /// </summary>
    public interface ILoadStatusObserver
    {
        void OnStatusChanged(string status);

        void OnConnectionLost();

        void OnReconnected();
    }
}
