namespace VL.IO.Redis
{
    /// <summary>How a channel's value is stored in Redis.</summary>
    public enum SerializationFormat
    {
        /// <summary>Strings, numbers and booleans as Redis strings, byte arrays as they are.</summary>
        Raw,
        Json,
    }
}
