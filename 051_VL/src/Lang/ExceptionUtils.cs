using System;
using System.Collections.Generic;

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
        public static Exception InnermostException(this Exception e)
        {
            while (e.InnerException is not null)
                e = e.InnerException;
            return e;
        }
    }
}
