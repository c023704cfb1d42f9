using System;
using System.Collections.Generic;
using VL.Core;
using VL.Lib.Collections;
using _VL_Tokenizer_.IO.Tokenizer;

namespace _VL_Tokenizer_.IO
{
    /// <summary>
    /// Current-generation Tokenizer: keeps the items that did not yet make a whole token, appends
    /// the new data and hands the buffer to the splitter as long as it takes items off. Reset drops
    /// the buffered items before the new data goes in.
    /// </summary>
    [Serializable]
    [VL.Core.CompilerServices.NameAttribute("Tokenizer")]
    public sealed class Tokenizer_P<T> : IDisposable
    {
        readonly SpreadBuilder<T> buffer = new SpreadBuilder<T>();

        public static Tokenizer_P<T> Create(NodeContext Node_Context) => new Tokenizer_P<T>();

        public static Tokenizer_P<T> CreateDefault() => new Tokenizer_P<T>();

        /// <summary>
        /// Result: the tokens found in this update; Buffer Count: the items waiting for the rest of
        /// a token; Error Message: what the splitter threw (the buffer is dropped then), else empty.
        /// </summary>
        public Tokenizer_P<T> Update<TSeq, T1, TAdaptive>(TSeq Data, Func<SpreadBuilder<T>, Result_C<T1>> Splitter, bool Reset, out Spread<T1> Result, out int Buffer_Count, out string Error_Message)
            where TSeq : IEnumerable<T>
        {
            if (Reset)
                buffer.Clear();
            if (Data != null)
                buffer.AddRange(Data);
            var tokens = new SpreadBuilder<T1>();
            Error_Message = "";
            try
            {
                while (buffer.Count > 0 && Splitter != null)
                {
                    var result = Splitter(buffer);
                    if (result == null || result.Incomplete || result.Length <= 0)
                        break;
                    buffer.RemoveRange(0, Math.Min(result.Length, buffer.Count));
                    if (result.Has_Token)
                        tokens.Add(result.Token);
                }
            }
            catch (Exception e)
            {
                buffer.Clear();
                Error_Message = e.Message;
            }
            Result = tokens.ToSpread();
            Buffer_Count = buffer.Count;
            return this;
        }

        public void Dispose()
        {
        }
    }
}
