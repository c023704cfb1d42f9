/*
 * Defines a stateless entry object for the cubic Bézier library, which holds only the context and
 * identity it inherits from VLObject. Create and CreateDefault each build an instance with a new
 * identity, Create from a given context and CreateDefault from NodeContext.Default. Update and
 * __With__ return the same instance, and __RunVL_Bezier_CubicApplication only forwards to Update,
 * so running it does nothing but return its input.
 */
using System;
using VL.Lib.Collections;
using VL.Lib.Primitive;
using static VL.Core.CompilerServices.CollectionBuilders;
using VL.Core.CompilerServices;
using VL.Core;

namespace _VL_Bezier_Cubic_.Math
{
    [Serializable]
    [VL.Core.Element(PersistentId = "NplHhcx6K8ZO8Hnb36cFeT", TracingId = 14593)]
    public class VL_Bezier_CubicApplication_NplHhcx6K8ZO8Hnb36cFeT : VL.Core.VLObject
    {
        public VL_Bezier_CubicApplication_NplHhcx6K8ZO8Hnb36cFeT(NodeContext context, uint identity)
            : base(context, identity)
        {
        }

        public VL_Bezier_CubicApplication_NplHhcx6K8ZO8Hnb36cFeT __With__()
        {
            return this;
        }

        [CreateNew]
        public static VL_Bezier_CubicApplication_NplHhcx6K8ZO8Hnb36cFeT Create(NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when the stack is nearly exhausted, so
            // failure comes before a real overflow.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new VL_Bezier_CubicApplication_NplHhcx6K8ZO8Hnb36cFeT(Node_Context, VLObject.NewIdentity());
        }

        public VL_Bezier_CubicApplication_NplHhcx6K8ZO8Hnb36cFeT Update()
        {
            return this;
        }

        [CreateDefault]
        public static VL_Bezier_CubicApplication_NplHhcx6K8ZO8Hnb36cFeT CreateDefault()
        {
            return new VL_Bezier_CubicApplication_NplHhcx6K8ZO8Hnb36cFeT(NodeContext.Default, VLObject.NewIdentity());
        }

        public static VL_Bezier_CubicApplication_NplHhcx6K8ZO8Hnb36cFeT __RunVL_Bezier_CubicApplication(
            VL_Bezier_CubicApplication_NplHhcx6K8ZO8Hnb36cFeT Input_In)
        {
            // Update has no effect, so this always returns Input_In.
            var result = Input_In.Update();
            return result;
        }
    }
}
