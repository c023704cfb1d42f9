/*
 * Defines an application object with no state of its own. Create or CreateDefault builds it with a
 * node context and a fresh identity from NewIdentity. __RunVL_AnimationApplication then passes an
 * instance through Update, which hands back that same instance.
 */
namespace _VL_Animation_
{
    using System;
    using System.Runtime.CompilerServices;
    using VL.Core;
    using VL.Core.CompilerServices;

#pragma warning disable 162
#pragma warning disable 219
#pragma warning disable 414
#pragma warning disable 618
#pragma warning disable 649
#pragma warning disable 693
#pragma warning disable 1591

    namespace Animation
    {
        // VL.Animation.Application
        [Serializable()]
        [VL.Core.ElementAttribute(TracingId = 19790u, PersistentId = "AqpnaEs3vthPzpyQLCCoCR")]
        public class VL_AnimationApplication_AqpnaEs3vthPzpyQLCCoCR : VL.Core.VLObject
        {
            public VL_AnimationApplication_AqpnaEs3vthPzpyQLCCoCR(VL.Core.NodeContext context, uint identity) : base(context, identity)
            {
            }

            /// <summary>
            /// The class has no fields to change, so both branches return this instance unchanged.
            /// </summary>
            public VL_AnimationApplication_AqpnaEs3vthPzpyQLCCoCR __With__()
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
            
            [CreateNewAttribute()]
            public static VL_AnimationApplication_AqpnaEs3vthPzpyQLCCoCR Create(VL.Core.NodeContext Node_Context)
            {
                // This throws InsufficientExecutionStackException when too little stack remains,
                // so deeply nested creation fails with that exception rather than a stack
                // overflow.
                RuntimeHelpers.EnsureSufficientExecutionStack();
                return new  VL_AnimationApplication_AqpnaEs3vthPzpyQLCCoCR(Node_Context, NewIdentity());
            }

            public VL_AnimationApplication_AqpnaEs3vthPzpyQLCCoCR Update()
            {
                return this;
            }

            [CreateDefaultAttribute()]
            public static VL_AnimationApplication_AqpnaEs3vthPzpyQLCCoCR CreateDefault()
            {
                // Uses NodeContext.Default instead of a caller's context, so no input is needed.
                return new  VL_AnimationApplication_AqpnaEs3vthPzpyQLCCoCR(NodeContext.Default, NewIdentity());
            }

            public static VL_AnimationApplication_AqpnaEs3vthPzpyQLCCoCR __RunVL_AnimationApplication(_VL_Animation_.Animation.VL_AnimationApplication_AqpnaEs3vthPzpyQLCCoCR Input_In)
            {
                // Update returns this, so resV is Input_In itself.
                _VL_Animation_.Animation.VL_AnimationApplication_AqpnaEs3vthPzpyQLCCoCR resV = Input_In.Update();
                return resV;
            }
        }
    }
}
