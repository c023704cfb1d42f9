using System.Collections;
using System.Collections.Generic;

using Topten.RichTextKit.Utils;

namespace Topten.RichTextKit
{
    /// <summary>
    /// Finds word boundaries as a lazy sequence. Ignore-class code points never start, end or split
    /// a word.
    /// </summary>
    internal class WordBoundaryAlgorithm
    {
        /// <summary>
        /// Given an array of codepoints, find all the word boundaries that within them.
        /// </summary>
        /// <param name="codePoints">A sequence of codepoints to be searched for word boundaries</param>
        /// <returns>One element for each word boundary found, containing the index of the boundary</returns>
        /// <remarks>
        /// The first and last elements of the codePoints slice are always considered to be boundaries.
        /// </remarks>
        public static IEnumerable<int> FindWordBoundaries(Slice<int> codePoints)
        {
            // Matches boundary algorithm rules as defined in 
            // http://www.unicode.org/Public/6.3.0/ucd/auxiliary/WordBreakTest.html
            // https://github.com/unicode-org/icu/blob/master/icu4c/source/common/ubrk.cpp

            bool inWord = false;

            // Always return the first position
            yield return 0;

            // Get the boundary class of each character
            WordBoundaryClass currentType = WordBoundaryClass.Ignore;
            for (int i=0; i<codePoints.Length; i++)
            {
                var evalType = UnicodeClasses.BoundaryGroup(codePoints[i]);

                // Ignore if no discernible boundary class
                if (evalType == WordBoundaryClass.Ignore)
                    continue;

                if (!inWord)
                {
                    // Entering a word?  Only interested in boundary points
                    // to the left of alphanumerics
                    if (evalType != WordBoundaryClass.Space)
                    {
                        // Position 0 is already yielded before the loop, so a word starting at the
                        // first code point is not reported twice.
                        if (i != 0)
                        {
                            yield return i;
                        }
                        inWord = true;
                        currentType = evalType;
                    }
                }
                else
                {
                    if (currentType != evalType)
                    {
                        // Leaving a word? Boundary occurs to the right of the word,
                        // exactly where it's stored currently
                        if (evalType == WordBoundaryClass.Space)
                        {
                            // No boundary is yielded when a word ends. The next non-space code
                            // point yields the start of the following word, so "ab cd" gives 0 and
                            // 3 only.
                            inWord = false;
                        }
                        else
                        {
                            // Switching from one boundary class to another can 
                            // also indicate a boundary
                            yield return i;
                            currentType = evalType;
                        }
                    }
                }

            }

            // Always include last position unless empty string.
            if (codePoints.Length > 0)
            {
                yield return codePoints.Length;
            }
        }

        /// <summary>
        /// Reports whether a boundary lies between the end of a and the start of b. An empty side
        /// always counts as a boundary.
        /// </summary>
        public static bool IsWordBoundary(Slice<int> a, Slice<int> b)
        {
            // Leading space?
            if (a.Length == 0)
                return true;

            // Post space?
            if (b.Length == 0)
                return true;

            WordBoundaryClass endType = WordBoundaryClass.Ignore;
            // Scans backwards past Ignore-class code points. If all of them are Ignore, endType
            // stays Ignore.
            for (int i = a.Length - 1; i >= 0 && endType == WordBoundaryClass.Ignore; i--)
                endType = UnicodeClasses.BoundaryGroup(a[i]);

            WordBoundaryClass nextType = WordBoundaryClass.Ignore;
            for (int i = 0; i < b.Length && nextType == WordBoundaryClass.Ignore; i++)
                nextType = UnicodeClasses.BoundaryGroup(b[i]);

            // Edge between characters of different boundary type?
            return endType != nextType && nextType != WordBoundaryClass.Space;
        }
    }
}
