/*
 * Reads and writes a Pad through the model's ObjectReader and ObjectWriter, using the same
 * property names in both directions, and turns this immutable node into its VL.Model.Pad wrapper.
 * ExplicitBounds is not written; on read it is rebuilt from Bounds.
 */
#pragma warning disable CS0108, IDE1006

namespace VL.Model.Internal {
	using System.Collections.Immutable;
	using System.Runtime.CompilerServices;
	using ImmutableObjectGraph;
	
	using VL.Model.Serialization;
	
	
	
	internal partial class Pad : DataHub, IPad {
		
		public Pad(ObjectReader reader):
				base(reader) {
			this.slotId = (SlotId)reader.ReadIdProperty("SlotId");
			var bounds = reader.ReadProperty<Rectangle2?>("Bounds");
			// A missing or empty Bounds leaves both bounds fields at their defaults, so
			// ExplicitBounds stays null.
			if (bounds != null && bounds != Rectangle2.Empty)
			{
			this.bounds = bounds.Value;
			this.explicitBounds = this.bounds;
			}
			this.showValueBox = reader.ReadProperty<bool>("ShowValueBox");
			// Any failure while reading the settings falls back to an empty dictionary instead of
			// aborting the load.
			try
			{
			this.valueBoxSettings = reader.ReadProperty<ImmutableDictionary<string, object>>("ValueBoxSettings");
			}
			catch
			{
			this.valueBoxSettings = ImmutableDictionary<string, object>.Empty;
			}
			this.isIOBox = reader.ReadProperty<bool>("isIOBox");
			this.value = reader.ReadSerializedContent("Value");
		}
		
		public override void WriteTo(ObjectWriter writer)
		{
			base.WriteTo(writer);
			writer.WriteIdProperty("SlotId", (uint)this.SlotId);
			writer.WritePropertyFlat("Bounds", this.Bounds, default(Rectangle2));
			writer.WriteProperty("ShowValueBox", this.ShowValueBox, false);
			// A null dictionary is written as the empty one, which is also the default value
			// passed in.
			writer.WriteProperty("ValueBoxSettings", this.ValueBoxSettings ?? ImmutableDictionary<string, object>.Empty, ImmutableDictionary<string, object>.Empty);
			writer.WriteProperty("isIOBox", isIOBox, false);
			writer.WriteSerializedContent("Value", this.Value);
		}
		
		internal override VL.Model.Element CreateRed(VL.Model.Compound parent, VL.Model.Element previous, bool inBatchUpdate)
		{
			return new VL.Model.Pad(parent, previous as VL.Model.Pad, this, inBatchUpdate);
		}
		
			public string Name => null;
			ITypeSymbolReference IDataHub.TypeAnnotation => TypeAnnotation;
	}
}
#region File Metadata
#pragma warning restore CS0108, IDE1006
#endregion
