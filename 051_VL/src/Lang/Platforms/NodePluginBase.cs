/*
 * Supplies shared defaults for node plugins, leaving Name, Category and Kind to each subclass.
 * Pins, messages and tags default to empty, text properties default to null, and control points
 * are constrained to matching types.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms
{
    abstract class NodePluginBase : INodePlugin
    {
        public abstract NameAndVersion Name { get; }

        public abstract string Category { get; }

        public abstract ElementKind Kind { get; }

        public virtual bool ShowCategory => false;

        /// <summary>
        /// By default a plugin is the default fragment only when the name part is exactly "Update";
        /// subclasses may override this, as GetOperation does.
        /// </summary>
        public virtual bool IsDefaultFragment => Name.NamePart == "Update";

        public virtual IEnumerable<PinDescription> Inputs => Enumerable.Empty<PinDescription>();

        public virtual IEnumerable<PinDescription> Outputs => Enumerable.Empty<PinDescription>();

        public virtual ImmutableArray<Message> Messages => ImmutableArray<Message>.Empty;

        public virtual ImmutableArray<string> Tags => ImmutableArray<string>.Empty;

        public virtual string Summary => null;

        public virtual string Remarks => null;

        /// <summary>
        /// Yields one Equal constraint per border control point, tying its inner type to its outer
        /// type. A node without control points yields no constraints.
        /// </summary>
        public virtual IEnumerable<TypeConstraint> GetConstraints(IBuildContext buildContext, INodeSymbol node)
        {
            foreach (var cp in node.ControlPoints)
            {
                yield return new TypeConstraint(cp.InnerType, cp.OuterType, TypeConstraintRelation.Equal, cp, ConstraintReason.BorderCP);
            }
        }
    }
}
