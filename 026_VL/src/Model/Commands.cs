/*
 * Edits links, data hubs and pads in a patch graph, and defines the decision and choice types used
 * to offer options. Each edit call returns an element whose ParentDefinition or Solution carries
 * the updated state. Elements obtained before an edit are therefore re-resolved with GetFrom or
 * GetNewElement against that state before they are used again. The splicing helpers share
 * SplitLinkCPs, which picks the link segment nearest a position so a pad or node can be inserted
 * there.
 */
using Stride.Core.Mathematics;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using VL.Lang.Symbols;
using VL.Core;
using VL.Core.View;

namespace VL.Model
{
    public static class Commands
    {
        /// <summary>
        /// Removes the link and rebuilds it with hubToRemove swapped for newHub, keeping the
        /// reference and feedback flags, then deletes hubToRemove itself from the solution.
        /// </summary>
        public static Link RemoveAndReplaceHubOfLink(this Link tempLink, DataHubId hubToRemove, DataHub newHub)
        {
            // Removing the old link first means GetOrAddLink builds a fresh link on the patch
            // instead of keeping the old one beside it.
            var newPatch = tempLink.ParentPatch.RemoveDescendent(tempLink.Identity);
            var newHubs = tempLink.DataHubs.Select(dh =>
            {
                // GetNewElement maps each hub, newHub included, into newPatch's solution; the
                // Select is lazy and only runs when GetOrAddLink enumerates it.
                return newPatch.GetNewElement(dh.Identity == hubToRemove ? newHub : dh);
            });

            var newL = newPatch.GetOrAddLink(newHubs, isReference: tempLink.IsReference, isFeedback: tempLink.IsFeedback);
            var newSolution = newL.ParentDefinition;
            newSolution = newSolution.RemoveDescendent(hubToRemove);
            // Cleanup runs after the hub deletion, so elements left invalid by that removal are
            // dropped before the link is re-resolved.
            newSolution = newSolution.CleanInvalidElements();
            return newL.GetFrom(newSolution);
        }

        /// <summary>
        /// Same rebuild as RemoveAndReplaceHubOfLink, except the replaced hub stays in the solution
        /// and only the link changes.
        /// </summary>
        public static Link ReplaceHubOfLink(this Link tempLink, DataHubId hubToReplace, DataHub newHub)
        {
            var newPatch = tempLink.ParentPatch.RemoveDescendent(tempLink.Identity);
            var newHubs = tempLink.DataHubs.Select(dh =>
            {
                return newPatch.GetNewElement(dh.Identity == hubToReplace ? newHub : dh);
            });

            var newL = newPatch.GetOrAddLink(newHubs, isReference: tempLink.IsReference, isFeedback: tempLink.IsFeedback);
            var newSolution = newL.ParentDefinition;
            newSolution = newSolution.CleanInvalidElements();
            return newL.GetFrom(newSolution);
        }

        /// <summary>
        /// Adds a delegate node of delType at the hub's position, moves every outgoing link of the
        /// hub onto the node's first output, then deletes the hub and returns the final solution.
        /// </summary>
        public static Solution ReplaceWithDelegate(this DataHub dataHub, IConcreteTypeSymbol delType)
        {
            var delegateNode = dataHub.ParentPatch.AddDelegate(dataHub.Position, delType, dataHub.ParentCanvas);
            var solution = delegateNode.Solution;
            // The hub is re-resolved so its outgoing links are read from the solution that already
            // contains the delegate node.
            dataHub = dataHub.GetFrom(solution);

            foreach (var outgoing in dataHub.OutgoingLinks)
            {
                // Each rewrite yields a new solution, so every link is fetched again from the
                // latest one before its hubs are swapped; First throws if the delegate node has no
                // outputs.
                var link = outgoing.GetFrom(solution);
                solution = link.WithDataHubs(link.DataHubs.Select(x => x.Identity == dataHub.Identity ? delegateNode.Outputs.First() : x)).Solution;
            }

            solution = solution.RemoveDescendent(dataHub.Identity);

            return solution;
        }

