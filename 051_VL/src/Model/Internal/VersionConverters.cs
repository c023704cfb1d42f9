/*
 * Runs the document-upgrade chain and defines several converters that can be used in it.
 * MakeUpToDate applies, in the order of the Converter sequence, each converter whose version is
 * newer than the document's version. It then records whether the result differs from the input,
 * and marks the document as saved. The converters here rename hidden patches, remap choice kinds
 * through a lookup table, retarget ImGui input-text-flag type annotations, and change a primitive
 * node's last dependency.
 */
#nullable enable

using System.Collections.Immutable;
using NuGet.Versioning;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VL.Core;
using VL.Lib.Collections;
using VL.Lib.Reactive;

namespace VL.Model.Internal
{
    public static partial class Converters
    {

        /// <summary>
        /// Converters whose version is at or below the document's version are skipped, and each
        /// applied converter gets the output of the one before it.
        /// </summary>
        internal static Document MakeUpToDate(this Document doc, NuGetVersion docVersion)
        {
            if (docVersion < VersionUtils.Current)
            {
                var oldDoc = doc;
                foreach (var c in Converter)
                {
                    if (docVersion < c.Version)
                        doc = c.Convert(doc);   
                }
                // The flag is true only when the final instance differs from the input. A document
                // already at or past Current skips the whole chain and keeps its flag, but it is
                // still marked as saved.
                doc = doc.WithModifiedByConverter(doc != oldDoc);
            }
            return doc.WithIsSaved(true);
        }
    }

    class ConvertHidden : ConverterBase
    {
        public ConvertHidden(Version version, System.Collections.Immutable.ImmutableDictionary<string, Type> typeMap)
            : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            return doc.UpdateDescendents<Document, Patch>(ConvertPatch);
        }

        /// <summary>
        /// Explicitly hidden patches get "Hidden" added as the version of their name. Other patches
        /// keep their name.
        /// </summary>
        static Patch ConvertPatch(Patch p, Compound parent)
        {
            if (p.IsExplicitlyHidden)
            {
                p = p.WithName(p.Name.AddVersion("Hidden"));
            }

            return p;
        }
    }

    class FixChoiceKindConverter : ConverterBase
    {
        public FixChoiceKindConverter(Version version, System.Collections.Immutable.ImmutableDictionary<string, Type> typeMap, System.Collections.Immutable.ImmutableDictionary<ulong, ElementKind> kindMap) 
            : base(version, typeMap)
        {
            KindMap = kindMap;
        }

        /// <summary>
        /// Keys are raw ElementKind values cast to ulong. They map to the kind that replaces them.
        /// </summary>
        public readonly System.Collections.Immutable.ImmutableDictionary<ulong, ElementKind> KindMap;

        internal override Document Convert(Document doc)
        {
            return doc.UpdateDescendents<Document, Node>(Convert);
        }

        object Convert(Node node, Compound parent)
        {
            var nodeRef = node.NodeReference;
            if (nodeRef != null)
            {
                foreach (var c in nodeRef.Choices.OfType<Choice>())
                {
                    // Kinds with no entry keep their value. Choices are changed in place, so the
                    // node instance stays the same.
                    c.Kind = KindMap.GetValueOrDefault((ulong)c.Kind, c.Kind);
                    
                    // A category reference whose kind has TypeFlag is reduced to TypeFlag alone.
                    if (c is CategoryReference cat)
                        if (cat.Kind.HasFlag(ElementKind.TypeFlag))
                            cat.Kind = ElementKind.TypeFlag; // No further choices needed
                }
            }
            return node;
        }
    }

    sealed class FixImGuiInputTextFlagsAnnotations : ConverterBase
    {
        public FixImGuiInputTextFlagsAnnotations(Version version, System.Collections.Immutable.ImmutableDictionary<string, Type> typeMap) : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            return doc.UpdateDescendents<Document, Pad>((pad, parent) =>
            {
                if (pad.TypeAnnotation is object)
                {
                    // Only handling TypeReferenceNodes
                    if (pad.TypeAnnotation is TypeReference typeRef &&
                        typeRef.LastDependency == @"ImGui.NET.dll" &&
                        typeRef.MainChoice.Kind == ElementKind.TypeFlag && (string)typeRef.MainChoice.Name == @"ImGuiInputTextFlags")
                    {
                        return pad.WithTypeAnnotation(new TypeReference(typeRef)
                        {
                            LastCategoryFullName = @"ImGui.Flags",
                            LastDependency = @"VL.ImGui"
                        });
                    }
                }
                return pad;
            });
        }
    }

    class FixLastSymbolSourceConverter : ConverterBase
    {
        public FixLastSymbolSourceConverter(Version version, System.Collections.Immutable.ImmutableDictionary<string, Type> typeMap)
            : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            return doc.UpdateDescendents<Document, Node>(Convert);
        }

        object Convert(Node node, Compound parent)
        {
            var nodeRef = node.NodeReference;
            if (nodeRef != null)
            {
                // The node reference is changed in place, so the node comes back as the same
                // instance.
                if (nodeRef.LastCategoryFullName == "Primitive" && nodeRef.LastDependency == "VL.CoreLib.dll")
                    nodeRef.LastDependency = "Builtin";
            }
            return node;
        }
    }
}
