/*
 * Application-side nodes and the abstract definition node. OperationApplication calls an
 * OperationDefinition and carries generic arguments, adaptive specializations, its layers, and the
 * ProcessApplication or HigherOrderRegion it belongs to. ProcessApplication groups a list of
 * operation applications and does not own pins itself. NodeDefinition is bound to a containing
 * ConcreteType, resolves its own pins by name, and refuses the general symbol and patch visitors,
 * so it can only be visited through INodeDefinitionVisitor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VL.Lang.Model;

namespace VL.Lang.Symbols
{
    public class OperationApplication : NodeApplication<OperationDefinition, VLNodeApplication>, ILayerable
    {
        /// <summary>
        /// This list is wrapped read-only by Freeze. GenericArguments is a public List that Freeze
        /// leaves as it is.
        /// </summary>
        private IList<OperationSpecialization> FAdaptiveNodeArguments;

        internal IList<OperationSpecialization> AdaptiveNodeArguments
        {
            get { return FAdaptiveNodeArguments; }
        }

        public List<Type> GenericArguments { get; set; }

        public Layer Layer { get; set; }

        public Layer StyleDefiningLayer { get; set; }

        /// <summary>
        /// This is set when the operation belongs to a process. Patch.ActualNodes reaches such
        /// operations through the process's Operations list.
        /// </summary>
        public ProcessApplication ProcessApplication { get; set; }

        public HigherOrderRegion HigherOrderRegion { get; set; }

        public OperationApplication(Patch owner) : base(owner)
        {
            this.GenericArguments = new List<Type>();
            this.FAdaptiveNodeArguments = new List<OperationSpecialization>();
        }

        /// <summary>
        /// Layers and the owning process or region are copied as references, so both operations
        /// point at the same objects.
        /// </summary>
        public void Copy(OperationApplication operation)
        {
            base.Copy(operation);

            this.AdaptiveNodeArguments.AssignFrom(operation.AdaptiveNodeArguments);
            this.GenericArguments.AssignFrom(operation.GenericArguments);
            this.Layer = operation.Layer;
            this.StyleDefiningLayer = operation.StyleDefiningLayer;
            this.ProcessApplication = operation.ProcessApplication;
            this.HigherOrderRegion = operation.HigherOrderRegion;
        }

        /// <summary>
        /// The read-only swap happens before base.Freeze, and the cast check means a second call
        /// does not wrap it again.
        /// </summary>
        public override void Freeze()
        {
            var list = FAdaptiveNodeArguments as List<OperationSpecialization>;
            if (list != null)
                FAdaptiveNodeArguments = list.AsReadOnly();

            base.Freeze();
        }


        /// <summary>
        /// The base call writes the definition's rendering or the name. When specializations are
        /// requested and generic arguments exist, the type list is then appended inside angle
        /// brackets.
        /// </summary>
        internal override void AppendToRendering<T>(SymbolRendering r, StringBuilder b)
        {
            base.AppendToRendering<T>(r, b);

            if (r.IncludeNodeSpezalizations)
            {
                if (this.GenericArguments.Count > 0)
                {
                    var arguments = this.GenericArguments.ToArray();
                    b.Append("<");
                    AppendCommaSeperatedTypeList(r, b, arguments);
                    b.Append(">");
                }
            }
        }


        public override void Dispatch(ISymbolVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override T Dispatch<T>(IPatchVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// The layer or operation-definition information is appended only when the tooltip setting
        /// is on, and the symbol source is appended after it.
        /// </summary>
        public override string GetInfoString(SymbolRendering? rendering = null)
        {
            var s = base.GetInfoString(rendering);
            if (VL.Core.Properties.Settings.Default.TooltipShowOperation)
                s += this.GetContainingLayerOrOperationDefinitionInfoString(this.Layer);
            s = ShowSymbolSource(s);
            return s;
        }
    }

    /// <summary>
    /// A process call that groups operation applications.
    /// </summary>
    public class ProcessApplication : NodeApplication<ProcessDefinition, VLProcessApplication>
    {
        /// <summary>
        /// This has a private setter, so callers change the contents of the list, not the list
        /// itself.
        /// </summary>
        public List<OperationApplication> Operations { get; private set; }

        public ProcessApplication(Patch owner) : base(owner)
        {
            this.Operations = new List<OperationApplication>();
        }

        public void Copy(ProcessApplication process)
        {
            base.Copy(process);

            Operations.AssignFrom(process.Operations);
        }

        public override bool OwnsPins
        {
            get
            {
                return false;
            }
        }

        public override void Dispatch(ISymbolVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override T Dispatch<T>(IPatchVisitor<T> visitor) 
        {
            return visitor.Visit(this);
        }

        public override string GetInfoString(SymbolRendering? rendering = null)
        {
            var s = base.GetInfoString(rendering);
            s = ShowSymbolSource(s);
            return s;
        }
    }

    /// <summary>
    /// A node definition, which belongs to a ConcreteType.
    /// </summary>
    public abstract class NodeDefinition : Node, IResolver
    {
        public readonly ConcreteType ContainingType;
        private bool FBoundToType;

        /// <summary>
        /// BoundToType starts as true for every definition.
        /// </summary>
        public NodeDefinition(ConcreteType containingType, Category parent) : base(NodeType.Definition, parent)
        {
            this.ContainingType = containingType;
            this.BoundToType = true;
        }

        public bool BoundToType
        {
            get { return FBoundToType; }
            set { ThrowIfFrozen(); FBoundToType = value; }
        }

        public void Copy(NodeDefinition node)
        {
            base.Copy(node);

            this.BoundToType = node.BoundToType;
        }

        /// <summary>
        /// These overrides are sealed and throw, so no definition subclass can be visited through
        /// these visitors. Definitions go through the abstract INodeDefinitionVisitor overload
        /// instead.
        /// </summary>
        public sealed override void Dispatch(ISymbolVisitor visitor)
        {
            throw new NotSupportedException("A ISymbolVisitor is not supposed to visit definitions.");
        }

        public sealed override T Dispatch<T>(IPatchVisitor<T> visitor)
        {
            throw new NotSupportedException("A IPatchVisitor is not supposed to visit definitions.");
        }

        /// <summary>
        /// This gives the full rendering, and uses the default rendering when none is passed.
        /// </summary>
        public override string GetInfoString(SymbolRendering? rendering = null)
        {
            return this.Render(rendering ?? SymbolRendering.DefaultRendering);
        }

        /// <summary>
        /// Only this definition's own pins are searched, filtered by name and by symbol type.
        /// </summary>
        public IEnumerable<T> ResolveByName<T>(string name, bool matchSubString = false) where T : NamedSymbol
        {
            return this.InAndOutputs.FilterByNameAndType<T>(name, matchSubString);
        }

        public abstract T Dispatch<T>(INodeDefinitionVisitor<T> visitor);
    }
}
