/*
 * Holds the control point's layout fields and moves them through the object reader and writer;
 * CreateRed wraps this instance in a VL.Model.ControlPoint under a parent compound.
 */
using ImmutableObjectGraph;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using VL.Lang.PublicAPI;
using VL.Model;

namespace VL.Model.Internal
{
    internal partial class ControlPoint
    {
        private readonly Rectangle2 bounds;
        private readonly string name;
        private readonly VL.Model.Alignment alignment;
        private readonly Rectangle2? explicitBounds;

        public ControlPoint(VL.Model.Serialization.ObjectReader reader) : base(reader)
        {
            // Only a present bounds other than Rectangle2.Empty sets both fields, so a read point
            // with explicitBounds always has it equal to bounds.
            if (reader.ReadProperty<Rectangle2?>(nameof(this.Bounds), default) is { } b && b != Rectangle2.Empty)
            {
                bounds = b;
                explicitBounds = bounds;
            }
            name = reader.ReadProperty<string>(nameof(this.Name), default);
            // A missing alignment falls back to Alignment.None, the same default WriteTo passes.
            alignment = reader.ReadProperty(nameof(this.Alignment), VL.Model.Alignment.None);
        }

        public override void WriteTo(VL.Model.Serialization.ObjectWriter writer)
        {
            base.WriteTo(writer);
            // ExplicitBounds is not written; reading rebuilds it from the stored Bounds.
            writer.WritePropertyFlat(nameof(this.Bounds), this.Bounds, default(Rectangle2));
            writer.WriteProperty(nameof(this.Name), this.Name, default(string));
            writer.WriteProperty(nameof(this.Alignment), this.Alignment, VL.Model.Alignment.None);
        }

        internal override VL.Model.Element CreateRed(VL.Model.Compound parent, VL.Model.Element previous = null, bool inBatchUpdate = false)
        {
            // The as-cast turns any previous element that is not a VL.Model.ControlPoint into
            // null.
            return new VL.Model.ControlPoint(parent, previous as VL.Model.ControlPoint, this, inBatchUpdate);
        }

        ITypeSymbolReference IDataHub.TypeAnnotation => this.TypeAnnotation;
        CompileTimeValue IDataHub.Value => null;
    }
}