        /// <summary>
        /// Splices a pad into a link: for hubs A,B,C,D with the pad nearest segment B–C, the link
        /// becomes A,B,pad and a new link pad,C,D is added on the same patch.
        /// </summary>
        public static Link InsertPadIntoLink(this Link link, Pad pad, Func<Element, Point2> retrievePos)
        {
            var curPatch = link.ParentPatch;

            link.SplitLinkCPs((PointF)retrievePos(pad), retrievePos, out var upper, out var lower);

            link = link.WithDataHubs(upper.Append(pad));

            var newSolution = link.ParentDefinition;

            // Patch and pad still refer to the state before the first rewrite, so they are
            // re-resolved before the second link is added.
            var newCanvas = curPatch.GetFrom(newSolution);
            var newPad = pad.GetFrom(newSolution);
            link = newCanvas.GetOrAddLink(new DataHub[] { newPad }.Concat(lower));
            return link;
        }

        /// <summary>
        /// Perpendicular distance from point to the infinite line through both ends, computed as
        /// the absolute cross term over the segment length. For example, point (0,1) against
        /// (0,0)–(2,0) gives |−2|/2 = 1. A point beyond a segment's ends still measures against the
        /// extended line, and equal ends give 0/0, which is NaN.
        /// </summary>
        static float DistanceToLine(PointF point, PointF lineStart, PointF lineEnd)
        {
            float x = point.X;
            float y = point.Y;
            float x1 = lineStart.X;
            float y1 = lineStart.Y;
            float x2 = lineEnd.X;
            float y2 = lineEnd.Y;

            float numerator = Math.Abs((y2 - y1) * x - (x2 - x1) * y + x2 * y1 - y2 * x1);
            float denominator = (float)Math.Sqrt(Math.Pow(y2 - y1, 2) + Math.Pow(x2 - x1, 2));

            return numerator / denominator;
        }

        /// <summary>
        /// Finds the consecutive hub pair whose line lies nearest pos and splits the hubs after
        /// that pair's first hub: with the best pair at index 1, upper holds hubs 0..1 and lower
        /// holds hubs 2 onward.
        /// </summary>
        public static void SplitLinkCPs(this Link link, PointF pos, Func<Element, Point2> retrievePos, out DataHub[] upper, out DataHub[] lower)
        {
            // Find the segment closest to our new pad
            var splitIndex = -1;
            var distance = float.PositiveInfinity;
            for (int i = 0; i < link.DataHubs.Length - 1; i++)
            {
                var pointA = retrievePos(link.DataHubs[i]);
                var pointB = retrievePos(link.DataHubs[i + 1]);

                var dist = DistanceToLine(pos, (PointF)pointA, (PointF)pointB);

                // Strict comparison keeps the earliest segment on ties, and a NaN distance from
                // coinciding hubs never wins.
                if (dist < distance)
                {
                    splitIndex = i;
                    distance = dist;
                }
            }

            // If no segment was chosen (fewer than two hubs, or only NaN distances), splitIndex
            // stays −1, so upper is empty and lower holds every hub.
            upper = link.DataHubs.Where((x, i) => i <= splitIndex).ToArray();
            lower = link.DataHubs.Where((x, i) => splitIndex < i).ToArray();
        }

        /// <summary>
        /// Swaps the link's source (when sinkToSource is set) or its sink for hub; with
        /// deleteReplacedHub the old hub is also removed from its parent element.
        /// </summary>
        public static Link AddHubToLink(this Link link, DataHub hub, bool sinkToSource, bool deleteReplacedHub)
        {
            var toReplace = sinkToSource ? link.Source : link.Sink;
            link = link.ReplaceHubOfLink(toReplace.Identity, hub);

            if (deleteReplacedHub)
            {
                // toReplace belongs to the earlier solution, so its parent is looked up again in
                // the link's current solution before removal.
                var oldSourceNode = toReplace.Parent.GetFrom(link.ParentDefinition);
                var newNode = oldSourceNode.RemoveChild(toReplace);
                link = newNode.ParentDefinition.GetNewElement(link); // Since we removed children of link we have to update it
            }

            return link;
        }

