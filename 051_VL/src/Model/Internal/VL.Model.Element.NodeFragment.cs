/*
 * Reads and writes a node fragment's operation name on top of the base element's properties, and
 * builds the matching parent-linked model object from this immutable one.
 */
namespace VL.Model.Internal
{
    internal partial class NodeFragment : Element
    {
        public NodeFragment(VL.Model.Serialization.ObjectReader reader)
            : base(reader)
        {
            // The property key matches the one written in WriteTo, so a saved NameOfOperation
            // survives a round trip.
            nameOfOperation = reader.ReadProperty<NameAndVersion>(nameof(NameOfOperation), default, default);
        }

        public override void WriteTo(VL.Model.Serialization.ObjectWriter writer)
        {
            base.WriteTo(writer);
            writer.WritePropertyFlat(nameof(NameOfOperation), NameOfOperation, default);
        }

        internal override VL.Model.Element CreateRed(VL.Model.Compound parent, VL.Model.Element previous, bool inBatchUpdate)
        {
            // The parent must be a Node or the cast throws; a previous element of another type is
            // passed as null.
            return new VL.Model.NodeFragment((VL.Model.Node)parent, previous as VL.Model.NodeFragment, this, inBatchUpdate);
        }
    }
}
