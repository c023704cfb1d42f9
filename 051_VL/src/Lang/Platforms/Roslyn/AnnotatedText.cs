/*
 * Bundles a source text with its path and its text annotations.
 */
using Microsoft.CodeAnalysis.Text;
using System.Collections.Immutable;

namespace VL.Lang.Platforms.Roslyn;

internal record AnnotatedText(SourceText SourceText, string Path, ImmutableArray<TextAnnotation> Annotations);
