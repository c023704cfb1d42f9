using System;
using System.Collections.Generic;
using VL.Lib.Collections;

namespace _VL_Tokenizer_.IO.Tokenizer.Advanced
{
    /// <summary>
    /// What a tokenizer's splitter found at the start of the buffered data: the token (Has Token),
    /// how many items to take off the buffer (Length), whether to look for another token
    /// (Keep Going) and whether the data ended before a whole token (Incomplete).
    /// </summary>
    [Serializable]
    [VL.Core.ElementAttribute(PersistentId = "Result_C")]
    public class Result_C<T> : VL.Core.VLObject
    {
        public readonly T Token;
        public readonly bool Has_Token;
        public readonly int Length;
        public readonly bool Keep_Going;
        public readonly bool Incomplete;

        public Result_C(VL.Core.NodeContext context, uint identity, T Token, bool Has_Token, int Length, bool Keep_Going, bool Incomplete) : base(context, identity)
        {
            this.Token = Token;
            this.Has_Token = Has_Token;
            this.Length = Length;
            this.Keep_Going = Keep_Going;
            this.Incomplete = Incomplete;
        }

        [VL.Core.CompilerServices.CreateNew]
        public static Result_C<T> Create(VL.Core.NodeContext Node_Context, T Token_In, bool Has_Token_In, int Length_In, bool Keep_Going_In, bool Incomplete_In)
        {
            return new Result_C<T>(Node_Context, VL.Core.VLObject.NewIdentity(), Token_In, Has_Token_In, Length_In, Keep_Going_In, Incomplete_In);
        }

        [VL.Core.CompilerServices.CreateDefault]
        public static Result_C<T> CreateDefault<TWitness>()
            where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            default(TWitness).CreateDefault(out T token);
            return new Result_C<T>(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), token, false, 0, false, true);
        }
    }

    [Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static partial class _Operations_
    {
        /// <summary>
        /// Whether the separator occurs in the input, and the index of its first occurrence
        /// (-1 if not; an empty separator is never found).
        /// </summary>
        public static bool Contains<T>(IEnumerable<T> Input_In, IEnumerable<T> Separator_In, out int Index_Out)
        {
            var input = Input_In as IReadOnlyList<T> ?? new List<T>(Input_In ?? Array.Empty<T>());
            var separator = Separator_In as IReadOnlyList<T> ?? new List<T>(Separator_In ?? Array.Empty<T>());
            Index_Out = IndexOf(input, separator, 0);
            return Index_Out >= 0;
        }

        internal static int IndexOf<T>(IReadOnlyList<T> input, IReadOnlyList<T> separator, int start)
        {
            if (separator.Count == 0)
                return -1;
            var comparer = EqualityComparer<T>.Default;
            for (int i = start; i <= input.Count - separator.Count; i++)
            {
                int j = 0;
                while (j < separator.Count && comparer.Equals(input[i + j], separator[j]))
                    j++;
                if (j == separator.Count)
                    return i;
            }
            return -1;
        }
    }
}

namespace _VL_Tokenizer_.IO.Advanced
{
    using _VL_Tokenizer_.IO.Tokenizer.Advanced;

    /// <summary>
    /// The tokenizer all tokenizers are built on: it keeps the items that did not yet make a whole
    /// token, appends the new data, and hands the buffer to the splitter again and again, taking
    /// off what it consumed, as long as it finds tokens.
    /// </summary>
    [Serializable]
    [VL.Core.ElementAttribute(PersistentId = "MRphnhx21MGPjqWD1DrR3L")]
    public class Tokenizer_MRphnhx21MGPjqWD1DrR3L<T> : VL.Core.VLObject
    {
        public SpreadBuilder<T> Buffer;

        public Tokenizer_MRphnhx21MGPjqWD1DrR3L(VL.Core.NodeContext context, uint identity, SpreadBuilder<T> Buffer) : base(context, identity)
        {
            this.Buffer = Buffer;
        }

        public Tokenizer_MRphnhx21MGPjqWD1DrR3L<T> __With__(SpreadBuilder<T> Buffer)
        {
            if (Context.IsImmutable)
                return ReferenceEquals(Buffer, this.Buffer) ? this : new Tokenizer_MRphnhx21MGPjqWD1DrR3L<T>(Context, Identity, Buffer);
            this.Buffer = Buffer;
            return this;
        }

