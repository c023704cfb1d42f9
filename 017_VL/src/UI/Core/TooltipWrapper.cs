/*
 * Holds an arbitrary tooltip object; Update replaces it in place on the same wrapper.
 */
namespace VL.UI.Core
{
    public class TooltipWrapper
    {
        public object Object { get; private set; }

        public TooltipWrapper(object Object)
        {
            this.Object = Object;
        }

        public void Update(object data)
        {
            Object = data;
        }
    }
}
