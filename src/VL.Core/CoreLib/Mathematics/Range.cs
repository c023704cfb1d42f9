using System;

namespace VL.Lib.Mathematics
{
    /// <summary>
    /// A range of values from From to To.
    /// </summary>
    [Serializable]
    public struct Range<T>
    {
        public T From;

        public T To;

        public Range(T from, T to)
        {
            From = from;
            To = to;
        }

        public void Split(out T from, out T to)
        {
            from = From;
            to = To;
        }

        public override string ToString() => $"{From} .. {To}";
    }
}
