/*
 * Defines a node type with no state: Create and CreateDefault only assign a context and a new
 * identity, and Update, __With__ and the run method each hand back the same instance unchanged.
 */
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Basics.Resources;
using VL.Lib.IO;
using VL.Lib.Collections;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using VL.Lib.IO.Net;
using VL.Lib.Reactive;

namespace _VL_HTTP_.IO.HTTP
{
    #pragma warning disable 0067

    [Serializable]
    public class VL_HTTPApplication : VLObject
    {
        public VL_HTTPApplication(NodeContext context, uint identity)
            : base(context, identity)
        {
        }

        /// <summary>
        /// With no fields to change, this returns the same instance whether the context is mutable
        /// or immutable.
        /// </summary>
        public VL_HTTPApplication __With__()
        {
            return this;
        }

        [CreateNew]
        public static VL_HTTPApplication Create(NodeContext Node_Context)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            return new VL_HTTPApplication(Node_Context, VLObject.NewIdentity());
        }

        public VL_HTTPApplication Update()
        {
            return this;
        }

        [CreateDefault]
        public static VL_HTTPApplication CreateDefault()
        {
            return new VL_HTTPApplication(NodeContext.Default, VLObject.NewIdentity());
        }

        /// <summary>
        /// Calls Update only for its effect and returns the input itself, which Update would also
        /// return.
        /// </summary>
        public static VL_HTTPApplication __RunVL_HTTPApplication(VL_HTTPApplication Input_In)
        {


            Input_In.Update();
            return Input_In;
        }
    }
}
