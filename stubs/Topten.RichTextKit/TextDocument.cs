// Stand-in for Topten.RichTextKit (package not served): an editable document of paragraphs with
// caret, selection, navigation, hit testing, undo and painting.
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using Topten.RichTextKit.Utils;

namespace Topten.RichTextKit.Editor
{
    public enum EditSemantics { None, Backspace, ForwardDelete, Typing, Overtype }

    public enum SelectionKind { None, Word, Line, Paragraph, Document }

    public enum NavigationKind
    {
        None, CharacterLeft, CharacterRight, LineUp, LineDown, WordLeft, WordRight,
        PageUp, PageDown, LineHome, LineEnd, DocumentHome, DocumentEnd,
    }

    public struct DocumentChangeInfo
    {
        public int CodePointIndex;
        public int OldLength;
        public int NewLength;
        public EditSemantics Semantics;
    }

    public interface ITextDocumentView
    {
        void OnReset();
        void OnRedraw();
        void OnDocumentWillChange(ITextDocumentView view);
        void OnDocumentChange(ITextDocumentView view, DocumentChangeInfo info);
        void OnDocumentDidChange(ITextDocumentView view);
    }

    /// <summary>
    /// A paragraph of a document: its text block and where it starts in the document.
    /// </summary>
    public class Paragraph
    {
        public TextBlock TextBlock { get; } = new TextBlock();
        public int CodePointIndex { get; internal set; }
        public float YCoord { get; internal set; }
        public int Length => TextBlock.Length;
        public List<int> LineIndicies => TextBlock.Lines.Select(l => l.Start).ToList();

        public CaretInfo GetCaretInfo(CaretPosition position)
        {
            var lineIndex = TextBlock.LineIndexOf(position.CodePointIndex, position.AltPosition);
            var line = TextBlock.Lines[lineIndex];
            var x = TextBlock.XOf(position.CodePointIndex, lineIndex);
            return new CaretInfo()
            {
                CodePointIndex = position.CodePointIndex,
                LineIndex = lineIndex,
                CaretRectangle = new SKRect(x, line.YCoord, x, line.YCoord + line.Height),
            };
        }
    }

    public class TextDocument
    {
        List<Paragraph> _paragraphs = new List<Paragraph>();
        readonly List<ITextDocumentView> _views = new List<ITextDocumentView>();
        float _marginLeft, _marginTop, _marginRight, _marginBottom;
        bool _lineWrap = true;
        float _pageWidth = 1000;
        IStyle _defaultStyle = new Style();

        public TextDocument()
        {
            UndoManager = new UndoManager<TextDocument>(this);
            SetCodePoints(new List<int>());
        }

        public UndoManager<TextDocument> UndoManager { get; }

        public IStyle DefaultStyle { get => _defaultStyle; set { _defaultStyle = value; Layout(); } }
        TextAlignment _defaultAlignment;
        public TextAlignment DefaultAlignment { get => _defaultAlignment; set { _defaultAlignment = value; Layout(); } }
        public bool LineWrap { get => _lineWrap; set { _lineWrap = value; Layout(); } }
        public float PageWidth { get => _pageWidth; set { _pageWidth = value; Layout(); } }
        public float MeasuredHeight { get; private set; }
        public float MeasuredContentWidth { get; private set; }

        /// <summary>
        /// Code points of the document, including the separator that ends the last paragraph.
        /// </summary>
        public int Length => _paragraphs.Sum(p => p.Length);

        /// <summary>
        /// The text, paragraphs separated by U+2029, without the final separator.
        /// </summary>
        public string Text
        {
            get
            {
                var all = AllCodePoints();
                return CodePoints.ToText(all.Take(all.Count - 1));
            }
        }

        public void RegisterView(ITextDocumentView view) => _views.Add(view);

        public void SetMargins(float left, float top, float right, float bottom)
        {
            _marginLeft = left; _marginTop = top; _marginRight = right; _marginBottom = bottom;
            Layout();
        }

