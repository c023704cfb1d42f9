/*
 * Splits a string at one separator character into spans that a foreach walks through. SplitNoAlloc
 * wraps the text's span, and GetEnumerator starts an Enumerator. Each MoveNext then cuts the next
 * part off the front of the remaining span.
 */
using System;

namespace VL.Core
{
    internal static class SplitNoAllocExtensions
    {
        /// <summary>
        /// The parts of the text between the separators (like string.Split, but as spans, without allocating).
        /// </summary>
        public static SplitEnumerable SplitNoAlloc(this string text, char separator) => new SplitEnumerable(text.AsSpan(), separator);
    }

    internal readonly ref struct SplitEnumerable
    {
        private readonly ReadOnlySpan<char> text;
        private readonly char separator;

        public SplitEnumerable(ReadOnlySpan<char> text, char separator)
        {
            this.text = text;
            this.separator = separator;
        }

        public Enumerator GetEnumerator() => new Enumerator(text, separator);

        public ref struct Enumerator
        {
            private ReadOnlySpan<char> rest;
            private readonly char separator;
            private bool done;

            public Enumerator(ReadOnlySpan<char> text, char separator)
            {
                rest = text;
                this.separator = separator;
                done = false;
                Current = default;
            }

            public ReadOnlySpan<char> Current { get; private set; }

            public bool MoveNext()
            {
                if (done)
                    return false;
                var i = rest.IndexOf(separator);
                // When no separator is left, the rest is the last part, even if it is empty: ""
                // yields one empty part, and "a," yields "a" and then "". Setting done makes the
                // following call return false.
                if (i < 0)
                {
                    Current = rest;
                    rest = default;
                    done = true;
                }
                else
                {
                    // For "a,b" with ',', i is 1, so Current is "a" and rest becomes "b".
                    Current = rest.Slice(0, i);
                    rest = rest.Slice(i + 1);
                }
                return true;
            }
        }
    }
}
