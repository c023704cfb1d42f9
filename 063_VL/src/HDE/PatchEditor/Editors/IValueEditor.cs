using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using VL.Core;
using VL.Core.Viewer;

namespace VL.HDE.PatchEditor.Editors
{
    public enum VerticalAlignment {Top, Middle, Bottom }
    public enum HorizontalAlignment { Left, Center, Right }
    public enum ButtonModeEnum { Toggle, Bang, Press }
    public enum SelectionModeEnum { DropDown, HorizontalList, VerticalList }
    public enum SliderDirectionEnum { Vertical, Horizontal }

#if false // 0.94 copy of IValueEditor: 026 holds the current one
    /// <summary>
    /// Value editors are disposable, so whoever creates one must dispose it once it leaves the
    /// view.
    /// </summary>
    public interface IValueEditor : IDisposable
	{
		VL.Core.Viewer.GraphicalEditor.IRectangle Body {get;}
		
		PointF Position {get; set;}
		SizeF Size {get; }
		/// <summary>
		/// ManualSize holds the size the user picked, while Size is read-only.
		/// </summary>
		SizeF ManualSize {get; set;}

        SizeF MinimumSize { get; }
        RectangleF GlobalBounds { get; }

		IStyle Style {get; set;}
        IStyle FontStyle { get; set; }
		
		bool Visible {get; set;}

		object Value {get; set;}
        /// <summary>
        /// SetValue returns a bool so a caller can tell whether the value was taken, unlike the
        /// Value setter.
        /// </summary>
        bool SetValue(object value);
        Type Type {get;}

		object Tag {get; set;}
		
		/// <summary>
		/// ValueChanged and ValueDiscarded let a listener tell a committed edit from a dropped one.
		/// </summary>
		event EventHandler<ValueChangedEventArgs> ValueChanged;
        event EventHandler<EventArgs> ValueDiscarded;
        IMouseEventHandler GetInputHandler(VMouseEventArgs args);

        bool GoIntoEditMode();

        VL.Lang.View.View ParentView {get; set;}
        bool IsBusy { get; }
        bool Wordwrap { get; set; }

        bool Enabled { get; set; }
    }
#endif
}
