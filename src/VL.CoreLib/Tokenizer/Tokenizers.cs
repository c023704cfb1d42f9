/*
 * The three byte tokenizers here each keep an inner Tokenizer_MRphnhx21MGPjqWD1DrR3L<byte>. On
 * every Update they build a splitter closure from their current inputs and hand it to the inner
 * Update, which buffers the bytes, calls the splitter while it returns Keep Going with a positive
 * Length, and removes what each result consumed. A splitter that needs more data returns Length 0;
 * this ends the round and leaves the bytes buffered for the next update.
 * Enqueue_EZxYNMIvTZjLQujOZS3v4o keeps its queue as a Spread rebuilt on each update. Tokens.Slice
 * copies token bytes out of the buffer, and Bytes gives each inner tokenizer an empty buffer.
 */
using System;
using System.Collections.Generic;
using VL.Core;
using VL.Lib.Collections;
using _VL_Tokenizer_.IO.Tokenizer.Advanced;
using _VL_Tokenizer_.IO.Advanced;
using IAdaptiveCreateDefault = _CoreLibBasics_.Primitive.Advanced.Adaptive;

namespace _VL_Tokenizer_.IO
{
    /// <summary>
    /// Cuts the incoming bytes into tokens of Length bytes each; bytes short of a whole token wait
    /// for the next data.
    /// </summary>
    [Serializable]
    [VL.Core.ElementAttribute(PersistentId = "LKYxaM9jcO4OJnzPQrhoC3")]
    public class Tokenizer_FixedLength_LKYxaM9jcO4OJnzPQrhoC3 : VLObject
    {
        /// <summary>
        /// Carries the buffered bytes from one update to the next.
        /// </summary>
        public Tokenizer_MRphnhx21MGPjqWD1DrR3L<byte> Tokenizer;

        public Tokenizer_FixedLength_LKYxaM9jcO4OJnzPQrhoC3(NodeContext context, uint identity, Tokenizer_MRphnhx21MGPjqWD1DrR3L<byte> Tokenizer) : base(context, identity)
        {
            this.Tokenizer = Tokenizer;
        }

        /// <summary>
        /// In an immutable context a changed inner tokenizer yields a new instance with the same
        /// context and identity; otherwise the field is overwritten and this instance is returned.
        /// The other classes here follow the same rule.
        /// </summary>
        public Tokenizer_FixedLength_LKYxaM9jcO4OJnzPQrhoC3 __With__(Tokenizer_MRphnhx21MGPjqWD1DrR3L<byte> Tokenizer)
        {
            if (Context.IsImmutable)
                return ReferenceEquals(Tokenizer, this.Tokenizer) ? this : new Tokenizer_FixedLength_LKYxaM9jcO4OJnzPQrhoC3(Context, Identity, Tokenizer);
            this.Tokenizer = Tokenizer;
            return this;
        }

        [VL.Core.CompilerServices.CreateNew]
        public static Tokenizer_FixedLength_LKYxaM9jcO4OJnzPQrhoC3 Create(NodeContext Node_Context)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            // The inner tokenizer gets a sub-context of this node's context and an empty buffer
            // from Bytes.
            return new Tokenizer_FixedLength_LKYxaM9jcO4OJnzPQrhoC3(Node_Context, NewIdentity(), Tokenizer_MRphnhx21MGPjqWD1DrR3L<byte>.Create<Bytes>(Node_Context.CreateSubContext(1u)));
        }

