/*
 * Names nine rectangle anchors, each built from one horizontal and one vertical component.
 */
using Stride.Core.Mathematics;
using System.Runtime.CompilerServices;
using VL.Core;

namespace VL.Lib.Mathematics
{
    /// <summary>
    /// Each anchor is the sum of one vertical and one horizontal value. Since those values are
    /// distinct bits, no two anchors collide: TopLeft is 8 + 1 = 9 and BottomRight is 32 + 4 = 36.
    /// </summary>
    public enum RectangleAnchor
    {
        TopLeft = (int)RectangleAnchorVertical.Top + (int)RectangleAnchorHorizontal.Left,
        TopCenter = (int)RectangleAnchorVertical.Top + (int)RectangleAnchorHorizontal.Center,
        TopRight = (int)RectangleAnchorVertical.Top + (int)RectangleAnchorHorizontal.Right,

        MiddleLeft = (int)RectangleAnchorVertical.Center + (int)RectangleAnchorHorizontal.Left,
        Center = (int)RectangleAnchorVertical.Center + (int)RectangleAnchorHorizontal.Center,
        MiddleRight = (int)RectangleAnchorVertical.Center + (int)RectangleAnchorHorizontal.Right,

        BottomLeft = (int)RectangleAnchorVertical.Bottom + (int)RectangleAnchorHorizontal.Left,
        BottomCenter = (int)RectangleAnchorVertical.Bottom + (int)RectangleAnchorHorizontal.Center,
        BottomRight = (int)RectangleAnchorVertical.Bottom + (int)RectangleAnchorHorizontal.Right,
    }

    /// <summary>
    /// The values are bits 1, 2 and 4, so masking an anchor with 7 gives back its horizontal part.
    /// </summary>
    public enum RectangleAnchorHorizontal
    {
        Left = 1,
        Center = 2,
        Right = 4
    }

    /// <summary>
    /// The values are bits 8, 16 and 32, so masking an anchor with 56 gives back its vertical part.
    /// </summary>
    public enum RectangleAnchorVertical
    {
        Top = 8,
        Center = 16,
        Bottom = 32
    }
}
