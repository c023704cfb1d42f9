/*
 * A mutable value type that bundles a field's name with its Roslyn identifier syntax, its
 * declaring syntax node and whether it is static; the constructor only assigns these four values.
 */
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Operations;
using System.Collections.Immutable;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;
using Microsoft.CodeAnalysis.Text;

namespace VL.Lang.Platforms.Roslyn
{
    public struct Field
    {
        public string Name;
        public SimpleNameSyntax Identifier;
        public SyntaxNode Declaration;
        public bool IsStatic;
        public Field(string name, SimpleNameSyntax identifier, SyntaxNode declaration, bool isStatic)
        {
            this.Name = name;
            this.Identifier = identifier;
            this.Declaration = declaration;
            this.IsStatic = isStatic;
        }
    }
}
