using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.MutableModel
{
    /// <summary>
    /// A process definition the symbol builder makes for a public process of a type definition (not backed by a
    /// document): it takes the name and category of the type definition it belongs to (its parent) and the
    /// identity, aspects and children (fragments) of the process it stands for.
    /// </summary>
    public class ProcessDefinition : Compound, IProcessDefinition
    {
        global::VL.Model.Size2 global::VL.Model.IHasBounds.Size => global::VL.Model.IHasBoundsDefaults.Size(this);

        global::VL.Model.Point2 global::VL.Model.IHasBounds.Position => global::VL.Model.IHasBoundsDefaults.Position(this);

        public ProcessDefinition(INodeDefinition parent)
            : base(ElementKind.ProcessDefinition, parent)
        {
        }

        public NameAndVersion Name { get; set; }

        public Category Category { get; set; }

        public SymbolSmell Aspects { get; set; }

        public bool IsPublic { get; set; }

        public bool HasStateOut { get; set; }

        public IEnumerable<IFragment> Fragments => Children.OfType<IFragment>();

        public string Summary { get; set; }

        public string Remarks { get; set; }

        public ImmutableArray<string> Tags { get; set; } = ImmutableArray<string>.Empty;

        public ImmutableArray<TypeReference> Interfaces { get; set; } = ImmutableArray<TypeReference>.Empty;

        public KnownTypeStructure StructureOfTypeDefinition { get; set; }

        public TypeReference TypeAnnotation { get; set; }

        public bool ForwardAllNodesOfTypeDefinition { get; set; }

        public bool? ShowCategoryOfNodeDefinition { get; set; }

        public ChoiceBasedNodeReference NodeReference { get; set; }

        public ImmutableArray<IPin> Inputs => Children.OfType<IPin>().Where(p => p.IsInput).ToImmutableArray();

        public ImmutableArray<IPin> Outputs => Children.OfType<IPin>().Where(p => p.IsOutput).ToImmutableArray();

        public bool AutoConnect { get; set; }

        public Rectangle2 Bounds { get; set; }

        public override string ToString() => $"{typeof(ProcessDefinition).FullName}: {Name}";
    }
}
