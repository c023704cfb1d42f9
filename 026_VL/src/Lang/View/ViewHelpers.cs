/*
 * Static helpers for the patch canvas: they decide whether two data hubs may be linked, show live
 * tooltips for hubs, nodes, links or any object, and gather pick results from mouse events for
 * drag, resize and editor handling. The tooltip path runs from the view-specific `ShowTooltip`
 * overloads, which build a fallback observable sampled on the session ticks. These overloads then
 * hand off to the object overload, which prefers a widget viewer and falls back to text. Tooltip
 * state is shared through `currentTooltipSubscription`, so showing a new tooltip always disposes
 * the previous viewer-based one first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Core.Viewer;
using VL.Core.View;
using Stride.Core.Mathematics;
using System.Collections.Immutable;
using SkiaSharp;
using VL.UI;
using VL.UI.Forms;
using VL.Model;
using VL.Lib.Reactive;
using System.Reactive.Subjects;
using VL.UI.Core;
using System.Reactive.Concurrency;
using System.Reactive;
using System.Reactive.Linq;
using VL.HDE;
using VL.HDE.PatchEditor.Editors;
using System.Text;
using VL.HDE.PatchEditor;
using System.Collections;
using System.Reactive.Disposables;
using System.Drawing;
using VL.Skia;
using ElementPart = VL.Lang.Symbols.SymbolRendering.ElementPart;

namespace VL.Lang.View
{
    static class ViewHelpers
    {
        /// <summary>
        /// Receives the object whose tooltip is being shown; `ShowTooltip` sets it, and nothing
        /// here resets it when the tooltip is hidden.
        /// </summary>
        public static readonly IChannel<object> HoveredElement = new Channel<object>();

        /// <summary>
        /// Holds only the viewer-based tooltip subscription, so at most one is kept at a time;
        /// `HideTooltip` and the next `ShowTooltip` dispose it.
        /// </summary>
        static IDisposable currentTooltipSubscription;

        public static Solution SyncViewAndModel(this Solution solution, CanvasView canvasView)
        {
            return canvasView.SyncViewAndModel(solution);
        }

        /// <summary>
        /// Resolves both connectables to their data hubs and answers false when either side has
        /// none.
        /// </summary>
        public static bool CanConnectTo(this IConnectable from, IConnectable to, bool forceConnection, TempLinkDirection tempLinkDirection)
        {
            var fromHub = from.DataHub;
            var toHub = to.DataHub;

            if (fromHub is null || toHub is null)
                return false;

            return CanConnectTo(fromHub, toHub, forceConnection, tempLinkDirection);
        }

        /// <summary>
        /// Rejects patch pins, pads and hubs without a parent definition. It also rejects any pair
        /// where exactly one side sits in an operation definition, or where the two sit in
        /// different operation definitions, so links stay within one operation or outside all of
        /// them.
        /// </summary>
        public static bool CanConnectTo(this DataHub fromHub, DataHub toHub, bool force, TempLinkDirection tempLinkDirection)
        {
            if (fromHub.IsPinOfPatch() || toHub.IsPinOfPatch())
                return false;

            if (fromHub.Kind.HasFlag(ElementKind.Pad) || toHub.Kind.HasFlag(ElementKind.Pad))
                return false;

            var fromNode = fromHub.ParentDefinition;
            var toNode = toHub.ParentDefinition;
            if (fromNode is null || toNode is null)
                return false;

            if (fromNode.IsOperationDefinition && toNode.IsOperationDefinition && fromNode != toNode)
                return false;

            if (fromNode.IsOperationDefinition && !toNode.IsOperationDefinition)
                return false;

            if (!fromNode.IsOperationDefinition && toNode.IsOperationDefinition)
                return false;

            // `Up` treats `to` as the source; `Both` uses the non-short-circuit `|`, so both
            // directions are evaluated and either one suffices.
            return tempLinkDirection switch
            {
                TempLinkDirection.Up => CanBeDirectlyLinked(toHub, fromHub),
                TempLinkDirection.Down => CanBeDirectlyLinked(fromHub, toHub),
                TempLinkDirection.Both => CanBeDirectlyLinked(toHub, fromHub) | CanBeDirectlyLinked(fromHub, toHub),
                _ => throw new ArgumentOutOfRangeException(nameof(tempLinkDirection)),
            };

            // `force` skips only the symbol-level type check; the structural
            // `CanBeSource`/`CanBeSink` rules still apply.
            bool CanBeDirectlyLinked(DataHub source, DataHub sink)
            {
                if (!source.CanBeSource(sink) || !sink.CanBeSink(source))
                {
                    return false;
                }
                if (force)
                {
                    return true;
                }

                // Without symbols for both hubs no type check is possible, so the link is refused
                // unless forced.
                var sourceSymbol = source.DataHubSymbol();
                var sinkSymbol = sink.DataHubSymbol();
                if (sourceSymbol is null || sinkSymbol is null)
                    return false;
                return PatchAndDataflowHelpers.CanConnectToSink(sourceSymbol, sinkSymbol);
            }
        }

        /// <summary>
        /// These ticks drive the sampling of live values, so tooltip text refreshes at the
        /// session's tick rate rather than on every value change.
        /// </summary>
        static IObservable<TimeSpan> GetTicks(this View view)
        {
            return view.CanvasView.Session.Ticks;
        }

        /// <summary>
        /// The fallback renders the latest sampled value under the hub's tooltip text, separated by
        /// a newline.
        /// </summary>
        public static IDisposable ShowTooltip(this DataHubView dataHubView, ElementPart elementPart = ElementPart.Undecided)
        {
            var liveElement = dataHubView.CreateLiveElement(elementPart);
            var canvasView = dataHubView.CanvasView;
            var ticks = GetTicks(canvasView);

            var fallbackStrategy = liveElement.DataStream.Sample(ticks)
                .Select(v => v.Render())
                .StartWith("no value observed")
                .Do(v => canvasView.Tooltip.Text = dataHubView.DataHub.GetTooltip(elementPart) + "\n" + v);

            return ShowTooltip(liveElement, dataHubView.CanvasView.Scope, fallbackStrategy);
        }

        /// <summary>
        /// The sampled value is ignored here; each tick only serves to rewrite the node's tooltip
        /// text.
        /// </summary>
        public static IDisposable ShowTooltip(this NodeOrRegionView nodeView)
        {
            var liveElement = nodeView.LiveElement;
            var canvasView = nodeView.CanvasView;

            var ticks = GetTicks(canvasView);
            var fallbackStrategy = liveElement.DataStream
                .Sample(ticks)
                .Do(v => canvasView.Tooltip.Text = nodeView.Node.GetTooltip(ElementPart.Undecided));
            return ShowTooltip(liveElement, canvasView.Scope, fallbackStrategy);
        }

        /// <summary>
        /// As with nodes, each sampled value just triggers a rewrite of the link's tooltip text.
        /// </summary>
        public static IDisposable ShowTooltip(this LinkView linkView)
        {
            var liveElement = linkView.LiveElement;
            var canvasView = linkView.CanvasView;
            var ticks = GetTicks(canvasView);
            var fallbackStrategy = liveElement.DataStream.Sample(ticks)
                .Do(v => canvasView.Tooltip.Text = linkView.Link.GetTooltip(ElementPart.Undecided));
            return ShowTooltip(liveElement, canvasView.Scope, fallbackStrategy);
        }

        /// <summary>
        /// When classic tooltips are off and a viewer exists for `obj`, it is updated, laid out and
        /// pushed to the tooltip on every session tick. Otherwise the fallback observable is
        /// subscribed, or `fallbackString` is shown as static text.
        /// </summary>
        public static IDisposable ShowTooltip(this object obj, Scope scope, IObservable<object> fallbackStrategy = null, string fallbackString = "")
        {
            try
            {
                // Hiding first keeps a previous viewer subscription from rendering into the
                // tooltip alongside the new one.
                HideTooltip();
                HoveredElement.Value = obj;

                if (!SettingsManager.Settings.TooltipClassic.Value)
                {
                    // `render` is assigned inside `prepare`, so `prepare` must run before `render`
                    // on each tick.
                    Action render = null;
                    Action<IWidgetView> prepare = w =>
                    {
                        // Measures within a minimum of 0.5×0.2 and a maximum of 5.5 in both axes.
                        // The size is then multiplied by 100 and converted to pixels, so a desired
                        // 2×1 becomes 200×100 DIPs before conversion.
                        w.Measure(new Vector2(0.5f, 0.2f), new Vector2(5.5f), out Vector2 desiredSize);
                        var rect = new Stride.Core.Mathematics.RectangleF(0, 0, desiredSize.X, desiredSize.Y);
                        var s = DIPHelpers.DIPToPixel(desiredSize * 100);

                        ILayer layer = null;
                        w?.Layout(rect);
                        w?.Update(out layer);

                        render = () =>
                        {
                            // The scaling setting is a percentage, so a value of 150 enlarges the
                            // pixel size by 1.5; `s` is recreated on every `prepare` call, so the
                            // factor is applied only once.
                            s *= SettingsManager.Settings.TooltipScaling.Value / 100f;
                            Tooltip.Instance.SetLayerAndSize(layer, new System.Drawing.Size((int)s.X, (int)s.Y));
                        };
                    };

                    var viewerHost = ViewerHost.GetViewerHost(VLSession.Instance);
                    IElementViewer viewer = null;
                    // The scope is made current only while the viewer is created and updated, and
                    // each `using` restores the previous state afterwards.
                    using (viewerHost.MakeCurrent(scope))
                        viewer = viewerHost.Factory.CreateServiceSafe<IElementViewer>(obj);

                    if (viewer != null)
                    {
                        currentTooltipSubscription = VLSession.Instance.Ticks
                            .Select(_ =>
                            {
                                using (viewerHost.MakeCurrent(scope))
                                {
                                    viewer.Update(obj, ViewerContext.New(isTooltip: true), out IWidgetView widgetView);
                                    prepare(widgetView);
                                    render();
                                    return widgetView;
                                }
                            })
                            .Catch((Exception e) => fallbackStrategy ?? VLSession.Instance.Ticks.Select(_ =>
                            {
                                Tooltip.Instance.Text = fallbackString;
                                return null as object;
                            }))
                            .Finally(() =>
                            {
                                Tooltip.Instance.SetLayerAndSize(null, null);
                                viewer.Dispose();
                            })
                            .Subscribe();
                        // Storing the subscription lets the next `ShowTooltip` or `HideTooltip`
                        // dispose it.
                        return currentTooltipSubscription;
                    }
                }

                if (fallbackStrategy != null)
                    return fallbackStrategy.Subscribe();

                Tooltip.Instance.Text = fallbackString;
                return Disposable.Empty;
            }
            catch (Exception)
            {
                return Disposable.Empty;
            }
        }

        public static void HideTooltip()
        {
            currentTooltipSubscription?.Dispose();
            currentTooltipSubscription = null;
        }

        /// <summary>
        /// With no fragments, it appends only the first table entry's interval. Otherwise it writes
        /// one line per fragment, e.g. `Update: &lt;interval&gt; (3 calls, &lt;average&gt;)` when
        /// the count is 3. Fragments missing from the table get a placeholder line.
        /// </summary>
        static string ToTimingString(ImmutableDictionary<string, TimingData> timingTable, string toolTip, string[] fragments)
        {
            var sb = new StringBuilder(toolTip);
            sb.AppendLine();
            if (fragments.Length == 0)
            {
                var timing = timingTable.Values.FirstOrDefault();
                sb.Append(" " + timing.Interval.ToMicroSecondsString());
                if (timing.Count > 1)
                {
                    sb.Append($" ({timing.Count} calls, {timing.AverageInterval.ToMicroSecondsString()})");
                }
            }
            else
            {
                foreach (var fragment in fragments)
                {
                    if (timingTable.TryGetValue(fragment, out var timing))
                    {
                        sb.AppendFormat("{0}: {1}", fragment, timing.Interval.ToMicroSecondsString());
                        if (timing.Count > 1)
                        {
                            sb.Append($" ({timing.Count} calls, {timing.AverageInterval.ToMicroSecondsString()})");
                        }
                    }
                    else
                    {
                        sb.AppendFormat("{0}: No timings available yet", fragment);
                    }
                    sb.AppendLine();
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the view itself if it is compound, otherwise recurses up the parent chain,
        /// ending in null at the root.
        /// </summary>
        public static CompoundView GetContainingCompoundView(this View view)
        {
            if (view is CompoundView cv)
                return cv;

            var parent = view.ParentView;
            if (parent is not null)
                return GetContainingCompoundView(parent);

            return null;
        }

        /// <summary>
        /// The result lists connectable views first, then links, then the whole path. `Distinct`
        /// keeps first occurrences, so nodes and pins outrank links, and `Memoize` caches the
        /// sequence so it is computed only once.
        /// </summary>
        public static IEnumerable<View> StandardGetPicks(this View view, PointF p, PickyReason reason = PickyReason.Any)
        {
            var hitPath = view.GetPickPath<View>(p, reason);

            var hitNodes = hitPath.OfType<IConnectable>().Cast<View>();
            var hitLinks = hitPath.OfType<LinkView>();
            var normalHit = view.GetPickPath<View>(p, reason);

            return hitNodes.Concat(hitLinks).Concat(normalHit).Distinct().Memoize();
        }

        public static IEnumerable<View> StandardPicks(this VMouseEventArgs dragStart, PickyReason reason = PickyReason.Any)
        {
            // The drag start's `Tag` carries the views to pick in; any other tag yields no picks.
            if (dragStart.Tag is IReadOnlyList<View> views)
            {
                return views.SelectMany(view => view.StandardGetPicks(dragStart.Location, reason));
            }
            return Array.Empty<View>();
        }

        /// <summary>
        /// Picks for resizing exclude links, since only model views other than links can be
        /// resized.
        /// </summary>
        public static IEnumerable<ModelView> ResizePicks(this VMouseEventArgs arg)
        {
            if (arg.Tag is IReadOnlyList<View> views)
            {
                return views
                    .SelectMany((View v) => v.GetPickPath<ModelView>(arg.Location, PickyReason.Resize))
                    .Where((ModelView v) => v is not LinkView);
            }
            return Array.Empty<ModelView>();
        }

        /// <summary>
        /// Takes the first value editor under the mouse and walks up through nested editors. It
        /// brings each body, and each parent element view, to the front so the innermost editor is
        /// drawn above its siblings.
        /// </summary>
        public static IMouseEventHandler GetEditorHandler(this View parentView, VMouseEventArgs args)
        {
            var editorView = parentView.GetPickPath<IValueEditor>(args.Location).FirstOrDefault();
            if (editorView != null)
            {
                var actualEditorView = editorView;
                do
                {
                    (actualEditorView.ParentView as ElementView)?.MoveToFront();

                    actualEditorView.Body.MoveToFront();
                    actualEditorView = actualEditorView.ParentView as IValueEditor;
                }
                while (actualEditorView != null);

                var editorHandler = editorView.GetInputHandler(args);
                // Returns the editor's handler; null means no editor claimed the event.
                if (editorHandler != null || args.Handled)
                {
                    return editorHandler;
                }
            }
            return null;
        }

        /// <summary>
        /// A click outside any inspektor view closes the canvas inspektor.
        /// </summary>
        public static void HideCanvasInspektor(this View view, VMouseEventArgs args)
        {
            if (view.GetPickPath<InspektorView>(args.Location).FirstOrDefault() == null)
            {
                view.CanvasView.HideInspektor();
            }
        }

        /// <summary>
        /// For value types `item != null` is always true, so the item is always added.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void AddIfNotNull<T>(this IList<T> list, T item)
        {
            if (item != null)
            {
                list.Add(item);
            }
        }
    }
}
