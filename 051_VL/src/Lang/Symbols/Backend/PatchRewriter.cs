/*
 * Rewrites a patch symbol tree in place by double dispatch. Each symbol's Dispatch calls back into
 * a private visitor, which picks the Rewrite overload for the symbol's concrete type. Every
 * Rewrite overload for a concrete symbol calls the matching RewriteChildren, which walks the
 * symbol's owned parts with further Rewrite calls and stores each result back into its field or
 * list slot. Owned parts are pins, pads, constants and nested patches. Links to symbols that are
 * not owned, such as connections, owners, types and definitions, go through RewriteReference
 * hooks, which return their input unchanged and do not descend. Subclasses override these virtual
 * members to substitute symbols; by default the tree comes back unchanged.
 */
using System;
using System.Collections.Generic;

namespace VL.Lang.Symbols.Backend
{
    public class PatchRewriter
    {
        /// <summary>
        /// Reusable visitor for patch symbols that reports its outcome through its Result field, so
        /// each Dispatch on it must be read right after it returns, before another dispatch
        /// overwrites the field.
        /// </summary>
        readonly PatchDispatcher FPatchDispatcher;
        /// <summary>
        /// Visitor for IValue instances; unlike the patch dispatcher it hands the rewritten value
        /// back directly from each Visit.
        /// </summary>
        readonly ValueDispatcher FValueDispatcher;
        readonly Dictionary<object, object> FRewrites = new Dictionary<object, object>();

        /// <summary>
        /// Both dispatchers keep a reference back to this instance, so the overrides of a subclass
        /// are the ones they reach.
        /// </summary>
        public PatchRewriter()
        {
            FPatchDispatcher = new PatchDispatcher(this);
            FValueDispatcher = new ValueDispatcher(this);
        }

        /// <summary>
        /// This is an iterator, so no symbol is rewritten until the sequence is enumerated, and
        /// each one is rewritten when its turn comes. A result that is not a PatchSymbol yields
        /// null for that position.
        /// </summary>
        public IEnumerable<PatchSymbol> Rewrite(IEnumerable<PatchSymbol> symbols)
        {
            foreach (var symbol in symbols)
            {
                symbol.Dispatch(FPatchDispatcher);
                yield return FPatchDispatcher.Result as PatchSymbol;
            }
        }

        /// <summary>
        /// Rewrites the constant's children in place and returns the same instance; an override may
        /// return a replacement, which list and default-value callers store in place of the
        /// original.
        /// </summary>
        public virtual Constant Rewrite(Constant constant)
        {
            RewriteChildren(constant);
            return constant;
        }

        /// <summary>
        /// Entry point for a pad whose concrete type is not known statically: Dispatch routes to
        /// the overload for the pad's concrete type, and if that result is not a Pad (for example
        /// null) the original pad is kept.
        /// </summary>
        public Pad Rewrite(Pad pad)
        {
            pad.Dispatch(FPatchDispatcher);
            // The dispatcher assigns Result only after the nested rewrite has returned, so
            // dispatches made while rewriting the pad's children cannot leave a stale value to be
            // read here.
            return FPatchDispatcher.Result as Pad ?? pad;
        }

        /// <summary>
        /// The default pad rewrites share one shape: rewrite the children in place, then return the
        /// same pad.
        /// </summary>
        public virtual Pad Rewrite(ParameterPad pad)
        {
            RewriteChildren(pad);
            return pad;
        }

        public virtual Pad Rewrite(FieldPad pad)
        {
            RewriteChildren(pad);
            return pad;
        }

        public virtual Pad Rewrite(RegionPad pad)
        {
            RewriteChildren(pad);
            return pad;
        }

        public virtual Pad Rewrite(IterationPad pad)
        {
            RewriteChildren(pad);
            return pad;
        }

        public virtual Pad Rewrite(AlivePad pad)
        {
            RewriteChildren(pad);
            return pad;
        }

        public virtual Pad Rewrite(AccumulatorPad pad)
        {
            RewriteChildren(pad);
            return pad;
        }

        /// <summary>
        /// Dispatches to the overload for the node's concrete type, such as an operation
        /// application or one of the region kinds; a null or non-Node result keeps the original
        /// node.
        /// </summary>
        public virtual Node Rewrite(Node node)
        {
            node.Dispatch(FPatchDispatcher);
            return FPatchDispatcher.Result as Node ?? node;
        }

