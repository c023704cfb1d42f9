/*
 * Holds the state of one interactive link drag on the canvas: the connectable where it began, its
 * direction, the solution as it stood at the start, the temporary link and mouse-following control
 * point, and the solutions recorded around left clicks. The constructor registers the handler as
 * the active connection handler on Instance and hooks the key down and up events. The Is-queries
 * let other code tell the temporary link and control point apart from real model elements.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using VL.Core.View;
using VL.Lang.Symbols;

using VL.Core.Viewer;
using VL.Core;
using VL.Model;


using TextEditor = ICSharpCode.TextEditor.TextEditorControl;
using VL.Lang;
using VL.Lang.View;

namespace VL.Lang.View
{
    public partial class CanvasView
    {
        #region ConnectionMouseHandler

        public partial class ConnectionMouseHandler : MouseHandlerBase<CanvasView>
        {
            /// <summary>
            /// May be null, in which case the constructor subscribes to no key events.
            /// </summary>
            private readonly IKeyEventHandler FKeyboardHandler;
            private VMouseEventArgs FLastMouseEvent;

            private readonly IConnectable FClickedConnectableView;
            private readonly bool FStartNewLinkAfterFinished;
            /// <summary>
            /// Captured once at construction from view.Canvas.Solution, so it holds the model
            /// before any temporary elements are added.
            /// </summary>
            private readonly Solution UnchangedSolution;
            private Link FTempLink;
            private ControlPoint FTempMousePosControlPoint;
            private Solution FCurrentSolution;
            private readonly SizeF FPickAreaWhileLinking;
            private readonly SizeF FSmallPickAreaWhileLinking;
            private IEnumerable<IConnectable> FAllConnectables;
            private Solution FSolutionBeforeLastLeftClick = null;
            private ControlPoint FTempControlPointBeforeLastLeftClick = null;
            private ElementId FCurrentPatchId;
            private readonly bool FSinkToSource;
            private List<IConnectable> FAcceptingConnectables = new List<IConnectable>();
            private List<IConnectable> FForcableConnectables = new List<IConnectable>();
            private Keys FForceKey = Keys.Space;
            private IConnectable FConnectionCandidate;

            public ConnectionMouseHandler(CanvasView view, VMouseEventArgs click, IConnectable startView, bool startNewLinkAfterFinished, bool sinkToSource, IKeyEventHandler keyEventHandler)
                : base(view, click, true)
            {
                Instance.ActiveConnectionHandler = this;

                FClickedConnectableView = startView;
                FStartNewLinkAfterFinished = startNewLinkAfterFinished;
                UnchangedSolution = view.Canvas.Solution;
                FSinkToSource = sinkToSource;

                FKeyboardHandler = keyEventHandler;
                FLastMouseEvent = click;

                if (FKeyboardHandler != null)
                {
                    FKeyboardHandler.KeyDownEvent += FKeyboardHandler_KeyDownEvent;
                    FKeyboardHandler.KeyUpEvent += FKeyboardHandler_KeyUpEvent;
                }

                // Snapping sizes are clamped to at least 5 device-independent units before
                // conversion to pixels, so a setting of 3 still yields a 5x5 DIP pick area.
                int s = Math.Max(VL.Core.Properties.Settings.Default.LinkSnappingAreaSize, 5);
                FPickAreaWhileLinking = VL.Core.Properties.Settings.DIPToPixel(new SizeF(s, s));

                int ps = Math.Max(VL.Core.Properties.Settings.Default.LinkSnappingAreaSizeSmall, 5);
                FSmallPickAreaWhileLinking = VL.Core.Properties.Settings.DIPToPixel(new SizeF(ps, ps));

            }

            public IConnectable ClickedConnectable { get { return FClickedConnectableView; } }
            /// <summary>
            /// Dereferences the start connectable, so it requires a non-null startView.
            /// </summary>
            public DataHub ClickedDataHub { get { return FClickedConnectableView.DataHub; } }
            public bool ClickedDataHubIsSink
            {
                // The direction comes from the constructor argument, not from inspecting the
                // clicked hub.
                get { return FSinkToSource; }
            }

            public DataHub ConnectionStateHub { get; private set; }
            public bool IsTempControlPoint(VL.Model.Element e)
            {
                var cpe = e as ControlPoint;
                // Matches by Identity rather than by reference, so a copy of the temporary control
                // point taken from a later solution still matches. Returns false while no
                // temporary point exists.
                return cpe != null && FTempMousePosControlPoint != null && cpe.Identity == FTempMousePosControlPoint.Identity;
            }
            public bool IsTempLink(Element e)
            {
                var le = e as Link;
                return le != null && FTempLink != null && le.Identity == FTempLink.Identity;
            }
        }
        #endregion
    }
}
