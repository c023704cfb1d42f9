/*
 * Parses textual type names with an Irony grammar into reference trees. FromString runs the
 * parser, and FromType dispatches on the grammar term of each node. Function types, generic types
 * and the various plain-name forms each build a TypeReference, attaching category choices,
 * versions and recursively parsed type arguments. Bare identifiers pass through a case-insensitive
 * alias table that maps short names onto primitive type names. TypeParameterReference stands for a
 * named or wildcard ("*") type parameter. TypeReference is the choice-based reference these
 * produce: it holds a name choice, optional container choices and type arguments, and offers
 * predefined primitive references, a compact text form and structural equality.
 */
extern alias Ix;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using Irony.Parsing;
using VL.Core;

namespace VL.Model
{
    public static class TypeReferenceParsing
    {
        /// <summary>
        /// Parse nodes are recognised by comparing their Term with the term fields of this single
        /// grammar instance.
        /// </summary>
        private static readonly TypeReferenceGrammar grammar = TypeReferenceGrammar.Instance;
        /// <summary>
        /// Keys are lower case, so lookups lower-case the identifier first. Example: "INT" becomes
        /// "int", which maps to "Integer32". Names without an entry are kept exactly as written.
        /// </summary>
        private static readonly Dictionary<string, string> Map = new Dictionary<string, string>();

        static TypeReferenceParsing()
        {
            Map["obj"] = "Object";
            Map["object"] = "Object";

            Map["string"] = "String";

            Map["int"] = "Integer32";
            Map["int32"] = "Integer32";

            Map["int64"] = "Integer64";

            Map["float"] = "Float32";
            Map["float32"] = "Float32";

            Map["float64"] = "Float64";
            Map["double"] = "Float64";

            Map["bool"] = "Boolean";
        }

        /// <summary>
        /// Parse returns a tree whose Root may be null; FromType turns a null node into a null
        /// reference.
        /// </summary>
        public static ITypeSymbolReference FromString(string x)
        {
            return FromType(grammar.Parse(x).Root);
        }

        private static ITypeSymbolReference FromType(ParseTreeNode x)
        {
            if (x is null) return null;

            // A type node is a wrapper whose first child holds the actual form.
            if (x.Term == grammar.type)
                return FromType(x.ChildNodes[0]);

            if (x.Term == grammar.funcType)
                return FromFuncType(x);

            if (x.Term == grammar.genericType)
                return FromGenericType(x);

            return FromUngenericType(x);
        }

        private static ITypeSymbolReference FromGenericType(ParseTreeNode x)
        {
            // Child 0 is the base name and child 1 holds the argument nodes. The arguments are
            // attached only when the base parsed to a TypeReference; a wildcard base keeps none.
            var type = FromUngenericType(x.ChildNodes[0]);
            if (type is TypeReference tref)
                tref.TypeArguments = x.ChildNodes[1].ChildNodes.Select(FromArgument).ToImmutableArray();
            return type;
        }

        private static ITypeSymbolReference FromFuncType(ParseTreeNode x)
        {
            // Child 0 lists the inputs and child 2 the outputs. The name is derived from the two
            // counts, and the arguments are the inputs followed by the outputs. Example: two
            // inputs and one output give the name for (2, 1) and the arguments [in1, in2, out].
            return new TypeReference(NameAndVersion.GetObsoleteNameForDelegate(x.ChildNodes[0].ChildNodes.Count, x.ChildNodes[2].ChildNodes.Count), ElementKind.TypeFlag)
            {
                TypeArguments = x.ChildNodes[0].ChildNodes.Concat(x.ChildNodes[2].ChildNodes).Select(FromArgument).ToImmutableArray()
            };
        }

        private static ITypeSymbolReference FromArgument(ParseTreeNode x)
        {
            // A wildcard argument becomes an unnamed "*" type parameter; anything else is parsed
            // as a full type.
            if (x.Term == grammar.wildChar)
                return new TypeParameterReference();
            else
                return FromType(x);
        }

        /// <summary>
        /// The sequence is enumerated more than once, and the dottedIdentifiers caller passes a
        /// memoized one. Example: one segment "A" gives CategoryReference("A"); segments "A" and
        /// "B" give the full name "A.B".
        /// </summary>
        private static IChoice GetCategoryReference(IEnumerable<ParseTreeNode> cats)
        {
            if (cats.Count() == 1)
            {
                return new CategoryReference(cats.First().Token.ValueString, true, ElementKind.Category);
            }
            else
            {
                return new FullNameCategoryReference(string.Join(".", cats.Select(part => part.Token.ValueString)));
            }
        }