        public virtual OperationApplication Rewrite(OperationApplication operation)
        {
            RewriteChildren(operation);
            return operation;
        }

        public virtual Pin Rewrite(Pin pin)
        {
            RewriteChildren(pin);
            return pin;
        }

        /// <summary>
        /// Same dispatch-and-fallback pattern as for nodes, narrowed to regions.
        /// </summary>
        public virtual Region Rewrite(Region region)
        {
            region.Dispatch(FPatchDispatcher);
            return FPatchDispatcher.Result as Region ?? region;
        }

        public virtual AbstractionRegion Rewrite(AbstractionRegion region)
        {
            RewriteChildren(region);
            return region;
        }

        public virtual ForLoopRegion Rewrite(ForLoopRegion region)
        {
            RewriteChildren(region);
            return region;
        }

        public virtual ForEachLoopRegion Rewrite(ForEachLoopRegion region)
        {
            RewriteChildren(region);
            return region;
        }

        public virtual VectorRegion Rewrite(VectorRegion region)
        {
            RewriteChildren(region);
            return region;
        }

        public virtual IfElseRegion Rewrite(IfElseRegion region)
        {
            RewriteChildren(region);
            return region;
        }

        public virtual NeutralRegion Rewrite(NeutralRegion region)
        {
            RewriteChildren(region);
            return region;
        }

        /// <summary>
        /// Rewrites the patch's references and owned lists in place and returns the same patch;
        /// region rewrites assign this return value back to their patch fields.
        /// </summary>
        public virtual Patch Rewrite(Patch patch)
        {
            RewriteChildren(patch);
            return patch;
        }

        /// <summary>
        /// Replaces each slot with its rewritten pin and returns the same list, so assigning the
        /// result back to the owner changes nothing unless an override returns a different list.
        /// The count is read once, so the list must not grow or shrink while the loop runs.
        /// </summary>
        public virtual List<Pin> Rewrite(List<Pin> pins)
        {
            for (int i = 0, n = pins.Count; i < n; i++)
            {
                pins[i] = Rewrite(pins[i]);
            }
            return pins;
        }

        /// <summary>
        /// Each pad goes through the dispatching Rewrite(Pad), so the overload for its concrete pad
        /// type is the one that runs.
        /// </summary>
        public virtual List<Pad> Rewrite(List<Pad> pads)
        {
            for (int i = 0, n = pads.Count; i < n; i++)
            {
                pads[i] = Rewrite(pads[i]);
            }
            return pads;
        }

        /// <summary>
        /// Constants are not dispatched: the static type already selects Rewrite(Constant).
        /// </summary>
        public virtual List<Constant> Rewrite(List<Constant> constants)
        {
            for (int i = 0, n = constants.Count; i < n; i++)
            {
                constants[i] = Rewrite(constants[i]);
            }
            return constants;
        }

        /// <summary>
        /// Nodes go through the dispatching Rewrite(Node), so operation applications and each
        /// region kind reach their own overload.
        /// </summary>
        public virtual List<Node> Rewrite(List<Node> nodes)
        {
            for (int i = 0, n = nodes.Count; i < n; i++)
            {
                nodes[i] = (Node)Rewrite(nodes[i]);
            }
            return nodes;
        }

        // Symbols

        public virtual Pin RewriteReference(Pin pinDefinition) => pinDefinition;

        /// <summary>
        /// Reference hooks map a link to another symbol without descending into it, and the
        /// defaults return their argument. Because nothing in them recurses, cycles through
        /// connections, owners and related pins cannot cause endless recursion.
        /// </summary>
        public virtual DataHub RewriteReference(DataHub dataHub) => dataHub;

        public virtual Node RewriteReference(Node node) => node;

        public virtual Type RewriteReference(Type type) => type;

        public virtual ProductTypeField RewriteReference(ProductTypeField field) => field;

        public virtual OperationDefinition RewriteReference(OperationDefinition operationDefinition) => operationDefinition;

