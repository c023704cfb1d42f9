/*
 * Registers this assembly's content with the VL factory passed to RegisterServices. It first
 * initializes the two initializers it depends on and records a package path. Next it registers the
 * two buffer description records, naming their _Operations_ classes as producers, then four
 * FENROLIO.IO device types without producers. Last it registers the FENROLIOApplication type.
 */
using VL.Core;

[assembly: VL.Core.CompilerServices.AssemblyInitializer(typeof(_VL_CoreLib_FENROLIO_.GLM1d2Y2hD2MHwjLKXZpSRInitializer))]

namespace _VL_CoreLib_FENROLIO_
{
    public sealed class GLM1d2Y2hD2MHwjLKXZpSRInitializer : VL.Core.CompilerServices.AssemblyInitializer<GLM1d2Y2hD2MHwjLKXZpSRInitializer>
    {
        protected sealed override void RegisterServices(global::VL.Core.IVLFactory factory)
        {
            // The dependency initializers run before any registration in this method, so their
            // services are already in the factory.
            VL.Core.CompilerServices.AssemblyInitializer<VL.Lib.VL_Core_Initializer>.Default.Init(factory);
            VL.Core.CompilerServices.AssemblyInitializer<_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default.Init(factory);
            global::VL.Core.CompilationHelper.RegisterPath(factory, @"C:\BuildAgent\work\ea02ed258deee6c2\public\build\fenrolio_beta_41_x64\lib\nugets\VL.CoreLib.FENROLIO.41.0.0");
            // producerType ties each record to the _Operations_ class whose CreateDefault supplies
            // its default value.
            factory.RegisterType(typeof(global::VL.Lib.FENROLIO.DynamicBufferDescription), name: "DynamicBufferDescription", @namespace: "FENROLIO.DirectX", producerType: typeof(global::_VL_CoreLib_FENROLIO_.FENROLIO.DirectX.DynamicBufferDescription._Operations_) );
            factory.RegisterType(typeof(global::VL.Lib.FENROLIO.DynamicRawBufferDescription), name: "DynamicRawBufferDescription", @namespace: "FENROLIO.DirectX", producerType: typeof(global::_VL_CoreLib_FENROLIO_.FENROLIO.DirectX.DynamicRawBufferDescription._Operations_) );
            // A null producerType means no producer class is registered for these device types.
            factory.RegisterType(typeof(global::FENROLIO.Utils.IO.Keyboard), name: "FENROLIOKeyboardDevice", @namespace: "FENROLIO.IO", producerType: null);
            factory.RegisterType(typeof(global::FENROLIO.Utils.IO.Mouse), name: "FENROLIOMouseDevice", @namespace: "FENROLIO.IO", producerType: null);
            factory.RegisterType(typeof(global::FENROLIO.Utils.IO.TouchDevice), name: "FENROLIOTouchDevice", @namespace: "FENROLIO.IO", producerType: null);
            factory.RegisterType(typeof(global::FENROLIO.Utils.IO.GestureDevice), name: "FENROLIOGestureDevice", @namespace: "FENROLIO.IO", producerType: null);
            // The application is registered under an empty namespace with the name
            // VL.CoreLib.FENROLIOApplication.
            factory.RegisterType(typeof(global::_VL_CoreLib_FENROLIO_.FENROLIOApplication), name: "VL.CoreLib.FENROLIOApplication", @namespace: "", producerType: null);
        }
    }
}
