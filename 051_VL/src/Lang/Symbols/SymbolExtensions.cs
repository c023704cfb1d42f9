/*
 * Extension methods and renderers for querying VL symbols, turning them into identifiers for
 * textual code, and writing them out as display text. The helpers find symbols by name and resolve
 * an element's scope. For that they prefer the scope of the resolver on the element's build item
 * and fall back to the document's default scope. They also walk category chains and supertype
 * hierarchies, work out default values and build messages. SymbolRendering is an immutable bundle
 * of flags, a remaining parent depth and an element-part hint; its With* methods return adjusted
 * copies. The renderer classes read it while appending into a shared StringBuilder, and each
 * override appends its own text before the base class adds the optional source and age suffixes.
 * DetailedMessage resolves a Message to its document path and its top-level definition.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Text;
using VL.AppServices.Hotswap;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Logging;
using VL.Lib.Collections;
using VL.Model;
using VL.UI.Core;

namespace VL.Lang.Symbols
{
    public static class SymbolExtensions
    {
        /// <summary>
        /// The first symbol with the given name; null if there is none.
        /// </summary>
        public static T GetByName<T>(this ImmutableArray<T> symbols, string name) where T : class, INamedSymbol
            => symbols.FirstOrDefault(s => s.Name == name);

        /// <summary>
        /// The assignment sits inside the expression, so the out value is null whenever false is
        /// returned; with duplicate names the first match wins, as in GetByName.
        /// </summary>
        public static bool TryGetByName<T>(this ImmutableArray<T> symbols, string name, out T symbol) where T : class, INamedSymbol
            => (symbol = symbols.GetByName(name)) != null;

        /// <summary>
        /// The documentation of a definition or pin, where the symbol carries one (VL.Core.IInfo / ITaggedInfo).
        /// </summary>
        extension(IDefinitionSymbol symbol)
        {
            // Null when the symbol does not implement IInfo, so callers must handle a missing
            // summary or remarks.
            public string? Summary => (symbol as VL.Core.IInfo)?.Summary;
            public string? Remarks => (symbol as VL.Core.IInfo)?.Remarks;
            // Falls back to an empty array rather than null, so the result can be enumerated
            // without a check.
            public ImmutableArray<string> Tags => (symbol as VL.Core.ITaggedInfo)?.Tags ?? ImmutableArray<string>.Empty;
        }

        /// <summary>
        /// Pins expose only Summary and Remarks here; no Tags member is offered for them.
        /// </summary>
        extension(IPinDefinitionSymbol symbol)
        {
            public string? Summary => (symbol as VL.Core.IInfo)?.Summary;
            public string? Remarks => (symbol as VL.Core.IInfo)?.Remarks;
        }

        /// <summary>
        /// The same items typed as their base type (no copy).
        /// </summary>
        public static ImmutableArray<TBase> CastUp<TDerived, TBase>(this ImmutableArray<TDerived> items) where TDerived : class, TBase
            => ImmutableArray<TBase>.CastUp(items);

        /// <summary>
        /// Without an explicit compilation the solution's current compilation is used; passing one
        /// lets a caller query that compilation's document symbols instead.
        /// </summary>
        public static DocSymbols GetDocSymbols(this Element element, PreCompilation compilation = null)
        {
            compilation ??= element.Solution.Compilation;
            return compilation.GetDocSymbols(element.Document);
        }

        /// <summary>
        /// Resolves in two stages: first the resolver scope of the build item for the element's own
        /// or enclosing definition, then the document's default scope.
        /// </summary>
        public static Scope GetScope(this Element element, PreCompilation compilation = null)
        {
            compilation ??= element.Solution.Compilation;
            // Try to get a precise scope for that definition
            if (element.SelfOrParentDefinition is { } definition && compilation.GetBuildItem(definition)?.Resolver.Scope is { } scope)
            {
                // This scope belongs to the specific definition, so it is more precise than the
                // document-wide default.
                return scope;
            }
            // Ends in Scope.Empty when neither the build item nor the document symbols yield a
            // scope, so the result is never null.
            return element.GetDocSymbols(compilation)?.DefaultScope ?? Scope.Empty;
        }

        /// <summary>
        /// Builds a fresh Resolver on each call over the scope chosen by GetScope.
        /// </summary>
        public static Resolver GetResolver(this Element element, PreCompilation compilation = null)
        {
            return new Resolver(element.GetScope(compilation));
        }

        /// <summary>
        /// Null both for a null hub and for a symbol that is not an IDataHubSymbol.
        /// </summary>
        public static IDataHubSymbol? DataHubSymbol(this DataHub? hub)
        {
            return hub?.GetSymbol() as IDataHubSymbol;
        }

        /// <summary>
        /// The element type comes from the pin's type arguments: index 0 for an enumeration group
        /// and index 1 for a dictionary group, which is the value type, for example Float32 for a
        /// Dictionary&lt;String, Float32&gt;. The result is null for any other group kind, a
        /// non-concrete type or too few arguments, because ElementAtOrDefault returns null instead
        /// of throwing.
        /// </summary>
        internal static ITypeSymbol? GetElementTypeFromPinGroup(this IPinDefinitionSymbol pin)
        {
            // We can know this only by looking at the type

            var concreteType = pin.Type as IConcreteTypeSymbol;

            switch (pin.PinGroupKind)
            {
                case PinGroupKind.Enumeration:
                    return concreteType?.Arguments.ElementAtOrDefault(0);
                case PinGroupKind.Dictionary:
                    return concreteType?.Arguments.ElementAtOrDefault(1);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Recurses along UnspecializedVersion until a symbol has none and returns that last
        /// symbol. For a chain A → B → C where C has no unspecialized version, C returns itself, B
        /// returns C and A returns C.
        /// </summary>
        public static IPinDefinitionSymbol UninstantiateAndUnspecialize(this IPinDefinitionSymbol pin)
        {
            // Uninstantiate
            var generic = pin.UnspecializedVersion;
            // Unspecialize
            var unspec = generic?.UninstantiateAndUnspecialize();
            // Probably already an uninstantiated and unspecialized symbol
            return unspec ?? pin;
        }

        /// <summary>
        /// Reads the original category or the current parent category and yields null when the
        /// chosen reference is null.
        /// </summary>
        public static Category? GetParentCategory(this ICategorizableSymbol symbol, bool useOriginalCategory) => (useOriginalCategory ? symbol.OriginalCategory : symbol.ParentCategory)?.Category;

        /// <summary>
        /// Will not return the smell of <paramref name="symbol"/> and in fact all other categories considering smell. 
        /// </summary>
        public static IEnumerable<Category> GetAllCategories(this ICategorizableSymbol symbol, bool useOriginalCategory = false)
        {
            // Lazily yields from the nearest category outward and stops before Root, so Root is
            // never part of the result. For a symbol in category X.Y this yields Y, then X.
            var category = GetParentCategory(symbol, useOriginalCategory);
            while (category != null && category != Category.Root)
            {
                yield return category;
                category = category.ParentCategory;
            }
        }

        /// <summary>
        /// ORs the symbol's smell into the given smell, then walks up the parents carrying that
        /// combined smell. Walking stops at Root or at the first entry already in seen. The set is
        /// changed as the sequence is enumerated, so sharing one set across calls yields each entry
        /// only once overall.
        /// </summary>
        public static IEnumerable<CategoryAndSmell> CollectCategories(this ICategorizableSymbol symbol, CategoryAndSmell category, HashSet<CategoryAndSmell> seen)
        {
            var cat = new CategoryAndSmell(category.Category, category.Smell | symbol.Smell);
            while (cat != null && !cat.Category.IsRoot && seen.Add(cat))
            {
                yield return cat;
                cat = new CategoryAndSmell(cat.Category.ParentCategory, cat.Smell);
            }
        }

        /// <summary>
        /// Hidden is tested first, so a symbol that is both hidden and internal depends only on
        /// includeHidden. For example, with isFriend true and includeHidden false it is not
        /// visible.
        /// </summary>
        public static bool IsVisible(this ICategorizableSymbol symbol, bool isFriend = false, bool includeHidden = false)
        {
            var smell = symbol.Smell;

            if (smell.IsHidden())
                return includeHidden;
            if (smell.IsInternal())
                return isFriend;

            return true;
        }

        /// <summary>
        /// Uses the metadata name unchanged, with no operator or character replacement; only an
        /// empty name becomes "__auto".
        /// </summary>
        public static string GetNameForTextualCode(this INamedSymbol symbol)
        {
            var metadataName = symbol.MetadataName;
            if (string.IsNullOrEmpty(metadataName))
            {
                return "__auto";
            }
            return metadataName;
        }

        /// <summary>
        /// Joins the converted name and version with an underscore. Name "Foo" with version "2.0"
        /// gives "Foo__2_0": the version starts with a digit, so it gets a leading '_', and its '.'
        /// becomes '_'.
        /// </summary>
        public static string GetNameForTextualCode(this NameAndVersion name)
        {
            var nameString = name.NamePart.GetNameForTextualCode();

            if (name.HasVersion)
            {
                return nameString + "_" + name.VersionPart.GetNameForTextualCode();
            }

            return nameString;
        }

        /// <summary>
        /// A name that is exactly an operator gets a word such as "OperatorPlus". Any other name is
        /// changed character by character, so "A+B" becomes "APB".
        /// </summary>
        public static string GetNameForTextualCode(this string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return "__auto";
            }

            var newName = ReplaceOperators(name);
            // Every operator in the table maps to a different string, so inequality here means an
            // operator was matched.
            if (newName != name)
            {
                return newName;
            }

            return ReplaceSpecialChars(name);
        }

        /// <summary>
        /// The builder is created only once something changes, so an input that needs no change
        /// comes back as the same string without an allocation.
        /// </summary>
        private static string ReplaceSpecialChars(string value)
        {
            StringBuilder sb = null;
            int offset = 0;

            // A name like "3D View" becomes "_3D_View": the prefix is added first and the space is
            // then replaced.
            if (value.Length > 0 && char.IsDigit(value[0]))
            {
                // First character can't be a digit so prefix
                sb = new StringBuilder(value.Length + 1);
                sb.Append('_');
                sb.Append(value);
                // Shifts every later index by one so replacements land on the right character
                // after the '_' prefix.
                offset = 1;
            }

            for (int i = 0; i < value.Length; i++)
            {
                if (ReplaceSpecialChar(value[i], out var replacement))
                {
                    // Replacements swap one character for one, so the length and the index
                    // alignment stay fixed. The builder is created here only when no digit prefix
                    // was added.
                    sb ??= new StringBuilder(value);
                    sb[i + offset] = replacement;
                }
            }

            return sb?.ToString() ?? value;
        }

        /// <summary>
        /// Only whole-name matches count. A combination missing from the table, such as "==", falls
        /// through to per-character replacement and becomes "EE".
        /// </summary>
        private static string ReplaceOperators(string value)
        {
            // Special handling for operators
            switch (value)
            {
                case "+": return "OperatorPlus";
                case "-": return "OperatorMinus";
                case "*": return "OperatorMultiply";
                case "/": return "OperatorDivide";
                case "=": return "OperatorEquals";
                case "!": return "OperatorNot";
                case "<": return "OperatorLess";
                case ">": return "OperatorGreater";
                case "<=": return "OperatorLessThan";
                case ">=": return "OperatorGreaterThan";
                case "&": return "OperatorBitwiseAnd";
                case "|": return "OperatorBitwiseOr";
                case "^": return "OperatorBitwiseExclusiveOr";
                case "~": return "OperatorBitwiseNegate";
                case "?": return "OperatorConditional";
                case "??": return "OperatorNullCoalescing";
                case "??=": return "OperatorNullCoalescingAssignment";
            }

            return value;
        }

        /// <summary>
        /// Returns false and echoes the character for anything not listed, which leaves letters,
        /// digits and '_' untouched.
        /// </summary>
        private static bool ReplaceSpecialChar(char value, out char replacement)
        {
            switch (value)
            {
                case '"':
                case '\'':
                case '`':
                case ' ':
                case '´':
                case '[':
                case ']':
                case '(':
                case ')':
                case '{':
                case '}':
                case '#':
                case ':':
                case ';':
                case ',':
                case '.':
                case '@':
                    replacement = '_';
                    return true;
                // Operator characters map to distinct letters rather than '_', so "a<b" and "a>b"
                // stay different ("aLb" and "aGb") instead of both becoming "a_b".
                case '<':
                    replacement = 'L';
                    return true;
                case '>':
                    replacement = 'G';
                    return true;
                case '+':
                    replacement = 'P';
                    return true;
                case '-':
                    replacement = 'M';
                    return true;
                case '*':
                    replacement = 'S';
                    return true;
                case '/':
                    replacement = 'D';
                    return true;
                case '=':
                    replacement = 'E';
                    return true;
                case '!':
                    replacement = 'N';
                    return true;
                case '&':
                    replacement = 'A';
                    return true;
                case '?':
                    replacement = 'Q';
                    return true;
                case '|':
                    replacement = 'O';
                    return true;
                case '~':
                    replacement = 'T';
                    return true;

                // All others
                default:
                    replacement = value;
                    return false;
            }
        }

        /// <summary>
        /// Returns the default value of the given symbol or null if there isn't one.
        /// </summary>
        public static CompileTimeValue? GetDefaultValue(this IDataHubSymbol hub)
        {
            // First check explicit default given in the code
            if (hub is IPinSymbol pin && pin.DefaultValue != null)
                return pin.DefaultValue;

            // On pins which have a concrete type default to the types default value
            if (hub.SinkType is IConcreteTypeSymbol type)
                return CompileTimeValue.Default(type);

            // Reached when no explicit pin default exists and the sink type is not concrete.
            return null;
        }

        /// <summary>
        /// Returns the default value of the given type.
        /// Returns null if type is no concrete type.
        /// </summary>
        public static CompileTimeValue? GetDefaultValue(this ITypeSymbol type)
        {
            // Only concrete types have a computable default; any other type symbol yields null.
            if (type is IConcreteTypeSymbol cts)
            {
                return CompileTimeValue.Default(cts);
            }
            return null;
        }

        /// <summary>
        /// The raw walk can repeat a type reached along two paths, for example two interfaces that
        /// extend the same one; Distinct keeps its first occurrence.
        /// </summary>
        public static IEnumerable<IConcreteTypeSymbol> GetAllSuperTypes(this ITypeSymbol type) => type.DoComputeAllSuperTypes().Distinct();

        /// <summary>
        /// The type itself comes first and is not checked against its supertypes.
        /// </summary>
        public static IEnumerable<IConcreteTypeSymbol> GetSelfAndAllSuperTypes(this IConcreteTypeSymbol type)
        {
            yield return type;
            foreach (var super in type.GetAllSuperTypes())
                yield return super;
        }

        /// <summary>
        /// Follows only non-interface supertypes, depth first. Interfaces, and anything reachable
        /// only through them, are left out, and no deduplication is done.
        /// </summary>
        public static IEnumerable<IConcreteTypeSymbol> GetSelfAndBaseClasses(this IConcreteTypeSymbol type)
        {
            yield return type;
            foreach (var super in type.DirectSuperTypes)
                if (!super.IsInterface)
                    foreach (var s in super.GetSelfAndBaseClasses())
                        yield return s;
        }

        /// <summary>
        /// Yields all direct supertypes of a level before recursing into each of them. For C with
        /// direct supertypes S1 and S2, the order is S1, S2, then S1's ancestors, then S2's
        /// ancestors.
        /// </summary>
        private static IEnumerable<IConcreteTypeSymbol> DoComputeAllSuperTypes(this ITypeSymbol type)
        {
            foreach (var super in type.DirectSuperTypes)
            {
                yield return super;
            }
            foreach (var super in type.DirectSuperTypes)
                foreach (var s in DoComputeAllSuperTypes(super))
                    yield return s;
        }

        /// <summary>
        /// Looks the type's UniqueId up in the static TypeTracker registry; null when no tracker is
        /// registered for it.
        /// </summary>
        public static TypeTracker? GetTypeTracker(this IConcreteTypeSymbol type)
        {
            var uid = type.UniqueId;
            if (TypeTracker.TypeTrackers.TryGetValue(uid, out var tracker))
                return tracker;
            return null;
        }

        /// <summary>
        /// Uses the symbol's own id as the message location.
        /// </summary>
        public static Message CreateMessage(
            this ISymbol symbol,
            MessageSeverity severity,
            string what,
            string why = "",
            string how = "",
            string ignore = "",
            bool? flowToParent = null,
            bool isFollowUp = false,
            LogSource source = LogSource.Editor)
        {
            return symbol.CreateMessage(symbol.UniqueId, severity, what, why, how, ignore, flowToParent, isFollowUp, source);
        }

        /// <summary>
        /// Lets the message point at another location while still carrying the symbol that reported
        /// it.
        /// </summary>
        internal static Message CreateMessage(
            this ISymbol symbol,
            UniqueId location,
            MessageSeverity severity,
            string what,
            string why = "",
            string how = "",
            string ignore = "",
            bool? flowToParent = null,
            bool isFollowUp = false,
            LogSource source = LogSource.Editor)
        {
            return new Message(location, severity, what, why, how, ignore, flowToParent, isFollowUp, source, symbol);
        }
    }

    /// <summary>
    /// Describes how to render a category, a symbol or anything else to text. Use the static rendering instances rather than creating your own instance.
    /// </summary>
    public class SymbolRendering
    {
        /// <summary>
        /// The constructor is private, so instances come only from the static fields below and from
        /// the With* methods.
        /// </summary>
        SymbolRendering(Flags flags, int toBeIncludedParents, ElementPart elementPart)
        {
            FFlags = flags;
            FToBeIncludedParents = toBeIncludedParents;
            FElementPart = elementPart;
        }

        /// <summary>
        /// Used by SelectPart, where Undecided behaves like IncomingPart.
        /// </summary>
        public enum ElementPart
        {
            Undecided,
            IncomingPart,
            OutgoingPart,
        }

        /// <summary>
        /// Bit flags combined with '|'; each property below tests its own bit.
        /// </summary>
        [Flags]
        public enum Flags
        {
            // If there is only one constaint, INode`<Base> will be rendered as INode`1 with additional infos on type parameter underneath the node
            DoNotAbbreviateSingleConstraintTypeParams = 1,
            // Adds info how many type params are fixated (e.g. <> or <T>) when rendering an interface or class
            IncludeSpezalizations = 2,

            // Adds specializations of nodes enclosd in "{}" (either semicolon seperated list or ". delegate")
            IncludeNodeSpezalizations = 4,

            // Adds number parameters when rendering nodes
            IncludeParameterCount = 8,

            // Prefixes the result with parent name (as appropriate). Related to ToBeIncludedParents
            ParentsFirst = 16,

            ShowParameterConstraints = 32,

            AnotherRenderingStyle = 64,

            RenderTypeExtra = 128,
            RenderCategoryInSquareBrackets = 256,
            ShortArrays = 512,
            IncludePins = 1024,
            IncludeSymbolSource = 2048,
            IncludeSymbolAge = 4096,
            IncludeSmell = 8192,
            ExcludeHiddenSmell = 16384,
            /// <summary>
            /// Default leaves out parents-first, parameter counts, node specializations, pins,
            /// symbol source and symbol age.
            /// </summary>
            Default = IncludeSpezalizations | ShowParameterConstraints | AnotherRenderingStyle | RenderTypeExtra | RenderCategoryInSquareBrackets | IncludeSmell,

            /// <summary>
            /// FullName adds to Default the parent prefix, the parameter count and unabbreviated
            /// single-constraint type parameters.
            /// </summary>
            FullName = Default | ParentsFirst | IncludeParameterCount | DoNotAbbreviateSingleConstraintTypeParams,
        }

        readonly Flags FFlags;
        /// <summary>
        /// Counts the parent category levels still to be rendered. Renderers show a parent only
        /// while it is above zero, so -1 and 0 both mean none and Int32.MaxValue means no practical
        /// limit.
        /// </summary>
        readonly int FToBeIncludedParents;
        readonly ElementPart FElementPart;

        public bool DoNotAbbreviateSingleConstraintTypeParams => HasFlag(Flags.DoNotAbbreviateSingleConstraintTypeParams);

        public bool IncludeSpezalizations => HasFlag(Flags.IncludeSpezalizations);

        public bool IncludeNodeSpezalizations => HasFlag(Flags.IncludeNodeSpezalizations);

        public bool IncludeParameterCount => HasFlag(Flags.IncludeParameterCount);
        public bool ParentsFirst => HasFlag(Flags.ParentsFirst);
        public bool ShowParameterConstraints => HasFlag(Flags.ShowParameterConstraints);
        public bool AnotherRenderingStyle => HasFlag(Flags.AnotherRenderingStyle);
        public bool RenderTypeExtra => HasFlag(Flags.RenderTypeExtra);
        public bool RenderCategoryInSquareBrackets => HasFlag(Flags.RenderCategoryInSquareBrackets);
        public bool ShortArrays => HasFlag(Flags.ShortArrays);

        public bool IncludePins => HasFlag(Flags.IncludePins);
        public bool IncludeSymbolSource => HasFlag(Flags.IncludeSymbolSource);
        public bool IncludeSymbolAge => HasFlag(Flags.IncludeSymbolAge);
        public bool IncludeSmell => HasFlag(Flags.IncludeSmell);
        public bool ExcludeHiddenSmell => HasFlag(Flags.ExcludeHiddenSmell);
        public int ToBeIncludedParents => FToBeIncludedParents;

        /// <summary>
        /// The instance is never changed after construction, so handing back the same object when
        /// nothing differs avoids an allocation.
        /// </summary>
        public SymbolRendering WithFlags(SymbolRendering.Flags value)
        {
            if (value == FFlags)
                return this;
            return new SymbolRendering(value, FToBeIncludedParents, FElementPart);
        }

        /// <summary>
        /// Clears every bit set in value, so passing ParentsFirst | IncludePins clears both flags.
        /// </summary>
        public SymbolRendering WithoutFlag(SymbolRendering.Flags value)
        {
            var newFlags = FFlags & (~value);
            return WithFlags(newFlags);
        }

        public SymbolRendering WithToToBeIncludedParents(int value)
        {
            if (value == FToBeIncludedParents)
                return this;
            return new SymbolRendering(FFlags, value, FElementPart);
        }

        /// <summary>
        /// Used before rendering a parent category. From ShortNodeDefRendering's 1 this gives 0, so
        /// the parent appears without its own parents.
        /// </summary>
        public SymbolRendering ForParent()
        {
            return WithToToBeIncludedParents(FToBeIncludedParents - 1);
        }
        public SymbolRendering WithParentsFirst(bool value) => WithFlags(value ? FFlags | Flags.ParentsFirst : FFlags & ~Flags.ParentsFirst);
        public SymbolRendering WithIncludeParameterCount(bool value) => WithFlags(value ? FFlags | Flags.IncludeParameterCount : FFlags & ~Flags.IncludeParameterCount);

        /// <summary>
        /// Unlike the flag setters, these three always allocate, even when the part is unchanged.
        /// </summary>
        public SymbolRendering WithIncomingElementPart() => new SymbolRendering(FFlags, FToBeIncludedParents, ElementPart.IncomingPart);
        public SymbolRendering WithOutgoingElementPart() => new SymbolRendering(FFlags, FToBeIncludedParents, ElementPart.OutgoingPart);
        public SymbolRendering WithPartHint(ElementPart partHint) => new SymbolRendering(FFlags, FToBeIncludedParents, partHint);
        public SymbolRendering WithIncludePins(bool value) => WithFlags(value ? FFlags | Flags.IncludePins : FFlags & ~Flags.IncludePins);
        public SymbolRendering WithIncludeSymbolSource(bool value) => WithFlags(value ? FFlags | Flags.IncludeSymbolSource : FFlags & ~Flags.IncludeSymbolSource);
        public SymbolRendering WithIncludeSymbolAge(bool value) => WithFlags(value ? FFlags | Flags.IncludeSymbolAge : FFlags & ~Flags.IncludeSymbolAge);
        public SymbolRendering WithIncludeSmell(bool value) => WithFlags(value ? FFlags | Flags.IncludeSmell : FFlags & ~Flags.IncludeSmell);
        public SymbolRendering WithExcludeHiddenSmell(bool value) => WithFlags(value ? FFlags | Flags.ExcludeHiddenSmell : FFlags & ~Flags.ExcludeHiddenSmell);
        public SymbolRendering WithShowParameterConstraints(bool value) => WithFlags(value ? FFlags | Flags.ShowParameterConstraints : FFlags & ~Flags.ShowParameterConstraints);
        public SymbolRendering WithDoNotAbbreviateSingleConstraintTypeParams(bool value) => WithFlags(value ? FFlags | Flags.DoNotAbbreviateSingleConstraintTypeParams : FFlags & ~Flags.DoNotAbbreviateSingleConstraintTypeParams);

        /// <summary>
        /// Returns a for Undecided and IncomingPart and b for OutgoingPart; any other value,
        /// reachable only through a cast, throws.
        /// </summary>
        public T SelectPart<T>(T a, T b)
        {
            switch (this.FElementPart)
            {
                case ElementPart.Undecided:
                case ElementPart.IncomingPart:
                    return a;

                case ElementPart.OutgoingPart:
                    return b;

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Every bit of flag must be set, so a combined value such as Default is true only when all
        /// of its bits are present.
        /// </summary>
        private bool HasFlag(Flags flag) => (FFlags & flag) == flag;

        /// <summary>
        /// Same settings as DefaultRendering but a separate instance.
        /// </summary>
        public static readonly SymbolRendering IDRendering = new SymbolRendering(Flags.Default, Int32.MaxValue, ElementPart.Undecided);

        public static readonly SymbolRendering DefaultRendering = new SymbolRendering(Flags.Default, Int32.MaxValue, ElementPart.Undecided);

        /// <summary>
        /// Good for showing as node in graph or caption in collections
        /// </summary>
        public static readonly SymbolRendering ShortNodeDefRendering = new SymbolRendering(Flags.Default, 1, ElementPart.Undecided);

        /// <summary>
        /// A parent depth of -1 keeps the category out, and IncludeSmell is absent, so no smell is
        /// appended.
        /// </summary>
        public static readonly SymbolRendering ConcreteTypeRendering = new
            SymbolRendering(
            Flags.IncludeSpezalizations
            | Flags.ShowParameterConstraints
            | Flags.AnotherRenderingStyle
            | Flags.RenderTypeExtra
            | Flags.RenderCategoryInSquareBrackets,
            -1,
            ElementPart.Undecided
        );

        /// <summary>
        /// Same flags as ConcreteTypeRendering; a depth of 0 also shows no parent.
        /// </summary>
        public static readonly SymbolRendering ParameterRendering = new
            SymbolRendering(
            Flags.IncludeSpezalizations
            | Flags.ShowParameterConstraints
            | Flags.AnotherRenderingStyle
            | Flags.RenderTypeExtra
            | Flags.RenderCategoryInSquareBrackets,
            0,
            ElementPart.Undecided
        );

        public static readonly SymbolRendering FullNameRendering = new SymbolRendering(Flags.FullName, Int32.MaxValue, ElementPart.Undecided);

        /// <summary>
        /// Rendering for Printing, Comparing and Addressing of specialized Nodes (Categories)
        /// </summary>
        public static readonly SymbolRendering SpecializedNodeRendering = new
            SymbolRendering(
            Flags.IncludeSpezalizations
            | Flags.IncludeNodeSpezalizations
            | Flags.ShowParameterConstraints
            | Flags.AnotherRenderingStyle
            | Flags.RenderTypeExtra
            | Flags.RenderCategoryInSquareBrackets,
            -1,
            ElementPart.Undecided
        );
    }

    /// <summary>
    /// Configured by setting Symbol, and Scope where needed, before calling AppendToRendering.
    /// Subclasses shadow Symbol with a typed cast that is null when the symbol has another kind.
    /// </summary>
    public class SymbolRenderer
    {
        public ISymbol? Symbol { get; set; }

        public Scope? Scope { get; set; }

        /// <summary>
        /// Appends only trailing suffixes; Symbol must be set when IncludeSymbolSource is on,
        /// because it is dereferenced.
        /// </summary>
        public virtual void AppendToRendering(SymbolRendering r, StringBuilder b)
        {
            if (r.IncludeSymbolSource && Symbol.SymbolSource is not null)
            {
                b.Append($" in {Symbol.SymbolSource}");
            }

            // The age is appended only for patched symbols and is read from their document's
            // compilation.
            if (r.IncludeSymbolAge && Symbol is PatchedSymbol symbol)
            {
                b.Append($" (Age: {symbol.DocSymbols.Compilation.Age})");
            }
        }

        /// <summary>
        /// Puts ", " only between items, so A, B, C renders "A, B, C" and an empty sequence adds
        /// nothing. The sequence is enumerated twice, by SkipLast and by TakeLast.
        /// </summary>
        protected void AppendCommaSeperatedList(SymbolRendering r, StringBuilder b, IEnumerable<INamedSymbol> symbols)
        {
            foreach (var s in symbols.SkipLast(1))
            {
                s.AppendToRendering(r, b, Scope);
                b.Append(", ");
            }
            foreach (var s in symbols.TakeLast(1))
            {
                s.AppendToRendering(r, b, Scope);
            }
        }

        /// <summary>
        /// Appends all subpatches using this symbol comma seperated
        /// </summary>
        public void AppendLayer(StringBuilder b, ISymbol symbol = null)
        {
            // Falls back to the renderer's own Symbol when none is passed.
            symbol ??= Symbol;

            var containingPatch = PatchAndDataflowHelpers.GetContainingPatch(symbol);

            if (SettingsManager.Settings.TooltipShowOperation.Value && containingPatch is not null)
            {
                var references = PatchAndDataflowHelpers.GetSubPatchesUsingTheSymbol(containingPatch, symbol);
                // Materialized once so Any and Join do not enumerate the lookup twice.
                var referencesArray = references.ToArray();
                // Output appears only when the setting is on, a containing patch exists and at
                // least one subpatch uses the symbol, for example " @Sub1, Sub2".
                if (referencesArray.Any())
                {
                    b.Append(" @");
                    b.Append(string.Join(", ", referencesArray.Select(sp => sp.Name)));
                }
            }
        }
    }

    class NamedSymbolRenderer : SymbolRenderer
    {
        public new INamedSymbol Symbol => base.Symbol as INamedSymbol;

        public override void AppendToRendering(SymbolRendering r, StringBuilder b)
        {
            // Writes the plain name first, so the base class's source and age suffixes follow it.
            b.Append(Symbol.Name);

            base.AppendToRendering(r, b);
        }
    }

    abstract class CategorizableSymbolRenderer : SymbolRenderer
    {
        public new ICategorizableSymbol Symbol => base.Symbol as ICategorizableSymbol;

        /// <summary>
        /// With Default rendering, symbol "Foo" with version "Bar" in category "Math" renders "Foo
        /// (Bar) [Math]" plus any smell. With FullNameRendering, ParentsFirst is set and the same
        /// symbol renders "Math.Foo (Bar)".
        /// </summary>
        public override void AppendToRendering(SymbolRendering r, StringBuilder b)
        {
            var symbol = Symbol;
            var name = symbol.Name;
            var category = symbol.ParentCategory;

            // A parent appears only while the remaining depth is positive and the category exists
            // and is not Root.
            bool showParent = r.ToBeIncludedParents > 0 && category?.Category != null && category.Category != Category.Root;

            if (r.ParentsFirst && showParent)
            {
                // Render the parent
                category.Category.AppendToRendering(r.ForParent(), b, Scope);
                b.Append(".");
            }

            b.Append(name.NamePart);

            // Once the parent has been written as a prefix, it must not be repeated after the
            // name.
            showParent &= !r.ParentsFirst;

            if (r.AnotherRenderingStyle)
            {
                if (name.HasVersion)
                {
                    b.Append(" (");
                    b.Append(name.VersionPart);
                    b.Append(")");
                }

                // The parent is rendered as a dotted path from the top down, with one level less
                // depth.
                var parentRendering = r.ForParent().WithParentsFirst(true);
                if (showParent && category != null && category.Category != null)
                {
                    b.Append(" ");
                    if (r.RenderCategoryInSquareBrackets)
                        b.Append("[");
                    category.AppendToRendering(parentRendering, b, Scope);
                    if (r.RenderCategoryInSquareBrackets)
                        b.Append("]");
                }

                // Appended right after the preceding text; any separator has to come from
                // ToVerboseString.
                if (r.IncludeSmell && symbol.Smell != SymbolSmell.None)
                {
                    b.Append(symbol.Smell.ToVerboseString(r));
                }
            }
            else if (showParent || name.HasVersion)
            {
                // Older style: everything goes in one parenthesis, so parent and version give "Foo
                // (Math Bar)".
                b.Append(" (");
                if (showParent)
                {
                    var parentRendering = r.ForParent().WithParentsFirst(true);
                    category.Category.AppendToRendering(parentRendering, b, Scope);
                    if (name.HasVersion)
                    {
                        // The space separates the parent from a version that follows it.
                        b.Append(" ");
                    }
                }

                b.Append(name.VersionPart);
                b.Append(")");
            }

            // Runs last so the source and age suffixes trail the whole name.
            base.AppendToRendering(r, b);
        }
    }

    sealed class CompilationRenderer : SymbolRenderer
    {
        public new PreCompilation Symbol => base.Symbol as PreCompilation;

        public override void AppendToRendering(SymbolRendering r, StringBuilder b)
        {
            // Always the fixed text "PreCompilation", followed by the base suffixes.
            b.Append($"PreCompilation");

            base.AppendToRendering(r, b);
        }
    }

    /// <summary>
    /// Only narrows Symbol to DocSymbols; the rendering is inherited from NamedSymbolRenderer.
    /// </summary>
    sealed class DocumentRenderer : NamedSymbolRenderer
    {
        public new DocSymbols Symbol => base.Symbol as DocSymbols;
    }

    /// <summary>
    /// Categories use the categorizable logic, so they render with their own parents.
    /// </summary>
    sealed class CategoryRenderer : CategorizableSymbolRenderer
    {
        public new Category Symbol => base.Symbol as Category;
    }

    sealed class DependencyRenderer : NamedSymbolRenderer
    {
        public new IDependencySymbol Symbol => base.Symbol as IDependencySymbol;

        /// <summary>
        /// Reads the messages from the current solution's compilation, not from a passed one. It
        /// does not call the base class, so no source or age suffix is added.
        /// </summary>
        public override void AppendToRendering(SymbolRendering r, StringBuilder b)
        {
            //try to get error string
            var messages = Solution.Current.Compilation.GetMessages(Symbol);
            if (messages.Any())
            {
                // Each message's text goes on its own line; when there are none, the location is
                // shown instead.
                foreach (var m in messages)
                    b.AppendLine(m.What);
            }
            else
            {
                //default to the location
                b.Append(Symbol.Location);
            }
        }
    }

    /// <summary>
    /// The default instance has a null Message, which Create returns to mean "no detail available";
    /// IsAssigned tells the two cases apart.
    /// </summary>
    public record struct DetailedMessage(Message Message, string DocumentPath, NameAndVersion DefinitionName = default, string DefinitionCategory = null)
    {
        public bool IsAssigned => Message is not null;

        /// <summary>
        /// Only the file name, without its directory.
        /// </summary>
        public string DocumentName => Path.GetFileName(DocumentPath);

        public static DetailedMessage Create(Message message)
        {
            // Prefers the symbol attached to the message and otherwise looks up the message
            // location in the current session's solution; a missing session or element gives null.
            var symbol = message.Symbol as ISymbol ?? VLSession.Instance?.CurrentSolution.GetDescendent(message.Location)?.GetSymbol();
            if (symbol is null)
                return default;

            var document = symbol.GetAncestor<DocSymbols>()?.Document;
            // Messages from precompiled documents, or with no document at all, produce no detail.
            if (document is null || document.IsPreCompiled)
                return default;

            var definition = symbol.GetTopLevelDefinition();

            // A follow-up message attached directly to a top-level definition is dropped.
            if (message.IsFollowUp && symbol == definition)
                return default;

            // Carries the definition's name and the full name of its parent category.
            if (definition is not null)
                return new DetailedMessage(message, document.FilePath, definition.Name, definition.ParentCategory.Category.FullName);

            // A symbol outside any definition keeps only the document path.
            return new DetailedMessage(message, document.FilePath, default, null);
        }
    }
}
