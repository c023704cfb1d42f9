/*
 * Shows a caption on a Skia canvas, either as plain measured lines or, while editing or when rich
 * drawing is on, through a RichTextKit TextDocument. Outside edit mode the caption is split into
 * lines, measured with the fill paint and cut according to TextMode into FLinesToDraw, which
 * Render draws row by row. Setting Edit loads the caption into the document and selects it all;
 * keyboard and mouse handlers then move Selection and edit the document inside undo groups, and
 * the document's change callbacks move the caret and refresh auto-completion. Enter or a click
 * outside copies the document text back into the caption and raises OnTextEdited, while Escape
 * restores the caption and raises OnTextDiscarded. A nested manager asks a callback for
 * suggestions at the caret, draws them in a scrollable box after the main render and applies the
 * chosen one as an undoable edit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Topten.RichTextKit;
using Topten.RichTextKit.Editor;
using Topten.RichTextKit.Utils;
using SkiaSharp;
using VL.Core.Viewer;
using System.Threading;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using VL.Lib.IO;
using VL.Skia;
using VL.Core.Viewer.GraphicalEditor;
using VL.UI.Core.Viewer;
using System.Globalization;

namespace VL.GraphicalEditor.Skia
{
    public class Text : GraphElement, IText, ITextDocumentView
    {
        /// <summary>
        /// Shared by every instance as the starting font; the constructor assigns it through the
        /// Font setter, so FFont is set by the end of construction and its 12-point size is scaled
        /// by the editor's Pt2PxFactor before it reaches the paint and the document.
        /// </summary>
        private static readonly SKFont DefaultFont = new SKFont(SKTypeface.Default, 12f);
        /// <summary>
        /// The RichTextKit document that holds the text while editing or when drawn as rich text;
        /// internal so the nested auto-completion manager can read caret geometry and text from it.
        /// Its change callbacks reach this object through the ITextDocumentView members further
        /// down.
        /// </summary>
        internal TextDocument FTextDocument;
        TextPaintOptions FTextOptions;
        /// <summary>
        /// One scheduler per thread, built from the SynchronizationContext that is current when
        /// that thread first reads it, so blink ticks from the cursor timer run on that context
        /// before they flip FCursorVisible and invalidate.
        /// </summary>
        static ThreadLocal<IScheduler> s_Scheduler = new ThreadLocal<IScheduler>(() => new SynchronizationContextScheduler(SynchronizationContext.Current));
        IDisposable FCursorTimer; // Disposable that enables/disables the text cursor on a fixed timing - we need it to remove it without creating a new caption text object
        bool FCursorVisible = false;
        bool FPendingInputFlushPosted = false; // ensures only one queued flush is scheduled at a time, to avoid duplicates
        private string FPendingInputBuffer = string.Empty; // pending keystrokes
        /// <summary>
        /// Horizontal and vertical distance the document is shifted left and up while editing a
        /// sized text, so the caret stays inside FSize. EnsureCaretVisible sets both; Render, the
        /// mouse hit tests and the suggestion box placement all apply the same pair.
        /// </summary>
        internal float FScrollOffsetX = 0;
        internal float FScrollOffsetY = 0;
        bool FMouseDownReceived; // Indicates if FInteractionStartPoint has been set
        /// <summary>
        /// Click count of the last left mouse down; MouseMove reads it to stop drag-extending a
        /// word or line selection made by a double or triple click.
        /// </summary>
        int FLastClickCount;

        // Managers
        private readonly AutoCompletionManager _autoCompletion;

        /// <summary>
        /// Plain-text size from UpdateCaptionExtentsAndLines: the widest line and the line count
        /// times LineHeight, each rounded up. CaptionExtents returns it only outside edit mode.
        /// </summary>
        SizeF FCaptionExtents;
        private bool FEdit = false;
        private TextRange? FSelection = null;
        string FCaption;
        /// <summary>
        /// FCaption split on Environment.NewLine; Split returns the whole string when no separator
        /// occurs, so this holds at least one entry, which keeps the Max call over it valid.
        /// </summary>
        string[] FLines;
        private SKFont FFont;
        TextMode FTextMode;
        bool FIsClipped;
        bool FDrawAsRichText;
        /// <summary>
        /// Rows produced by the plain-text layout in BreakToLinesAtWidth, one entry per drawn row,
        /// with tabs widened to four spaces; Render draws them top to bottom when rich text is off.
        /// </summary>
        List<string> FLinesToDraw = new List<string>();

        /// <summary>
        /// Comes from the fill paint, so it reflects whatever typeface and pixel size the Font
        /// setter last applied.
        /// </summary>
        public float LineHeight => FFillPaint.FontSpacing;

        public int CaptionLineCount => FLines.Count();

        /// <summary>
        /// While editing, the typed text is not yet in FCaption, so the size is taken from the
        /// document's measured layout instead.
        /// </summary>
        public SizeF CaptionExtents => Edit ? new SizeF(FTextDocument.MeasuredContentWidth, FTextDocument.MeasuredHeight) : FCaptionExtents;

        /// <summary>
        /// Caption is assigned before Font because the Font setter re-splits and measures FCaption,
        /// which must be non-null by then; a null caption becomes an empty string. At that point
        /// UseRichText is false, so the Caption setter leaves the document empty until editing or
        /// rich drawing loads it.
        /// </summary>
        public Text(GraphEditor g, string caption) : base(g)
        {
            FTextDocument = new TextDocument
            {
                LineWrap = false
            };
            // Hook us up
            FTextDocument.RegisterView(this);
            // Zero margins put the document's layout origin exactly at the point
            // GetRichTextAnchorPos computes, so caret rectangles and hit-test coordinates need no
            // padding correction.
            FTextDocument.SetMargins(0, 0, 0, 0);

            FTextOptions = new TextPaintOptions
            {
                Edging = SKFontEdging.SubpixelAntialias,
                SelectionColor = SKColors.LightBlue.WithAlpha(128),
                SelectionHandleColor = SKColors.LightGreen.WithAlpha(128)
            };

            Caption = caption ?? string.Empty;
            // Make sure we have a font set and style paint with it
            Font = DefaultFont;

            FFillPaint.IsAntialias = true;
            FFillPaint.SubpixelText = true;
            FFillPaint.LcdRenderText = true;
            FHasFill = true;
            Anchor = Anchor.BottomLeft;

            // initialize managers
            _autoCompletion = new AutoCompletionManager(this);

        }

        // Auto-completion properties
        public AutoCompletionCallback AutoCompletionCallback
        {
            get => _autoCompletion.Callback;
            set => _autoCompletion.Callback = value;
        }

        public bool IsAutoCompletionVisible => _autoCompletion.IsVisible;

        public IReadOnlyList<string> AutoCompletionSuggestions => _autoCompletion.Suggestions;

        public float AutoCompletionXOffset
        {
            get => _autoCompletion.XOffset;
            set => _autoCompletion.XOffset = value;
        }

        public VL.Core.Viewer.GraphicalEditor.AutoCompletionSelectionMode AutoCompletionSelectionMode
        {
            get => _autoCompletion.SelectionMode;
            set => _autoCompletion.SelectionMode = value;
        }

        public int SelectedSuggestionIndex => _autoCompletion.SelectedIndex;
        /// <summary>
        /// Null means follow LineWrap: MouseDown selects a word on double click when wrapping is on
        /// and a whole line otherwise.
        /// </summary>
        public bool? DoubleClickSelectsWord { get; set; }

        /// <summary>
        /// Index of character behind the selection end character.
        /// </summary>
        public int? SelectionEndIndex { get; set; }

        /// <summary>
        /// Clamps a requested range to the document, then, when SelectionEndIndex is set, limits it
        /// again relative to the end of the whole-document range. Example: if that end is 10 and
        /// SelectionEndIndex is -3, neither endpoint can pass 7. A null request passes through
        /// unchanged and means no caret.
        /// </summary>
        private TextRange? ClampSelection(TextRange? value)
        {
            if (value is null)
                return value;

            // ensure that the range is inside the document
            var range = value.Value.Clamp(FTextDocument);

            // handle optional SelectionEndIndex
            if (SelectionEndIndex is not null)
            {
                var realSelection = RichTextUils.GetSelectionRangeSafe(FTextDocument, default, SelectionKind.Document);
                range = range.Clamp(realSelection.End + SelectionEndIndex.Value);
            }

            return range;
        }

        public bool Edit
        {
            set
            {
                // Entering edit mode loads the committed caption and selects it all. Leaving it
                // clears the selection and then stops the blink the selection restarted.
                if (value != FEdit)
                {
                    if (value)
                    {
                        FEditor.FocusedElements.Add(this);

                        // The caption is loaded before the whole-document range is taken, so the
                        // select-all covers exactly the committed text. FEdit only changes at the
                        // end of this setter, so the Selection setter called here still sees the
                        // old mode and does not scroll to the caret.
                        RichTextUils.SetText(FTextDocument, this, FCaption);
                        var range = RichTextUils.GetSelectionRangeSafe(FTextDocument, default, SelectionKind.Document);
                        Selection = range;

                        // Try to update auto-completion when entering edit mode
                        _autoCompletion.Update();
                    }
                    else
                    {
                        FEditor.FocusedElements.Remove(this);
                        Selection = null;

                        FCursorTimer?.Dispose();
                        FCursorTimer = null;

                        // Hide auto-completion when exiting edit mode
                        _autoCompletion.Hide();
                    }
                    // FEdit changes before Invalidate so the next Render takes the path matching
                    // the new mode through UseRichText.
                    FEdit = value;
                    Invalidate();
                }
            }

            get => FEdit;
        }

        /// <summary>
        /// Each call disposes the previous timer and starts a new one, making the caret visible at
        /// once and then toggling it every 500 ms. Since the Selection setter calls this on every
        /// change, the caret stays solid while the user types or moves it.
        /// </summary>
        private void ResetCursorTimer()
        {
            FCursorTimer?.Dispose();

            var span = TimeSpan.FromMilliseconds(500);
            var scheduler = s_Scheduler.Value;
            FCursorTimer = Observable.Timer(span, span, scheduler).Subscribe(_ =>
            {
                FCursorVisible = !FCursorVisible;
                Invalidate();
            });
            FCursorVisible = true;
        }

        /// <summary>
        /// Every assignment clamps the value, restarts the blink, scrolls the caret into view when
        /// editing, asks auto-completion to refresh and repaints. Null removes the caret; KeyDown
        /// and KeyPress ignore input while it is null.
        /// </summary>
        public TextRange? Selection
        {
            get => FSelection;
            set
            {
                FSelection = ClampSelection(value);
                ResetCursorTimer();
                if (Edit)
                    EnsureCaretVisible();
                _autoCompletion.Update();
                Invalidate();
            }
        }

        /// <summary>
        /// The moving end of the selection; its null state is what Render, EnsureCaretVisible and
        /// the mouse handlers use to tell whether a caret exists.
        /// </summary>
        public CaretPosition? CaretPosition => FSelection?.CaretPosition;

        public string Caption
        {
            get
            {
                // During editing the live document text is returned, with line endings normalized
                // to Environment.NewLine so it matches the splitting done in
                // UpdateCaptionExtentsAndLines.
                if (Edit)
                    // https://github.com/toptensoftware/richtextkit/issues/45
                    return FTextDocument.Text.ReplaceLineEndings();

                return FCaption;
            }
            set
            {
                // only allow this while not editing - if we need to change text
                // while editing this is probably happening in a not user triggered way
                // like through LiveCoding - so we don't want to be annoying tricks
                // like the cursor changing
                if (Selection is not null)
                    return;

                // The document is reloaded only when it is currently being drawn; otherwise the
                // DrawAsRichText and Edit setters load it from FCaption when they switch on.
                SetCaptionInternal(value, UseRichText);
            }
        }

        /// <summary>
        /// Does nothing when the string is unchanged; otherwise stores it, optionally pushes it
        /// into the document, recomputes extents and plain rows, and repaints. CommitText passes
        /// false because the document already holds the text being committed.
        /// </summary>
        private void SetCaptionInternal(string value, bool updateDocument)
        {
            if (value != FCaption)
            {
                FCaption = value;
                if (updateDocument)
                    RichTextUils.SetText(FTextDocument, this, value);

                UpdateCaptionExtentsAndLines();
                UpdateWrappedLines();
                Invalidate();
            }
        }

        public SKFont Font
        {
            set
            {
                // Reference comparison: a different SKFont instance with identical settings still
                // triggers a relayout. Point size times Pt2PxFactor goes to both the paint and the
                // document style, so the plain and rich paths render at the same pixel size, with
                // a line height factor of 1.
                if (!object.ReferenceEquals(value, FFont))
                {
                    FFont = value;
                    FFillPaint.Typeface = value.Typeface;
                    FFillPaint.TextSize = value.Size * FEditor.Pt2PxFactor;

                    // Adjust styles
                    RichTextUils.SetStyle(FTextDocument,
                        ((Topten.RichTextKit.Style)FTextDocument.DefaultStyle).Modify(fontFamily: value.Typeface.FamilyName,
                            fontSize: value.Size * FEditor.Pt2PxFactor,
                            fontWeight: value.Typeface.FontWeight,
                            fontItalic: value.Typeface.IsItalic,
                            lineHeight: 1f));

                    UpdateCaptionExtentsAndLines();
                    UpdateWrappedLines();
                    Invalidate();
                }
            }
            get => FFont;
        }

        public override VL.Core.Viewer.IStyle Style
        {
            set
            {
                // Applies the style's font when it has one, then copies the fill paint's current
                // color and the underline and strike-through settings into the document's default
                // style. The two enums are cast by value to RichTextKit's enums, so their numeric
                // members must correspond.
                if (!object.ReferenceEquals(value, Style))
                {
                    base.Style = value;

                    if (value is object && value.Font is object)
                        Font = value.Font;

                    RichTextUils.SetStyle(FTextDocument,
                        ((Topten.RichTextKit.Style)FTextDocument.DefaultStyle).Modify(textColor: FFillPaint.Color,
                            underline: (Topten.RichTextKit.UnderlineStyle)value.Underline,
                            strikeThrough: (Topten.RichTextKit.StrikeThroughStyle)value.StrikeThrough));

                    UpdateCaptionExtentsAndLines();
                    UpdateWrappedLines();
                    Invalidate();
                }
            }
            get => base.Style;
        }

        public TextMode TextMode
        {
            set
            {
                if (value != FTextMode)
                {
                    FTextMode = value;
                    // Document wrapping follows the mode, and the document is reloaded from
                    // FCaption so it lays out again under the new setting; the plain rows are
                    // rebuilt for the same reason.
                    FTextDocument.LineWrap = value == TextMode.Wrap;

                    RichTextUils.SetText(FTextDocument, this, FCaption);
                    UpdateWrappedLines();
                    Invalidate();
                }
            }
            get => FTextMode;
        }

        public bool IsClipped
        {
            get
            {
                // The rich path compares the document's measured size with FSize and treats an
                // unsized text as never clipped; the plain path returns the flag
                // BreakToLinesAtWidth left behind.
                if (UseRichText) 
                {
                    if (FSize.IsEmpty)
                        return false;
                    
                    return FTextDocument.MeasuredContentWidth > FSize.Width || FTextDocument.MeasuredHeight > FSize.Height;
                }

                return FIsClipped;
            }
            private set
            {
                FIsClipped = value;
            }
        }

        public bool DrawAsRichText
        {
            get => FDrawAsRichText;
            set
            {
                if (value != FDrawAsRichText)
                {
                    FDrawAsRichText = value;
                    // While plain, the Caption setter skipped the document, so switching rich
                    // drawing on reloads it from FCaption before the next paint.
                    if (value)
                    {
                        RichTextUils.SetText(FTextDocument, this, FCaption);
                    }
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Writes straight to the document, independent of TextMode. It also decides whether
        /// Shift+Enter inserts a line break and, when DoubleClickSelectsWord is null, what a double
        /// click selects.
        /// </summary>
        public bool LineWrap
        {
            get => FTextDocument.LineWrap;
            set => FTextDocument.LineWrap = value;
        }

        /// <summary>
        /// Chooses the rendering and hit-testing path: the document is used whenever rich drawing
        /// is requested or the text is being edited.
        /// </summary>
        internal bool UseRichText => DrawAsRichText || Edit;

        SizeF FSize;
        public override SizeF Size
        {
            set
            {
                if (value != FSize)
                {
                    FSize = value;
                    // PageWidth is the document's wrapping width, so resizing rewraps rich text
                    // when LineWrap is on.
                    FTextDocument.PageWidth = value.Width;

                    // In non-wrapping edit mode the horizontal scroll is dropped and recomputed
                    // for the new width, so the caret stays in view after a resize.
                    if (Edit && TextMode != TextMode.Wrap)
                    {
                        FScrollOffsetX = 0;
                        EnsureCaretVisible();

                        UpdateCaptionExtentsAndLines();
                    }
                    UpdateWrappedLines();
                    Invalidate();
                }
            }
            get
            {
                // An unset size means auto-size to the document's measured content, not to the
                // plain-text extents.
                if (FSize.IsEmpty)
                    return new SizeF(FTextDocument.MeasuredContentWidth, FTextDocument.MeasuredHeight);

                return FSize;
            }
        }

        /// <summary>
        /// Example: a caption of "ab", a line break and nothing else gives two lines; the empty one
        /// counts as width 0, the width becomes the ceiling of the measured "ab" and the height the
        /// ceiling of 2 × LineHeight.
        /// </summary>
        void UpdateCaptionExtentsAndLines()
        {
            FLines = FCaption.Split(Environment.NewLine, StringSplitOptions.None);
            // For italic typefaces a trailing space is measured with each line, giving room for
            // glyphs that lean past their advance width.
            string space = FFont is object && FFont.Typeface.IsItalic ? " " : "";

            var maxWidth = FLines.Max(l => string.IsNullOrEmpty(l) ? 0 : FFillPaint.MeasureText(l + space));
            FCaptionExtents = new SizeF(
                 (float)Math.Ceiling(maxWidth),
                 (float)Math.Ceiling(FLines.Count() * LineHeight));
        }

        /// <summary>
        /// An unset size lays out without limits; otherwise the row budget is the height divided by
        /// LineHeight, truncated, but at least 1. Example: height 30 and LineHeight 14 allow 2
        /// rows.
        /// </summary>
        void UpdateWrappedLines()
        {
            var availableSize = FSize.IsEmpty ? new SizeF(int.MaxValue, int.MaxValue) : FSize;
            var maxLines = Math.Max(1, (int)(availableSize.Height / LineHeight));
            BreakToLinesAtWidth(availableSize.Width, maxLines);
        }

        /// <summary>
        /// For each source line within the row budget, Wrap mode emits segments until the remainder
        /// is blank or the budget is used up; every other mode emits one transformed row per line.
        /// IsClipped turns true once any line needs a second segment or measures wider than the
        /// available width, and stays true for the rest of the pass.
        /// </summary>
        void BreakToLinesAtWidth(float availableWidth, int maxLines)
        {
            FLinesToDraw.Clear();
            IsClipped = false;
            for (int il = 0; il < Math.Min(FLines.Length, maxLines); il++)
            {
                string line = FLines[il];
                int iSeg = 0;
                do
                {
                    var lineToDraw = GetRenderedLine(line, availableWidth);

                    if (!IsClipped)
                        IsClipped = iSeg > 0 || FFillPaint.MeasureText(line) > availableWidth;

                    // Tabs are widened only after measuring, so the width checks above use the
                    // text with its tab characters.
                    FLinesToDraw.Add(lineToDraw.Replace("\t", "    "));
                    iSeg++;

                    // Non-wrapping modes emit one row per source line. In Wrap mode the emitted
                    // part is cut off and the loop continues on the rest, which begins with the
                    // space or tab where the break happened.
                    if (TextMode != TextMode.Wrap)
                        // Break after first segment
                        break;

                    // Only take what we've enough space for
                    line = line.Substring(lineToDraw.Length);
                }
                while (!string.IsNullOrWhiteSpace(line) && FLinesToDraw.Count < maxLines);
            }
        }

        /// <summary>
        /// Applies TextMode to one source line; an empty line comes back unchanged, and unknown
        /// modes return the line as is.
        /// </summary>
        string GetRenderedLine(string line, float availableWidth)
        {
            if (string.IsNullOrEmpty(line))
                return line;

            switch (TextMode)
            {
                case TextMode.Wrap:
                    // BreakText yields the prefix that fits the width. When it is shorter than the
                    // line, the break moves back to the prefix's last space or tab; without one,
                    // to the first space or tab of the whole line, so an overlong first word is
                    // kept whole. Example: "hello world" where only "hello wo" fits breaks at
                    // index 5 and returns "hello".
                    var spaceIndex = FFillPaint.BreakText(line, availableWidth, out var measuredWidth, out var lineToDraw);
                    if (spaceIndex < line.Length)
                        spaceIndex = lineToDraw.LastIndexOfAny(new char[] { ' ', '\t' });
                    if (spaceIndex < 0)
                        spaceIndex = line.IndexOfAny(new char[] { ' ', '\t' });

                    var lineUpTo = line;
                    // An index of 0 or -1 leaves the whole line, so a line with no usable break
                    // point is emitted entire.
                    if (spaceIndex > 0)
                        lineUpTo = line.Substring(0, (int)spaceIndex);

                    return lineUpTo;
                case TextMode.Ellipsis:
                    string ellipsis = "...";
                    var ellipsisWidth = FFillPaint.MeasureText(ellipsis);
                    if (FFillPaint.MeasureText(line) <= availableWidth)
                        // Fits so no ellipsis
                        return line;

                    // The fitting prefix is measured against the width minus the ellipsis width,
                    // so prefix and "..." fit together.
                    FFillPaint.BreakText(line, availableWidth - ellipsisWidth, out _, out var lineWithouthEllipsis);
                    return lineWithouthEllipsis + ellipsis;
                case TextMode.Clip:
                    if (FFillPaint.MeasureText(line) <= availableWidth)
                        // fits
                        return line;

                    // Plain clipping: only the prefix that fits is kept, with no marker.
                    FFillPaint.BreakText(line, availableWidth, out _, out var lineClipped);
                    return lineClipped;
                case TextMode.Path:
                    // Leaving room for ellipsis and at least the last dir/file name
                    string ellipsis1 = "...";

                    var ellipsis1Width = FFillPaint.MeasureText(ellipsis1);
                    if (FFillPaint.MeasureText(line) <= availableWidth)
                        // fits
                        return line;
                    // Break up in two, leaving room for the ellipsis and the last path segment
                    var breakPoint = line.TrimEnd('\\').LastIndexOf('\\');
                    // Breaks at the last backslash, ignoring trailing ones, so the final segment
                    // with its leading backslash stays visible; without a backslash the split
                    // falls at half the length. Example: root\sub\file that is too wide becomes
                    // the fitting prefix of the whole line, then "...", then \file.
                    if (breakPoint == -1) breakPoint = line.Length / 2;
                    string lastPath = line.Substring(breakPoint);
                    var lastPathWidth = FFillPaint.MeasureText(lastPath);
                    FFillPaint.BreakText(line, availableWidth - ellipsis1Width - lastPathWidth, out _, out var firstPathWithoutEllipsis);
                    return firstPathWithoutEllipsis + ellipsis1 + lastPath;
                default:
                    return line;
            }
        }

        /// <summary>
        /// Runs the plain layout with no row limit and returns rows × LineHeight. It overwrites
        /// FLinesToDraw and the clipped flag as a side effect until the next UpdateWrappedLines,
        /// and only splits lines when TextMode is Wrap.
        /// </summary>
        public float GetHeightOfTextWrappedAtWidth(float width)
        {
            FLinesToDraw.Clear();
            BreakToLinesAtWidth(width, int.MaxValue);
            return FLinesToDraw.Count * LineHeight;
        }

        public override Anchor Anchor
        {
            set
            {
                if (value != FAnchor)
                {
                    FAnchor = value;
                    // Only the horizontal part of the anchor matters here; it sets the same
                    // alignment on the paint for plain drawing and on the document for rich
                    // drawing. The three Descriptor values map to left, center and right.
                    switch (value)
                    {
                        case Anchor.TopLeft:
                        case Anchor.Left:
                        case Anchor.BottomLeft:
                        case Anchor.Descriptor:
                            FFillPaint.TextAlign = SKTextAlign.Left;
                            RichTextUils.SetTextAlignment(FTextDocument, TextAlignment.Left);
                            break;
                        case Anchor.Top:
                        case Anchor.Center:
                        case Anchor.Bottom:
                        case Anchor.DescriptorTop:
                            FFillPaint.TextAlign = SKTextAlign.Center;
                            RichTextUils.SetTextAlignment(FTextDocument, TextAlignment.Center);
                            break;
                        case Anchor.TopRight:
                        case Anchor.Right:
                        case Anchor.BottomRight:
                        case Anchor.DescriptorBottom:
                            FFillPaint.TextAlign = SKTextAlign.Right;
                            RichTextUils.SetTextAlignment(FTextDocument, TextAlignment.Right);
                            break;
                    }
                }
            }

            get => FAnchor;
        }

        /// <summary>
        /// Converts the anchor point into the top-left corner using Size, which is the measured
        /// document size when no size is set. Example: Center at (100, 50) with size 40 × 20 gives
        /// (80, 40). All Descriptor anchors count as bottom anchors vertically.
        /// </summary>
        protected override PointF GetTopLeft(PointF p)
        {
            var x = p.X;
            var y = p.Y;

            switch (Anchor)
            {
                case Anchor.Top:
                case Anchor.Center:
                case Anchor.Bottom:
                case Anchor.DescriptorTop:
                    x -= Size.Width / 2;
                    break;
                case Anchor.TopRight:
                case Anchor.Right:
                case Anchor.BottomRight:
                case Anchor.DescriptorBottom:
                    x -= Size.Width;
                    break;
            }

            switch (Anchor)
            {
                case Anchor.Left:
                case Anchor.Center:
                case Anchor.Right:
                    y -= Size.Height / 2;
                    break;
                case Anchor.BottomLeft:
                case Anchor.Bottom:
                case Anchor.BottomRight:
                case Anchor.Descriptor:
                case Anchor.DescriptorTop:
                case Anchor.DescriptorBottom:
                    y -= Size.Height;
                    break;
            }

            return new PointF(x, y);
        }

        /// <summary>
        /// Turns an anchor y into a baseline y for drawing text; bottom anchors use y as the
        /// baseline directly.
        /// </summary>
        float OffsetYForTextRendering(float y)
        {
            switch (Anchor)
            {
                case Anchor.TopLeft:
                case Anchor.Top:
                case Anchor.TopRight:
                    // Skia reports Ascent as a negative value, so subtracting it lowers the
                    // baseline until the tallest glyphs start at y.
                    return y - FFillPaint.FontMetrics.Ascent;
                case Anchor.Left:
                case Anchor.Center:
                case Anchor.Right:
                    // Adding half the x-height centers lowercase letters on y.
                    return y + FFillPaint.FontMetrics.XHeight / 2;
                case Anchor.Descriptor:
                case Anchor.DescriptorTop:
                case Anchor.DescriptorBottom:
                    // Descent is positive, so subtracting it raises the baseline until descenders
                    // end at y.
                    return y - FFillPaint.FontMetrics.Descent;
                default:
                    return y;
            }
        }

        RectangleF Bounds
        {
            get
            {
                var pos = GetTopLeft(Position);
                return new RectangleF(
                    pos.X,
                    pos.Y,
                    Size.Width,
                    Size.Height);
            }
        }

        protected override void Render(SKCanvas canvas)
        {
            if (!FHasFill)
                return;

            // A blank caption is skipped only outside edit mode, so an empty field being edited
            // still shows its caret.
            if (!Edit && string.IsNullOrWhiteSpace(Caption))
                return;

            canvas.Save();

            if (!FSize.IsEmpty)
            {
                // Clipping to Bounds applies only when a size is set; an auto-sized text draws
                // unclipped. With a caret the clip is widened on both sides, by 0.5 for a positive
                // width and 1 otherwise, so the 0.5-wide caret at either edge is not cut off.
                var r = Bounds.ToSKRect();

                // if we're in edit mode, i.e. there is a caret, we add some space because the caret may stick out
                if (CaretPosition is not null)
                    r.Inflate(FSize.Width > 0 ? 0.5f : 1, 0);

                canvas.ClipRect(r, SKClipOperation.Intersect);
            }

            var richTextPos = new PointF();

            if (UseRichText)
            {
                // The canvas origin moves to the document origin and then by the scroll offsets
                // while editing, the same conversion the mouse handlers invert when hit testing.
                richTextPos = GetRichTextAnchorPos(Position);
                canvas.Translate(richTextPos.X, richTextPos.Y);

                if (Edit && !FSize.IsEmpty)
                    canvas.Translate(-FScrollOffsetX, -FScrollOffsetY);

                FTextOptions.Selection = Selection is null ? default : RichTextUils.WithoutTrailingWhitespace(Selection.Value);
                // Painting from 0 to float.MaxValue lays out every line; the clip set above limits
                // what becomes visible.
                FTextDocument.Paint(canvas, 0, float.MaxValue, FTextOptions);

                if (CaretPosition is not null && FCursorVisible)
                {
                    // don't allow the caret rest on top of trailing whitespace
                    var caretRectangle = FTextDocument.GetCaretInfo(RichTextUils.WithoutTrailingWhitespace(CaretPosition.Value)).CaretRectangle;

                    // The caret is a 0.5-wide rectangle in the fill paint, drawn only in the
                    // visible half of the blink cycle.
                    canvas.DrawRect(caretRectangle.WithWidth(0.5f), FFillPaint);
                }
            }
            else
            {
                // The plain path draws from Position itself: the paint's TextAlign, set by the
                // Anchor setter, decides whether x is the left edge, center or right edge, and
                // rows step down by FontSpacing.
                var pos = Position;
                pos.Y = OffsetYForTextRendering(pos.Y);

                var lh = FFillPaint.FontSpacing;
                foreach (var line in FLinesToDraw)
                {
                    canvas.DrawText(line, pos.X, pos.Y, FFillPaint);
                    pos.Y += lh;
                }
            }

            canvas.Restore();

            // The suggestion box is queued with RenderAfter outside the save and restore above, so
            // the text clip does not apply. The translation is repeated because Restore undid it;
            // the scroll offsets are left out because CalculatePositionAtCursor already subtracts
            // them.
            if (UseRichText && IsAutoCompletionVisible)
            {
                // autompletion suggestions aren't clipped
                FEditor.RenderAfter(canvas, c =>
                {
                    canvas.Translate(richTextPos.X, richTextPos.Y);
                    _autoCompletion.Render(canvas);
                });
            }
        }

        /// <summary>
        /// Finds where the document origin must sit for the anchor. Center and right alignment
        /// shift x by half or all of the FSize width, which is 0 when unsized. The y goes through
        /// the same baseline offset as plain text, then the first line's baseline is subtracted so
        /// both paths put their first baseline at the same place.
        /// </summary>
        private PointF GetRichTextAnchorPos(PointF p)
        {
            switch (FTextDocument.DefaultAlignment)
            {
                case TextAlignment.Center:
                    p.X = p.X - (FSize.Width / 2);
                    break;
                case TextAlignment.Right:
                    p.X = p.X - (FSize.Width);
                    break;
            }

            // Example: a Top anchor at y 0 with Ascent -10 gives a baseline of 10; if the first
            // line's baseline is 11, the origin lands at -1.
            p.Y = OffsetYForTextRendering(p.Y);
            var firstParagraph = RichTextUils.GetParagraphs(FTextDocument).ElementAtOrDefault(0);
            var firstLine = firstParagraph?.TextBlock.Lines.ElementAtOrDefault(0);
            if (firstLine is not null)
                p.Y -= firstLine.BaseLine;
            return p;
        }

        /// <summary>
        /// Computes absolute offsets from the unscrolled caret rectangle, not increments: inside
        /// the visible area they return to 0, past the right or bottom edge they equal the
        /// overshoot, and left of or above 0 they take the negative position. Example: width 100
        /// and a caret right edge at 130 give an x offset of 30.
        /// </summary>
        private void EnsureCaretVisible()
        {
            // Outside editing, without a caret or without a size there is nothing to scroll, so
            // both offsets reset.
            if (!Edit || CaretPosition is null || FSize.IsEmpty)
            {
                FScrollOffsetX = 0;
                FScrollOffsetY = 0;
                return;
            }

            var caretRectangle = FTextDocument.GetCaretInfo(RichTextUils.WithoutTrailingWhitespace(CaretPosition.Value)).CaretRectangle;
            if (caretRectangle.Left < 0)
                FScrollOffsetX = caretRectangle.Left;
            else if (caretRectangle.Right >= FSize.Width)
                FScrollOffsetX = caretRectangle.Right - FSize.Width;
            else
                FScrollOffsetX = 0;

            if (caretRectangle.Top < 0)
                FScrollOffsetY = caretRectangle.Top;
            else if (caretRectangle.Bottom >= FSize.Height)
                FScrollOffsetY = caretRectangle.Bottom - FSize.Height;
            else
                FScrollOffsetY = 0;
        }

        private void Navigate(NavigationKind navigationKind, bool extend)
        {
            var pos = CaretPosition ?? default;
            // px starts null on every call, so no preferred x position carries over between
            // presses.
            float? px = default;
            // Page moves use the set height, or the whole measured height when unsized.
            var pageHeight = FSize.IsEmpty ? FTextDocument.MeasuredHeight : FSize.Height;

            var newPos = FTextDocument.Navigate(pos, navigationKind, pageHeight, ref px);

            // Extending grows the existing selection's end by the distance the caret moved.
            // Example: selection 2..5 with the caret at 5; Right moves to 6, the range 5..6 has
            // length 1 and the selection becomes 2..6.
            if (extend)
            {
                var range = new TextRange(pos.CodePointIndex, newPos.CodePointIndex);

                if (Selection is TextRange iniRange)
                    Selection = new TextRange(iniRange.Start, iniRange.End + range.Length);
                else
                    Selection = range;
            }
            else
            {
                // Without Shift, Left and Right on a non-empty selection collapse to its lower or
                // upper end instead of stepping from the caret; other keys collapse to the
                // navigated position.
                if (Selection is TextRange sel && sel.Length != 0)
                {
                    if (navigationKind == NavigationKind.CharacterLeft)
                        newPos = new CaretPosition(sel.Minimum);
                    else if (navigationKind == NavigationKind.CharacterRight)
                        newPos = new CaretPosition(sel.Maximum);
                }

                Selection = new TextRange(newPos);
            }
        }

        /// <summary>
        /// Replaces a non-empty selection or inserts at the caret, inside one undo group. The caret
        /// is not moved here: OnDocumentChange places it after the inserted text.
        /// </summary>
        private void InsertText(string text)
        {
            // Record The edit to the Undo manager
            using var ug = BeginEdit();

            // If there's an existing selection, replace it.
            if (Selection is TextRange sel && sel.Length != 0)
            {
                // Replace selection
                RichTextUils.ReplaceTextSafe(FTextDocument, this, Selection.Value, text, EditSemantics.Overtype);
            }
            else
            {
                // Just insert it
                var pos = CaretPosition ?? new CaretPosition(0);
                // With no caret the text goes to the start of the document.
                RichTextUils.ReplaceTextSafe(FTextDocument, this, new TextRange(pos), text, EditSemantics.Typing);
            }
        }

        private void SelectAll()
        {
            Selection = RichTextUils.GetSelectionRangeSafe(FTextDocument, default, SelectionKind.Document);
        }

        /// <summary>
        /// Only called from KeyDown after its null check, so Selection has a value. With an empty
        /// range, the single code point before the caret is removed; at index 0 nothing happens.
        /// </summary>
        private void HandleBackspace()
        {
            // If there's a selection, just delete it
            if (Selection.Value.Length != 0)
            {
                DeleteSelection(Selection.Value);
            }
            else
            {
                // Is there any text to delete?
                if (CaretPosition.Value.CodePointIndex > 0)
                {
                    using var ug = BeginEdit();
                    var posBefore = CaretPosition.Value;
                    // Example: a caret at 4 removes the range 3..4 and leaves the caret at 3.
                    var posAfter = new CaretPosition(posBefore.CodePointIndex - 1);

                    RichTextUils.ReplaceTextSafe(FTextDocument, this, new TextRange(posAfter.CodePointIndex, posBefore.CodePointIndex), string.Empty, EditSemantics.Backspace);

                    Selection = new TextRange(posAfter.CodePointIndex);
                }
            }
        }

        /// <summary>
        /// Like HandleBackspace but removes the code point after the caret; nothing happens at the
        /// document end. The caret stays put because OnDocumentChange sets it to the change index
        /// plus a new length of 0.
        /// </summary>
        private void HandleDelete()
        {
            if (Selection.Value.Length != 0)
            {
                DeleteSelection(Selection.Value);
            }
            else
            {
                if (CaretPosition.Value.CodePointIndex < FTextDocument.Length)
                {
                    using var ug = BeginEdit();
                    var posBefore = CaretPosition.Value;
                    var posAfter = new CaretPosition(posBefore.CodePointIndex + 1);

                    RichTextUils.ReplaceTextSafe(FTextDocument, this, new TextRange(posBefore.CodePointIndex, posAfter.CodePointIndex), string.Empty, EditSemantics.ForwardDelete);
                }
            }
        }

        /// <summary>
        /// Removes the range as one undo step and collapses the caret to its lower end, so a
        /// backward selection ends where the removed text began.
        /// </summary>
        private void DeleteSelection(TextRange selection)
        {
            using var ug = BeginEdit();
            RichTextUils.ReplaceTextSafe(FTextDocument, this, selection, string.Empty, EditSemantics.None);
            Selection = new TextRange(selection.Minimum);
        }

        private void CopyToClipboard()
        {
            if (Selection is TextRange sel)
            {
                var str = FTextDocument.Extract(sel).ToString();
                // An empty selection extracts nothing, and the clipboard is left as it was.
                if (!string.IsNullOrEmpty(str))
                    FEditor.Clipboard.SetText(str);
            }
        }

        private void CutToClipboard()
        {
            if (Selection is TextRange sel)
            {
                CopyToClipboard();
                DeleteSelection(sel);
            }
        }

        private void PasteFromClipboard()
        {
            if (FEditor.Clipboard.GetText() is string str)
                InsertText(str);
        }

        /// <summary>
        /// Opens an undo group named after the calling method and records the current selection as
        /// its first unit, so undoing the group also brings the selection back. The returned handle
        /// closes the group, which is why every caller wraps it in using.
        /// </summary>
        internal IDisposable BeginEdit([CallerMemberName] string name = null)
        {
            var undoManager = FTextDocument.UndoManager;
            var disposable = undoManager.OpenGroup(name);
            undoManager.Do(new BackupSelectionAndCaretPosition(this));
            return disposable;
        }

        private void PerformUndo()
        {
            FTextDocument.Undo(this);
        }

        private void PerformRedo()
        {
            FTextDocument.Redo(this);
        }

        public void KeyDown(VKeyEventArgs arg)
        {
            // Input is ignored while there is no selection, which is the case outside edit mode.
            if (Selection is null)
                return;

            // The suggestion list gets first pick of unshifted keys. Enter or Tab with no
            // highlighted suggestion fall through to committing or inserting, and Escape with the
            // list open only closes it, so a second Escape discards.
            if (!arg.ShiftKey)
            {
                // handle auto-completion navigation first
                if (_autoCompletion.HandleKeyDown(arg.KeyCode))
                {
                    return;
                }
            }

            switch (arg.KeyCode)
            {
                case Keys.Left:
                    Navigate(arg.CtrlKey ? NavigationKind.WordLeft : NavigationKind.CharacterLeft, arg.ShiftKey);
                    break;
                case Keys.Right:
                    Navigate(arg.CtrlKey ? NavigationKind.WordRight : NavigationKind.CharacterRight, arg.ShiftKey);
                    break;
                case Keys.Up:
                    Navigate(NavigationKind.LineUp, arg.ShiftKey);
                    break;
                case Keys.Down:
                    Navigate(NavigationKind.LineDown, arg.ShiftKey);
                    break;
                case Keys.PageUp:
                    Navigate(NavigationKind.PageUp, arg.ShiftKey);
                    break;
                case Keys.PageDown:
                    Navigate(NavigationKind.PageDown, arg.ShiftKey);
                    break;
                case Keys.Home:
                    Navigate(arg.CtrlKey ? NavigationKind.DocumentHome : NavigationKind.LineHome, arg.ShiftKey);
                    break;
                case Keys.End:
                    Navigate(arg.CtrlKey ? NavigationKind.DocumentEnd : NavigationKind.LineEnd, arg.ShiftKey);
                    break;
                case Keys.Back:
                    HandleBackspace();
                    break;
                // Reached only when auto-completion did not consume Tab, so a tab character is
                // inserted.
                case Keys.Tab:
                    InsertText("\t");
                    break;
                case Keys.A:
                    if (arg.CtrlKey)
                        SelectAll();
                    break;
                case Keys.Delete:
                    HandleDelete();
                    break;
                case Keys.C:
                    if (arg.CtrlKey)
                        CopyToClipboard();
                    break;
                case Keys.X:
                    if (arg.CtrlKey)
                        CutToClipboard();
                    break;
                case Keys.V:
                    if (arg.CtrlKey)
                        PasteFromClipboard();
                    break;
                case Keys.Z:
                    if (arg.CtrlKey && arg.ShiftKey)
                        PerformRedo();
                    else if (arg.CtrlKey)
                        PerformUndo();
                    break;
                // Shift+Enter adds a line break only when line wrapping is on; any other Enter
                // commits.
                case Keys.Enter:
                    if (arg.ShiftKey && LineWrap)
                        // Go multi line Line
                        InsertText(Environment.NewLine);
                    else
                        CommitText();
                    break;

                // Discard any text changes
                case Keys.Escape:
                    DiscardText();
                    break;

                default:
                    // Nothing to do
                    break;
            }
        }

        /// <summary>
        /// Hides suggestions, drops the selection and undo history, copies the normalized document
        /// text into the caption without reloading the document, and leaves edit mode before
        /// raising OnTextEdited, so handlers see the committed Caption.
        /// </summary>
        private void CommitText()
        {
            _autoCompletion.Hide();
            Selection = null;
            FTextDocument.UndoManager.Clear();
            SetCaptionInternal(FTextDocument.Text.ReplaceLineEndings(), false);
            Edit = false;

            OnTextEdited?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Restores the document from the committed caption, so the typed text is gone before edit
        /// mode ends and OnTextDiscarded fires; FCaption itself is untouched.
        /// </summary>
        private void DiscardText()
        {
            _autoCompletion.Hide();
            Selection = null;
            FTextDocument.UndoManager.Clear();
            RichTextUils.SetText(FTextDocument, this, FCaption);
            Edit = false;

            OnTextDiscarded?.Invoke(this, EventArgs.Empty);
        }

        public void KeyUp(VKeyEventArgs arg)
        {

        }

        public bool KeyPress(VKeyPressEventArgs arg)
        {
            // Returns false when not editing or for control characters, which KeyDown handles.
            // Space and '.' keep a visible list open; any other character hides it, and the
            // following document change asks for fresh suggestions.
            if (Selection == null)
                return false;

            // Do not process control characters - handle them in KeyDown.
            if (char.IsControl(arg.KeyChar))
                return false;

            // Hide auto-completion on typing (except for space which might be part of completion)
            if (_autoCompletion.IsVisible && arg.KeyChar != ' ' && arg.KeyChar != '.')
            {
                _autoCompletion.Hide();
            }

            // Enqueue the keystroke into the buffer
            FPendingInputBuffer += arg.KeyChar;

            // Schedule a flush (only once per burst of keystrokes)
            void QueuePendingInputFlush()
            {
                // Posts at most one flush per burst: keystrokes arriving before it runs only
                // append to the buffer.
                if (FPendingInputFlushPosted)
                    return;

                FPendingInputFlushPosted = true;
                SynchronizationContext.Current.Post(_ => FlushPendingInput(), null);

                void FlushPendingInput()
                {
                    // The flag is cleared before the buffer is taken, so a keystroke arriving
                    // during this flush schedules another one instead of being lost.
                    FPendingInputFlushPosted = false;
                    // Takes the whole buffer and leaves it empty in one step.
                    var keystrokes = Interlocked.Exchange(ref FPendingInputBuffer, string.Empty);
                    if (keystrokes.Length == 0)
                        return;

                    // Enumerate text elements (grapheme clusters) from the pending buffer
                    var enumerator = StringInfo.GetTextElementEnumerator(keystrokes);
                    // One outer undo group spans the burst, and each text element, such as a base
                    // letter with its combining mark, is inserted as a unit, with OnDocumentChange
                    // moving the caret after each.
                    using var ug = BeginEdit();
                    while (enumerator.MoveNext())
                    {
                        var textElement = enumerator.GetTextElement();
                        InsertText(textElement);
                    }
                }
            }

            QueuePendingInputFlush();

            return true;
        }

        public bool MouseDown(VMouseEventArgs arg)
        {
            // A left press on the suggestion box is handled there first.
            if (arg.Button.HasFlag(MouseButtons.Left))
            {
                if (_autoCompletion.HandleMouseDown(arg.WorldLocation))
                    return true;
            }

            // A press outside the element's global bounds, tested with a 2 × 2 box at the point,
            // commits and returns false so the click can reach other elements.
            var local = new RectangleF(arg.WorldLocation, new SizeF(2, 2));
            if (!GlobalBounds.IntersectsWith(local))
            {
                CommitText();
                return false;
            }
            // RichTextKit expects the point relative to the text document
            var richTextPos = GetRichTextAnchorPos(GlobalPosition);
            // The world point is made relative to the document origin and then shifted by the
            // scroll offsets, the inverse of the translation Render applies.
            var clickPos = arg.WorldLocation.Minus(richTextPos);

            if (Edit && !FSize.IsEmpty)
                clickPos = new PointF(clickPos.X + FScrollOffsetX, clickPos.Y + FScrollOffsetY);

            var result = FTextDocument.HitTest(clickPos.X, clickPos.Y);

            // Clicked outside - commit
            if (result.ClosestCodePointIndex < 0)
            {
                // A negative closest index means the hit test found no text position, which is
                // treated like clicking outside.
                CommitText();
                return false;
            }

            // We want to move the cursor at the exact point we clicked (if the left mouse button is pressed)
            if (!arg.Button.HasFlag(MouseButtons.Left))
                return false;

            // Non-left buttons stop before here and leave the selection unchanged. The press is
            // remembered so MouseMove only drags after one.
            FMouseDownReceived = true;
            FLastClickCount = arg.Clicks;
            if (arg.Clicks == 2)
            {
                // Double click selects a word or a whole line, following DoubleClickSelectsWord or
                // else LineWrap; triple click selects the line; any other count places the caret.
                var useWordSelection = DoubleClickSelectsWord ?? LineWrap;
                var selKind = useWordSelection ? SelectionKind.Word : SelectionKind.Line;
                var selection = RichTextUils.GetSelectionRangeSafe(FTextDocument, result.CaretPosition, selKind);
                Selection = selection;
            }
            else if (arg.Clicks == 3)
            {
                var selection = RichTextUils.GetSelectionRangeSafe(FTextDocument, result.CaretPosition, SelectionKind.Line);
                Selection = selection;
            }
            else
            {
                Selection = new TextRange(result.CaretPosition);
            }

            return true;
        }

        public bool MouseUp(VMouseEventArgs arg)
        {
            // Handle auto-completion mouse events first
            if (_autoCompletion.HandleMouseUp(arg.WorldLocation))
            {
                return true;
            }

            // A release over the list applies the item under the pointer or ends a scrollbar drag;
            // otherwise it ends text drag tracking and returns false.
            FMouseDownReceived = false;
            return false;
        }

        public bool MouseMove(VMouseEventArgs arg)
        {
            // Handle auto-completion mouse events first
            if (_autoCompletion.IsVisible)
            {
                if (_autoCompletion.HandleMouseMove(arg.WorldLocation))
                    return true;
            }

            // Hover over a visible list is consumed first. Text dragging requires an earlier left
            // press, the left button still held and an existing caret.
            if (!FMouseDownReceived) // Recieved down first?
                return false;

            if (!arg.Button.HasFlag(MouseButtons.Left))
                return false;

            if (CaretPosition is null)
                return false;

            // RichTextKit expects the point relative to the text document
            var richTextPos = GetRichTextAnchorPos(GlobalPosition);
            var clickPos = arg.WorldLocation.Minus(richTextPos);

            if (Edit && !FSize.IsEmpty)
                clickPos = new PointF(clickPos.X + FScrollOffsetX, clickPos.Y + FScrollOffsetY);

            var result = FTextDocument.HitTest(clickPos.X, clickPos.Y);
            if (result.ClosestCodePointIndex >= 0)
            {
                // We want to move the cursor at the exact point we clicked
                var caretPos = result.CaretPosition;
                if (Selection == null) // Did we have a caret position before?
                    Selection = new TextRange(result.CaretPosition); // Initialize
                else
                {
                    // Don't allow extending the selection when double-clicking and dragging
                    if (FLastClickCount > 1)
                        return false;

                    var selection = Selection.Value;
                    // The start end stays fixed while the other end follows the pointer; after a
                    // double or triple click the drag is ignored so the word or line selection is
                    // kept. The method returns false even after updating the selection.
                    Selection = new TextRange(selection.Start, caretPos.CodePointIndex); // Update ending
                }
            }

            return false;
        }

        public bool MouseWheel(VMouseEventArgs arg)
        {
            // Handle auto-completion mouse wheel first
            if (_autoCompletion.IsVisible)
            {
                // Only the suggestion list scrolls with the wheel; the text itself does not handle
                // it.
                if (_autoCompletion.HandleMouseWheel(arg.WorldLocation, arg.WheelDelta))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// OnTextEdited follows a commit, OnTextDiscarded follows Escape, and OnTextChanged is
        /// raised from OnDocumentDidChange after each document change.
        /// </summary>
        public event EventHandler OnTextEdited;
        public event EventHandler OnTextDiscarded;
        public event EventHandler OnTextChanged;

        void ITextDocumentView.OnReset()
        {
        }

        void ITextDocumentView.OnRedraw()
        {
        }

        void ITextDocumentView.OnDocumentWillChange(ITextDocumentView view)
        {
        }

        void ITextDocumentView.OnDocumentChange(ITextDocumentView view, DocumentChangeInfo info)
        {
            if (Edit)
            {
                // In edit mode the caret goes right after the new text: inserting two code points
                // at 3 puts it at 5, deleting 3..4 puts it at 3. Outside edit mode, such as when
                // the caption is loaded, the selection is left alone.
                Selection = new TextRange(info.CodePointIndex + info.NewLength);
            }
        }

        void ITextDocumentView.OnDocumentDidChange(ITextDocumentView view)
        {
            // Raises OnTextChanged, asks for fresh suggestions for the new text and caret, and
            // repaints.
            OnTextChanged?.Invoke(this, EventArgs.Empty);

            _autoCompletion.Update();

            Invalidate();
        }

        /// <summary>
        /// Undo unit placed first in every BeginEdit group. Do records the selection only on its
        /// first call, so a repeated Do keeps the original value; Undo reassigns it through the
        /// Selection setter, which clamps it against the restored text.
        /// </summary>
        private sealed class BackupSelectionAndCaretPosition : UndoUnit<TextDocument>
        {
            private readonly Text FText;
            private bool FInitialized;
            private TextRange? FSavedSelection;

            public BackupSelectionAndCaretPosition(Text text)
            {
                FText = text;
            }

            public override void Do(TextDocument context)
            {
                if (FInitialized)
                    return;

                FInitialized = true;

                FSavedSelection = FText.Selection;
            }

            public override void Undo(TextDocument context)
            {
                FText.Selection = FSavedSelection;
            }
        }

        /// <summary>
        /// Manages auto-completion functionality for the Text control.
        /// </summary>
        private class AutoCompletionManager : IAutoCompletionHost
        {
            private readonly Text _text;
            private AutoCompletionCallback _callback;
            private List<AutoCompletionSuggestion> _suggestions = new List<AutoCompletionSuggestion>();
            /// <summary>
            /// Index of the highlighted suggestion, -1 for none.
            /// </summary>
            private int _selectedIndex = -1;
            private bool _visible;
            /// <summary>
            /// Box and scrollbar rectangles in world coordinates, written by Render and read by the
            /// mouse hit tests, so hit testing uses the last drawn frame; Hide empties them.
            /// </summary>
            private SKRect _boxRect;
            private SKRect _scrollbarRect;
            /// <summary>
            /// Placement kind returned by the callback; a change between updates forces the box to
            /// be placed again.
            /// </summary>
            private AutoCompletionPosition _currentPosition;
            private bool _positionFixed;
            /// <summary>
            /// Box origin relative to the document origin, fixed when the list appears so it does
            /// not jump while the user keeps typing.
            /// </summary>
            private float _fixedSuggestionBoxX;
            private float _fixedSuggestionBoxY;
            private float _xOffset;
            private AutoCompletionSelectionMode _selectionMode;
            /// <summary>
            /// Index of the first suggestion shown; the box shows at most MaxVisibleItems rows from
            /// here.
            /// </summary>
            private int _scrollOffset;
            private bool _isScrollbarVisible;
            private bool _isDraggingScrollbar;
            /// <summary>
            /// Pointer y and scroll offset at the start of a scrollbar drag; moves are applied
            /// relative to these, not cumulatively.
            /// </summary>
            private float _scrollbarDragStartY;
            private int _scrollOffsetAtDragStart;

            // Style constants
            private const float BoxPadding = 2f;
            /// <summary>
            /// With 20-pixel rows and at most 10 visible, the box is at most 10 × 20 + 2 × 2 = 204
            /// pixels high.
            /// </summary>
            private const float ItemHeight = 20.0f;
            private const float MaxWidth = 200f;
            private const float MaxHeight = 200f;
            private const float ScrollbarWidth = 12f;
            private const float ScrollbarPadding = 2f;
            private const int MaxVisibleItems = 10;

            public AutoCompletionManager(Text text)
            {
                _text = text ?? throw new ArgumentNullException(nameof(text));
            }

            public AutoCompletionCallback Callback
            {
                get => _callback;
                set => _callback = value;
            }

            public float XOffset
            {
                get => _xOffset;
                set
                {
                    if (_xOffset != value)
                    {
                        _xOffset = value;
                        // Changing the offset while the list is shown places the box again at
                        // once.
                        if (_visible)
                        {
                            // Reposition the box with new offset
                            CalculateAndFixPosition();
                            _text.Invalidate();
                        }
                    }
                }
            }

            public VL.Core.Viewer.GraphicalEditor.AutoCompletionSelectionMode SelectionMode
            {
                get => _selectionMode;
                set
                {
                    if (_selectionMode != value)
                    {
                        _selectionMode = value;

                        // If currently visible, apply the new mode immediately
                        if (_visible)
                        {
                            // Explicit mode clears the highlight; switching to always-select-first
                            // highlights item 0 and scrolls it into view. Both take effect only
                            // while the list is visible.
                            if (value == VL.Core.Viewer.GraphicalEditor.AutoCompletionSelectionMode.Explicit)
                            {
                                _selectedIndex = -1;
                                _text.Invalidate();
                            }
                            else if (value == VL.Core.Viewer.GraphicalEditor.AutoCompletionSelectionMode.AlwaysSelectFirstCompletion &&
                                     _suggestions.Count > 0)
                            {
                                // Auto-select first suggestion when switching to AlwaysSelectFirstCompletion mode
                                _selectedIndex = 0;
                                UpdateScrolling();
                                _text.Invalidate();
                            }
                        }
                    }
                }
            }

            public bool IsVisible => _visible;
            /// <summary>
            /// Builds a fresh list of display texts on every read.
            /// </summary>
            public IReadOnlyList<string> Suggestions => _suggestions.Select(s => s.DisplayText).ToList().AsReadOnly();
            public int SelectedIndex => _selectedIndex;
            public bool HasSelection => _selectedIndex >= 0 && _selectedIndex < _suggestions.Count;

            // Returns colors derived from the current patch style
            private (SKColor patchFill, SKColor fontColor, SKColor scrollbarTrackColor, SKColor scrollbarThumbColor, SKColor selectedTextColor) GetStyledColors()
            {
                // Colors are blends from the patch fill toward its RGB complement in HSV: 5% for
                // the box background, 20% for scrollbar track and thumb, 30% for the highlight.
                // Example: a white fill (V 100) against its black complement (V 0) gives a
                // background with V 95. The font color is used as is, and the fill's alpha is
                // kept.
                var commonStyles = VL.UI.Core.Viewer.CommonStyles.Instance;
                // Default colors
                var whiteBackground = commonStyles.Patch.Fill.Color;
                var blackInvert = Complement(whiteBackground);
                whiteBackground.ToHsv(out var wh, out var ws, out var wv);
                blackInvert.ToHsv(out var bh, out var bs, out var bv);
                var fontColor = commonStyles.Font.Fill.Color;

                var patchFill = InterpolateHSV(wh, ws, wv, bh, bs, bv, 0.05f).WithAlpha(whiteBackground.Alpha);
                var scrollbarTrackColor = InterpolateHSV(wh, ws, wv, bh, bs, bv, 0.2f).WithAlpha(whiteBackground.Alpha);
                var scrollbarThumbColor = InterpolateHSV(wh, ws, wv, bh, bs, bv, 0.2f).WithAlpha(whiteBackground.Alpha);
                var selectedTextColor = InterpolateHSV(wh, ws, wv, bh, bs, bv, 0.30f).WithAlpha(whiteBackground.Alpha);
                return (patchFill, fontColor, scrollbarTrackColor, scrollbarThumbColor, selectedTextColor);
            }

            private SKColor Complement(SKColor color)
            {
                return new SKColor((byte)(255 - color.Red), (byte)(255 - color.Green), (byte)(255 - color.Blue), color.Alpha);
            }

            private SKColor InterpolateHSV(float h1, float s1, float v1, float h2, float s2, float v2, float factor)
            {
                // Linear blend per channel in SKColor's HSV ranges, hue 0 to 360 and saturation
                // and value 0 to 100; hue moves straight between the two values, not around the
                // shorter side of the circle.
                float h = h1 + (h2 - h1) * factor;
                float s = s1 + (s2 - s1) * factor;
                float v = v1 + (v2 - v1) * factor;

                // Ensure hue wraps correctly
                h = h % 360;
                s = Math.Clamp(s, 0f, 100f);
                v = Math.Clamp(v, 0f, 100f);

                return SKColor.FromHsv(h, s, v);
            }

            /// <summary>
            /// Updates auto-completion suggestions based on current text state.
            /// </summary>
            public void Update()
            {
                // No edit mode, no callback or no caret hides the list. The callback receives the
                // host and the caret's code point index; a null result, a null or empty suggestion
                // list, or a thrown exception also hides it.
                if (!_text.Edit || _callback == null || !_text.CaretPosition.HasValue)
                {
                    Hide();
                    return;
                }

                var cursorPos = _text.CaretPosition.Value.CodePointIndex;

                try
                {
                    var result = _callback(this, cursorPos);

                    if (result != null && result.Suggestions != null)
                    {
                        var suggestions = result.Suggestions.ToList();

                        if (suggestions.Count > 0)
                        {
                            var wasVisible = _visible;
                            // Captured before the fields change, so the box is placed again only
                            // when the list was hidden or its placement kind changed.
                            var positionChanged = _currentPosition != result.Position;

                            _suggestions.Clear();
                            _suggestions.AddRange(suggestions);
                            _currentPosition = result.Position;
                            _visible = true;

                            // Apply selection mode: AlwaysSelectFirstCompletion auto-selects, Explicit starts without selection
                            if (_selectionMode == VL.Core.Viewer.GraphicalEditor.AutoCompletionSelectionMode.AlwaysSelectFirstCompletion)
                                _selectedIndex = 0;
                            else
                                _selectedIndex = -1; // Default to no selection for Explicit mode

                            // A new list always starts scrolled to the top, and the scrollbar
                            // appears only for more than 10 suggestions.
                            _scrollOffset = 0;
                            _isScrollbarVisible = _suggestions.Count > MaxVisibleItems;

                            if (!wasVisible || positionChanged)
                                CalculateAndFixPosition();

                            UpdateScrolling();
                        }
                        else
                        {
                            Hide();
                        }
                    }
                    else
                    {
                        Hide();
                    }
                }
                catch
                {
                    // If callback fails, hide suggestions
                    Hide();
                }

                _text.Invalidate();
            }

            private void CalculateAndFixPosition()
            {
                // Any placement kind other than Anchor falls back to the caret, and the result
                // stays fixed until Hide.
                switch (_currentPosition)
                {
                    case AutoCompletionPosition.Cursor:
                        CalculatePositionAtCursor();
                        break;
                    case AutoCompletionPosition.Anchor:
                        CalculatePositionAtAnchor();
                        break;
                    default:
                        CalculatePositionAtCursor();
                        break;
                }
                _positionFixed = true;
            }

            /// <summary>
            /// Calculates and fixes the position at the current cursor location.
            /// </summary>
            private void CalculatePositionAtCursor()
            {
                if (!_text.CaretPosition.HasValue)
                    return;

                var caretInfo = _text.FTextDocument.GetCaretInfo(RichTextUils.WithoutTrailingWhitespace(_text.CaretPosition.Value));
                // The box starts at the caret's left edge and just below its bottom, minus the
                // scroll offsets because the render translation does not include them. Example:
                // caret left 40, scroll x 10 and XOffset 0 give x 30.
                _fixedSuggestionBoxX = caretInfo.CaretRectangle.Left - _text.FScrollOffsetX + _xOffset;
                _fixedSuggestionBoxY = caretInfo.CaretRectangle.Bottom - _text.FScrollOffsetY + BoxPadding;
            }

            /// <summary>
            /// Calculates and fixes the position at the text object's anchor point.
            /// </summary>
            private void CalculatePositionAtAnchor()
            {
                var topLeft = _text.Position;

                // Get the rich text anchor position
                var anchorPos = _text.GetRichTextAnchorPos(topLeft);

                // Position below the first line of the text object
                _fixedSuggestionBoxX = 0 + _xOffset;
                // Anchor placement ignores the caret: the box sits at the document's left edge
                // plus XOffset, one line height plus padding down.
                _fixedSuggestionBoxY = _text.LineHeight + BoxPadding;
            }

            /// <summary>
            /// Hides the auto-completion suggestions.
            /// </summary>
            public void Hide()
            {
                // Resets every piece of list state, including the placement kind back to Cursor,
                // so the next Update starts fresh.
                _visible = false;
                _suggestions.Clear();
                _selectedIndex = -1;
                _scrollOffset = 0;
                _isScrollbarVisible = false;
                _isDraggingScrollbar = false;
                _positionFixed = false;
                // Clear fixed position
                _fixedSuggestionBoxX = 0;
                _fixedSuggestionBoxY = 0;
                _currentPosition = AutoCompletionPosition.Cursor;
                _boxRect = SKRect.Empty;
                _scrollbarRect = SKRect.Empty;
                _text.Invalidate();
            }

            /// <summary>
            /// Navigates the selection up or down.
            /// </summary>
            public void Navigate(int direction)
            {
                if (!_visible || _suggestions.Count == 0)
                    return;

                // Arrow navigation wraps: with no highlight, Down picks the first and Up the last;
                // past either end it wraps around. Example: three items, index 2 plus 1 gives 0.
                if (_selectedIndex == -1 && direction > 0)
                {
                    _selectedIndex = 0;
                }
                else if (_selectedIndex == -1 && direction < 0)
                {
                    _selectedIndex = _suggestions.Count - 1;
                }
                else
                {
                    _selectedIndex += direction;
                    if (_selectedIndex < 0)
                        _selectedIndex = _suggestions.Count - 1;
                    else if (_selectedIndex >= _suggestions.Count)
                        _selectedIndex = 0;
                }

                UpdateScrolling();
                _text.Invalidate();
            }

            /// <summary>
            /// Navigates by page (MaxVisibleItems) up or down.
            /// </summary>
            public void NavigatePage(int direction)
            {
                if (!_visible || _suggestions.Count == 0)
                    return;

                // Page moves clamp instead of wrapping. Example: 25 items and page size 10; index
                // 3 moved down gives 13, index 20 gives 24.
                var pageSize = Math.Min(MaxVisibleItems, _suggestions.Count);

                if (_selectedIndex == -1)
                {
                    // No selection, select first/last based on direction
                    _selectedIndex = direction > 0 ? 0 : _suggestions.Count - 1;
                }
                else
                {
                    _selectedIndex += direction * pageSize;
                    if (_selectedIndex < 0)
                        _selectedIndex = 0;
                    else if (_selectedIndex >= _suggestions.Count)
                        _selectedIndex = _suggestions.Count - 1;
                }

                UpdateScrolling();
                _text.Invalidate();
            }

            /// <summary>
            /// Handles mouse wheel scrolling.
            /// </summary>
            public bool HandleMouseWheel(PointF point, int delta)
            {
                // Only a scrollable list under the pointer reacts. Each 120 units of delta is one
                // row, with at least one row per event, and positive delta scrolls toward the
                // start. Example: delta -240 moves two rows down.
                if (!_visible || !_isScrollbarVisible || !IsPointInBox(point))
                    return false;

                var scrollSteps = Math.Max(1, Math.Abs(delta) / 120); // Traditional wheel step is 120 units
                var scrollDirection = delta > 0 ? -1 : 1; // Positive delta means scroll up (towards beginning)

                _scrollOffset += scrollDirection * scrollSteps;
                ClampScrollOffset();
                _text.Invalidate();
                return true;
            }

            /// <summary>
            /// Updates scroll offset to ensure selected item is visible.
            /// </summary>
            private void UpdateScrolling()
            {
                // Brings the highlight into view with the smallest change. Example: highlight 12
                // with offset 0 sets offset 3, making rows 3 to 12 visible.
                if (!_isScrollbarVisible || _selectedIndex == -1)
                    return;

                // Scroll up if selected item is above visible area
                if (_selectedIndex < _scrollOffset)
                {
                    _scrollOffset = _selectedIndex;
                }
                // Scroll down if selected item is below visible area
                else if (_selectedIndex >= _scrollOffset + MaxVisibleItems)
                {
                    _scrollOffset = _selectedIndex - MaxVisibleItems + 1;
                }

                ClampScrollOffset();
            }

            /// <summary>
            /// Clamps scroll offset to valid range.
            /// </summary>
            private void ClampScrollOffset()
            {
                // Example: 25 suggestions allow offsets 0 to 15; ten or fewer allow only 0.
                var maxScrollOffset = Math.Max(0, _suggestions.Count - MaxVisibleItems);
                _scrollOffset = Math.Max(0, Math.Min(_scrollOffset, maxScrollOffset));
            }

            /// <summary>
            /// Applies the currently selected suggestion.
            /// </summary>
            public bool ApplySelected()
            {
                // Returns false when nothing is highlighted, which lets KeyDown go on to commit on
                // Enter or insert on Tab.
                if (!_visible || !HasSelection)
                    return false;

                var suggestion = _suggestions[_selectedIndex];
                ApplyTextReplacement(suggestion);
                Hide();
                return true;
            }

            /// <summary>
            /// Applies a specific suggestion by index.
            /// </summary>
            public void ApplySuggestion(int index)
            {
                if (!_visible || index < 0 || index >= _suggestions.Count)
                    return;

                var suggestion = _suggestions[index];
                ApplyTextReplacement(suggestion);
                Hide();
            }

            /// <summary>
            /// Checks if a point is within the suggestion box bounds.
            /// </summary>
            public bool IsPointInBox(PointF point)
            {
                if (!_visible || _boxRect.IsEmpty)
                    return false;

                return _boxRect.Contains(point.X, point.Y);
            }

            /// <summary>
            /// Checks if a point is within the scrollbar bounds.
            /// </summary>
            public bool IsPointInScrollbar(PointF point)
            {
                if (!_visible || !_isScrollbarVisible || _scrollbarRect.IsEmpty)
                    return false;

                return _scrollbarRect.Contains(point.X, point.Y);
            }

            /// <summary>
            /// Gets the suggestion index at the specified point, or -1 if not found.
            /// </summary>
            public int GetItemIndexAtPoint(PointF point)
            {
                if (!_visible || _boxRect.IsEmpty || !_boxRect.Contains(point.X, point.Y))
                    return -1;

                // Row index from the distance below the top padding, truncated. Example: 45 pixels
                // below the box top gives (45 - 2) / 20 = 2, so the item is the scroll offset plus
                // 2.
                var itemIndex = (int)((point.Y - _boxRect.Top - BoxPadding) / ItemHeight);
                if (itemIndex >= 0 && itemIndex < Math.Min(MaxVisibleItems, _suggestions.Count))
                {
                    var actualIndex = _scrollOffset + itemIndex;
                    if (actualIndex < _suggestions.Count)
                        return actualIndex;
                }

                return -1;
            }

            /// <summary>
            /// Sets the selected index to a valid range.
            /// </summary>
            public void SetSelectedIndex(int index)
            {
                // Out-of-range or unchanged indices are ignored, avoiding repaints while hovering
                // over the same row.
                if (index >= 0 && index < _suggestions.Count && index != _selectedIndex)
                {
                    _selectedIndex = index;
                    _text.Invalidate();
                }
            }

            /// <summary>
            /// Handles key down events for navigation.
            /// </summary>
            public bool HandleKeyDown(Keys keyCode)
            {
                if (!_visible)
                    return false;

                switch (keyCode)
                {
                    case Keys.Up:
                        Navigate(-1);
                        return true;
                    case Keys.Down:
                        Navigate(1);
                        return true;
                    case Keys.PageUp:
                        NavigatePage(-1);
                        return true;
                    case Keys.PageDown:
                        NavigatePage(1);
                        return true;
                    case Keys.Tab:
                    case Keys.Enter:
                        return ApplySelected();
                    case Keys.Escape:
                        Hide();
                        return true;
                    default:
                        return false;
                }
            }

            /// <summary>
            /// Handles mouse down events for clicking on suggestions.
            /// </summary>
            public bool HandleMouseDown(PointF point)
            {
                // A press on the scrollbar starts a drag; a press on an item only highlights it,
                // and HandleMouseUp applies it on release.
                if (!_visible || !IsPointInBox(point))
                    return false;

                // Check if clicking on scrollbar
                if (_isScrollbarVisible && IsPointInScrollbar(point))
                {
                    _isDraggingScrollbar = true;
                    _scrollbarDragStartY = point.Y;
                    _scrollOffsetAtDragStart = _scrollOffset;
                    return true;
                }

                // Check if clicking on a suggestion item
                var itemIndex = GetItemIndexAtPoint(point);
                if (itemIndex >= 0)
                {
                    SetSelectedIndex(itemIndex);
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Handles mouse up events for scrollbar dragging.
            /// </summary>
            public bool HandleMouseUp(PointF point)
            {
                if (!_visible)
                    return false;

                if (_isDraggingScrollbar)
                {
                    _isDraggingScrollbar = false;
                    return true;
                }

                // Apply suggestion if clicking on an item
                if (!IsPointInBox(point))
                    return false;

                var itemIndex = GetItemIndexAtPoint(point);
                if (itemIndex >= 0)
                {
                    ApplySuggestion(itemIndex);
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Handles mouse move events for scrollbar dragging and hover selection.
            /// </summary>
            public bool HandleMouseMove(PointF point)
            {
                if (!_visible)
                    return false;

                if (_isDraggingScrollbar)
                {
                    // Handle scrollbar dragging
                    var dragDelta = point.Y - _scrollbarDragStartY;
                    var trackHeight = _scrollbarRect.Height;
                    var totalItems = _suggestions.Count;
                    var maxScrollOffset = Math.Max(0, totalItems - MaxVisibleItems);

                    if (trackHeight > 0 && maxScrollOffset > 0)
                    {
                        // Pointer travel maps proportionally onto the scroll range, truncated.
                        // Example: a 200-pixel track, 25 items (maximum offset 15) and a 40-pixel
                        // drag give 3 rows.
                        var scrollOffsetDelta = (int)(dragDelta / trackHeight * maxScrollOffset);
                        _scrollOffset = _scrollOffsetAtDragStart + scrollOffsetDelta;
                        ClampScrollOffset();
                        _text.Invalidate();
                    }
                    return true;
                }

                // Handle hover selection if over a suggestion item
                if (IsPointInBox(point))
                {
                    var itemIndex = GetItemIndexAtPoint(point);
                    if (itemIndex >= 0)
                    {
                        SetSelectedIndex(itemIndex);
                    }
                    // Over the box the move is consumed even between items, so the text below does
                    // not start a drag selection.
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Renders the auto-completion suggestions.
            /// </summary>
            public void Render(SKCanvas canvas)
            {
                // Draws in the coordinates of the canvas the caller translated to the document
                // origin, and stores the same rectangles shifted by the anchor position of
                // GlobalPosition for hit testing.
                if (!_visible || _suggestions.Count == 0)
                    return;

                // Calculate position using fixed coordinates
                float suggestionBoxX, suggestionBoxY;
                if (_positionFixed)
                {
                    suggestionBoxX = _fixedSuggestionBoxX;
                    suggestionBoxY = _fixedSuggestionBoxY;
                }
                else
                {
                    // This shouldn't happen, but as a fallback, calculate the position once
                    CalculateAndFixPosition();
                    suggestionBoxX = _fixedSuggestionBoxX;
                    suggestionBoxY = _fixedSuggestionBoxY;
                }

                var (patchFill, fontColor, selectionColor, scrollbarTrackColor, scrollbarThumbColor) = GetStyledColors();

                // Calculate visible items (max MaxVisibleItems)
                var visibleItemCount = Math.Min(MaxVisibleItems, _suggestions.Count);
                var boxHeight = visibleItemCount * ItemHeight + BoxPadding * 2f;
                var scrollbarWidth = _isScrollbarVisible ? ScrollbarWidth + ScrollbarPadding : 0f;
                // Width is the widest display text plus padding on both sides twice, plus the
                // scrollbar when present, capped at 200.
                var boxWidth = Math.Min(MaxWidth, _suggestions.Max(s => _text.FFillPaint.MeasureText(s.DisplayText)) + BoxPadding * 2f + BoxPadding * 2f + scrollbarWidth);

                // Create box rect in local coordinates
                var localBoxRect = new SKRect(suggestionBoxX, suggestionBoxY, suggestionBoxX + boxWidth, suggestionBoxY + boxHeight);

                // Create box rect in target coordinates for hit testing, by translating down
                var transformedBoxRect = localBoxRect;
                var richTextAnchorPoint = _text.GetRichTextAnchorPos(_text.GlobalPosition);
                transformedBoxRect.Offset(richTextAnchorPoint.X, richTextAnchorPoint.Y);
                _boxRect = transformedBoxRect;

                // Create scrollbar rect if visible
                if (_isScrollbarVisible)
                {
                    var scrollbarX = suggestionBoxX + boxWidth - ScrollbarWidth - ScrollbarPadding;
                    var scrollbarY = suggestionBoxY + BoxPadding;
                    var scrollbarHeight = boxHeight - BoxPadding * 2f;

                    _scrollbarRect = new SKRect(scrollbarX, scrollbarY, scrollbarX + ScrollbarWidth, scrollbarY + scrollbarHeight);
                    // Create scrollbar rect in target coordinates for hit testing, by translating down
                    var transformedScrollbarRect = _scrollbarRect;
                    transformedScrollbarRect.Offset(richTextAnchorPoint.X, richTextAnchorPoint.Y);
                    _scrollbarRect = transformedScrollbarRect;
                }

                // Draw background in local coordinates
                using var backgroundPaint = new SKPaint
                {
                    Color = patchFill, // BoxBackground
                    Style = SKPaintStyle.Fill,
                    IsAntialias = true
                };
                canvas.DrawRect(localBoxRect, backgroundPaint);

                // Create text paint from current text settings
                using var textPaint = new SKPaint
                {
                    Color = fontColor, // TextColor
                    TextSize = _text.FFillPaint.TextSize,
                    Typeface = _text.FFillPaint.Typeface,
                    IsAntialias = _text.FFillPaint.IsAntialias,
                    SubpixelText = _text.FFillPaint.SubpixelText,
                    LcdRenderText = _text.FFillPaint.LcdRenderText
                };

                // Create selection paint
                using var selectionPaint = new SKPaint
                {
                    Color = selectionColor, // SelectedBackground
                    Style = SKPaintStyle.Fill,
                    IsAntialias = true
                };

                // Draw visible suggestions with scrolling
                for (int i = 0; i < visibleItemCount; i++)
                {
                    var actualIndex = _scrollOffset + i;
                    if (actualIndex >= _suggestions.Count)
                        break;

                    var itemY = suggestionBoxY + BoxPadding + i * ItemHeight;
                    var itemWidth = boxWidth - BoxPadding * 2f - scrollbarWidth;
                    var itemRect = new SKRect(suggestionBoxX + BoxPadding, itemY, suggestionBoxX + BoxPadding + itemWidth, itemY + ItemHeight);

                    // Draw selection highlight
                    if (actualIndex == _selectedIndex && HasSelection)
                    {
                        canvas.DrawRect(itemRect, selectionPaint);
                    }

                    // Draw text
                    var textX = suggestionBoxX + BoxPadding + BoxPadding;
                    // The baseline sits 10 pixels plus a third of the text size below the row top;
                    // at text size 12 that is 14 pixels.
                    var textY = itemY + 10.0f + textPaint.TextSize / 3f;
                    canvas.DrawText(_suggestions[actualIndex].DisplayText, textX, textY, textPaint);
                }

                // Draw scrollbar if needed
                if (_isScrollbarVisible)
                {
                    RenderScrollbar(canvas,
                        suggestionBoxX + boxWidth - ScrollbarWidth - ScrollbarPadding,
                        suggestionBoxY + BoxPadding,
                        ScrollbarWidth,
                        boxHeight - BoxPadding * 2f,
                        scrollbarTrackColor, scrollbarThumbColor);
                }
            }

            /// <summary>
            /// Thumb height is the visible share of the track, at least one row high, and its
            /// position is proportional to the scroll offset. Example: 25 items on a 200-pixel
            /// track give a thumb of 80; offset 15 of 15 puts it at 120, the bottom. While dragging
            /// the thumb is drawn with its channels scaled by 1.3 and full alpha.
            /// </summary>
            private void RenderScrollbar(SKCanvas canvas, float x, float y, float width, float height, SKColor trackColor, SKColor thumbColor)
            {
                using var trackPaint = new SKPaint
                {
                    Color = trackColor, // Scrolly bar box
                    Style = SKPaintStyle.Fill,
                    IsAntialias = true
                };
                canvas.DrawRect(x, y, width, height, trackPaint);

                // Calculate thumb height and position
                var totalItems = _suggestions.Count;
                var visibleItems = Math.Min(MaxVisibleItems, totalItems);
                var thumbHeight = Math.Max(ItemHeight, visibleItems / (float)totalItems * height);
                var maxScrollOffset = height - thumbHeight;
                var thumbY = totalItems > visibleItems ?
                    _scrollOffset / (float)(totalItems - visibleItems) * maxScrollOffset : 0;

                // Draw scrollbar thumb
                var thumbColorFinal = _isDraggingScrollbar ?
                    new SKColor(
                        (byte)Math.Max(0, thumbColor.Red * 1.3f),
                        (byte)Math.Max(0, thumbColor.Green * 1.3f),
                        (byte)Math.Max(0, thumbColor.Blue * 1.3f)
                    ) :
                    thumbColor;

                using var thumbPaint = new SKPaint
                {
                    Color = thumbColorFinal,  // Scrolly bar
                    Style = SKPaintStyle.Fill,
                    IsAntialias = true
                };
                canvas.DrawRect(x + 1, y + thumbY, width - 2, thumbHeight, thumbPaint);
            }

            /// <summary>
            /// Runs as one undo group. The range comes from the suggestion's InsertRange, or is the
            /// whole document when none is given. The caret then goes after the inserted text, or
            /// to the suggestion's CursorOffset as an absolute index. Example: replacing 4..6 with
            /// a six-character text puts the caret at 10.
            /// </summary>
            private void ApplyTextReplacement(AutoCompletionSuggestion suggestion)
            {
                using var edit = _text.BeginEdit();
                var insertText = suggestion.GetInsertText();
                var cursorOffsetNullable = suggestion.GetCursorPosition();

                // Get replacement range
                var replaceRange = suggestion.InsertRange.HasValue
                    ? new TextRange(suggestion.InsertRange.Value.Start.Value, suggestion.InsertRange.Value.End.Value)
                    : _text.FTextDocument.GetSelectionRange(default, SelectionKind.Document);

                // Replace text
                RichTextUils.ReplaceTextSafe(_text.FTextDocument, _text, replaceRange, insertText, EditSemantics.Typing);

                // Set cursor position
                var newCaretIndex = replaceRange.Start + insertText.Length;
                if (suggestion.CursorOffset.HasValue)
                {
                    newCaretIndex = suggestion.CursorOffset.Value;
                }
                _text.Selection = new TextRange(newCaretIndex);
            }

            string IAutoCompletionHost.GetText(int fromCaretPosition, int? toCaretPosition)
            {
                var doc = _text.FTextDocument;
                // Without an end index, returns the text from the given index to the end of the
                // document.
                var range = toCaretPosition.HasValue
                    ? new TextRange(Math.Min(fromCaretPosition, toCaretPosition.Value), toCaretPosition.Value)
                    : new TextRange(fromCaretPosition, doc.Length);

                return doc.GetText(range).ToString();
            }
        }
    }
}
