using System.Collections.Immutable;
using System.Linq;
using VL.Core.Utils;
using VL.Model;
using VL.MutableModel;
using Patch = VL.MutableModel.Patch;
using Pin = VL.MutableModel.Pin;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// The master patch of a type.
    /// </summary>
    /// <remarks>
    /// Could be pooled and reused via an additional index -
    /// but then again performance has to be healthy without patch caching so no need to do it already now.
    /// </remarks>
    internal sealed class TypeMasterPatchSymbol : MasterPatchSymbol
    {
        readonly INodeDefinition FDefinition;

        public TypeMasterPatchSymbol(
            DocSymbols document,
            PatchedConcreteTypeSymbol containingType,
            INodeDefinition definition,
            IPatch patch)
            : base(document, containingType, patch, null)
        {
            FDefinition = definition;
        }

        internal override void ResolveReferences(Resolver resolver)
        {
            // One annotation per declared interface, keeping the original reference next to its
            // resolution.
            ImmutableArray<TypeAnnotation> GetSuperTypeAnnotations(Resolver f)
            {
                var anonymousAnnotationsObj = Pooled.GetArrayBuilder<TypeAnnotation>();
                var anonymousAnnotations = anonymousAnnotationsObj.Value;

                foreach (var typeRef in FDefinition.Interfaces)
                {
                    var resolved = f.ResolveType(typeRef, true);
                    anonymousAnnotations.Add(new TypeAnnotation(typeRef, resolved));
                }

                // Returns the builder to the pool; it must not be used after this.
                return Pooled.ToImmutableAndFree(anonymousAnnotationsObj);
            }

            // GetPatchDescription reads SuperTypeAnnotations. Before this assignment the array is
            // default, and enumerating a default ImmutableArray throws.
            SuperTypeAnnotations = GetSuperTypeAnnotations(resolver);

            base.ResolveReferences(resolver);
        }

        public new PatchedConcreteTypeSymbol Parent => (FParent as PatchedConcreteTypeSymbol)!;

        public override PatchedNodeSymbol? ParentNode => null;

        public override bool IsRoot => true;

        public ImmutableArray<TypeAnnotation> SuperTypeAnnotations { get; private set; }

        protected override IPatch? GetPatchDescription()
        {
            // Forward types get no description.
            if (FDefinition.Kind.IsAnyForwardType())
                return null;

            // Add a SubPatch to the master patch for every override
            var overrideable = CompileHelpers.GetOverridableOperations(SuperTypeAnnotations.Select(a => a.ResolvedType).OfType<IConcreteTypeSymbol>(), DocSymbols.PlatformTypes);
            // The description holds one sub-patch per overridable operation, named after it.
            var masterPatchDescription = new Patch(ElementKind.MasterPatchFlag, null, null);
            foreach (var o in overrideable)
            {
                // Operation variables symbols are not an IElement implementation, so we cant't use PatchDescription extension method
                // The described sub-patch variable would not contain its 0..n PinDescriptions.
                // Instead, we generate our own.
                var subPatchDescription = new Patch(ElementKind.SubPatchFlag, masterPatchDescription, o.Name!) { SupportsPins = true };

                // Later on when the dummy patch factory is run by the PatchCompiler the method symbol pins will be found
                foreach (var pinSymbol in o.GetPins())
                {
                    // State pins are skipped, so the sub-patch lists only the operation's other
                    // pins.
                    if (pinSymbol.IsState)
                        continue;
                    var typeRef = pinSymbol.Type;
                    subPatchDescription.Children.Add(new Pin(pinSymbol.Kind, subPatchDescription, pinSymbol.Name!)
                    {
                        TypeAnnotation = new TypeReference(typeRef),
                    });
                }
                masterPatchDescription.Children.Add(subPatchDescription);
            }
            return masterPatchDescription;
        }
    }
}
