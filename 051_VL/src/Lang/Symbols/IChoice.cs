/*
 * Cloneable choice with a kind, a display label and a fixed flag.
 */
using System;

namespace VL.Lang.Symbols
{
    public interface IChoice : ICloneable
    {
        ChoiceKind Kind { get; }
        string Label { get; }
        bool Fixed { get; }
    }
}
