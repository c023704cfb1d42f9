/*
 * Defines an Irony grammar for textual type references and turns the resulting parse tree into
 * ITypeSymbolReference objects. The constructor sets the rules, marks punctuation and transient
 * nodes so the tree keeps only meaningful children, adds lowercase aliases for primitive names,
 * then builds the one Parser that Parse and FromString reuse. FromType dispatches on each node's
 * Term. Function types become references whose type arguments are inputs followed by outputs.
 * Generic types get their arguments attached, and ungeneric forms cover plain names, versions in
 * parentheses, and categories given as a dotted prefix or in trailing brackets. Wildcards and
 * empty dotted names become type parameter references.
 */
extern alias Ix;
using Irony.Parsing;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Model;

namespace VL.Model
{
    [Language("TypeReferences", "0.1", "parses type references")]
    public class TypeReferenceGrammar : Grammar
    {
        public IdentifierTerminal identifier;

        // the nonterminals
        public NonTerminal arguments = new NonTerminal("arguments");
        public NonTerminal funcArgs = new NonTerminal("funcArgs");
        /// <summary>
        /// Reads any text, possibly empty, up to the closing parenthesis, so "Foo(1.0)" yields the
        /// version text "1.0".
        /// </summary>
        public FreeTextLiteral versions = new FreeTextLiteral("versions", FreeTextOptions.AllowEmpty, ")");
        public NonTerminal dottedIdentifiers = new NonTerminal("dottedIdentifiers");
        public NonTerminal typeNameWithVersion = new NonTerminal("typeNameWithVersion");
        public NonTerminal typeNameWithoutCategory = new NonTerminal("typeNameWithoutCategory");
        public NonTerminal typeNameWithTrailingCategory = new NonTerminal("typeNameWithTrailingCategory");
        public NonTerminal typeNameWithVersionAndPrecedingCategory = new NonTerminal("typeNameWithVersionAndPrecedingCategory");
        public NonTerminal type = new NonTerminal("type");
        public NonTerminal ungenericType = new NonTerminal("ungenericType");
        public NonTerminal funcType = new NonTerminal("funcType");
        public NonTerminal argument = new NonTerminal("argument");
        public NonTerminal wildChar = new NonTerminal("wildChar");
        public NonTerminal arrow = new NonTerminal("arrow");
        public NonTerminal genericType = new NonTerminal("genericType");

        /// <summary>
        /// Built when the type initializes; TranslateFromString always parses with this one
        /// instance.
        /// </summary>
        public static TypeReferenceGrammar Instance = new TypeReferenceGrammar();

        private Parser parser;

        public TypeReferenceGrammar()
            : base()
        {
            // Identifiers
            identifier = new IdentifierTerminal("Identifier", "_`", "1234567890_"); // No dot included in the identifier

            var comma = ToTerm(",");
            var dot = ToTerm(".");

            // Grammar
            type.Rule = funcType | ungenericType | genericType;
            genericType.Rule = ungenericType + "<" + arguments + ">";
            // A star rule, so zero or more comma-separated arguments are accepted.
            arguments.Rule = MakeStarRule(arguments, comma, argument);
            argument.Rule = funcType | ungenericType | genericType | wildChar;
            wildChar.Rule = ToTerm("?") | ToTerm("*");
            arrow.Rule = ToTerm("=>") | ToTerm("->");
            // A single type may stand alone on either side of the arrow, while several need
            // parentheses, as in "(A, B) -> C".
            funcArgs.Rule = type | "(" + arguments + ")";
            funcType.Rule = funcArgs + arrow + funcArgs;
            ungenericType.Rule = typeNameWithoutCategory | typeNameWithTrailingCategory | dottedIdentifiers | typeNameWithVersionAndPrecedingCategory;
            typeNameWithTrailingCategory.Rule = typeNameWithoutCategory + "[" + dottedIdentifiers + "]";
            // Also a star rule, so this node can have no children; FromUngenericType turns that
            // empty case into a type parameter reference.
            dottedIdentifiers.Rule = MakeStarRule(dottedIdentifiers, dot, identifier);
            typeNameWithVersionAndPrecedingCategory.Rule = dottedIdentifiers + "(" + versions + ")";
            typeNameWithoutCategory.Rule = identifier | typeNameWithVersion;
            typeNameWithVersion.Rule = identifier + "(" + versions + ")";

            // Setting root
            Root = type;

            // Operators
            MarkPunctuation("<", ">", ".", ",", "[", "]", "(", ")", "*", "?", "->", "=>");

            // Transient nodes are replaced by their child, so FromType dispatches on the concrete
            // term beneath them; a lone type in funcArgs thus appears as a type node with one
            // child.
            MarkTransient(argument, ungenericType, funcArgs);

            // Keys are lowercase because lookup lowercases the identifier first, so "Int" and
            // "INT" both become Integer32.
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

            // Created last, after every rule, Root and the punctuation and transient markings are
            // set.
            parser = new Parser(this);
        }

        public static ITypeSymbolReference TranslateFromString(string x)
            => Instance.FromString(x);

        public ParseTree Parse(string x) => parser.Parse(x);

        public ITypeSymbolReference FromString(string x)
        {
            // If the tree has no root, FromType returns null.
            var tree = parser.Parse(x);
            return FromType(tree.Root);
        }

