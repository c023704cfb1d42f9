using System;
using StackExchange.Redis;
using VL.Core;

namespace VL.IO.Redis
{
    /// <summary>
    /// The settings of one binding as the user gave them; what is not given is resolved by the
    /// client (<see cref="ResolvedBindingModel"/>). The last flag marks a binding made public by the
    /// channel's own settings rather than added by the user.
    /// </summary>
    public sealed record BindingModel(
        Optional<string> Key,
        Optional<Initialization> Initialization,
        Optional<BindingDirection> BindingType,
        Optional<CollisionHandling> CollisionHandling,
        Optional<SerializationFormat> SerializationFormat,
        Optional<TimeSpan> Expiry,
        Optional<When> When,
        bool CreatedViaNode);
}