        private static ITypeSymbolReference FromUngenericType(ParseTreeNode x)
        {
            if (x.Term == grammar.typeNameWithoutCategory)
                return FromUngenericType(x.ChildNodes[0]);

            if (x.Term == grammar.identifier)
            {
                // The alias map is consulted only on this bare-identifier path; names reached
                // through the other forms keep their spelling.
                string name = x.Token.ValueString;
                name = Map.ValueOrDefault(name.ToLowerInvariant(), name);
                return new TypeReference(name, ElementKind.TypeFlag);
            }

            if (x.Term == grammar.typeNameWithVersion)
                return new TypeReference(new NameAndVersion(x.ChildNodes[0].Token.ValueString, x.ChildNodes[1].Token.ValueString), ElementKind.TypeFlag);

            if (x.Term == grammar.typeNameWithTrailingCategory)
            {
                // Child 0 is the type and child 1 the category segments; the category is added
                // only when the type parsed to a TypeReference.
                var type = FromUngenericType(x.ChildNodes[0]);

                if (type is TypeReference tref)
                    tref.AddChoice(GetCategoryReference(x.ChildNodes[1].ChildNodes));

                return type;
            }

            if (x.Term == grammar.dottedIdentifiers)
            {
                if (x.ChildNodes.Count > 0)
                {
                    // The last segment is the type name and the segments before it form the
                    // category. Example: "A.B.Foo" gives Foo with full-name category "A.B", while
                    // "Foo" alone gets no category.
                    var r = new TypeReference(name: (NameAndVersion)x.ChildNodes.Last().Token.ValueString, ElementKind.TypeFlag);

                    var cats = Ix::System.Linq.EnumerableEx.Memoize(x.ChildNodes.SkipLast(1));
                    if (cats.Any())
                        r.AddChoice(GetCategoryReference(cats));

                    return r;
                }
                else
                {
                    // A dotted-identifier node with no segments is read as a wildcard type
                    // parameter.
                    return new TypeParameterReference();
                }
            }

            if (x.Term == grammar.typeNameWithVersionAndPrecedingCategory)
            {
                // Child 0 is parsed for name and category, then the name is replaced by its last
                // segment paired with the version in child 1. The category choice from child 0 is
                // kept.
                var type = FromUngenericType(x.ChildNodes[0]);

                if (type is TypeReference tref)
                {
                    tref.Name = new NameAndVersion(x.ChildNodes[0].ChildNodes.Last().Token.ValueString, x.ChildNodes[1].Token.ValueString);
                }

                return type;
            }

            // Any grammar term not handled above throws, so new grammar forms need a branch here.
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// A wildcard when Name is "*", otherwise an explicit named parameter. It is immutable and
    /// never carries type arguments or categories.
    /// </summary>
    public sealed class TypeParameterReference : ITypeSymbolReference
    {
        public TypeParameterReference()
        {
            Name = "*";
        }

        public TypeParameterReference(string name)
        {
            Name = name;
        }

        internal TypeParameterReference(VL.Model.Serialization.ObjectReader reader)
        {
            // A missing Name property reads as "*", the same default WriteTo passes, so wildcards
            // round-trip.
            this.Name = reader.ReadProperty<string>("Name", "*");
        }

        public void WriteTo(VL.Model.Serialization.ObjectWriter writer)
        {
            writer.WriteProperty<string>("Name", this.Name, "*");
        }

        public object Clone() => new TypeParameterReference(Name);

        public ElementKind Kind => ElementKind.TypeParameter;

        public string Label => Name;

        public string Name { get; }

        public ImmutableArray<ITypeSymbolReference> TypeArguments => ImmutableArray<ITypeSymbolReference>.Empty;

        public IEnumerable<IContainerReference> Categories => Enumerable.Empty<IContainerReference>();

        public string CompactRendering => Name;
        NameAndVersion ITypeSymbolReference.Name => Name;
    }

    /// <summary>
    /// The name is stored as a Choice whose kind contains TypeFlag. Container choices such as
    /// categories or assemblies are appended after it, and type arguments are held separately.
    /// </summary>
    public sealed class TypeReference : ChoiceBasedReference, ITypeSymbolReference, IChoice, IEquatable<TypeReference>, IContainerReference
    {
        global::System.Collections.Immutable.ImmutableArray<string> global::VL.Model.IChoice.Tags => global::VL.Model.IChoiceDefaults.Tags(this);

        /// <summary>
        /// Set only by the constructor taking an ITypeSymbol; every other constructor leaves it
        /// null.
        /// </summary>
        internal readonly VL.Lang.Symbols.ITypeSymbol FixedDefinition;

        public ImmutableArray<ITypeSymbolReference> TypeArguments { get; set; } = ImmutableArray<ITypeSymbolReference>.Empty;

        public TypeReference()
        {

        }

        /// <summary>
        /// The kind passed must contain TypeFlag. If it does not, FetchMainChoice finds no name
        /// choice and falls back to DummyChoice.
        /// </summary>
        public TypeReference(NameAndVersion name, ElementKind kind = ElementKind.TypeFlag) : this()
        {
            AddChoice(new Choice(kind, name, null, false));
        }

        /// <summary>
        /// A null container is ignored, so the reference then has only its name choice.
        /// </summary>
        public TypeReference(NameAndVersion name, IContainerReference outerCat, ElementKind kind = ElementKind.TypeFlag) : this(name, kind)
        {
            if (outerCat != null)
                AddChoice(outerCat);
        }

        public TypeReference(TypeReference other) : base(other)
        {
            // ImmutableArray is a value wrapper over immutable storage, so sharing the arguments
            // with the source is fine.
            this.TypeArguments = other.TypeArguments;
        }

        internal TypeReference(VL.Model.Serialization.ObjectReader reader) : base(reader)
        {
            TypeArguments = reader.ReadPropertyRange<ITypeSymbolReference>(nameof(TypeArguments));
        }

        public TypeReference(VL.Lang.Symbols.ITypeSymbol fixedDefinition) : this(fixedDefinition.Name)
        {
            FixedDefinition = fixedDefinition;
        }

        public override void WriteTo(VL.Model.Serialization.ObjectWriter writer)
        {
            base.WriteTo(writer);
            writer.WritePropertyRange(nameof(TypeArguments), this.TypeArguments);
        }

        public override object Clone() => new TypeReference(this);

        /// <summary>
        /// The main choice is the first Choice carrying TypeFlag, falling back to DummyChoice when
        /// there is none.
        /// </summary>
        protected override Choice FetchMainChoice() => 
            Choices.OfType<Choice>().FirstOrDefault(c => c.Kind.HasFlagFast(ElementKind.TypeFlag)) ?? DummyChoice;

        /// <summary>
        /// Each predefined reference below is one shared instance. Anything added to its choices or
        /// arguments would be seen by every user.
        /// </summary>
        public static readonly CategoryReference TextCategoryRef = new CategoryReference("Text", false, ElementKind.Category);

        public static readonly TypeReference BooleanRef = new TypeReference("Boolean", CategoryReference.Primitive, ElementKind.ImmutableTypeFlag);

        public static readonly TypeReference ByteRef = new TypeReference("Byte", CategoryReference.Primitive, ElementKind.ImmutableTypeFlag);


        public static readonly TypeReference Integer32Ref = new TypeReference("Integer32", CategoryReference.Primitive, ElementKind.ImmutableTypeFlag);

        public static readonly TypeReference Integer64Ref = new TypeReference("Integer64", CategoryReference.Primitive, ElementKind.ImmutableTypeFlag);


        public static readonly TypeReference UInteger32Ref = new TypeReference("Integer32 (Unsigned)", CategoryReference.Primitive, ElementKind.ImmutableTypeFlag);

        public static readonly TypeReference UInteger64Ref = new TypeReference("Integer64 (Unsigned)", CategoryReference.Primitive, ElementKind.ImmutableTypeFlag);


        public static readonly TypeReference Float32Ref = new TypeReference("Float32", CategoryReference.Primitive, ElementKind.ImmutableTypeFlag);

        public static readonly TypeReference Float64Ref = new TypeReference("Float64", CategoryReference.Primitive, ElementKind.ImmutableTypeFlag);


        public static readonly TypeReference Vector2Ref = new TypeReference("Vector2", CategoryReference._2D, ElementKind.ImmutableTypeFlag);

        public static readonly TypeReference Vector3Ref = new TypeReference("Vector3", CategoryReference._3D, ElementKind.ImmutableTypeFlag);

        public static readonly TypeReference Vector4Ref = new TypeReference("Vector4", CategoryReference._3D, ElementKind.ImmutableTypeFlag);

        public static readonly TypeReference QuaternionRef = new TypeReference("Quaternion", CategoryReference._3D, ElementKind.ImmutableTypeFlag);


        public static readonly TypeReference Int2Ref = new TypeReference("Int2", CategoryReference.Primitive, ElementKind.ImmutableTypeFlag);

        public static readonly TypeReference Int3Ref = new TypeReference("Int3", CategoryReference.Primitive, ElementKind.ImmutableTypeFlag);

        public static readonly TypeReference Int4Ref = new TypeReference("Int4", CategoryReference.Primitive, ElementKind.ImmutableTypeFlag);


        public static readonly TypeReference RGBARef = new TypeReference("RGBA", CategoryReference.Color, ElementKind.ImmutableTypeFlag);


        public static readonly TypeReference MatrixRef = new TypeReference("Matrix", CategoryReference._3D, ElementKind.ImmutableTypeFlag);


        public static readonly TypeReference StringRef = new TypeReference("String", CategoryReference.Primitive, ElementKind.ImmutableTypeFlag);

        public static readonly TypeReference CharRef = new TypeReference("Char", CategoryReference.Primitive, ElementKind.ImmutableTypeFlag);


        public static readonly TypeReference PathRef = new TypeReference("Path", CategoryReference.IO, ElementKind.ImmutableTypeFlag);


        public static readonly TypeReference ObjectRef = new TypeReference("Object", CategoryReference.Primitive, ElementKind.MutableTypeFlag);

        public static readonly TypeReference SpreadRef = new TypeReference("Spread", CategoryReference.Collections, ElementKind.ImmutableTypeFlag);

        public string CompactRendering
        {
            get
            {
                // The name's length is only the initial capacity; the builder grows as categories
                // and arguments are appended.
                var renderedName = new StringBuilder(Name.ToString().Length);
                renderedName.Append((string)Name);

                // Only the first category is rendered, in brackets after the name. Type arguments
                // follow recursively in angle brackets, giving a shape such as "Name [Cat]<Arg1,
                // Arg2>".
                var cat = Categories.FirstOrDefault();
                if (cat != null)
                {
                    renderedName.Append(" [");
                    renderedName.Append(cat.DotSeparatedString);
                    renderedName.Append(']');
                }

                if (this.TypeArguments.Any())
                {
                    renderedName.Append('<');
                    int i = 0;
                    foreach (var typeArgument in this.TypeArguments)
                    {
                        // The separator is written before every argument except the first.
                        if (i++ > 0)
                            renderedName.Append(", ");
                        renderedName.Append(typeArgument.CompactRendering);
                    }
                    renderedName.Append('>');
                }

                return renderedName.ToString();
            }
        }

        internal string GetBigInfoString() => GetBigInfoString(this.CompactRendering);

        bool IChoice.Fixed => false;

        public int? Weight => null;

        public bool Favor => false;

        /// <summary>
        /// A type used as an outer container renders the same way as the type itself.
        /// </summary>
        public string DotSeparatedString => CompactRendering;

        /// <summary>
        /// Shared singleton with kind None labelled "Generic"; Clone returns the same instance.
        /// </summary>
        public static readonly IChoice NoRef = new NoTypeRef();

        class NoTypeRef : IChoice
        {
            global::System.Collections.Immutable.ImmutableArray<string> global::VL.Model.IChoice.Tags => global::VL.Model.IChoiceDefaults.Tags(this);

            ElementKind IChoice.Kind => ElementKind.None;
            TextSpanList IChoice.Label => "Generic";
            string IChoice.SortKey => "a";
            bool IChoice.Fixed => false;
            public object Clone() => this;

            public bool Favor => false;

            public int? Weight => null;
        }

        public override string ToString() => CompactRendering;

        public override bool Equals(object obj) => Equals(obj as TypeReference);

        /// <summary>
        /// Equal means the same choices in the same order and pairwise equal type arguments.
        /// FixedDefinition is not compared.
        /// </summary>
        public bool Equals(TypeReference other)
        {
            if ((object)this == (object)other)
                return true;

            if (other is null)
                return false;

            return Choices.SequenceEqual(other.Choices)
                && TypeArguments.SequenceEqual(other.TypeArguments);
        }

        public override int GetHashCode()
        {
            // Only the main choice feeds the hash. This stays consistent with Equals, because
            // equal references have identical choice sequences and so the same main choice.
            return MainChoice?.GetHashCode() ?? 0;
        }

        public static bool operator ==(TypeReference a, TypeReference b)
        {
            // Reference identity, including both operands being null, short-circuits; a null left
            // operand against a non-null right one is unequal.
            if ((object)a == (object)b)
                return true;
            if (a is null)
                return false;
            return a.Equals(b);
        }

        public static bool operator !=(TypeReference a, TypeReference b)
        {
            return !(a == b);
        }
    }
}
