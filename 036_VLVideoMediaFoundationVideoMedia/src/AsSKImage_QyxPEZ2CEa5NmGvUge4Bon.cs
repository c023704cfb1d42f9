/*
 * Wraps a SkiaConverter as a stateful node that turns each incoming VideoFrame into an SKImage.
 * Create gives the instance a fresh identity and then calls __Create__, which builds the converter
 * once from the Use Stride Device flag. Every later Update hands the frame to that same converter
 * and returns the node itself. Dispose_ and the IDisposable path release the converter, and
 * __WITH__ swaps it either in place or on a copy, depending on whether the context is immutable.
 */
namespace _VL_Video_MediaFoundation_.Video.MediaFoundation
{
	using VL.Core;
	using System;
	using System.Collections.Generic;
	using SkiaSharp;
	
	[System.Serializable]
	[VL.AppServices.CompilerServices.ElementAttribute(TracingId = 397230u, DocumentId = "GCeR2VbZxmMN6ZcU8vYNGe", PersistentId = "QyxPEZ2CEa5NmGvUge4Bon", Name = "AsSKImage")]
	[VL.Core.CompilerServices.NameAttribute("AsSKImage")]
	[VL.Core.CompilerServices.SmellAttribute(VL.Core.SymbolSmell.Internal)]
	public sealed  class AsSKImage_QyxPEZ2CEa5NmGvUge4Bon : VL.Core.PatchedObject
	, System.IDisposable
	{
		
		/// <summary>
		/// Owned by this node: it is created in __Create__ and disposed in Dispose_. It stays null
		/// after CreateDefault or the parameterless constructor.
		/// </summary>
		[VL.AppServices.CompilerServices.ElementAttribute(TracingId = 397237u, DocumentId = "GCeR2VbZxmMN6ZcU8vYNGe", PersistentId = "IuwsPHEZxyMPf7oP2xFBqZ", Name = "Converter")]
		public VL.Video.MediaFoundation.SkiaConverter Converter;
		
		[VL.Core.CompilerServices.CreateNewAttribute()]
		[VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "GCeR2VbZxmMN6ZcU8vYNGe", PersistentId = "M9QMeenche0OfjcLRDRNsV", Name = "Create")]
		[VL.Core.CompilerServices.SmellAttribute(VL.Core.SymbolSmell.Internal)]
		[return: VL.Core.CompilerServices.PinAttribute("Output", VL.Model.PinVisibility.Visible, true, VL.Model.PinGroupKind.None, 0)]
		public static AsSKImage_QyxPEZ2CEa5NmGvUge4Bon Create(
		[VL.Core.CompilerServices.PinAttribute("Node Context", VL.Model.PinVisibility.Hidden, false, VL.Model.PinGroupKind.None, 0)]
		NodeContext Node_Context, 
		[VL.Core.CompilerServices.PinAttribute("Use Stride Device", VL.Model.PinVisibility.Visible, false, VL.Model.PinGroupKind.None, 0)]
		bool Use_Stride_Device_In)
		{
			// The base identity is set before any field is, so __Create__ only has to fill in the
			// converter on an object that already exists.
			var instance = new AsSKImage_QyxPEZ2CEa5NmGvUge4Bon(Node_Context, NewIdentity());
			return instance.__Create__(Node_Context, Use_Stride_Device_In);
		}
		
		[VL.Core.CompilerServices.CreateDefaultAttribute()]
		[VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
		[VL.Core.CompilerServices.SmellAttribute(VL.Core.SymbolSmell.Internal)]
		[return: VL.Core.CompilerServices.PinAttribute("Output", VL.Model.PinVisibility.Visible, true, VL.Model.PinGroupKind.None, 0)]
		public static AsSKImage_QyxPEZ2CEa5NmGvUge4Bon CreateDefault()
		{
			// Uses NodeContext.Default instead of a caller context and skips __Create__, so the
			// returned node holds no converter.
			var instance = new AsSKImage_QyxPEZ2CEa5NmGvUge4Bon(NodeContext.Default, NewIdentity());
			return instance.__CreateDefault__();
		}
		
		[VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "GCeR2VbZxmMN6ZcU8vYNGe", PersistentId = "P7VvIEVSmk2NrV2eXqtOt5", Name = "Update")]
		[VL.Core.CompilerServices.SmellAttribute(VL.Core.SymbolSmell.Internal)]
		[return: VL.Core.CompilerServices.PinAttribute("State Output", VL.Model.PinVisibility.Visible, true, VL.Model.PinGroupKind.None, 0)]
		public AsSKImage_QyxPEZ2CEa5NmGvUge4Bon Update(
		[VL.Core.CompilerServices.PinAttribute("Input", VL.Model.PinVisibility.Visible, false, VL.Model.PinGroupKind.None, 0)]
		VL.Video.MediaFoundation.VideoFrame Input_In, 
		[VL.Core.CompilerServices.PinAttribute("Output", VL.Model.PinVisibility.Visible, false, VL.Model.PinGroupKind.None, 0)]
		out SKImage Output_Out)
		{
			var context__ = __GetContext__();
			
			// The node adds no caching of its own: each call passes the frame to the converter and
			// hands its result straight out. This needs the converter that only __Create__ builds.
			var Output = 
				Converter.Update(Input_In);
			
			Output_Out = Output;
			
			return this;
		}
		