        /// <summary>
        /// Replaces each type in place through the single-type hook; an override must return a Type
        /// or the cast throws.
        /// </summary>
        public virtual List<Type> RewriteReferences(List<Type> types)
        {
            for (int i = 0, n = types.Count; i < n; i++)
            {
                types[i] = (Type)RewriteReference(types[i]);
            }
            return types;
        }

        public virtual Patch RewriteReference(Patch patch) => patch;

        public virtual List<DataHub> RewriteReferences(List<DataHub> dataHubs)
        {
            for (int i = 0, n = dataHubs.Count; i < n; i++)
            {
                dataHubs[i] = (DataHub)RewriteReference(dataHubs[i]);
            }
            return dataHubs;
        }

        /// <summary>
        /// Shared first step for every data hub kind: connections and type are only references,
        /// while a non-null default value is owned and fully rewritten.
        /// </summary>
        public virtual void RewriteChildren(DataHub dataHub)
        {
            dataHub.Connections = RewriteReferences(dataHub.Connections);
            dataHub.Type = (Type)RewriteReference(dataHub.Type);
            if (dataHub.DefaultValue != null)
                dataHub.DefaultValue = (Constant)Rewrite(dataHub.DefaultValue);
        }

        /// <summary>
        /// The owner passes through the reference hook only when set, so a constant without an
        /// owner keeps null.
        /// </summary>
        public virtual void RewriteChildren(Constant constant)
        {
            RewriteChildren((DataHub)constant);
            if (constant.Owner != null)
                constant.Owner = RewriteReference(constant.Owner);
        }

        public virtual void RewriteChildren(Pad pad)
        {
            RewriteChildren((DataHub)pad);
            if (pad.Owner != null)
                pad.Owner = RewriteReference(pad.Owner);
        }

        public virtual void RewriteChildren(ParameterPad pad)
        {
            RewriteChildren((Pad)pad);
            if (pad.RelatedPinDefinition != null)
                pad.RelatedPinDefinition = RewriteReference(pad.RelatedPinDefinition);
        }

        public virtual void RewriteChildren(FieldPad pad)
        {
            RewriteChildren((Pad)pad);
            if (pad.Field != null)
                pad.Field = RewriteReference(pad.Field);
        }

        /// <summary>
        /// Common step for region, iteration and accumulator pads. The related pin is cast to
        /// DataHub to select that hook, so an override must return a Pin here or the cast back
        /// throws InvalidCastException.
        /// </summary>
        public virtual void RewriteChildren(RelatedPad pad)
        {
            RewriteChildren((Pad)pad);
            if (pad.RelatedPin != null)
                pad.RelatedPin = (Pin)RewriteReference((DataHub)pad.RelatedPin);
        }

        public virtual void RewriteChildren(RegionPad pad)
        {
            RewriteChildren((RelatedPad)pad);
        }

        public virtual void RewriteChildren(IterationPad pad)
        {
            RewriteChildren((RelatedPad)pad);
        }

        /// <summary>
        /// Alive pads do not take the related-pin step and only run the plain pad step.
        /// </summary>
        public virtual void RewriteChildren(AlivePad pad)
        {
            RewriteChildren((Pad)pad);
        }

        public virtual void RewriteChildren(AccumulatorPad pad)
        {
            RewriteChildren((RelatedPad)pad);
        }

        /// <summary>
        /// The owner is only a reference and is passed without a null check, while the input and
        /// output lists are owned and rewritten slot by slot.
        /// </summary>
        public virtual void RewriteChildren(Node node)
        {
            node.Owner = RewriteReference(node.Owner);
            node.Inputs = Rewrite(node.Inputs);
            node.Outputs = Rewrite(node.Outputs);
        }

        /// <summary>
        /// Runs the base node step first, then maps the definition and the generic arguments as
        /// references.
        /// </summary>
        public virtual void RewriteChildren(OperationApplication operation)
        {
            RewriteChildren((Node)operation);
            operation.Definition = RewriteReference(operation.Definition);
            operation.GenericArguments = RewriteReferences(operation.GenericArguments);
        }

