/*
 * Exposes switching the system's default audio capture device as a node object. Create or
 * CreateDefault builds an instance, and each Update call asks VL.Lib.SystemDevice.SetCaptureDevice
 * to switch to the given device only when Apply_In is true. The object keeps no state of its own,
 * so every method hands back the same instance. __RunCaptureDevice calls Update with the default
 * enum value from _Operations_.CreateDefault and Apply_In false, which leaves the system device
 * untouched.
 */
using System;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Lib.Basics.Resources;
using VL.Lib.IO;
using VL.Model;
using VL.Lib.Factories;
using VL.Lib.Collections;

#pragma warning disable 109
namespace _VL_Audio_.System.Audio
{
	using global::System;
	using global::System.IO;
	using global::System.Linq;
	using global::System.Collections.Generic;
	using global::System.Collections.Immutable;
	using VL.Core;
	using VL.Lang;
	using VL.Model;
	using VL.Lib.Collections;
	
	[global::System.Serializable]
	[VL.Core.ElementAttribute(TracingId = 46455u, PersistentId = "UEAyKbuXafWMqoXazJZMZR")]
	public class CaptureDevice_UEAyKbuXafWMqoXazJZMZR : VL.Core.VLObject
	{
	    public CaptureDevice_UEAyKbuXafWMqoXazJZMZR(VL.Core.NodeContext context, uint identity) : base(context, identity)
	    {
	    }
	    
	    /// <summary>
	    /// Both branches return this: the class has no instance fields, so there is nothing to copy
	    /// whether the context is immutable or not.
	    /// </summary>
	    public @_VL_Audio_.System.Audio.CaptureDevice_UEAyKbuXafWMqoXazJZMZR __With__()
	    {
	        if (Context.IsImmutable)
	        {
	            return this;
	        }
	        else
	        {
	            return this;
	        }
	    }
	    
	    [VL.Core.CompilerServices.CreateNewAttribute()]
	    public static @_VL_Audio_.System.Audio.CaptureDevice_UEAyKbuXafWMqoXazJZMZR Create(VL.Core.NodeContext Node_Context)
	    {
	        // Throws InsufficientExecutionStackException when the stack is close to exhausted,
	        // before any object is built.
	        RuntimeHelpers.EnsureSufficientExecutionStack();
	        return new _VL_Audio_.System.Audio.CaptureDevice_UEAyKbuXafWMqoXazJZMZR(Node_Context, VL.Core.VLObject.NewIdentity());
	    }
	    
	    public @_VL_Audio_.System.Audio.CaptureDevice_UEAyKbuXafWMqoXazJZMZR Update(VL.Lib.CaptureDeviceEnum Device_In, bool Apply_In, out bool Success_Out)
	    {
	        // When Apply_In is false the setter is skipped and Success_Out is false, so a false
	        // result alone can't tell a skipped switch from a failed one. The device is set again
	        // on every call made with Apply_In true, not just on the first one.
	        Success_Out = Apply_In ? VL.Lib.SystemDevice.SetCaptureDevice(Device_In) : false;
	        return this;
	    }
	    
	    [VL.Core.CompilerServices.CreateDefaultAttribute()]
	    public static @_VL_Audio_.System.Audio.CaptureDevice_UEAyKbuXafWMqoXazJZMZR CreateDefault()
	    {
	        return new _VL_Audio_.System.Audio.CaptureDevice_UEAyKbuXafWMqoXazJZMZR(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity());
	    }
	    
	    public static _VL_Audio_.System.Audio.CaptureDevice_UEAyKbuXafWMqoXazJZMZR __RunCaptureDevice(_VL_Audio_.System.Audio.CaptureDevice_UEAyKbuXafWMqoXazJZMZR Input_In)
	    {
	        VL.Lib.CaptureDeviceEnum @__ = __Device0;
	        // With Apply_In false, Update never reaches SetCaptureDevice, and the success flag in
	        // @__2 is thrown away.
	        bool @__1 = false;
	        bool @__2;
	        return Input_In.Update(@__, @__1, out @__2);
	    }
	    /// <summary>
	    /// Initialized once, when the class's static fields are first set up, and then shared by
	    /// every __RunCaptureDevice call.
	    /// </summary>
	    static VL.Lib.CaptureDeviceEnum __Device0 = _VL_Audio_.System.Audio.CaptureDeviceEnum.Advanced._Operations_.CreateDefault();
	}
}
namespace _VL_Audio_.System.Audio.CaptureDeviceEnum.Advanced
{
	using global::System;
	using global::System.IO;
	using global::System.Linq;
	using global::System.Collections.Generic;
	using global::System.Collections.Immutable;
	using VL.Core;
	using VL.Lang;
	using VL.Model;
	using VL.Lib.Collections;
	
	[global::System.Serializable]
	[VL.Core.ElementAttribute(TracingId = 46063u)]
	public static class _Operations_
	{
	    [VL.Core.CompilerServices.CreateDefaultAttribute()]
	    public static VL.Lib.CaptureDeviceEnum CreateDefault()
	    {
	        // Forwards to the library enum's own default value.
	        return VL.Lib.CaptureDeviceEnum.CreateDefault();
	    }
	    
	}
}
#pragma warning restore 109
