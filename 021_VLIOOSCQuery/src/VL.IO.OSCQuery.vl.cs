/*
 * Registers the initializer for the VL.IO.OSCQuery library with the VL runtime and supplies
 * default-value and parse implementations for types the library uses. When asked for dependencies,
 * the initializer lists the core library, OSC, WebSocket, VL core and FSPickler serialization
 * initializers, plus a local path, before handing over to the base class. The struct's static
 * methods each forward to one library operation and copy its result into an out parameter, so
 * callers see exactly what that operation produced.
 */
#pragma warning disable
[assembly: global::VL.Core.CompilerServices.AssemblyInitializerAttribute(typeof(global::_VL_IO_OSCQuery_.FWNP4Bg2ZE9K9Y46KxjftGInitializer))]

namespace _VL_IO_OSCQuery_
{
    /// <summary>
    /// The assembly attribute above names this class, which is how the runtime finds this library's
    /// initializer.
    /// </summary>
    public sealed class FWNP4Bg2ZE9K9Y46KxjftGInitializer : VL.Core.CompilerServices.PatchedAssemblyInitializer<FWNP4Bg2ZE9K9Y46KxjftGInitializer>
    {
        
        /// <summary>
        /// Each dependency is passed as the shared Default instance of its initializer type, not as
        /// a new instance, so every library that names the same dependency refers to that one
        /// object.
        /// </summary>
        public override sealed void CollectDependencies(VL.Core.CompilerServices.DependencyCollector collector)
        {
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default);
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_IO_OSC_.PYeC1D5pKUjQHdP2zDAMaBInitializer>.Default);
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_IO_WebSocket_.Q3MKfK04xKfPYa5St0vmZnInitializer>.Default);
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<VL.Lib.VL_Core_Initializer>.Default);
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_Serialization_FSPickler_.FlDNYiCFGIPLJgVMSmQnyVInitializer>.Default);
            // local path dependencies
            collector.AddPath("", "VL.IO.OSCQuery");
            // Base runs only after the five dependencies and the local path entry have been added
            // to the same collector.
            base.CollectDependencies(collector);
        }
        
        /// <summary>
        /// Adds nothing of its own to the app host; configuration is entirely the base class's.
        /// </summary>
        public override sealed void Configure(VL.Core.AppHost appHost)
        {
            base.Configure(appHost);
        }
    }

    /// <summary>
    /// Each interface is matched by one static method of the same shape, and the methods hold no
    /// state between calls.
    /// </summary>
    public struct __AdaptiveImplementations__FWNP4Bg2ZE9K9Y46KxjftG : 
        _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::System.Net.IPAddress>,
        _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<string>,
        _CoreLibBasics_.System.Conversion.IAdaptiveTryParse<string>,
        _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::System.IObservable<global::VL.Lib.Collections.Spread<global::_VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R>>>,
        _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::VL.Lib.Collections.Spread<global::_VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R>>,
        _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::System.Reactive.Unit>,
        _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::VRC.OSCQuery.Attributes.AccessValues>
    {
        /// <summary>
        /// The default for IPAddress comes from the generic CreateDefault operation, not from one
        /// written for that type.
        /// </summary>
        public static void CreateDefault(out global::System.Net.IPAddress Output_Out)
        {
            global::System.Net.IPAddress output;
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::System.Net.IPAddress>(out output);
            Output_Out = output;
        }
        
        public static void CreateDefault(out string Output_Out)
        {
            string output = _CoreLibBasics_.Primitive.String._Operations_.CreateDefault();
            Output_Out = output;
        }
        
        /// <summary>
        /// Both the parsed value and the success flag are passed through unchanged from the string
        /// operation.
        /// </summary>
        public static void TryParse(string String_In, out string Value_Out, out bool Success_Out)
        {
            global::System.String __Value_Out__;
            global::System.Boolean __Success_Out__;
            _CoreLibBasics_.Primitive.String._Operations_.TryParse(@String_In, out __Value_Out__, out __Success_Out__);
            Value_Out = __Value_Out__;
            Success_Out = __Success_Out__;
        }
        
        /// <summary>
        /// The default observable of binding-model spreads is taken from the reactive library's
        /// CreateDefault for that element type.
        /// </summary>
        public static void CreateDefault(out global::System.IObservable<global::VL.Lib.Collections.Spread<global::_VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R>> Output_Out)
        {
            global::System.IObservable<global::VL.Lib.Collections.Spread<global::_VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R>> output = _VL_Reactive_.Reactive.Observable._Operations_.CreateDefault<global::VL.Lib.Collections.Spread<global::_VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R>>();
            Output_Out = output;
        }
        
        /// <summary>
        /// The default spread comes from the collections library, typed to the binding-model
        /// element.
        /// </summary>
        public static void CreateDefault(out global::VL.Lib.Collections.Spread<global::_VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R> Output_Out)
        {
            global::VL.Lib.Collections.Spread<global::_VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R> output = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<global::_VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R>();
            Output_Out = output;
        }
        
        /// <summary>
        /// Unit has a single value, so the generic default always yields that value.
        /// </summary>
        public static void CreateDefault(out global::System.Reactive.Unit Output_Out)
        {
            global::System.Reactive.Unit output;
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::System.Reactive.Unit>(out output);
            Output_Out = output;
        }
        
        /// <summary>
        /// The default access value for OSCQuery attributes also comes through the generic
        /// CreateDefault operation.
        /// </summary>
        public static void CreateDefault(out global::VRC.OSCQuery.Attributes.AccessValues Output_Out)
        {
            global::VRC.OSCQuery.Attributes.AccessValues output;
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::VRC.OSCQuery.Attributes.AccessValues>(out output);
            Output_Out = output;
        }
    }
}