        List<int> AllCodePoints() => _paragraphs.SelectMany(p => p.TextBlock.CodePoints.Data).ToList();

        void SetCodePoints(List<int> codePoints)
        {
            if (codePoints.Count == 0 || codePoints[codePoints.Count - 1] != CodePoints.ParagraphSeparator)
                codePoints.Add(CodePoints.ParagraphSeparator);
            var paragraphs = new List<Paragraph>();
            int start = 0;
            for (int i = 0; i < codePoints.Count; i++)
            {
                if (codePoints[i] == CodePoints.ParagraphSeparator)
                {
                    var p = new Paragraph() { CodePointIndex = start };
                    p.TextBlock.AddText(codePoints.GetRange(start, i + 1 - start), _defaultStyle);
                    paragraphs.Add(p);
                    start = i + 1;
                }
            }
            _paragraphs = paragraphs;
            Layout();
        }

        void Layout()
        {
            float y = _marginTop;
            float width = 0;
            foreach (var p in _paragraphs)
            {
                // One style and one alignment for the whole document.
                p.TextBlock.ApplyStyle(0, p.Length, _defaultStyle);
                p.TextBlock.Alignment = _defaultAlignment;
                p.TextBlock.MaxWidth = _lineWrap ? _pageWidth - _marginLeft - _marginRight : (float?)null;
                p.TextBlock.Layout();
                p.YCoord = y;
                y += p.TextBlock.MeasuredHeight;
                width = Math.Max(width, p.TextBlock.MeasuredWidth);
            }
            MeasuredHeight = y - _marginTop;
            MeasuredContentWidth = width;
        }

        int GetParagraphForCodePointIndex(CaretPosition position, out int indexInParagraph)
        {
            var index = position.CodePointIndex;
            for (int i = 0; i < _paragraphs.Count; i++)
            {
                var p = _paragraphs[i];
                if (index < p.CodePointIndex + p.Length || i == _paragraphs.Count - 1)
                {
                    indexInParagraph = Math.Max(0, Math.Min(index - p.CodePointIndex, p.Length - 1));
                    return i;
                }
            }
            indexInParagraph = 0;
            return 0;
        }

        public CaretInfo GetCaretInfo(CaretPosition position)
        {
            var pi = GetParagraphForCodePointIndex(position, out var local);
            var p = _paragraphs[pi];
            var info = p.GetCaretInfo(new CaretPosition(local, position.AltPosition));
            info.CodePointIndex = position.CodePointIndex;
            info.CaretRectangle.Offset(_marginLeft, p.YCoord);
            return info;
        }

        public HitTestResult HitTest(float x, float y)
        {
            x -= _marginLeft;
            var pi = _paragraphs.FindLastIndex(p => p.YCoord <= y);
            if (pi < 0)
                pi = 0;
            var p = _paragraphs[pi];
            var lines = p.TextBlock.Lines;
            var li = 0;
            for (int i = 0; i < lines.Count; i++)
                if (p.YCoord + lines[i].YCoord <= y)
                    li = i;
            var local = p.TextBlock.IndexAt(li, x);
            return new HitTestResult()
            {
                LineIndex = li,
                ClosestCodePointIndex = p.CodePointIndex + local,
                AltCaretPosition = li + 1 < lines.Count && local == lines[li + 1].Start,
            };
        }

        public TextRange GetSelectionRange(CaretPosition position, SelectionKind kind)
        {
            switch (kind)
            {
                case SelectionKind.Document:
                    return new TextRange(0, Length, true);
                case SelectionKind.Paragraph:
                // Line selects the whole paragraph, just as Paragraph does, unlike RichTextKit,
                // where Line selects only the laid-out line under the position.
                case SelectionKind.Line:
                    {
                        var pi = GetParagraphForCodePointIndex(position, out _);
                        var p = _paragraphs[pi];
                        return new TextRange(p.CodePointIndex, p.CodePointIndex + p.Length - 1, true);
                    }
                case SelectionKind.Word:
                    return new TextRange(WordStart(position.CodePointIndex), WordEnd(position.CodePointIndex));
                default:
                    return new TextRange(position);
            }
        }

