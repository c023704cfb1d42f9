/*
 * Describes one imported parameter. Its pin attribute is written only when the name differs from
 * the default, a default value is set, or imported help exists. Its direction is written only when
 * it is not In.
 */
using Newtonsoft.Json;
using System.Diagnostics;
using VL.Core;

namespace VL.TypeImporter
{
	[DebuggerDisplay("{DotNetName}")]
	public class TIParameter : TIBaseClass
	{
		[JsonIgnore]
		public string DisplayString;

		public string TypeFullName;

		public PinAttribute PinAttribute;

		public TIParameterDirection PinDirection;

		public bool ShouldSerializePinAttribute()
		{
			return this.PinAttribute.Name != this.PinAttribute.NameDefault
				|| this.PinAttribute.DefaultValue != null
				|| !string.IsNullOrWhiteSpace(this.PinAttribute.ImportedHelp);
		}

		public bool ShouldSerializePinDirection()
		{
			return this.PinDirection != TIParameterDirection.In;
		}
	}
}
