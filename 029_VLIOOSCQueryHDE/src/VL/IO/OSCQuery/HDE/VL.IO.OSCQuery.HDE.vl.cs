/*
 * Defines a stateless application class and a static RegisterServices operation. Create and
 * CreateDefault both build an instance whose node context carries the same definition id, and
 * CreateDefault uses a thread-static field to detect and report re-entrant construction on one
 * thread. RegisterServices registers with the given factory a function that maps an
 * OSCQueryServer_C to an IModuleView by creating an OSCQueryModuleView_C. That function captures
 * the root node context and the app host that are current at registration, so later calls run
 * under that host.
 */
using System;
using VL.Core.Diagnostics;


namespace VL.IO.OSCQuery.HDE
{
    namespace Main
    {
        #pragma warning disable 108
        
        [global::System.Serializable]
        [VL.Core.CompilerServices.NameAttribute("VL.IO.OSCQuery.HDEApplication")]
        [VL.Core.Import.CategoryAttribute("Main")]
        public sealed class VL_IO_OSCQuery_HDEApplication_P : VL.Core.PatchedObject<VL_IO_OSCQuery_HDEApplication_P>, global::System.IDisposable
        {
            /// <summary>
            /// Holds the instance CreateDefault is building on this thread; a non-null value on
            /// entry means the call is recursive.
            /// </summary>
            [global::System.ThreadStatic]
            static VL_IO_OSCQuery_HDEApplication_P __instanceBeingConstructed__;
         
            [VL.Core.CompilerServices.CreateNewAttribute]
            public static VL_IO_OSCQuery_HDEApplication_P Create([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Core.Import.PinVisibility.OnlyInspector)]VL.Core.NodeContext Node_Context)
            {
                Node_Context = Node_Context.WithDefinitionId("OXCVfBIOWHQLPXRfcMiCmE", "FUTtfSHm5loLaCe7BYW8Hm");
                var result = new VL_IO_OSCQuery_HDEApplication_P(Node_Context, NewIdentity());
                return result.__Create__(Node_Context);
            }
         
            [VL.Core.CompilerServices.CreateDefaultAttribute]
            public static VL_IO_OSCQuery_HDEApplication_P CreateDefault()
            {
                // A recursive call returns what ReportRecursive yields instead of constructing
                // again, which stops unbounded recursion.
                if (__instanceBeingConstructed__ != null)
                    return VL.AppServices.CompilationHelper.ReportRecursive<VL_IO_OSCQuery_HDEApplication_P>(__instanceBeingConstructed__);
                try
                {
                    return (__instanceBeingConstructed__ = new VL_IO_OSCQuery_HDEApplication_P(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("OXCVfBIOWHQLPXRfcMiCmE", "FUTtfSHm5loLaCe7BYW8Hm"), NewIdentity())).__CreateDefault__();
                }
                finally
                {
                    // Cleared in finally so that an exception during construction does not leave
                    // the guard set and make every later call on this thread look recursive.
                    __instanceBeingConstructed__ = null;
                }
            }
         
            public VL_IO_OSCQuery_HDEApplication_P Update()
            {
                return this;
            }
         
            public VL_IO_OSCQuery_HDEApplication_P __Create__([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Core.Import.PinVisibility.OnlyInspector)]VL.Core.NodeContext Node_Context)
            {
                // Throws InsufficientExecutionStackException when the stack is nearly used up,
                // instead of letting a deep creation chain overflow it.
                global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
                return this;
            }
            
            public VL_IO_OSCQuery_HDEApplication_P __CreateDefault__()
            {
                return this;
            }
            
            #region Dispose
            
            public void Dispose()
            {
                
            }
            
            /// <summary>
            /// Makes this object's app host current if none is, then runs the public Dispose, which
            /// has no body.
            /// </summary>
            void IDisposable.Dispose()
            {
                using (var frame = __GetAppHost__().MakeCurrentIfNone())
                {
                    Dispose();
                }
            }
            #endregion Dispose
            
            public VL_IO_OSCQuery_HDEApplication_P()
            {
            }
            public VL_IO_OSCQuery_HDEApplication_P(global::VL.Core.NodeContext context, uint identity) : base(context, identity)
            {
            }
            public VL_IO_OSCQuery_HDEApplication_P(global::VL.IO.OSCQuery.HDE.Main.VL_IO_OSCQuery_HDEApplication_P other) : base((VL.Core.PatchedObject)other)
            {
            }
            
            /// <summary>
            /// The values dictionary is ignored; with no properties, __WITH__ returns this same
            /// instance.
            /// </summary>
            protected override VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values)
            {
                return __WITH__();
            }
            
            internal VL_IO_OSCQuery_HDEApplication_P __WITH__()
            {
                return this;
            }
            
            /// <summary>
            /// The class has no properties, so every key reads as null.
            /// </summary>
            protected override object __ReadProperty__(string key)
            {
                return null;
            }
        }
        
        public static class _Operations_
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            [VL.Core.CompilerServices.NameAttribute("RegisterServices")]
            public static void RegisterServices_H([VL.Core.Import.PinAttribute(Name = "Factory")]global::VL.Core.IVLFactory Factory_In)
            {
                var nc_6 = global::VL.Core.NodeContext.CurrentRoot;
                var input_In_0 = Factory_In;
                // Captured at registration because the function may run later when AppHost.Current
                // is different or unset; MakeCurrentIfNone installs it only when no host is
                // current.
                var __fallback___1 = global::VL.Core.AppHost.Current;
                global::System.Func<global::VL.IO.OSCQuery.OSCQueryServer_C, global::VL.Core.Reactive.IModuleView> arg = (global::VL.IO.OSCQuery.OSCQueryServer_C Input_In_3) =>
                {
                    using (var frame_4 = __fallback___1.MakeCurrentIfNone())
                    {
                        var input_In_5 = Input_In_3;
                        // Each view gets a sub-context of the root context captured at
                        // registration, not of whatever context is current when the function runs.
                        return global::VL.IO.OSCQuery.HDE.OSCQueryModuleView_C.Create(nc_6.CreateSubContext("OXCVfBIOWHQLPXRfcMiCmE", "Fyr1EPqzlY6MdpqsbfB0hT"), input_In_5);
                    }
                };
                {
                    global::VL.Core.IVLFactory @__out__;
                    // The factory returned through __out__ is not used further.
                    global::_System_Reflection_.System.Reflection.IVLFactory._Operations_.RegisterService<global::VL.IO.OSCQuery.OSCQueryServer_C, global::VL.Core.Reactive.IModuleView>(input_In_0, arg, out @__out__);
                }
            }
        }
        
        #pragma warning restore 108
    }
}
