/*
 * Tests for the byte tokenizers (postfix, fixed length, length prefix and frame) and for Enqueue.
 * Each test feeds ASCII bytes over several updates to show that bytes left over from one update
 * join the next. The tokenizer updates pass the W witness and an identity selector, t => t. Text
 * turns the resulting tokens back into strings for the checks.
 */
using System;
using System.Linq;
using _VL_Tokenizer_.IO;
using VL.Core;
using VL.Lib.Collections;
using Xunit;
using Adaptive = _CoreLibBasics_.Primitive.Advanced.Adaptive;

namespace CoreLib.Tests
{
    public class TokenizerTests
    {
        /// <summary>
        /// The defaults a patch hands the byte tokenizers (as 068's witnesses do).
        /// </summary>
        struct W : Adaptive.IAdaptiveCreateDefault<Spread<byte>>, Adaptive.IAdaptiveCreateDefault<SpreadBuilder<Spread<byte>>>,
            Adaptive.IAdaptiveCreateDefault<Func<SpreadBuilder<byte>, _VL_Tokenizer_.IO.Tokenizer.Advanced.Result_C<Spread<byte>>>>
        {
            /// <summary>
            /// The defaults are an empty byte spread, a new builder of byte spreads, and a null
            /// result function.
            /// </summary>
            public void CreateDefault(out Spread<byte> Output) => Output = Spread<byte>.Empty;

            public void CreateDefault(out SpreadBuilder<Spread<byte>> Output) => Output = new SpreadBuilder<Spread<byte>>();

            public void CreateDefault(out Func<SpreadBuilder<byte>, _VL_Tokenizer_.IO.Tokenizer.Advanced.Result_C<Spread<byte>>> Output) => Output = null;
        }

        static NodeContext Context(uint id) => NodeContext.Default.CreateSubContext(id);

        /// <summary>
        /// Each char is cast to one byte, so these helpers only round-trip ASCII text; Text does
        /// the reverse cast.
        /// </summary>
        static Spread<byte> Bytes(string s) => Spread.Create(s.Select(c => (byte)c).ToArray());

        static string[] Text(Spread<Spread<byte>> tokens) => tokens.Select(t => new string(t.Select(b => (char)b).ToArray())).ToArray();

        [Fact]
        public void Postfix_CutsAtTheMarkerAcrossUpdates()
        {
            var tokenizer = Tokenizer_Postfix_MzjqKVRPaSGPzFUlLZkwS2.Create(Context(30));
            // "ab;c" with the marker ";" gives "ab", and "c" is kept back.
            tokenizer = tokenizer.Update<W, Spread<byte>, Spread<byte>>(Bytes("ab;c"), Bytes(";"), false, t => t, out var first, out _);
            // The kept "c" joins "d" to give "cd", then "e" ends at the last marker, which leaves
            // nothing pending.
            tokenizer = tokenizer.Update<W, Spread<byte>, Spread<byte>>(Bytes("d;e;"), Bytes(";"), false, t => t, out var second, out _);
            Assert.Equal(new[] { "ab" }, Text(first));
            Assert.Equal(new[] { "cd", "e" }, Text(second));
        }

        [Fact]
        public void Postfix_ResetDropsThePendingBytes()
        {
            var tokenizer = Tokenizer_Postfix_MzjqKVRPaSGPzFUlLZkwS2.Create(Context(31));
            tokenizer = tokenizer.Update<W, Spread<byte>, Spread<byte>>(Bytes("xy"), Bytes(";"), false, t => t, out _, out _);
            // The reset flag drops the pending "xy" before "z;" is read, so the only token is "z".
            tokenizer = tokenizer.Update<W, Spread<byte>, Spread<byte>>(Bytes("z;"), Bytes(";"), true, t => t, out var tokens, out _);
            Assert.Equal(new[] { "z" }, Text(tokens));
        }

        [Fact]
        public void FixedLength_CutsWholeTokensAndKeepsTheRest()
        {
            var tokenizer = Tokenizer_FixedLength_LKYxaM9jcO4OJnzPQrhoC3.Create(Context(32));
            // "abcde" cut into 2-byte tokens gives "ab" and "cd", and "e" is kept back.
            tokenizer = tokenizer.Update<W, Spread<byte>>(Bytes("abcde"), 2, false, t => t, out var first, out _);
            // The kept "e" and the new "f" make the whole token "ef".
            tokenizer = tokenizer.Update<W, Spread<byte>>(Bytes("f"), 2, false, t => t, out var second, out _);
            Assert.Equal(new[] { "ab", "cd" }, Text(first));
            Assert.Equal(new[] { "ef" }, Text(second));
        }