        /// <summary>
        /// Example with Length 4 and 10 buffered bytes: the splitter yields bytes 0 to 3, then 4 to
        /// 7, each consuming 4. With 2 bytes left it returns Length 0, so the status reads "2
        /// token(s), 2 item(s) waiting". A Length of 0 or less never yields a token, and all data
        /// stays buffered.
        /// </summary>
        public Tokenizer_FixedLength_LKYxaM9jcO4OJnzPQrhoC3 Update<TWitness, T1>(IEnumerable<byte> Data_In, int Length_In, bool Reset_In, Func<Spread<byte>, T1> Objectify_In, out Spread<T1> Result_Out, out string Status_Out)
            where TWitness : struct, IAdaptiveCreateDefault.IAdaptiveCreateDefault<SpreadBuilder<T1>>, IAdaptiveCreateDefault.IAdaptiveCreateDefault<T1>
        {
            // Captured so the closure builds its results in this node's context.
            var context = Context;
            Func<SpreadBuilder<byte>, Result_C<T1>> splitter = buffer =>
            {
                if (Length_In > 0 && buffer.Count >= Length_In)
                    return Result_C<T1>.Create(context, Objectify_In(Tokens.Slice(buffer, 0, Length_In)), true, Length_In, true, false);
                // Placeholder token; the result has no token, so it is never added.
                default(TWitness).CreateDefault(out T1 none);
                return Result_C<T1>.Create(context, none, false, 0, true, true);
            };
            // TWitness supplies both the empty token list of the inner tokenizer and the
            // placeholder token above.
            var tokenizer = Tokenizer.Update<TWitness, IEnumerable<byte>, T1>(Data_In, Reset_In, splitter, out Result_Out, out Status_Out);
            return __With__(tokenizer);
        }

