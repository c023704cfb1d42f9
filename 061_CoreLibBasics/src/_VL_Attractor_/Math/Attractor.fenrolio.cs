/*
 * Defines a stateless entry object for the attractor library, which holds only the context and
 * identity it inherits from VLObject. Create and CreateDefault each build an instance with a new
 * identity. Update and __With__ return the same instance, and __RunVL_AttractorApplication only
 * forwards to Update, so running it any number of times just returns its input.
 */
using System;
using VL.Lib.Collections;
using VL.Lib.Primitive;
using static VL.Core.CompilerServices.CollectionBuilders;
using VL.Core.CompilerServices;
using VL.Core;

namespace _VL_Attractor_.Math
{
    [Serializable]
    [VL.Core.Element(PersistentId = "Cdn0ulXXidfP7iWbaywnX8", TracingId = 12000)]
    public class VL_AttractorApplication_Cdn0ulXXidfP7iWbaywnX8 : VL.Core.VLObject
    {
        public VL_AttractorApplication_Cdn0ulXXidfP7iWbaywnX8(NodeContext context, uint identity)
            : base(context, identity)
        {
        }

        public VL_AttractorApplication_Cdn0ulXXidfP7iWbaywnX8 __With__()
        {
            return this;
        }

        [CreateNew]
        public static VL_AttractorApplication_Cdn0ulXXidfP7iWbaywnX8 Create(NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when the stack is nearly exhausted, so
            // deep recursive creation fails early rather than overflowing.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new VL_AttractorApplication_Cdn0ulXXidfP7iWbaywnX8(Node_Context, VLObject.NewIdentity());
        }

        public VL_AttractorApplication_Cdn0ulXXidfP7iWbaywnX8 Update()
        {
            return this;
        }

        [CreateDefault]
        public static VL_AttractorApplication_Cdn0ulXXidfP7iWbaywnX8 CreateDefault()
        {
            // Unlike Create, this takes no context and uses NodeContext.Default.
            return new VL_AttractorApplication_Cdn0ulXXidfP7iWbaywnX8(NodeContext.Default, VLObject.NewIdentity());
        }

        public static VL_AttractorApplication_Cdn0ulXXidfP7iWbaywnX8 __RunVL_AttractorApplication(
            VL_AttractorApplication_Cdn0ulXXidfP7iWbaywnX8 Input_In)
        {
            var result = Input_In.Update();
            return result;
        }
    }
}
