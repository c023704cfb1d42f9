/*
 * One MessagePack-serialized piece of a streamed file: its bytes, the full size, and an optional
 * path.
 */
using MessagePack;
using System;

namespace FENROLIO.Boygroup;

[MessagePackObject]
public readonly record struct Chunk(
    [property:Key(0)] ReadOnlyMemory<byte> Data, 
    [property: Key(1)] int TotalSize,
    [property: Key(2)] string? FilePath = null);
