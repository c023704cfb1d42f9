using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using SkiaSharp;

namespace VL.Core.Viewer.GraphicalEditor
{
    /// <summary>
    /// Besides its caption, a text is also a collection of child graph elements.
    /// </summary>
    public interface IText : IGraphElement, ICollection<IGraphElement>
    {
        string Caption { get; set; }
        SKFont Font { get; set; }
        float LineHeight { get; }
        SizeF Size { get; set; }
        TextMode TextMode { get; set; }
        bool IsClipped { get; }
        SizeF CaptionExtents { get; }
        int CaptionLineCount { get; }
        float GetHeightOfTextWrappedAtWidth(float width);
        bool DrawAsRichText { get; set; }
        bool Edit { get; set; }
        AutoCompletionCallback AutoCompletionCallback { get; set; }
        float AutoCompletionXOffset { get; set; }
        AutoCompletionSelectionMode AutoCompletionSelectionMode { get; set; }

        /// <summary>
        /// Sets or gets the end index of the 1st selected text range
        /// <br /> If set to <c>null</c>, no text is selected and the current caret position is set to SelectionStartIndex
        /// <br /> If set, sets the caret position to the initial value of <see cref="SelectionEndIndex"/>.
        /// <br /> Setting a <c>value</c> smaller than <see cref="SelectionStartIndex"/> will swap the values of the two indices.
        /// </summary>
        int? SelectionEndIndex { get; set; }

        /// <summary>
        /// Control the behaviour of the text selection when double clicking on it.
        /// <br /> Set to true to use WindowsForm selection behaviour which selects full words.
        /// <br /> Set to false to use react selection behaviour which selects single characters in segments.
        /// <br /> If set to null, text is not selectable.
        /// <br /> The <see cref="Edit"/>ing also sets DoubleClickSelectsWord to <c>true</c> by default
        /// </summary>
        bool? DoubleClickSelectsWord { get; set; }

        /// <summary>
        /// Emitted when a text is to be committed
        /// </summary>
        event EventHandler OnTextEdited;

        /// <summary>
        /// Emitted when a text change is to be lost
        /// </summary>
        event EventHandler OnTextDiscarded;

        /// <summary>
        /// Emitted when text has changed
        /// </summary>
        event EventHandler OnTextChanged;
    }

    public interface IPolyLineDrawing : IGraphElement, ICollection<IGraphElement>
    {
        IEnumerable<IPolyLineCommand> Commands { get; }
        Func<PointF, PointF> PositionMapper { get; set; }
        void AssignCommands(IEnumerable<IPolyLineCommand> points);
        void ReviewCommands();
    }

    /// <summary>
    /// Command to be used inside a IPolyLineDrawing
    /// </summary>
    public interface IPolyLineCommand
    {
        /// <summary>
        /// Draw returns nothing, so a command takes effect only by adding to the given path. The
        /// mapper is supplied by the caller, so each point can be transformed before it is added.
        /// </summary>
        void Draw(SKPath path, Func<PointF, PointF> mapper);
    }

    /// <summary>
    /// As a struct, a default Shadow has zero offset, zero sigma and a zero SKColor, which is fully
    /// transparent.
    /// </summary>
    public struct Shadow
    {
        /// <summary>
        /// The offset of the shadow
        /// </summary>
        public PointF Offset;

        /// <summary>
        /// The 2D blur parameter
        /// </summary>
        public PointF Sigma;

        /// <summary>
        /// The color of the shadow
        /// </summary>
        public SKColor Color;
    }

    /// <summary>
    /// Delegate for the autocompletion at a given caret position. Obtain the text with the host accessor
    /// </summary>
    public delegate AutoCompletionResult AutoCompletionCallback(IAutoCompletionHost host, int caretPosition);

    /// <summary>
    /// Facilitates extraction of text by a custom <see cref="AutoCompletionCallback"/>, e.g. from a parser, abstract syntax tree, etc..
    /// </summary>
    public interface IAutoCompletionHost
    {
        /// <summary>
        /// Returns a section of the <see cref="IText.Caption"/>
        /// </summary>
        /// <param name="fromCaretPosition">The start position. 0 based index, in the range of 0 and the sampled text length</param>
        /// <param name="toCaretPosition">The end position, if unspecified gives a zero length string. 0 based index, in the range of 0 and the sampled text length</param>
        string GetText(int fromCaretPosition, int? toCaretPosition = null);
    }

