using System.Drawing;

namespace VL.Core.Viewer
{
    /// <summary>
    /// Layout constants of the patch editor's views (canvas units unless said otherwise). The values of the
    /// 0.94 editor's View/LinkView constants (CLabelOffset, CNodePinSize, CPadRadius, CLinkPointRadius, ...) are kept
    /// where it had them; pin and pad sizes follow from the pad radius as there (proxy pin 2.5 radii, loop pin 2).
    /// </summary>
    public static class VC
    {
        public const float PadRadius = 5;
        public static readonly SizeF NodePinSize = new SizeF(5, 3);
        public static readonly SizeF NodePinExtraSize = new SizeF(4, 4);
        public static readonly SizeF ProxyPinSize = new SizeF((int)(PadRadius * 2.5f), (int)(PadRadius * 2.5f));
        public static readonly Size LegacyPinInLoopSize = new Size((int)(PadRadius * 2), (int)(PadRadius * 2));
        public const float PadHeight = PadRadius * 2;
        public static readonly PointF PadOffset = new PointF(PadRadius, PadRadius);
        public const float LinkPointRadius = 2;
        public const float AnnotationPointRadius = 2;

        public const float Padding = 2;
        public const int WidePadding = 8;
        public const int LabelHeight = 30;
        public const int QuadHeight = 22;
        public const float LabelOffset = 1;
        public const int LabelHPadding = 4;
        public const int ItalicLabelHPadding = 3;
        public const float NodeLabelPadding = 4;
        // The node height the documents hold (NodeView lays a node out at it and stores it on every re-layout).
        public const float NodeHeight = 19;
        public const float NodeDoubleHeight = 2 * NodeHeight;
        public const float MinLabelWidth = 20;
        public const float MinEditorWidth = 20;
        public const float DefaultEditorWidth = 60;
        public const float DefaultEditorHeight = 15;
        public const float DefaultViewerWidth = 200;
        public const float DefaultViewerHeight = 150;
        public const float MaxIOBoxWidth = 300;

        public const int ExplorerHPadding = 4;
        public const int ExplorerVPadding = 2;
        public const float ExplorerEntryGap = 0;
        public const float ExplorerContainerGap = 2;
        public const float ScrollbarWidth = 12;

        // Links (0.94 LinkView).
        public const float MinEnableDistance = 10;
        public const float MinDistSegmentation = 0;
        public const float MinDistToNode = 4;

        public static readonly Size DirectionIndicatorSize = new Size(6, 6);
        public static readonly SizeF NodeBubbleNoseSize = new SizeF(6, 10);
        public const float ResizeArea = 6;
        public static readonly SizeF NormalPickArea = new SizeF(6, 6);
        // View.GetPickPath's areas for pins/pads and links; the code names no other size for them (063: one general area).
        public static readonly SizeF PickAreaForDatahubs = NormalPickArea;
        public static readonly SizeF PickAreaForLinks = NormalPickArea;

        // Double click: time in milliseconds, distance in squared device pixels.
        public const int DoubleClickTime = 500;
        public const float DoubleClickSquaredDistancePixel = 16;
    }
}
