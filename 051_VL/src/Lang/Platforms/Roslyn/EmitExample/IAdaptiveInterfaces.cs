/*
 * Declares one generic interface for each arithmetic or text operation. Because the members are
 * static abstract, generic code constrained to an interface can call, for example, T.Plus(a, b) on
 * its type parameter.
 */
namespace VL.Lang.Platforms.Roslyn.EmitExample
{
    interface IAdaptiveLerp<T, TScalar>
    {
        static abstract T Lerp(T a, T b, TScalar s);
    }

    interface IAdaptiveMinus<T>
    {
        static abstract T Minus(T a, T b);
    }

    interface IAdaptiveOne<T>
    {
        static abstract T One();
    }

    interface IAdaptivePlus<T>
    {
        static abstract T Plus(T a, T b);
    }

    interface IAdaptiveScale<T, TScalar>
    {
        static abstract T Scale(T a, TScalar s);
    }

    interface IAdaptiveToString<T>
    {
        static abstract string ToString(T x);
    }
}
