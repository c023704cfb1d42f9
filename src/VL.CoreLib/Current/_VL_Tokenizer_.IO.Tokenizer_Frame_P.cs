using System;
using System.Collections.Generic;
using VL.Core;
using VL.Lib.Collections;
using _VL_Tokenizer_.IO.Tokenizer;

namespace _VL_Tokenizer_.IO
{
    /// <summary>
    /// Current-generation Tokenizer (Frame): cuts out the messages framed by a prefix and a
    /// postfix; items before a prefix are dropped, the markers are not part of the message.
    /// </summary>
    [Serializable]
    [VL.Core.CompilerServices.NameAttribute("Tokenizer (Frame)")]
    public sealed class Tokenizer_Frame_P : IDisposable
    {
        readonly Tokenizer_P<byte> tokenizer = new Tokenizer_P<byte>();

        public static Tokenizer_Frame_P Create(NodeContext Node_Context) => new Tokenizer_Frame_P();

        public static Tokenizer_Frame_P CreateDefault() => new Tokenizer_Frame_P();

        public Tokenizer_Frame_P Update(IEnumerable<byte> Data, IEnumerable<byte> Prefix, IEnumerable<byte> Postfix, bool Reset, out Spread<Spread<byte>> Result, out int Buffer_Count, out string Error_Message)
        {
            var prefix = new List<byte>(Prefix ?? Array.Empty<byte>());
            var postfix = new List<byte>(Postfix ?? Array.Empty<byte>());
            Func<SpreadBuilder<byte>, Result_C<Spread<byte>>> splitter = buffer =>
            {
                var start = IndexOf(buffer, prefix, 0);
                if (start < 0)
                {
                    // Nothing here can begin a frame except a partial prefix at the end.
                    var drop = Math.Max(0, buffer.Count - Math.Max(0, prefix.Count - 1));
                    return Result_C<Spread<byte>>.Create(NodeContext.Default, null, false, drop, drop == 0);
                }
                if (start > 0)
                    return Result_C<Spread<byte>>.Create(NodeContext.Default, null, false, start, false);
                var end = IndexOf(buffer, postfix, prefix.Count);
                if (end < 0)
                    return Result_C<Spread<byte>>.Create(NodeContext.Default, null, false, 0, true);
                var message = new byte[end - prefix.Count];
                for (int i = 0; i < message.Length; i++)
                    message[i] = buffer[prefix.Count + i];
                return Result_C<Spread<byte>>.Create(NodeContext.Default, Spread.Create(message), true, end + postfix.Count, false);
            };
            tokenizer.Update<IEnumerable<byte>, Spread<byte>, object>(Data, splitter, Reset, out Result, out Buffer_Count, out Error_Message);
            return this;
        }

        // Index of the first occurrence of the pattern at or after start (-1 if none; an empty
        // pattern is found at start).
        static int IndexOf(SpreadBuilder<byte> buffer, List<byte> pattern, int start)
        {
            for (int i = start; i + pattern.Count <= buffer.Count; i++)
            {
                var j = 0;
                while (j < pattern.Count && buffer[i + j] == pattern[j])
                    j++;
                if (j == pattern.Count)
                    return i;
            }
            return -1;
        }

        public void Dispose()
        {
        }
    }
}
