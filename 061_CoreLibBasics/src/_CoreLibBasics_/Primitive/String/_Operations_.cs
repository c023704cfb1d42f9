/*
 * String helpers that wrap .NET string calls: a replace guarded against an empty search value,
 * fixed-length chunking, splitting by one or many separators or by line breaks, trimming by one or
 * many characters, and filtering out blank entries. Single values are wrapped into one-element
 * arrays, and generic enumerables are copied to arrays, because the underlying String.Split and
 * String.Trim overloads take arrays. Split_Count alone keeps state between calls: an If_43_1
 * object from an immutable manager holds a spread that is handed to the builder.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Collections;
using VL.Lib.Control;
using VL.Lib.Primitive;

namespace _CoreLibBasics_.Primitive.String
{
	#region PrimitiveDoc
	/* <Library description="Utility methods for the string type." Tags="string" Remarks="This contains the most commonly used string operations." /> */
	#endregion PrimitiveDoc
	[Serializable]
	[Element(TracingId = 23860)]
	public static partial class _Operations_
	{
        #region PrimitiveDoc
        /// <summary>
		/// Returns an empty string.
		/// </summary>
        #endregion PrimitiveDoc
		[CreateDefault]
		public static string CreateDefault()
        {
			var value = string.Empty;
			return value;
        }
        #region PrimitiveDoc
        /// <summary>
        /// Replace
        /// </summary>
        /// <remarks>
        /// Tags: string, text
        /// </remarks>
        #endregion PrimitiveDoc
		public static string Replace(string Input_In, string Old_Value_In, string New_Value_In)
		{
			// String.Replace throws on an empty old value, so a zero length skips the call and
			// returns the input unchanged. A null Old_Value_In fails here at Length.
			var pinIn_dans0_3 = Old_Value_In.Length;
			var pinIn_dans1_3 = 0;
			var condition_dans2_3 = pinIn_dans0_3 > pinIn_dans1_3;
			string BranchOut_1;
			if (condition_dans2_3)
			{
				var pinOut_dans0_dans3_10 = Input_In.Replace(Old_Value_In, New_Value_In);
				BranchOut_1 = pinOut_dans0_dans3_10;
			}
			else
			{
				BranchOut_1 = Input_In;
			}
			return BranchOut_1;
		}
		public static Spread<string> Split_Count(string Input_In, int Count_In)
		{
			// A count of zero or below returns an empty spread, which also keeps DivRem from
			// dividing by zero.
			var pinIn_dans8_2 = 0;
			var condition_dans9_2 = Count_In > pinIn_dans8_2;
			If_43_1 pinOut_2;
			var If_43_1_MGr = VL.Lib.Primitive.IfRegion.ImmutableManager<If_43_1>.Default;
			var state = If_43_1_MGr;
			Spread<string> BranchOut_1;
			if (condition_dans9_2)
			{
				if (!state.GetState(out pinOut_2))
				{
					pinOut_2 = new If_43_1(NodeContext.Default, VLObject.NewIdentity(), _VL_Collections_.Collections.Spread._Operations_.CreateDefault<string>());
				}
				var pinIn_dans10_3 = Input_In.Length;
				int pinIn_dans15_11;
				// The quotient is the number of full chunks and the remainder is the length of the
				// leftover tail. For "abcdefg" with count 3, the quotient is 2 and the remainder
				// is 1.
				var pinOut_dans0_dans13_3 = global::System.Math.DivRem(pinIn_dans10_3, Count_In, out pinIn_dans15_11);
				Spread<string> pinOut_dans1_dans13_3;
				Spread<string> BeginSbOutput;
				{
					int CV_dans20_1 = 0;
					// The spread kept in the state object is the builder's starting point; 16 is
					// passed as its capacity argument.
					CollectionBuilders.SpreadBuilder<string> sb_dans21_1 = CollectionBuilders.GetBuilder<string>(pinOut_2.__splicer__71439, 16);
					try
					{
						for (int i_dans22_1 = 0; (i_dans22_1 < pinOut_dans0_dans13_3); i_dans22_1 += 1)
						{
							// CV_dans20_1 is the running start offset. It advances by Count_In
							// each pass, so in the example the chunks are "abc" at 0 and "def" at
							// 3.
							var pinOut_dans0_dans24_1 = Input_In.Substring(CV_dans20_1, Count_In);
							var pinOut_dans1_dans24_1 = (CV_dans20_1 + Count_In);
							sb_dans21_1.Add(pinOut_dans0_dans24_1);
							CV_dans20_1 = pinOut_dans1_dans24_1;
						}
					}
					finally
					{
						// Commit runs in finally, so the builder is committed even if Substring
						// throws.
						BeginSbOutput = sb_dans21_1.Commit();
					}
					// This runs even when the remainder is 0, where Substring(length, 0) simply
					// yields an empty string. In the example it yields "g" from offset 6.
					var pinOut_dans0_dans31_2 = Input_In.Substring(CV_dans20_1, pinIn_dans15_11);
					var pinIn_dans7_dans32_17 = 0;
					var condition_dans8_dans32_17 = pinIn_dans15_11 > pinIn_dans7_dans32_17;
					Spread<string> BranchOut_dans3_dans32_10;
					// The tail is appended only when it is non-empty, giving "abc", "def", "g".
					// For "abcdef" the result is just the two full chunks.
					if (condition_dans8_dans32_17)
					{
						var pinIn_dans4_dans33_11 = pinOut_dans0_dans31_2;
						var pinIn_dans5_dans33_11 = BeginSbOutput;
						var pinOut_dans0_dans33_11 = SpreadNodes.Add<string>(pinIn_dans5_dans33_11, pinIn_dans4_dans33_11);
						BranchOut_dans3_dans32_10 = pinOut_dans0_dans33_11;
					}
					else
					{
						BranchOut_dans3_dans32_10 = BeginSbOutput;
					}
					pinOut_dans1_dans13_3 = BranchOut_dans3_dans32_10;
				}
				BranchOut_1 = pinOut_dans1_dans13_3;
				// Only the full-chunk spread, without the tail, is stored back into the state
				// object.
				state = state.Update(pinOut_2.__With__(BeginSbOutput));
			}
			else
			{
				BranchOut_1 = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<string>();
			}
			return BranchOut_1;
		}
		public static Spread<string> Split_String(string Input_In, string Separator_In, StringSplitOptions Options_In)
		{
			// The single separator is wrapped into a one-element array for the
			// String.Split(string[], StringSplitOptions) overload.
			var Advanced_dans0_1 = _VL_Collections_.Collections.Mutable.MutableArray.Advanced._Operations_.ToArray<string>(Separator_In);
			var result_dans1_1 = Input_In.Split(Advanced_dans0_1, Options_In);
			var enumerable_dans2_1 = (IEnumerable<string>)result_dans1_1;
			var Spread_Static_dans3_1 = Spread.ToSpread(enumerable_dans2_1);
			return Spread_Static_dans3_1;
		}
		public static Spread<string> Split_Strings<T>(string Input_In, T Separators_In, StringSplitOptions Options_In)
			where T : IEnumerable<string>
		{
			// The generic enumerable is copied to an array because String.Split takes a string
			// array.
			var enumerable_dans37_1 = (IEnumerable<string>)Separators_In;
			var Enumerable_Static_dans30_1 = EnumerableNodes.ToArray<string>(enumerable_dans37_1);
			var result_dans31_1 = Input_In.Split(Enumerable_Static_dans30_1, Options_In);
			var enumerable_dans32_1 = (IEnumerable<string>)result_dans31_1;
			var Spread_Static_dans33_1 = Spread.ToSpread(enumerable_dans32_1);
			return Spread_Static_dans33_1;
		}
		public static string Trim_Char(string Input_In, char Trim_Char_In)
		{
			// The single character is wrapped into an array for the params-array Trim overload.
			// TrimEnd and TrimStart below follow the same pattern.
			var Advanced_dans0_3 = _VL_Collections_.Collections.Mutable.MutableArray.Advanced._Operations_.ToArray<char>(Trim_Char_In);
			var result_dans1_3 = Input_In.Trim(Advanced_dans0_3);
			return result_dans1_3;
		}
		public static string Trim_Chars<T>(string Input_In, T Trim_Chars_In)
			where T : IEnumerable<char>
		{
			var enumerable_dans47_1 = (IEnumerable<char>)Trim_Chars_In;
			var Enumerable_Static_dans40_1 = EnumerableNodes.ToArray<char>(enumerable_dans47_1);
			var result_dans41_1 = Input_In.Trim(Enumerable_Static_dans40_1);
			return result_dans41_1;
		}
		public static string TrimEnd_Char(string Input_In, char Trim_Char_In)
		{
			var Advanced_dans0_5 = _VL_Collections_.Collections.Mutable.MutableArray.Advanced._Operations_.ToArray<char>(Trim_Char_In);
			var result_dans1_5 = Input_In.TrimEnd(Advanced_dans0_5);
			return result_dans1_5;
		}
		public static string TrimEnd_Chars<T>(string Input_In, T Trim_Chars_In)
			where T : IEnumerable<char>
		{
			var enumerable_dans48_1 = (IEnumerable<char>)Trim_Chars_In;
			var Enumerable_Static_dans50_1 = EnumerableNodes.ToArray<char>(enumerable_dans48_1);
			var result_dans51_1 = Input_In.TrimEnd(Enumerable_Static_dans50_1);
			return result_dans51_1;
		}
		public static string TrimStart_Char(string Input_In, char Trim_Char_In)
		{
			var Advanced_dans0_7 = _VL_Collections_.Collections.Mutable.MutableArray.Advanced._Operations_.ToArray<char>(Trim_Char_In);
			var result_dans1_7 = Input_In.TrimStart(Advanced_dans0_7);
			return result_dans1_7;
		}
		public static string TrimStart_Chars<T>(string Input_In, T Trim_Chars_In)
			where T : IEnumerable<char>
		{
			var enumerable_dans49_1 = (IEnumerable<char>)Trim_Chars_In;
			var Enumerable_Static_dans60_1 = EnumerableNodes.ToArray<char>(enumerable_dans49_1);
			var result_dans61_1 = Input_In.TrimStart(Enumerable_Static_dans60_1);
			return result_dans61_1;
		}
        #region PrimitiveDoc
        /// <summary>
        /// Splits the string into lines at CR LF, CR or LF.
        /// </summary>
        #endregion PrimitiveDoc
		public static Spread<string> SplitToLines(string Input_In, bool Remove_Empty_Lines_In)
		{
			// "0D" and "0A" are parsed as hex into the CR and LF characters named in the summary.
			var pinIn_dans4_11 = "0D";
			bool bool_dans5_11;
			char Value_Out;
			bool_dans5_11 = VL.Lib.Primitive.IntegerConversions.TryParseHex(pinIn_dans4_11, out Value_Out);
			var ToString_dans7_11 = char.ToString(Value_Out);
			var pinIn_dans11_11 = "0A";
			bool bool_dans12_11;
			char Value_Out_dans0_dans13_11;
			bool_dans12_11 = VL.Lib.Primitive.IntegerConversions.TryParseHex(pinIn_dans11_11, out Value_Out_dans0_dans13_11);
			var ToString_dans14_dans13_11 = char.ToString(Value_Out_dans0_dans13_11);
			var pinOut_dans0_dans0_dans20_11 = VL.Lib.Primitive.StringExtensions.Plus(ToString_dans7_11, ToString_dans14_dans13_11);
			var pinIn_dans20_12 = pinOut_dans0_dans0_dans20_11;
			// CR LF is added before CR and LF alone. At each position String.Split tries its
			// separators in array order, so "a\r\nb" splits once into "a" and "b". With CR first,
			// it would leave an empty entry between them.
			var sb_dans21_12 = CollectionBuilders.GetBuilder<string>(_VL_Collections_.Collections.Spread._Operations_.CreateDefault<string>(), 3);
			sb_dans21_12.Add(pinIn_dans20_12);
			sb_dans21_12.Add(ToString_dans7_11);
			sb_dans21_12.Add(ToString_dans14_dans13_11);
			var pinOut_dans0_dans22_12 = sb_dans21_12.Commit();
			var pinIn_dans13_13 = pinOut_dans0_dans22_12;
			// The built spread is turned into the plain string array that String.Split needs.
			var Cons_dans11_13 = _VL_Collections_.Collections.Spread._Operations_.Cons<string>(pinIn_dans13_13);
			var GetInternalArray_dans12_13 = global::VL.Lib.Collections.Spread.GetInternalArray<string>(Cons_dans11_13);
			var pinIn_dans19_13 = GetInternalArray_dans12_13;
			var pinIn_dans18_13 = RemoveEmptyEntriesSlot;
			var pinIn_dans20_13 = StringSplitOptions.None;
			// Switch returns its second argument for false and its third for true, as ToValue
			// relies on. A true flag therefore selects RemoveEmptyEntries and drops empty lines.
			var pinOut_dans0_dans21_13 = VL.Lib.Control.SwitchNodes.Switch<StringSplitOptions>(Remove_Empty_Lines_In, pinIn_dans20_13, pinIn_dans18_13);
			var result_dans16_13 = Input_In.Split(pinIn_dans19_13, pinOut_dans0_dans21_13);
			var enumerable_dans17_13 = (IEnumerable<string>)result_dans16_13;
			var Spread_Static_dans18_13 = Spread.ToSpread(enumerable_dans17_13);
			return Spread_Static_dans18_13;
		}
		/// <summary>
		/// Deserialized once from its enum name when the type initializes, and reused on every
		/// SplitToLines call.
		/// </summary>
		static private StringSplitOptions RemoveEmptyEntriesSlot = VL.Core.CompilationHelper.Deserialize<global::System.StringSplitOptions>("RemoveEmptyEntries");
		/// <summary>
		/// Immutable state for Split_Count's if-region, holding the spread reused by its builder.
		/// </summary>
		[Serializable]
		[VL.Core.ElementAttribute(TracingId = 71426u, IsImmutable = true)]
		public class If_43_1 : VL.Core.VLObject
		{
			[VL.Core.ElementAttribute(TracingId = 71439u, PersistentId = "JEiHNdNdRYrO3Rq00PveHG", IsAutoGenerated = true)]
			public VL.Lib.Collections.Spread<global::System.String> __splicer__71439;
			public If_43_1(VL.Core.NodeContext context, uint identity, VL.Lib.Collections.Spread<global::System.String> __splicer__71439) : base(context.WithIsImmutable(true), identity)
			{
				this.__splicer__71439 = __splicer__71439;
			}
			public _Operations_.If_43_1 __With__(VL.Lib.Collections.Spread<global::System.String> __splicer__71439)
			{
				if (this.Context.IsImmutable)
				{
					// With an immutable context, a new instance with the same context and identity
					// is returned only when the spread reference differs. Otherwise the same
					// object comes back, so an unchanged spread allocates nothing.
					return (object)__splicer__71439 != (object)this.__splicer__71439 ? new _Operations_.If_43_1(this.Context, this.Identity, __splicer__71439) : this;
				}
				else
				{
					// With a mutable context, the field is overwritten in place.
					this.__splicer__71439 = __splicer__71439;
					return this;
				}
			}
		}
		/// <summary>
		/// Any string counts as parsed: the input is returned unchanged and Success_Out is always
		/// true.
		/// </summary>
		public static string TryParse(string String_In, out bool Success_Out)
		{
			var pinIn_dans1_0 = true;
			Success_Out = pinIn_dans1_0;
			return String_In;
		}
		#region PrimitiveDoc
		/// <summary>
		/// Cleans the given string.
		/// </summary>
		/// <remarks>
		/// Removes empty strings or strings containing whitespaces only.
		/// </remarks>
		#endregion PrimitiveDoc
		public static Spread<string> Clean(Spread<string> Input_In)
		{
			// The index argument is ignored. An entry is kept only when it is not null, empty or
			// all whitespace, so ["a", "", " ", null] becomes ["a"].
			Func<string, int, bool> pinIn_dans44_9 = (Arg_1_In_0, Arg_2_In_1) =>
            {
				var IsWhiteSpace_dans0_dans8_9 = string.IsNullOrWhiteSpace(Arg_1_In_0);
				var bool_op_Negation_dans1_dans8_9 = !IsWhiteSpace_dans0_dans8_9;
				return bool_op_Negation_dans1_dans8_9;
			};
			var pinOut_dans0_dans43_9 = VL.Lib.Collections.SpreadNodes.Where<string>(Input_In, pinIn_dans44_9);
			return pinOut_dans0_dans43_9;
		}
	}
}
