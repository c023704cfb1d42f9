/*
 * Holds a Roslyn syntax tree together with a lookup from UniqueId to SyntaxAnnotation. Both are
 * stored exactly as passed in and exposed read-only.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System.Collections.Generic;
using VL.Core;

namespace VL.Lang.Platforms.Roslyn
{
    // A syntax tree with some extra annotations
    class AnnotatedSyntaxTree
    {
        public AnnotatedSyntaxTree(SyntaxTree tree, IReadOnlyDictionary<UniqueId, SyntaxAnnotation> annotations)
        {
            this.tree = tree;
            this.annotations = annotations;
        }

        private readonly IReadOnlyDictionary<UniqueId, SyntaxAnnotation> annotations;

        public IReadOnlyDictionary<UniqueId, SyntaxAnnotation> Annotations => annotations;

        private readonly SyntaxTree tree;

        public SyntaxTree Tree => tree;
    }
}
