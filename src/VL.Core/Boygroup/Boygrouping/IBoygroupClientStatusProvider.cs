namespace VL.Core.Boygrouping
{
    /// <summary>
    /// Registered in the session's services while it runs as boygroup client.
    /// </summary>
    public interface IBoygroupClientStatusProvider
    {
        bool IsConnected { get; }

        string ServerAddress { get; }

        string WorkingDirectory { get; }
    }
}
