/*
 * Mutable operation definition: AddPin puts pins into Inputs or Outputs one at a time, and the
 * body patch is enumerated after the pins. Type parameters are gathered from the type variables of
 * all pin types. The containing patch, the implementation link and the static flag are
 * freeze-guarded, and an operation named "Update" starts as the default fragment.
 */
using System;
using System.Collections.Generic;
using ImmutableObjectGraph;
using VL.Model;
using VL.Core;
using static VL.Lang.Symbols.PatchAndDataflowHelpers;

namespace VL.Lang.Symbols.Mutable
{
    public sealed class OperationDefinitionSymbol : NodeDefinitionSymbol, IOperationDefinitionSymbol
    {
        private IPatchSymbol FContainer;
        private IOperationDefinitionSymbol FImplementationOf;
        private bool FIsStatic;

        public OperationDefinitionSymbol(ISymbol parent, NameAndVersion name, CategoryAndSmell category)
            : base(ElementKind.OperationFlag, parent, name, category)
        {
            // Compares the name part exactly, e.g. "Update" gives true while "update" or "Create"
            // give false; the setter can change it later.
            IsDefaultFragment = name.NamePart == "Update";
        }

        /// <summary>
        /// The base state is copied first, then the operation fields through their guarded setters,
        /// so copying into a frozen symbol throws. The source's ImplementationOf getter returns the
        /// Dummy symbol when unset, so the copy stores that Dummy rather than null.
        /// </summary>
        public void Copy(OperationDefinitionSymbol nodeDefinition)
        {
            base.Copy(nodeDefinition);
            ContainingPatch = nodeDefinition.ContainingPatch;
            ImplementationOf = nodeDefinition.ImplementationOf;
            IsStatic = nodeDefinition.IsStatic;
            NeverInline = nodeDefinition.NeverInline;
        }

        public IPatchSymbol ContainingPatch
        {
            get => FContainer;
            set
            {
                ThrowIfFrozen();
                FContainer = value;
            }
        }

        public bool IsAbstract { get; set; }

        public bool IsDefaultFragment { get; set; }

        public bool IsTracingEnabled => false;

        public bool IsVirtual => false;

        /// <summary>
        /// The getter of ImplementationOf never returns null, so this is true only when the
        /// implemented operation is also a node definition whose ContainingType is non-null.
        /// </summary>
        public bool IsOverride => (ImplementationOf as INodeDefinitionSymbol)?.ContainingType != null;

        public bool NeverInline { get; set; }

        public IOperationDefinitionSymbol ImplementationOf
        {
            // Falls back to Dummy.OperationDefinitionSymbol when unset, so callers can read
            // members without a null check.
            get => FImplementationOf ?? Dummy.OperationDefinitionSymbol;
            set
            {
                ThrowIfFrozen();
                FImplementationOf = value;
            }
        }

        public bool IsStatic
        {
            get => FIsStatic;
            set
            {
                ThrowIfFrozen();
                FIsStatic = value;
            }
        }

        public override IEnumerable<ISymbol> Symbols
        {
            get
            {
                // The pins are yielded first and the body last, and only when Body is set.
                foreach (var s in base.Symbols)
                    yield return s;
                if (Body != null)
                    yield return Body;
            }
        }

        /// <summary>
        /// Only the InputPin flag is tested, so every other pin (output or state) goes to Outputs.
        /// There is no freeze check, and Ordinal is not assigned here.
        /// </summary>
        internal void AddPin(PinDefinitionSymbol pin)
        {
            if (pin.IsInput)
                Inputs = Inputs.Add(pin);
            else
                Outputs = Outputs.Add(pin);
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this as IOperationDefinitionSymbol);
        }

        protected override IEnumerable<ITypeParameterSymbol> GetTypeParameters()
        {
            // The HashSet keeps a type variable that appears in several pin types only once, e.g.
            // T used by an input and an output yields one T. The set has no defined order.
            var set = new HashSet<ITypeParameterSymbol>();
            foreach (var pin in this.GetPins())
                pin.Type.GetAllTypeVars(true, set);
            return set;
        }

        /// <summary>
        /// The compilation argument is ignored and the stored Body is returned.
        /// </summary>
        public IPatchSymbol GetPatch(PreCompilation compilation) => Body;
    }
}
