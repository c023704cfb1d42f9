/*
 * FENROLIOApplication is a VLObject with no state of its own. Create builds one from the caller's
 * NodeContext and a fresh identity, CreateDefault does the same with NodeContext.Default, and
 * Update returns the same instance unchanged.
 */
using System;
using System.Runtime.CompilerServices;
using VL.Core;

namespace _VL_CoreLib_FENROLIO_
{
    [Serializable]
    [global::VL.Core.Element(TracingId = 11456, PersistentId = "HTJHPibJ6gxPHS6EzTViUq")]
    public class FENROLIOApplication : global::VL.Core.VLObject
    {
        public FENROLIOApplication(global::VL.Core.NodeContext context, uint identity) : base(context, identity)
        {
        }

        [global::VL.Core.CompilerServices.CreateDefaultAttribute]
        public static FENROLIOApplication CreateDefault() => new FENROLIOApplication(global::VL.Core.NodeContext.Default, NewIdentity());
        public FENROLIOApplication __With__() => Context.IsImmutable ? this : this;
        /// <summary>
        /// Node factory method to create new instances.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateNewAttribute()]
        public static FENROLIOApplication Create(global::VL.Core.NodeContext Node_Context)
        {
            // This throws InsufficientExecutionStackException when too little stack remains,
            // instead of overflowing during construction.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            return new FENROLIOApplication(Node_Context, global::VL.Core.VLObject.NewIdentity());
        }
        public FENROLIOApplication Update() => this;
    }
}
