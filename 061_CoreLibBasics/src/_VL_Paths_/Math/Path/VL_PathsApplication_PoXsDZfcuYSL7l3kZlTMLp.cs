/*
 * Stateless application object for the Paths library: the constructor, Create and CreateDefault
 * only attach a context and identity, and Update, __With__ and __RunVL_PathsApplication all return
 * the instance they were given unchanged.
 */
using System;
using VL.Core;
using VL.Lib.Collections;
using VL.Lib.Mathematics;

namespace _VL_Paths_.Math.Path
{
	[System.Serializable]
	[VL.Core.ElementAttribute(TracingId = 14112u, PersistentId = "PoXsDZfcuYSL7l3kZlTMLp")]
	public class VL_PathsApplication_PoXsDZfcuYSL7l3kZlTMLp: VL.Core.VLObject
	{
		public VL_PathsApplication_PoXsDZfcuYSL7l3kZlTMLp (VL.Core.NodeContext context, uint identity) 
			: base(context, identity)
		{
			
		}
		
		
		
		/// <summary>
		/// Both branches return this because the class has no fields to copy or overwrite.
		/// </summary>
		public VL_PathsApplication_PoXsDZfcuYSL7l3kZlTMLp __With__() 
		{
			if (Context.IsImmutable)
			{
				return this;
			}
			else
			{
				
				return this;
			}
		}

		[VL.Core.CompilerServices.CreateNewAttribute]
		public static VL_PathsApplication_PoXsDZfcuYSL7l3kZlTMLp Create (
			VL.Core.NodeContext Node_Context) 
		{System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			
			return new VL_PathsApplication_PoXsDZfcuYSL7l3kZlTMLp(Node_Context, NewIdentity());
		}

		public VL_PathsApplication_PoXsDZfcuYSL7l3kZlTMLp Update(
			) 
		{
			return this;
		}
		


		
		[VL.Core.CompilerServices.CreateDefaultAttribute]
		public static VL_PathsApplication_PoXsDZfcuYSL7l3kZlTMLp CreateDefault()
		{
			return new VL_PathsApplication_PoXsDZfcuYSL7l3kZlTMLp(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity());
		}

		/// <summary>
		/// Runs one step by calling Update on the input and returning its result, which is the
		/// input itself.
		/// </summary>
		public static VL_PathsApplication_PoXsDZfcuYSL7l3kZlTMLp __RunVL_PathsApplication(VL_PathsApplication_PoXsDZfcuYSL7l3kZlTMLp Input_In
		) 
		{
			var _1 = Input_In.Update();
			return _1;
		}
	}
}
