/*
 * Each overload tests the object against its type parameters in order and calls the function of
 * the first type it has, passing it the cast value; no later test runs once one matches. The
 * overloads differ only in how many cases they take, two to six.
 */
using System;

namespace VL.Lang.VisualTree
{
    /// <summary>
    /// Type switches over an object with a default value: the first function whose parameter type the object has
    /// gives the result, else the default value (the editor's solution explorer tree).
    /// </summary>
    public static class TypeSwitchExtensions
    {
        /// <summary>
        /// If the object has more than one of the types, the earliest wins: with T1 as object and
        /// T2 as string, a string goes to f1. A null object matches no pattern and gives
        /// defaultValue.
        /// </summary>
        public static TResult TypeSwitch<TBaseType, T1, T2, TResult>(this TBaseType obj, Func<T1, TResult> f1, Func<T2, TResult> f2, TResult defaultValue)
        {
            if (obj is T1 t1) return f1(t1);
            if (obj is T2 t2) return f2(t2);
            return defaultValue;
        }

        /// <summary>
        /// With T1 int, T2 string and T3 double, 5 goes to f1, "x" to f2, 2.5 to f3, and a bool
        /// gives defaultValue.
        /// </summary>
        public static TResult TypeSwitch<TBaseType, T1, T2, T3, TResult>(this TBaseType obj, Func<T1, TResult> f1, Func<T2, TResult> f2, Func<T3, TResult> f3, TResult defaultValue)
        {
            if (obj is T1 t1) return f1(t1);
            if (obj is T2 t2) return f2(t2);
            if (obj is T3 t3) return f3(t3);
            return defaultValue;
        }

        public static TResult TypeSwitch<TBaseType, T1, T2, T3, T4, TResult>(this TBaseType obj, Func<T1, TResult> f1, Func<T2, TResult> f2, Func<T3, TResult> f3, Func<T4, TResult> f4, TResult defaultValue)
        {
            if (obj is T1 t1) return f1(t1);
            if (obj is T2 t2) return f2(t2);
            if (obj is T3 t3) return f3(t3);
            if (obj is T4 t4) return f4(t4);
            return defaultValue;
        }

        public static TResult TypeSwitch<TBaseType, T1, T2, T3, T4, T5, TResult>(this TBaseType obj, Func<T1, TResult> f1, Func<T2, TResult> f2, Func<T3, TResult> f3, Func<T4, TResult> f4, Func<T5, TResult> f5, TResult defaultValue)
        {
            if (obj is T1 t1) return f1(t1);
            if (obj is T2 t2) return f2(t2);
            if (obj is T3 t3) return f3(t3);
            if (obj is T4 t4) return f4(t4);
            if (obj is T5 t5) return f5(t5);
            return defaultValue;
        }

        public static TResult TypeSwitch<TBaseType, T1, T2, T3, T4, T5, T6, TResult>(this TBaseType obj, Func<T1, TResult> f1, Func<T2, TResult> f2, Func<T3, TResult> f3, Func<T4, TResult> f4, Func<T5, TResult> f5, Func<T6, TResult> f6, TResult defaultValue)
        {
            if (obj is T1 t1) return f1(t1);
            if (obj is T2 t2) return f2(t2);
            if (obj is T3 t3) return f3(t3);
            if (obj is T4 t4) return f4(t4);
            if (obj is T5 t5) return f5(t5);
            if (obj is T6 t6) return f6(t6);
            return defaultValue;
        }
    }
}
