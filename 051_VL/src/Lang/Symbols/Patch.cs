/*
 * The body of a node or region, owned by a named symbol. It holds lists of inlets, outlets,
 * constants, inner nodes and layers. Derived views filter pads by their PadType, turn processes
 * and higher-order regions into the operations they contain, and gather data sources, sinks and
 * every named symbol. The Deep variants run the same query on this patch and then recursively on
 * the patch of each Region among the nodes. Freeze freezes every symbol and layer reached through
 * these views. Layer lookups for Create, Update and Destroy are resolved by name on first use and
 * cached.
 */
namespace VL.Lang.Symbols
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    
    public class Patch : Symbol, IResolver
    {
        
        #region fields & properties
        /// <summary>
        /// The three layer fields are caches filled lazily by the named-layer properties.
        /// </summary>
        private Layer FCreateLayer;
        
        private Layer FUpdateLayer;
        
        private Layer FDestroyLayer;
        
        /// <summary>
        /// This can be set only from inside the assembly. Copy reassigns it too.
        /// </summary>
        public NamedSymbol Owner { get; internal set; }
        
        public List<Layer> Layers { get; private set; }
        
        public List<Constant> Constants { get; private set; }
        
        public List<Pad> Inlets { get; private set; }
        
        public List<Pad> Outlets { get; private set; }
        
        public List<NodeInNode> Nodes { get; private set; }
        
        /// <summary>
        /// Inlets of the default pad type are the plain data inputs. Field and accumulator inlets
        /// are exposed separately by the properties below.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Pad> RegularInlets
        {
            get
            {
                return System.Linq.Enumerable.Where(this.Inlets, delegate (Pad p)
                {
                    return (p.PadType == VL.Lang.Model.VLPadType.Default);
                });
            }
        }
        
        public System.Collections.Generic.IEnumerable<Pad> RegularOutlets
        {
            get
            {
                return System.Linq.Enumerable.Where(this.Outlets, delegate (Pad p)
                {
                    return (p.PadType == VL.Lang.Model.VLPadType.Default);
                });
            }
        }
        
        /// <summary>
        /// Field-type pads are split by side: inlets read the field (getters) and outlets write it
        /// (setters).
        /// </summary>
        public System.Collections.Generic.IEnumerable<Pad> Getters
        {
            get
            {
                return System.Linq.Enumerable.Where(this.Inlets, delegate (Pad p)
                {
                    return (p.PadType == VL.Lang.Model.VLPadType.Field);
                });
            }
        }
        
        public System.Collections.Generic.IEnumerable<Pad> Setters
        {
            get
            {
                return System.Linq.Enumerable.Where(this.Outlets, delegate (Pad p)
                {
                    return (p.PadType == VL.Lang.Model.VLPadType.Field);
                });
            }
        }
        
        /// <summary>
        /// Accumulator pads are split the same way, with inlets as AccGetters and outlets as
        /// AccSetters.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Pad> AccGetters
        {
            get
            {
                return System.Linq.Enumerable.Where(this.Inlets, delegate (Pad p)
                {
                    return (p.PadType == VL.Lang.Model.VLPadType.Accumulator);
                });
            }
        }
        
        public System.Collections.Generic.IEnumerable<Pad> AccSetters
        {
            get
            {
                return System.Linq.Enumerable.Where(this.Outlets, delegate (Pad p)
                {
                    return (p.PadType == VL.Lang.Model.VLPadType.Accumulator);
                });
            }
        }
        #endregion
        
        #region ctor
        public Patch(NamedSymbol owner)
        {
            this.Owner = owner;
            this.Inlets = new List<Pad>();
            this.Outlets = new List<Pad>();
            this.Nodes = new List<NodeInNode>();
            this.Constants = new List<Constant>();
            // The initial capacity is one, so adding a single layer does not grow the list.
            this.Layers = new List<Layer>(1);
        }
        #endregion
        
        /// <summary>
        /// The six lists take the other patch's contents. The cached layer fields are not reset, so
        /// a named-layer lookup already made on this patch keeps returning its earlier layer.
        /// </summary>
        public void Copy(Patch patch)
        {
            base.Copy(patch);
            this.Owner = patch.Owner;
            this.Inlets.AssignFrom(patch.Inlets);
            this.Outlets.AssignFrom(patch.Outlets);
            this.Nodes.AssignFrom(patch.Nodes);
            this.Constants.AssignFrom(patch.Constants);
            this.Layers.AssignFrom(patch.Layers);
        }
        
        /// <summary>
        /// This looks up the first layer named "Create". A null result is not cached, so the search
        /// is repeated until such a layer exists. Once found, it stays cached even if Layers
        /// changes later.
        /// </summary>
        public Layer CreateLayer
        {
            get
            {
                if ((this.FCreateLayer == null))
                {
                    this.FCreateLayer = System.Linq.Enumerable.FirstOrDefault(this.Layers, delegate (Layer l)
                    {
                        return (l.Name == "Create");
                    });
                }
                return this.FCreateLayer;
            }
        }
        
        /// <summary>
        /// This uses the same lazy lookup and caching as CreateLayer, for the layer named "Update".
        /// </summary>
        public Layer UpdateLayer
        {
            get
            {
                if ((this.FUpdateLayer == null))
                {
                    this.FUpdateLayer = System.Linq.Enumerable.FirstOrDefault(this.Layers, delegate (Layer l)
                    {
                        return (l.Name == "Update");
                    });
                }
                return this.FUpdateLayer;
            }
        }
        
        /// <summary>
        /// This uses the same lazy lookup and caching as CreateLayer, for the layer named
        /// "Destroy".
        /// </summary>
        public Layer DestroyLayer
        {
            get
            {
                if ((this.FDestroyLayer == null))
                {
                    this.FDestroyLayer = System.Linq.Enumerable.FirstOrDefault(this.Layers, delegate (Layer l)
                    {
                        return (l.Name == "Destroy");
                    });
                }
                return this.FDestroyLayer;
            }
        }
        
        /// <summary>
        /// A symbol is something that has a name;
        /// Pads, Nodes, Operations and Pins
        /// </summary>
        public System.Collections.Generic.IEnumerable<NamedSymbol> Symbols
        {
            get
            {
                // The order is: pads, then nodes as listed, then nested operations, then the pins
                // of the actual nodes. A process's own pins are not included, because ActualNodes
                // replaces the process with its operations, so the pins come from those
                // operations.
                return System.Linq.Enumerable.Concat<NamedSymbol>(System.Linq.Enumerable.Concat<NamedSymbol>(System.Linq.Enumerable.Concat<NamedSymbol>(this.Pads, this.Nodes), this.NestedOperations), System.Linq.Enumerable.SelectMany(this.ActualNodes, delegate (NodeInNode n)
                {
                    return n.InAndOutputs;
                }));
            }
        }
        
        /// <summary>
        /// These three views filter the direct Nodes by runtime type. Operations inside processes
        /// are therefore not in Operations.
        /// </summary>
        public System.Collections.Generic.IEnumerable<OperationApplication> Operations
        {
            get
            {
                return System.Linq.Enumerable.OfType<OperationApplication>(this.Nodes);
            }
        }
        
        public System.Collections.Generic.IEnumerable<ProcessApplication> Processes
        {
            get
            {
                return System.Linq.Enumerable.OfType<ProcessApplication>(this.Nodes);
            }
        }
        
        public System.Collections.Generic.IEnumerable<Region> Regions
        {
            get
            {
                return System.Linq.Enumerable.OfType<Region>(this.Nodes);
            }
        }
        
        /// <summary>
        /// Inlets, outlets and constants
        /// </summary>
        public System.Collections.Generic.IEnumerable<Pad> Pads
        {
            get
            {
                // The order is inlets, then outlets, then constants.
                return System.Linq.Enumerable.Concat(this.InAndOutlets, this.Constants);
            }
        }
        
        /// <summary>
        /// Inputs and Outputs
        /// </summary>
        public System.Collections.Generic.IEnumerable<Pad> InAndOutlets
        {
            get
            {
                return System.Linq.Enumerable.Concat(this.Inlets, this.Outlets);
            }
        }
        
        /// <summary>
        /// This flattens containers lazily. For example, Nodes [process P with operations A and B,
        /// higher-order region H with operation O, plain node N] yields A, B, O, N. A higher-order
        /// region without an operation yields nothing, and any other node, including other regions,
        /// is yielded as it is.
        /// </summary>
        public System.Collections.Generic.IEnumerable<NodeInNode> ActualNodes
        {
            get
            {
                foreach (NodeInNode node in this.Nodes)
                {
                    ProcessApplication c = node as ProcessApplication;
                    if ((c != null))
                    {
                        foreach (OperationApplication op in c.Operations)
                        {
                            yield return op;
                        }
                    }
                    else
                    {
                        HigherOrderRegion d = node as HigherOrderRegion;
                        if ((d != null))
                        {
                            if ((d.HigherOrderOperation != null))
                            {
                                yield return d.HigherOrderOperation;
                            }
                        }
                        else
                        {
                            yield return node;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Nested Operations in Processes will be seperately, while Nested Operations
        /// in Higher-Order-Regions will be part of the HigherOrderOperation.
        /// </summary>
        public System.Collections.Generic.IEnumerable<OperationApplication> ActualOperations
        {
            get
            {
                return System.Linq.Enumerable.OfType<OperationApplication>(this.ActualNodes);
            }
        }
        
        /// <summary>
        /// This works like ActualNodes but leaves out plain nodes. For the example above it yields
        /// A, B and O.
        /// </summary>
        public System.Collections.Generic.IEnumerable<OperationApplication> NestedOperations
        {
            get
            {
                foreach (NodeInNode node in this.Nodes)
                {
                    ProcessApplication c = node as ProcessApplication;
                    if ((c != null))
                    {
                        foreach (OperationApplication op in c.Operations)
                        {
                            yield return op;
                        }
                    }
                    else
                    {
                        HigherOrderRegion d = node as HigherOrderRegion;
                        if (((d != null) 
                                    && (d.HigherOrderOperation != null)))
                        {
                            yield return d.HigherOrderOperation;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// "Sinks or side effects" + "outlets".
        /// </summary>
        public System.Collections.Generic.IEnumerable<Symbol> SinksOrSideEffects
        {
            get
            {
                // This checks the direct Nodes, not ActualNodes, so a process is tested as a whole
                // rather than by its operations. Outlets come first.
                return System.Linq.Enumerable.Concat<Symbol>(this.Outlets, System.Linq.Enumerable.Where(this.Nodes, delegate (NodeInNode n)
                {
                    return PatchAndDataflowHelpers.IsSink(n);
                }));
            }
        }
        
        public System.Collections.Generic.IEnumerable<DataHub> Sinks
        {
            get
            {
                // Every input of the actual nodes counts as a sink, including state and Enabled
                // pins. The variable name is reused in Sources for outputs.
                System.Collections.Generic.IEnumerable<Pin> nodeSinks = System.Linq.Enumerable.SelectMany(this.ActualNodes, delegate (NodeInNode n)
                {
                    return n.Inputs;
                });
                return System.Linq.Enumerable.Concat<DataHub>(this.Outlets, nodeSinks);
            }
        }
        
        public System.Collections.Generic.IEnumerable<DataHub> Sources
        {
            get
            {
                System.Collections.Generic.IEnumerable<Pin> nodeSinks = System.Linq.Enumerable.SelectMany(this.ActualNodes, delegate (NodeInNode n)
                {
                    return n.Outputs;
                });
                // The order is inlets, then node outputs, then constants. Hubs concatenates
                // Sources and Sinks in that order.
                return System.Linq.Enumerable.Concat<DataHub>(System.Linq.Enumerable.Concat<DataHub>(this.Inlets, nodeSinks), this.Constants);
            }
        }
        
        public System.Collections.Generic.IEnumerable<DataHub> Hubs
        {
            get
            {
                return System.Linq.Enumerable.Concat(this.Sources, this.Sinks);
            }
        }
        
        #region deep methods & properties
        /// <summary>
        /// This checks this patch first, then goes depth-first through each Region's patch, and
        /// stops at the first true result.
        /// </summary>
        public bool DeepAny(System.Func<Patch, bool> f)
        {
            if (f(this))
            {
                return true;
            }
            else
            {
                return System.Linq.Enumerable.Any(this.Regions, delegate (Region region)
                {
                    return region.Patch.DeepAny(f);
                });
            }
        }
        
        /// <summary>
        /// The result is lazy: items from this patch come first, then each region's subtree in node
        /// order. The selector runs on every nested patch, so it must handle patches at any depth.
        /// </summary>
        public System.Collections.Generic.IEnumerable<T> DeepSelect<T>(System.Func<Patch, System.Collections.Generic.IEnumerable<T>> f)
        {
            return System.Linq.Enumerable.Concat(f(this), System.Linq.Enumerable.SelectMany(this.Regions, delegate (Region region)
            {
                    return region.Patch.DeepSelect<T>(f);
            }));
        }
        
        public System.Collections.Generic.IEnumerable<NamedSymbol> DeepSymbols
        {
            get
            {
                return this.DeepSelect(delegate (Patch p)
                {
                    return p.Symbols;
                });
            }
        }
        
        public System.Collections.Generic.IEnumerable<Pad> DeepPads
        {
            get
            {
                return this.DeepSelect(delegate (Patch p)
                {
                    return p.Pads;
                });
            }
        }
        
        public System.Collections.Generic.IEnumerable<NodeInNode> DeepNodes
        {
            get
            {
                return this.DeepSelect(delegate (Patch p)
                {
                    return p.Nodes;
                });
            }
        }
        
        public System.Collections.Generic.IEnumerable<NodeInNode> DeepActualNodes
        {
            get
            {
                return this.DeepSelect(delegate (Patch p)
                {
                    return p.ActualNodes;
                });
            }
        }
        
        public System.Collections.Generic.IEnumerable<OperationApplication> DeepActualOperations
        {
            get
            {
                return this.DeepSelect(delegate (Patch p)
                {
                    return p.ActualOperations;
                });
            }
        }
        
        public System.Collections.Generic.IEnumerable<ProcessApplication> DeepProcesses
        {
            get
            {
                return this.DeepSelect(delegate (Patch p)
                {
                    return p.Processes;
                });
            }
        }
        
        public System.Collections.Generic.IEnumerable<Region> DeepRegions
        {
            get
            {
                return this.DeepSelect(delegate (Patch p)
                {
                    return p.Regions;
                });
            }
        }
        
        public System.Collections.Generic.IEnumerable<Constant> DeepConstants
        {
            get
            {
                return this.DeepSelect(delegate (Patch p)
                {
                    return p.Constants;
                });
            }
        }
        
        public System.Collections.Generic.IEnumerable<Pad> DeepInlets
        {
            get
            {
                return this.DeepSelect(delegate (Patch p)
                {
                    return p.Inlets;
                });
            }
        }
        
        public System.Collections.Generic.IEnumerable<Pad> DeepOutlets
        {
            get
            {
                return this.DeepSelect(delegate (Patch p)
                {
                    return p.Outlets;
                });
            }
        }
        
        public System.Collections.Generic.IEnumerable<DataHub> DeepSinks
        {
            get
            {
                return this.DeepSelect(delegate (Patch p)
                {
                    return p.Sinks;
                });
            }
        }
        
        public System.Collections.Generic.IEnumerable<DataHub> DeepSources
        {
            get
            {
                return this.DeepSelect(delegate (Patch p)
                {
                    return p.Sources;
                });
            }
        }
        
        public System.Collections.Generic.IEnumerable<DataHub> DeepHubs
        {
            get
            {
                return this.DeepSelect(delegate (Patch p)
                {
                    return p.Hubs;
                });
            }
        }
        #endregion
        
        /// <summary>
        /// This compares Layers with null, not with emptiness, so a patch with zero layers still
        /// counts as layered.
        /// </summary>
        public bool IsLayered
        {
            get
            {
                return (this.Layers != null);
            }
        }
        
        /// <summary>
        /// This exposes Source as a VLRegion. It is null when the source is of another type.
        /// </summary>
        public VL.Lang.Model.VLRegion VLRegionForMainThread
        {
            get
            {
                return (this.Source as VL.Lang.Model.VLRegion);
            }
            set
            {
                this.Source = value;
            }
        }
        
        public override string ToString()
        {
            return string.Format("Patch of \'{0}\'", this.Owner);
        }
        
        /// <summary>
        /// The guard stops repeated work. Symbols covers pads, nodes, nested operations and node
        /// pins, so pins can be reached both here and through their node's own Freeze. Layers are
        /// frozen after the symbols and before the patch itself.
        /// </summary>
        public override void Freeze()
        {
            if (this.IsFrozen)
            {
                return;
            }
            foreach (NamedSymbol symbol in this.Symbols)
            {
                symbol.Freeze();
            }
            foreach (Layer layer in this.Layers)
            {
                layer.Freeze();
            }
            base.Freeze();
        }
        
        public override void Dispatch(ISymbolVisitor visitor)
        {
            visitor.Visit(this);
        }
        
        public override T Dispatch<T>(IPatchVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// This searches the layers for any requested symbol type, without the type check that
        /// ResolveByName makes.
        /// </summary>
        public System.Collections.Generic.IEnumerable<T> ResolveByNameFutureProof<T>(string name, bool matchSubString = false) where T : VL.Lang.Symbols.NamedSymbol
        {
            return ResolvingHelpers.FilterByNameAndType<T>(this.Layers, name, matchSubString);
        }
        
        /// <summary>
        /// Only layers can be resolved here, so lookups run only when T is Layer or a base type
        /// such as NamedSymbol. For example, ResolveByName&lt;Pin&gt; always gives an empty
        /// sequence.
        /// </summary>
        public System.Collections.Generic.IEnumerable<T> ResolveByName<T>(string name, bool matchSubString = false) where T : NamedSymbol
        {
            if (typeof(T).IsAssignableFrom(typeof(Layer)))
            {
                return ResolvingHelpers.FilterByNameAndType<T>(this.Layers, name, matchSubString);
            }
            return System.Linq.Enumerable.Empty<T>();
        }
    }
}