        [Fact]
        public void LengthPrefix_ReadsTheTokensItsSerializerWrites()
        {
            // Each token gets a 2-byte length prefix with the high byte first, as the check of the
            // first two bytes below shows for the 5 bytes of "hello".
            var data = _VL_Tokenizer_.IO.Tokenizer.Advanced._Operations_.PrefixLength(Bytes("hello"), true, 2)
                .Concat(_VL_Tokenizer_.IO.Tokenizer.Advanced._Operations_.PrefixLength(Bytes("ab"), true, 2)).ToArray();
            var tokenizer = Tokenizer_LengthPrefix_EHaocYFxIJ1PQgRGnuwmo9.Create(Context(33));
            // The first four bytes are the prefix and only two bytes of "hello", which is not a
            // whole token, so nothing comes out yet.
            tokenizer = tokenizer.Update<W, Spread<byte>>(data.Take(4), 2, true, false, t => t, out var first, out _);
            // The rest completes "hello" and holds all of "ab", so both come out in this update.
            tokenizer = tokenizer.Update<W, Spread<byte>>(data.Skip(4), 2, true, false, t => t, out var second, out _);
            Assert.Equal(new byte[] { 0, 5 }, data.Take(2));
            Assert.Empty(first);
            Assert.Equal(new[] { "hello", "ab" }, Text(second));
        }

        [Fact]
        public void Frame_TakesWhatIsBetweenPrefixAndPostfixAndSkipsNoise()
        {
            // The data is noise, then "one" framed by < and >, then an open frame "<tw".
            var data = Bytes("noise").Concat(_VL_Tokenizer_.IO.Tokenizer.Advanced._Operations_.FrameBytes(Bytes("one"), Bytes("<"), Bytes(">"))).Concat(Bytes("<tw"));
            var tokenizer = Tokenizer_Frame_S9LmNU1FHynOjIAYRsBjPm.Create(Context(34));
            // The noise before the first prefix is skipped, "one" is taken, and "<tw" waits for
            // its postfix.
            tokenizer = tokenizer.Update<W, Spread<byte>, Spread<byte>, Spread<byte>>(data, Bytes("<"), Bytes(">"), false, t => t, out var first, out _);
            // "o>" completes the pending frame, which gives "two".
            tokenizer = tokenizer.Update<W, Spread<byte>, Spread<byte>, Spread<byte>>(Bytes("o>"), Bytes("<"), Bytes(">"), false, t => t, out var second, out _);
            Assert.Equal(new[] { "one" }, Text(first));
            Assert.Equal(new[] { "two" }, Text(second));
        }

        [Fact]
        public void Enqueue_HandsOutOneItemPerUpdate()
        {
            // The queue is made with Q as the witness for its default output.
            var queue = Enqueue_EZxYNMIvTZjLQujOZS3v4o<Spread<byte>>.Create<Q>(Context(35));
            // Two items go in, but each update hands out only one: "a" now, "b" on the next
            // update, then nothing.
            queue = queue.Update<W, Spread<Spread<byte>>>(Spread.Create(Bytes("a"), Bytes("b")), false, out var first);
            queue = queue.Update<W, Spread<Spread<byte>>>(Spread<Spread<byte>>.Empty, false, out var second);
            queue = queue.Update<W, Spread<Spread<byte>>>(Spread<Spread<byte>>.Empty, false, out var third);
            // Each output is a single byte spread, so it is wrapped in a spread for Text.
            Assert.Equal("a", Text(Spread.Create(first))[0]);
            Assert.Equal("b", Text(Spread.Create(second))[0]);
            Assert.Empty(third);
        }

        /// <summary>
        /// Q supplies an empty spread of byte spreads as the default.
        /// </summary>
        struct Q : Adaptive.IAdaptiveCreateDefault<Spread<Spread<byte>>>
        {
            public void CreateDefault(out Spread<Spread<byte>> Output) => Output = Spread<Spread<byte>>.Empty;
        }
    }
}
