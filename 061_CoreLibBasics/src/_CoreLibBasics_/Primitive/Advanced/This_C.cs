/*
 * Defines a VLObject subclass whose every instance is built with its node context switched to
 * mutable. Create and CreateDefault each give a new instance a fresh identity, and the instance
 * methods hand back the same object.
 */
using VL.Core;
using VL.Lang;
using System.Collections.Immutable;
using System.Reactive.Linq;
using System.Collections.Concurrent;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Reflection;
using System;
namespace _CoreLibBasics_.Primitive.Advanced
{
	[global::System.Serializable]
	[global::VL.Core.Element(PersistentId = "Pqm3rW9sZYpMPhSw2KSmvX", TracingId = 79504u)]
	public class This_C : global::VL.Core.VLObject
	{
		#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
		public This_C(VL.Core.NodeContext context, uint identity) : base(context.WithIsImmutable(false), identity)
		{
		}

		public This_C __With__()
		{
			// Both branches return this, so no copy is made whatever Context.IsImmutable reports.
			if (Context.IsImmutable) return this;
			return this;
		}


		[global::VL.Core.CompilerServices.CreateNew()]
		public static This_C Create(VL.Core.NodeContext Node_Context)
		{
			// Throws InsufficientExecutionStackException when too little stack remains, before
			// anything is allocated.
			global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			Node_Context = Node_Context.WithIsImmutable(false);
			return new This_C(Node_Context, global::VL.Core.VLObject.NewIdentity());
		}

		public This_C YldInstOfThis(out bool Instance_Out)
		{
			// The output flag is always false.
			Instance_Out = default(bool);
			return this;
		}

		[global::VL.Core.CompilerServices.CreateDefault()]
		public static This_C CreateDefault()
		{
			// Unlike Create, this takes no caller context and uses NodeContext.Default instead.
			return new This_C(VL.Core.NodeContext.Default, global::VL.Core.VLObject.NewIdentity());
		}
	}
}
