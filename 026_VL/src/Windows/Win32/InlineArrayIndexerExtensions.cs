/*
 * Cuts a character span at its first null character, as with null-terminated text.
 */
#pragma warning disable

namespace Windows.Win32;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
internal static partial class InlineArrayIndexerExtensions
{
	internal static global::System.ReadOnlySpan<char> SliceAtNull(this global::System.ReadOnlySpan<char> value)
	{
		int num = global::System.MemoryExtensions.IndexOf(value, '\0');
		// With no null present, IndexOf gives -1 and the whole span is returned; for "ab\0c" the
		// result is "ab".
		if (num >= 0)
		{
			return value.Slice(0, num);
		}
		return value;
	}
}
