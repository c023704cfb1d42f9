/*
 * Walks the patch model as a visitor. Each Traverse overload records an element in
 * TraversedElements and returns early on a repeat visit, which ends cycles, then hands the element
 * to the matching TraverseChildren overload. Those overloads follow links, pins, fragments, region
 * bodies and body contents according to the direction and scope flags, and each ends by calling
 * the overload for its base type. Collections are dispatched per element through dynamic by
 * runtime type. A false result stops the walk and bubbles up; here false only arises from an
 * overriding TraverseChildren.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Core;

namespace VL.Lang.Model
{
    public class VLTraverser
    {
        /// <summary>
        /// One visited set serves the whole walk; reusing a traverser keeps earlier visits, so
        /// those elements are skipped.
        /// </summary>
        public readonly HashSet<VLCodeElement> TraversedElements = new HashSet<VLCodeElement>();

        public bool TraverseDownstream { get; set; }

        public bool TraverseUpstream { get; set; }

        public bool TraversePins { get; set; }

        public bool TraverseIntoRegions { get; set; }

        public bool IgnoreLinksAcrossRegionBoundaries { get; set; }

        public bool TraverseProcessApplications { get; set; }

        public bool Traverse(VLLink link)
        {
            // Links are not recorded in the visited set, and with neither direction enabled they
            // are skipped entirely.
            if (!TraverseUpstream && !TraverseDownstream)
                return true;

            // The cast selects the VLCodeElement overload, which returns true here, so reaching a
            // link follows nothing further.
            return TraverseChildren((VLCodeElement)link);
        }
        
        public bool Traverse(VLPin pin)
        {
            if (!TraversedElements.Add(pin))
                return true;

            return TraverseChildren(pin);
        }

        public bool Traverse(VLOperationApplication opApp)
        {
            if (!TraversedElements.Add(opApp))
                return true;

            return TraverseChildren(opApp);
        }

        public bool Traverse(VLProcessApplication procApp)
        {
            // A skipped process application is not recorded, so a later call with the flag on can
            // still visit it.
            if (!TraverseProcessApplications)
                return true;
            
            if (!TraversedElements.Add(procApp))
                return true;

            return TraverseChildren(procApp);
        }

        public bool Traverse(VLConstant constant)
        {
            if (!TraversedElements.Add(constant))
                return true;

            return TraverseChildren(constant);
        }

        public bool Traverse(VLPad pad)
        {
            if (!TraversedElements.Add(pad))
                return true;

            return TraverseChildren(pad);
        }

        public bool Traverse(VLBody patch)
        {
            if (!TraversedElements.Add(patch))
                return true;

            return TraverseChildren(patch);
        }

        public bool Traverse(VLRegion region)
        {
            if (!TraversedElements.Add(region))
                return true;

            return TraverseChildren(region);
        }

        public bool Traverse(VLLayer layer)
        {
            if (!TraversedElements.Add(layer))
                return true;

            // Layers and type references go straight to base-type overloads, which add no children
            // here.
            return TraverseChildren((VLNamedCodeElement)layer);
        }

        public bool Traverse(VLFragment fragment)
        {
            if (!TraversedElements.Add(fragment))
                return true;

            return TraverseChildren(fragment);
        }
        
        public bool Traverse(VLTypeReference typeReference)
        {
            if (!TraversedElements.Add(typeReference))
                return true;

            return TraverseChildren((VLCodeElement)typeReference);
        }

        public bool Traverse(IEnumerable<object> elements)
        {
            foreach (var element in elements)
                if (!this.Traverse((dynamic)element))
                    return false;
            return true;
        }

        // Data hubs

        public virtual bool TraverseChildren(IVLDataHub dataHub)
        {
            // Downstream starts only from source hubs: linked sinks in the same body are visited
            // first, then sinks in other bodies are reached through the region boundaries between
            // them.
            if (TraverseDownstream)
            {
                if (dataHub.IsSource)
                {
                    var currentBody = dataHub.GetContainingBody();
                    var downstreamHubs = dataHub.Links.Select(l => l.Sink).Where(sinkHub => sinkHub.GetContainingBody() == currentBody).ToArray();
                    if (!Traverse(downstreamHubs))
                        return false;
                    if (!IgnoreLinksAcrossRegionBoundaries)
                    {
                        if (TraverseIntoRegions)
                        {
                            // With TraverseIntoRegions every border region between the hubs is
                            // visited, in reverse of GetBorderRegions' order; otherwise only
                            // GetBorderRegion's single region, with nulls dropped.
                            var acrossHubs = dataHub.Links.Select(l => l.Sink).Where(sinkHub => sinkHub.GetContainingBody() != currentBody).
                                SelectMany(sinkHub => dataHub.GetBorderRegions(sinkHub).Reverse());
                            Traverse(acrossHubs);
                        }
                        else
                        {
                            var acrossHubs = dataHub.Links.Select(l => l.Sink).Where(sinkHub => sinkHub.GetContainingBody() != currentBody).
                                Select(sinkHub => dataHub.GetBorderRegion(sinkHub)).Where(r => r != null);
                            Traverse(acrossHubs);
                        }
                    }
                }
            }

            // Upstream mirrors downstream from sink hubs, calling the border-region lookups on the
            // source side with the sink as argument, as the downstream branch does.
            if (TraverseUpstream)
            {
                if (dataHub.IsSink)
                {
                    var currentBody = dataHub.GetContainingBody();
                    var upstreamHubs = dataHub.Links.Select(l => l.Source).Where(sourceHub => sourceHub.GetContainingBody() == currentBody).ToArray();
                    Traverse(upstreamHubs);
                    if (!IgnoreLinksAcrossRegionBoundaries)
                    {
                        if (TraverseIntoRegions)
                        {
                            var acrossHubs = dataHub.Links.Select(l => l.Source).Where(sourceHub => sourceHub.GetContainingBody() != currentBody).
                                SelectMany(sourceHub => sourceHub.GetBorderRegions(dataHub).Reverse());
                            Traverse(acrossHubs);
                        }
                        else
                        {
                            var acrossHubs = dataHub.Links.Select(l => l.Source).Where(sourceHub => sourceHub.GetContainingBody() != currentBody).
                                Select(sourceHub => sourceHub.GetBorderRegion(dataHub)).Where(r => r != null);
                            Traverse(acrossHubs);
                        }
                    }
                }
            }

            // Pads continue through the VLPatchCast overload, other hubs through
            // VLNamedCodeElement.
            if (dataHub is VLPad)
                return TraverseChildren((VLPatchCast)dataHub);
            else
                return TraverseChildren((VLNamedCodeElement)dataHub);
        }

        // Nodes

        public virtual bool TraverseChildren(VLNodeInPatch node)
        {
            // Inputs are visited for upstream, outputs for downstream, and both for TraversePins;
            // the visited set keeps a pin reached twice from being expanded twice.
            if (TraverseUpstream)
            {
                if (!Traverse(node.Inputs))
                    return false;
            }

            if (TraverseDownstream)
            {
                if (!Traverse(node.Outputs))
                    return false;
            }

            if (TraversePins)
            {
                if (!Traverse(node.Inputs))
                    return false;

                if (!Traverse(node.Outputs))
                    return false;
            }

            return TraverseChildren((VLPatchCast)node);
        }

        public virtual bool TraverseChildren(VLFragment fragment)
        {
            // A fragment's pins are the process's inputs and outputs whose FragmentId equals the
            // fragment's name; these queries are re-evaluated on each use.
            var fragmentPins = fragment.Process.InAndOutputs.Where(p => p.FragmentId.Value == fragment.Name);
            var fragmentInputs = fragmentPins.Where(p => p.IsInput);
            var fragmentOutputs = fragmentPins.Where(p => p.IsOutput);

            if (TraverseUpstream)
            {
                if (!Traverse(fragmentInputs))
                    return false;
            }

            if (TraverseDownstream)
            {
                if (!Traverse(fragmentOutputs))
                    return false;
            }

            if (TraversePins)
            {
                if (!Traverse(fragmentInputs))
                    return false;

                if (!Traverse(fragmentOutputs))
                    return false;
            }

            // The owning process is passed to Traverse after the pins, whatever the direction
            // flags.
            if (!Traverse(fragment.Process))
                return false;

            return TraverseChildren((VLCodeElement)fragment);
        }

        public virtual bool TraverseChildren(VLNodeApplication node)
        {
            return TraverseChildren((VLNodeInPatch)node);
        }

        public virtual bool TraverseChildren(VLOperationApplication operation)
        {
            return TraverseChildren((VLNodeApplication)operation);
        }

        public virtual bool TraverseChildren(VLProcessApplication process)
        {
            // Fragments are visited before the node's own pins and patch cast.
            if (!Traverse(process.Fragments))
                return false;

            return TraverseChildren((VLNodeApplication)process);
        }

        public virtual bool TraverseChildren(VLPad pad)
        {
            // Each link of the pad goes through Traverse(VLLink) by dynamic dispatch before the
            // data-hub logic runs.
            if (!Traverse(pad.Links))
                return false;
            return TraverseChildren((IVLDataHub)pad);
        }

        public virtual bool TraverseChildren(VLRegion region)
        {
            // Upstream takes the region's inputs and, unless boundary links are ignored, the hubs
            // it references; the body is entered only with TraverseIntoRegions.
            if (TraverseUpstream)
            {
                if (!Traverse(region.Inputs))
                    return false;
                if (!IgnoreLinksAcrossRegionBoundaries)
                    if (!Traverse(region.ReferencedDataHubs))
                        return false;
            }

            if (TraverseIntoRegions)
                if (!Traverse(region.Body))
                    return false;

            if (TraverseDownstream)
                if (!Traverse(region.Outputs))
                    return false;

            // The node overload revisits inputs and outputs per the flags; already-visited pins
            // return at once.
            return TraverseChildren((VLNodeInPatch)region);
        }

        public virtual bool TraverseChildren(VLConstant valueNode)
        {
            return TraverseChildren((VLPad)valueNode);
        }

        public virtual bool TraverseChildren(VLBody body)
        {
            // Source elements seed downstream and sink elements seed upstream; constants, inlets,
            // outlets, child nodes and layers are visited in every case.
            if (TraverseDownstream)
                if (!Traverse(body.SourceElements()))
                    return false;

            if (TraverseUpstream)
                if (!Traverse(body.SinkElements()))
                    return false;

            if (!Traverse(body.Constants))
                return false;

            if (!Traverse(body.Inlets))
                return false;

            if (!Traverse(body.Outlets))
                return false;

            if (!Traverse(body.ChildNodes))
                return false;

            if (!Traverse(body.Layers))
                return false;

            return TraverseChildren((VLNamedCodeElement)body);
        }

        public virtual bool TraverseChildren(VLPin pin)
        {
            // A pin leads to its node and, for a process application, to the fragment named by the
            // pin's FragmentId; with no direction set only the hub logic runs.
            if (TraverseUpstream || TraverseDownstream)
            {
                //dependencies implicit by process fragments
                var process = pin.Node as VLProcessApplication;
                if (process != null)
                {
                    var fragmentId = pin.FragmentId.Value;
                    var otherFragment = process.Fragments.FirstOrDefault(f => f.Name == fragmentId);
                    if (otherFragment != null)
                        if (!Traverse(otherFragment))
                            return false;
                }

                if (!Traverse((dynamic)pin.Node))
                    return false;
            }
            return TraverseChildren((IVLDataHub)pin);
        }

        public virtual bool TraverseChildren(VLPatch patch)
        {
            if (!Traverse(patch.Body))
                return false;
            return TraverseChildren((VLNamedCodeElement)patch);
        }

        public virtual bool TraverseChildren(VLPatchCast patchCast)
        {
            return TraverseChildren((VLNamedCodeElement)patchCast);
        }

        public virtual bool TraverseChildren(VLNamedCodeElement namedCodeElement)
        {
            return TraverseChildren((VLCodeElement)namedCodeElement);
        }

        /// <summary>
        /// End of every chain; a subclass overrides this or another virtual overload to collect
        /// elements or stop the walk with false.
        /// </summary>
        public virtual bool TraverseChildren(VLCodeElement codeElement)
        {
            return true;
        }
    }
}
