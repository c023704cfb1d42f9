namespace VL.IO.Redis
{
    /// <summary>Which value wins when the channel and Redis both changed since the last exchange.</summary>
    public enum CollisionHandling
    {
        None,
        LocalWins,
        RedisWins,
    }
}
