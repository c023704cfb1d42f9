/*
 * Reads and writes the HasStateOut and IsHidden flags of a process definition, with false as the
 * default passed to the reader, after the base node properties. It also builds the
 * Model.ProcessDefinition wrapper for this element under a given parent.
 */
using System.Collections.Generic;
using System.Linq;
using VL.Lang.Symbols;
using VL.Model.Serialization;
using System.Collections.Immutable;

namespace VL.Model.Internal
{
    internal partial class ProcessDefinition : Node, IProcessDefinition
    {
        private readonly bool hasStateOut;
        private readonly bool isHidden;

        public ProcessDefinition(ObjectReader reader) 
            : base(reader)
        {
            hasStateOut = reader.ReadProperty<bool>("HasStateOut", false, null);
            isHidden = reader.ReadProperty<bool>("IsHidden", false, null);
        }

        public override void WriteTo(ObjectWriter writer)
        {
            base.WriteTo(writer);
            writer.WriteProperty("HasStateOut", HasStateOut, false, null, false);
            writer.WriteProperty("IsHidden", IsHidden, false, null, false);
        }

        protected override ChoiceBasedNodeReference RigidNodeReference => ChoiceBasedNodeReference.ProcessDefinitionRef;

        internal override Model.Element CreateRed(Model.Compound parent, Model.Element previous = null, bool inBatchUpdate = false)
        {
            return new Model.ProcessDefinition(parent, previous as Model.ProcessDefinition, this, inBatchUpdate);
        }

        /// <summary>
        /// IsPublic is the negation of IsHidden, so a definition is public unless IsHidden was set.
        /// </summary>
        public bool IsPublic => !IsHidden;

        /// <summary>
        /// Yields only the children that are Fragment instances with Enabled set, in child order.
        /// The filter runs again on each enumeration.
        /// </summary>
        public IEnumerable<IFragment> Fragments => Children.OfType<Fragment>().Where(f => f.Enabled);

        public override ElementKind Kind => ElementKind.ProcessDefinition;
    }
}
