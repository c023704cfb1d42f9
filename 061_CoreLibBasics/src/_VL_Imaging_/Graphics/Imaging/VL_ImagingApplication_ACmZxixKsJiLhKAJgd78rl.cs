/*
 * An application node with no state or work of its own. Create and CreateDefault build instances
 * with a fresh identity from VLObject.NewIdentity, the first with the given context and the second
 * with NodeContext.Default. Update returns the same instance, and __RunVL_ImagingApplication just
 * calls Update and passes that instance on.
 */
using System;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;

namespace _VL_Imaging_.Graphics.Imaging
{
	[Serializable]
    [ElementAttribute(PersistentId = "ACmZxixKsJiLhKAJgd78rl", TracingId = 43411U)]
	public class VL_ImagingApplication_ACmZxixKsJiLhKAJgd78rl
        : VLObject
    {
		#region Lifecycle

		public VL_ImagingApplication_ACmZxixKsJiLhKAJgd78rl(NodeContext context, uint identity)
        : base(context, identity)
        {

        }

        public VL_ImagingApplication_ACmZxixKsJiLhKAJgd78rl __With__()
        {
            if (Context.IsImmutable)
                return this;
            else
                return this;
        }

        [VL.Core.CompilerServices.CreateNewAttribute]
        public static VL_ImagingApplication_ACmZxixKsJiLhKAJgd78rl Create(NodeContext Node_Context)
        {
			// Throws when too little stack remains, before any construction work starts.
			RuntimeHelpers.EnsureSufficientExecutionStack();
            return new VL_ImagingApplication_ACmZxixKsJiLhKAJgd78rl(Node_Context, VLObject.NewIdentity());
        }

        public VL_ImagingApplication_ACmZxixKsJiLhKAJgd78rl Update()
        {
            return this;
        }

        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static VL_ImagingApplication_ACmZxixKsJiLhKAJgd78rl CreateDefault()
        {
            // Uses NodeContext.Default, so a default instance is not tied to any caller's context.
            return new VL_ImagingApplication_ACmZxixKsJiLhKAJgd78rl(NodeContext.Default, VLObject.NewIdentity());
        }

        public static VL_ImagingApplication_ACmZxixKsJiLhKAJgd78rl __RunVL_ImagingApplication(VL_ImagingApplication_ACmZxixKsJiLhKAJgd78rl Input_In)
        {
            var Output_Out = Input_In.Update();
			return Output_Out;
        }

		#endregion Lifecycle
    }
}
