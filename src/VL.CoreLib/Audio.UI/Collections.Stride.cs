using System.Collections.Generic;
using System.Linq;
using VL.Lib.Collections;

namespace _VL_Collections_.Collections.Sequence
{
    // Current-generation sequence operations that VL.Audio.UI (009) calls.
    public static partial class _Operations_
    {
        /// <summary>The first item, or the default when the sequence is empty; the sequence is handed on.</summary>
        public static void FirstOrDefault<TSequence, T>(TSequence Input, T Default, out TSequence Output, out T First) where TSequence : IEnumerable<T>
        {
            Output = Input;
            First = Input is null ? Default : Input.DefaultIfEmpty(Default).First();
        }

        public static void IsEmpty<T>(IEnumerable<T> Input, out bool Result) => Result = Input is null || !Input.Any();
    }
}

namespace _VL_Collections_.Collections.Spread
{
    public static partial class _Operations_
    {
        /// <summary>The item at the index, wrapped around the count (-1 is the last); the default for an empty spread.</summary>
        public static void GetSlice<T>(Spread<T> Input, T Default, int Index, out T Result)
        {
            var count = Input?.Count ?? 0;
            Result = count == 0 ? Default : Input[((Index % count) + count) % count];
        }
    }
}

namespace _VL_Reactive_.Reactive.Channel
{
    public static partial class _Operations_
    {
        /// <summary>Sets the channel's value (with its author) when Apply is set; the channel is handed on.</summary>
        public static void SetValue<TChannel, T>(TChannel Input, T Value, string Author, bool Apply, out TChannel Output) where TChannel : global::VL.Lib.Reactive.IChannel<T>
        {
            if (Apply && Input is not null)
                Input.SetValue(Value, Author);
            Output = Input;
        }
    }
}

namespace _CoreLibBasics_.IO.Path
{
    public static partial class _Operations_
    {
        /// <summary>Splits a path into its directory, its file name without extension and its extension (without the dot).</summary>
        public static void Filename_Split(global::VL.Lib.IO.Path Input, out string Directory, out string Filename, out string Extension)
        {
            var path = (string)Input ?? "";
            Directory = path.Length == 0 ? "" : global::System.IO.Path.GetDirectoryName(path) ?? "";
            Filename = global::System.IO.Path.GetFileNameWithoutExtension(path);
            Extension = global::System.IO.Path.GetExtension(path).TrimStart('.');
        }
    }
}

namespace _CoreLibBasics_._2D
{
    public static partial class _Operations_
    {
        /// <summary>
        /// The transformation that maps the bounds onto the target rectangle: scale per axis, then
        /// move, e.g. bounds 0..10 x 0..10 onto a 100 x 100 square at (5, 5) scale by 10 and move by (5, 5).
        /// </summary>
        public static void GetBoundsTransformation(global::Stride.Core.Mathematics.RectangleF Bounds, global::Stride.Core.Mathematics.RectangleF Target, out global::Stride.Core.Mathematics.Matrix Transformation)
        {
            var scaleX = Bounds.Width == 0 ? 1 : Target.Width / Bounds.Width;
            var scaleY = Bounds.Height == 0 ? 1 : Target.Height / Bounds.Height;
            Transformation = global::Stride.Core.Mathematics.Matrix.Identity;
            Transformation.M11 = scaleX;
            Transformation.M22 = scaleY;
            Transformation.M41 = Target.X - Bounds.X * scaleX;
            Transformation.M42 = Target.Y - Bounds.Y * scaleY;
        }
    }
}
