// Current-generation CoreLib operations that 002's widgets and analysis call and the tree lacks.
using System;
using System.Collections.Generic;
using System.Linq;
using Stride.Core.Mathematics;
using VL.Core.CompilerServices;
using VL.Lib.Collections;
using VL.Lib.Mathematics;

namespace _CoreLibBasics_.Primitive.Float32
{
    public static partial class _Operations_
    {
        /// <summary>
        /// Scalar 0 gives Input and 1 gives Input_2; other values extrapolate along the same line,
        /// e.g. Input 2, Input_2 4, Scalar 1.5 gives 2 + 2 * 1.5 = 5.
        /// </summary>
        public static void Lerp(float Input, float Input_2, float Scalar, out float Output) => Output = Input + (Input_2 - Input) * Scalar;

        /// <summary>How many whole times the second fits into the first (the quotient rounded down).</summary>
        public static void OperatorDivide_Integer(float Input, float Input_2, out float Output) => Output = (float)global::System.Math.Floor(Input / Input_2);

        /// <summary>
        /// A negative input gives NaN, since Math.Sqrt returns NaN below zero.
        /// </summary>
        public static void Sqrt(float Input, out float Output) => Output = (float)global::System.Math.Sqrt(Input);

        public static void One(out float One) => One = 1f;

        public static void Zero(out float Zero) => Zero = 0f;

        public static void OperatorLess(float Input, float Input_2, out bool Result) => Result = Input < Input_2;
    }
}

namespace _CoreLibBasics_.Primitive.Integer32
{
    public static partial class _Operations_
    {
        public static void Dec(int Input, out int Output) => Output = Input - 1;

        public static void NE(int Input, int Input_2, out bool Result) => Result = Input != Input_2;

        /// <summary>The remainder that has the sign of the divisor (-1 MOD 8 = 7).</summary>
        public static void MOD(int Input, int Input_2, out int Output) => Output = ((Input % Input_2) + Input_2) % Input_2;
    }
}

namespace _CoreLibBasics_.Primitive.Boolean
{
    public static partial class _Operations_
    {
        /// <summary>
        /// True only for the one case where the first input is true and the second is false.
        /// </summary>
        public static void ANDNOT(bool Input, bool Input_2, out bool Output) => Output = Input && !Input_2;
    }
}

namespace _CoreLibBasics_.Primitive.Int2
{
    public static class _Operations_
    {
        public static void Int2_Create(int X, int Y, out Stride.Core.Mathematics.Int2 Output) => Output = new Stride.Core.Mathematics.Int2(X, Y);
    }
}

namespace _CoreLibBasics_.Primitive.Enum
{
    public static partial class _Operations_
    {
        /// <summary>The names of the entries of the enum type of the input.</summary>
        public static void EnumEntries(object Input, out Spread<string> Entries) =>
            Entries = Input is global::System.Enum e ? global::System.Enum.GetNames(e.GetType()).ToSpread() : Spread<string>.Empty;
    }
}

namespace _CoreLibBasics_.Primitive.DynamicEnum
{
    public static class _Operations_
    {
        /// <summary>
        /// A null input gives a null definition instead of throwing.
        /// </summary>
        public static void Definition(IDynamicEnum Input, out IDynamicEnumDefinition Definition) => Definition = Input?.Definition;
    }
}

namespace _CoreLibBasics_.Color.RGBA
{
    public static partial class _Operations_
    {
        /// <summary>
        /// The default color is opaque white.
        /// </summary>
        [CreateDefault]
        public static Color4 CreateDefault() => Color4.White;
    }
}

namespace _CoreLibBasics_._2D.RectangleAnchor
{
    public static class _Operations_
    {
        /// <summary>
        /// The default anchor is the rectangle's center.
        /// </summary>
        [CreateDefault]
        public static global::VL.Lib.Mathematics.RectangleAnchor CreateDefault() => global::VL.Lib.Mathematics.RectangleAnchor.Center;
    }
}

