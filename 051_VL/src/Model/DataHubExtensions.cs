/*
 * Touch returns the element rebuilt from a green whose touch count is one higher.
 */
using VL.Model.Internal;
using static VL.Model.Comparers;

namespace VL.Model
{
    public static class DataHubExtensions
    {
        internal static T Touch<T>(this T element)
            where T : Element
            => element.WithGreen(element.Green.WithTouchCount(element.Green.TouchCount + 1));
    }
}
