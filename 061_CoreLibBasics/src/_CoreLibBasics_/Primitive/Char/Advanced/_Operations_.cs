/*
 * Provides the default char value, returned fresh on every call to CreateDefault with no shared
 * state.
 */
using System;
using VL.Core;
using VL.Core.CompilerServices;

namespace _CoreLibBasics_.Primitive.Char.Advanced
{
	[Serializable]
	[Element(TracingId = 32101u)]
	public static class _Operations_
	{
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
		[CreateDefault]
		public static char CreateDefault()
		{
			// LiteralType: literal<char> @out = ' '
			char @out = ' ';
			// This is a space, not default(char), which is the null character.
			return @out;
		}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
	}
}
