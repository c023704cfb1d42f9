/*
 * Makes one-level copies of patch symbols. Each typed Copy overload builds a new object from the
 * constructor arguments its type requires, then calls that object's own Copy method to take over
 * the remaining fields. The copies share references with the source: owners, nodes, related pins
 * and the elements of connection and pin lists are the same objects. A deep copy therefore needs a
 * later pass that redirects them. The overloads taking DataHub, Pad or Node route through a
 * private IPatchVisitor, whose Visit call picks the overload for the runtime type.
 */
using System;

namespace VL.Lang.Symbols.Backend
{
    public class PatchShallowCopier
    {
        /// <summary>
        /// Double dispatch: a symbol's Dispatch calls Visit with its concrete type, and each Visit
        /// forwards to the matching typed Copy and stores the copy in Result.
        /// </summary>
        private class Dispatcher : IPatchVisitor
        {
            private readonly PatchShallowCopier FCopier;

            /// <summary>
            /// Holds only the copy from the most recent dispatch; the one Dispatcher instance is
            /// reused for every call.
            /// </summary>
            public object Result;

            public Dispatcher(PatchShallowCopier copier)
            {
                FCopier = copier;
            }

            void IPatchVisitor.Visit(Constant constant)
            {
                Result = FCopier.Copy(constant);
            }

            void IPatchVisitor.Visit(ParameterPad pad)
            {
                Result = FCopier.Copy(pad);
            }

            void IPatchVisitor.Visit(FieldPad pad)
            {
                Result = FCopier.Copy(pad);
            }

            void IPatchVisitor.Visit(RegionPad pad)
            {
                Result = FCopier.Copy(pad);
            }

            void IPatchVisitor.Visit(IterationPad pad)
            {
                Result = FCopier.Copy(pad);
            }

            void IPatchVisitor.Visit(AlivePad pad)
            {
                Result = FCopier.Copy(pad);
            }

            void IPatchVisitor.Visit(AccumulatorPad pad)
            {
                Result = FCopier.Copy(pad);
            }

            void IPatchVisitor.Visit(OperationApplication operation)
            {
                Result = FCopier.Copy(operation);
            }

            void IPatchVisitor.Visit(Pin pin)
            {
                Result = FCopier.Copy(pin);
            }

            void IPatchVisitor.Visit(AbstractionRegion region)
            {
                Result = FCopier.Copy(region);
            }

            void IPatchVisitor.Visit(ForLoopRegion region)
            {
                Result = FCopier.Copy(region);
            }

            void IPatchVisitor.Visit(ForEachLoopRegion region)
            {
                Result = FCopier.Copy(region);
            }

            void IPatchVisitor.Visit(VectorRegion region)
            {
                Result = FCopier.Copy(region);
            }

            void IPatchVisitor.Visit(IfElseRegion region)
            {
                Result = FCopier.Copy(region);
            }

            void IPatchVisitor.Visit(NeutralRegion region)
            {
                Result = FCopier.Copy(region);
            }

            void IPatchVisitor.Visit(Patch patch)
            {
                Result = FCopier.Copy(patch);
            }
        }

        private readonly Dispatcher FDispatcher;

        public PatchShallowCopier()
        {
            FDispatcher = new Dispatcher(this);
        }

        /// <summary>
        /// Example: for a FieldPad, Dispatch calls Visit(FieldPad), which calls Copy(FieldPad). The
        /// as-cast returns null if Result is not a DataHub.
        /// </summary>
        public DataHub Copy(DataHub dataHub)
        {
            dataHub.Dispatch(FDispatcher);
            return FDispatcher.Result as DataHub;
        }

        public Pad Copy(Pad pad)
        {
            pad.Dispatch(FDispatcher);
            return FDispatcher.Result as Pad;
        }

        public Node Copy(Node node)
        {
            node.Dispatch(FDispatcher);
            return FDispatcher.Result as Node;
        }

        public Constant Copy(Constant constant)
        {
            // The DefaultValue passed here is written again by DataHub.Copy, with the same value.
            var result = new Constant(constant.Name, constant.Type, constant.DefaultValue);
            result.Copy(constant);
            return result;
        }

        public ParameterPad Copy(ParameterPad pad)
        {
            // The constructor reads Type and IsInput from RelatedPinDefinition, so a null
            // definition throws NullReferenceException. The Type it derives is afterwards
            // overwritten by DataHub.Copy with the source pad's Type.
            var result = new ParameterPad(pad.Name, pad.RelatedPinDefinition);
            result.Copy(pad);
            return result;
        }

        public FieldPad Copy(FieldPad pad)
        {
            // IsSink is readonly and set only by constructors, so direction has to travel through
            // the constructor. Passing IsSource as isInlet restores the source's IsSink. Example:
            // an outlet pad has IsSink true and IsSource false, so isInlet is false and the copy's
            // IsSink is true again.
            var result = new FieldPad(pad.Name, pad.Field, pad.IsSource);
            result.Copy(pad);
            return result;
        }

        public RegionPad Copy(RegionPad pad)
        {
            var result = new RegionPad(pad.Name, pad.Type, pad.IsSource);
            result.Copy(pad);
            return result;
        }

        public IterationPad Copy(IterationPad pad)
        {
            // IterationPad and AlivePad fix their direction inside their own constructors, so only
            // name and type are passed.
            var result = new IterationPad(pad.Name, pad.Type);
            result.Copy(pad);
            return result;
        }

        public AlivePad Copy(AlivePad pad)
        {
            var result = new AlivePad(pad.Name, pad.Type);
            result.Copy(pad);
            return result;
        }

        public AccumulatorPad Copy(AccumulatorPad pad)
        {
            var result = new AccumulatorPad(pad.Name, pad.Type, pad.IsSource);
            result.Copy(pad);
            return result;
        }

        public OperationApplication Copy(OperationApplication operation)
        {
            var result = new OperationApplication(operation.Name, operation.Definition);
            result.Copy(operation);
            return result;
        }

        public Pin Copy(Pin pin)
        {
            // Pin's constructor uses isInput directly as isSink, and IsInput returns IsSink, so
            // the copy keeps the same direction.
            var result = new Pin(pin.Name, pin.Type, pin.IsInput);
            result.Copy(pin);
            return result;
        }

        public AbstractionRegion Copy(AbstractionRegion region)
        {
            // Regions take only a name. Their patches, pins and other fields come from the Copy
            // call and still refer to the source's objects.
            var result = new AbstractionRegion(region.Name);
            result.Copy(region);
            return result;
        }

        public ForLoopRegion Copy(ForLoopRegion region)
        {
            var result = new ForLoopRegion(region.Name);
            result.Copy(region);
            return result;
        }

        public ForEachLoopRegion Copy(ForEachLoopRegion region)
        {
            var result = new ForEachLoopRegion(region.Name);
            result.Copy(region);
            return result;
        }

        public VectorRegion Copy(VectorRegion region)
        {
            var result = new VectorRegion(region.Name);
            result.Copy(region);
            return result;
        }

        public IfElseRegion Copy(IfElseRegion region)
        {
            var result = new IfElseRegion(region.Name);
            result.Copy(region);
            return result;
        }

        public NeutralRegion Copy(NeutralRegion region)
        {
            var result = new NeutralRegion(region.Name);
            result.Copy(region);
            return result;
        }

        public Patch Copy(Patch patch)
        {
            // Patch is built with its parameterless constructor; its contents come from Patch's
            // own Copy method.
            var result = new Patch();
            result.Copy(patch);
            return result;
        }
    }
}
