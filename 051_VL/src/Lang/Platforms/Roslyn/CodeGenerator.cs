/*
 * Declares a delegate that builds a Roslyn syntax node from an AdaptivePairs value and an
 * indentation level.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using System.CodeDom.Compiler;
using System.Collections.Immutable;
using VL.Lang.Symbols;
using VL.Lib.Collections;
using VL.Lib.Text;

namespace VL.Lang.Platforms.Roslyn
{
    public delegate SyntaxNode WitnessGenerator(AdaptivePairs adaptivePairs, int indent);
}
