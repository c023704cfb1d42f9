/*
 * Shows how generic operations receive their arithmetic: each call to Lerp passes a struct whose
 * static methods implement plus, scale, minus and one. For float, the struct uses plain float
 * operators. For a generic T, the struct wraps the caller's AdM and forwards Plus and Scale on T
 * to it, while supplying the float Minus and One itself.
 */
namespace VL.Lang.Platforms.Roslyn.EmitExample
{
    partial class Operations
    {
        public static float SomeOpDoingFloatLerp()
        {
            return Lerp<__AdaptiveImplementations1__, float, float>(3f, 10f, 0.5f);
        }

        public static T SomeOpDoingGenericLerp<AdM, T>(T a, T b)
            where AdM : struct, IAdaptiveScale<T, float>, IAdaptivePlus<T>, IAdaptiveMinus<float>, IAdaptiveOne<float>
        {
            return Lerp<__AdaptiveImplementations2__<AdM, T>, T, float>(a, b, 0.5f);
        }

        struct __AdaptiveImplementations1__ : IAdaptiveScale<float, float>, IAdaptivePlus<float>, IAdaptiveMinus<float>, IAdaptiveOne<float>
        {
            public static float Minus(float a, float b) => a - b;

            public static float One() => 1f;

            public static float Plus(float a, float b) => a + b;

            public static float Scale(float a, float s) => a * s;
        }

        /// <summary>
        /// AdC only has to provide Plus and Scale for T; the float operations are written out here,
        /// so they never depend on the caller's type.
        /// </summary>
        struct __AdaptiveImplementations2__<AdC, T> : IAdaptiveScale<T, float>, IAdaptivePlus<T>, IAdaptiveMinus<float>, IAdaptiveOne<float>
            where AdC : struct, IAdaptiveScale<T, float>, IAdaptivePlus<T>
        {
            public static T Plus(T a, T b) => AdC.Plus(a, b);

            public static T Scale(T a, float s) => AdC.Scale(a, s);

            public static float Minus(float a, float b) => a - b;

            public static float One() => 1f;
        }
    }
}
