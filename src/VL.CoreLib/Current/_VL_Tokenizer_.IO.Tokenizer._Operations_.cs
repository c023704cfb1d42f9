using System;
using VL.Core;
using VL.Lib.Collections;

namespace _VL_Tokenizer_.IO.Tokenizer
{
    public static partial class _Operations_
    {
        /// <summary>
        /// One splitter out of many: each splitter is asked in turn; the first that finds a token,
        /// consumes items or waits for more data decides. When none knows the first item, it is
        /// dropped so the next one can be tried.
        /// </summary>
        public static void Group_Spectral<TSpread, TBuilder, T, TAdaptive>(Spread<Func<TBuilder, Result_C<T>>> Input, out Func<TBuilder, Result_C<T>> Output)
        {
            var splitters = Input ?? Spread<Func<TBuilder, Result_C<T>>>.Empty;
            Output = buffer =>
            {
                foreach (var splitter in splitters)
                {
                    var result = splitter(buffer);
                    if (result != null && (result.Has_Token || result.Length > 0 || result.Incomplete))
                        return result;
                }
                return Result_C<T>.Create(NodeContext.Default, default, false, 1, false);
            };
        }
    }
}
