/*
 * Holds exactly 32 bytes inline in a struct and exposes them as spans. Building one from a byte
 * span copies the input and zeroes the remaining bytes.
 */
#pragma warning disable

namespace Windows.Win32;

internal unsafe struct __byte_32
{
	private const int SpanLength = 32;

	internal fixed byte Value[SpanLength];

	internal readonly int Length => SpanLength;

	/// <summary>
	/// UnscopedRef lets the returned span point into this struct's own storage, so it must not
	/// outlive the struct instance.
	/// </summary>
	[global::System.Diagnostics.CodeAnalysis.UnscopedRef]
	internal global::System.Span<byte> AsSpan() => global::System.Runtime.InteropServices.MemoryMarshal.CreateSpan(ref Value[0], SpanLength);

	[global::System.Diagnostics.CodeAnalysis.UnscopedRef]
	internal readonly global::System.ReadOnlySpan<byte> AsReadOnlySpan() => global::System.Runtime.InteropServices.MemoryMarshal.CreateReadOnlySpan(in global::System.Runtime.CompilerServices.Unsafe.AsRef(in Value[0]), SpanLength);

	/// <summary>
	/// Compares against all 32 bytes, so a shorter span never matches even when it equals the
	/// prefix.
	/// </summary>
	internal readonly bool Equals(global::System.ReadOnlySpan<byte> value) => global::System.MemoryExtensions.SequenceEqual(AsReadOnlySpan(), value);

	/// <summary>Defines an implicit conversion of a <see cref="global::System.ReadOnlySpan{T}"/> to a <see cref="__byte_32"/> </summary>
	public static implicit operator __byte_32(global::System.ReadOnlySpan<byte> value)
	{
		__byte_32 @default = default(__byte_32);
		// CopyTo throws when the input is longer than 32 bytes.
		value.CopyTo(@default.AsSpan());
		int num = value.Length;
		global::System.Span<byte> span = @default.AsSpan();
		// For a 20-byte input this clears bytes 20 to 31.
		span = span.Slice(num, 32 - num);
		span.Clear();
		return @default;
	}
}
