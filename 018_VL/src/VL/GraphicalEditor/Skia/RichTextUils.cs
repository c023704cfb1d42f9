/*
 * Extension helpers around RichTextKit's TextDocument for the Skia editor. Edits go through
 * ReplaceTextSafe, which clamps the target range to the document and turns tabs into four spaces
 * before calling ReplaceText. Word, line and paragraph selection ranges are built from two
 * library-private members, the paragraph list and the paragraph lookup, which are reached by
 * reflection through _paragraphs and GetParagraphForCodePointIndexCore. Other helpers apply an
 * alignment or style to both the document default and each existing paragraph. Further helpers
 * replace all text while clearing the undo history, and trim an alt-position end back by one code
 * point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using SkiaSharp;
using Topten.RichTextKit;
using Topten.RichTextKit.Editor;
using Topten.RichTextKit.Utils;

namespace VL.GraphicalEditor.Skia;

static class RichTextUils
{
    /// <summary>
    /// Reaches the private paragraph list of TextDocument by name; a rename of that field in the
    /// library breaks this at run time, not at compile time.
    /// </summary>
    // [UnsafeAccessor] is .NET 8 only: the same private members are reached by reflection.
    internal static List<Paragraph> _paragraphs(TextDocument doc) => (List<Paragraph>)typeof(TextDocument).GetField("_paragraphs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(doc);

    internal static int GetParagraphForCodePointIndexCore(TextDocument doc, CaretPosition position, out int indexInParagraph)
    {
        // The second slot carries the out parameter. Invoke writes its value back into args[1], so
        // the array is kept and read after the call.
        var args = new object[] { position, 0 };
        var result = (int)typeof(TextDocument).GetMethod("GetParagraphForCodePointIndex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(doc, args);
        indexInParagraph = (int)args[1];
        return result;
    }

    public static void ReplaceTextSafe(this TextDocument document, ITextDocumentView view, TextRange range, string text, EditSemantics semantics, IStyle? styleToUse = null)
    {
        // Tabs become four spaces before insertion; a null text stays null.
        text = Normalize(text);
        document.ReplaceText(view, range.Clamp(document), text, semantics, styleToUse);
    }

    public static void ReplaceTextSafe(this TextDocument document, ITextDocumentView view, TextRange range, Slice<int> codePoints, EditSemantics semantics, IStyle? styleToUse = null)
    {
        document.ReplaceText(view, range.Clamp(document), codePoints, semantics, styleToUse);
    }

    public static void ReplaceTextSafe(this TextDocument document, ITextDocumentView view, TextRange range, StyledText styledText, EditSemantics semantics)
    {
        document.ReplaceText(view, range.Clamp(document), styledText, semantics);
    }

    public static TextRange Clamp(this TextRange value, TextDocument document)
    {
        // Valid positions run from 0 to Length - 1. Example: with Length 10, the range 3..15
        // clamps to 3..9.
        var textLength = document.Length - 1;
        var start = Math.Clamp(value.Start, 0, textLength);
        var end = Math.Clamp(value.End, 0, textLength);
        // AltPosition survives only when neither end moved; a clamped range loses it.
        var alt = start == value.Start && end == value.End && value.AltPosition;

        return new TextRange(start, end, alt);
    }

    public static TextRange GetSelectionRangeSafe(this TextDocument document, CaretPosition caretPosition, SelectionKind selectionKind)
    {
        return document.GetSelectionRangeFixed(caretPosition, selectionKind).Clamp(document);
    }

    // Fixes a small issue with GetSelectionRange where the end of the text is off by one
    public static TextRange GetSelectionRangeFixed(this TextDocument document, CaretPosition position, SelectionKind kind)
    {
        var paragraphs = document.GetParagraphs();

        TextRange getWordRange()
        {
            var paragraphIndex = document.GetParagraphForCodePointIndex(position, out var indexInParagraph);
            var paragraph = paragraphs[paragraphIndex];
            var wordBoundaries = WordBoundaryAlgorithm.FindWordBoundaries(paragraph.TextBlock.CodePoints.AsSlice()).ToList();
            // BinarySearch returns the complement of the insertion point when the index is not
            // itself a boundary. Example: with boundaries 0, 5, 9 and index 7 it returns ~2, so
            // ~wordIndex - 1 = 1 and the range is 5..9. Index 5 is found directly as 1.
            var wordIndex = wordBoundaries.BinarySearch(indexInParagraph);
            if (wordIndex < 0)
                wordIndex = ~wordIndex - 1;
            if (wordIndex >= wordBoundaries.Count)
                wordIndex = wordBoundaries.Count - 1;

            // At the last boundary there is no following word, so a zero-length range with
            // AltPosition set is returned.
            if (wordIndex + 1 >= wordBoundaries.Count)
                return new(paragraph.CodePointIndex + wordBoundaries[wordIndex], paragraph.CodePointIndex + wordBoundaries[wordIndex], true);
            else
                return new(paragraph.CodePointIndex + wordBoundaries[wordIndex], paragraph.CodePointIndex + wordBoundaries[wordIndex + 1]);
        }

        TextRange getLineRange()
        {
            var paragraphIndex = document.GetParagraphForCodePointIndex(position, out var indexInParagraph);
            var paragraph = paragraphs[paragraphIndex];
            // GetCaretInfo takes a paragraph-local position, hence indexInParagraph rather than
            // the document index.
            var caretInfo = paragraph.GetCaretInfo(new CaretPosition(indexInParagraph, position.AltPosition));
            var lineIndicies = paragraph.LineIndicies;

            // The line index is forced into 0..Count-1 so the lookups below stay in bounds.
            if (caretInfo.LineIndex < 0)
                caretInfo.LineIndex = 0;
            if (caretInfo.LineIndex >= lineIndicies.Count)
                caretInfo.LineIndex = lineIndicies.Count - 1;

            // A line followed by another ends at the next line's start, with AltPosition set. The
            // last line ends at the paragraph's start + Length - 1, without AltPosition.
            if (caretInfo.LineIndex + 1 < lineIndicies.Count)
                return new(paragraph.CodePointIndex + lineIndicies[caretInfo.LineIndex], paragraph.CodePointIndex + lineIndicies[caretInfo.LineIndex + 1], true);
            else
                return new(paragraph.CodePointIndex + lineIndicies[caretInfo.LineIndex], paragraph.CodePointIndex + paragraph.Length - 1, false);
        }

        TextRange getParagraphRange()
        {
            var paragraphIndex = document.GetParagraphForCodePointIndex(position, out var _);
            var paragraph = paragraphs[paragraphIndex];

            // Spans from the paragraph's first code point to start + Length - 1, with AltPosition
            // set.
            return new(paragraph.CodePointIndex, paragraph.CodePointIndex + paragraph.Length - 1, true);
        }

        switch (kind)
        {
            case SelectionKind.None:
                return new(position.CodePointIndex, position.CodePointIndex, position.AltPosition);
            case SelectionKind.Word:
                return getWordRange();
            case SelectionKind.Line:
                return getLineRange();
            case SelectionKind.Paragraph:
                return getParagraphRange();
            case SelectionKind.Document:
                return new(0, document.Length, true);
        }

        // Reached only for a SelectionKind value outside the five handled cases.
        throw new ArgumentException("Unknown navigation kind");
    }

    public static CaretPosition WithoutTrailingWhitespace(this CaretPosition caretPosition)
    {
        // An alt position moves one code point back and becomes a normal position; other positions
        // pass through unchanged.
        if (caretPosition.AltPosition)
            return new(caretPosition.CodePointIndex - 1, false);
        return caretPosition;
    }

    public static TextRange WithoutTrailingWhitespace(this TextRange range)
    {
        // Same rule for a range: only End moves back by one, and Start is kept.
        if (range.AltPosition)
            return new(range.Start, range.End - 1, false);
        return range;
    }

    public static List<Paragraph> GetParagraphs(this TextDocument doc)
    {
        return _paragraphs(doc);
    }

    public static int GetParagraphForCodePointIndex(this TextDocument doc, CaretPosition position, out int indexInParagraph)
    {
        return GetParagraphForCodePointIndexCore(doc, position, out indexInParagraph);
    }

    public static void SetTextAlignment(this TextDocument doc, TextAlignment alignment)
    {
        // DefaultAlignment covers paragraphs created later; the loop updates the existing ones.
        doc.DefaultAlignment = alignment;
        foreach (var p in doc.GetParagraphs())
        {
            p.TextBlock.Alignment = alignment;
        }
    }

    public static void SetStyle(this TextDocument doc, IStyle style)
    {
        doc.DefaultStyle = style;
        foreach (var p in doc.GetParagraphs())
        {
            // The style is applied from 0 to the block's full length in each paragraph, after
            // DefaultStyle is set for later text.
            p.TextBlock.ApplyStyle(0, p.TextBlock.Length, style);
        }
    }

    public static void SetText(this TextDocument doc, ITextDocumentView view, string text)
    {
        text = Normalize(text);
        // The whole-document range comes from the library's own GetSelectionRange, and
        // ReplaceTextSafe then clamps it to Length - 1.
        doc.ReplaceTextSafe(view, doc.GetSelectionRange(default, SelectionKind.Document), text, EditSemantics.None, null);
        // Clearing the undo history afterwards means neither this replacement nor any earlier edit
        // can be undone.
        doc.UndoManager.Clear();
    }

    static string? Normalize(string? text) => text?.Replace("\t", "    ");

    /// <summary>
    /// Keeps Left, Top and Bottom, and sets Right to Left + width.
    /// </summary>
    public static SKRect WithWidth(this SKRect rect, float width)
    {
        return new SKRect(rect.Left, rect.Top, rect.Left + width, rect.Bottom);
    }
}
