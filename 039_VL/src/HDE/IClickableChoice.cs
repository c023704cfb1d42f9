/*
 * Exposes a read-only NotifyDelegate that a choice provides for handling clicks.
 */
using VL.Lang.Symbols;

namespace VL.HDE
{
    interface IClickableChoice
    {
        NotifyDelegate OnClick { get; }
    }
}