        /// <summary>
        /// Splices node into link. A query over the link's source and sink types yields pin
        /// definitions: the first is matched against node inputs, the second against outputs. The
        /// input ends the upper hubs, and the output starts a new link through the lower ones. Both
        /// out links are null when the node has neither inputs nor outputs. With no input, only
        /// outLink is set and the upper hubs are dropped.
        /// </summary>
        public static void InsertNodeIntoLink(this Link link, Node node, Func<Element, Point2> retrievePos, out Link inLink, out Link outLink)
        {
            var curPatch = link.ParentPatch;
            var sourceT = ((IDataHubSymbol)link.Source.GetSymbol()).SourceType;
            var sinkT = ((IDataHubSymbol)link.Sink.GetSymbol()).SinkType;

            var (_, pinDef, _, _) = ConnectableNodeQuery.Create(curPatch.GetDocSymbols(), sourceT, sinkT)
                                                        .GetResult((node.GetSymbol() as INodeSymbol).NodeDefinition, allowInvalidConnection: false);
            // A definition missing from the result becomes default; when no pin matches, the
            // lookups below fall back to the first input or output.
            var sinkPinDef = pinDef.Length > 0 ? pinDef[0] : default;
            var sourcePinDef = pinDef.Length > 1 ? pinDef[1] : default;

            // A Create pin on a process node is never picked as the matching input.
            var sinkPin = node.Inputs.FirstOrDefault(p => p.GetSymbol() is IPinSymbol ps
                                                            && !(ps.FragmentId == "Create"
                                                              && ps.Parent is INodeSymbol pns
                                                              && pns.IsProcess())
                                                            && ps.Definition.Equals(sinkPinDef));

            sinkPin ??= node.Inputs.FirstOrDefault();

            var sourcePin = node.Outputs.FirstOrDefault(p => p.GetSymbol() is IPinSymbol ps && ps.Definition.Equals(sourcePinDef));
            if (sourcePin is null)
                sourcePin = node.Outputs.FirstOrDefault();

            link.SplitLinkCPs((PointF)retrievePos(node), retrievePos, out var upper, out var lower);

            if (sinkPin is null)
            {
                if (sourcePin is null)
                {
                    inLink = null;
                    outLink = null;
                    return;
                }

                outLink = link.WithDataHubs(new[] { sourcePin }.Concat(lower));
                inLink = null;
                return;
            }

            inLink = link.WithDataHubs(upper.Append(sinkPin));
            if (sourcePin != null)
            {
                // Rewriting inLink produced a new solution, so patch, node, output pin and lower
                // hubs are re-resolved before the second link is added there.
                var currentDef = inLink.ParentDefinition;
                curPatch = curPatch.GetFrom(currentDef);
                node = node.GetFrom(currentDef);
                sourcePin = sourcePin.GetFrom(currentDef);
                lower = lower.Select(dh => dh.GetFrom(currentDef)).ToArray();

                outLink = curPatch.GetOrAddLink(new[] { sourcePin }.Concat(lower));
                // inLink is fetched again so both returned links belong to the same final
                // solution.
                inLink = inLink.GetFrom(outLink.ParentDefinition);
                return;
            }
            outLink = null;
        }       

