/*
 * Extension methods that rewire links, pads and nodes in an immutable patch model. Every edit,
 * such as WithDataHubs, RemoveDescendent or GetOrAddLink, yields a newer tree. Elements held from
 * before an edit are therefore re-resolved with GetFrom or GetNewElement against the latest
 * ParentDefinition or Solution before they are used again. A recurring splice pattern rewrites a
 * link's hub list so that the old sink or source is replaced by a new element. A second link can
 * then run from that element to the old sink, turning one link into two. The out-parameter
 * variants report null links when no usable pin exists.
 */
using System;
using System.Linq;
using VL.Lang.Symbols;
using System.Reactive.Subjects;
using Stride.Core.Mathematics;
using VL.Lib.Basics.Resources;
using ImmutableObjectGraph;

namespace VL.Model
{
    public static class Commands
    {
        /// <summary>
        /// The link is removed and re-added with hubToRemove swapped for newHub, and then
        /// hubToRemove itself is deleted from the definition. Hubs go through GetNewElement on the
        /// link-less patch so they belong to that newer tree. CleanInvalidElements prunes whatever
        /// the removals left invalid, and the returned link is looked up again in the cleaned tree.
        /// </summary>
        public static Link RemoveAndReplaceHubOfLink(this Link tempLink, DataHubId hubToRemove, DataHub newHub)
        {
            var newPatch = tempLink.ParentPatch
                 .RemoveDescendent(tempLink.Identity);

            var newHubs = tempLink.DataHubs.Select(dh => newPatch.GetNewElement(dh.Identity == hubToRemove ? newHub : dh));

            var changedLink = newPatch.GetOrAddLink(newHubs, tempLink.IsReference, tempLink.IsFeedback);

            var n = changedLink.ParentDefinition
                .RemoveDescendent(hubToRemove);
            n = n.CleanInvalidElements();

            return changedLink.GetFrom(n);
        }

        /// <summary>
        /// Follows the same steps as RemoveAndReplaceHubOfLink, except that the replaced hub stays
        /// in the model and only the link's hub list changes. The link is recreated through
        /// GetOrAddLink with its original IsReference and IsFeedback flags.
        /// </summary>
        public static Link ReplaceHubOfLink(this Link tempLink, DataHubId hubToReplace, DataHub newHub)
        {
            var newPatch = tempLink.ParentPatch
                 .RemoveDescendent(tempLink.Identity);

            var newHubs = tempLink.DataHubs.Select(dh => newPatch.GetNewElement(dh.Identity == hubToReplace ? newHub : dh));

            var changedLink = newPatch.GetOrAddLink(newHubs, tempLink.IsReference, tempLink.IsFeedback);

            var n = changedLink.ParentDefinition;
                
            n = n.CleanInvalidElements();

            return changedLink.GetFrom(n);
        }

        /// <summary>
        /// Adds a delegate of delType at the hub's position and canvas, then moves each outgoing
        /// link from the hub onto the delegate's first output, and finally removes the hub. The
        /// solution s is threaded through every iteration, so each link edit builds on the previous
        /// one. Each lt is fetched again from s because earlier iterations have replaced the tree.
        /// </summary>
        public static Solution ReplaceWithDelegate(this DataHub dataHub, IConcreteTypeSymbol delType)
        {
            var del = dataHub.ParentPatch.AddDelegate(dataHub.Position, delType, dataHub.ParentCanvas);
            
            var s = del.Solution;
            dataHub = dataHub.GetFrom(s);

            foreach (var lt in dataHub.OutgoingLinks)
            {
                var lnk = lt.GetFrom(s);

                s = lnk.WithDataHubs(lnk.DataHubs.Select(dh =>
                {
                    return dh.Identity == dataHub.Identity ? del.Outputs.First() : dh;
                }
                )).Solution;
            }
            s = s.RemoveDescendent(dataHub.Identity);
            return s;
        }

        /// <summary>
        /// Splices pad into the link so that data runs source → pad → old sink. The old sink is
        /// swapped for pad, and a second link from pad to the old sink is added and returned.
        /// </summary>
        public static Link InsertPadIntoLink(this Link link, Pad pad)
        {
            var linkPatch = link.ParentPatch;
            var oldSink = link.Sink;

            link = link.WithDataHubs(link.DataHubs.Select(dh => dh != oldSink ? dh : pad));

            var newLinkDef = link.ParentDefinition;
            var newLinkParent = linkPatch.GetFrom(newLinkDef);
            // The patch, pad and old sink all come from the tree before WithDataHubs, so they are
            // fetched from the new definition before the second link is built.
            pad = pad.GetFrom(newLinkDef);
            oldSink = oldSink.GetFrom(newLinkDef);

            var lnk = newLinkParent.GetOrAddLink(new DataHub[]
            {
                pad,
                oldSink
            });

            return lnk;
        }

