/*
 * Turns language symbols into model references that can be stored and resolved again later. Types
 * go through ToTypeReference. A caller-supplied callback may answer first. Otherwise a concrete
 * type becomes a TypeReference with a name, optional category and assembly choices, and
 * recursively converted type arguments. A type parameter becomes a named reference, a wildcard, or
 * the reference of its single constraint. ToNodeReference builds a category-based reference for a
 * node definition; foreign definitions also get one choice per pin. Both the type path and the
 * node path then search the resolver for the symbol matching the uninstantiated definition and
 * sync to it, which is what sets kinds such as NativeTypeFlag.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Lang.Symbols;

namespace VL.Model
{
    public static class ReferenceToSymbol
    {
        /// <summary>
        /// useOriginalName picks OriginalCategory over ParentCategory. The category choice comes
        /// first. An assembly reference follows only when addAssemblyReference is true and the
        /// symbol's source is foreign; the node path passes false, so it yields just the category.
        /// </summary>
        static IEnumerable<IChoice> ContainingCategoryReference(this ICategorizableSymbol symbol, bool useOriginalName, bool addAssemblyReference = false)
        {
            var originalCategory = useOriginalName ? symbol.OriginalCategory : symbol.ParentCategory;

            yield return new FullNameCategoryReference(originalCategory.Category.FullName);

            // The parent assembly is still needed if it is foreign
            if (addAssemblyReference && symbol.SymbolSource.IsForeign)
                yield return new AssemblyReference(symbol.SymbolSource.FileNameWithExtension);
        }

        static ITypeSymbolReference ToTypeReferenceInternal(ITypeParameterSymbol type, Resolver resolver, Func<ITypeSymbol, ITypeSymbolReference> customAction, bool expandConstraints)
        {
            // A type parameter - return a reference to it
            if (type.IsExplicit)
                return new TypeParameterReference(type.Name);

            // Expand single constraints
            if (expandConstraints)
            {
                // Only a type parameter with exactly one constraint is expanded. The recursive
                // call passes expandConstraints false and keeps the default useOriginalName false.
                // So for T constrained to IFoo<U>, the result is an IFoo reference, and U inside
                // it is not expanded a second time.
                if (type.TypeConstraints.Length == 1)
                    return ToTypeReference(type.TypeConstraints[0].SinkType, resolver, customAction, false);
            }

            // By default a wildcard
            return new TypeParameterReference();
        }

        /// <summary>
        /// Returns null for Dummy types. Otherwise it builds a TypeReference whose name choice
        /// carries TypeFlag; the resolver lookup may later refine that kind.
        /// </summary>
        static ITypeSymbolReference ToTypeReferenceInternal(IConcreteTypeSymbol type, Resolver resolver, Func<ITypeSymbol, ITypeSymbolReference> customAction, bool expandConstraints, bool useOriginalName)
        {
            // Ignore dummies
            if (type is Dummy)
                return null;

            var tref = new TypeReference(useOriginalName ? type.OriginalName : type.Name, ElementKind.TypeFlag);

            // Scope lookups return generic definitions, so an instantiated type such as a list of
            // one element type is compared in its uninstantiated form.
            var uninstantiated = type.UninstantiateAndUnspecialize();

            // Try to find a resolved symbol for this reference - only then we're able to update the kind (e.g. NativeTypeFlag and such)
            foreach (var t in resolver.Scope.GetSymbols<IConcreteTypeSymbol>(tref.Name.NamePart, false, true))
            {
                // The first scope symbol equal to the definition wins, and its FoundVia is
                // recorded by SyncToSymbol; if none matches, the reference keeps its plain
                // TypeFlag kind.
                if (Equals(t.ResolvedSymbol, uninstantiated))
                {
                    tref.SyncToSymbol(t.ResolvedSymbol, t.FoundVia);
                    break;
                }
            }

            // Add category as choice - But only if we requested this kind of reference explicitly by using useOriginalName = true. Otherwise we expect just the normal node reference.
            if (useOriginalName)
            {
                // GetParentCategory(true) may be null, in which case the category choice is
                // created with a null full name.
                tref.AddChoice(new FullNameCategoryReference((type as ICategorizableSymbol).GetParentCategory(true)?.FullName));

                // The parent assembly is still needed if it is foreign
                if (type.SymbolSource.IsForeign)
                    tref.AddChoice(new AssemblyReference(type.SymbolSource.FileNameWithExtension));
            }

            // Add arguments
            tref.TypeArguments = type.Arguments.Select(a => ToTypeReference(a, resolver, customAction, expandConstraints, useOriginalName)).ToImmutableArray();

            return tref;
        }

        /// <summary>
        /// Tries customAction on every type, including type arguments reached recursively, and uses
        /// its result when non-null. Concrete types and type parameters go to the matching internal
        /// overload; any other symbol kind yields null.
        /// </summary>
        public static ITypeSymbolReference ToTypeReference(this ITypeSymbol type, Resolver resolver, Func<ITypeSymbol, ITypeSymbolReference> customAction = null, bool expandConstraints = false, bool useOriginalName = false)
        {
            var res = customAction?.Invoke(type);
            if (res != null)
                return res;

            if (type is IConcreteTypeSymbol concreteType)
                return ToTypeReferenceInternal(concreteType, resolver, customAction, expandConstraints, useOriginalName);

            if (type is ITypeParameterSymbol typeParameter)
                return ToTypeReferenceInternal(typeParameter, resolver, customAction, expandConstraints);

            return null;
        }

        /// <summary>
        /// The category choice is built without an assembly reference. Each pin then adds a
        /// PinReference carrying direction, data type and parameter modifier, so the reference can
        /// pick the right overload by signature.
        /// </summary>
        private static ChoiceBasedNodeReference ToNodeReferenceWithPinChoices(INodeDefinitionSymbol nodeDefSymbol, Resolver resolver, bool useOriginalName, ElementKind? filter = null)
        {
            // Create the reference
            var nodRef = new ChoiceBasedNodeReference(
                nodeDefSymbol.Name,
                ElementKind.OperationNode,
                nodeDefSymbol.ContainingCategoryReference(useOriginalName, false)
                );

            foreach (var pin in nodeDefSymbol.GetPins())
            {
                var pinRef = new PinReference(pin.Name);
                pinRef.Kind = pin.IsInput ? ElementKind.Input : ElementKind.Output;
                // The pin type is converted without customAction or constraint expansion, but with
                // the same useOriginalName as the node.
                pinRef.DataTypeReference = pin.Type.ToTypeReference(resolver, useOriginalName: useOriginalName);
                pinRef.ParameterModifier = pin.GetParameterModifier();
                nodRef.AddChoice(pinRef);
            }

            return nodRef;
        }

        private static ChoiceBasedNodeReference ToNodeReferenceInternal(INodeDefinitionSymbol definition, Resolver resolver, ElementKind? filter = null)
        {
            // With a filter, the first application kind containing that flag is chosen; without
            // one, the first kind is chosen. If none qualifies, FirstOrDefault yields the enum's
            // default value.
            var kind = definition.ApplicationKinds.FirstOrDefault(x => !filter.HasValue || x.HasFlag(filter.Value));
            var nodRef = new ChoiceBasedNodeReference(definition.Name, kind, new IChoice[] { new FullNameCategoryReference(definition.ParentCategory.Category.FullName) });

            // Normalize the symbol to add type / assembly annotations if needed
            NodeRefHelpers.NormalizeNodeReferenceOnCreation(nodRef, definition);

            return nodRef;
        }

        public static ChoiceBasedNodeReference ToNodeReference(this INodeDefinitionSymbol nodeDefSymbol, Resolver resolver, ElementKind? filter = null)
        {
            // Foreign definitions always go through the pin-choice path with original names; all
            // others use the plain category path.
            var nodRef = nodeDefSymbol.IsForeign ? ToNodeReferenceWithPinChoices(nodeDefSymbol, resolver, true, filter) : ToNodeReferenceInternal(nodeDefSymbol, resolver, filter);
            var uninstantiated = nodeDefSymbol.UninstantiateAndUnspecialize();

            // Candidates are compared in uninstantiated form, but SyncToSymbol receives the
            // original nodeDefSymbol; the loop stops at the first match.
            foreach (var (symbol, knownVia, _) in resolver.GetCandidates(nodRef, true))
            {
                if (Equals(symbol, uninstantiated))
                {
                    nodRef.SyncToSymbol(nodeDefSymbol, knownVia);
                    break;
                }
            }

            return nodRef;
        }
    }
}
