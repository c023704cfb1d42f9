/*
 * Extension helpers for canvas views: syncing a solution with its canvas, placing link anchors and
 * deciding whether two data hubs may be linked. Further helpers feed tooltips with live values or
 * timings from the runtime host. The tooltip helpers return subscriptions the caller must dispose
 * to stop the updates, and each one moves results onto the canvas UI context before touching the
 * tooltip. The remaining helpers walk pick paths to find the enclosing compound view, the pickable
 * views, the value editor and the inspektor under the mouse.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using VL.Lang.Symbols;
using VL.Core.View;
using VL.Core;
using VL.Core.Properties;
using VL.Model;
using VL.Lang.Menu;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using VL.Core.Viewer;
using System.Reactive;
using System.Reactive.Disposables;
using VL.Lang.Symbols.SymbolRendering;
using System.Reactive.Concurrency;
using SharpDX;
using VL.Skia;
using VL.Lang;
using System.Collections.Immutable;
using System.Text;
using VL.HDE.PatchEditor;
using VL.HDE.PatchEditor.Editors;
using Ookii.Dialogs;
using System.IO;
using System.Xml.Serialization;

namespace VL.Lang.View
{
    public static class ViewHelpers
    {
        public static Solution SyncViewAndModel(this Solution solution, CanvasView canvasView)
        {
            // We go with all elements for now - which is the default
            return canvasView.SyncViewAndModel(solution);
        }

        /// <summary>
        /// Anchors sit at the element's global middle, except on data hub views: a source anchor
        /// shifts by plus half the view height in y and a sink anchor by minus half, so a height of
        /// 20 shifts by 10.
        /// </summary>
        public static PointF GetLinkAnchorPosition(this ElementView view, bool asSource)
        {
            var anchor = view.Body.GlobalMiddle;

            if (view is DataHubView)
            {
                if (asSource)
                {
                    anchor = view.Body.GlobalMiddle.Plus(new PointF(0, view.Size.Height / 2));
                }
                else
                {
                    anchor = view.Body.GlobalMiddle.Minus(new PointF(0, view.Size.Height / 2));
                }
            }

            return anchor;
        }

        public static PointF GetLinkAnchorPosition(this IConnectable view, bool asSource)
        {
            return (view as ElementView).GetLinkAnchorPosition(asSource);
        }

        public static bool CanConnectTo(this IConnectable from, IConnectable to, bool force, bool sinkToSource)
        {
            var fromHub = from.DataHub;
            var toHub = to.DataHub;
            if (fromHub == null || toHub == null) return false;
            return fromHub.CanConnectTo(toHub, force, sinkToSource);
        }

        /// <summary>
        /// Rejections come first: patch pins, parse error nodes, missing parent definitions and
        /// crossings of an operation definition boundary. Only two pairs get past them: hubs in the
        /// same operation definition, or hubs that are both outside any operation definition.
        /// </summary>
        public static bool CanConnectTo(this DataHub fromHub, DataHub toHub, bool force, bool sinkToSource)
        {
            if (fromHub.IsPinOfPatch() || toHub.IsPinOfPatch()) return false;

            // Error nodes don't connect
            if (fromHub.Kind.HasFlag(ElementKind.ParseErrorNode) ||
                toHub.Kind.HasFlag(ElementKind.ParseErrorNode)) return false;

            var nodeA = fromHub.ParentDefinition;
            var nodeB = toHub.ParentDefinition;

            if (nodeA == null || nodeB == null)
            {
                return false;
            }

            // Are we in the definition of an operation?
            if (nodeA.IsOperationDefinition && nodeB.IsOperationDefinition && nodeA != nodeB)
            {
                return false;
            }
            // There is just one kind capable of connecting to outer stuff.
            if (nodeA.IsOperationDefinition && !nodeB.IsOperationDefinition)
            {
                return false;
            }
            // Q: Why can't you connect out of an operation definition?
            // A: Operations do not really have a meaningful value in PS. Instead,
            //    PS has meaningful operation instances.
            if (!nodeA.IsOperationDefinition && nodeB.IsOperationDefinition)
            {
                return false;
            }

            DataHub source, sink;
            // With sinkToSource true the drag starts at a sink, so from becomes the sink and to
            // the source; otherwise from is the source.
            if (sinkToSource)
            {
                sink = fromHub;
                source = toHub;
            }
            else
            {
                source = fromHub;
                sink = toHub;
            }

            if (!source.CanBeSource(sink)) return false;
            if (!sink.CanBeSink(source)) return false;
            // Force skips only the type check, so the source and sink capability checks above
            // still apply.
            if (force) return true;
            // Don't create links that would yield type errors
            var ss = source.DataHubSymbol();
            var sk = sink.DataHubSymbol();
            // Without symbols for both hubs the type check cannot run, so the link is refused.
            if (ss is null || sk is null) return false;
            var scope = source.GetScope();
            return PatchAndDataflowHelpers.CanConnectToSink(ss, sk, scope);
        }

        public static IDisposable SubscribeToDataStreamAndUpdateToolTip(this DataHub hub, CanvasView canvasView, ElementPart elementPart, string initialValue = null)
        {
            // When custom viewers are enabled on the command line, the tooltip shows a rendered
            // Skia layer per frame instead of text.
            if (CommandLineArguments.Instance.CustomViewers)
                return SubscribeToDataStreamAndUpdateToolTipUsingSkia(hub, canvasView, elementPart, initialValue);

            var toolTip = hub.GetTooltip(elementPart);

            // One value per frame is rendered to text off the UI thread and then marshalled to the
            // UI context. StartWith emits the initial value or the placeholder on subscribe, so
            // the tooltip has text before any frame arrives.
            return hub.Session.RuntimeHost.GetOneValuePerFrame(hub, elementPart)
                .Select(v => Values.Render(v))
                .ObserveOn(canvasView.UIContext)
                .StartWith(initialValue ?? "No value observed")
                .Do(stringValue =>
                {
                    // Update tooltip
                    var tooltipText = toolTip + Environment.NewLine + stringValue;
                    canvasView.Tooltip.Text = tooltipText;
                })
                .Subscribe();
        }

        private static IDisposable SubscribeToDataStreamAndUpdateToolTipUsingSkia(this DataHub hub, CanvasView canvasView, ElementPart elementPart, string initialValue = null)
        {
            var runtimeHost = hub.Session.RuntimeHost;
            var symbol = hub.GetSymbol() as IDataHubSymbol;
            // An empty disposable means no tooltip content at all, which happens when the hub has
            // no data hub symbol or its sink or source type has no CLR type in the latest
            // compilation.
            if (symbol is null)
                return Disposable.Empty;

            var platform = hub.Session.TargetPlatform;
            var compilation = platform.LatestCompilation;
            var factory = platform.Factory;
            var compileTimeType = compilation.GetClrType(elementPart == ElementPart.Sink ? symbol.SinkType : symbol.SourceType);

            if (compileTimeType == null)
                return Disposable.Empty;

            // Shared by all frames: created from the first frame that yields a viewer and reused
            // afterwards. Finally disposes it when the stream ends, fails or is unsubscribed.
            IValueViewer viewerInstance = null;

            return runtimeHost.GetOneValuePerFrame(hub, elementPart)
                .Select(v =>
                {
                    // The value's runtime type takes precedence over the compile-time type, which
                    // is used only for null values.
                    var type = v?.GetType() ?? compileTimeType;
                    var info = factory.GetTypeInfo(type);
                    var viewerHub = new OnTheFlyHub(hub.Name, info, v);
                    var clientSize = canvasView.Tooltip.ClientSize;
                    // The tooltip client size goes through DIP and a 0.01 scale; e.g. a width
                    // whose DIP value is 300 becomes 3.
                    var size = new Size2F(Settings.DIP(clientSize.Width) * 0.01f, Settings.DIP(clientSize.Height) * 0.01f);

                    var rectangle = new SharpDX.RectangleF(0, 0, size.Width, size.Height);
                    if (viewerInstance == null)
                    {
                        viewerInstance = factory.CreateService<IValueViewer>(viewerHub);
                    }
                    // If the factory provides no viewer, the layer becomes null, and the next
                    // frame tries to create the viewer again.
                    return viewerInstance?.Update(viewerHub, rectangle);
                })
                .ObserveOn(canvasView.UIContext)
                .Do(
                    layer => canvasView.Tooltip.Layer = layer,
                    e =>
                    {
                        // Errors are reported and written into the tooltip as text; the empty
                        // error handler on Subscribe keeps them from being rethrown.
                        RuntimeGraph.ReportException(e);
                        canvasView.Tooltip.Text = e.ToString();
                    })
                .Finally(() =>
                {
                    (viewerInstance as IDisposable)?.Dispose();
                })
                .Subscribe(_ => { }, _ => { });
        }

        /// <summary>
        /// Lightweight hub that carries one frame's value together with the hub name and the
        /// resolved type info, which is what the viewer is created from and updated with.
        /// </summary>
        sealed class OnTheFlyHub : IVLHub
        {
            public OnTheFlyHub(string name, IVLTypeInfo type, object value)
            {
                Name = name;
                Type = type;
                Value = value;
            }

            public string Name { get; }
            public IVLTypeInfo Type { get; }
            public object Value { get; }
        }

        public static IDisposable SubscribeToTimingValuesAndUpdateToolTip(this Node node, CanvasView canvasView, ElementPart elementPart)
        {
            var session = node.Session;
            var runtimeHost = session.RuntimeHost;

            var toolTip = node.GetTooltip(elementPart);

            // Do an initial update
            var tooltipText = toolTip + Environment.NewLine + " No timings available yet";
            // Set at once so the tooltip has text even if no timing arrives for a while.
            canvasView.Tooltip.Text = tooltipText;

            Element element = node;
            string[] fragments;

            // Type definitions list their patches whose topology is not None and are timed through
            // their single patch. A Patch node lists only its own name, and process apps list the
            // fragments of their node symbol.
            if (node.IsAnyTypeDefinition)
            {
                fragments = node.Patches.Where(p => p.PatchTopo != PatchTopology.None).Select(p => p.Name.ToString()).ToArray();
                element = node.SinglePatch;
            }
            else if (node.Kind == ElementKind.Patch)
            {
                fragments = new[] { (string)node.Name };
                element = node.SinglePatch;
            }
            else if (node.IsAnyProcessApp)
            {
                fragments = (node.GetSymbol() as INodeSymbol)?.GetFragments().Select(n => n.Name.ToString()).ToArray() ?? Array.Empty<string>();
            }
            else
            {
                fragments = Array.Empty<string>();
            }

            // For a Patch element each fragment yields all timings per frame, otherwise one per
            // frame. With no fragments, one stream with a null fragment is used.
            var timings = fragments.Length != 0
                ? fragments
                    .Select(e => element is Patch ?
                        runtimeHost.GetAllTimingsPerFrame(element, e) :
                        runtimeHost.GetOneTimingPerFrame(element, e))
                    .Merge()
                : runtimeHost.GetOneTimingPerFrame(element, null);

            return timings
                .Scan(ImmutableDictionary.Create<string, TimingData>(), (timingTable, data) => timingTable.SetItem(data.Fragment ?? string.Empty, data))
                .Select(timingTable =>
                {
                    var sb = new StringBuilder(toolTip);
                    sb.AppendLine();

                    if (fragments.Length == 0)
                    {
                        var data = timingTable.Values.FirstOrDefault();
                        sb.Append(" " + data.Interval.ToMicroSecondsString());
                        // Call count and average are appended only when Count exceeds 1, e.g. " (3
                        // calls, ...)".
                        if (data.Count > 1)
                        {
                            sb.Append($" ({data.Count} calls, {data.AverageInterval.ToMicroSecondsString()})");
                        }
                    }
                    else
                    {
                        foreach (string f in fragments)
                        {
                            // Fragments with no timing yet keep a placeholder line, so the text
                            // always lists every fragment in the same order.
                            if (timingTable.TryGetValue(f, out var data))
                            {
                                sb.AppendFormat("{0}: {1}", f, data.Interval.ToMicroSecondsString());
                                if (data.Count > 1)
                                {
                                    sb.Append($" ({data.Count} calls, {data.AverageInterval.ToMicroSecondsString()})");
                                }
                            }
                            else
                                sb.AppendFormat("{0}: No timings available yet", f);

                            sb.AppendLine();
                        }
                    }

                    return sb.ToString();
                })
                .ObserveOn(canvasView.UIContext)
                .Subscribe(s => canvasView.Tooltip.Text = s);
        }

        public static CompoundView GetContainingCompoundView(this View view)
        {
            // Recurses up the parent chain: the view itself if it is a compound view, else the
            // nearest compound ancestor, or null past the root.
            if (view is CompoundView cv)
                return cv;

            var parent = view.ParentView;
            if (parent != null)
                return GetContainingCompoundView(parent);

            return null;
        }

        public static IEnumerable<View> StandardGetPicks(this View view, PointF p, PickyReason reason = PickyReason.Any)
        {
            // Connectables and links are picked within a fixed area around the point, so thin
            // targets are easier to hit, while other views need an exact point hit. Results are
            // ordered connectables, then links, then everything else, with duplicates removed.
            var area = p.GetRectangleForCenterAndSize(CanvasView.CGeneralPickAreaForConnectablesAndLinks);
            var connectables = view.GetPickPath<IConnectable>(area, reason).Cast<View>();
            var links = view.GetPickPath<LinkView>(area, reason);
            var everything = view.GetPickPath<View>(p, reason);
            return connectables.Concat(links).Concat(everything).Distinct().Memoize();
        }

        /// <summary>
        /// Gets the editor handler of the deepest PickPath entry that implements <see cref="IMouseEventHandler"/>.
        /// </summary>
        public static IMouseEventHandler GetEditorHandler(this View parentView, VMouseEventArgs args)
        {
            // The last pick path entry is taken as the deepest editor; it and its parent are moved
            // to the front before the editor is asked for a handler.
            if (parentView.GetPickPath<IValueEditor>(args.Location, PickyReason.Any).LastOrDefault() is { } editor)
            {
                editor.Body.Parent?.MoveToFront();
                editor.Body.MoveToFront();
                var inputHandler = editor.GetInputHandler(args);
                if (inputHandler != null || args.Handled)
                    return inputHandler;
            }
            return null;
        }

        public static void HideCanvasInspektor(this View view, VMouseEventArgs args)
        {
            // The inspektor is hidden only when the mouse location is not over it.
            if (view.GetPickPath<InspektorView>(args.Location, PickyReason.Any).FirstOrDefault() is null)
                view.CanvasView.HideInspektor();
        }
    }
}
