using System.Drawing;
using VL.Model;

namespace VL.HDE.SymbolBrowsers
{
    /// <summary>
    /// Type used to to communicate between controls that want to export references and other windows.
    /// </summary>
    public struct InteractionArgs
    {
        /// <summary>
        /// Being a struct, copies are independent; changing a copy's fields leaves the original
        /// unchanged.
        /// </summary>
        public InteractionArgs(Point point, Button? button, bool hovered, int maxWidth, ContentAlignment alignment)
        {
            Point = point;
            Button = button;
            Hovered = hovered;
            MaxWidth = maxWidth;
            Alignment = alignment;
        }

        public Point Point;
        public Button? Button;
        public bool Hovered;
        public int MaxWidth;
        public ContentAlignment Alignment;

        /// <summary>
        /// Null unless the button is a ChoiceButton, including when there is no button.
        /// </summary>
        public IChoice? Choice => Button is ChoiceButton button ? button.Choice : null;
    }
}