        /// <summary>
        /// Connects node to one end of the link. With sinkToSource, an output whose definition name
        /// matches the query for the sink type replaces the link's source; otherwise a matching
        /// input replaces its sink. The replaced hub is deleted either way, and newLink is null
        /// when no pin matches.
        /// </summary>
        public static void AddNodeToLink(this Link link, Node node, out Link newLink, bool sinkToSource)
        {
            var curPatch = link.ParentPatch;
            Pin outputPin = null;
            if (sinkToSource)
            {
                var sinkType = (link.Sink.GetSymbol() as IDataHubSymbol)?.SinkType;
                (var _, var pinDef, _, _) = new ConnectableNodeQuery(node.GetDocSymbols(), sinkType, false)
                                                            .GetResult((node.GetSymbol() as INodeSymbol)?.NodeDefinition ?? Dummy.OperationDefinitionSymbol, allowInvalidConnection: false);

                // pinDef[0] is read only when present; pins are matched by definition name
                // only.
                outputPin = node.Outputs.FirstOrDefault(p => pinDef.Length > 0 && (p.GetSymbol() as IPinSymbol)?.Definition?.Name == pinDef[0].Name);
                if (outputPin != null)
                {
                    var currentSolution = link.ParentDefinition;
                    curPatch = curPatch.GetFrom(currentSolution);
                    node = node.GetFrom(currentSolution);
                    outputPin = outputPin.GetFrom(currentSolution);
                    // Passing the source identity makes RemoveAndReplaceHubOfLink also delete the
                    // old source hub.
                    newLink = link.RemoveAndReplaceHubOfLink(link.Source.Identity, outputPin);
                    return;
                }
            }
            else
            {
                var sourceType = (link.Source.GetSymbol() as IDataHubSymbol)?.SourceType;
                (var _, var pinDef, _, _) = new ConnectableNodeQuery(node.GetDocSymbols(), sourceType, true)
                                                            .GetResult((node.GetSymbol() as INodeSymbol)?.NodeDefinition ?? Dummy.OperationDefinitionSymbol, allowInvalidConnection: false);

                var pinToConnect = node.Inputs.FirstOrDefault(p => pinDef.Length > 0 && (p.GetSymbol() as IPinSymbol)?.Definition?.Name == pinDef[0].Name);
                if (pinToConnect != null)
                {
                    var currentSolution = link.ParentDefinition;
                    curPatch = curPatch.GetFrom(currentSolution);
                    node = node.GetFrom(currentSolution);
                    pinToConnect = pinToConnect.GetFrom(currentSolution);
                    var replacedSink = link.Sink;
                    newLink = link.WithDataHubs(link.DataHubs.Select(dh => (dh == replacedSink) ? pinToConnect : dh));
                    var replacedSinkParent = replacedSink.Parent.GetFrom(newLink.ParentDefinition);
                    // Deleting the old sink from its parent yields another solution, and the new
                    // link is re-resolved from it.
                    newLink = replacedSinkParent.RemoveChild(replacedSink).ParentDefinition.GetNewElement(newLink);
                    return;
                }
            }
            newLink = null;
        }

        /// <summary>
        /// Routes tempLink through a new pad in targetPatch: the link's sink is replaced by the
        /// pad, and a second link from the pad to the original sink is added in targetPatch. The
        /// pad is returned from the final solution.
        /// </summary>
        public static Pad AddCrossLinkPad(this Link tempLink, Point2 position, Canvas canvas, Patch targetPatch)
        {
            var newPad = targetPatch.AddPad(position, canvas);
            var solution = newPad.ParentDefinition;
            tempLink = tempLink.GetFrom(solution);
            var sinkHub = tempLink.Sink;
            tempLink = tempLink.WithDataHubs(tempLink.DataHubs.Select(dh => dh != sinkHub ? dh : newPad));
            solution = tempLink.ParentDefinition;
            targetPatch = targetPatch.GetFrom(solution);
            newPad = newPad.GetFrom(solution);
            // The original sink is no longer part of tempLink but still exists, so it is
            // re-resolved to serve as the end of the new link.
            sinkHub = sinkHub.GetFrom(solution);

            var link = targetPatch.GetOrAddLink(new[] { newPad, sinkHub });
            return newPad.GetFrom(link.ParentDefinition);
        }
    }

