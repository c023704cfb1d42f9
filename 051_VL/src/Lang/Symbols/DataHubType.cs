/*
 * Distinguishes three kinds of data hub: constant, pad and pin.
 */
namespace VL.Lang.Symbols
{
    public enum DataHubType
    {
        Constant,
        Pad,
        Pin
    }
}
