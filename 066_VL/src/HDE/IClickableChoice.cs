using System.Runtime.CompilerServices;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.HDE
{
    /// <summary>
    /// IChoices that are also clickable in their own way. Not supported by ChoiceListView.DoubleClicked - use only for ,tooltips currently
    /// </summary>
    interface IClickableChoice
    {
        /// <summary>
        /// Invoked when the choice is clicked inside a tooltip; the list view's double-click does
        /// not use it.
        /// </summary>
        NotifyDelegate OnClick { get; }
    }    
}
