namespace VL.IO.Redis
{
    /// <summary>Which way values flow between a channel and its Redis key.</summary>
    public enum BindingDirection
    {
        /// <summary>Redis to channel.</summary>
        In,
        /// <summary>Channel to Redis.</summary>
        Out,
        /// <summary>Both ways.</summary>
        InOut,
    }
}
