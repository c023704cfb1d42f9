/*
 * Declares an empty view class that has only a parameterless constructor.
 */
namespace VL.Lang.View
{
    class DocumentView
    {
        public DocumentView()
        {
        }
    }
}
