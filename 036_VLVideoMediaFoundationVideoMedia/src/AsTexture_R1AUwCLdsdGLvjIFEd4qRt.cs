/*
 * Wraps a StrideConverter as a stateful node that turns each incoming VideoFrame into a Stride
 * Texture. Create assigns a new identity and then calls __Create__, which builds one converter for
 * the node's lifetime. Each Update forwards the frame to that converter and returns the node.
 * Dispose_, also reached through IDisposable, releases the converter, while __WITH__ replaces it
 * in place in a mutable context or on a copy in an immutable one.
 */
namespace _VL_Video_MediaFoundation_.Video.MediaFoundation
{
	using VL.Core;
	using System;
	using System.Collections.Generic;
	using Stride.Graphics;
	
	[System.Serializable]
	[VL.AppServices.CompilerServices.ElementAttribute(TracingId = 397198u, DocumentId = "GCeR2VbZxmMN6ZcU8vYNGe", PersistentId = "R1AUwCLdsdGLvjIFEd4qRt", Name = "AsTexture")]
	[VL.Core.CompilerServices.NameAttribute("AsTexture")]
	[VL.Core.CompilerServices.SmellAttribute(VL.Core.SymbolSmell.Internal)]
	public sealed  class AsTexture_R1AUwCLdsdGLvjIFEd4qRt : VL.Core.PatchedObject
	, System.IDisposable
	{
		
		/// <summary>
		/// Set only by __Create__, the copy constructor and __WITH__, and it stays null after
		/// CreateDefault or the parameterless constructor. Update and Dispose_ both call into it
		/// directly.
		/// </summary>
		[VL.AppServices.CompilerServices.ElementAttribute(TracingId = 397204u, DocumentId = "GCeR2VbZxmMN6ZcU8vYNGe", PersistentId = "BPSLiOjcFPFLeraEAqLwUp", Name = "Converter")]
		public VL.Video.MediaFoundation.StrideConverter Converter;
		
		[VL.Core.CompilerServices.CreateNewAttribute()]
		[VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "GCeR2VbZxmMN6ZcU8vYNGe", PersistentId = "PQPYS4FqylCL5ZRV9m1ara", Name = "Create")]
		[VL.Core.CompilerServices.SmellAttribute(VL.Core.SymbolSmell.Internal)]
		[return: VL.Core.CompilerServices.PinAttribute("Output", VL.Model.PinVisibility.Visible, true, VL.Model.PinGroupKind.None, 0)]
		public static AsTexture_R1AUwCLdsdGLvjIFEd4qRt Create(
		[VL.Core.CompilerServices.PinAttribute("Node Context", VL.Model.PinVisibility.Hidden, false, VL.Model.PinGroupKind.None, 0)]
		NodeContext Node_Context)
		{
			// Construction and initialisation are split, so the object carries its context and
			// identity before __Create__ attaches the converter.
			var instance = new AsTexture_R1AUwCLdsdGLvjIFEd4qRt(Node_Context, NewIdentity());
			return instance.__Create__(Node_Context);
		}
		
		[VL.Core.CompilerServices.CreateDefaultAttribute()]
		[VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
		[VL.Core.CompilerServices.SmellAttribute(VL.Core.SymbolSmell.Internal)]
		[return: VL.Core.CompilerServices.PinAttribute("Output", VL.Model.PinVisibility.Visible, true, VL.Model.PinGroupKind.None, 0)]
		public static AsTexture_R1AUwCLdsdGLvjIFEd4qRt CreateDefault()
		{
			// Uses NodeContext.Default and never calls __Create__, so this instance starts without
			// a converter.
			var instance = new AsTexture_R1AUwCLdsdGLvjIFEd4qRt(NodeContext.Default, NewIdentity());
			return instance.__CreateDefault__();
		}
		
		[VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "GCeR2VbZxmMN6ZcU8vYNGe", PersistentId = "GMKu51U9gT2MEMatYU6885", Name = "Update")]
		[VL.Core.CompilerServices.SmellAttribute(VL.Core.SymbolSmell.Internal)]
		[return: VL.Core.CompilerServices.PinAttribute("State Output", VL.Model.PinVisibility.Visible, true, VL.Model.PinGroupKind.None, 0)]
		public AsTexture_R1AUwCLdsdGLvjIFEd4qRt Update(
		[VL.Core.CompilerServices.PinAttribute("Input", VL.Model.PinVisibility.Visible, false, VL.Model.PinGroupKind.None, 0)]
		VL.Video.MediaFoundation.VideoFrame Input_In, 
		[VL.Core.CompilerServices.PinAttribute("Output", VL.Model.PinVisibility.Visible, false, VL.Model.PinGroupKind.None, 0)]
		out Texture Output_Out)
		{
			var context__ = __GetContext__();
			
			// Whatever texture the converter returns for this frame goes straight to the output
			// pin. The node keeps no copy of it.
			var Output = 
				Converter.Update(Input_In);
			
			Output_Out = Output;
			
			return this;
		}
		
