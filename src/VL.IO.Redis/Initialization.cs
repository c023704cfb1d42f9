namespace VL.IO.Redis
{
    /// <summary>Which side gives the value when a binding starts.</summary>
    public enum Initialization
    {
        None,
        /// <summary>The channel's value is written to Redis.</summary>
        Local,
        /// <summary>The value in Redis is read into the channel (when the key exists).</summary>
        Redis,
    }
}
