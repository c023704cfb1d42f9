using System;

namespace VL.Core.Boygrouping
{
    /// <summary>
    /// A client that joined the boygroup server: its connection id, machine name, version and network address.
    /// </summary>
    public record BoygroupClientInfo(Guid Id, string Name, string Version, string Address);
}
