/*
 * Builds the choices offered when a node reference is ambiguous, and the category paths used to
 * pin one down. Choice pairs a kind with a name and an optional version, Decision groups choices,
 * and GetSymbolKind maps a resolved symbol to the kind its choice uses.
 * GetDecisionsByNodeReferenceAndSubString narrows a named reference through its parent categories;
 * for an unnamed reference it yields one choice per distinct kind among visible symbols that share
 * a label. CategoryReference is a chain of category names, running from inner to outer, that
 * matches Category symbols.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;

namespace VL.Lang.Symbols
{
    public class Decision
    {
        public IEnumerable<IChoice> Choices;

        public Decision()
        {
        }

        public Decision(IEnumerable<IChoice> newChoices)
        {
            Choices = newChoices;
        }
    }

    public class Decision<TChoice> : Decision where TChoice : class, IChoice
    {
        /// <summary>
        /// Hides the base field and casts lazily on each enumeration, so an element that is not a
        /// TChoice throws InvalidCastException only when reached. If the base sequence is still
        /// null, reading this throws.
        /// </summary>
        public new IEnumerable<TChoice> Choices
        {
            get { return base.Choices.Cast<TChoice>(); }
        }

        public Decision()
        {
        }

        public Decision(IEnumerable<TChoice> newChoices)
        {
            base.Choices = newChoices;
        }
    }

    public class Choice : IChoice, ICloneable
    {
        public readonly string Name;
        public readonly string Version;
        /// <summary>
        /// Derived once at construction: name "Foo" with version "2" gives "Foo (2)", and a null
        /// version gives just "Foo".
        /// </summary>
        public readonly string NameAndVersion;

        public ChoiceKind Kind { get; set; }
        /// <summary>
        /// Virtual so that CategoryReference can show its outer path instead; ToString and
        /// ChoiceComparer both read it.
        /// </summary>
        public virtual string Label { get { return NameAndVersion; } }
        public bool Fixed { get; set; }

        public Choice(ChoiceKind kind, string name, string version, bool @fixed = false)
        {
            Kind = kind;
            Name = name;
            Version = version;
            Fixed = @fixed;
            NameAndVersion = version != null ? String.Format("{0} ({1})", name, version) : name;
        }

        /// <summary>
        /// Copies NameAndVersion as stored instead of recomputing it, so the copy stays equal to
        /// the source.
        /// </summary>
        public Choice(Choice other)
        {
            Name = other.Name;
            Kind = other.Kind;
            Version = other.Version;
            Fixed = other.Fixed;
            NameAndVersion = other.NameAndVersion;
        }

        public virtual object Clone()
        {
            return new Choice(this);
        }

        /// <summary>
        /// The resolver result is filtered again by exact, case-sensitive Name equality, so only
        /// identically named symbols survive.
        /// </summary>
        public IEnumerable<NamedSymbol> ResolveByName(IResolver scope)
        {
            return scope.ResolveByName<NamedSymbol>(Name).Where(s => Name == s.Name).Memoize();
        }

        /// <summary>
        /// Matches on the combined text, so a choice "Foo (2)" keeps only symbols whose
        /// NameAndVersion is exactly "Foo (2)".
        /// </summary>
        public IEnumerable<CategorizableSymbol> ResolveByNameAndVersion(IResolver scope)
        {
            return scope.ResolveByName<CategorizableSymbol>(Name).Where(s => NameAndVersion == s.NameAndVersion).Memoize();
        }

        public override string ToString()
        {
            return string.Format("{0}: {1}", ChoiceKindHelpers.ChoiceToString(Kind), Label);
        }
    }

    public static class NodeReferenceDecisions
    {
        private static readonly ChoiceComparer cChoiceComparer = new ChoiceComparer();

        /// <summary>
        /// Get the choice kind of this symbol
        /// </summary>
        /// <param name="s">Symbol to determine it's choice kind</param>
        public static ChoiceKind GetSymbolKind(this Symbol s)
        {
            // NodeDefinition is tested first, and any node definition that is not an
            // OperationDefinition is treated as a process.
            if (s is NodeDefinition)
            {
                if (s is OperationDefinition)
                    return ChoiceKind.OperationNode;
                else
                    return ChoiceKind.ProcessNode;
            }
            if (s is Type)
            {
                // Concrete types are tested in this order and the first match wins; a concrete
                // type of none of these classes throws NotImplementedException.
                if (s is ConcreteType)
                {
                    if (s is ProductType)
                    {
                        return ChoiceKind.ProductType;
                    }
                    if (s is NullType)
                    {
                        return ChoiceKind.NullType;
                    }
                    if (s is Numeric)
                    {
                        return ChoiceKind.NumericType;
                    }
                    if (s is FuncType)
                    {
                        return ChoiceKind.FuncType;
                    }
                    if (s is StringType)
                    {
                        return ChoiceKind.TextType;
                    }
                    if (s is EnumType)
                    {
                        return ChoiceKind.EnumType;
                    }
                    if (s is ArrayType)
                    {
                        return ChoiceKind.ArrayType;
                    }
                    if (s is InterfaceType)
                    {
                        return ChoiceKind.InterfaceType;
                    }
                    if (s is ForeignType)
                    {
                        return ChoiceKind.ForeignType;
                    }
                    throw new NotImplementedException();
                }
                // A Type that is neither concrete nor a type parameter falls through to the checks
                // below and, unless it matches one of them, ends at the NotSupportedException.
                if (s is TypeParameter)
                    return ChoiceKind.TypeParameter;
            }
            if (s is Category)
            {
                return ChoiceKind.Category;
            }
            if (s is ProductTypeField)
            {
                return ChoiceKind.Field;
            }
            if (s is Pin)
            {
                if ((s as Pin).IsInput)
                    return ChoiceKind.InputPin;
                else
                    return ChoiceKind.OutputPin;
            }
            if (s is Layer)
            {
                return ChoiceKind.Layer;
            }
            // Anything unrecognized throws; the method never returns Unset or any of the Any
            // kinds.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Iterator method: nothing runs, including the AddChoice calls on nodeRef, until the
        /// result is enumerated, and each enumeration repeats the work. A named reference yields
        /// nothing unless parentCategories.Many() holds and no single choice settles it here. An
        /// unnamed reference always yields one Decision of label choices.
        /// </summary>
        public static IEnumerable<Decision> GetDecisionsByNodeReferenceAndSubString(this IResolver resolver, NodeReference nodeRef, string substring, bool autoChooseAdaptive)
        {
            if (nodeRef.Name != null)
            {
                var matchingNodes = nodeRef.ResolveMany(resolver).ToArray();
                var parentCategories = matchingNodes.Select(s => s.ParentCategory).Distinct().ToArray();
                var decisionsByCategory = new List<CategoryReference>();

                if (parentCategories.Many())
                {
                    // Only parents with at least one match not HiddenForGUI are kept, so a
                    // category holding only hidden matches never becomes a choice.
                    var nonEmptyParentCategories = parentCategories.Where(p => matchingNodes.Where(n => n.ParentCategory == p).Any(n => !n.HiddenForGUI));
                    var soleParentCategory = nonEmptyParentCategories.SingleOrDefaultIfNoneOrMany();
                    if (soleParentCategory != null)
                    {
                        // ambiguity resolved as there is only 1 suitable parent category. 
                        nodeRef.AddChoice(new CategoryReference(soleParentCategory.Name, true));
                    }
                    else
                    {
                        // Checks every parent, including those whose matches are all hidden. The
                        // Adaptive choice is added as a direct parent and no Decision is yielded.
                        if (autoChooseAdaptive && parentCategories.Any(p => p.Name == "Adaptive"))
                        {
                            // ambiguity resolved by choosing adaptive category
                            nodeRef.AddChoice(new CategoryReference("Adaptive", true));
                            yield break;
                        }

                        // explore all direct parent category decisions
                        foreach (var parentCategory in nonEmptyParentCategories)
                        {
                            var parentCategoryRef = new CategoryReference(parentCategory.Name, true);
                            var outerCategoryRef = parentCategoryRef;
                            var categoryToTest = parentCategory;
                            // Grows the path outward until it names one category: each pass
                            // appends the next enclosing category at the tail, and at the root the
                            // tail is marked global instead. Example: two categories "Math" inside
                            // "Vector" and "Color" make "Math" ambiguous, so "Vector" is appended
                            // and the label becomes "Math (Vector)".
                            while (parentCategoryRef.IsAmbiguous(resolver))
                            {
                                if (categoryToTest.ParentCategory != null)
                                {
                                    categoryToTest = categoryToTest.ParentCategory;
                                    // The outer links are also direct-parent references, so each
                                    // level must be the immediate parent of the one inside it.
                                    var newOuterCatRef = new CategoryReference(categoryToTest.Name, directParent: true);
                                    outerCategoryRef.OuterCategoryReference = newOuterCatRef;
                                    outerCategoryRef = newOuterCatRef;
                                }
                                else
                                {
                                    outerCategoryRef.IsGlobal = true;
                                }
                            }
                            decisionsByCategory.Add(parentCategoryRef);
                        }
                        // The substring is tested against each reference's Label, which includes
                        // the outer path text.
                        yield return new Decision(decisionsByCategory.WhereContainsCaseInsensitiveSubString(substring, c => c.Label));
                    }
                }
            }
            else
            {
                // Symbols with the same name and version are grouped, and each group gives one
                // choice per distinct kind. For example, a visible operation and a category both
                // named "Foo" give an Operation choice and a Category choice.
                var decisionsByLabel = resolver.ResolveByName<CategorizableSymbol>(substring, true)
                    .Where(s => !s.HiddenForGUI && (s is NodeDefinition || s is Category) && nodeRef.CategoriesMatch(s, substring == "", true))
                    .ToLookup(s => Tuple.Create(s.Name, s.Version))
                    .SelectMany(GetChoicesForSameLabel);
                yield return new Decision(decisionsByLabel);
            }
        }

        /// <summary>
        /// Get a choice Object from a name, version and a symbol kind
        /// </summary>
        /// <param name="kind">ChoiceKind of new Choice</param>
        /// <param name="name">Name of new choice</param>
        /// <param name="version">Version of new choice</param>
        /// <param name="ifCategoryShouldBeDirectParent">In the case of a Category, should the category need to be a
        /// direct parent to the node?</param>
        public static IChoice GetChoice(ChoiceKind kind, string name, string version, bool ifCategoryShouldBeDirectParent = false)
        {
            // Only node kinds keep the name and version; every other kind, the type kinds
            // included, becomes a CategoryReference that drops the version.
            if (kind.IsNode())
            {
                return new Choice(kind, name, version);
            }
            else
            {
                return new CategoryReference(name, ifCategoryShouldBeDirectParent);
            }
        }

        /// <summary>
        /// add choices by going through all symbols and checking by which kind of symbols they can be referenced
        /// </summary>
        /// <param name="symbols">symbols to determine the choice kinds from</param>
        public static IEnumerable<IChoice> GetChoicesForSameLabel(this IEnumerable<CategorizableSymbol> symbols)
        {
            // Every choice takes the first symbol's name and version, which fits the grouping by
            // name and version above; the sequence is enumerated twice.
            var first = symbols.FirstOrDefault();
            if (first == null)
                return Enumerable.Empty<IChoice>();
            return symbols
                .Select(s => s.GetSymbolKind())
                .Distinct()
                .Select(kind => GetChoice(kind, first.Name, first.Version));
        }

        class PinDistinctByNameAndDirection : IEqualityComparer<PinDistinctByNameAndDirection>
        {
            public string Name;
            public bool IsInput;

            public bool Equals(PinDistinctByNameAndDirection x, PinDistinctByNameAndDirection y)
            {
                return x.Name == y.Name && x.IsInput == y.IsInput;
            }

            public int GetHashCode(PinDistinctByNameAndDirection obj)
            {
                return 0;
            }
        }

        /// <summary>
        /// Choices are equal when Kind and the displayed Label agree, so two category paths with
        /// the same text count as one.
        /// </summary>
        class ChoiceComparer : IEqualityComparer<IChoice>
        {
            public bool Equals(IChoice x, IChoice y)
            {
                return x.Kind == y.Kind && x.Label == y.Label;
            }

            public int GetHashCode(IChoice obj)
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// This structure is used to exactly identify a category by it's path from an inner category to it's outer category in the heirachy
    /// </summary>
    public class CategoryReference : Choice, ISymbolReference<Category>, IContainerReference
    {
        /// <summary>
        /// Categories carry no version, so NameAndVersion is the bare name and Kind starts as
        /// Category.
        /// </summary>
        public CategoryReference(string name, bool directParent = false) 
            : base(ChoiceKind.Category, name, null)
        {
            NeedsToBeDirectParent = directParent;
        }

        public CategoryReference(string name, CategoryReference outer, bool directParent = false, bool isGlobal = false) 
            : this(name, directParent)
        {
            OuterCategoryReference = outer;
            IsGlobal = isGlobal;
        }

        /// <summary>
        /// Copies the outer link by reference, so a clone shares its whole outer chain with the
        /// original.
        /// </summary>
        public CategoryReference(CategoryReference other)
            : this(other.Name, other.OuterCategoryReference, other.NeedsToBeDirectParent, other.IsGlobal)
        {
        }

        public override object Clone()
        {
            return new CategoryReference(this);
        }

        public CategoryReference OuterCategoryReference { get; set; }
        public bool NeedsToBeDirectParent { get; set; }
        public bool IsGlobal { get; internal set; }

        /// <summary>
        /// Recursive, inner first: a chain Math, Vector, Root reads "Math (Vector (Root))".
        /// </summary>
        public override string Label
        {
            get
            {
                if (OuterCategoryReference != null)
                    return String.Format("{0} ({1})", Name, OuterCategoryReference.Label);
                else
                    return Name;
            }
        }

        public string DotSeparatedString
        {
            get
            {
                // Pushing from inner to outer and then popping reverses the order, so the same
                // chain reads "Root.Vector.Math".
                Stack<CategoryReference> stack = new Stack<CategoryReference>(1);

                var cat = this;
                StringBuilder buf = new StringBuilder();
                while (cat != null)
                {
                    stack.Push(cat);
                    cat = cat.OuterCategoryReference;
                }

                while (stack.Count > 0)
                {
                    buf.Append(stack.Pop().Name);
                    if (stack.Count > 0)
                        buf.Append(".");
                }

                return buf.ToString();
            }
        }

        public bool Matches(Category symbol)
        {
            // A global reference matches only a top-level category. The outer reference then
            // checks this category against its own direct-parent rule, recursing up the chain.
            if (symbol.NameAndVersion == NameAndVersion && (!IsGlobal || symbol.ParentCategory == null))
            {
                if (OuterCategoryReference != null)
                {
                    return OuterCategoryReference.ContainsSymbol(symbol);
                }
                return true;
            }
            return false;
        }

        public IEnumerable<Category> ResolveMany(IResolver scope)
        {
            return scope.ResolveByName<Category>(Name).Where(Matches).Memoize();
        }

        public bool ContainsSymbol(CategorizableSymbol symbol)
        {
            if (NeedsToBeDirectParent)
            {
                return symbol.ParentCategory != null && Matches(symbol.ParentCategory);
            }
            return symbol.AllCategories.Any(Matches);
        }

        /// <summary>
        /// Ignores NeedsToBeDirectParent. The immediate parent is tried first and reported through
        /// symbolIsDirectChild; after that, every entry of AllCategories except the last is tried.
        /// </summary>
        public bool ContainsSymbol(CategorizableSymbol symbol, out bool symbolIsDirectChild)
        {
            if (symbol.ParentCategory != null && Matches(symbol.ParentCategory))
            {
                symbolIsDirectChild = true;
                return true;
            }
            symbolIsDirectChild = false;
            return symbol.AllCategories.SkipLast(1).Any(Matches);
        }


    }
}
