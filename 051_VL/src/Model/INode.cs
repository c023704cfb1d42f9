/*
 * Read-only node contracts: a node exposes its reference, input and output pins and auto-connect
 * flag, and a definition adds name, category, interfaces, type annotation and forwarding settings.
 */
using System.Collections.Immutable;
using VL.Core;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;

namespace VL.Model
{
    public interface INode : ICompound, IElement, IHasBounds
    {
        ChoiceBasedNodeReference NodeReference { get; }

        ImmutableArray<IPin> Inputs { get; }

        ImmutableArray<IPin> Outputs { get; }

        bool AutoConnect { get; }
    }

    public interface INodeDefinition : INode, ICompound, ITaggedInfo
    {
        NameAndVersion Name { get; }

        Category Category { get; }

        SymbolSmell Aspects { get; }

        ImmutableArray<TypeReference> Interfaces { get; }

        KnownTypeStructure StructureOfTypeDefinition { get; }

        TypeReference TypeAnnotation { get; }

        bool ForwardAllNodesOfTypeDefinition { get; }

        /// <summary>
        /// Nullable, so an implementation can report true, false or no stated preference.
        /// </summary>
        bool? ShowCategoryOfNodeDefinition { get; }
    }
}