namespace _CoreLibBasics_._2D.Rectangle
{
    public static partial class _Operations_
    {
        /// <summary>The point of the rectangle the anchor names and the rectangle's size.</summary>
        public static void Split(RectangleF Input, global::VL.Lib.Mathematics.RectangleAnchor Anchor, out global::Stride.Core.Mathematics.Vector2 Position, out global::Stride.Core.Mathematics.Vector2 Size)
        {
            // The low three bits of the anchor hold its horizontal part and the other bits its
            // vertical part, so one anchor value combines one choice per axis.
            var horizontal = (RectangleAnchorHorizontal)((int)Anchor & 7);
            var vertical = (RectangleAnchorVertical)((int)Anchor & ~7);
            // Any horizontal part other than Left or Right takes the middle, e.g. X 10 and Width
            // 20 give 20.
            var x = horizontal == RectangleAnchorHorizontal.Left ? Input.Left : horizontal == RectangleAnchorHorizontal.Right ? Input.Right : Input.X + Input.Width / 2;
            // Any vertical part other than Top or Bottom takes the middle, e.g. Y 0 and Height 8
            // give 4.
            var y = vertical == RectangleAnchorVertical.Top ? Input.Top : vertical == RectangleAnchorVertical.Bottom ? Input.Bottom : Input.Y + Input.Height / 2;
            Position = new global::Stride.Core.Mathematics.Vector2(x, y);
            // The size is the rectangle's full width and height, whatever the anchor is.
            Size = new global::Stride.Core.Mathematics.Vector2(Input.Width, Input.Height);
        }

        public static void Split_Componentwise(RectangleF Input, global::VL.Lib.Mathematics.RectangleAnchor Anchor, out float X, out float Y, out float Width, out float Height)
        {
            // Reuses Split, so both forms read the anchor the same way.
            Split(Input, Anchor, out var position, out var size);
            X = position.X;
            Y = position.Y;
            Width = size.X;
            Height = size.Y;
        }

        /// <summary>
        /// The four components are packed into a position and a size vector and handed to
        /// Rectangle_Join with the same anchor.
        /// </summary>
        public static void Rectangle_Join_Componentwise(float X, float Y, float Width, float Height, global::VL.Lib.Mathematics.RectangleAnchor Anchor, out RectangleF Output) =>
            Rectangle_Join(new global::Stride.Core.Mathematics.Vector2(X, Y), new global::Stride.Core.Mathematics.Vector2(Width, Height), Anchor, out Output);
    }
}

namespace _CoreLibBasics_._2D.Vector2
{
    public static partial class _Operations_
    {
        /// <summary>
        /// Max is applied before Min on each axis, so where Minimum exceeds Maximum the Maximum
        /// wins, e.g. input 5, minimum 8, maximum 3 gives 3.
        /// </summary>
        public static void Clamp(global::Stride.Core.Mathematics.Vector2 Input, global::Stride.Core.Mathematics.Vector2 Minimum, global::Stride.Core.Mathematics.Vector2 Maximum, out global::Stride.Core.Mathematics.Vector2 Output) =>
            Output = new global::Stride.Core.Mathematics.Vector2(global::System.Math.Min(global::System.Math.Max(Input.X, Minimum.X), Maximum.X), global::System.Math.Min(global::System.Math.Max(Input.Y, Minimum.Y), Maximum.Y));
    }
}

namespace _CoreLibBasics_.Math.Generic
{
    /// <summary>Operations over any type with the arithmetic of its witness (TAdaptive).</summary>
    public static class _Operations_
    {
        /// <summary>
        /// These delegate shapes are what Witness.Get is asked for, so their parameter lists must
        /// match the static operations on the TAdaptive witness, out parameters included.
        /// </summary>
        delegate void Binary<T>(T Input, T Input_2, out T Output);
        delegate void Scale<T>(T Input, float Scalar, out T Output);
        delegate void Constant<T>(out T Output);

        /// <summary>
        /// The sign test uses Comparer&lt;T&gt;.Default against the witness's Zero, so T must be
        /// comparable; a negative input becomes zero minus input, e.g. -3 gives 0 - (-3) = 3.
        /// </summary>
        public static void Abs<T, TAdaptive>(T Input, out T Output)
        {
            Witness.Get<Constant<T>>(typeof(TAdaptive), "Zero")(out var zero);
            if (Comparer<T>.Default.Compare(Input, zero) < 0)
                Witness.Get<Binary<T>>(typeof(TAdaptive), "OperatorMinus")(zero, Input, out Output);
            else
                Output = Input;
        }

