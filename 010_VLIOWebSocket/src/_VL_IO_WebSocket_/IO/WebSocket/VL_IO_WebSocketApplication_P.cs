/*
 * Defines an object with no fields of its own that the host creates through two static entry
 * points. Create binds the given node context to fixed document and persistent ids. CreateDefault
 * uses the current root context and refuses to start a second construction on the same thread.
 * Both build an instance with a new identity and pass it to an initializer that returns that same
 * instance. Update, __With__ and __WITH__ likewise return the instance unchanged, and every
 * property read yields null.
 */
using System;
using System.Collections.Generic;
using VL.Core;
using VL.AppServices;
using VL.AppServices.CompilerServices;
using System.Runtime.CompilerServices;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Model;

namespace _VL_IO_WebSocket_.IO.WebSocket
{
    [System.Serializable]
    [Element(DocumentId = "Q3MKfK04xKfPYa5St0vmZn", PersistentId = "TWmSW8xH5S2LilRBNHAHOj", Name = "VL.IO.WebSocketApplication")]
    [Name("VL.IO.WebSocketApplication")]
    [Category("IO.WebSocket")]
    [Smell(SymbolSmell.Internal)]
    public sealed class VL_IO_WebSocketApplication_P : PatchedObject<VL_IO_WebSocketApplication_P>, IDisposable
    {
        /// <summary>
        /// Thread-static, so each thread tracks only its own CreateDefault call; a non-null value
        /// means that thread is still inside one.
        /// </summary>
        [ThreadStatic]
        private static VL_IO_WebSocketApplication_P __instanceBeingConstructed__;

        [CreateNew]
        [Element(DocumentId = "Q3MKfK04xKfPYa5St0vmZn", PersistentId = "Q2FlkBn9KAwLDfXAdLSd8E", Name = "Create")]
        [ShowCategory(true)]
        [Smell(SymbolSmell.Internal)]
        [return: Pin(IsState = true)]
        public static VL_IO_WebSocketApplication_P Create([Pin(Visibility = PinVisibility.Hidden, Name = "Node Context")] NodeContext Node_Context)
        {
            Node_Context = Node_Context.WithDefinitionId(documentId: "Q3MKfK04xKfPYa5St0vmZn", persistentId: "TWmSW8xH5S2LilRBNHAHOj");

            var instance = new VL_IO_WebSocketApplication_P(Node_Context, NewIdentity());
            return instance.__Create__(Node_Context);
        }

        [CreateDefault]
        [Element(Name = "CreateDefault")]
        [ShowCategory(true)]
        [Smell(SymbolSmell.Internal)]
        [return: Pin(IsState = true)]
        public static VL_IO_WebSocketApplication_P CreateDefault()
        {
            // A nested CreateDefault on the same thread is reported as recursive instead of
            // building another instance.
            if (__instanceBeingConstructed__ != null)
                return CompilationHelper.ReportRecursive(__instanceBeingConstructed__);

            try
            {
                var Node_Context = NodeContext.CurrentRoot.WithDefinitionId(documentId: "Q3MKfK04xKfPYa5St0vmZn", persistentId: "TWmSW8xH5S2LilRBNHAHOj");
                // The field is set before __CreateDefault__ runs, so any CreateDefault reached
                // from inside it hits the check above.
                return (__instanceBeingConstructed__ = new VL_IO_WebSocketApplication_P(Node_Context, NewIdentity())).__CreateDefault__();
            }
            finally
            {
                // Cleared in finally, so an exception during construction does not leave the
                // thread marked and make later calls report recursion.
                __instanceBeingConstructed__ = null;
            }
        }

        [Element(DocumentId = "Q3MKfK04xKfPYa5St0vmZn", PersistentId = "SeqN4qro7ftNj6gOIcVkuw", Name = "Update")]
        [ShowCategory(true)]
        [Smell(SymbolSmell.Internal)]
        [return: Pin(IsState = true)]
        public VL_IO_WebSocketApplication_P Update()
        {
            return this;
        }

        [Smell(SymbolSmell.Internal)]
        [return: Pin(IsState = true)]
        public VL_IO_WebSocketApplication_P __Create__([Pin(Visibility = PinVisibility.Hidden, Name = "Node Context")] NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when the stack is nearly used up, so
            // deeply nested creation fails early instead of overflowing the stack.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            return this;
        }

        [Smell(SymbolSmell.Internal)]
        [return: Pin(IsState = true)]
        public VL_IO_WebSocketApplication_P __CreateDefault__()
        {
            return this;
        }

        public void Dispose()
        {
        }

        void IDisposable.Dispose()
        {
            // Runs the public Dispose inside the scope returned by MakeCurrentIfNone on this
            // object's app host, and disposes that scope afterwards.
            using (__GetAppHost__().MakeCurrentIfNone()) Dispose();
        }
        public VL_IO_WebSocketApplication_P()
        {
        }

        public VL_IO_WebSocketApplication_P(NodeContext context, uint identity)
            : base(context, identity)
        {
        }

        public VL_IO_WebSocketApplication_P(VL_IO_WebSocketApplication_P other)
            : base(other)
        {

        }

        /// <summary>
        /// The values dictionary is ignored: the type has nothing to update, so the same instance
        /// comes back.
        /// </summary>
        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
        {
            return __WITH__();
        }

        internal VL_IO_WebSocketApplication_P __WITH__()
        {
            return this;
        }

        /// <summary>
        /// No readable properties exist, so every key, known or not, yields null.
        /// </summary>
        protected override object __ReadProperty__(string key)
        {
            return null;
        }
    }
}