        /// <summary>
        /// Replaces the link's source (when sinkToSource is true) or its sink with hub by calling
        /// ReplaceHubOfLink. With deleteReplacedHub set, the old hub is removed from its parent in
        /// the link's current definition, and the link is fetched again from the resulting
        /// definition.
        /// </summary>
        public static Link AddHubToLink(this Link link, DataHub hub, bool sinkToSource, bool deleteReplacedHub)
        {
            var oldHub = sinkToSource? link.Source : link.Sink;
            link = link.ReplaceHubOfLink(oldHub.Identity, hub);

            if (deleteReplacedHub)
            {
                link = oldHub.Parent.GetFrom(link.ParentDefinition).RemoveChild(oldHub).ParentDefinition.GetNewElement(link);
            }

            return link;
        }

        /// <summary>
        /// Inserts a node between a link's source and sink if pin types match.
        /// </summary>
        /// <param name="link">Link</param>
        /// <param name="node">Node to insert</param>
        /// <param name="inLink">The link from the source of the link to the inserted node</param>
        /// <param name="outLink">The out going link</param>

        public static void InsertNodeIntoLink(this Link link, Node node, out Link inLink, out Link outLink)
        {
            var linkPatch = link.ParentPatch;
            var linkSourceType = ((IDataHubSymbol)link.Source.GetSymbol()).SourceType;
            var linkSinkType = ((IDataHubSymbol)link.Sink.GetSymbol()).SinkType;

            // Takes the first input whose type accepts the link's source type, skipping the
            // Create-fragment pins of process nodes. If none matches, the first input is used
            // regardless of type. The output is picked the same way against the sink type.
            var inPin = node.Inputs.FirstOrDefault(p => p.GetSymbol() is IPinSymbol ps 
                                                     && !(ps.FragmentId == "Create" 
                                                          && ps.Parent is INodeSymbol psn 
                                                          && psn.IsProcess())
                                                     && linkSourceType.CanConnectToSink(ps.Type, true));
            if (inPin == null)
                inPin = node.Inputs.FirstOrDefault();

            var outPin = node.Outputs.FirstOrDefault(p => p.GetSymbol() is IPinSymbol ps && ps.Type.CanConnectToSink(linkSinkType, true));
            if (outPin == null)
                outPin = node.Outputs.FirstOrDefault();

            
            // There are four outcomes. With no pins, both links are null. With only an output, the
            // link's source is replaced by that output and returned as outLink. With only an
            // input, inLink has its sink replaced and outLink is null. With both, the full splice
            // gives source → inPin and outPin → old sink.
            if (inPin == null)
            {
                if (outPin == null)
                {
                    inLink = null;
                    outLink = null;
                    return;
                }
                else
                {
                    var oldSource = link.Source;

                    outLink = link.WithDataHubs(link.DataHubs.Select(dh => dh != oldSource ? dh : outPin));

                    inLink = null;
                    return;
                }
            }

            var oldSink = link.Sink;

            inLink = link.WithDataHubs(link.DataHubs.Select(dh => dh != oldSink ? dh : inPin));

            if (outPin == null)
            {
                outLink = null;
                return;
            }

            var nd = inLink.ParentDefinition;
            var p = linkPatch.GetFrom(nd);
            node = node.GetFrom(nd);
            outPin = outPin.GetFrom(nd);

            outLink = p.GetOrAddLink(new DataHub[]
            {
                outPin,
                oldSink
            });

            // inLink is fetched again because adding outLink produced a newer tree than the one
            // inLink came from.
            inLink = inLink.GetFrom(outLink.ParentDefinition);
        }

