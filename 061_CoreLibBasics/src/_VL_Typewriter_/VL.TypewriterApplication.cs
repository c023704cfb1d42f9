/*
 * Defines a node class that holds no state of its own. It can be built with a caller's NodeContext
 * or with NodeContext.Default, and each factory gets its identity from NewIdentity. Update and
 * __With__ hand back the same instance. The static run method calls Update on its input and
 * returns the result, so a node passes through unchanged.
 */
using System;

using VL.Core;
using VL.Lib.Basics.Resources;
using VL.Core.CompilerServices;

namespace _VL_Typewriter_
{
    #region uset
    using System;

    using VL.Core;
    using VL.Lib.Basics.Resources;
    using VL.Core.CompilerServices;
    #endregion uset

    namespace  Text
    {
        #region diagnostics
        #endregion diagnostics

        #region VL_TypewriterApplication
        #region creation
        [System.Serializable]
        [Element(TracingId = 23637u, PersistentId = "C5NWx13lVlRMSdwa07OS4Q")]
        public class VL_TypewriterApplication_C5NWx13lVlRMSdwa07OS4Q : VLObject
        {
            #region node context
            #region region public node context and factories
            [CreateNew]
            public static Text.VL_TypewriterApplication_C5NWx13lVlRMSdwa07OS4Q Create(NodeContext Node_Context)
            {
                // Throws InsufficientExecutionStackException before anything is built if the stack
                // is nearly used up, which stops deeply nested node creation from overflowing.
                System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
                // Pairs the caller's context with an identity from NewIdentity.
                return new Text.VL_TypewriterApplication_C5NWx13lVlRMSdwa07OS4Q(Node_Context, NewIdentity());
            }
            #endregion region public node context and factories
            #endregion node context

            #region node constructor
            public VL_TypewriterApplication_C5NWx13lVlRMSdwa07OS4Q(NodeContext context, uint identity) : base (context, identity)
            {
            }
            #endregion node constructor

            #region with pattern

            public Text.VL_TypewriterApplication_C5NWx13lVlRMSdwa07OS4Q __With__()
            {
                // Either way the same instance comes back, because the class holds no fields that
                // a copy would need to carry.
                if (Context.IsImmutable)
                    return this;
                return this;
            }
            #endregion with pattern
            #endregion creation

            #region update
            /// <summary>
            /// With no state to advance, returning this lets callers chain calls on the same node.
            /// </summary>
            public Text.VL_TypewriterApplication_C5NWx13lVlRMSdwa07OS4Q Update()
            {
                return this;
            }
            #endregion update

            #region default
            [CreateDefault]
            public static Text.VL_TypewriterApplication_C5NWx13lVlRMSdwa07OS4Q CreateDefault()
            {
                // Used where no caller context exists, so NodeContext.Default is used instead.
                return new Text.VL_TypewriterApplication_C5NWx13lVlRMSdwa07OS4Q(NodeContext.Default, NewIdentity());
            }
            #endregion default

            #region test 
            public static Text.VL_TypewriterApplication_C5NWx13lVlRMSdwa07OS4Q __RunVL_TypewriterApplication(Text.VL_TypewriterApplication_C5NWx13lVlRMSdwa07OS4Q Input_In)
            {
                // A null Input_In throws NullReferenceException here.
                var node = Input_In.Update();
                return node;
            }
            #endregion test
        }
        #endregion VL_TypewriterApplication
    }
}