        static bool IsWordChar(int cp) => cp != CodePoints.ParagraphSeparator && (char.IsLetterOrDigit(char.ConvertFromUtf32(cp), 0) || cp == '_');

        int WordStart(int index)
        {
            var all = AllCodePoints();
            index = Math.Min(index, all.Count - 1);
            while (index > 0 && !IsWordChar(all[index - 1]))
                index--;
            while (index > 0 && IsWordChar(all[index - 1]))
                index--;
            return index;
        }

        int WordEnd(int index)
        {
            var all = AllCodePoints();
            var last = all.Count - 1;
            while (index < last && IsWordChar(all[index]))
                index++;
            while (index < last && !IsWordChar(all[index]))
                index++;
            return index;
        }

        public CaretPosition Navigate(CaretPosition position, NavigationKind kind, float pageSize, ref float? ghostXCoord)
        {
            var last = Length - 1;
            switch (kind)
            {
                case NavigationKind.CharacterLeft:
                    return new CaretPosition(Math.Max(0, position.CodePointIndex - 1));
                case NavigationKind.CharacterRight:
                    return new CaretPosition(Math.Min(last, position.CodePointIndex + 1));
                case NavigationKind.WordLeft:
                    return new CaretPosition(WordStart(position.CodePointIndex));
                case NavigationKind.WordRight:
                    return new CaretPosition(WordEnd(position.CodePointIndex));
                case NavigationKind.DocumentHome:
                    return new CaretPosition(0);
                case NavigationKind.DocumentEnd:
                    return new CaretPosition(last);
                case NavigationKind.LineHome:
                case NavigationKind.LineEnd:
                    {
                        var pi = GetParagraphForCodePointIndex(position, out var local);
                        var p = _paragraphs[pi];
                        var line = p.TextBlock.Lines[p.TextBlock.LineIndexOf(local, position.AltPosition)];
                        if (kind == NavigationKind.LineHome)
                            return new CaretPosition(p.CodePointIndex + line.Start);
                        var end = line.Start + line.Length;
                        var isLastLine = end >= p.Length;
                        return isLastLine ? new CaretPosition(p.CodePointIndex + p.Length - 1) : new CaretPosition(p.CodePointIndex + end, true);
                    }
                case NavigationKind.LineUp:
                case NavigationKind.LineDown:
                case NavigationKind.PageUp:
                case NavigationKind.PageDown:
                    {
                        var caret = GetCaretInfo(position).CaretRectangle;
                        var x = ghostXCoord ?? caret.Left;
                        ghostXCoord = x;
                        var lineHeight = caret.Height;
                        var dy = kind switch
                        {
                            NavigationKind.LineUp => -lineHeight,
                            NavigationKind.LineDown => lineHeight,
                            NavigationKind.PageUp => -pageSize,
                            _ => pageSize,
                        };
                        var y = caret.MidY + dy;
                        if (y < _marginTop)
                            return new CaretPosition(0);
                        if (y >= _marginTop + MeasuredHeight)
                            return new CaretPosition(last);
                        return HitTest(x, y).CaretPosition;
                    }
            }
            return position;
        }

        public StyledText Extract(TextRange range)
        {
            var all = AllCodePoints();
            var start = Math.Max(0, Math.Min(range.Minimum, all.Count));
            var end = Math.Max(start, Math.Min(range.Maximum, all.Count));
            return new StyledText(all.GetRange(start, end - start));
        }

        public StyledText GetText(TextRange range) => Extract(range);

        /// <summary>
        /// styleToUse is ignored, and the inserted text takes the document's single default style.
        /// In RichTextKit it styles the inserted text.
        /// </summary>
        public void ReplaceText(ITextDocumentView view, TextRange range, string text, EditSemantics semantics = EditSemantics.None, IStyle styleToUse = null)
        {
            ReplaceCore(view, range, CodePoints.FromText(text), semantics);
        }

