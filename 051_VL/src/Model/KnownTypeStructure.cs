/*
 * Flags for known type structures, each with its own bit, so they can be combined.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using VL.Core;

namespace VL.Model;

[Flags]
public enum KnownTypeStructure
{
    /// <summary>
    /// None is zero, so x.HasFlag(None) is true for every x.
    /// </summary>
    None = 0,
    Integer = 1,
    Real = 2,
    Vector2 = 4,
    Vector3 = 8,
    Vector4 = 16,
    Boolean = 32,
    String = 64,
    ColorRGBA = 128,
    /// <summary>Other names callers use.</summary>
    Root = None,
    /// <summary>
    /// Each alias shares its value with an existing member, so ToString may print either name.
    /// </summary>
    Color = ColorRGBA,
    Integer32 = Integer,
}