		[VL.Core.CompilerServices.SmellAttribute(VL.Core.SymbolSmell.Internal)]
		[return: VL.Core.CompilerServices.PinAttribute("Output", VL.Model.PinVisibility.Visible, true, VL.Model.PinGroupKind.None, 0)]
		public AsSKImage_QyxPEZ2CEa5NmGvUge4Bon __Create__(
		[VL.Core.CompilerServices.PinAttribute("Node Context", VL.Model.PinVisibility.Hidden, false, VL.Model.PinGroupKind.None, 0)]
		NodeContext Node_Context, 
		[VL.Core.CompilerServices.PinAttribute("Use Stride Device", VL.Model.PinVisibility.Visible, false, VL.Model.PinGroupKind.None, 0)]
		bool Use_Stride_Device_In)
		{
			// Throws InsufficientExecutionStackException when the stack is nearly used up, which
			// stops deeply nested creation before the converter is built.
			System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			// The flag is read only here, because Update takes no such input, so the converter
			// keeps the choice made at creation.
			var Converter = new VL.Video.MediaFoundation.SkiaConverter(Use_Stride_Device_In);
			var instance = this;
			
			instance.Converter = Converter;
			return instance;
		}
		
		[VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "GCeR2VbZxmMN6ZcU8vYNGe", PersistentId = "K0vti1pAOyCMqePbt3g3H8", Name = "Dispose")]
		[VL.Core.CompilerServices.NameAttribute("Dispose")]
		[VL.Core.CompilerServices.SmellAttribute(VL.Core.SymbolSmell.Internal)]
		[return: VL.Core.CompilerServices.PinAttribute("Output", VL.Model.PinVisibility.Visible, true, VL.Model.PinGroupKind.None, 0)]
		public AsSKImage_QyxPEZ2CEa5NmGvUge4Bon Dispose_()
		{
			var context__ = __GetContext__();
			
			// Releases the converter, but the field still references it afterwards.
			Converter.Dispose();
			
			return this;
		}
		
		[VL.Core.CompilerServices.SmellAttribute(VL.Core.SymbolSmell.Internal)]
		[return: VL.Core.CompilerServices.PinAttribute("Output", VL.Model.PinVisibility.Visible, true, VL.Model.PinGroupKind.None, 0)]
		public AsSKImage_QyxPEZ2CEa5NmGvUge4Bon __CreateDefault__()
		{
			NodeContext nodeContext__ = NodeContext.Default;
			var instance = this;
			
			instance.Converter = null;
			return instance;
		}
		
		void System.IDisposable.Dispose() {
			// Runs Dispose_ inside the scope that MakeCurrentIfNone returns for this node's
			// service registry, and ends that scope once disposal is done.
			using (var subscription = this.__GetServiceRegistry__().MakeCurrentIfNone())
			{
				Dispose_();
			}
		}
		
		public AsSKImage_QyxPEZ2CEa5NmGvUge4Bon()
		{
		}
		
		public AsSKImage_QyxPEZ2CEa5NmGvUge4Bon(NodeContext context, uint identity) : 
				base(context, identity)
		{
		}
		
		public AsSKImage_QyxPEZ2CEa5NmGvUge4Bon(AsSKImage_QyxPEZ2CEa5NmGvUge4Bon other)
			: base(other)
		{
			// Copies only the reference, so the copy and the original share one converter, and
			// disposing through either affects both.
			Converter = other.Converter;
		}
		
		protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
		{
			// Passes __WITH__ the value stored under the key "Converter", or the current field
			// when that key is absent.
			return __WITH__(
			    VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Converter", ref this.Converter));
		}
		
		internal AsSKImage_QyxPEZ2CEa5NmGvUge4Bon __WITH__(VL.Video.MediaFoundation.SkiaConverter Converter)
		{
			var instance = this;
			
			// An immutable context never modifies this object. A converter equal to the current
			// one returns this unchanged, and a different one yields a copy with the new
			// converter. A mutable context overwrites the field in place and returns this.
			if (__GetContext__().IsImmutable)
			{
				AsSKImage_QyxPEZ2CEa5NmGvUge4Bon sharedInstance__;
				
				if (Equals(Converter, this.Converter))
				{
					sharedInstance__ = instance;
				}
				else
				{
					sharedInstance__ = new AsSKImage_QyxPEZ2CEa5NmGvUge4Bon(this);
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
