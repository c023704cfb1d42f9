/*
 * Type references and helpers that convert between types, references and the closed-type text
 * users type in. TypeParameterReference stands for an open type parameter. TypeReference resolves
 * through the bundle logic, then specializes generic candidates with resolved type arguments.
 * TypeReferenceHelpers parses text such as a name with version, category and angle-bracket
 * arguments into nested references, and renders references back through CompactRendering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VL.Lang.Symbols
{
    public class TypeParameterReference : ITypeReference<TypeParameter>
    {
        public TypeParameterReference()
        {
        }

        public object Clone()
        {
            return new TypeParameterReference();
        }

        public ChoiceKind Kind
        {
            get { return ChoiceKind.TypeParameter; }
        }

        public string Label
        {
            get { return Name; }
        }

        public bool Fixed { get; set; }

        public string Name
        {
            // Always empty, which makes Label and CompactRendering empty as well.
            get { return ""; }
        }

        public string Version
        {
            get { return default(string); }
        }

        public IEnumerable<ITypeReference<Type>> TypeArguments
        {
            get { return Enumerable.Empty<ITypeReference<Type>>(); }
        }

        public IEnumerable<IContainerReference> Categories
        {
            get { return Enumerable.Empty<IContainerReference>(); }
        }

        public string CompactRendering
        {
            get { return Name; }
        }

        public IEnumerable<TypeParameter> ResolveMany(IResolver scope)
        {
            // Name is always empty here, so this returns a fresh TypeParameter instead of looking
            // anything up.
            var typeName = this.Name.Trim();
            return
                (typeName == "_" || typeName == "" || typeName == "?")
                ? new TypeParameter().YieldReturn()
                : scope.ResolveByName<TypeParameter>(Name)
                ;
        }
    }

    public class TypeReference<T> : BundleSymbolReference<T>, ITypeReference<T> 
        where T : Type
    {
        /// <summary>
        /// Null means the reference is not specialized; ResolveMany then returns base candidates as
        /// they are.
        /// </summary>
        public IEnumerable<ITypeReference<Type>> TypeArguments { get; set; }

        public TypeReference()
        {
        }

        public TypeReference(string name, string version = null, ChoiceKind kind = ChoiceKind.AnyType)
        {
            AddChoice(new Choice(kind, name, version));
        }

        public TypeReference(string name, string version, IContainerReference outerCat, ChoiceKind kind = ChoiceKind.AnyType)
            : this(name, version, kind)
        {
            // A null category adds no container choice, giving the same reference as the shorter
            // constructor.
            if (outerCat != null)
                AddChoice(outerCat);
        }

        public TypeReference(TypeReference<T> other)
            : base(other)
        {
            this.TypeArguments = other.TypeArguments;
        }

        public override object Clone()
        {
            return new TypeReference<T>(this);
        }

        protected override Choice FetchMainChoice()
        {
            // As with nodes, at most one type-kind Choice may be present, or SingleOrDefault
            // throws.
            return Choices.OfType<Choice>().SingleOrDefault(c => c.Kind.IsType()) ?? DummyChoice;
        }

        public override IEnumerable<T> ResolveMany(IResolver scope)
        {
            // Runs lazily inside an iterator, so each enumeration resolves again, and base
            // resolution may rewrite the choice list.
            var candidates = base.ResolveMany(scope);

            if (this.TypeArguments != null)
            {
                //We must specialize the concrete type with type arguments
                foreach (var cDef in candidates.OfType<ConcreteType>())
                {
                    // Candidates that are not ConcreteType, or whose parameter count differs from
                    // the argument count, are dropped and not returned unspecialized.
                    if (this.TypeArguments.Count() == cDef.Parameters.Count)
                    {
                        //Special case when either closed or abstract type arg references are present. We create a new instance per resolved type-argument combination.
                        var typeArguments = TypeArguments.Select(a => a.ResolveMany(scope));

                        //For each permutation we do create a new instance
                        foreach (var args in typeArguments.Permutations().Take(720))
                        {
                            // At most 720 combinations are created per candidate; if the instance
                            // is not a T, the as cast yields null.
                            yield return cDef.CreateInstance(args.ToArray()) as T;
                        }
                    }
                }
            }
            else 
            {
                foreach (var c in candidates)
                    yield return c;
            }
        }

        protected override bool KindMatches(T type)
        {
            // Unset and AnyType are wildcards; otherwise the kind must equal the type's derived
            // kind.
            return Kind == ChoiceKind.Unset
                || Kind == ChoiceKind.AnyType
                || Kind == NodeReferenceDecisions.GetSymbolKind(type);
        }

        public string CompactRendering
        {
            get
            {
                // Example: Name "Spread", Version "1", first category "Collections", one argument
                // "Float32" gives "Spread (1) [Collections]<Float32>"; only the first category is
                // shown.
                var r = new StringBuilder(this.Name.Length);

                r.Append(this.Name);

                if (this.Version != null)
                {
                    r.Append(" (");
                    r.Append(this.Version);
                    r.Append(')');
                }

                var d = this.Categories.FirstOrDefault();

                if (d != null)
                {
                    r.Append(" [");
                    r.Append(d.DotSeparatedString);
                    r.Append(']');
                }

                if (TypeArguments != null)
                {
                    r.Append('<');

                    var i = 0;
                    foreach (var a in TypeArguments)
                    {
                        if (i++ > 0)
                            r.Append(", ");

                        r.Append(a.CompactRendering);
                    }

                    r.Append('>');
                }

                return r.ToString();
            }
        }

        public override string ToString()
        {
            return CompactRendering;
        }
    }

    public static class TypeReferenceHelpers
    {

        public static ITypeReference<Type> FromClosedTypeString(this string userInput)
        {
            userInput = userInput.Trim();

            // One character or less, such as "T", "?" or an empty string, is read as an open type
            // parameter.
            if (userInput.Length < 2)
                return new TypeParameterReference();

            string name, version;
            CategoryReference category;
            string[] typeArguments;

            string closedType;

            // Parsing peels the text in order: specialization arguments first, then the category,
            // then name and version from what remains.
            UserInputParsing.GetDefinitionAndSpecializationArguments(userInput, out closedType, out typeArguments);
            UserInputParsing.GetCategoryReferenceAndWhatEverIsInFront(closedType, out closedType, out category);
            UserInputParsing.GetNameAndVersion(closedType, out name, out version);

            // With no explicit category, a dotted name such as "A.B" may still supply one.
            if (category == null)
                UserInputParsing.GetCategoryAndTypeFromDottedDescription(name, out name, out category);
            
            var typeRef = new TypeReference<ConcreteType>(name, version, category, ChoiceKind.AnyType);

            if (typeArguments != null)
                typeRef.TypeArguments = typeArguments.Select(s => FromClosedTypeString(s)).ToArray();

            return typeRef;
        }

        public static string ToClosedTypeString(this ITypeReference<ConcreteType> closedType)
        {
            // A null reference renders as an empty string.
            if (closedType == null)
                return "";

            return closedType.CompactRendering;
        }

        public static string ToClosedTypeString(this ConcreteType type)
        {
            return type.ToTypeReference().ToClosedTypeString();
        }

        public static ITypeReference<Type> ToTypeReference(this Type type)
        {
            var ct = type as ConcreteType;
            return
                ct != null 
                ? ct.ToTypeReference()
                : new TypeParameterReference();
        }

        public static ITypeReference<T> ToTypeReference<T>(this T type)
            where T: ConcreteType
        {
            TypeReference<T> typeRef;

            var parentCat = type.ParentCategory;
            ChoiceKind kind = type is ArrayType ? ChoiceKind.ArrayType : ChoiceKind.ConcreteType;

            if (parentCat != null)
            {
                // Only the parent category's short Name is used, not its full path.
                var catRef = new CategoryReference(type.ParentCategory.Name);
        
                typeRef = new TypeReference<T>(type.Name, type.Version, catRef, kind);
            }
            else
            {
                typeRef = new TypeReference<T>(type.Name, type.Version, kind);
            }
            

            if (type.Arguments.Length > 0)
            {
                // Select is lazy, so argument references are rebuilt each time TypeArguments is
                // enumerated, for instance by Count and the loop in ResolveMany.
                typeRef.TypeArguments = type.Arguments.Select(a => a.ToTypeReference());
            }

            return typeRef;
        }
    }
}
