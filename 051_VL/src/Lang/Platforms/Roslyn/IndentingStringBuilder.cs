/*
 * Wraps a StringBuilder to write indented text while counting lines and recording annotations at
 * text positions. Writes pass through EnsureIndentation, which inserts the current indentation
 * only when the buffer is empty or ends in a newline, and each write advances _currentLine by the
 * newlines it contains. When one builder is appended into another, its annotations are shifted by
 * the outer builder's length, line and indentation width. Block, EnumerationBlock and
 * SeparatorTracker are scoped helpers for bracketed, separated and conditionally separated output.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using System.Text;

namespace VL.Lang.Platforms.Roslyn;

/// <summary>
/// <see cref="StringBuilder"/> like structure offering indentation support
/// and tracking text lines and text spans.
/// </summary>
sealed class IndentingStringBuilder
{
    readonly StringBuilder _builder;
    private readonly List<TextAnnotation> _annotations = new();
    readonly string _indentation;
    /// <summary>
    /// Indentation strings cached per level: index 0 is empty and index n repeats _indentation n
    /// times, so with four spaces level 2 is eight spaces.
    /// </summary>
    string[] _indentationStrings = new string[4];
    string _currentIndentationString = "";
    int _currentIndentationLevel;
    int _currentLine;

    public IndentingStringBuilder(StringBuilder builder, string indentation = "    ")
    {
        _builder = builder ?? throw new ArgumentNullException(nameof(builder));
        _indentation = indentation ?? throw new ArgumentNullException(nameof(indentation));

        _indentationStrings[0] = "";
        for (int i = 1, l = _indentationStrings.Length; i < l; i++)
            _indentationStrings[i] = _indentationStrings[i - 1] + indentation;
    }

    internal StringBuilder Builder => _builder;
    
    internal int CurrentLine => _currentLine;

    public int Length => _builder.Length;

    /// <summary>
    /// Cuts the text from startIndex to the end and drops annotations at or past it. The line
    /// counter is not recounted, so previousLine must be the CurrentLine value captured when Length
    /// was startIndex.
    /// </summary>
    public IndentingStringBuilder Remove(int startIndex, int previousLine)
    {
        _builder.Remove(startIndex, _builder.Length - startIndex);
        _annotations.RemoveAll(a => a.Index >= startIndex);
        _currentLine = previousLine;
        return this;
    }

    public override string ToString()
    {
        return _builder.ToString();
    }

    /// <summary>
    /// When the new level reaches the cache size, the cache doubles, and the missing entry is built
    /// from the level below. With four slots, going to level 4 resizes the cache to eight and sets
    /// level 4 to level 3 plus one indentation.
    /// </summary>
    public IndentingStringBuilder IncreaseIndent()
    {
        _currentIndentationLevel++;
        if (_currentIndentationLevel == _indentationStrings.Length)
            Array.Resize(ref _indentationStrings, _indentationStrings.Length * 2);
        ref var indent = ref _indentationStrings[_currentIndentationLevel];
        indent ??= _indentationStrings[_currentIndentationLevel - 1] + _indentation;
        _currentIndentationString = _indentationStrings[_currentIndentationLevel];
        return this;
    }

    public IndentingStringBuilder DecreaseIndent()
    {
        _currentIndentationLevel--;
        _currentIndentationString = _indentationStrings[_currentIndentationLevel];
        return this;
    }

    public IndentingStringBuilder AppendNewLine()
    {
        return AppendNewLine(Environment.NewLine);
    }

    /// <summary>
    /// Counts exactly one line per call, whatever endOfLine contains.
    /// </summary>
    public IndentingStringBuilder AppendNewLine(ReadOnlySpan<char> endOfLine)
    {
        AppendSingleLine(endOfLine);
        _currentLine++;
        return this;
    }

    public IndentingStringBuilder AppendContent(string content, bool splitContent = false)
        => AppendContent(content.AsSpan(), splitContent);

    /// <summary>
    /// With splitContent, each line is appended on its own, so every line gets the current
    /// indentation; without it, only the first line is indented. At level 1 with four spaces,
    /// "a\nb" becomes "    a\n    b" when split and "    a\nb" otherwise. Both paths count the same
    /// newlines.
    /// </summary>
    public IndentingStringBuilder AppendContent(ReadOnlySpan<char> content, bool splitContent = false)
    {
        if (splitContent)
        {
            // Splits the given text into lines to track lines
            while (content.Length > 0)
            {
                int index = content.IndexOf('\n');
                if (index < 0)
                {
                    AppendSingleLine(content);
                    break;
                }
                // Remove '\n' from the line
                index++;
                // After index++ the slice includes the '\n', so the newline stays on this line and
                // the next line starts after it, where EnsureIndentation will indent it.
                AppendSingleLine(content.Slice(0, index));
                content = content.Slice(index, content.Length - index);
                _currentLine++;
            }
        }
        else
        {
            AppendSingleLine(content);
            _currentLine += CountNewLines(content);
        }

        return this;
    }

    // MemoryExtensions.Count(span, char) is not in net48.
    static int CountNewLines(ReadOnlySpan<char> content)
    {
        var count = 0;
        foreach (var c in content)
            if (c == '\n')
                count++;
        return count;
    }

    /// <summary>
    /// In split mode each chunk goes to the span overload, and a line crossing a chunk boundary is
    /// indented only once, because the last character written is not a newline. Unsplit mode
    /// indents once and counts newlines chunk by chunk.
    /// </summary>
    public IndentingStringBuilder AppendContent(StringBuilder stringBuilder, bool splitContent = false)
    {
        if (splitContent)
        {
            foreach (var chunk in stringBuilder.GetChunks())
                AppendContent(chunk.Span, splitContent);
        }
        else
        {
            EnsureIndentation();
            _builder.Append(stringBuilder);
            foreach (var chunk in stringBuilder.GetChunks())
            {
                _currentLine += CountNewLines(chunk.Span);
            }
        }
        return this;
    }

    /// <summary>
    /// Copies the other builder's annotations, shifted by this builder's length, line and
    /// indentation width, then appends its text. The offsets are read before the text is appended.
    /// </summary>
    public IndentingStringBuilder AppendContent(IndentingStringBuilder builder, bool splitContent = false)
    {
        var index = _builder.Length;
        var column = _currentIndentationString.Length;

        // Fix annotation offsets
        foreach (var a in builder._annotations)
        {
            _annotations.Add(a with
            {
                Index = index + a.Index,
                Line = _currentLine + a.Line,
                Column = column + a.Column,
            });
        }

        AppendContent(builder._builder, splitContent);
        return this;
    }

    public IndentingStringBuilder InjectAnnotation(string annotation, ulong kind)
    {
        _annotations.Add(new TextAnnotation(_builder.Length, _currentLine, _currentIndentationString.Length, annotation, kind));
        return this;
    }

    public ImmutableArray<TextAnnotation> GetAnnotations()
    {
        return ImmutableArray.ToImmutableArray(_annotations);
    }

    void EnsureIndentation()
    {
        // Indentation is written lazily when text starts a line, so appending a newline never
        // leaves trailing indentation.
        if (_builder.Length == 0 || _builder[^1] == '\n')
        {
            _builder.Append(_currentIndentationString);
        }
    }

    void AppendSingleLine(ReadOnlySpan<char> line)
    {
        EnsureIndentation();
        _builder.Append(line);
    }

    public IndentingStringBuilder AppendLine(string content = "", bool splitContent = false)
    {
        AppendContent(content, splitContent);
        AppendNewLine();
        return this;
    }

    public IndentingStringBuilder AppendLines(IEnumerable<string> lines)
    {
        foreach (var line in lines)
            AppendLine(line, false);
        return this;
    }

    /// <summary>
    /// Through InterpolatedStringHandlerArgument the compiler passes this builder to the handler
    /// and runs the handler's appends before the body, so the text is already written and the body
    /// only returns.
    /// </summary>
    public IndentingStringBuilder AppendContent([InterpolatedStringHandlerArgument("")] ref AppendInterpolatedStringHandler handler)
    {
        return this;
    }

    public IndentingStringBuilder AppendLine([InterpolatedStringHandlerArgument("")] ref AppendInterpolatedStringHandler handler)
    {
        return AppendNewLine();
    }

    public void AppendJoin(string separator, IEnumerable<string> values)
    {
        using var enumeration = BeginEnumeration(separator);
        foreach (var value in values)
            enumeration.Append(value);
    }

    public Block BeginBlock(string open, string close)
    {
        return new Block(this, open, close);
    }

    public EnumerationBlock BeginEnumeration(string separator = ", ", string open = null, string close = null)
    {
        return new EnumerationBlock(this, separator, open, close);
    }

    public SeparatorTracker BeginSeparatorTracking(string separator = ", ") => new SeparatorTracker(this, separator);

    public readonly struct Block : IDisposable
    {
        readonly IndentingStringBuilder _builder;
        readonly string _close;

        /// <summary>
        /// Open is written at the outer level and the content is indented. Dispose unindents before
        /// writing close, so inside a using scope the content sits one level deeper than its
        /// brackets.
        /// </summary>
        public Block(IndentingStringBuilder builder, string open, string close)
        {
            _builder = builder;
            _close = close;

            _builder.AppendContent(open);
            _builder.IncreaseIndent();
        }

        public void Dispose()
        {
            _builder.DecreaseIndent();
            _builder.AppendContent(_close);
        }
    }

    public struct EnumerationBlock : IDisposable
    {
        readonly IndentingStringBuilder _builder;
        readonly string _close;
        readonly string _separator;
        int _count;

        public EnumerationBlock(IndentingStringBuilder builder, string separator, string open, string close)
        {
            _count = 0;
            _builder = builder;
            _close = close;
            _separator = separator;
            if (open != null)
                builder.AppendContent(open);
        }

        /// <summary>
        /// The post-increment puts the separator before every value but the first, so a, b, c with
        /// ", " give "a, b, c".
        /// </summary>
        public void Append(string value)
        {
            if (_count++ > 0)
                _builder.AppendContent(_separator);
            _builder.AppendContent(value);
        }

        public void Dispose()
        {
            if (_close != null)
                _builder.AppendContent(_close);
        }
    }

    public ref struct SeparatorTracker
    {
        private readonly IndentingStringBuilder builder;
        readonly string separator;
        private int lastLength;

        public SeparatorTracker(IndentingStringBuilder builder, string separator)
        {
            this.builder = builder;
            this.separator = separator;
            this.lastLength = builder.Length;
        }

        /// <summary>
        /// Writes the separator only if text was appended since construction or the previous call,
        /// then records the new length; two calls with nothing in between add nothing.
        /// </summary>
        public void AppendSeparator()
        {
            if (builder.Length > lastLength)
                builder.AppendContent(separator);
            lastLength = builder.Length;
        }
    }

    [InterpolatedStringHandler]
    public ref struct AppendInterpolatedStringHandler
    {
        readonly IndentingStringBuilder _indentingStringBuilder;

        public AppendInterpolatedStringHandler(int literalLength, int formattedCount, IndentingStringBuilder builder)
        {
            _indentingStringBuilder = builder;
            // Formatted non-string values are written directly into the underlying builder and skip
            // line counting; only literals and strings go through AppendContent.
            builder.EnsureIndentation();
        }

        public void AppendLiteral(string value)
        {
            _indentingStringBuilder.AppendContent(value);
        }

        public void AppendFormatted<T>(T value)
        {
            if (value is string s)
                _indentingStringBuilder.AppendContent(s);
            else
                _indentingStringBuilder._builder.Append(value);
        }
    }
}
