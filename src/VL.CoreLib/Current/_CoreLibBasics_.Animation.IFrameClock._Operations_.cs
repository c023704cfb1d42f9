/*
 * Gives the app's shared frame clock as the default frame clock.
 */
namespace _CoreLibBasics_.Animation.IFrameClock
{
    public static class _Operations_
    {
        /// <summary>The app's frame clock.</summary>
        public static global::VL.Lib.Animation.IFrameClock CreateDefault() => global::VL.Lib.Animation.Clocks.FrameClock;
    }
}
