/*
 * Registers the camera nodes and the application node with the VL factory, and defines that
 * application node. The core libraries are initialized on the same factory before any local type
 * is registered. The application object holds no state of its own: Create and CreateDefault make
 * an instance with a fresh identity, and its run step calls Update, which returns the same
 * instance.
 */
using System;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;

[assembly: AssemblyInitializer(typeof(_VL_Cameras_.USVpn2wMsrSLK5oj1XAsi5Initializer))]
namespace _VL_Cameras_
{
	/// <summary>
	/// Registers all nodes defined in patches of VL.Cameras.vl.USVpn2wMsrSLK5oj1XAsi5.
	/// </summary>
	public sealed class USVpn2wMsrSLK5oj1XAsi5Initializer : AssemblyInitializer<USVpn2wMsrSLK5oj1XAsi5Initializer>
	{
		/// <summary>
		/// Called through the assembly initializer attribute above; every registration goes into
		/// the one factory passed in.
		/// </summary>
		protected override sealed void RegisterServices(IVLFactory factory)
		{
			// Both core initializers run first, so the types they register are in the factory
			// before the local nodes are added.
			VL.Lib.VL_Core_Initializer.Default.Init(factory);
			_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer.Default.Init(factory);
			// Each call passes the type, a display name and a category; "Camera", "CameraControls"
			// and "CameraState" are each registered twice, and only the category ("Editors.2D" or
			// "Editors.3D") tells them apart.
			factory.RegisterType(typeof(_VL_Cameras_.Editors._2D.Camera_Flat_GadqeOmYZGTMzLKYmkE26a), "Camera (Flat)", "Editors.2D", default);
			factory.RegisterType(typeof(_VL_Cameras_.Editors._2D.Advanced.Camera2d), "Camera", "Editors.2D", default);
			factory.RegisterType(typeof(_VL_Cameras_.Editors._2D.Advanced.CameraControls_R), "CameraControls", "Editors.2D", default);
			factory.RegisterType(typeof(_VL_Cameras_.Editors._2D.Advanced.CameraState_R), "CameraState", "Editors.2D", default);
			factory.RegisterType(typeof(_VL_Cameras_.Editors._2D.Advanced.FlatCameraControls_A4gAuKiKvazMyBQuk926iQ), "FlatCameraControls", "Editors.2D", default);
			factory.RegisterType(typeof(_VL_Cameras_.Editors._3D.Experimental.Camera_Softimage_E9tsLZ1ZljYQQZibZCjHcV), "Camera (Softimage)", "Editors.3D", default);
			factory.RegisterType(typeof(_VL_Cameras_.Editors._3D.Experimental.Camera_Orbit_SNtf6GIgOyxLiTq5x6Kk4z), "Camera (Orbit)", "Editors.3D", default);
			factory.RegisterType(typeof(_VL_Cameras_.Editors._3D.Advanced.Experimental.Camera_HKLB3PgmAVIMC1vhgpaagj), "Camera", "Editors.3D", default);
			factory.RegisterType(typeof(_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraControls_R), "CameraControls", "Editors.3D", default);
			factory.RegisterType(typeof(_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraState_R), "CameraState", "Editors.3D", default);
			factory.RegisterType(typeof(_VL_Cameras_.Editors._3D.Advanced.Experimental.OrbitCameraControls_FBxS20I0dg6Nl63P2ejQR3), "OrbitCameraControls", "Editors.3D", default);
			factory.RegisterType(typeof(_VL_Cameras_.Editors._3D.Advanced.Experimental.SoftimageCameraControls_AUeBaqjRxtyMQXqPbXlu4W), "SoftimageCameraControls", "Editors.3D", default);
			factory.RegisterType(typeof(_VL_Cameras_.Editors.VL_CamerasApplication_KufR6HoJJ0tMFJWFmyb2N5), "VL.CamerasApplication", "Editors", default);
		}
	}
}

namespace _VL_Cameras_.Editors
{
	/// <summary>
	/// Has no fields beyond what VLObject holds, so every method below either creates an instance
	/// or hands back the same one.
	/// </summary>
	[Serializable]
	[Element(TracingId = 17170u, PersistentId = "KufR6HoJJ0tMFJWFmyb2N5")]
	public class VL_CamerasApplication_KufR6HoJJ0tMFJWFmyb2N5 : VLObject
	{
		public VL_CamerasApplication_KufR6HoJJ0tMFJWFmyb2N5(NodeContext context, uint identity) : base(context, identity)
		{
		}

		/// <summary>
		/// Returns the same instance unchanged, since there are no members to replace.
		/// </summary>
		public VL_CamerasApplication_KufR6HoJJ0tMFJWFmyb2N5 __With__()
		{
			return this;
		}

		[CreateNew]
		public static VL_CamerasApplication_KufR6HoJJ0tMFJWFmyb2N5 Create(NodeContext Node_Context)
		{
			// Throws InsufficientExecutionStackException when the stack is close to exhausted,
			// before any object is built.
			RuntimeHelpers.EnsureSufficientExecutionStack();
			return new VL_CamerasApplication_KufR6HoJJ0tMFJWFmyb2N5(Node_Context, NewIdentity());
		}

		/// <summary>
		/// A no-op step: the same instance is returned, so repeated updates never change the
		/// object.
		/// </summary>
		public VL_CamerasApplication_KufR6HoJJ0tMFJWFmyb2N5 Update()
		{
			return this;
		}

		/// <summary>
		/// Unlike Create, this uses NodeContext.Default rather than a caller's context.
		/// </summary>
		[CreateDefault]
		public static VL_CamerasApplication_KufR6HoJJ0tMFJWFmyb2N5 CreateDefault()
		{
			return new VL_CamerasApplication_KufR6HoJJ0tMFJWFmyb2N5(NodeContext.Default, NewIdentity());
		}

		/// <summary>
		/// The run step the host delegates to; a null input throws at the Update call.
		/// </summary>
		public static VL_CamerasApplication_KufR6HoJJ0tMFJWFmyb2N5 __RunVL_CamerasApplication(VL_CamerasApplication_KufR6HoJJ0tMFJWFmyb2N5 Input_In)
		{
			VL_CamerasApplication_KufR6HoJJ0tMFJWFmyb2N5 VL_CamerasApplication_Output_Out = default;
			VL_CamerasApplication_Output_Out = Input_In.Update();
			return VL_CamerasApplication_Output_Out;
		}
	}
}