        [VL.Core.CompilerServices.CreateNew]
        public static Tokenizer_MRphnhx21MGPjqWD1DrR3L<T> Create<TWitness>(VL.Core.NodeContext Node_Context)
            where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<SpreadBuilder<T>>
        {
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            default(TWitness).CreateDefault(out SpreadBuilder<T> buffer);
            return new Tokenizer_MRphnhx21MGPjqWD1DrR3L<T>(Node_Context, VL.Core.VLObject.NewIdentity(), buffer);
        }

        /// <summary>
        /// Reset drops the buffered items before the new data goes in. Status tells how many
        /// tokens were found and how many items wait for the rest of a token.
        /// </summary>
        public Tokenizer_MRphnhx21MGPjqWD1DrR3L<T> Update<TWitness, TSeq, T1>(TSeq Data_In, bool Reset_In, Func<SpreadBuilder<T>, Result_C<T1>> Splitter_In, out Spread<T1> Result_Out, out string Status_Out)
            where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<SpreadBuilder<T1>>
            where TSeq : IEnumerable<T>
        {
            // An immutable context must not see the old buffer change.
            var buffer = Reset_In ? new SpreadBuilder<T>() : (Context.IsImmutable ? Copy(Buffer) : Buffer ?? new SpreadBuilder<T>());
            if (Data_In != null)
                buffer.AddRange(Data_In);
            default(TWitness).CreateDefault(out SpreadBuilder<T1> tokens);
            tokens = tokens ?? new SpreadBuilder<T1>();
            while (buffer.Count > 0)
            {
                var result = Splitter_In(buffer);
                if (result == null)
                    break;
                if (result.Length > 0)
                    buffer.RemoveRange(0, Math.Min(result.Length, buffer.Count));
                if (result.Has_Token)
                    tokens.Add(result.Token);
                if (!result.Keep_Going || result.Length <= 0)
                    break;
            }
            Result_Out = tokens.ToSpread();
            Status_Out = $"{tokens.Count} token(s), {buffer.Count} item(s) waiting";
            return __With__(buffer);
        }

        static SpreadBuilder<T> Copy(SpreadBuilder<T> source)
        {
            var copy = new SpreadBuilder<T>();
            if (source != null)
                copy.AddRange(source);
            return copy;
        }

        [VL.Core.CompilerServices.CreateDefault]
        public static Tokenizer_MRphnhx21MGPjqWD1DrR3L<T> CreateDefault<TWitness>()
            where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<SpreadBuilder<T>>
        {
            default(TWitness).CreateDefault(out SpreadBuilder<T> buffer);
            return new Tokenizer_MRphnhx21MGPjqWD1DrR3L<T>(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), buffer);
        }
    }
}

namespace _VL_Tokenizer_.IO.Tokenizer.Advanced
{
    using System.Linq;

    public static partial class _Operations_
    {
        /// <summary>
        /// The input after its length in Byte Count bytes (big or little endian): what
        /// Tokenizer (LengthPrefix) cuts apart again.
        /// </summary>
        public static Spread<byte> PrefixLength(IEnumerable<byte> Input_In, bool Big_Endian_In, int Byte_Count_In)
        {
            var input = (Input_In ?? Array.Empty<byte>()).ToArray();
            var count = Math.Max(0, Math.Min(Byte_Count_In, 8));
            var prefix = new byte[count];
            ulong length = (ulong)input.Length;
            for (int i = 0; i < count; i++)
            {
                prefix[Big_Endian_In ? count - 1 - i : i] = (byte)(length & 0xFF);
                length >>= 8;
            }
            return Spread.Create(prefix.Concat(input).ToArray());
        }

        /// <summary>
        /// The input followed by the postfix: what Tokenizer (Postfix) cuts apart again.
        /// </summary>
        public static Spread<byte> PostfixBytes(IEnumerable<byte> Input_In, IEnumerable<byte> Postfix_In)
            => Spread.Create((Input_In ?? Array.Empty<byte>()).Concat(Postfix_In ?? Array.Empty<byte>()).ToArray());

        /// <summary>
        /// The input between prefix and postfix: what Tokenizer (Frame) cuts apart again.
        /// </summary>
        public static Spread<byte> FrameBytes(IEnumerable<byte> Input_In, IEnumerable<byte> Prefix_In, IEnumerable<byte> Postfix_In)
            => Spread.Create((Prefix_In ?? Array.Empty<byte>()).Concat(Input_In ?? Array.Empty<byte>()).Concat(Postfix_In ?? Array.Empty<byte>()).ToArray());
    }
}
