/*
 * Tests three tokenizers that cut chunks of bytes, given as stream resource providers, into
 * messages. Bytes wraps an array, Text encodes a string as ASCII, and Texts reads each output
 * token back into a string so results compare as arrays. The postfix and fixed-length cases
 * reassign the returned tokenizer, which carries unfinished bytes into the next chunk.
 */
using System.IO;
using System.Linq;
using System.Text;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;
using VL.Lib.IO;
using Xunit;
using _FENROLIO_Raw_.FENROLIO.Raw;

namespace Apps.Tests
{
    public class RawTokenizerTests
    {
        static IResourceProvider<Stream> Bytes(params byte[] bytes) => StreamUtils.ToStream(bytes, false);

        static IResourceProvider<Stream> Text(string text) => Bytes(Encoding.ASCII.GetBytes(text));

        static string[] Texts(Spread<IResourceProvider<Stream>> tokens) => tokens.Select(t =>
        {
            StreamUtils.ReadAllBytes(t, out var bytes);
            return Encoding.ASCII.GetString(bytes.ToArray());
        }).ToArray();

        [Fact]
        public void PostfixCutsEachMessageAtTheMarkerAndKeepsTheRestForTheNextChunk()
        {
            var tokenizer = Tokenizer_Postfix_BJS8j0jyDJmL2p0HlBKOjQ.CreateDefault();
            // 'ab;cd;e' yields 'ab' and 'cd'. The trailing 'e' has no marker yet and is held until
            // the next chunk 'f;' completes 'ef'.
            tokenizer = tokenizer.Update(Text("ab;cd;e"), Text(";"), false, out var first, out _);
            tokenizer = tokenizer.Update(Text("f;"), Text(";"), false, out var second, out _);
            Assert.Equal(new[] { "ab", "cd" }, Texts(first));
            Assert.Equal(new[] { "ef" }, Texts(second));
        }

        [Fact]
        public void LengthPrefixReadsTheLengthInTheGivenByteOrder()
        {
            var tokenizer = Tokenizer_LengthPrefix_ItpURc5WVaCOW2I5chk8Zf.CreateDefault();
            // Uses 2-byte big-endian prefixes: 0,2 gives the 2 bytes 'hi', then 0,1 gives 'x'.
            // Below, the same length 2 is written little-endian as 2,0.
            tokenizer.Update(Bytes(0, 2, (byte)'h', (byte)'i', 0, 1, (byte)'x'), 2, true, false, out var bigEndian, out _);
            Assert.Equal(new[] { "hi", "x" }, Texts(bigEndian));

            tokenizer = Tokenizer_LengthPrefix_ItpURc5WVaCOW2I5chk8Zf.CreateDefault();
            tokenizer.Update(Bytes(2, 0, (byte)'h', (byte)'i'), 2, false, false, out var littleEndian, out _);
            Assert.Equal(new[] { "hi" }, Texts(littleEndian));
        }

        [Fact]
        public void FixedLengthCutsEqualPiecesAndResetDropsTheRest()
        {
            var tokenizer = Tokenizer_FixedLength_BlfjgR7DFh8O2MzmEb7lvJ.CreateDefault();
            // Cut into threes, 'abcdefg' gives 'abc' and 'def' and leaves 'g' pending.
            tokenizer = tokenizer.Update(Text("abcdefg"), 3, false, out var first, out _);
            // Reset drops the pending 'g' and yields nothing, even though 'g' plus 'hi' would make
            // three. 'hi' itself is kept, because 'j' then completes 'hij'.
            tokenizer = tokenizer.Update(Text("hi"), 3, true, out var afterReset, out _);
            tokenizer = tokenizer.Update(Text("j"), 3, false, out var next, out _);
            Assert.Equal(new[] { "abc", "def" }, Texts(first));
            Assert.Empty(Texts(afterReset));
            Assert.Equal(new[] { "hij" }, Texts(next));
        }
    }
}
