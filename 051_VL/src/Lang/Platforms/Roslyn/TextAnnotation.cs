/*
 * Annotation tied to a source position. Find walks the array from its end and yields each
 * annotation on or before the given line whose column is within a bound that shrinks after every
 * match.
 */
using System.Collections.Generic;
using System.Collections.Immutable;

namespace VL.Lang.Platforms.Roslyn
{
    record struct TextAnnotation(int Index, int Line, int Column, string Value, ulong Kind)
    {
        public static IEnumerable<TextAnnotation> Find(ImmutableArray<TextAnnotation> annotations, int line, int column)
        {
            var previousColumn = column;
            for (var i = annotations.Length - 1; i >= 0; i--)
            {
                var a = annotations[i];
                if (a.Line <= line && a.Column <= previousColumn)
                {
                    // For example, starting at column 10, a match at column 6 lowers the bound to
                    // 5, so later yields must start at column 5 or earlier.
                    previousColumn = System.Math.Min(a.Column, previousColumn) - 1;
                    yield return a;
                }
            }
        }
    }
}
