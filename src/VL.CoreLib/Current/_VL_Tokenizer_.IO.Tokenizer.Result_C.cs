using System;
using VL.Core;

namespace _VL_Tokenizer_.IO.Tokenizer
{
    /// <summary>
    /// Current generation: what a splitter found at the start of the buffered data: the token
    /// (Has Token), how many items to take off the buffer (Length) and whether the data ended
    /// before a whole token (Incomplete: wait for more data).
    /// </summary>
    [Serializable]
    [VL.Core.CompilerServices.NameAttribute("Result")]
    public sealed class Result_C<T>
    {
        public readonly T Token;
        public readonly bool Has_Token;
        public readonly int Length;
        public readonly bool Incomplete;

        Result_C(T token, bool hasToken, int length, bool incomplete)
        {
            Token = token;
            Has_Token = hasToken;
            Length = length;
            Incomplete = incomplete;
        }

        [VL.Core.CompilerServices.CreateNewAttribute]
        public static Result_C<T> Create(NodeContext Node_Context, T Token, bool Has_Token, int Length, bool Incomplete) => new Result_C<T>(Token, Has_Token, Length, Incomplete);
    }
}
