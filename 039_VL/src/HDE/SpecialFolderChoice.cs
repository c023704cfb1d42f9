/*
 * A category choice whose label offers the opposite of the current state: isOn gives "hide label
 * nodes", otherwise "show label nodes". The click callback is kept for IClickableChoice.
 */
using VL.Model;

namespace VL.HDE
{
    public class SpecialFolderChoice : Choice, IClickableChoice
    {
        public SpecialFolderChoice(bool isOn, string label, NotifyDelegate onClick)
            :
            base(ElementKind.Category, 
                isOn ? string.Format("hide {0} nodes", label) : string.Format("show {0} nodes", label), 
                null)
        {
            this.OnClick = onClick;
        }

        public NotifyDelegate OnClick { get; private set; }
    }
}
