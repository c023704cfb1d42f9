/*
 * Represents styled text: a TextSpan is a string with a display idea such as default, dimmed or
 * highlighted, a TextSpanList is an immutable sequence of them with the joined text precomputed,
 * and a TextSpanBuilder collects spans before producing a list. Implicit conversions to and from
 * string let plain text stand in for any of the three.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace VL.Model
{
    public struct TextSpan
    {
        public readonly string Text;
        public readonly TextSpanIdea Idea;

        public TextSpan(string text, TextSpanIdea idea = TextSpanIdea.Default)
        {
            Text = text;
            Idea = idea;
        }

        public static TextSpan Span(string text)
        {
            return new TextSpan(text);
        }
        public static TextSpan DimmedSpan(string text)
        {
            return new TextSpan(text, TextSpanIdea.Dimmed);
        }
        public static TextSpan HighlightedSpan(string text)
        {
            return new TextSpan(text, TextSpanIdea.Highlight);
        }

        public static implicit operator string(TextSpan value)
        {
            return value.Text;
        }
        public static implicit operator TextSpan(string value)
        {
            return new TextSpan(value);
        }
    }

    public class TextSpanList
    {
        public readonly ImmutableArray<TextSpan> Spans;

        public TextSpanList(params TextSpan[] spans) : this(spans.ToImmutableArray())
        {
        }

        public TextSpanList(ImmutableArray<TextSpan> spans)
        {
            Spans = spans;
            // The joined text is computed once here; the string conversion and ToString both
            // return it.
            this.AsOne = string.Join("", Spans.Select(s => s.Text));
        }

        public static implicit operator string(TextSpanList value)
        {
            return value.AsOne;
        }
        public static implicit operator TextSpanList(string value)
        {
            return new TextSpanList(new TextSpan(value));
        }

        public override string ToString()
        {
            return AsOne;
        }

        public string AsOne
        {
            get; private set;
        }
    }

    public class TextSpanBuilder
    {
        public List<TextSpan> Spans = new List<TextSpan>();

        public TextSpanBuilder()
        {
        }

        public TextSpanBuilder(string text)
        {
            Spans.Add(new TextSpan(text));
        }

        /// <summary>
        /// Merges with the last span when both share an idea: adding "a" then "b" gives one span
        /// "ab", while a following dimmed span starts a new one. On an empty list LastOrDefault
        /// yields a span with null text, so the first span is simply appended.
        /// </summary>
        public void Add(TextSpan span)
        {
            var last = Spans.LastOrDefault();
            if (((string)last != null) && (last.Idea == span.Idea))
            {
                Spans.RemoveAt(Spans.Count - 1);
                Spans.Add(new TextSpan(last.Text + span.Text, last.Idea));
            }
            else
            {
                Spans.Add(span);
            }
        }

        /// <summary>
        /// Inserting never merges, so neighbours with the same idea can remain separate spans.
        /// </summary>
        public void Insert(int index, TextSpan span)
        {
            Spans.Insert(index, span);
        }

        public static implicit operator string(TextSpanBuilder value)
        {
            return value.ToString();
        }
        public static implicit operator TextSpanBuilder(string value)
        {
            return new TextSpanBuilder(value);
        }

        public override string ToString()
        {
            return string.Join("", Spans.Select(s => s.Text));
        }

        /// <summary>
        /// Snapshots the current spans; later changes to the builder do not affect the returned
        /// list.
        /// </summary>
        public TextSpanList ToTextSpan()
        {
            return new TextSpanList(Spans.ToImmutableArray());
        }
    }
}
