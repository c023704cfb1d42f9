using System;
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang
{
    internal static class ExceptionUtils
    {
        /// <summary>
        /// Post-order: inner exceptions come before their wrapper. Example: A wrapping B wrapping C
        /// yields C, B, A.
        /// </summary>
        public static IEnumerable<Exception> Expand(this Exception e)
        {
            if (e is AggregateException ae)
            {
                foreach (var ie in ae.InnerExceptions)
                    foreach (var x in ie.Expand())
                        yield return x;
                yield return e;
            }

            else if (e.InnerException is var inner && inner != null)
            {
                foreach (var x in inner.Expand())
                    yield return x;
                yield return e;
            }
            else
                yield return e;
        }

        /// <summary>
        /// Follows only InnerException, so for an AggregateException only its first inner exception
        /// is followed.
        /// </summary>
        /// <summary>
        /// The exception chain as text: "Type: Message" and the stack trace of each exception, innermost
        /// first (Ascending) or outermost first, at most maxCount of them.
        /// </summary>
        public static string ToPrettyString(this Exception e, ExceptionOrder order = ExceptionOrder.Ascending, int maxCount = int.MaxValue)
        {
            var chain = e.Expand();
            if (order == ExceptionOrder.Descending)
                chain = chain.Reverse();
            return string.Join(Environment.NewLine, chain.Take(maxCount).Select(x => $"{x.GetType().Name}: {x.Message}{Environment.NewLine}{x.StackTrace}"));
        }

        public static Exception InnermostException(this Exception e)
        {
            while (e.InnerException is not null)
                e = e.InnerException;
            return e;
        }
    }
}