        public void ReplaceText(ITextDocumentView view, TextRange range, Slice<int> codePoints, EditSemantics semantics = EditSemantics.None, IStyle styleToUse = null)
        {
            ReplaceCore(view, range, codePoints.ToArray().ToList(), semantics);
        }

        public void ReplaceText(ITextDocumentView view, TextRange range, StyledText styledText, EditSemantics semantics = EditSemantics.None)
        {
            // Only the code points are taken from styledText, so any styles it carried are
            // dropped. RichTextKit inserts it with its style runs.
            ReplaceCore(view, range, styledText.CodePoints.ToList(), semantics);
        }

        void ReplaceCore(ITextDocumentView view, TextRange range, List<int> codePoints, EditSemantics semantics)
        {
            var all = AllCodePoints();
            var start = Math.Max(0, Math.Min(range.Minimum, all.Count - 1));
            var end = Math.Max(start, Math.Min(range.Maximum, all.Count - 1));
            UndoManager.Do(new ReplaceUnit(view, start, all.GetRange(start, end - start), codePoints, semantics));
        }

        void Apply(ITextDocumentView view, int index, int oldLength, List<int> codePoints, EditSemantics semantics)
        {
            foreach (var v in _views)
                v.OnDocumentWillChange(view);
            var all = AllCodePoints();
            all.RemoveRange(index, oldLength);
            all.InsertRange(index, codePoints);
            SetCodePoints(all);
            var info = new DocumentChangeInfo() { CodePointIndex = index, OldLength = oldLength, NewLength = codePoints.Count, Semantics = semantics };
            foreach (var v in _views)
                v.OnDocumentChange(view, info);
            foreach (var v in _views)
                v.OnDocumentDidChange(view);
        }

        public void Undo(ITextDocumentView view) => UndoManager.Undo();

        public void Redo(ITextDocumentView view) => UndoManager.Redo();

        public void Paint(SKCanvas canvas, float minY, float maxY, TextPaintOptions options)
        {
            if (options?.Selection is TextRange sel && sel.Length != 0)
            {
                using var selectionPaint = new SKPaint() { Color = options.SelectionColor, Style = SKPaintStyle.Fill };
                var from = sel.Minimum;
                var to = sel.Maximum;
                foreach (var p in _paragraphs)
                {
                    foreach (var (line, li) in p.TextBlock.Lines.Select((l, i) => (l, i)))
                    {
                        var ls = p.CodePointIndex + line.Start;
                        var le = ls + line.Length;
                        var s = Math.Max(from, ls);
                        var e = Math.Min(to, le);
                        if (s >= e)
                            continue;
                        var x0 = p.TextBlock.XOf(s - p.CodePointIndex, li);
                        var x1 = p.TextBlock.XOf(e - p.CodePointIndex, li);
                        var top = p.YCoord + line.YCoord;
                        canvas.DrawRect(new SKRect(_marginLeft + x0, top, _marginLeft + x1, top + line.Height), selectionPaint);
                    }
                }
            }
            foreach (var p in _paragraphs)
            {
                if (p.YCoord + p.TextBlock.MeasuredHeight < minY || p.YCoord > maxY)
                    continue;
                p.TextBlock.Paint(canvas, new SKPoint(_marginLeft, p.YCoord), options);
            }
        }

        sealed class ReplaceUnit : UndoUnit<TextDocument>
        {
            readonly ITextDocumentView _view;
            readonly int _index;
            readonly List<int> _old;
            readonly List<int> _new;
            readonly EditSemantics _semantics;

            public ReplaceUnit(ITextDocumentView view, int index, List<int> oldCodePoints, List<int> newCodePoints, EditSemantics semantics)
            {
                _view = view; _index = index; _old = oldCodePoints; _new = newCodePoints; _semantics = semantics;
            }

            public override void Do(TextDocument context) => context.Apply(_view, _index, _old.Count, _new, _semantics);

            public override void Undo(TextDocument context) => context.Apply(_view, _index, _new.Count, _old, EditSemantics.None);
        }
    }
}
