/*
 * Declares an empty internal class, with nullable annotations enabled.
 */
#nullable enable

namespace VL.Lang.View
{
    internal class DocumentView
    {
    }
}