        /// <summary>
        /// Adds a node between a link's source and sink by matching a pin
        /// </summary>
        /// <param name="link">Link</param>
        /// <param name="node">Node to insert</param>
        /// <param name="newLink">new link</param>
        /// <param name="sinkToSource">The direction to search for a matching pin,if true then the pin will en added to the link's source</param>
        /// <param name="deleteReplacedHub">Delete the pin replaced by the new pin </param>
        public static void AddNodeToLink(this Link link, Node node, out Link newLink, bool sinkToSource, bool deleteReplacedHub)
        {
            var linkPatch = link.ParentPatch;
            // With sinkToSource, a ConnectableNodeQuery on the sink's type picks an output pin
            // definition, and the matching output replaces the link's source. Otherwise the source
            // type drives the query, and a matching input replaces the sink. No second link is
            // added.
            if (sinkToSource)
            {
                var sinkType = (link.Sink.GetSymbol() as IDataHubSymbol)?.SinkType;
                var cnq = new ConnectableNodeQuery(node.GetDocSymbols(), sinkType, false);
                var nodeDef = (node.GetSymbol() as INodeSymbol)?.NodeDefinition;
                // A node without a resolvable node symbol falls back to
                // Dummy.OperationDefinitionSymbol, so the query still has a definition to inspect.
                if (nodeDef == null)
                    nodeDef = Dummy.OperationDefinitionSymbol;

                var (nd, pinDef, isSDef, prio) = cnq.GetResult(nodeDef);

                // Only the pin definition from the query result is used, matched by name against
                // the node's pins; the other tuple parts are ignored.
                var pinToConnect = node.Outputs.FirstOrDefault(p => (p.GetSymbol() as IPinSymbol)?.Definition?.Name == pinDef?.Name);//find the first pin with the given definition

                if (pinToConnect != null)
                {
                    // The patch, node and pin are re-resolved from the link's definition so they
                    // share one tree with the link before WithDataHubs.
                    var nd2 = link.ParentDefinition;
                    linkPatch = linkPatch.GetFrom(nd2);
                    node = node.GetFrom(nd2);
                    pinToConnect = pinToConnect.GetFrom(nd2);

                    var oldSink = link.Source;

                    newLink = link.WithDataHubs(link.DataHubs.Select(dh => dh != oldSink ? dh : pinToConnect));

                    if (deleteReplacedHub)
                    {
                        newLink = oldSink.Parent.GetFrom(newLink.ParentDefinition).RemoveChild(oldSink).ParentDefinition.GetNewElement(newLink);
                    }

                    return;
                }
            }
            else
            {
                var sourceType = (link.Source.GetSymbol() as IDataHubSymbol)?.SourceType;
                var cnq = new ConnectableNodeQuery(node.GetDocSymbols(), sourceType, true);
                var nodeDef = (node.GetSymbol() as INodeSymbol)?.NodeDefinition;
                if (nodeDef == null)
                    nodeDef = Dummy.OperationDefinitionSymbol;

                var (nd, pinDef, isSDef, prio) = cnq.GetResult(nodeDef);
                
                var pinToConnect = node.Inputs.FirstOrDefault(p => (p.GetSymbol() as IPinSymbol)?.Definition?.Name == pinDef?.Name);//find the first pin with the given definition

                if (pinToConnect != null)
                {
                    var nd2 = link.ParentDefinition;
                    linkPatch = linkPatch.GetFrom(nd2);
                    node = node.GetFrom(nd2);
                    pinToConnect = pinToConnect.GetFrom(nd2);

                    var oldSink = link.Sink;

                    newLink = link.WithDataHubs(link.DataHubs.Select(dh => dh != oldSink ? dh : pinToConnect));

                    if (deleteReplacedHub)
                    {
                        newLink = oldSink.Parent.GetFrom(newLink.ParentDefinition).RemoveChild(oldSink).ParentDefinition.GetNewElement(newLink);
                    }

                    return;
                }
            }

            // This is reached only when no pin matched, so newLink is null and the model is left
            // untouched.
            newLink = null;
        }
        /// <summary>
        /// Adds a pad to targetPatch, redirects tempLink's sink to that pad, then links the pad on
        /// to the old sink. The pad is returned as it appears in the final tree.
        /// </summary>
        public static Pad AddCrossLinkPad(this Link tempLink, Point2 position, Canvas canvas, Patch targetPatch)
        {
            var newTempPad = targetPatch.AddPad(position, canvas, null, null,false);

            var nd = newTempPad.ParentDefinition;
            tempLink = tempLink.GetFrom(nd);

            var oldSink = tempLink.Sink;

            tempLink = tempLink.WithDataHubs(tempLink.DataHubs.Select(dh => dh != oldSink ? dh : newTempPad));

            nd = tempLink.ParentDefinition;
            targetPatch = targetPatch.GetFrom(nd);
            newTempPad = newTempPad.GetFrom(nd);
            oldSink = oldSink.GetFrom(nd);

            var lnk = targetPatch.GetOrAddLink(new DataHub[]
            {
                newTempPad,
                oldSink
            });

            return newTempPad.GetFrom(lnk.ParentDefinition);
        }
    }
}
