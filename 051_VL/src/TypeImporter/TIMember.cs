/*
 * Describes an imported member, its parameters and an optional return value, plus type strings
 * derived from the parameters for matching members by signature.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using VL.Core;

namespace VL.TypeImporter
{
	[DebuggerDisplay("{DotNetName}")]
	public class TIMember : TIBaseClass
	{
		public NodeAttribute NodeAttribute;

		public List<TIParameter> Parameters = new List<TIParameter>();

		public TIParameter ReturnValue;

		public bool ShouldSerializeParameters()
		{
			return this.Parameters.Count > 0;
		}

		public IEnumerable<TIParameter> ParamsAndReturn
		{
			get 
			{
				foreach (var item in this.Parameters)
					yield return item;

				if (this.ReturnValue != null)
					yield return ReturnValue;
			}
		}

		/// <summary>
		/// This shouldn't ever be true as it exists only for presentation reasons.
		/// </summary>
		public bool ShouldSerializeParamsAndReturn()
		{
			return false;
		}

		private string FParamTypeString;

		[JsonIgnore]
		public string ParamTypeString
		{
			get
			{
				// Built on first read and then cached. Two parameters with type names A and B give
				// "A|B", and no parameters give an empty string. Only UpdateParamTypeString clears
				// the cache.
				if (FParamTypeString == null)
					FParamTypeString = string.Join("|", this.Parameters.Select(p => p.TypeFullName));
				return FParamTypeString;
			}
		}

		[JsonIgnore]
		public string ParamTypeStringSpaces
		{
			get
			{
				return string.Join(" ", this.Parameters.Select(p => p.DisplayString.Split(' ')[0]));
			}
		}

		public void UpdateParamTypeString(IEnumerable<string> paramTypeStrings)
		{
			FParamTypeString = null;

			int i = 0;
			// Assigns names to parameters by position. A sequence longer than Parameters throws
			// ArgumentOutOfRangeException, and a shorter one leaves the remaining parameters
			// unchanged.
			foreach (var typeName in paramTypeStrings)
				this.Parameters[i++].TypeFullName = typeName;
		}
	}
}
