/*
 * Reads a datagram's payload; a null datagram or a null payload gives the empty spread.
 */
using VL.Lib.Collections;

namespace _VL_CoreLib_IO_.IO.Socket.Datagram
{
    public static class _Operations_
    {
        public static void Payload(global::VL.Lib.IO.Socket.Datagram Input, out Spread<byte> Payload) => Payload = Input?.Payload ?? Spread<byte>.Empty;
    }
}
