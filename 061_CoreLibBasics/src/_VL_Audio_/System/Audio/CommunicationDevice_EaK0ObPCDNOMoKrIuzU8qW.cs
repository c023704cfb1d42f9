/*
 * Sets the system's default communication playback and capture devices through one node object.
 * Update takes a device and an apply flag for each direction, and calls the matching
 * VL.Lib.SystemDevice setter only when that flag is true. The two directions are independent, and
 * each success output reflects only its own setter. The object holds no state, so every method
 * returns the same instance. __RunCommunicationDevice feeds Update the default enum values with
 * both apply flags false, so neither device is changed.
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
	[VL.Core.ElementAttribute(TracingId = 46662u, PersistentId = "EaK0ObPCDNOMoKrIuzU8qW")]
	public class CommunicationDevice_EaK0ObPCDNOMoKrIuzU8qW : VL.Core.VLObject
	{
	    public CommunicationDevice_EaK0ObPCDNOMoKrIuzU8qW(VL.Core.NodeContext context, uint identity) : base(context, identity)
	    {
	    }
	    
	    /// <summary>
	    /// Returns this either way; with no instance fields, an immutable context has nothing that
	    /// needs copying.
	    /// </summary>
	    public @_VL_Audio_.System.Audio.CommunicationDevice_EaK0ObPCDNOMoKrIuzU8qW __With__()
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
	    public static @_VL_Audio_.System.Audio.CommunicationDevice_EaK0ObPCDNOMoKrIuzU8qW Create(VL.Core.NodeContext Node_Context)
	    {
	        // Fails with InsufficientExecutionStackException on a nearly full stack instead of
	        // going deeper.
	        RuntimeHelpers.EnsureSufficientExecutionStack();
	        return new _VL_Audio_.System.Audio.CommunicationDevice_EaK0ObPCDNOMoKrIuzU8qW(Node_Context, VL.Core.VLObject.NewIdentity());
	    }
	    
	    public @_VL_Audio_.System.Audio.CommunicationDevice_EaK0ObPCDNOMoKrIuzU8qW Update(VL.Lib.PlaybackDeviceEnum Playback_Device_In, bool Apply_Playback_Device_In, VL.Lib.CaptureDeviceEnum Capture_Device_In, bool Apply_Capture_Device_In, out bool Playback_Device_Success_Out, out bool Capture_Device_Success_Out)
	    {
	        // Playback is applied before capture. If SetCommunicationPlaybackDevice throws, the
	        // capture line below is never reached. Each flag is false when its apply input is
	        // false, whatever the device value.
	        Playback_Device_Success_Out = Apply_Playback_Device_In ? VL.Lib.SystemDevice.SetCommunicationPlaybackDevice(Playback_Device_In) : false;
	        // Runs whether or not the playback switch above succeeded; only
	        // Apply_Capture_Device_In decides if SetCommunicationCaptureDevice is called.
	        Capture_Device_Success_Out = Apply_Capture_Device_In ? VL.Lib.SystemDevice.SetCommunicationCaptureDevice(Capture_Device_In) : false;
	        return this;
	    }
	    
	    [VL.Core.CompilerServices.CreateDefaultAttribute()]
	    public static @_VL_Audio_.System.Audio.CommunicationDevice_EaK0ObPCDNOMoKrIuzU8qW CreateDefault()
	    {
	        return new _VL_Audio_.System.Audio.CommunicationDevice_EaK0ObPCDNOMoKrIuzU8qW(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity());
	    }
	    
	    public static _VL_Audio_.System.Audio.CommunicationDevice_EaK0ObPCDNOMoKrIuzU8qW __RunCommunicationDevice(_VL_Audio_.System.Audio.CommunicationDevice_EaK0ObPCDNOMoKrIuzU8qW Input_In)
	    {
	        VL.Lib.PlaybackDeviceEnum @__ = __Playback_Device0;
	        // Both apply flags are false, so Update calls neither setter and both success outputs
	        // come back false and are discarded.
	        bool @__1 = false;
	        VL.Lib.CaptureDeviceEnum @__2 = __Capture_Device1;
	        bool @__3 = false;
	        bool @__4;
	        bool @__5;
	        return Input_In.Update(@__, @__1, @__2, @__3, out @__4, out @__5);
	    }
	    /// <summary>
	    /// Both defaults are read once, when the class is first initialized, and reused on every
	    /// run call.
	    /// </summary>
	    static VL.Lib.PlaybackDeviceEnum __Playback_Device0 = _VL_Audio_.System.Audio.PlaybackDeviceEnum.Advanced._Operations_.CreateDefault();
	    static VL.Lib.CaptureDeviceEnum __Capture_Device1 = _VL_Audio_.System.Audio.CaptureDeviceEnum.Advanced._Operations_.CreateDefault();
	}
}
#pragma warning restore 109
