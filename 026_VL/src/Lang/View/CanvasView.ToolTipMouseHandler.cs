/*
 * Shows and hides tooltips as the pointer enters and leaves the different kinds of views on the
 * canvas. Each DoMouseEnter overload decides what to show for its view type. It first calls
 * PrepareToolTip to place the tooltip in screen space, then stores the subscription returned by
 * ViewHelpers.ShowTooltip on ToolTip.Subscription. PrepareToolTip also hooks key-down on the
 * keyboard handler and records the active view. DoMouseLeave undoes that hook, hides the
 * connection indicator, discards the timer and hides the tooltip. While a connection candidate is
 * set, leaving a view skips that teardown, and RemoveConnectionCandidate performs it instead.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Reactive.Linq;
using System.Reactive;
using Microsoft.CodeAnalysis.Collections;

using VL.Core;
using VL.Lib.IO;
using VL.Lib.Collections;
using VL.Lib.Reactive;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Core.Utils;
using VL.Core.Viewer;
using VL.Lang;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Model;
using VL.HDE.PatchEditor;
using VL.HDE.PatchEditor.Editors;
using VL.UI.Core;
using VL.UI.Forms;
using ElementPart = VL.Lang.Symbols.SymbolRendering.ElementPart;

namespace VL.Lang.View
{
    partial class CanvasView
    {
        private partial class ToolTipMouseHandler : MouseEnterLeaveHandlerSingle, IDisposable
        {
            private void DoMouseEnter(ControlPointView view, VMouseEventArgs arg)
            {
                var controlPoint = view.ControlPoint;
                ElementPart part = ElementPart.Undecided;
                // Only border control points tell incoming from outgoing: the hover test at the
                // world location decides, and the result is also kept in FHoveredAsSink. Other
                // control points stay Undecided.
                if (view.ControlPoint.IsBorderControlPoint)
                {
                    FHoveredAsSink = view.HoveredAsSink(arg.WorldLocation);
                    if (FHoveredAsSink)
                    {
                        part = ElementPart.IncomingPart;
                    }
                    else
                    {   
                        part = ElementPart.OutgoingPart;
                    }
                }
                this.PrepareToolTip(view, view.TooltipLocation, showBorder: false);
                
                ToolTip.Subscription = ViewHelpers.ShowTooltip(view, part);
            }

            private void DoMouseEnter(LinkView view, VMouseEventArgs arg)
            {
                if (Instance.Tooltip is object && Instance.Tooltip.Visible)
                    return; // don't move the link tooltip

                // A link gets a tooltip only if its message is more severe than Info, the
                // link-tooltip setting is on, or Ctrl is held. Otherwise any visible tooltip is
                // hidden.
                if (view.MessageSeverity > MessageSeverity.Info || SettingsManager.Settings.ShowToolTipOnLinks.Value || arg.CtrlKey)
                {
                    // Links the canvas reports as temporary get no tooltip, and PrepareToolTip is
                    // not called for them.
                    if (view.Model is Link link && Instance.IsTempLink(link))
                        return;

                    // Unlike other views, a link is anchored at the pointer's world location
                    // rather than at a view-defined tooltip location.
                    this.PrepareToolTip(view, arg.WorldLocation, showBorder: false);

                    this.ToolTip.Subscription = ViewHelpers.ShowTooltip(view);
                }
                else
                {
                    this.Instance.Tooltip?.Hide();
                }
            }

            private void DoMouseEnter(ElementView view, VMouseEventArgs arg)
            {
                var mElement = view.Model;
                // Overlays return before PrepareToolTip, so nothing is positioned or hooked for
                // them.
                if (mElement is Overlay)
                    return;

                // A border is drawn only for compound views and canvas labels.
                this.PrepareToolTip(view, view.TooltipLocation, showBorder: view is CompoundView || view is CanvasLabelView);
                if (view.Model is Canvas)
                {
                    // If the canvas model has no CanvasSymbol, the tooltip is prepared but nothing
                    // is shown.
                    if (view.Model.GetSymbol() is CanvasSymbol canvasSymbol)
                    {
                        var info = ElementHelpers.GetElementInfo(canvasSymbol, view.Model, ElementPart.Undecided);
                        var tooltipWrapper = new TooltipWrapper(info);
                        ToolTip.Subscription = ViewHelpers.ShowTooltip(tooltipWrapper, Instance.Scope);
                    }
                }
                else
                {
                    ToolTip.Subscription = ViewHelpers.ShowTooltip(view, Instance.Scope);
                }
            }
            private void DoMouseEnter(ExplorerEntryView view, VMouseEventArgs arg)
            {
                this.PrepareToolTip(view, view.TooltipLocation);
                
                // Slots are described from their slot symbol; a slot without one shows nothing.
                if (view.Model is Slot slot)
                {
                    if (view.Model.GetSymbol() is ISlotSymbol slotSymbol)
                    {
                        var info = ElementHelpers.GetElementInfo(slotSymbol, view.Model, ElementPart.Undecided);
                        var tooltipWrapper = new TooltipWrapper(info);
                        ToolTip.Subscription = ViewHelpers.ShowTooltip(tooltipWrapper, Instance.Scope);
                    }
                }
                else
                {
                    var mElement = view.Model;
                    if (mElement is Patch patch)
                    {
                        var doc = patch.GetDocSymbols();
                        // Finds the operation definition among the symbols defined under the
                        // patch's name part, by matching its element id to the patch's serialized
                        // id. With no match, nothing is shown.
                        var opSymbol = doc.DefinedSymbols[patch.Name.NamePart].OfType<IOperationDefinitionSymbol>().FirstOrDefault(o => o.UniqueId.ElementId == patch.SerializedId);
                        if (opSymbol is object)
                        {
                            var info = ElementHelpers.GetElementInfo(opSymbol, view.Model, ElementPart.Undecided);
                            var tooltipWrapper = new TooltipWrapper(info);
                            ToolTip.Subscription = ViewHelpers.ShowTooltip(tooltipWrapper, Instance.Scope);
                        }
                    }
                    else if (view.Model is Model.Fragment)
                    {
                        ToolTip.Subscription = ViewHelpers.ShowTooltip(view, Instance.Scope);
                    }
                }
            }

            /// <summary>
            /// Hovering the canvas background itself shows no tooltip.
            /// </summary>
            private void DoMouseEnter(CanvasView view, VMouseEventArgs arg)
            {
            }

            private void DoMouseEnter(NodeOrRegionView view, VL.Core.Viewer.VMouseEventArgs arg)
            {
                this.PrepareToolTip(view, view.TooltipLocation, showBorder: true);
                
                // The tooltip is shown only when the view has a node.
                if(view.Node != null)
                {
                    ToolTip.Subscription = ViewHelpers.ShowTooltip(view);                    
                }
            }

            private void PrepareToolTip(View view, PointF location, bool centered = false, bool showBorder = false)
            {
                // This subscription is paired with the unsubscribe in DoMouseLeave, which also
                // clears FActiveView.
                if (FKeyboardHandler != null)
                {
                    FKeyboardHandler.KeyDownEvent += FKeyboardHandler_KeyDownEvent;
                    FActiveView = view;
                }

                // The location is first mapped into canvas view space, taking into account whether
                // the view already lives there, and then into form screen space.
                var worldPoint = Instance.CanvasView.ToViewSpace(location, view.IsInViewSpace);
                var formPoint = Instance.ToScreenSpace(worldPoint);
                formPoint.Y += 20; // 20px below the belonging view
                var alignment = centered ? ContentAlignment.TopCenter : ContentAlignment.TopLeft;
                HDE.Tooltip.PrepareTooltip(Instance.ParentForm, formPoint, alignment, showBorder, 450);
            }

            public void RemoveConnectionCandidate()
            {
                // Ending a candidate runs the teardown that MouseLeave skipped while the candidate
                // was set.
                if (FConnectionCandidate != null)
                {
                    DoMouseLeave();
                    FConnectionCandidate = null;
                }
            }

            protected override void MouseLeave(View view, VMouseEventArgs arg)
            {
                // While a connection candidate exists, the tooltip and connection indicator stay
                // up. The hover flag is cleared in either case.
                if (FConnectionCandidate == null)
                    DoMouseLeave();
                view.Hovered = false;
                base.MouseLeave(view, arg);
            }

            private void DoMouseLeave()
            {
                if (FKeyboardHandler != null)
                {
                    FKeyboardHandler.KeyDownEvent -= FKeyboardHandler_KeyDownEvent;
                    FActiveView = null;
                }

                Instance.HideConnectionIndicator();

                DiscardTimer();
                Instance.Tooltip?.Hide();
            }

            public override IMouseEventHandler MouseWheel(VMouseEventArgs arg)
            {
                base.MouseWheel(arg);

                if (arg.CtrlKey)
                {
                    var t = SettingsManager.Settings.TooltipScaling.Value;
                    // Example: with scaling at 100, a wheel delta of 120 gives 106 and -120 gives
                    // 94. Math.Max keeps the result at 50 or above, and the int cast truncates.
                    SettingsManager.Settings.TooltipScaling.OnNext((int)Math.Max(50f, t + (arg.WheelDelta * .05f)));
                }

                return this;
            }
        }
    }
}
