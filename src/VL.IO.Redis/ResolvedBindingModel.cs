using System;
using StackExchange.Redis;

namespace VL.IO.Redis
{
    /// <summary>A binding's model with every setting resolved against the client's defaults.</summary>
    public sealed record ResolvedBindingModel(
        BindingModel Model,
        string Key,
        Initialization Initialization,
        BindingDirection BindingType,
        CollisionHandling CollisionHandling,
        SerializationFormat SerializationFormat,
        TimeSpan? Expiry,
        When When);
}
