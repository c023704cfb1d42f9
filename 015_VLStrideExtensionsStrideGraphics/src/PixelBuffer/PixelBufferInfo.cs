/*
 * Reports the format, size and row stride of a Stride PixelBuffer. PixelBufferInfo declares the
 * node's entry points. Create and CreateDefault ask the current Factory for an Impl wrapped in a
 * Proxy, then call __Create__ or __CreateDefault__ through that proxy. Proxy forwards each call to
 * its target and only builds a new Proxy when the target returns a different instance. Impl holds
 * no fields and always returns itself, so callers keep one proxy, and Update rereads the buffer on
 * every call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.IO;
using VL.Lib.IO.Notifications;
using VL.Lib.Mathematics;
#pragma warning disable 0169, 1591, 109, 105, 659
#pragma warning disable 162, 219, 168
#pragma warning disable 108, 114
namespace _VL_Stride_Extensions_.Stride.Graphics.PixelBuffer
{
    #region PublicTypes
    [System.Serializable][VL.Core.ElementAttribute(TracingId = 315199u, DocumentId = "RluDKLnnEijN55muv44UsZ", PersistentId = "Rw7BFK2hQ6jOTnauYJTfqm", Name = "PixelBufferInfo")]
    public  abstract class PixelBufferInfo:VL.Core.VLObject, System.IDisposable
    {

    	/// <summary>
    	/// The Proxy constructor points this back at the wrapping proxy; it is excluded from
    	/// serialization.
    	/// </summary>
    	[System.NonSerialized]
    	protected _VL_Stride_Extensions_.Stride.Graphics.PixelBuffer.PixelBufferInfo __SELF__;
       
       public abstract _VL_Stride_Extensions_.Stride.Graphics.PixelBuffer.PixelBufferInfo __Create__(VL.Core.NodeContext Node_Context);
       
       public abstract _VL_Stride_Extensions_.Stride.Graphics.PixelBuffer.PixelBufferInfo Update(global::Stride.Graphics.PixelBuffer Input_In,out global::Stride.Graphics.PixelBuffer Output_Out,out global::Stride.Graphics.PixelFormat Format_Out,out global::Stride.Core.Mathematics.Int2 Size_Out,out int Row_Stride_Out);
       
       public abstract _VL_Stride_Extensions_.Stride.Graphics.PixelBuffer.PixelBufferInfo __CreateDefault__();
       
       public abstract void Dispose();


    	public PixelBufferInfo(NodeContext context, uint identity) : base(context, identity)
    	{
    	}
    
    	protected PixelBufferInfo(PixelBufferInfo other) : base(other)
    	{
    	}
    
    	[VL.Core.CompilerServices.CreateNewAttribute]
    	public static PixelBufferInfo Create(VL.Core.NodeContext Node_Context)
    	{
    		
    		// A fresh identity is used for each instance, and __Create__ runs on the proxy
    		// returned by New, so the caller receives the proxy rather than the bare Impl.
    		return ProxyFactory<PixelBufferInfo.Factory>.Current.Value.New(Node_Context, NewIdentity()).__Create__(Node_Context);
    	}
    
    	[VL.Core.CompilerServices.CreateDefaultAttribute]
    	public static PixelBufferInfo CreateDefault()
    	{
    		
    		// Same path as Create, but with NodeContext.Default because no caller context is
    		// available.
    		return ProxyFactory<PixelBufferInfo.Factory>.Current.Value.New(NodeContext.Default, NewIdentity()).__CreateDefault__();
    	}
    
    	void IDisposable.Dispose()
    	{
    		// The object's service registry is made current only if none already is, and the
    		// subscription ends when Dispose returns.
    		using (var serviceSubscription = this.__GetServiceRegistry__().MakeCurrentIfNone())
    		{
    			this.Dispose();
    		}
    	}
    
    	[VL.Core.CompilerServices.PrivateImplAttribute]
    	[System.Serializable]
    	private sealed class Impl : PixelBufferInfo
    	{
    		public override PixelBufferInfo Update(global::Stride.Graphics.PixelBuffer Input_In,out global::Stride.Graphics.PixelBuffer Output_Out,out global::Stride.Graphics.PixelFormat Format_Out,out global::Stride.Core.Mathematics.Int2 Size_Out,out int Row_Stride_Out)
    		{
    			// Both branches pass the input through, so an unassigned buffer reaches Output_Out
    			// unchanged.
    			VL.Lib.Primitive.Object.ObjectHelpers.IsAssigned(Input_In, out var isAssigned, out _);
    			if (isAssigned)
    			{
    				var format_Out = Input_In.Format;
    				var height_Out = Input_In.Height;
    				var width_Out = Input_In.Width;
    				var rowStride_Out = Input_In.RowStride;
    				Output_Out = Input_In;
    				// A sub-context is created on each call, and the Int2 Create node runs under
    				// it.
    				VL.Core.NodeContext node_Context_3 = base.__GetContext__().CreateSubContext("RluDKLnnEijN55muv44UsZ","RQBqfh86vX9LEQn0bzdCei", 315228);
    				var x = default(global::Stride.Core.Mathematics.Int2);
    				// Width goes into X and height into Y through the ref argument, so a 640 by
    				// 480 buffer reports Size 640, 480.
    				_CoreLibBasics_.Primitive.Int2._Operations_.Create(node_Context_3, width_Out, height_Out, ref x);
    				Size_Out = x;
    				Row_Stride_Out = rowStride_Out;
    				Format_Out = format_Out;
    			}
    			else
    			{
    				// An unassigned input yields size 0, 0, row stride 0 and the default
    				// PixelFormat value instead of reading members of a missing buffer.
    				Output_Out = Input_In;
    				Size_Out = default(global::Stride.Core.Mathematics.Int2);
    				Row_Stride_Out = 0;
    				Format_Out = default(global::Stride.Graphics.PixelFormat);
    			}
    			// Returning the same instance lets Proxy.WithTarget keep the existing proxy.
    			return this;
    		}
    
    		public override _VL_Stride_Extensions_.Stride.Graphics.PixelBuffer.PixelBufferInfo __Create__(VL.Core.NodeContext Node_Context)
    		{
    			// This throws InsufficientExecutionStackException when too little stack remains,
    			// before any further work runs.
    			System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
    			return this;
    		}
    
    		public override _VL_Stride_Extensions_.Stride.Graphics.PixelBuffer.PixelBufferInfo __CreateDefault__()
    		{
    			return this;
    		}
    
    		/// <summary>
    		/// Impl owns nothing, so there is nothing to release.
    		/// </summary>
    		public override void Dispose()
    		{
    			
    		}
    
    
    		public Impl(VL.Core.NodeContext __context__, uint __identity__) : base(__context__, __identity__)
    		{
    		}
    		
    		
    		internal Impl(_VL_Stride_Extensions_.Stride.Graphics.PixelBuffer.PixelBufferInfo.Impl other) : base(other)
    		{
    		}
    		
    		/// <summary>
    		/// The values are ignored because Impl has no fields to replace.
    		/// </summary>
    		protected override VL.Core.IVLObject __With__(IReadOnlyDictionary<string, object> values)
    		{
    			return __WITH__();
    		}
    		
    		internal _VL_Stride_Extensions_.Stride.Graphics.PixelBuffer.PixelBufferInfo __WITH__()
    		{
    			return this;
    		}
    	}
    	[VL.Core.CompilerServices.ProxyImplAttribute]
    	[System.Serializable]
    	public sealed class Proxy : PixelBufferInfo, VL.Core.IProxy
    	{
    		[System.NonSerialized]
    		private VL.Core.ProxyFactory factory;
    
    		private PixelBufferInfo target;
    		private bool isDisposed;
    		
    		/// <summary>
    		/// The proxy takes on the target's context and identity, links the target back to
    		/// itself and registers with the factory.
    		/// </summary>
    		public Proxy(VL.Core.ProxyFactory factory, PixelBufferInfo value) : base(value.Context, value.Identity)
    		{
    			this.factory = factory;
    			this.target = value;
    			target.__SELF__ = this;
    			factory.Register(this);
    		}
    		
    		public override PixelBufferInfo __Create__(VL.Core.NodeContext Node_Context)
    		{
    			return WithTarget(target.__Create__(Node_Context));
    		}
    		
    		public override PixelBufferInfo Update(global::Stride.Graphics.PixelBuffer Input_In,out global::Stride.Graphics.PixelBuffer Output_Out,out global::Stride.Graphics.PixelFormat Format_Out,out global::Stride.Core.Mathematics.Int2 Size_Out,out int Row_Stride_Out)
    		{
    			return WithTarget(target.Update(Input_In, out Output_Out, out Format_Out, out Size_Out, out Row_Stride_Out));
    		}
    		
    		public override PixelBufferInfo __CreateDefault__()
    		{
    			return WithTarget(target.__CreateDefault__());
    		}
    		
    		/// <summary>
    		/// The flag is set before forwarding, so IsDisposed reads true even if the target's
    		/// Dispose throws.
    		/// </summary>
    		public override void Dispose()
    		{
    			this.isDisposed = true;
    			target.Dispose();
    		}
    		
    		/// <summary>
    		/// The current proxy is reused when the target returned itself; any other instance gets
    		/// a new, newly registered Proxy around it.
    		/// </summary>
    		private PixelBufferInfo WithTarget(PixelBufferInfo value)
    		{
    			if (value == target)
    			{
    				return this;
    			}
    			return new Proxy(this.factory, value);
    		}
    		
    		protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
    		{
    			return WithTarget((PixelBufferInfo)target.__With__(values));
    		}
    
    		/// <summary>
    		/// The setter casts, so assigning an object that is not a PixelBufferInfo throws
    		/// InvalidCastException.
    		/// </summary>
    		VL.Core.IVLObject VL.Core.IProxy.Target 
    		{
    			get
    			{
    				return this.target;
    			}
    			set
    			{
    				this.target = (PixelBufferInfo)value;
    			}
    		}
    		
    		VL.Core.ProxyFactory VL.Core.IProxy.Factory 
    		{
    			get
    			{
    				return this.factory;
    			}
    			set
    			{
    				this.factory = value;
    			}
    		}
    		

    		
    		bool VL.Core.IProxy.IsDisposed 
    		{
    			get
    			{
    				return this.isDisposed;
    			}
    		}
    	}
    	
    	public class Factory : VL.Core.ProxyFactory<PixelBufferInfo.Factory>
    	{
    		public override Type GetTargetType() 
    		{
    			return typeof(Impl);
    		}
    		/// <summary>
    		/// New is virtual, so a derived factory can supply different instances, and every Impl
    		/// it creates is returned already wrapped.
    		/// </summary>
    		public virtual PixelBufferInfo New(VL.Core.NodeContext context, uint identity)
    		{
    			return new Proxy(this, new Impl(context, identity));
    		}
    		/// <summary>
    		/// The target is cast to PixelBufferInfo, so wrapping any other type throws.
    		/// </summary>
    		public override VL.Core.IProxy Wrap(object target)
    		{
    			return new Proxy(this, (PixelBufferInfo)target);
    		}
    	}
    }
    #endregion PublicTypes
}
