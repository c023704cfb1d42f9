// Fills System.Runtime.InteropServices.MemoryMarshal.CreateSpan / CreateReadOnlySpan (.NET Core 2.1), missing in net48's
// System.Memory (the CsWin32 fixed-buffer structs, e.g. 026's __byte_32, call them). Built over the address of the reference:
// valid while the referenced memory does not move (a local, or a field of a pinned or stack struct), as the callers use it.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace System
{
    public static class MemoryMarshalCreateSpan
    {
        extension(MemoryMarshal)
        {
            public static unsafe Span<T> CreateSpan<T>(ref T reference, int length) => new Span<T>(Unsafe.AsPointer(ref reference), length);

            public static unsafe ReadOnlySpan<T> CreateReadOnlySpan<T>(ref readonly T reference, int length) => new ReadOnlySpan<T>(Unsafe.AsPointer(ref Unsafe.AsRef(in reference)), length);
        }
    }
}
