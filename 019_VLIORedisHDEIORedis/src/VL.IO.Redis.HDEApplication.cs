/*
 * Defines a stateless application node for the IO.Redis category, plus a registration routine that
 * tells a VL factory how to build a module view for a Redis client. The node class keeps no fields
 * of its own: its create, update and with-style operations all return the same instance, and its
 * public Dispose does nothing. CreateDefault guards against re-entrant construction on the current
 * thread. RegisterServices_H captures the root node context and the current app host when it runs.
 * Its registered function uses them later, whenever the factory asks for a view of a given
 * RedisClient.
 */
#pragma warning disable 109

using System;

#nullable enable

namespace _VL_IO_Redis_HDE_.IO.Redis
{
    [VL.Core.Import.NameAttribute("VL.IO.Redis.HDEApplication")]
    [VL.Core.Import.CategoryAttribute("IO.Redis")]
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
    [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId="Nf3ER40qFc0PwGmHgFyJGI", PersistentId="VzpTS1rEsZgFg3RCE0pQ6a")]
    [System.SerializableAttribute]
    public sealed class VL_IO_Redis_HDEApplication_P : VL.Core.PatchedObject<VL_IO_Redis_HDEApplication_P>, System.IDisposable
    {
        
        /// <summary>
        /// Set only while CreateDefault is constructing on this thread, so a nested CreateDefault
        /// call on the same thread is recognised as recursion; other threads keep their own value
        /// and do not interfere.
        /// </summary>
        [global::System.ThreadStaticAttribute]
        private static VL_IO_Redis_HDEApplication_P? __instanceBeingConstructed__;
        
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
        [return: VL.Core.Import.PinAttribute(IsState=true)]
        [VL.Core.CompilerServices.CreateNewAttribute()]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId="Nf3ER40qFc0PwGmHgFyJGI", PersistentId="QxoCZV67WOiMmOqEy2iCui")]
        public static VL_IO_Redis_HDEApplication_P Create([VL.Core.Import.PinAttribute(Visibility=(VL.Model.PinVisibility)2, Name="Node Context")] VL.Core.NodeContext Node_Context)
        {
            // The context is stamped with this definition's ids before the constructor and
            // __Create__ receive it.
            Node_Context = Node_Context.WithDefinitionId("Nf3ER40qFc0PwGmHgFyJGI", "VzpTS1rEsZgFg3RCE0pQ6a");
            var __instance__ = new VL_IO_Redis_HDEApplication_P(Node_Context, VL.Core.PatchedObject.NewIdentity());
            return __instance__.__Create__(Node_Context);
        }
        
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
        [return: VL.Core.Import.PinAttribute(IsState=true)]
        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [global::VL.AppServices.CompilerServices.ElementAttribute()]
        public static VL_IO_Redis_HDEApplication_P CreateDefault()
        {
            // A re-entrant call goes to ReportRecursive with the half-built instance instead of
            // constructing a second one, which would recurse without end.
            if (__instanceBeingConstructed__ is object)
                return global::VL.AppServices.CompilationHelper.ReportRecursive(__instanceBeingConstructed__);
            try
            {
                return __instanceBeingConstructed__ =  new VL_IO_Redis_HDEApplication_P(global::VL.Core.NodeContext.CurrentRoot.WithDefinitionId("Nf3ER40qFc0PwGmHgFyJGI", "VzpTS1rEsZgFg3RCE0pQ6a"), VL.Core.PatchedObject.NewIdentity()).__CreateDefault__()
                ;
            }
            finally
            {
                // Runs even when construction throws, so the next call on this thread is not
                // mistaken for recursion.
                __instanceBeingConstructed__ = default;
            }
        }
        
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
        [return: VL.Core.Import.PinAttribute(IsState=true)]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId="Nf3ER40qFc0PwGmHgFyJGI", PersistentId="CUuAjXXJQxhPkITaFDW9ot")]
        public VL_IO_Redis_HDEApplication_P Update()
        {
            return this;
        }
        
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
        [return: VL.Core.Import.PinAttribute(IsState=true)]
        public VL_IO_Redis_HDEApplication_P __Create__([VL.Core.Import.PinAttribute(Visibility=(VL.Model.PinVisibility)2, Name="Node Context")] VL.Core.NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when the stack is nearly exhausted,
            // instead of letting deep nesting crash with a stack overflow.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            
            
            return this;
        }
        
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
        [return: VL.Core.Import.PinAttribute(IsState=true)]
        public VL_IO_Redis_HDEApplication_P __CreateDefault__()
        {
            return this;
        }
        
        public void Dispose()
        {
        }
        void global::System.IDisposable.Dispose()
        {
            // MakeCurrentIfNone makes this object's app host current only when no host is current
            // on the thread; disposing the frame undoes that before returning.
            using(var frame = this.__GetAppHost__().MakeCurrentIfNone())
            {
                this.Dispose();
            }
        }
        
        
        public VL_IO_Redis_HDEApplication_P()
        {
        }
        
        public VL_IO_Redis_HDEApplication_P(VL.Core.NodeContext context, uint identity)
        : base(context, identity)
        {
        }
        
        public VL_IO_Redis_HDEApplication_P(VL_IO_Redis_HDEApplication_P other)
        : base(other)
        {
        }
        
        internal VL_IO_Redis_HDEApplication_P __WITH__()
        {
            
            return this;
        }
        
        /// <summary>
        /// The values dictionary is ignored: with no properties to change, the same instance comes
        /// back.
        /// </summary>
        protected override VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object?> values)
        {
            return __WITH__();
        }
        
        protected override object __ReadProperty__(string key)
        {
            // No property keys exist, so every key, including null-like or unknown ones, yields
            // the default value.
            switch(key)
            {
                default:
                    return default!;
            }
        }
        
    }
}

