/*
 * Models an application node that carries no state beyond the context and identity it inherits
 * from VLObject. Create and CreateDefault build instances with a fresh identity. Update, the run
 * entry and __With__ have no fields to change, so each of them hands back the object it was called
 * on.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Threading;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Basics.Resources;
using CancellationToken = System.Threading.CancellationToken;
using Observable = System.Reactive.Linq.ObservableEx;
using String = System.String;
namespace _System_Reflection_.System.Reflection
{
    [global::System.Serializable]
    [Element(TracingId = 27482u, PersistentId = "MN0dCnpOh71NdoghiwHCa7")]
    public class System_ReflectionApplication_MN0dCnpOh71NdoghiwHCa7 : VLObject
    {
        #region constructor
        public System_ReflectionApplication_MN0dCnpOh71NdoghiwHCa7(VL.Core.NodeContext context, uint identity) : base(context, identity)
        {
        }
        /// <summary>
        /// With no fields to replace, both branches return this; the immutable branch goes through
        /// a clone variable but copies nothing.
        /// </summary>
        public System_ReflectionApplication_MN0dCnpOh71NdoghiwHCa7 __With__()
        {
            if (Context.IsImmutable)
            {
                var clone = this;
                return clone;
            }
            else
            {
                return this;
            }
        }
        
        [CreateNew()]
        public static System_ReflectionApplication_MN0dCnpOh71NdoghiwHCa7 Create(VL.Core.NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when the stack is nearly exhausted, which
            // stops deep chains of node creation before a stack overflow.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            return new System_ReflectionApplication_MN0dCnpOh71NdoghiwHCa7(Node_Context, VLObject.NewIdentity());
        }
        /// <summary>
        /// Performs no work: the node is passed through and returned as its own clone.
        /// </summary>
        public System_ReflectionApplication_MN0dCnpOh71NdoghiwHCa7 Update()
        {
            var node = this;
            
            var node_clone = node;

            return node_clone;
            
            
        }
        #endregion

        #region defaults

        [CreateDefault()]
        public static System_ReflectionApplication_MN0dCnpOh71NdoghiwHCa7 CreateDefault()
        {
            // Uses the shared default context, whereas Create takes the caller's context; both
            // draw a new identity.
            return new System_ReflectionApplication_MN0dCnpOh71NdoghiwHCa7(VL.Core.NodeContext.Default, VLObject.NewIdentity());
        }

        /// <summary>
        /// Runs one Update on the given node and returns its result, which is Input_In itself.
        /// </summary>
        public static System_ReflectionApplication_MN0dCnpOh71NdoghiwHCa7 __RunSystem_ReflectionApplication(System_ReflectionApplication_MN0dCnpOh71NdoghiwHCa7 Input_In)
        {
            var node_clone_1_Run = Input_In.Update();

            return node_clone_1_Run;
        }
        #endregion
    }
}