        /// <summary>
        /// Halving scales by 0.5 through the witness's OperatorMultiply_Scale instead of dividing,
        /// so T only needs a scale-by-float operation.
        /// </summary>
        public static void ByHalf<T, TAdaptive>(T Input, out T Output) => Witness.Get<Scale<T>>(typeof(TAdaptive), "OperatorMultiply_Scale")(Input, 0.5f, out Output);

        /// <summary>
        /// Half is the witness's One scaled by 0.5 through ByHalf.
        /// </summary>
        public static void Half<T, TAdaptive>(out T Half)
        {
            Witness.Get<Constant<T>>(typeof(TAdaptive), "One")(out var one);
            ByHalf<T, TAdaptive>(one, out Half);
        }
    }
}

namespace _CoreLibBasics_.Math.Ranges.Generic
{
    public static partial class _Operations_
    {
        delegate void Constant<T>(out T Output);

        /// <summary>
        /// Only Comparer&lt;T&gt;.Default is used; TAdaptive takes no part. Minimum is tested
        /// first, so with Minimum above Maximum an input 5 with bounds 8 and 3 gives 8.
        /// </summary>
        public static void Clamp<T, TAdaptive>(T Input, T Minimum, T Maximum, out T Output)
        {
            var comparer = Comparer<T>.Default;
            Output = comparer.Compare(Input, Minimum) < 0 ? Minimum : comparer.Compare(Input, Maximum) > 0 ? Maximum : Input;
        }

        /// <summary>Map, then clamped to the output range (whichever way round it is given).</summary>
        public static void MapClamp<T, TAdaptive>(T Input, T Input_Minimum, T Input_Maximum, T Output_Minimum, T Output_Maximum, out T Output)
        {
            // Map gives the unclamped result first; the clamp afterwards keeps it inside the
            // output range.
            Map<T, TAdaptive>(Input, Input_Minimum, Input_Maximum, Output_Minimum, Output_Maximum, out var mapped);
            // The bounds are put in order before clamping, e.g. output range 10 to 0 with a mapped
            // value of 12 clamps to 0..10 and gives 10.
            var ascending = Comparer<T>.Default.Compare(Output_Minimum, Output_Maximum) <= 0;
            Clamp<T, TAdaptive>(mapped, ascending ? Output_Minimum : Output_Maximum, ascending ? Output_Maximum : Output_Minimum, out Output);
        }

        /// <summary>
        /// The two ranges are unpacked into their From and To ends and passed to Map.
        /// </summary>
        public static void Map_Range<T, TAdaptive>(T Input, Range<T> Input_Range, Range<T> Output_Range, out T Output) =>
            Map<T, TAdaptive>(Input, Input_Range.From, Input_Range.To, Output_Range.From, Output_Range.To, out Output);

        /// <summary>
        /// The range runs from the witness's Zero to its One.
        /// </summary>
        public static void UnitRange<T, TAdaptive>(out Range<T> Range)
        {
            Witness.Get<Constant<T>>(typeof(TAdaptive), "Zero")(out var zero);
            Witness.Get<Constant<T>>(typeof(TAdaptive), "One")(out var one);
            Range = new Range<T>(zero, one);
        }

        /// <summary>
        /// Clamps into the unit range, with its From as the lower bound and its To as the upper
        /// bound.
        /// </summary>
        public static void Clamp_UnitRange<T, TAdaptive>(T Input, out T Output)
        {
            UnitRange<T, TAdaptive>(out var range);
            Clamp<T, TAdaptive>(Input, range.From, range.To, out Output);
        }
    }
}

namespace _CoreLibBasics_.Math.Ranges.Range
{
    public static partial class _Operations_
    {
        /// <summary>
        /// Both ends are stored as given; a minimum above the maximum is not reordered.
        /// </summary>
        public static void Range_Join<T>(T Minimum, T Maximum, out Range<T> Output) => Output = new Range<T>(Minimum, Maximum);

