/*
 * Defines the application root as a patched object with no fields and no per-frame work. Create
 * and CreateDefault each build an instance with a fresh identity, while Update and the With path
 * hand back the same instance. Disposal does nothing beyond making the app host current when no
 * frame exists. CreateDefault uses one thread-static slot to detect re-entry on the same thread
 * while an instance is still being built.
 */
namespace _VL_Fundamentals_.Main
{
	[global::System.Serializable]
	[global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "UsbyBBMtTzrLaEFDqwerYW", PersistentId = "JrUifX9qzljPrVkNi05dgd", Name = "VL.FundamentalsApplication")]
	[global::VL.Core.CompilerServices.NameAttribute("VL.FundamentalsApplication")]
	[global::VL.Core.Import.CategoryAttribute("Main")]
	[global::VL.Core.Import.SmellAttribute(global::VL.Core.SymbolSmell.Recursive)]
	public sealed class VL_FundamentalsApplication_P : global::VL.Core.PatchedObject<VL_FundamentalsApplication_P>, global::System.IDisposable
	{
		/// <summary>
		/// Holds the instance CreateDefault is building on the current thread; ThreadStatic keeps a
		/// construction on one thread from looking like recursion on another.
		/// </summary>
		[global::System.ThreadStaticAttribute()]
		static VL_FundamentalsApplication_P __instanceBeingConstructed__;
	
		[global::VL.Core.CompilerServices.CreateNewAttribute()]
		[global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "UsbyBBMtTzrLaEFDqwerYW", PersistentId = "Q3FWHMfFHAqMgmjw21V1MD", Name = "Create")]
		[global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
		[return: global::VL.Core.Import.PinAttribute(IsState = true)]
		[global::VL.Core.Import.SmellAttribute(global::VL.Core.SymbolSmell.Recursive)]
		public static VL_FundamentalsApplication_P Create([global::VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = global::VL.Model.PinVisibility.Hidden)] global::VL.Core.NodeContext Node_Context)
		{
			// Tags the context with this type's document and persistent ids before it reaches the
			// constructor and __Create__.
			Node_Context = Node_Context.WithDefinitionId("UsbyBBMtTzrLaEFDqwerYW", "JrUifX9qzljPrVkNi05dgd");
			// NewIdentity gives each created instance its own identity value, cast to uint for the
			// constructor.
			var __result__ = new VL_FundamentalsApplication_P(Node_Context, (uint)global::VL.Core.PatchedObject.NewIdentity());
			return __result__.__Create__(Node_Context);
		}
		
		[global::VL.Core.CompilerServices.CreateDefaultAttribute()]
		[global::VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
		[global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
		[return: global::VL.Core.Import.PinAttribute(IsState = true)]
		[global::VL.Core.Import.SmellAttribute(global::VL.Core.SymbolSmell.Recursive)]
		public static VL_FundamentalsApplication_P CreateDefault()
		{
			// A non-null slot means CreateDefault was re-entered on this thread before the earlier
			// call finished, so the half-built instance goes to ReportRecursive instead of
			// recursing again.
			if (__instanceBeingConstructed__ != null)
				return global::VL.AppServices.CompilationHelper.ReportRecursive(__instanceBeingConstructed__);
		
			try
			{
				// The assignment stores the new instance in the slot before __CreateDefault__
				// runs, so any nested CreateDefault call sees it; the current root context is used
				// because none is passed in.
				return (__instanceBeingConstructed__ = new VL_FundamentalsApplication_P(global::VL.Core.NodeContext.CurrentRoot.WithDefinitionId("UsbyBBMtTzrLaEFDqwerYW", "JrUifX9qzljPrVkNi05dgd"), (uint)global::VL.Core.PatchedObject.NewIdentity())).__CreateDefault__();
			}
			finally
			{
				// Clearing in finally resets the guard even when construction throws, so later
				// calls on this thread are not reported as recursive.
				__instanceBeingConstructed__ = null;
			}
		}
		
		[global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "UsbyBBMtTzrLaEFDqwerYW", PersistentId = "Qf15q4K5YAQM6W1QrhiV6V", Name = "Update")]
		[global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
		[return: global::VL.Core.Import.PinAttribute(IsState = true)]
		[global::VL.Core.Import.SmellAttribute(global::VL.Core.SymbolSmell.Recursive)]
		public VL_FundamentalsApplication_P Update()
		{
			// Nothing changes state, so every Update returns the same instance.
			return this;
		}
		
		[return: global::VL.Core.Import.PinAttribute(IsState = true)]
		[global::VL.Core.Import.SmellAttribute(global::VL.Core.SymbolSmell.Recursive)]
		public VL_FundamentalsApplication_P __Create__([global::VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = global::VL.Model.PinVisibility.Hidden)] global::VL.Core.NodeContext Node_Context)
		{
			// Throws InsufficientExecutionStackException when the stack is nearly exhausted,
			// turning deep recursion into a catchable exception rather than a stack overflow.
			global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			return this;
		}
		
		[return: global::VL.Core.Import.PinAttribute(IsState = true)]
		[global::VL.Core.Import.SmellAttribute(global::VL.Core.SymbolSmell.Recursive)]
		public VL_FundamentalsApplication_P __CreateDefault__()
		{
			return this;
		}
		
		public void Dispose()
		{
		}
		
		void global::System.IDisposable.Dispose()
		{
			// Makes the app host current only if none is, and the using releases that frame after
			// Dispose returns.
			using var frame = __GetAppHost__().MakeCurrentIfNone();
			Dispose();
		}
		
		public VL_FundamentalsApplication_P() : base()
		{
		}
		public VL_FundamentalsApplication_P(global::VL.Core.NodeContext context, uint identity) : base(context, identity)
		{
		}
		public VL_FundamentalsApplication_P(VL_FundamentalsApplication_P other) : base(other)
		{
		}
		
		protected override global::VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values)
		{
			// The values dictionary is ignored; with no properties there is nothing to copy, so
			// the same instance comes back.
			return __WITH__();
		}
		
		internal VL_FundamentalsApplication_P __WITH__()
		{
			return this;
		}
		
		protected override object __ReadProperty__(string key)
		{
			// No properties exist, so every key reads as null.
			return null;
		}
	}
}