        /// <summary>
        /// The pin's node is the pin's owner, so it is mapped as a reference rather than rewritten;
        /// rewriting it would lead from node to pin to node again. Definition and related pin are
        /// mapped only when set.
        /// </summary>
        public virtual void RewriteChildren(Pin pin)
        {
            RewriteChildren((DataHub)pin);
            pin.Node = RewriteReference(pin.Node);
            if (pin.Definition != null)
                pin.Definition = RewriteReference(pin.Definition);
            if (pin.RelatedPin != null)
                pin.RelatedPin = (Pin)RewriteReference((DataHub)pin.RelatedPin);
        }

        public virtual void RewriteChildren(Region region)
        {
            RewriteChildren((Node)region);
        }

        /// <summary>
        /// The nested patch is owned by the region and is rewritten in full after the region's
        /// node-level parts.
        /// </summary>
        public virtual void RewriteChildren(AbstractionRegion region)
        {
            RewriteChildren((Region)region);
            region.Patch = Rewrite(region.Patch);
        }

        /// <summary>
        /// Shared by for and for-each loops: a null create patch is skipped, while the update patch
        /// is rewritten without a null check.
        /// </summary>
        public virtual void RewriteChildren(LoopRegion region)
        {
            RewriteChildren((Region)region);
            if (region.CreatePatch != null)
                region.CreatePatch = Rewrite(region.CreatePatch);
            region.UpdatePatch = Rewrite(region.UpdatePatch);
        }

        /// <summary>
        /// The iteration count pin goes through the DataHub hook, with the same cast rule as
        /// related pins.
        /// </summary>
        public virtual void RewriteChildren(ForLoopRegion region)
        {
            RewriteChildren((LoopRegion)region);
            region.IterationCountPin = (Pin)RewriteReference((DataHub)region.IterationCountPin);
        }

        public virtual void RewriteChildren(ForEachLoopRegion region)
        {
            RewriteChildren((LoopRegion)region);
        }

        /// <summary>
        /// Same create and update handling as loops, reached from the Region step rather than from
        /// the LoopRegion one.
        /// </summary>
        public virtual void RewriteChildren(VectorRegion region)
        {
            RewriteChildren((Region)region);
            if (region.CreatePatch != null)
                region.CreatePatch = Rewrite(region.CreatePatch);
            region.UpdatePatch = Rewrite(region.UpdatePatch);
        }

        /// <summary>
        /// The condition pin is mapped as a reference, and the true patch is rewritten as an owned
        /// child.
        /// </summary>
        public virtual void RewriteChildren(IfElseRegion region)
        {
            RewriteChildren((Region)region);
            region.ConditionPin = (Pin)RewriteReference((DataHub)region.ConditionPin);
            region.TruePatch = Rewrite(region.TruePatch);
        }

        public virtual void RewriteChildren(NeutralRegion region)
        {
            RewriteChildren((Region)region);
            region.Patch = Rewrite(region.Patch);
        }

        /// <summary>
        /// The optional links (operation, region, referenced sources) are mapped only when set. The
        /// region goes through the Node hook and is converted with as, so a replacement that is not
        /// a Region leaves the field null. The owned lists are then rewritten in place in this
        /// order: constants, inlets, outlets, nodes.
        /// </summary>
        public virtual void RewriteChildren(Patch patch)
        {
            if (patch.Operation != null)
                patch.Operation = RewriteReference(patch.Operation);
            if (patch.Region != null)
                patch.Region = RewriteReference((Node)patch.Region) as Region;
            if (patch.ReferencedSources != null)
                patch.ReferencedSources = RewriteReferences(patch.ReferencedSources);
            patch.Constants = Rewrite(patch.Constants);
            patch.Inlets = Rewrite(patch.Inlets);
            patch.Outlets = Rewrite(patch.Outlets);
            patch.Nodes = Rewrite(patch.Nodes);
        }

        /// <summary>
        /// Entry point for values: the value visitor chooses the overload by value kind, and
        /// primitive values also pass their numeric or string type. A result that is not an IValue
        /// becomes null.
        /// </summary>
        public virtual IValue Rewrite(IValue value)
        {
            return value.Dispatch(FValueDispatcher) as IValue;
        }

        /// <summary>
        /// Every value hook returns its value unchanged by default.
        /// </summary>
        public virtual IValue Rewrite(IPrimitiveValue value, Numeric type) => value;

        public virtual IValue Rewrite(IPrimitiveValue value, StringType type) => value;

