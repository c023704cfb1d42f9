/*
 * Represents a named field of a patch. It resolves the field's type annotation, exposes its
 * initial value, documentation and accessor pads, and reports problems. ResolveReferences must run
 * before AnnotatedType gives a result. Type, AccessorPads and ContainingTypeIsImmutable are set
 * from outside, and IsUsed caches whether any accessor pad exists. CollectMessages reports at most
 * one problem from a fixed priority chain, then reports deserialization and instantiation errors
 * on their own. The unused analysis repeats several of those checks.
 */
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Lang.Properties;
using VL.Lang.Symbols;
using VL.Core.Utils;
using ElementKind = VL.Model.ElementKind;

#nullable enable

namespace VL.Lang.Symbols
{
    internal sealed class PatchedSlotSymbol : PatchedNamedSymbol, IPatchedSlotSymbol, ISymbolWithTypeAnnotation
    {
        /// <summary>
        /// Holds its default until ResolveReferences stores the resolver's result.
        /// </summary>
        ResolveResult<ITypeSymbol> FResolveResult;
        ITypeSymbol? FType;
        /// <summary>
        /// Cached on the first IsUsed read, so later changes to AccessorPads are not seen.
        /// </summary>
        bool? FIsUsed;
        string? FDeserializeFailReason;

        internal Pooled<ImmutableArray<IPadSymbol>.Builder> FAccessorPadsBuilder;
        /// <summary>
        /// Set from outside; when true, a mutable field type makes the field an error through
        /// ViolatesImmutability.
        /// </summary>
        internal bool ContainingTypeIsImmutable;

        public PatchedSlotSymbol(PatchSymbol parent, Model.ISlot slot, string name)
            : base(parent, slot)
        {
            // Names that are null, empty or whitespace are rejected, because Name is returned as
            // given.
            if (string.IsNullOrWhiteSpace(name))
                throw new System.ArgumentException("Fields must have a name", nameof(name));

            Name = name;
        }

        internal override void ResolveReferences(Resolver resolver)
        {
            // The type is resolved before the base resolves its own references.
            FResolveResult = resolver.ResolveType(Element?.TypeAnnotation);
            base.ResolveReferences(resolver);
        }

        new public Model.ISlot? Element => base.Element as Model.ISlot;

        new public PatchSymbol? Parent => base.Parent as PatchSymbol;

        public ImmutableArray<IPadSymbol> AccessorPads { get; internal set; }

        #region ISymbol impl

        public override ElementKind Kind => Element!.Kind;

        public string? Summary => Element!.Summary;

        public string? Remarks => Element!.Remarks;

        public ImmutableArray<string> Tags => Element!.Tags;

        #endregion

        #region IHasAttributes impl

        public bool IsStatic => false;

        #endregion

        #region IVds Impl

        public bool IsUsed => FIsUsed ?? (FIsUsed = AccessorPads.Any()).Value;

        public override string Name { get; }

        #endregion

        #region IBoundValueSymbol impl

        /// <summary>
        /// Null unless resolution produced a symbol that is not the dummy.
        /// </summary>
        public ITypeSymbol? AnnotatedType => FResolveResult.ResolvedSymbol.IsNotDummy() ? FResolveResult.ResolvedSymbol : null;

        // Never null. Returns Dummy.TypeSymbol in case the user didn't annotate the slot with a type.
        public ITypeSymbol Type
        {
            get => FType ?? Dummy.TypeSymbol;
            internal set => FType = value;
        }

        public VL.Model.CompileTimeValue? InitialValue
        {
            get
            {
                var value = Element!.Value;
                // As with pads, a value that cannot be deserialized for Type is withheld, and its
                // reason is kept for CollectMessages.
                if (value != null && value.DeserializeWillFailAtRuntime(Type, out FDeserializeFailReason))
                {
                    // Don't propagate
                    return null;
                }

                return value;
            }
        }

        #endregion

        internal override void CollectMessages(MessageCollectionContext context)
        {
            var element = Element!;

            // Only the first matching condition is reported, in this order: stateless parent,
            // unresolved annotation, ref struct type, immutability violation, and then unused
            // field.
            if (!Parent!.IsStateful)
            {
                context.Report(NewMessage(element, MessageSeverity.ProbablyWrongButCouldBeDesired,
                    M.NeedsBackingFieldButParentIsStatelessWhat,
                    M.NeedsBackingFieldButParentIsStatelessWhy,
                    M.NeedsBackingFieldButParentIsStatelessHow));
            }
            else if (element.TypeAnnotation != null && AnnotatedType == null)
            {
                context.Report(NewMessage(element, MessageSeverity.ProbablyWrongButCouldBeDesired, FResolveResult.ErrorMessage));
            }
            else if (Type is IConcreteTypeSymbol concreteType && concreteType.IsRefLikeType)
            {
                context.Report(NewMessage(element, MessageSeverity.ProbablyWrongButCouldBeDesired, "A ref struct can't be used in instance fields."));
            }
            else if (ViolatesImmutability())
            {
                context.Report(NewMessage(element, MessageSeverity.Error, "This field could mutate at runtime."));
            }
            else if (!IsUsed)
            {
                context.Report(NewMessage(element, MessageSeverity.Hint, "The field is not used."));
            }

            // A stored value is required, because InitialValue returns null without touching
            // FDeserializeFailReason when there is no value.
            if (element.Value != null && InitialValue == null && FDeserializeFailReason != null)
            {
                context.Report(NewMessage(Element, MessageSeverity.Error, FDeserializeFailReason));
            }

            // Instantiation errors of the type are reported whatever the chain above found.
            CompileHelpers.ReportInstantiationErrors(Type, UniqueId, context);

            base.CollectMessages(context);
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        #region Unused analysis

        protected override bool GetIsUnused()
        {
            if (!base.GetIsUnused()
                && Parent!.IsStateful
                && IsUsed
                && !Type.IsUnused
                && !(Type is IConcreteTypeSymbol s && s.IsRefLikeType))
            {
                // For a field that passes every check, the flag returned by
                // ReportInstantiationErrors, called here with no context and the default id,
                // decides the result.
                return CompileHelpers.ReportInstantiationErrors(Type, default, null);
            }

            return true;
        }

        #endregion

        private bool ViolatesImmutability()
        {
            // This applies only inside an immutable containing type, where any mutable field type
            // is a violation.
            return ContainingTypeIsImmutable && Type.IsMutable();
        }
    }
}
