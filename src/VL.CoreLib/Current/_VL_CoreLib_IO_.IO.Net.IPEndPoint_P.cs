using System.Net;
using VL.Core;

namespace _VL_CoreLib_IO_.IO.Net
{
    /// <summary>IPEndPoint: the end point of the address and port (kept while they stay the same).</summary>
    public sealed class IPEndPoint_P
    {
        IPEndPoint endPoint;

        public static IPEndPoint_P Create(NodeContext Node_Context) => new IPEndPoint_P();

        public static IPEndPoint_P CreateDefault() => new IPEndPoint_P();

        public IPEndPoint_P Update(IPAddress Address, int Port, out IPEndPoint End_Point)
        {
            if (endPoint is null || !Equals(endPoint.Address, Address) || endPoint.Port != Port)
                endPoint = Address is null ? null : new IPEndPoint(Address, Port);
            End_Point = endPoint;
            return this;
        }
    }
}