        public static void Range_Join_Center_Width<T, TAdaptive>(T Center, T Width, out Range<T> Output)
        {
            // Half the width is taken by scaling with 0.5, then subtracted from and added to the
            // center, e.g. center 5 and width 4 give 3 to 7.
            Witness.Get<ScaleOperation<T>>(typeof(TAdaptive), "OperatorMultiply_Scale")(Width, 0.5f, out var halfWidth);
            Witness.Get<BinaryOperation<T>>(typeof(TAdaptive), "OperatorMinus")(Center, halfWidth, out var minimum);
            Witness.Get<BinaryOperation<T>>(typeof(TAdaptive), "OperatorPlus")(Center, halfWidth, out var maximum);
            Output = new Range<T>(minimum, maximum);
        }

        delegate void BinaryOperation<T>(T Input, T Input_2, out T Output);
        delegate void ScaleOperation<T>(T Input, float Scalar, out T Output);
    }
}

namespace _VL_Collections_.Collections.Spread
{
    public static partial class _Operations_
    {
        /// <summary>
        /// A negative Count gives an empty spread instead of the exception Enumerable.Repeat would
        /// throw.
        /// </summary>
        public static void Repeat<T>(T Input, int Count, out Spread<T> Output) => Output = Enumerable.Repeat(Input, global::System.Math.Max(0, Count)).ToSpread();

        /// <summary>Count slices from Offset on (wrapping around the input).</summary>
        public static void GetSpread<T>(Spread<T> Input, int Offset, int Count, out Spread<T> Output)
        {
            // A null input counts as empty and gives an empty spread.
            var n = Input?.Count ?? 0;
            // The double modulo keeps every index in 0..n-1 for negative offsets, e.g. n 3, Offset
            // -1, i 0: -1 % 3 is -1, plus 3 gives 2, the last slice. A Count larger than n repeats
            // slices.
            Output = n == 0 ? Spread<T>.Empty : Enumerable.Range(0, global::System.Math.Max(0, Count)).Select(i => Input[(((Offset + i) % n) + n) % n]).ToSpread();
        }

        /// <summary>All slices but the last, and the last (the default when empty).</summary>
        public static void SplitLast<T>(Spread<T> Input, T Default, out Spread<T> Output, out T Last)
        {
            var n = Input?.Count ?? 0;
            // The first n - 1 slices; a single slice leaves an empty spread.
            Output = n == 0 ? Spread<T>.Empty : Input.Take(n - 1).ToSpread();
            // The last slice, or Default when the input is null or empty.
            Last = n == 0 ? Default : Input[n - 1];
        }
    }
}

namespace _VL_Collections_.Collections.Sequence
{
    public static partial class _Operations_
    {
        /// <summary>
        /// A null sequence counts as 0; otherwise Enumerable.Count is used, which may walk the
        /// whole sequence.
        /// </summary>
        public static void Count<T>(IEnumerable<T> Input, out int Count) => Count = Input?.Count() ?? 0;

        /// <summary>The largest element (the default when empty).</summary>
        public static void Max<TSeq, T, TAdaptive>(TSeq Input, out T Output) where TSeq : IEnumerable<T>
        {
            // TAdaptive takes no part here; elements are ordered with Comparer<T>.Default.
            var comparer = Comparer<T>.Default;
            Output = default;
            // The flag makes the first element the start value, so all-negative input like -5, -2
            // gives -2 and not the default 0.
            var first = true;
            foreach (var item in Input)
            {
                // Only a strictly greater element replaces the current one, so of equal elements
                // the earliest is kept.
                if (first || comparer.Compare(item, Output) > 0)
                    Output = item;
                first = false;
            }
        }
    }
}

namespace _VL_Collections_.Collections.Interfaces.IReadOnlyList
{
    public static partial class _Operations_
    {
        public static void Count<T>(IReadOnlyList<T> Input, out IReadOnlyList<T> Output, out int Count)
        {
            // The list itself is handed on unchanged with its count.
            Output = Input;
            Count = Input?.Count ?? 0;
        }

        /// <summary>The slice at the index (wrapping around), or the default when the list is empty.</summary>
        public static void GetSlice<T>(IReadOnlyList<T> Input, T Default, int Index, out T Output)
        {
            var n = Input?.Count ?? 0;
            // The index wraps in both directions, e.g. index -1 with 4 slices gives slice 3 and
            // index 5 gives slice 1.
            Output = n == 0 ? Default : Input[((Index % n) + n) % n];
        }
    }
}
