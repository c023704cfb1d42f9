/*
 * Exposes switching the system's default audio playback device as a node object. Update forwards
 * the chosen PlaybackDeviceEnum to VL.Lib.SystemDevice.SetPlaybackDevice, but only when Apply_In
 * is true. Otherwise it reports false and changes nothing. Create and CreateDefault only attach a
 * context and a fresh identity, so the instance carries no state between calls.
 * __RunPlaybackDevice calls Update with the default device from _Operations_.CreateDefault and
 * Apply_In false.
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
	[VL.Core.ElementAttribute(TracingId = 46331u, PersistentId = "H5eu6vAGOXJQFz9gXSu0oy")]
	public class PlaybackDevice_H5eu6vAGOXJQFz9gXSu0oy : VL.Core.VLObject
	{
	    public PlaybackDevice_H5eu6vAGOXJQFz9gXSu0oy(VL.Core.NodeContext context, uint identity) : base(context, identity)
	    {
	    }
	    
	    /// <summary>
	    /// The immutable and mutable branches both yield this; without fields there is no state
	    /// that a copy would need.
	    /// </summary>
	    public @_VL_Audio_.System.Audio.PlaybackDevice_H5eu6vAGOXJQFz9gXSu0oy __With__()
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
	    public static @_VL_Audio_.System.Audio.PlaybackDevice_H5eu6vAGOXJQFz9gXSu0oy Create(VL.Core.NodeContext Node_Context)
	    {
	        // Guards against stack overflow by throwing InsufficientExecutionStackException when
	        // too little stack remains.
	        RuntimeHelpers.EnsureSufficientExecutionStack();
	        return new _VL_Audio_.System.Audio.PlaybackDevice_H5eu6vAGOXJQFz9gXSu0oy(Node_Context, VL.Core.VLObject.NewIdentity());
	    }
	    
	    public @_VL_Audio_.System.Audio.PlaybackDevice_H5eu6vAGOXJQFz9gXSu0oy Update(VL.Lib.PlaybackDeviceEnum Device_In, bool Apply_In, out bool Success_Out)
	    {
	        // Success_Out only comes from SetPlaybackDevice when Apply_In is true; otherwise it is
	        // false, so false can mean skipped as well as failed. Holding Apply_In true reapplies
	        // the device on every call.
	        Success_Out = Apply_In ? VL.Lib.SystemDevice.SetPlaybackDevice(Device_In) : false;
	        return this;
	    }
	    
	    [VL.Core.CompilerServices.CreateDefaultAttribute()]
	    public static @_VL_Audio_.System.Audio.PlaybackDevice_H5eu6vAGOXJQFz9gXSu0oy CreateDefault()
	    {
	        return new _VL_Audio_.System.Audio.PlaybackDevice_H5eu6vAGOXJQFz9gXSu0oy(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity());
	    }
	    
	    public static _VL_Audio_.System.Audio.PlaybackDevice_H5eu6vAGOXJQFz9gXSu0oy __RunPlaybackDevice(_VL_Audio_.System.Audio.PlaybackDevice_H5eu6vAGOXJQFz9gXSu0oy Input_In)
	    {
	        VL.Lib.PlaybackDeviceEnum @__ = __Device0;
	        // Apply_In is fixed to false, so this run never touches the system device and the
	        // discarded @__2 is always false.
	        bool @__1 = false;
	        bool @__2;
	        return Input_In.Update(@__, @__1, out @__2);
	    }
	    /// <summary>
	    /// Set once, when the class's static fields are initialized, and shared by all
	    /// __RunPlaybackDevice calls.
	    /// </summary>
	    static VL.Lib.PlaybackDeviceEnum __Device0 = _VL_Audio_.System.Audio.PlaybackDeviceEnum.Advanced._Operations_.CreateDefault();
	}
}
namespace _VL_Audio_.System.Audio.PlaybackDeviceEnum.Advanced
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
	    public static VL.Lib.PlaybackDeviceEnum CreateDefault()
	    {
	        // Passes through the library enum's own default playback device value.
	        return VL.Lib.PlaybackDeviceEnum.CreateDefault();
	    }
	    
	}
}
#pragma warning restore 109
