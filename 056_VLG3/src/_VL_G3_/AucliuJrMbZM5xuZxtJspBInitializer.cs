/*
 * Registers this assembly's contents with a VL factory when the assembly initializer runs. The
 * core library initializer is run first, and then a project path and the application type are
 * added to the same factory.
 */
using System;
using System.Collections.Immutable;
using System.Reactive;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Lib.Basics.Imaging;
using VL.Lib.Collections;

[assembly: VL.Core.CompilerServices.AssemblyInitializer(typeof(_VL_G3_.AucliuJrMbZM5xuZxtJspBInitializer))]

namespace _VL_G3_
{
    public sealed class AucliuJrMbZM5xuZxtJspBInitializer : VL.Core.CompilerServices.AssemblyInitializer<AucliuJrMbZM5xuZxtJspBInitializer>
    {
        /// <summary>
        /// The core library's services are placed in the factory before this assembly's own path
        /// and type entries.
        /// </summary>
        protected sealed override void RegisterServices(VL.Core.IVLFactory factory)
        {
            ((VL.Core.CompilerServices.AssemblyInitializer)VL.Core.CompilerServices.AssemblyInitializer<_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default).Init(factory);
            VL.Core.CompilationHelper.RegisterPath(factory, "C:\\Projects\\Sample\\VL_tests\\VL.G3");
            // The application class is registered under the name "VL.G3Application" in the "Main"
            // category, with no extra type argument.
            factory.RegisterType(typeof(_VL_G3_.Main.VL_G3Application_LjdgQmUwAmZNcXPMuMr0uD), "VL.G3Application", "Main", default(System.Type));
        }
    }
}
