/*
 * Defines a stateless VL patch type and a registration step for OSCQuery module views. Create tags
 * the node context with this type's ids, builds an instance with a fresh identity and runs
 * __Create__. CreateDefault does the same from the current root context, and a thread-static field
 * catches recursive construction. RegisterServices gives a factory a constructor that turns each
 * OSCQueryServer_C into an IModuleView through OSCQueryModuleView_C.Create.
 */
using _VL_IO_OSCQuery_.IO.OSCQuery;
using _VL_IO_OSCQuery_HDE_.Main;
using System;
using System.Runtime.CompilerServices;
using VL.AppServices;
using VL.AppServices.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Core.Reactive;
using VL.Model;

namespace _VL_IO_OSCQuery_HDE_.Main
{
	[Serializable]
	[Element(DocumentId = "OXCVfBIOWHQLPXRfcMiCmE", PersistentId = "FUTtfSHm5loLaCe7BYW8Hm")]
	[Name("VL.IO.OSCQuery.HDEApplication")]
	[Category("Main")]
	[Smell(SymbolSmell.Internal)]
	public sealed class VL_IO_OSCQuery_HDEApplication_P : PatchedObject<VL_IO_OSCQuery_HDEApplication_P>, IDisposable
	{
		/// <summary>
		/// Holds the instance under construction on this thread, so a re-entrant CreateDefault
		/// reports recursion instead of building without end.
		/// </summary>
		[ThreadStatic]
		static VL_IO_OSCQuery_HDEApplication_P __instanceBeingConstructed__;

		[CreateNew]
		[Element(DocumentId = "OXCVfBIOWHQLPXRfcMiCmE", PersistentId = "RHzu8lFO4uDLuxAj3KuZSr")]
		[ShowCategory(true)]
		[Smell(SymbolSmell.Internal)]
		[return: Pin(IsState = true)]
		public static VL_IO_OSCQuery_HDEApplication_P Create([Pin(Name = "Node Context", Visibility = PinVisibility.OnlyInspector)] NodeContext Node_Context)
		{
			// The caller's context is re-tagged with this type's document and persistent ids
			// before the instance is built.
			Node_Context = Node_Context.WithDefinitionId("OXCVfBIOWHQLPXRfcMiCmE", "FUTtfSHm5loLaCe7BYW8Hm");
			var __result__ = new VL_IO_OSCQuery_HDEApplication_P(Node_Context, PatchedObject.NewIdentity());
			return __result__.__Create__(Node_Context);
		}

		[CreateDefault]
		[Element]
		[ShowCategory(true)]
		[Smell(SymbolSmell.Internal)]
		[return: Pin(IsState = true)]
		public static VL_IO_OSCQuery_HDEApplication_P CreateDefault()
		{
			// A non-null value means CreateDefault was re-entered on the same thread while an
			// instance was still being constructed.
			if (__instanceBeingConstructed__ != null) return CompilationHelper.ReportRecursive(__instanceBeingConstructed__);
			try
			{
				return (__instanceBeingConstructed__ = new VL_IO_OSCQuery_HDEApplication_P(NodeContext.CurrentRoot.WithDefinitionId("OXCVfBIOWHQLPXRfcMiCmE", "FUTtfSHm5loLaCe7BYW8Hm"), PatchedObject.NewIdentity())).__CreateDefault__();
			}
			finally
			{
				// Cleared in finally so a later call on this thread is not mistaken for recursion,
				// even if construction threw.
				__instanceBeingConstructed__ = null;
			}
		}

		[Element(DocumentId = "OXCVfBIOWHQLPXRfcMiCmE", PersistentId = "CfZIFlHNdl8OVL3q7CiIAs")]
		[ShowCategory(true)]
		[Smell(SymbolSmell.Internal)]
		[return: Pin(IsState = true)]
		public VL_IO_OSCQuery_HDEApplication_P Update()
		{
			return this;
		}

		[Smell(SymbolSmell.Internal)]
		[return: Pin(IsState = true)]
		public VL_IO_OSCQuery_HDEApplication_P __Create__([Pin(Name = "Node Context", Visibility = PinVisibility.OnlyInspector)] NodeContext Node_Context)
		{
			// Throws InsufficientExecutionStackException when the stack is nearly exhausted,
			// rather than letting deep creation chains overflow.
			RuntimeHelpers.EnsureSufficientExecutionStack();
			return this;
		}

		[Smell(SymbolSmell.Internal)]
		[return: Pin(IsState = true)]
		public VL_IO_OSCQuery_HDEApplication_P __CreateDefault__()
		{
			return this;
		}

		public void Dispose()
		{
		}

		void IDisposable.Dispose()
		{
			// Makes the app host current only if none is, so Dispose runs inside a host even when
			// called from outside one.
			using (var frame = base.__GetAppHost__().MakeCurrentIfNone())
			{
				Dispose();
			}
		}

		/// <summary>
		/// The type has no properties, so any values passed in are ignored and the same instance
		/// comes back.
		/// </summary>
		protected override IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values)
		{
			return __WITH__();
		}
		internal VL_IO_OSCQuery_HDEApplication_P __WITH__()
		{
			var __result__ = this;
			return __result__;
		}

		protected override object __ReadProperty__(string key)
		{
			// With no properties defined, every key yields null.
			return key switch
			{
				_ => null,
			};
		}

		public VL_IO_OSCQuery_HDEApplication_P()
		{
		}

		public VL_IO_OSCQuery_HDEApplication_P(NodeContext context, uint identity) : base(context, identity)
		{
		}

		public VL_IO_OSCQuery_HDEApplication_P(VL_IO_OSCQuery_HDEApplication_P other) : base(other)
		{
		}
	}

	public static class _Operations_
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Element(DocumentId = "OXCVfBIOWHQLPXRfcMiCmE", PersistentId = "JDnyNxjlKIAMb5WlswLBxs")]
		[ShowCategory(false)]
		[Name("RegisterServices")]
		[Smell(SymbolSmell.Internal)]
		public static void RegisterServices_H([Pin(Name = "Factory")] IVLFactory Factory_In)
		{
			var nc_6 = NodeContext.CurrentRoot;
			var __ivlf_4 = Factory_In;
			// Captured at registration so the constructor, called later perhaps with no current
			// host, can make this host current.
			var __fallback___ = AppHost.Current;
			Func<_VL_IO_OSCQuery_.IO.OSCQuery.OSCQueryServer_C, IModuleView> __constructor_0 = (Input_In_3) =>
			{
				using var __frame__ = __fallback___.MakeCurrentIfNone();
				var nc_26 = Input_In_3;
				// Each server gets its own view, built in a sub-context of the root context
				// captured at registration.
				return OSCQueryModuleView_C.Create(nc_6.CreateSubContext("OXCVfBIOWHQLPXRfcMiCmE", "Fyr1EPqzlY6MdpqsbfB0hT"), nc_26);
			} ;
			// The factory returned through the out parameter is not used further.
			_System_Reflection_.System.Reflection.IVLFactory._Operations_.RegisterService<_VL_IO_OSCQuery_.IO.OSCQuery.OSCQueryServer_C, IModuleView>(__ivlf_4, __constructor_0, out IVLFactory ivlf_);
		}
	}
}
