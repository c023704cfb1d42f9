/*
 * A base visitor whose typed Visit overloads each cast the symbol up to a more general kind and
 * call that overload. The chain ends at DataHub, Node or Patch, whose bodies are empty. A subclass
 * that overrides a general overload therefore also receives the more specific kinds it leaves
 * alone. For example, a RegionPad goes from RegionPad to RelatedPad to Pad to DataHub.
 */
namespace VL.Lang.Symbols.Backend
{
    public class PatchVisitor : IPatchVisitor
    {
        #region Patch Symbols
        public virtual void Visit(DataHub dataHub) { }
        /// <summary>
        /// Constant and Pin climb straight to DataHub, not via Pad.
        /// </summary>
        public virtual void Visit(Constant constant) { Visit((DataHub)constant); }
        public virtual void Visit(Pin pin) { Visit((DataHub)pin); }
        public virtual void Visit(Pad pad) { Visit((DataHub)pad); }
        public virtual void Visit(ParameterPad pad) { Visit((Pad)pad); }
        public virtual void Visit(RelatedPad pad) { Visit((Pad)pad); }
        public virtual void Visit(RegionPad pad) { Visit((RelatedPad)pad); }
        public virtual void Visit(IterationPad pad) { Visit((RelatedPad)pad); }
        public virtual void Visit(AlivePad pad) { Visit((Pad)pad); }
        public virtual void Visit(AccumulatorPad pad) { Visit((RelatedPad)pad); }
        public virtual void Visit(FieldPad pad) { Visit((Pad)pad); }

        public virtual void Visit(Node node) { }
        public virtual void Visit(OperationApplication operation) { Visit((Node)operation); }
        public virtual void Visit(Region region) { Visit((Node)region); }
        public virtual void Visit(NeutralRegion region) { Visit((Region)region); }
        public virtual void Visit(AbstractionRegion region) { Visit((Region)region); }
        public virtual void Visit(LoopRegion region) { Visit((Region)region); }
        public virtual void Visit(ForLoopRegion region) { Visit((LoopRegion)region); }
        public virtual void Visit(ForEachLoopRegion region) { Visit((LoopRegion)region); }
        public virtual void Visit(IfElseRegion region) { Visit((Region)region); }
        public virtual void Visit(VectorRegion region) { Visit((Region)region); }

        public virtual void Visit(Patch patch) { }
        #endregion
    }
}