        public virtual IValue Rewrite(IProductValue value) => value;

        public virtual IValue Rewrite(IEnumValue value) => value;

        public virtual IValue Rewrite(IArrayValue value) => value;

        public virtual IValue Rewrite(IFuncValue value) => value;

        public virtual IValue Rewrite(IForeignValue value) => value;

        /// <summary>
        /// Turns a symbol's Dispatch call into a call of the rewriter overload for its concrete
        /// type, and keeps what that overload returned in Result.
        /// </summary>
        class PatchDispatcher : IPatchVisitor
        {
            readonly PatchRewriter FRewriter;
            /// <summary>
            /// Public and mutable, and overwritten by every visit, including nested ones made while
            /// an outer rewrite is still running.
            /// </summary>
            public object Result;

            public PatchDispatcher(PatchRewriter rewriter)
            {
                FRewriter = rewriter;
            }

            void IPatchVisitor.Visit(Constant constant)
            {
                Result = FRewriter.Rewrite(constant);
            }

            void IPatchVisitor.Visit(ParameterPad pad)
            {
                Result = FRewriter.Rewrite(pad);
            }

            void IPatchVisitor.Visit(FieldPad pad)
            {
                Result = FRewriter.Rewrite(pad);
            }

            void IPatchVisitor.Visit(RegionPad pad)
            {
                Result = FRewriter.Rewrite(pad);
            }

            void IPatchVisitor.Visit(IterationPad pad)
            {
                Result = FRewriter.Rewrite(pad);
            }

            void IPatchVisitor.Visit(AlivePad pad)
            {
                Result = FRewriter.Rewrite(pad);
            }

            void IPatchVisitor.Visit(AccumulatorPad pad)
            {
                Result = FRewriter.Rewrite(pad);
            }

            void IPatchVisitor.Visit(OperationApplication operation)
            {
                Result = FRewriter.Rewrite(operation);
            }

            void IPatchVisitor.Visit(Pin pin)
            {
                Result = FRewriter.Rewrite(pin);
            }

            void IPatchVisitor.Visit(AbstractionRegion region)
            {
                Result = FRewriter.Rewrite(region);
            }

            void IPatchVisitor.Visit(ForLoopRegion region)
            {
                Result = FRewriter.Rewrite(region);
            }

            void IPatchVisitor.Visit(ForEachLoopRegion region)
            {
                Result = FRewriter.Rewrite(region);
            }

            void IPatchVisitor.Visit(VectorRegion region)
            {
                Result = FRewriter.Rewrite(region);
            }

            void IPatchVisitor.Visit(IfElseRegion region)
            {
                Result = FRewriter.Rewrite(region);
            }

            void IPatchVisitor.Visit(NeutralRegion region)
            {
                Result = FRewriter.Rewrite(region);
            }

            void IPatchVisitor.Visit(Patch patch)
            {
                Result = FRewriter.Rewrite(patch);
            }
        }

        /// <summary>
        /// Results flow back through Dispatch's return value, so this visitor keeps no state
        /// between visits.
        /// </summary>
        class ValueDispatcher : IValueVisitor<object>
        {
            readonly PatchRewriter FRewriter;

            public ValueDispatcher(PatchRewriter rewriter)
            {
                FRewriter = rewriter;
            }

            object IValueVisitor<object>.Visit(IPrimitiveValue value, Numeric type)
            {
                return FRewriter.Rewrite(value, type);
            }

            object IValueVisitor<object>.Visit(IPrimitiveValue value, StringType type)
            {
                return FRewriter.Rewrite(value, type);
            }

            object IValueVisitor<object>.Visit(IProductValue value)
            {
                return FRewriter.Rewrite(value);
            }

            object IValueVisitor<object>.Visit(IEnumValue value)
            {
                return FRewriter.Rewrite(value);
            }

            object IValueVisitor<object>.Visit(IArrayValue value)
            {
                return FRewriter.Rewrite(value);
            }

            object IValueVisitor<object>.Visit(IFuncValue value)
            {
                return FRewriter.Rewrite(value);
            }

            object IValueVisitor<object>.Visit(IForeignValue value)
            {
                return FRewriter.Rewrite(value);
            }
        }
    }
}
