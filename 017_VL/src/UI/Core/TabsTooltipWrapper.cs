/*
 * Holds a tab tooltip string that only the constructor can set.
 */
namespace VL.UI.Core
{
    public class TabsTooltipWrapper
    {
        public string Tip { get; private set; }

        public TabsTooltipWrapper(string tip)
        {
            Tip = tip;
        }
    }
}