        [VL.Core.CompilerServices.CreateDefault]
        public static Tokenizer_FixedLength_LKYxaM9jcO4OJnzPQrhoC3 CreateDefault()
        {
            return new Tokenizer_FixedLength_LKYxaM9jcO4OJnzPQrhoC3(NodeContext.Default, NewIdentity(), Tokenizer_MRphnhx21MGPjqWD1DrR3L<byte>.CreateDefault<Bytes>());
        }
    }

    /// <summary>
    /// Cuts the incoming bytes into tokens that each start with a length: Length Byte Count bytes
    /// (little or big endian) telling how many bytes of token follow.
    /// </summary>
    [Serializable]
    [VL.Core.ElementAttribute(PersistentId = "EHaocYFxIJ1PQgRGnuwmo9")]
    public class Tokenizer_LengthPrefix_EHaocYFxIJ1PQgRGnuwmo9 : VLObject
    {
        public Tokenizer_MRphnhx21MGPjqWD1DrR3L<byte> Tokenizer;

        public Tokenizer_LengthPrefix_EHaocYFxIJ1PQgRGnuwmo9(NodeContext context, uint identity, Tokenizer_MRphnhx21MGPjqWD1DrR3L<byte> Tokenizer) : base(context, identity)
        {
            this.Tokenizer = Tokenizer;
        }

        public Tokenizer_LengthPrefix_EHaocYFxIJ1PQgRGnuwmo9 __With__(Tokenizer_MRphnhx21MGPjqWD1DrR3L<byte> Tokenizer)
        {
            if (Context.IsImmutable)
                return ReferenceEquals(Tokenizer, this.Tokenizer) ? this : new Tokenizer_LengthPrefix_EHaocYFxIJ1PQgRGnuwmo9(Context, Identity, Tokenizer);
            this.Tokenizer = Tokenizer;
            return this;
        }

        [VL.Core.CompilerServices.CreateNew]
        public static Tokenizer_LengthPrefix_EHaocYFxIJ1PQgRGnuwmo9 Create(NodeContext Node_Context)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new Tokenizer_LengthPrefix_EHaocYFxIJ1PQgRGnuwmo9(Node_Context, NewIdentity(), Tokenizer_MRphnhx21MGPjqWD1DrR3L<byte>.Create<Bytes>(Node_Context.CreateSubContext(1u)));
        }

        public Tokenizer_LengthPrefix_EHaocYFxIJ1PQgRGnuwmo9 Update<TWitness, T1>(IEnumerable<byte> Data_In, int Length_Byte_Count_In, bool Length_Big_Endian_In, bool Reset_In, Func<Spread<byte>, T1> Objectify_In, out Spread<T1> Result_Out, out string Status_Out)
            where TWitness : struct, IAdaptiveCreateDefault.IAdaptiveCreateDefault<SpreadBuilder<T1>>, IAdaptiveCreateDefault.IAdaptiveCreateDefault<T1>
        {
            var context = Context;
            // Clamped to 0..8 so the length fits in a ulong; a prefix length of 0 never yields a
            // token.
            var prefixLength = Math.Max(0, Math.Min(Length_Byte_Count_In, 8));
            Func<SpreadBuilder<byte>, Result_C<T1>> splitter = buffer =>
            {
                if (prefixLength > 0 && buffer.Count >= prefixLength)
                {
                    ulong length = 0;
                    for (int i = 0; i < prefixLength; i++)
                    {
                        // Bytes are folded in most significant first: big endian reads them in
                        // order, little endian from the last prefix byte back. Example with the 2
                        // prefix bytes 03 00: little endian reads 00 then 03, giving 3; big endian
                        // gives 768.
                        var b = buffer[Length_Big_Endian_In ? i : prefixLength - 1 - i];
                        length = (length << 8) | b;
                    }
                    // The bound keeps prefixLength plus length within int; a larger length,
                    // possible with more than 4 prefix bytes, never yields a token. A length of 0
                    // still consumes the prefix and yields an empty token.
                    if (length <= int.MaxValue - (ulong)prefixLength && buffer.Count - prefixLength >= (int)length)
                        return Result_C<T1>.Create(context, Objectify_In(Tokens.Slice(buffer, prefixLength, (int)length)), true, prefixLength + (int)length, true, false);
                }
                default(TWitness).CreateDefault(out T1 none);
                return Result_C<T1>.Create(context, none, false, 0, true, true);
            };
            var tokenizer = Tokenizer.Update<TWitness, IEnumerable<byte>, T1>(Data_In, Reset_In, splitter, out Result_Out, out Status_Out);
            return __With__(tokenizer);
        }

        [VL.Core.CompilerServices.CreateDefault]
        public static Tokenizer_LengthPrefix_EHaocYFxIJ1PQgRGnuwmo9 CreateDefault()
        {
            return new Tokenizer_LengthPrefix_EHaocYFxIJ1PQgRGnuwmo9(NodeContext.Default, NewIdentity(), Tokenizer_MRphnhx21MGPjqWD1DrR3L<byte>.CreateDefault<Bytes>());
        }
    }

    /// <summary>
    /// Cuts out the tokens framed by a prefix and a postfix; bytes before a prefix are dropped,
    /// the markers are not part of the token.
    /// </summary>
    [Serializable]
    [VL.Core.ElementAttribute(PersistentId = "S9LmNU1FHynOjIAYRsBjPm")]
    public class Tokenizer_Frame_S9LmNU1FHynOjIAYRsBjPm : VLObject
    {
        public Tokenizer_MRphnhx21MGPjqWD1DrR3L<byte> Tokenizer;

        public Tokenizer_Frame_S9LmNU1FHynOjIAYRsBjPm(NodeContext context, uint identity, Tokenizer_MRphnhx21MGPjqWD1DrR3L<byte> Tokenizer) : base(context, identity)
        {
            this.Tokenizer = Tokenizer;
        }

        public Tokenizer_Frame_S9LmNU1FHynOjIAYRsBjPm __With__(Tokenizer_MRphnhx21MGPjqWD1DrR3L<byte> Tokenizer)
        {
            if (Context.IsImmutable)
                return ReferenceEquals(Tokenizer, this.Tokenizer) ? this : new Tokenizer_Frame_S9LmNU1FHynOjIAYRsBjPm(Context, Identity, Tokenizer);
            this.Tokenizer = Tokenizer;
            return this;
        }

        [VL.Core.CompilerServices.CreateNew]
        public static Tokenizer_Frame_S9LmNU1FHynOjIAYRsBjPm Create(NodeContext Node_Context)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new Tokenizer_Frame_S9LmNU1FHynOjIAYRsBjPm(Node_Context, NewIdentity(), Tokenizer_MRphnhx21MGPjqWD1DrR3L<byte>.Create<Bytes>(Node_Context.CreateSubContext(1u)));
        }

        public Tokenizer_Frame_S9LmNU1FHynOjIAYRsBjPm Update<TWitness, TPrefix, TPostfix, T1>(IEnumerable<byte> Data_In, TPrefix Prefix_In, TPostfix Postfix_In, bool Reset_In, Func<Spread<byte>, T1> Objectify_In, out Spread<T1> Result_Out, out string Status_Out)
            where TWitness : struct, IAdaptiveCreateDefault.IAdaptiveCreateDefault<SpreadBuilder<T1>>, IAdaptiveCreateDefault.IAdaptiveCreateDefault<T1>
            where TPrefix : IEnumerable<byte>
            where TPostfix : IEnumerable<byte>
        {
            var context = Context;
            // Copied once per update into lists, which IndexOf can index and the closure reuses on
            // every call; a null marker counts as empty.
            var prefix = new List<byte>((IEnumerable<byte>)Prefix_In ?? Array.Empty<byte>());
            var postfix = new List<byte>((IEnumerable<byte>)Postfix_In ?? Array.Empty<byte>());
            Func<SpreadBuilder<byte>, Result_C<T1>> splitter = buffer =>
            {
                default(TWitness).CreateDefault(out T1 none);
                // With an empty prefix or postfix no frame can be found, so every byte stays
                // buffered.
                if (prefix.Count == 0 || postfix.Count == 0)
                    return Result_C<T1>.Create(context, none, false, 0, true, true);
                var start = global::_VL_Tokenizer_.IO.Tokenizer.Advanced._Operations_.IndexOf(buffer, prefix, 0);
                if (start < 0)
                {
                    // Nothing here can begin a frame except a partial prefix at the end.
                    var drop = Math.Max(0, buffer.Count - (prefix.Count - 1));
                    // Example with a 3-byte prefix and 10 bytes holding none: 8 are dropped and
                    // the last 2 kept, as they may begin a prefix. On the next call nothing is
                    // found, drop is 0, and the round ends.
                    return drop > 0 ? DropOnly(context, none, drop) : Result_C<T1>.Create(context, none, false, 0, true, true);
                }
                // The postfix is searched only after the prefix, so their bytes never overlap.
                var end = global::_VL_Tokenizer_.IO.Tokenizer.Advanced._Operations_.IndexOf(buffer, postfix, start + prefix.Count);
                if (end < 0)
                    return start > 0 ? DropOnly(context, none, start) : Result_C<T1>.Create(context, none, false, 0, true, true);
                var tokenStart = start + prefix.Count;
                var token = Objectify_In(Tokens.Slice(buffer, tokenStart, end - tokenStart));
                // Example with prefix [1] and postfix [2] over 9 1 5 6 2 7: start is 1 and end is
                // 4, the token is 5 6, and 5 bytes are consumed. The next call drops the 7, which
                // cannot begin a prefix.
                return Result_C<T1>.Create(context, token, true, end + postfix.Count, true, false);
            };
            var tokenizer = Tokenizer.Update<TWitness, IEnumerable<byte>, T1>(Data_In, Reset_In, splitter, out Result_Out, out Status_Out);
            return __With__(tokenizer);
        }

        // Takes off bytes that cannot belong to a frame and asks the splitter again, without a token.
        static Result_C<T1> DropOnly<T1>(NodeContext context, T1 none, int count) => Result_C<T1>.Create(context, none, false, count, true, true);

        [VL.Core.CompilerServices.CreateDefault]
        public static Tokenizer_Frame_S9LmNU1FHynOjIAYRsBjPm CreateDefault()
        {
            return new Tokenizer_Frame_S9LmNU1FHynOjIAYRsBjPm(NodeContext.Default, NewIdentity(), Tokenizer_MRphnhx21MGPjqWD1DrR3L<byte>.CreateDefault<Bytes>());
        }
    }

    /// <summary>
    /// A queue that takes a batch of items per update and hands out one item per update (the
    /// witness's default while it is empty); Reset empties it before the new items go in.
    /// </summary>
    [Serializable]
    [VL.Core.ElementAttribute(PersistentId = "EZxYNMIvTZjLQujOZS3v4o")]
    public class Enqueue_EZxYNMIvTZjLQujOZS3v4o<T> : VLObject
    {
        /// <summary>
        /// The waiting items; replaced by a new spread on every update.
        /// </summary>
        public Spread<T> Queue;

        public Enqueue_EZxYNMIvTZjLQujOZS3v4o(NodeContext context, uint identity, Spread<T> Queue) : base(context, identity)
        {
            this.Queue = Queue;
        }

        public Enqueue_EZxYNMIvTZjLQujOZS3v4o<T> __With__(Spread<T> Queue)
        {
            if (Context.IsImmutable)
                return ReferenceEquals(Queue, this.Queue) ? this : new Enqueue_EZxYNMIvTZjLQujOZS3v4o<T>(Context, Identity, Queue);
            this.Queue = Queue;
            return this;
        }

        [VL.Core.CompilerServices.CreateNew]
        public static Enqueue_EZxYNMIvTZjLQujOZS3v4o<T> Create<TWitness>(NodeContext Node_Context)
            where TWitness : struct, IAdaptiveCreateDefault.IAdaptiveCreateDefault<Spread<T>>
        {
            // The witness supplies the starting queue; Update treats a null queue as empty.
            default(TWitness).CreateDefault(out Spread<T> queue);
            return new Enqueue_EZxYNMIvTZjLQujOZS3v4o<T>(Node_Context, NewIdentity(), queue);
        }

        /// <summary>
        /// Builds a new list each call, so the previous spread is never changed. Example: queue a b
        /// with input c gives Result a and queue b c. With Reset the old queue is ignored, so c
        /// alone is output and the queue is left empty.
        /// </summary>
        public Enqueue_EZxYNMIvTZjLQujOZS3v4o<T> Update<TWitness, TSeq>(TSeq Input_In, bool Reset_In, out T Result_Out)
            where TWitness : struct, IAdaptiveCreateDefault.IAdaptiveCreateDefault<T>
            where TSeq : IEnumerable<T>
        {
            var queue = new List<T>();
            if (!Reset_In && Queue != null)
                queue.AddRange(Queue);
            if (Input_In != null)
                queue.AddRange(Input_In);
            if (queue.Count > 0)
            {
                Result_Out = queue[0];
                queue.RemoveAt(0);
            }
            else
                default(TWitness).CreateDefault(out Result_Out);
            return __With__(queue.ToSpread());
        }

        [VL.Core.CompilerServices.CreateDefault]
        public static Enqueue_EZxYNMIvTZjLQujOZS3v4o<T> CreateDefault<TWitness>()
            where TWitness : struct, IAdaptiveCreateDefault.IAdaptiveCreateDefault<Spread<T>>
        {
            default(TWitness).CreateDefault(out Spread<T> queue);
            return new Enqueue_EZxYNMIvTZjLQujOZS3v4o<T>(NodeContext.Default, NewIdentity(), queue);
        }
    }

    static class Tokens
    {
        /// <summary>
        /// Copies the bytes into a new spread, so a token does not change when the buffer is later
        /// shortened. start plus count must lie within the buffer, which every splitter here checks
        /// before slicing.
        /// </summary>
        public static Spread<byte> Slice(SpreadBuilder<byte> buffer, int start, int count)
        {
            var bytes = new byte[count];
            for (int i = 0; i < count; i++)
                bytes[i] = buffer[start + i];
            return Spread.Create(bytes);
        }
    }

    /// <summary>
    /// The buffer of the byte tokenizers starts empty.
    /// </summary>
    struct Bytes : IAdaptiveCreateDefault.IAdaptiveCreateDefault<SpreadBuilder<byte>>
    {
        /// <summary>
        /// A new builder on every call, so no two tokenizers created through Bytes share a buffer.
        /// </summary>
        public void CreateDefault(out SpreadBuilder<byte> Output) => Output = new SpreadBuilder<byte>();
    }
}
