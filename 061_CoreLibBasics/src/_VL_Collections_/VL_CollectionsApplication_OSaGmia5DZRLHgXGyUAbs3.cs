/*
 * Provides a stateless application object for the collections library, together with the usual VL
 * entry points. It can be built with Create, which takes a node context, or with CreateDefault,
 * which uses NodeContext.Default. __RunVL_CollectionsApplication runs one step by calling Update
 * on the given instance. Because the object carries no fields, Update and __With__ hand back the
 * same instance.
 */
using System;
using Buffer = System.Buffer;
using System_ = global::System;
using VL.Lib.Basics.Resources;
using VL.Lib.Mathematics;
using VL.Lib.Animation;
using VL.Lib.Reactive;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Collections;
using VL.Lib.Text;

#pragma warning disable CS1591
#pragma warning disable CS1573
#pragma warning disable CS1712

namespace _VL_Collections_
{
    [System_.Serializable]
    [Element(TracingId = 95633u, PersistentId = "OSaGmia5DZRLHgXGyUAbs3")]
    public class VL_CollectionsApplication_OSaGmia5DZRLHgXGyUAbs3 : VLObject
    {
        public VL_CollectionsApplication_OSaGmia5DZRLHgXGyUAbs3(
            NodeContext context,
            uint identity) : base(context, identity)
        {
        }
        public VL_CollectionsApplication_OSaGmia5DZRLHgXGyUAbs3 __With__()
        {
            // Both branches return this because there is no field that a copy could differ in.
            if (Context.IsImmutable)
            {
                return this;
            }
            return this;
        }
        [CreateNewAttribute()]
        public static VL_CollectionsApplication_OSaGmia5DZRLHgXGyUAbs3 Create(NodeContext Node_Context)
        {
            // Guards against stack exhaustion before construction by throwing
            // InsufficientExecutionStackException when little stack remains.
            System_.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            var   __v = new VL_CollectionsApplication_OSaGmia5DZRLHgXGyUAbs3(Node_Context, NewIdentity());
            return __v;
        }
        public VL_CollectionsApplication_OSaGmia5DZRLHgXGyUAbs3 Update()
        {
            return this;
        }
        [CreateDefaultAttribute()]
        public static VL_CollectionsApplication_OSaGmia5DZRLHgXGyUAbs3 CreateDefault()
        {
            var __result = new VL_CollectionsApplication_OSaGmia5DZRLHgXGyUAbs3(NodeContext.Default, NewIdentity());
            return __result;
        }
        public static VL_CollectionsApplication_OSaGmia5DZRLHgXGyUAbs3 __RunVL_CollectionsApplication(
            VL_CollectionsApplication_OSaGmia5DZRLHgXGyUAbs3 Input_In)
        {
            // Returns whatever Update yields, which is currently the input instance itself.
            var __result_0 =  Input_In.Update();
            return __result_0;
        }
    }
}
