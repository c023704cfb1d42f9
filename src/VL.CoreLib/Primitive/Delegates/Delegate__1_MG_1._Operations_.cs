/*
 * Calls the one-argument function with Arg and hands back what it returns.
 */
using System;

namespace _CoreLibBasics_.Primitive.Delegates.Delegate__1_MG_1
{
    public static partial class _Operations_
    {
        public static void Invoke<T1, TResult>(Func<T1, TResult> Input, T1 Arg, out TResult Result) => Result = Input(Arg);
    }
}
