using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Collections;

// 047 holds no initializer of its own: this is the one the runtime finds the Firmata library by.
[assembly: AssemblyInitializer(typeof(_VL_IO_Firmata_.VP7aKTwG3SbLh5H5AzSmkcInitializer))]

namespace _VL_IO_Firmata_.IO.Firmata
{
    /// <summary>
    /// The adaptive implementations the Firmata nodes are instantiated with: the defaults of the
    /// values their Changed nodes and the tokenizer start from.
    /// </summary>
    public struct __AdaptiveImplementations__VP7aKTwG3SbLh5H5AzSmkc : _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<int>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<byte>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<bool>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<Spread<PinInfo_R>>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<object>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<System.Collections.Generic.IEnumerable<Spread<byte>>>
    {
        public static void CreateDefault(out int Output_Out) => Output_Out = 0;

        public static void CreateDefault(out byte Output_Out) => Output_Out = 0;

        public static void CreateDefault(out bool Output_Out) => Output_Out = false;

        public static void CreateDefault(out Spread<PinInfo_R> Output_Out) => Output_Out = Spread<PinInfo_R>.Empty;

        public static void CreateDefault(out object Output_Out) => Output_Out = null;

        public static void CreateDefault(out System.Collections.Generic.IEnumerable<Spread<byte>> Output_Out) => Output_Out = Spread<Spread<byte>>.Empty;
    }
}

namespace _VL_IO_Firmata_
{
    public sealed class VP7aKTwG3SbLh5H5AzSmkcInitializer : PatchedAssemblyInitializer<VP7aKTwG3SbLh5H5AzSmkcInitializer>
    {
        public sealed override void CollectDependencies(DependencyCollector collector)
        {
            collector.AddDependency(AssemblyInitializer<_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default);
            collector.AddPath("", "VL.IO.Firmata");
            base.CollectDependencies(collector);
        }

        public sealed override void Configure(AppHost appHost)
        {
            base.Configure(appHost);
        }
    }
}
