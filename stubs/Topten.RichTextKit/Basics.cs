// Stand-in for Topten.RichTextKit (package not served): value types of the text editor API.
using System;
using System.Collections.Generic;
using SkiaSharp;

namespace Topten.RichTextKit
{
    public enum TextAlignment { Auto, Left, Center, Right }

    public enum UnderlineStyle { None, Gapped, Solid }

    public enum StrikeThroughStyle { None, Solid }

    public struct CaretPosition
    {
        public CaretPosition(int codePointIndex, bool altPosition = false)
        {
            CodePointIndex = codePointIndex;
            AltPosition = altPosition;
        }

        public int CodePointIndex;
        public bool AltPosition;
    }

    public struct TextRange
    {
        public TextRange(int start, int end, bool altPosition = false)
        {
            Start = start;
            End = end;
            AltPosition = altPosition;
        }

        public TextRange(int position, bool altPosition = false) : this(position, position, altPosition) { }

        public TextRange(CaretPosition position) : this(position.CodePointIndex, position.CodePointIndex, position.AltPosition) { }

        public int Start;
        public int End;
        public bool AltPosition;

        public int Length => End - Start;
        public int Minimum => Math.Min(Start, End);
        public int Maximum => Math.Max(Start, End);
        public CaretPosition CaretPosition => new CaretPosition(End, AltPosition);

        /// <summary>
        /// The range with both ends moved into 0..maxCodePointIndex.
        /// </summary>
        public TextRange Clamp(int maxCodePointIndex)
        {
            var max = Math.Max(0, maxCodePointIndex);
            return new TextRange(Math.Min(Math.Max(Start, 0), max), Math.Min(Math.Max(End, 0), max), AltPosition);
        }
    }

    public struct CaretInfo
    {
        public int CodePointIndex;
        public int LineIndex;
        public SKRect CaretRectangle;
    }

    public struct HitTestResult
    {
        public int LineIndex;
        public int ClosestCodePointIndex;
        internal bool AltCaretPosition;
        public CaretPosition CaretPosition => new CaretPosition(ClosestCodePointIndex, AltCaretPosition);
    }

    public class TextPaintOptions
    {
        public TextRange? Selection { get; set; }
        public SKColor SelectionColor { get; set; } = new SKColor(0x800078D7);
        public SKColor SelectionHandleColor { get; set; }
        public SKFontEdging Edging { get; set; } = SKFontEdging.Antialias;
    }

    /// <summary>
    /// A laid out line of a text block: code point range, vertical extent and width.
    /// </summary>
    public class TextLine
    {
        public int Start { get; internal set; }
        public int Length { get; internal set; }
        public float YCoord { get; internal set; }
        public float Height { get; internal set; }
        public float BaseLine { get; internal set; }
        public float Width { get; internal set; }
        internal float XOffset;
    }
}

namespace Topten.RichTextKit.Utils
{
    /// <summary>
    /// A view of a range of an array.
    /// </summary>
    public struct Slice<T>
    {
        readonly T[] _array;
        readonly int _start;

        public Slice(T[] array, int start, int length)
        {
            _array = array;
            _start = start;
            Length = length;
        }

        public int Length { get; }

        public T this[int index] => _array[_start + index];

        public T[] ToArray()
        {
            var a = new T[Length];
            Array.Copy(_array, _start, a, 0, Length);
            return a;
        }
    }

    /// <summary>
    /// The code points (UTF-32) of a text.
    /// </summary>
    public class Utf32Buffer
    {
        internal readonly List<int> Data = new List<int>();

        public int Length => Data.Count;

        public Slice<int> AsSlice() => new Slice<int>(Data.ToArray(), 0, Data.Count);

        public override string ToString() => Topten.RichTextKit.CodePoints.ToText(Data);
    }
}