namespace _VL_IO_Redis_HDE_.IO.Redis
{
    public static class _Operations_
    {
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
        [VL.Core.Import.NameAttribute("RegisterServices")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId="Nf3ER40qFc0PwGmHgFyJGI", PersistentId="AeWIImI1ZgROkj0cdRmiGP")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void RegisterServices_H([VL.Core.Import.PinAttribute(Name="Factory")] VL.Core.IVLFactory Factory_In)
        {
            // The root context and the current AppHost are read now, at registration, and captured
            // by the lambda; each later call reuses them rather than whatever is current at that
            // time.
            var NodeContext_Spread_0 = VL.Core.NodeContext.CurrentRoot; var Factory_Spread_1 = Factory_In; var __fallback___1 = VL.Core.AppHost.Current; global::System.Func<global::VL.IO.Redis.RedisClient, global::VL.Core.Reactive.IModuleView> Input_Spread_2 = Input_In_3 => {
                        // The captured host becomes current only if none already is, so
                        // RedisModuleView_C is created under an app host even when the factory
                        // calls from another thread.
                        using(var frame = __fallback___1.MakeCurrentIfNone())
                        {
                            var Input_3 = Input_In_3;
                            // Each call builds a new view for the given client, under a
                            // sub-context derived from the captured root context.
                            return global::_VL_IO_Redis_HDE_.IO.Redis.RedisModuleView_C.Create(NodeContext_Spread_0.CreateSubContext("Nf3ER40qFc0PwGmHgFyJGI", "FL2d51n5KhuLMPbUbhkngr"), Input_3);
                        }
                    };

            // Registers the lambda with the factory as the way to turn a RedisClient into an
            // IModuleView.
            global::_System_Reflection_.System.Reflection.IVLFactory._Operations_.RegisterService<global::VL.IO.Redis.RedisClient, global::VL.Core.Reactive.IModuleView>(Factory_Spread_1, Input_Spread_2, out var Factory_2);
        }
    }
}
