/*
 * Describes an imported type and its members. FindMember matches by name and by the same
 * "|"-joined parameter type list that ParamTypeString produces, optionally narrowed by return
 * type, and returns the first match or null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using VL.Core;

namespace VL.TypeImporter
{
	[DebuggerDisplay("{DotNetName}")]
	public class TIType : TIBaseClass
	{
		public List<NodeAttribute> ProcessNodes;

		public TypeAttribute TypeAttribute;

		public List<TIMember> Members = new List<TIMember>();

		public TIMember FindMember(string dotNetName, IEnumerable<string> parameterTypeFullNames, string returnTypeFullName = null)
		{
			var paramTypes = string.Join("|", parameterTypeFullNames);

			var matches = Members.Where(member =>
				member.DotNetName == dotNetName &&
				member.ParamTypeString == paramTypes);
			if (returnTypeFullName != null)
			{
				matches = matches.Where(member =>
					member.ReturnValue.TypeFullName == returnTypeFullName);
			}

			return matches.FirstOrDefault();
		}
	}
}