		[VL.Core.CompilerServices.SmellAttribute(VL.Core.SymbolSmell.Internal)]
		[return: VL.Core.CompilerServices.PinAttribute("Output", VL.Model.PinVisibility.Visible, true, VL.Model.PinGroupKind.None, 0)]
		public AsTexture_R1AUwCLdsdGLvjIFEd4qRt __Create__(
		[VL.Core.CompilerServices.PinAttribute("Node Context", VL.Model.PinVisibility.Hidden, false, VL.Model.PinGroupKind.None, 0)]
		NodeContext Node_Context)
		{
			// Throws InsufficientExecutionStackException if too little stack remains, so runaway
			// nested creation fails before anything is allocated.
			System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			// Built with no arguments, so the Create node exposes only the hidden Node Context
			// pin.
			var Converter = new VL.Video.MediaFoundation.StrideConverter();
			var instance = this;
			
			instance.Converter = Converter;
			return instance;
		}
		
		[VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "GCeR2VbZxmMN6ZcU8vYNGe", PersistentId = "Fcnh0xiVEaaL61mtSEdwnJ", Name = "Dispose")]
		[VL.Core.CompilerServices.NameAttribute("Dispose")]
		[VL.Core.CompilerServices.SmellAttribute(VL.Core.SymbolSmell.Internal)]
		[return: VL.Core.CompilerServices.PinAttribute("Output", VL.Model.PinVisibility.Visible, true, VL.Model.PinGroupKind.None, 0)]
		public AsTexture_R1AUwCLdsdGLvjIFEd4qRt Dispose_()
		{
			var context__ = __GetContext__();
			
			// Disposes the converter but does not clear the field.
			Converter.Dispose();
			
			return this;
		}
		
		[VL.Core.CompilerServices.SmellAttribute(VL.Core.SymbolSmell.Internal)]
		[return: VL.Core.CompilerServices.PinAttribute("Output", VL.Model.PinVisibility.Visible, true, VL.Model.PinGroupKind.None, 0)]
		public AsTexture_R1AUwCLdsdGLvjIFEd4qRt __CreateDefault__()
		{
			NodeContext nodeContext__ = NodeContext.Default;
			var instance = this;
			
			instance.Converter = null;
			return instance;
		}
		
		void System.IDisposable.Dispose() {
			// Makes this node's service registry current through MakeCurrentIfNone for the
			// duration of Dispose_, and releases that scope afterwards.
			using (var subscription = this.__GetServiceRegistry__().MakeCurrentIfNone())
			{
				Dispose_();
			}
		}
		
		public AsTexture_R1AUwCLdsdGLvjIFEd4qRt()
		{
		}
		
		public AsTexture_R1AUwCLdsdGLvjIFEd4qRt(NodeContext context, uint identity) : 
				base(context, identity)
		{
		}
		
		public AsTexture_R1AUwCLdsdGLvjIFEd4qRt(AsTexture_R1AUwCLdsdGLvjIFEd4qRt other)
			: base(other)
		{
			// The new node refers to the same converter object as the original rather than a new
			// one.
			Converter = other.Converter;
		}
		
		protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
		{
			// Reads the "Converter" entry from the values dictionary, falling back to the current
			// field, and lets __WITH__ decide whether to copy.
			return __WITH__(
			    VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Converter", ref this.Converter));
		}
		
		internal AsTexture_R1AUwCLdsdGLvjIFEd4qRt __WITH__(VL.Video.MediaFoundation.StrideConverter Converter)
		{
			var instance = this;
			
			// In an immutable context an equal converter returns this, while any other converter
			// produces a copy through the copy constructor with the field replaced. Otherwise the
			// field on this instance is overwritten.
			if (__GetContext__().IsImmutable)
			{
				AsTexture_R1AUwCLdsdGLvjIFEd4qRt sharedInstance__;
				
				if (Equals(Converter, this.Converter))
				{
					sharedInstance__ = instance;
				}
				else
				{
					sharedInstance__ = new AsTexture_R1AUwCLdsdGLvjIFEd4qRt(this);
					sharedInstance__.Converter = Converter;
				}
				
				instance = sharedInstance__;
			}
			else
			{
				this.Converter = Converter;
			}
			
			return instance;
		}
	}
}