        Dictionary<string, string> Map = new Dictionary<string, string>();

        public ITypeSymbolReference FromType(ParseTreeNode x)
        {
            if (x == null)
                return null;

            if (x.Term == type)
            {
                // A type node holds exactly one child, the chosen alternative.
                return FromType(x.ChildNodes[0]);
            }
            else if (x.Term == funcType)
            {
                return FromFuncType(x);
            }
            else if (x.Term == genericType)
            {
                return FromGenericType(x);
            }
            else
            {
                return FromUngenericType(x);
            }
        }

        public ITypeSymbolReference FromGenericType(ParseTreeNode x)
        {
            var res = FromUngenericType(x.ChildNodes[0]);
            // Arguments are attached only when the base is a TypeReference; a
            // TypeParameterReference from an empty dotted name is returned as is.
            if (res is TypeReference tyRef)
            {
                // The angle brackets are punctuation, so child 1 is the arguments node.
                tyRef.TypeArguments = x.ChildNodes[1].ChildNodes.Select(FromArgument).ToImmutableArray();
            }
            return res;
        }

        public ITypeSymbolReference FromFuncType(ParseTreeNode x)
        {
            // Child 1 is the arrow node. For "(A, B) -> C" the input side has 2 children and the
            // output side 1, and TypeArguments becomes A, B, C.
            return new TypeReference(NameAndVersion.GetObsoleteNameForDelegate(x.ChildNodes[0].ChildNodes.Count, x.ChildNodes[2].ChildNodes.Count), ElementKind.TypeFlag)
            {
                TypeArguments = x.ChildNodes[0].ChildNodes.Concat(x.ChildNodes[2].ChildNodes).Select(FromArgument).ToImmutableArray()
            };
        }

        public ITypeSymbolReference FromArgument(ParseTreeNode x)
        {
            if (x.Term == wildChar)
            {
                return new TypeParameterReference();
            }
            else
            {
                return FromType(x);
            }
        }

        public IChoice GetCategoryReference(IEnumerable<ParseTreeNode> cats)
        {
            if (cats.Count() == 1)
            {
                // A single part gives a CategoryReference; several are joined with dots, so parts
                // A and B give a FullNameCategoryReference of "A.B".
                return new CategoryReference(cats.First().Token.ValueString, true, ElementKind.Category);
            }
            return new FullNameCategoryReference(string.Join(".", cats.Select(part => part.Token.ValueString)));
        }

        public ITypeSymbolReference FromUngenericType(ParseTreeNode x)
        {
            if (x.Term == typeNameWithoutCategory)
            {
                return FromUngenericType(x.ChildNodes[0]);
            }
            else if (x.Term == identifier)
            {
                var name = x.Token.ValueString;
                // An unknown name falls back to itself, keeping its original casing.
                name = Map.ValueOrDefault(name.ToLowerInvariant(), name);
                return new TypeReference((NameAndVersion)name, ElementKind.TypeFlag);
            }
            else if (x.Term == typeNameWithVersion)
            {
                // Children are the identifier and the version text, since the parentheses are
                // punctuation.
                return new TypeReference(new NameAndVersion(x.ChildNodes[0].Token.ValueString, x.ChildNodes[1].Token.ValueString), ElementKind.TypeFlag);
            }
            else if (x.Term == typeNameWithTrailingCategory)
            {
                var ungenTypeRes = FromUngenericType(x.ChildNodes[0]);
                if (ungenTypeRes is TypeReference tyRef)
                {
                    // For "Foo [A.B]" the bracketed parts become a full-name category "A.B", added
                    // as a choice.
                    var newName = GetCategoryReference(x.ChildNodes[1].ChildNodes);
                    tyRef.AddChoice(newName);
                }
                return ungenTypeRes;
            }
            else if (x.Term == dottedIdentifiers)
            {
                if (x.ChildNodes.Count > 0)
                {
                    // The last part is the type name and earlier parts form the category, so
                    // "A.B.Foo" gives name Foo with category "A.B".
                    var newWinner = new TypeReference((NameAndVersion)x.ChildNodes.Last().Token.ValueString, ElementKind.TypeFlag);

                    // Memoize caches the prefix so Any, Count, First and Select do not enumerate
                    // it again.
                    var choice = Ix::System.Linq.EnumerableEx.Memoize(x.ChildNodes.SkipLast(1));
                    if (choice.Any())
                        newWinner.AddChoice(GetCategoryReference(choice));

                    return newWinner;
                }
                else
                    return new TypeParameterReference();
            }
            else if (x.Term == typeNameWithVersionAndPrecedingCategory)
            {
                var ungenTypeRes = FromUngenericType(x.ChildNodes[0]);
                if (ungenTypeRes is TypeReference tyRef)
                {
                    // Replaces the name built from the last dotted part with one carrying the
                    // version, so "A.Foo(2)" gives Foo with version "2" and category A.
                    tyRef.Name = new NameAndVersion(x.ChildNodes[0].ChildNodes.Last().Token.ValueString, x.ChildNodes[1].Token.ValueString);
                }
                return ungenTypeRes;
            }

            // Reached for any node term not handled above.
            throw new NotImplementedException();
        }
    }
}
