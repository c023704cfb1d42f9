/*
 * Exposes the two values a tooltip needs: the tip text and a help URL for further information.
 */
using System.Drawing;
using Stride.Core.Mathematics;
using SkiaSharp;
using VL.Lang;
using VL.Core;
using VL.Lib.Graphics.Drawing;
using VL.Core.Viewer;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using VL.Lang.PublicAPI;
using VL.Skia;
using VL.Core.CompilerServices;
using Rectangle = Stride.Core.Mathematics.Rectangle;
using RectangleF = Stride.Core.Mathematics.RectangleF;

namespace VL.UI.Core
{
    public interface ITooltipInfo
    {
        string Tip { get; }
        string HelpUrl { get; }
    }
}
