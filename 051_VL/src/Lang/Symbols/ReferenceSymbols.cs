/*
 * Resolves model references against the symbol sources of a scope: type references named by name
 * plus optional container or assembly choices, and pin references. The generic base chooses where
 * to look. In fast mode it starts from the source and category remembered in the model. If that
 * yields nothing, Retry falls back to the constructor's source and then to the whole scope, and
 * Refine narrows several hits to the remembered category. The type reference class computes its
 * definition candidates, resolved symbol, error message and updated reference lazily, each cached
 * in a field. The pin reference class matches pin definitions by name, kind, modifier and data
 * type.
 */
using System;
using VL.Core.Utils;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Base for references whose model lists alternative choices; derived classes supply the
    /// candidate lookup and use Retry and Refine to turn a fast, remembered lookup into a full one
    /// when needed.
    /// </summary>
    public abstract class ChoiceBasedReferenceSymbol<T> : IChoiceBasedReferenceSymbol, IReferenceSymbol<T> where T : class, ICategorizableSymbol
    {
        public readonly IScope Scope;
        public readonly ChoiceBasedReference Model;
        /// <summary>
        /// Source passed to the constructor; it is the fallback for GetSymbolSource and the source
        /// used to build the category reference symbols.
        /// </summary>
        public readonly ISymbolSource SymbolSource;

        /// <summary>
        /// When false, Retry never widens the search to all symbols in the scope.
        /// </summary>
        protected readonly bool AllowStandardScope;

        /// <summary>
        /// Set by Retry: true when the remembered symbol source already produced candidates, in
        /// which case GetUpdatedReference and UpdatedReference report no update.
        /// </summary>
        protected bool FFoundFast;
        /// <summary>
        /// When true, found symbols are made scoped to Scope before being returned.
        /// </summary>
        protected bool Scoped;
        /// <summary>
        /// Default until CategoryReferences first computes it.
        /// </summary>
        ImmutableArray<ICategoryReferenceSymbol> FCategoryRefSymbols;

        public ChoiceBasedReferenceSymbol(IScope scope, ChoiceBasedReference model, bool scoped, ISymbolSource symbolSource, bool allowStandardScope = true)
        {
            Scope = scope ?? throw new System.ArgumentNullException(nameof(scope));
            Model = model ?? throw new System.ArgumentNullException(nameof(model));
            SymbolSource = symbolSource ?? throw new System.ArgumentNullException(nameof(symbolSource));
            Scoped = scoped;
            AllowStandardScope = allowStandardScope;
        }

        /// <summary>
        /// If set to true this flag will make sure that any call to GetSymbolSource that makes use of the LastSymbolSource will ignore it in case it points to a .vl file.
        /// We use this flag in cases where we are certain that we want the SymbolSource given at the constructor when all choice references to the .vl dependency fail.
        /// </summary>
        public bool IgnoreLastSymbolSourceIfNotForeign { get; set; }

        /// <summary>
        /// Any AssemblyReference choice decides the source on its own, falling back to
        /// Dummy.SymbolSource when the file is unknown. Otherwise, in fast mode, the model's
        /// remembered file is tried first and fallBack is used when it is null, ignored or not
        /// found. The result is then narrowed to one category. Example: with fast false and a
        /// full-name category reference "Main.Collections", fallBack is narrowed to that category.
        /// </summary>
        public ISymbolSource GetSymbolSource(bool fast, ISymbolSource fallBack)
        {
            foreach (var choice in Model.Choices)
                if (choice is AssemblyReference source)
                    return Scope.GetSymbolSourceForFile(source.Name, ExtendedScope) ?? Dummy.SymbolSource;

            string name = null;
            if (fast)
            {
                name = Model.LastSymbolSource;
                if (IgnoreLastSymbolSourceIfNotForeign && name != null && name.EndsWith(".vl", System.StringComparison.OrdinalIgnoreCase))
                    name = null;
            }
            // A remembered file name that the scope cannot resolve also falls back to fallBack.
            var symbolSource = name == null ? fallBack : Scope.GetSymbolSourceForFile(name, ExtendedScope) ?? fallBack;

            string category = null;
            if (fast)
                category = Model.LastCategoryFullName;

            // Without a remembered category, only the first full-name category reference is used
            // for narrowing; other container choices are checked later by Matches.
            if (category == null)
            {
                category = CategoryReferences
                    .OfType<FullNameCategoryReferenceSymbol>()
                    .Select(c => c.DotSeparatedString)
                    .FirstOrDefault();
            }

            if (category != null)
                symbolSource = symbolSource.SymbolSourceForCategoryOrDefault(category);

            return symbolSource;
        }

        /// <summary>
        /// Called with the candidates from the fast lookup. Non-empty input is returned unchanged
        /// and marks the reference as found fast. Empty input triggers a fresh lookup in the
        /// non-fast source and then, if allowed and still empty, in the whole scope plus local
        /// foreign symbols.
        /// </summary>
        protected ImmutableArray<Found<T>> Retry(ImmutableArray<Found<T>> candidates, Func<ISymbolSource, ImmutableArray<Found<T>>> getCandidates)
        {
            if (candidates.Any())
            {
                FFoundFast = true;
                return candidates;
            }

            // Remembered symbol source failed or we are resolving from scratch, so have to consider all
            FFoundFast = false;
            candidates = getCandidates(GetSymbolSource(false, SymbolSource));
            if (candidates.Any() || !AllowStandardScope)
                return candidates;
            return getCandidates(Scope.AllSymbolsInScopePlusLocalForeign);
        }

        /// <summary>
        /// Only applies when there are two or more candidates. If none of them lies in the
        /// remembered category, the full list is kept, so the ambiguity stays visible.
        /// </summary>
        protected ImmutableArray<Found<T>> Refine(ImmutableArray<Found<T>> candidates, bool autoChooseLastCategory)
        {
            if (autoChooseLastCategory && candidates.Many())
            {
                // Refine to last category reference
                var refinedCandidates = candidates.Where(c => c.Symbol.ParentCategory.Category.FullName == Model.LastCategoryFullName).ToImmutableArray();
                if (refinedCandidates.Any())
                    return refinedCandidates;
            }
            return candidates;
        }

        /// <summary>
        /// One symbol per container choice of the model, in choice order; non-container choices
        /// such as assembly references are skipped.
        /// </summary>
        public ImmutableArray<ICategoryReferenceSymbol> CategoryReferences
        {
            get
            {
                if (FCategoryRefSymbols.IsDefault)
                    return InterlockedHelper.Init(ref FCategoryRefSymbols, Compute());
                return FCategoryRefSymbols;
                ImmutableArray<ICategoryReferenceSymbol> Compute()
                {
                    var categories = Pooled.GetArrayBuilder<ICategoryReferenceSymbol>();
                    foreach (var c in Model.Choices)
                        if (c is IContainerReference container)
                            categories.Value.Add(ReferenceSymbolHelpers.CreateSymbol(container, SymbolSource));
                    return categories.ToImmutableAndFree();
                }
            }
        }

        ChoiceBasedReference IChoiceBasedReferenceSymbol.Model => Model;

        /// <summary>
        /// Lists only those of dependency, source file and category that differ between the current
        /// model and UpdatedReference, each as an old ----&gt; new line.
        /// </summary>
        public string GetUpdatedReferenceProsa(string refDescription)
        {
            var result = new StringBuilder("An updated " + refDescription + " is available. Press Ctrl-E to possibly improve lookup performance.");
            result.AppendLine(this.ResolvedSymbol.ToString());
            if (UpdatedReference.LastDependency != Model.LastDependency)
                result.AppendLine($"  dependency: {Model.LastDependency} ----> {UpdatedReference.LastDependency}");
            if (UpdatedReference.LastSymbolSource != Model.LastSymbolSource)
                result.AppendLine($"  found in: {Model.LastSymbolSource} ----> {UpdatedReference.LastSymbolSource}");
            if (UpdatedReference.LastCategoryFullName != Model.LastCategoryFullName)
                result.AppendLine($"  category: {Model.LastCategoryFullName} ----> {UpdatedReference.LastCategoryFullName}");
            return result.ToString();
        }

        /// <summary>
        /// Only the name is compared; kind, category and arguments are checked by the derived
        /// Matches.
        /// </summary>
        protected bool BasicsMatch(T symbol)
        {
            if (symbol.Name != Model.Name)
                return false;

            return true;
        }

        /// <summary>
        /// Returns null when the symbol was found fast, is a dummy, has no parent category, or when
        /// the remembered source, dependency and category already equal the given values. Otherwise
        /// it returns a clone carrying the new values.
        /// </summary>
        public virtual ChoiceBasedReference GetUpdatedReference(string lastSymbolSource, string lastDependency)
        {
            if (FFoundFast)
                return null;

            if (ResolvedSymbol.IsNotDummy())
            {
                var category = ResolvedSymbol.ParentCategory.Category?.FullName;
                if (category == null)
                    return null;

                if (Model.LastSymbolSource != lastSymbolSource
                    || Model.LastDependency != lastDependency
                    || Model.LastCategoryFullName != category)
                {
                    // A clone is updated so the Model held by this symbol keeps its old remembered
                    // values.
                    var updatedModel = Model.Clone() as ChoiceBasedReference;
                    updatedModel.LastSymbolSource = lastSymbolSource;
                    updatedModel.LastDependency = lastDependency;
                    updatedModel.LastCategoryFullName = category;
                    return updatedModel;
                }
            }
            return null;
        }

        /// <summary>
        /// If true various extension categories that have not been given explicitly can be found by the reference.
        /// </summary>
        protected abstract bool ExtendedScope { get; }
        public abstract ChoiceBasedReference UpdatedReference { get; }

        public abstract string ErrorMessage { get; }
        public abstract T ResolvedSymbol { get; }
        public abstract bool Success { get; }

    }

    /// <summary>
    /// Type reference that resolves a name, container choices and type arguments to a type
    /// definition, optionally applied to its arguments.
    /// </summary>
    public class ChoiceBasedTypeReferenceSymbol : ChoiceBasedReferenceSymbol<ITypeSymbol>, ITypeReferenceSymbol
    {
        /// <summary>
        /// The cast holds because the constructor only accepts a TypeReference.
        /// </summary>
        public new TypeReference Model => (TypeReference)base.Model;

        /// <summary>
        /// When true, the resolved symbol is the bare definition, and the argument-count check in
        /// GetErrorMessage is skipped.
        /// </summary>
        readonly bool DefinitionOnly;
        readonly bool AllowStaticTypes;

        protected override bool ExtendedScope => true;

        /// <summary>
        /// A null symbolSource is replaced by the scope's default source before the base
        /// constructor's null check runs.
        /// </summary>
        public ChoiceBasedTypeReferenceSymbol(IScope scope, TypeReference model, bool definitionOnly, bool scoped, ISymbolSource symbolSource = null, bool allowStandardScope = true, bool allowStaticTypes = true)
            : base(scope, model, scoped, symbolSource ?? ReferenceSymbolHelpers.GetDefaultSymbolSource(scope), allowStandardScope)
        {
            DefinitionOnly = definitionOnly;
            AllowStaticTypes = allowStaticTypes;
        }

        public override bool Success => ResolvedSymbol.IsNotDummy();

        /// <summary>
        /// Accepts a type only if its name matches, it is not static when static types are
        /// disallowed, every container choice contains it, and, for instances, each reference
        /// argument matches the instance argument at the same position. Example: reference
        /// Spread&lt;Int&gt; against instance Spread&lt;Int, 10&gt; checks only the first argument;
        /// a missing instance argument is passed as null.
        /// </summary>
        public bool Matches(ITypeSymbol typeSymbol)
        {
            if (!BasicsMatch(typeSymbol))
                return false;

            if (!AllowStaticTypes)
            {
                if (typeSymbol is IConcreteTypeSymbol concreteTypeSymbol && concreteTypeSymbol.IsStatic)
                    return false;
            }

            // With no container choices, All is true and the category filter accepts every type.
            if (!CategoryReferences.All(c => c.ContainsSymbol(typeSymbol)))
                return false;

            if (typeSymbol is ConcreteTypeInstanceSymbol instance)
            {
                var argNr = 0;
                foreach (var m in ArgumentSymbols)
                {
                    if (!m.Matches(instance.Arguments.ElementAtOrDefault(argNr++)))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Argument references are never definition-only and share this reference's scoping and
        /// source.
        /// </summary>
        IEnumerable<ITypeReferenceSymbol> GetArgumentSymbols()
        {
            foreach (var a in Model.TypeArguments)
                yield return ReferenceSymbolHelpers.CreateSymbol(a, Scope, false, Scoped, SymbolSource);
        }

        public ImmutableArray<ITypeReferenceSymbol> ArgumentSymbols
        {
            get
            {
                if (FArgumentSymbols.IsDefault)
                    return InterlockedHelper.Init(ref FArgumentSymbols, GetArgumentSymbols());
                else
                    return FArgumentSymbols;
            }
        }

        /// <summary>
        /// Lookup order: a type parameter of the scope with the same name wins, then a fixed
        /// definition stored in the model, and only then a name lookup through the remembered
        /// source with Retry and Refine.
        /// </summary>
        ImmutableArray<Found<ITypeSymbol>> GetDefinitionCandidates()
        {
            var typeParamter = Scope.TypeParameters.FirstOrDefault(p => Model.Name == p.Name);
            if (typeParamter != null)
            {
                return ImmutableArray.Create(new Found<ITypeSymbol>(() => typeParamter, SymbolSource));
            }

            var fixedDefinition = Model.FixedDefinition;
            if (!fixedDefinition.IsDefault)
            {
                if (Scoped)
                    fixedDefinition = fixedDefinition.MakeScoped(Scope);
                return ImmutableArray.Create(fixedDefinition);
            }

            // Fast mode, so the remembered file and category are tried first.
            var source = GetSymbolSource(true, SymbolSource);
            var result = ImmutableArray<Found<ITypeSymbol>>.Empty;
            if (source != null)
                result = GetDefinitionCandidates(source);
            return Refine(Retry(result, source => GetDefinitionCandidates(source)), autoChooseLastCategory: true); // Type declarations are unique, if there are multiple categories referenced then there was no exact match
        }

        /// <summary>
        /// Collects types with the model's name part from one source, ignoring inherited ones, and
        /// keeps those that pass Matches.
        /// </summary>
        ImmutableArray<Found<ITypeSymbol>> GetDefinitionCandidates(ISymbolSource symbolSource)
        {
            var boundSymbols = Pooled.GetArrayBuilder<Found<ITypeSymbol>>();

            using (var temp = Lookup<ITypeSymbol>.New())
            {
                symbolSource.GetTypes(temp, Model.Name.NamePart, inherited: false);
                foreach (var s in temp)
                {
                    var t = s.Symbol;
                    if (Matches(t))
                    {
                        boundSymbols.Value.Add(Scoped ? s.MakeScoped(Scope) : s);
                    }
                }

                return boundSymbols.ToImmutableAndFree();
            }
        }

        private ImmutableArray<Found<ITypeSymbol>> FDefinitionCanditates;
        public ImmutableArray<Found<ITypeSymbol>> DefinitionCandidates
        {
            get
            {
                if (FDefinitionCanditates.IsDefault)
                    return InterlockedHelper.Init(ref FDefinitionCanditates, GetDefinitionCandidates());
                return FDefinitionCanditates;
            }
        }

        ImmutableArray<ITypeReferenceSymbol> FArgumentSymbols;
        /// <summary>
        /// Computed once from ResolvedSymbol and cached; it is the empty string when the reference
        /// resolved.
        /// </summary>
        public override string ErrorMessage => FErrorMessage ?? (FErrorMessage = GetErrorMessage());
        string FErrorMessage;

        /// <summary>
        /// Distinguishes three cases by candidate count: several candidates list each with its
        /// source file and the file it was found via; exactly one candidate explains why applying
        /// type arguments failed; none reports not found.
        /// </summary>
        string GetErrorMessage()
        {
            var resolvedSymbol = ResolvedSymbol;
            if (resolvedSymbol == null || resolvedSymbol.IsDummy())
            {
                if (DefinitionCandidates.Many())
                {
                    var alternatives = new StringBuilder();
                    foreach (var a in DefinitionCandidates)
                    {
                        alternatives.AppendLine();
                        alternatives.Append($" {a.Symbol.GetInfoString(SymbolRendering.FullNameRendering)} in {a.Symbol.SymbolSource?.FileNameWithExtension} found via {a.FoundVia?.FileNameWithExtension}");
                    }

                    return "The reference is ambiguous: " + alternatives;
                }
                else if (DefinitionCandidates.One())
                {
                    // A type-parameter candidate is not concrete, so the as-cast yields null.
                    var def = DefinitionCandidates.Single().Symbol as IConcreteTypeSymbol;
                    if (def == null)
                        return $"Type reference {Model} resolved to a type parameter where a concrete type is needed: {DefinitionCandidates.Single().Symbol}.";
                    if (!DefinitionOnly)
                    {
                        if (def.Parameters.Length != ArgumentSymbols.Length)
                            return $"Type {def} has {def.Parameters.Length} parameter(s), for which type arguments need to be specified. The type reference has {ArgumentSymbols.Length} argument(s).";
                    }
                    if (ArgumentSymbols.Length > 1 && !def.TypeParametersAreExplicitIfAny)
                        return $"Type {def} has no explicit type paramters. It's type parameters are unordered. So we can't allow ordered type arguments.";
                    // This list is filled by GetApplication through its out parameter, which ran
                    // when ResolvedSymbol was read at the start of this method.
                    if (InvalidTypeConstraintsOnApplication != null)
                        return string.Join(System.Environment.NewLine, InvalidTypeConstraintsOnApplication.SelectMany(a => a.Messages.All).Select(m => m.What));
                    else
                        return string.Join(System.Environment.NewLine, ArgumentSymbols.Where(a => !a.Success).Select(a => a.ErrorMessage));
                }
                else
                    return "Not found: " + Model.GetBigInfoString();
            }

            return string.Empty;
        }

        List<TypeConstraint> InvalidTypeConstraintsOnApplication;
        /// <summary>
        /// Picky mode is used when the reference spells out type arguments. It requires explicit
        /// parameter order for more than one argument, an exact argument count and all arguments
        /// resolved before unifying. A null return marks the application as failed.
        /// </summary>
        ITypeSymbol GetApplication(IConcreteTypeSymbol def, bool picky)
        {
            if (def is null)
                return null;

            if (picky)
            {
                if (ArgumentSymbols.Length > 1 && !def.TypeParametersAreExplicitIfAny)
                    return null;
                if (def.Parameters.Length == ArgumentSymbols.Length)
                {
                    if (ArgumentSymbols.All(a => a.Success))
                    {
                        return def.UnifiyArgumentsAndCreateInstance(ArgumentSymbols.Select(a => a.ResolvedSymbol).ToArray(), out InvalidTypeConstraintsOnApplication);
                    }
                }
                return null;
            }
            else
            {
                // Allow prefix applications, e.g. Spread<Int> instead of Spread<Int, 10>
                // Also set defaults for unassigned type arguments, e.g. Spread<Int> --> Spread<Int, _ = 10>
                return def.SpecializeAndInstantiateIfNeccessary();
            }
        }

        /// <summary>
        /// A null result from GetApplication is not kept by the ?? cache, so GetResolvedSymbol runs
        /// again on the next access.
        /// </summary>
        ITypeSymbol FResolvedSymbol;
        public override ITypeSymbol ResolvedSymbol => FResolvedSymbol ?? (FResolvedSymbol = GetResolvedSymbol());
        ITypeSymbol GetResolvedSymbol()
        {
            // No candidate or several candidates give no single symbol, so the result is
            // Dummy.TypeSymbol and GetErrorMessage reports why.
            var typeSymbol = DefinitionCandidates.SingleOrDefaultIfNoneOrMany().Symbol;
            if (typeSymbol is null)
                return Dummy.TypeSymbol;
            // Type parameters and definition-only references return the definition itself;
            // concrete types are applied, picky only when the model lists type arguments.
            if (!DefinitionOnly && typeSymbol is IConcreteTypeSymbol)
                typeSymbol = GetApplication(typeSymbol as IConcreteTypeSymbol, ((TypeReference)Model).TypeArguments.Any());

            return typeSymbol;
        }

        Lazy<ChoiceBasedReference> FUpdatedReference;
        public override ChoiceBasedReference UpdatedReference
        {
            get
            {
                return InterlockedHelper.CacheNoLock(ref FUpdatedReference, () =>
                {
                    // Nothing to update when the remembered source already found the type.
                    if (FFoundFast)
                        return null;

                    var candidate = DefinitionCandidates.SingleOrDefaultIfNoneOrMany();
                    // Passes the file the symbol is defined in as the source, and the file it was
                    // found via as the dependency.
                    if (!candidate.IsDefault)
                        return GetUpdatedReference(candidate.Symbol.SymbolSource?.FileNameWithExtension, candidate.FoundVia?.FileNameWithExtension);
                    return null;
                });
            }
        }
    }

    /// <summary>
    /// Pin reference matched against the pins of node definitions, with an optional data type
    /// check.
    /// </summary>
    public class PinReferenceSymbol : IPinReferenceSymbol
    {
        public readonly IScope Scope;
        public readonly PinReference Model;
        public readonly ISymbolSource SymbolSource;

        /// <summary>
        /// Null when the model's data type is not an ITypeSymbolReference.
        /// </summary>
        readonly ITypeReferenceSymbol FDataTypeReferenceSymbol;

        VL.Model.PinReference IPinReferenceSymbol.Model => Model;
        IScope IPinReferenceSymbol.Scope => Scope;

        public PinReferenceSymbol(IScope document, PinReference model, ISymbolSource symbolSource = null)
        {
            Scope = document;
            Model = model;
            SymbolSource = symbolSource ?? ReferenceSymbolHelpers.GetDefaultSymbolSource(document);
            FDataTypeReferenceSymbol = Model.DataTypeReference is ITypeSymbolReference tr ? ReferenceSymbolHelpers.CreateSymbol(tr, Scope, false, true, SymbolSource) : null;
        }

        /// <summary>
        /// All four conditions must hold. The data type check is skipped when the model has no data
        /// type or the pin's type is unused.
        /// </summary>
        public bool Matches(IPinDefinitionSymbol pin)
        {
            return pin.Name == Model.Name &&
                pin.Kind.HasFlagFast(Model.Kind) &&
                pin.GetParameterModifier() == NormalizeModifierFromModel(Model.ParameterModifier) &&
                (Model.DataTypeReference is null || pin.Type.IsUnused || FDataTypeReferenceSymbol.Matches(pin.Type));
        }

        /// <summary>
        /// The InputPin flag selects the node's inputs, otherwise its outputs. The result is true
        /// as soon as any one pin matches.
        /// </summary>
        public bool Matches(INodeDefinitionSymbol node)
        {
            var pins = Model.Kind.HasFlagFast(ElementKind.InputPin) ? node.Inputs : node.Outputs;

            foreach (var pin in pins)
            {
                if (Matches(pin))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Model modifiers in and return are compared as None, so a pin reference stored with
        /// either still matches a pin whose modifier is None.
        /// </summary>
        private ParameterModifier NormalizeModifierFromModel(ParameterModifier modifier)
        {
            if (modifier == ParameterModifier.@in)
                return ParameterModifier.None;
            else if (modifier == ParameterModifier.@return)
                return ParameterModifier.None;
            else
                return modifier;
        }
    }
}