    /// <summary>
    /// Holds a set of choices to pick from; Choices stays null after the parameterless constructor
    /// until it is assigned.
    /// </summary>
    public class Decision
    {
        public IEnumerable<IChoice> Choices;
        public Decision() { }
        public Decision(IEnumerable<IChoice> newChoices)
        {
            Choices = newChoices;
        }
    }

    public class Decision<TChoice> : Decision where TChoice : class, IChoice
    {
        /// <summary>
        /// Hides the base field with a cast view: an item that is not a TChoice throws on
        /// enumeration, and a null base list throws when read.
        /// </summary>
        public new IEnumerable<TChoice> Choices => base.Choices.Cast<TChoice>();

        public Decision() { }

        public Decision(IEnumerable<TChoice> newChoices)
        {
            base.Choices = newChoices;
        }
    }

    /// <summary>
    /// Choice whose children are produced on demand: Unfold passes the choice itself to the
    /// activator and returns what it yields, computed anew on each call.
    /// </summary>
    public class ActivateableChoice : Choice, IActivateableChoice
    {
        private Func<ActivateableChoice, IEnumerable<IChoice>> Activator;

        public ActivateableChoice(ElementKind kind, string label, string sortKey, Func<ActivateableChoice, IEnumerable<IChoice>> activator) : base(kind, label, sortKey)
        {
            Activator = activator;
        }

        public IEnumerable<IChoice> ToBeRemoved { get; set; }

        public IEnumerable<IChoice> Unfold()
        {
            return Activator(this);
        }
    }

    /// <summary>
    /// Offers a package as a choice labelled with its id; it is never fixed or favoured and carries
    /// no weight.
    /// </summary>
    public class NugetChoice : IChoice
    {
        public NugetChoice(VL.Lang.Packages.PackageInfo package)
        {
            this.Package = package;
            Label = Package.Id;
            if (!string.IsNullOrWhiteSpace(Package.Description.Tags))
            {
                // Tags come from the description's comma list, trimmed and with empty entries
                // dropped: "a, b,,c" gives a, b and c.
                Tags = Package.Description.Tags
                        .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(t => t.Trim())
                        .ToImmutableArray();
            }
            else
            {
                Tags = ImmutableArray<string>.Empty;
            }
        }

        public VL.Lang.Packages.PackageInfo Package { get; }

        public bool Fixed => false;

        public bool Favor => false;

        public ElementKind Kind => ElementKind.Package;

        public TextSpanList Label { get; }

        public ImmutableArray<string> Tags { get; }

        public string SortKey => Label;

        public int? Weight => null;

        /// <summary>
        /// Clone builds from the same package, so label and tags are derived again.
        /// </summary>
        public object Clone() => new NugetChoice(Package);
    }

    /// <summary>
    /// Choice that records one property value for a value box when activated, alongside its default
    /// value and config flag.
    /// </summary>
    public class SubTypeChoice : Choice
    {
        public CompileTimeValue DefaultValue;
        public VL.HDE.VolatileIOBoxConfigFlag IOBoxConfigFlag;
        public ImmutableDictionary<string, object> ValueBoxSettings = ImmutableDictionary<string, object>.Empty;

        private string propertyName;
        private object value;

        public SubTypeChoice(string propertyName, object value, string label,
            CompileTimeValue defaultValue, VL.HDE.VolatileIOBoxConfigFlag iOBoxConfigFlag)
            : base(ElementKind.Unused, label)
        {
            this.propertyName = propertyName;
            this.value = value;
            DefaultValue = defaultValue;
            IOBoxConfigFlag = iOBoxConfigFlag;
        }

        public void Activate()
        {
            // ImmutableDictionary.Add leaves the settings unchanged when the same pair is already
            // present, so activating twice has no further effect; an existing key with a different
            // value would throw.
            ValueBoxSettings = ValueBoxSettings.Add(propertyName, value);
        }
    }
}