    /// <summary>
    /// CursorPosition is the first member, so it is the default value.
    /// </summary>
    public enum AutoCompletionPosition
    {
        /// <summary>
        /// from the caret position to the end of the text
        /// </summary>
        CursorPosition,

        AnchorPosition,

        // The names the canvas's text uses for the same positions.
        Cursor = CursorPosition,
        Anchor = AnchorPosition,
        // The editors' name: the anchor position is below the text's first line.
        Below = AnchorPosition
    }

    public enum AutoCompletionSelectionMode
    {
        /// <summary>
        /// AutoSelect is the first member, so it is the default value.
        /// </summary>
        AutoSelect,
        ManualSelect,
        // The names the canvas's text uses for the same modes.
        AlwaysSelectFirstCompletion = AutoSelect,
        Explicit = ManualSelect,
        // The editor's name for completions that only filter what the user types.
        AddAsFilterToUser = ManualSelect
    }

    public interface ICanvas
    {
        event EventHandler<VMouseEventArgs> MouseDown;
        event EventHandler<VMouseEventArgs> MouseMove;
        event EventHandler<VMouseEventArgs> MouseUp;
        event EventHandler<VMouseEventArgs> MouseWheel;
        event EventHandler<VMouseEventArgs> MouseHWheel;
        event EventHandler<VKeyEventArgs> KeyDown;
        event EventHandler<VKeyEventArgs> KeyUp;
        event EventHandler<VKeyPressEventArgs> KeyPress;

        /// <summary>
        /// CameraChanged carries plain EventArgs, so handlers must read Camera or ZoomFactor to
        /// learn the new view.
        /// </summary>
        event EventHandler<EventArgs> CameraChanged;

        IGraphElement FrameRoot { get; }
        IGraphElement RegionRoot { get; }
        IGraphElement SolidRoot { get; }
        IGraphElement LinkRoot { get; }
        IGraphElement FrameViewsRoot { get; }
        IGraphElement OverlayRoot { get; }
        
        /// <summary>
        /// This is System.Drawing.Color, whereas Shadow uses SKColor, so values must be converted
        /// between the two.
        /// </summary>
        Color Color { get; set; }
        /// <summary>
        /// Matrix is the System.Drawing.Drawing2D affine transform, a mutable reference type that
        /// implements IDisposable.
        /// </summary>
        Matrix Camera  { get; }
        Matrix OverlayCamera  { get; }
        
        void PanCamera(PointF delta);
        void PanTo(PointF target);
        void ZoomCamera(float scale, PointF scaleCenter);
        void ZoomTo(float zoom, PointF target);
        void ZoomOverlay(float scale);
        float ZoomFactor { get; }
        
        IRectangle CreateRectangle();
        IPolygon CreatePolygon();
        IPolyLineDrawing CreatePolyLineDrawing();
        ICircle CreateCircle();
        IText CreateText(string caption);
        IPath CreatePath();
        ISvg CreateSvg(object svg);
        IGeneralPurposeElement CreateGeneralPurposeElement();

        void Clear();
        /// <summary>
        /// The default of force is compiled into each call site, so changing it only affects
        /// callers after they are rebuilt.
        /// </summary>
        void Draw(bool force = false);

        IntPtr ParentHandle { get; }

        /// <summary>
        /// The mouse cursor over the canvas (the canvas controls' own Cursor).
        /// </summary>
        System.Windows.Forms.Cursor Cursor { get; set; }

        /// <summary>
        /// Whatever you pass to this is used to clear the background.
        /// Can either be of type string or SKImage
        /// </summary>
        object ClearPattern { set; }
        /// <summary>
        /// ClearPattern, ClearPatternColor and ClearFill are write-only, so callers cannot read
        /// back the current background settings.
        /// </summary>
        Color ClearPatternColor { set; }
        bool ClearFill { set; }

        /// <summary>
        /// clipRect has integer coordinates, so a float region must be rounded before it is passed.
        /// </summary>
        void PrintToSvg(string filename, Rectangle clipRect);
    }
}
