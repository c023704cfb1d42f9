/*
 * Defines a stateless application object for the IO.Redis category and a RegisterServices
 * operation that tells a factory how to build a module view for a RedisModule. Create and
 * CreateDefault both build an instance with a node context bound to fixed definition ids, then run
 * __Create__ or __CreateDefault__. CreateDefault uses a thread-static field to catch re-entrant
 * construction on the same thread. The class holds no properties, so Update, __With__ and __WITH__
 * hand back the same instance.
 */
namespace _VL_IO_Redis_HDE_.IO.Redis {
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using VL.Core;
    using VL.Core.Import;
    using VL.Core.CompilerServices;
    using VL.Model;

   [Serializable]
   [VL.AppServices.CompilerServices.Element(DocumentId = "Nf3ER40qFc0PwGmHgFyJGI", PersistentId = "VzpTS1rEsZgFg3RCE0pQ6a", Name = "VL.IO.Redis.HDEApplication")]
   [VL.Core.CompilerServices.Name("VL.IO.Redis.HDEApplication")]
   [Category("IO.Redis")]
   [Smell(SymbolSmell.Internal)]
   public sealed class VL_IO_Redis_HDEApplication_P : PatchedObject<VL_IO_Redis_HDEApplication_P>, IDisposable {
        /// <summary>
        /// Thread-static, so re-entry is detected only on the constructing thread. It is non-null
        /// only while CreateDefault is running.
        /// </summary>
        [ThreadStatic]
        private static VL_IO_Redis_HDEApplication_P instanceBeingConstructed;

        [CreateNew]
        [VL.AppServices.CompilerServices.Element(DocumentId = "Nf3ER40qFc0PwGmHgFyJGI", PersistentId = "QxoCZV67WOiMmOqEy2iCui", Name = "Create")]
        [ShowCategory(true)]
        [Smell(SymbolSmell.Internal)]
        [return: Pin(IsState = true)]
        public static VL_IO_Redis_HDEApplication_P Create([Pin(Name = "Node Context", Visibility = PinVisibility.Hidden)] NodeContext Node_Context) {
            var context = Node_Context.WithDefinitionId("Nf3ER40qFc0PwGmHgFyJGI", "VzpTS1rEsZgFg3RCE0pQ6a");
            var instance = new VL_IO_Redis_HDEApplication_P(context, PatchedObject.NewIdentity());
            return instance.__Create__(context);
        }

        [CreateDefault]
        [VL.AppServices.CompilerServices.Element(Name = "CreateDefault")]
        [ShowCategory(true)]
        [Smell(SymbolSmell.Internal)]
        [return: Pin(IsState = true)]
        public static VL_IO_Redis_HDEApplication_P CreateDefault() {
            // Re-entering CreateDefault while an instance is still being built on this thread is
            // reported through ReportRecursive instead of recursing again.
            if (instanceBeingConstructed != null)
                return VL.AppServices.CompilationHelper.ReportRecursive<VL_IO_Redis_HDEApplication_P>(instanceBeingConstructed);
            try {
                var context = NodeContext.CurrentRoot.WithDefinitionId("Nf3ER40qFc0PwGmHgFyJGI", "VzpTS1rEsZgFg3RCE0pQ6a");
                instanceBeingConstructed = new VL_IO_Redis_HDEApplication_P(context, PatchedObject.NewIdentity());
                return instanceBeingConstructed.__CreateDefault__();
            } finally {
                // Cleared in finally so that an exception from __CreateDefault__ does not leave
                // later calls looking recursive.
                instanceBeingConstructed = null;
            }
        }

        [VL.AppServices.CompilerServices.Element(DocumentId = "Nf3ER40qFc0PwGmHgFyJGI", PersistentId = "CUuAjXXJQxhPkITaFDW9ot", Name = "Update")]
        [ShowCategory(true)]
        [Smell(SymbolSmell.Internal)]
        [return: Pin(IsState = true)]
        public VL_IO_Redis_HDEApplication_P Update() {
            return this;
        }

        [Smell(SymbolSmell.Internal)]
        [return: Pin(IsState = true)]
        public VL_IO_Redis_HDEApplication_P __Create__([Pin(Name = "Node Context", Visibility = PinVisibility.Hidden)] NodeContext Node_Context) {
            // Throws InsufficientExecutionStackException when the stack is nearly exhausted, so
            // deeply nested creation fails with a catchable exception instead of a stack overflow.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            return this;
        }

        [Smell(SymbolSmell.Internal)]
        [return: Pin(IsState = true)]
        public VL_IO_Redis_HDEApplication_P __CreateDefault__() {
            return this;
        }

        public void Dispose() {
        }

        void IDisposable.Dispose() {
            // Makes the instance's app host current, if none is, for the duration of the public
            // Dispose call, which is empty.
            using (__GetAppHost__().MakeCurrentIfNone()) {
                Dispose();
            }
        }

        public VL_IO_Redis_HDEApplication_P() {
        }

        public VL_IO_Redis_HDEApplication_P(NodeContext context, uint identity) : base(context, identity) {
        }

        public VL_IO_Redis_HDEApplication_P(VL_IO_Redis_HDEApplication_P other) : base((PatchedObject)other) {
        }

        /// <summary>
        /// With no properties to set, the incoming values are ignored and the same instance is
        /// returned.
        /// </summary>
        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values) {
            return __WITH__();
        }

        internal VL_IO_Redis_HDEApplication_P __WITH__() {
            return this;
        }

        /// <summary>
        /// There are no readable properties, so any key gives null.
        /// </summary>
        protected override object __ReadProperty__(string key) {
            return null;
        }
   }

   public static class @_Operations_ {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    			[VL.AppServices.CompilerServices.Element(DocumentId = "Nf3ER40qFc0PwGmHgFyJGI", PersistentId = "AeWIImI1ZgROkj0cdRmiGP", Name = "RegisterServices")]
    			[ShowCategory(false)]
   			 [VL.Core.CompilerServices.Name("RegisterServices")]
    			[Smell(SymbolSmell.Internal)]
   public static void RegisterServices_H([Pin(Name = "Factory")] VL.Core.IVLFactory Factory_In) {
        // The root context is captured at registration, so each view built later gets a
        // sub-context of this root rather than of whatever context is current when the delegate
        // runs.
        var parentNodeContext = NodeContext.CurrentRoot;
        var Factory = Factory_In;
        // The app host is captured so the delegate can make it current if it is invoked where no
        // host is current.
        var __fallback__ = AppHost.Current;
        Func<VL.IO.Redis.Experimental.RedisModule, VL.Core.Reactive.IModuleView> BindServiceDelegate = (RedisModule_In) => {
          using (__fallback__.MakeCurrentIfNone())
          {
              var RedisModule = RedisModule_In; 
              return RedisModuleView_C.Create(parentNodeContext.CreateSubContext("Nf3ER40qFc0PwGmHgFyJGI", "FL2d51n5KhuLMPbUbhkngr"), RedisModule); 
          }
        };
        // Registers the delegate as the RedisModule to IModuleView service on Factory. The out
        // result is discarded.
        global::_System_Reflection_.System.Reflection.IVLFactory._Operations_.RegisterService<VL.IO.Redis.Experimental.RedisModule, VL.Core.Reactive.IModuleView>(Factory, BindServiceDelegate, out _);
   }
       
   }

}
