/*
 * Describes a type by name, optional version, outer category and optional type arguments, and
 * resolves it against a scope. Resolution keeps the base class candidates that are concrete type
 * symbols, then instances generic definitions according to the Def and App flags and the type
 * arguments. The reader constructor and WriteTo store ReferenceKind and TypeArguments on top of
 * the base state. CompactRendering produces the short text form. TypeReferenceHelpers parses typed
 * text into references through FromClosedTypeString, and in the other direction turns type symbols
 * into references and compact strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.Immutable;
using VL.Lang.Symbols;
using VL.Model;
using VL.Serialization;

namespace VL.Lang.Model
{
    /// <summary>
    /// This Reference describes a type which can be a user-defined type, struct type, enumeration type
    /// </summary>
    public class TypeReference
        : BundleSymbolReference, ITypeSymbolReference
    {
        /// <summary>
        /// Arguments of a generic application; an empty sequence means none. When it is not empty,
        /// ResolveMany only instances definitions that have the same number of parameters.
        /// </summary>
        public IEnumerable<ITypeSymbolReference> TypeArguments { get; set; } = Enumerable.Empty<ITypeSymbolReference>();
        /// <summary>
        /// Flags saying whether the reference means a generic definition (Def), an application of
        /// it (App) or both; ResolveMany tests them bitwise.
        /// </summary>
        private TypeReferenceKind ReferenceKind;

        /// <summary>
        /// Defaults to App, and the name constructors pass App, so Def can only be set through this
        /// constructor's argument or by deserialization.
        /// </summary>
        public TypeReference(TypeReferenceKind referenceKind = TypeReferenceKind.App)
        {
            ReferenceKind = referenceKind;
        }

        public TypeReference(VL.Model.NameAndVersion name, ChoiceKind kind = ChoiceKind.AnyType)
            : this(TypeReferenceKind.App)
        {
            AddChoice(new Choice(kind, name, false));
        }

        /// <summary>
        /// The outer category is added as a second choice only when it is given; a null outerCat
        /// leaves just the type choice.
        /// </summary>
        public TypeReference(VL.Model.NameAndVersion name, IContainerReference outerCat, ChoiceKind kind = ChoiceKind.AnyType)
            : this(name, kind)
        {
            if (outerCat != null)
            {
                AddChoice(outerCat);
            }
        }

        public TypeReference(TypeReference other)
            : base(other)
        {
            TypeArguments = other.TypeArguments; // should be immutable, no need to clone
            ReferenceKind = other.ReferenceKind;
        }

        /// <summary>
        /// Reads both fields under the same property names and the same default(TypeReferenceKind)
        /// that WriteTo uses, so the two must be changed together.
        /// </summary>
        internal TypeReference(ObjectReader reader)
            : base(reader)
        {
            ReferenceKind = reader.ReadProperty(nameof(ReferenceKind), default(TypeReferenceKind));
            TypeArguments = reader.ReadPropertyRange<ITypeSymbolReference>(nameof(TypeArguments));
        }

        /// <summary>
        /// Writes the base state first, then ReferenceKind and TypeArguments; TypeArguments is
        /// turned into an ImmutableArray for writing.
        /// </summary>
        public override void WriteTo(ObjectWriter writer)
        {
            base.WriteTo(writer);
            writer.WriteProperty(nameof(ReferenceKind), ReferenceKind, default(TypeReferenceKind));
            writer.WritePropertyRange(nameof(TypeArguments), TypeArguments.ToImmutableArray());
        }

        public override object Clone()
        {
            return new TypeReference(this);
        }

        protected override Choice FetchMainChoice()
        {
            // SingleOrDefault throws InvalidOperationException if more than one choice has a type
            // kind, and gives null (so DummyChoice) if none does.
            var kind = Choices.OfType<Choice>().SingleOrDefault(c => c.Kind.IsType());
            return kind ?? DummyChoice;
        }

        protected override IEnumerable<VL.Lang.Symbols.ICategorizableSymbol> FilterByType(IEnumerable<INamedSymbol> symbols)
        {
            // Only symbols implementing IConcreteTypeSymbol are kept as candidates.
            return symbols.OfType<IConcreteTypeSymbol>();
        }

        /// <summary>
        /// Yields lazily for each candidate. With App and type arguments, it yields instances only
        /// when the argument count equals the parameter count, and nothing otherwise. Without
        /// arguments, a generic definition is yielded itself for Def and as a placeholder instance
        /// for App. Non-generic types are yielded whatever the flags.
        /// </summary>
        public override IEnumerable<INamedSymbol> ResolveMany(VL.Model.IResolver scope)
        {
            var candidateTypeDefs = base.ResolveMany(scope).OfType<IConcreteTypeSymbol>();
            var isDefRef = (ReferenceKind & TypeReferenceKind.Def) > 0;
            var isAppRef = (ReferenceKind & TypeReferenceKind.App) > 0;
            var isPickyAppRef = isAppRef && TypeArguments.Any();

            foreach (var t in candidateTypeDefs)
            {
                if (isPickyAppRef)
                {
                    if (TypeArguments.Count() == t.Parameters.Count())
                    {
                        // Each type argument can resolve to several symbols; Permutations combines
                        // these lists into substitutions, and at most 720 of them are instanced
                        // per definition.
                        var allSubstitutions = TypeArguments.Select(a => a.ResolveMany<ITypeSymbol>(scope)).Permutations();
                        foreach (var substitution in allSubstitutions.Take(720))
                            yield return t.CreateInstance(substitution.ToArray(), null);
                    }
                }
                else if (t.Parameters.Count > 0)
                {
                    // Def and App can both be set, in which case the open definition and a
                    // placeholder instance are both yielded; each placeholder parameter is a
                    // TypeParameterSymbol named "__".
                    if (isDefRef)
                        yield return t;
                    if (isAppRef)
                        yield return t.CreateInstance(t.Parameters.Select(p => new TypeParameterSymbol(null, "__")).ToArray(), null); // Hack??
                }
                else
                    yield return t;
            }
        }

        /// <summary>
        /// Kinds are compared by their ToString names, as in NodeReference.
        /// </summary>
        protected override bool KindMatches(INamedSymbol symbol)
        {
            // If we find something with the same name
            if (Kind == ChoiceKind.UNDEFINED || Kind == ChoiceKind.AnyType)
                // any symbol kind is good
                return true;

            // but we search a specific result	kind
            return Kind.ToString() == symbol.Kind.ToString();
        }


        // This renders a denser representation, useful for compacter strings in flat textblocks
        public string CompactRendering
        {
            get
            {
                // Appends the name, then " (Version)" if set, then only the first category in
                // brackets, then the type arguments rendered recursively in angle brackets; e.g.
                // Name "Spread" with one argument "Float32" and no version or category gives
                // "Spread<Float32>".
                StringBuilder sb = new StringBuilder(this.Name.Length);
                sb.Append(this.Name);

                if (this.Version != null)
                {
                    sb.Append(" (");
                    sb.Append(this.Version);
                    sb.Append(')');
                }

                var explicitOuterCategory = this.Categories.FirstOrDefault();
                if (explicitOuterCategory != null)
                {
                    sb.Append(" [");
                    sb.Append(explicitOuterCategory.DotSeparatedString);
                    sb.Append(']');
                }

                if (this.TypeArguments.Any())
                {
                    sb.Append('<');
                    int numGenArgs = 0;
                    foreach (var typeArg in this.TypeArguments)
                    {
                        // numGenArgs counts the arguments already written, so the separator goes
                        // before every argument except the first.
                        if (numGenArgs++ > 0)
                            sb.Append(", ");

                        sb.Append(typeArg.CompactRendering);
                    }
                    sb.Append('>');
                }

                return sb.ToString();
            }
        }

        public override string ToString()
        {
            // ToString and ToClosedTypeString both return this compact form.
            return this.CompactRendering;
        }
    }

    public static class TypeReferenceHelpers
    {
        public static void SplitStringIntoPrefixAndEnclosedString(string userInput, out string prefix, out string enclosedString, char openingChar, char closingChar)
        {
            // The opening char is searched from the left and the closing char from the right, so
            // nested pairs stay inside the enclosed text. The split is valid only if the opening
            // char is not at index 0 and a closing char follows it. E.g. "Spread <Float32>" with
            // '<' and '>' gives "Spread" and "Float32", while "<Float32>" keeps the whole input as
            // prefix and gives null.
            var trailingArgIdx = userInput.IndexOf(openingChar);
            var finalIdx = userInput.LastIndexOf(closingChar);

            bool valid = trailingArgIdx > 0 && finalIdx > trailingArgIdx;
            prefix = valid ? userInput.Substring(0, trailingArgIdx).TrimEnd() : userInput;
            enclosedString = valid ? userInput.Substring(trailingArgIdx + 1, finalIdx - trailingArgIdx - 1) : null;
        }

        static CategoryReference GetCategoryReference(string categoryDescription)
        {
            CategoryReference categoryRef = null;
            if (categoryDescription != null)
            {
                // Each part's reference is built with the previously built one passed in, so "A.B"
                // returns the reference for B built over the one for A; null input gives null.
                var parts = categoryDescription.Split('.');
                foreach (var part in parts)
                    categoryRef = new CategoryReference(part, categoryRef, true, false);
            }
            return categoryRef;
        }

        public static void GetCategoryReferenceAndWhatEverIsInFront(string userInput, out string prefix, out CategoryReference categoryRef)
        {
            string categoryDescription;
            SplitStringIntoPrefixAndEnclosedString(userInput, out prefix, out categoryDescription, '[', ']');
            categoryRef = GetCategoryReference(categoryDescription);
        }

        internal static void GetCategoryAndTypeFromDottedDescription(string categoryAndTypeDescription, out string typeDescription, out CategoryReference categoryReference)
        {
            // All segments except the last become chained categories and the last becomes the type
            // name, e.g. "Primitives.Vector2" gives the category Primitives and the type
            // "Vector2"; without a dot the category stays null.
            var categoryAndTypeArr = categoryAndTypeDescription.Split('.');
            categoryReference = null;
            foreach (var catString in categoryAndTypeArr.SkipLast(1))
            {
                categoryReference = new CategoryReference(catString, categoryReference, true, false);
            }
            typeDescription = categoryAndTypeArr.Last();
        }

        public static void GetDefinitionAndSpecializationArguments(string userInput, out string definition, out string[] specializationArgs)
        {
            string specializationArgumentDescriptions;
            SplitStringIntoPrefixAndEnclosedString(userInput, out definition, out specializationArgumentDescriptions, '<', '>');

            // comma separated type references
            specializationArgs = specializationArgumentDescriptions?.Split(',');
        }

        // here we can use typecodes, used in parametrization
        public static ITypeSymbolReference FromClosedTypeString(this string userInput)
        {
            // potentially int[], System.Int, System.Action
            userInput = userInput.Trim();

            // too short for anything meaningful...
            if (userInput.Length < 2)
            {
                // Input shorter than two characters after trimming becomes an unnamed
                // TypeParameterReference instead of a TypeReference.
                return new TypeParameterReference();
            }

            string typeName;
            string version;
            CategoryReference explicitCategory;
            string[] specializationArgs;

            // text must contain definition + specializaton information
            string definitionAndSpecializationDescription;
            UserInputParsing.GetDefinitionAndSpecializationArguments(userInput, out definitionAndSpecializationDescription, out specializationArgs);

            // text must contain category information in front ("X.Y.Z")
            string userInputWithoutCategory;
            GetCategoryReferenceAndWhatEverIsInFront(definitionAndSpecializationDescription, out userInputWithoutCategory, out explicitCategory);

            // text must contain version information "X (Y)"
            UserInputParsing.GetNameAndVersion(userInputWithoutCategory, out typeName, out version);

            // if no explicit category then it should be in the node name (e.g. Primitives.Vector2)
            // let's look for it and if found assign it to explicit category 
            if (explicitCategory == null)
            {
                string typeDescriptionWithoutCat;
                CategoryReference extractedCategory;
                // A bracketed category takes precedence; the dotted prefix is stripped from the
                // name only when no brackets were found.
                GetCategoryAndTypeFromDottedDescription(typeName,
                    out typeDescriptionWithoutCat, out extractedCategory);
                typeName = typeDescriptionWithoutCat;
                explicitCategory = extractedCategory;
            }

            // create TypeReference object
            var typeRef = new VL.Lang.Model.TypeReference(new VL.Model.NameAndVersion(typeName, version), explicitCategory);

            // if our typename had specialization arguments
            if (specializationArgs != null)
            {
                // Each argument string goes through this same method, so arguments can carry their
                // own categories and arguments, and a short one such as "T" becomes a
                // TypeParameterReference.
                typeRef.TypeArguments = specializationArgs.Select(s => s.FromClosedTypeString()).ToArray();
            }

            // typeRef must always be valid not null (since we can work with partial things!)
            return typeRef;
        }

        public static string ToClosedTypeString(this ITypeSymbolReference closedType)
        {
            if (closedType == null)
            {
                // A null reference renders as the empty string instead of throwing.
                return "";
            }
            return closedType.CompactRendering;
        }

        public static string ToClosedTypeString(this IConcreteTypeSymbol type)
        {
            return ToTypeReference(type).ToClosedTypeString();
        }

        public static ITypeSymbolReference ToTypeReference(this ITypeSymbol type)
        {
            // Concrete types go to the overload below; any other type symbol becomes an unnamed
            // TypeParameterReference, so its name is not kept.
            if (type is IConcreteTypeSymbol trySym)
            {
                return trySym.ToTypeReference();
            }
            else
            {
                return new TypeParameterReference();
            }
        }

        public static TypeReference ToTypeReference(this IConcreteTypeSymbol type)
        {
            TypeReference theRef;
            var category = type.ParentCategory;

            // Array types are tagged ArrayDefinition and all others TypeDefinition; only the name
            // of the immediate parent category is recorded, not the categories around it.
            var choiceKind = type is IArrayTypeSymbol ? ChoiceKind.ArrayDefinition : ChoiceKind.TypeDefinition;

            if (category != null)
            {
                var categoryRef = new CategoryReference(type.ParentCategory.Name, false, ChoiceKind.Category);
                theRef = new TypeReference(type.Name, categoryRef, choiceKind);
            }
            else
            {
                theRef = new TypeReference(type.Name, choiceKind);
            }

            if (type.Arguments.Count > 0)
            {// Generic
                // Arguments are converted recursively through the ITypeSymbol overload; the Select
                // is deferred, so the conversion runs again each time TypeArguments is enumerated.
                theRef.TypeArguments = type.Arguments.Select(a => a.ToTypeReference());
            }

            return theRef;
        }
    }
}
