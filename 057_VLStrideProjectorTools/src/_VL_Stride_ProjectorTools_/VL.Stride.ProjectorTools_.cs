/*
 * Registers this assembly's types with a VL factory. RegisterServices initializes two referenced
 * initializers and registers a folder path. It then maps five types to names under the category
 * "Main", and maps the application class to a name with an empty category.
 */
namespace _VL_Stride_ProjectorTools_
{
    public sealed class ProjectorToolsInitializer : VL.Core.CompilerServices.AssemblyInitializer<ProjectorToolsInitializer>
    {
        protected sealed override void RegisterServices(VL.Core.IVLFactory factory)
        {
            // The referenced initializers run before this assembly's own registrations.
            VL.Core.CompilerServices.AssemblyInitializer<_VL_Lang_.AMsJsrrhltMMjgtUbICS42Initializer>.Default.Init(factory);
            VL.Core.CompilerServices.AssemblyInitializer<_VL_Stride_.DZTiJFhHydJQMleZQmJvQjInitializer>.Default.Init(factory);
            VL.Core.CompilationHelper.RegisterPath(factory, @"C:\Users\user\Documents\fenrolio\gamma-preview\Sketches\VL.Stride.ProjectorTools");
            // Each RegisterType call pairs a type with the name and category given after it.
            factory.RegisterType(typeof(global::_VL_Stride_ProjectorTools_.Main.ProjectorLightMod_C),
                 "ProjectorLightMod",
                 "Main");
            factory.RegisterType(typeof(global::_VL_Stride_ProjectorTools_.Main.ProjectorSpotLightHelper_C),
                 "ProjectorSpotLightHelper",
                 "Main");
            factory.RegisterType(typeof(global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C),
                 "ProjectorSimulator",
                 "Main");
            factory.RegisterType(typeof(global::_VL_Stride_ProjectorTools_.Main.ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0),
                 "ProjectorFrustum",
                 "Main");
            factory.RegisterType(typeof(global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator2_C),
                 "ProjectorSimulator2",
                 "Main");
            // The application class is registered under its full dotted name with an empty
            // category.
            factory.RegisterType(typeof(global::_VL_Stride_ProjectorTools_.ProjectorToolsApplication),
                 "VL.Stride.ProjectorToolsApplication",
                 "");
        }
    }
}
