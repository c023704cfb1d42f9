/*
 * Supplies the int, string, socket and datagram operations that generic core-library nodes reach
 * through a type argument, a default factory for ArtNet_C, and the hook that registers this
 * assembly when it loads. Each struct method copies its inputs into locals, calls one core-library
 * operation and copies the result to its out parameter. Max and Min pass the struct itself as the
 * type argument to the generic range operations. The initializer named in the assembly attribute
 * declares its dependency and path before the base collection runs.
 */
using System;
using System.Net.Sockets;
using VL.Lib.Basics.Resources;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Basics.Imaging;

#pragma warning disable CS0164

[assembly: AssemblyInitializer(typeof(_VL_IO_ArtNet_.SfFuTIrHNxBQddPFnkruPSInitializer))]

namespace _VL_IO_ArtNet_
{
    // Adaptive code
    public struct __AdaptiveImplementations__SfFuTIrHNxBQddPFnkruPS : _CoreLibBasics_.Math.IAdaptiveMax<int>, _CoreLibBasics_.Math.IAdaptiveOperatorGreater<int>, _CoreLibBasics_.Math.IAdaptiveMin<int>, _CoreLibBasics_.Math.IAdaptiveOperatorLess<int>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<System.Net.Sockets.Socket>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<VL.Lib.IO.Socket.Datagram>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<string>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<int>
    {
        /// <summary>
        /// Hands this struct to the generic Max as its second type argument, so the generic code
        /// works on int through the interfaces listed above; Max(3, 7) yields 7.
        /// </summary>
        public static void Max(int Input_In, int Input_2_In, out int Output_Out)
        {
            
            var
            Input_In_aF
            = Input_In;
            var
            Input_2_In_aG
            = Input_2_In;
            int
            Output_Out_aR;
            _CoreLibBasics_.Math.Ranges.Generic._Operations_.Max<int, __AdaptiveImplementations__SfFuTIrHNxBQddPFnkruPS>(Input_In_aF, Input_2_In_aG, out Output_Out_aR);
            Output_Out = Output_Out_aR;
        }
        
        public static void OperatorGreater(int Input_In, int Input_2_In, out bool Result_Out)
        {
            
            var
            Input_In_aF
            = Input_In;
            var
            Input_2_In_aG
            = Input_2_In;
            bool
            Result_Out_aR;
            _CoreLibBasics_.Primitive.Integer32._Operations_.OperatorGreater(Input_In_aF, Input_2_In_aG, out Result_Out_aR);
            Result_Out = Result_Out_aR;
        }
        
        /// <summary>
        /// Uses the same pattern as Max with the generic Min, so Min(3, 7) yields 3.
        /// </summary>
        public static void Min(int Input_In, int Input_2_In, out int Output_Out)
        {
            
            var
            Input_In_aF
            = Input_In;
            var
            Input_2_In_aG
            = Input_2_In;
            int
            Output_Out_aR;
            _CoreLibBasics_.Math.Ranges.Generic._Operations_.Min<int, __AdaptiveImplementations__SfFuTIrHNxBQddPFnkruPS>(Input_In_aF, Input_2_In_aG, out Output_Out_aR);
            Output_Out = Output_Out_aR;
        }
        
        public static void OperatorLess(int Input_In, int Input_2_In, out bool Result_Out)
        {
            
            var
            Input_In_aF
            = Input_In;
            var
            Input_2_In_aG
            = Input_2_In;
            bool
            Result_Out_aR;
            _CoreLibBasics_.Primitive.Integer32._Operations_.OperatorLess(Input_In_aF, Input_2_In_aG, out Result_Out_aR);
            Result_Out = Result_Out_aR;
        }
        
        /// <summary>
        /// The CreateDefault overloads differ only by the out parameter type, which picks the
        /// overload; this one and the datagram and int ones use the generic default helper.
        /// </summary>
        public static void CreateDefault(out System.Net.Sockets.Socket Output_Out)
        {
            System.Net.Sockets.Socket
            Output_Out_aR;
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<System.Net.Sockets.Socket>(out Output_Out_aR);
            Output_Out = Output_Out_aR;
        }
        
        public static void CreateDefault(out VL.Lib.IO.Socket.Datagram Output_Out)
        {
            VL.Lib.IO.Socket.Datagram
            Output_Out_aR;
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<VL.Lib.IO.Socket.Datagram>(out Output_Out_aR);
            Output_Out = Output_Out_aR;
        }
        
        /// <summary>
        /// Unlike the other overloads, string takes its default from the string-specific operation
        /// rather than the generic helper.
        /// </summary>
        public static void CreateDefault(out string Output_Out)
        {
            string
            Output_Out_aR
            = _CoreLibBasics_.Primitive.String._Operations_.CreateDefault();
            Output_Out = Output_Out_aR;
        }
        
        public static void CreateDefault(out int Output_Out)
        {
            int
            Output_Out_aR;
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<int>(out Output_Out_aR);
            Output_Out = Output_Out_aR;
        }
    }
    
    /// <summary>
    /// Gives callers one place to get a default ArtNet_C, built by that class's own CreateDefault.
    /// </summary>
    public static class __AdaptiveNodeLookup__SfFuTIrHNxBQddPFnkruPS
    {
        public static void CreateDefault(out _VL_IO_ArtNet_.IO.ArtNet.ArtNet_C Output_Out)
        {
            _VL_IO_ArtNet_.IO.ArtNet.ArtNet_C
            Output_Out_aR
            = _VL_IO_ArtNet_.IO.ArtNet.ArtNet_C.CreateDefault();
            Output_Out = Output_Out_aR;
        }
    }
    
    // Assembly initialization
    public sealed class SfFuTIrHNxBQddPFnkruPSInitializer : VL.Core.CompilerServices.PatchedAssemblyInitializer<SfFuTIrHNxBQddPFnkruPSInitializer>
    {
        /// <summary>
        /// Registers the core-library initializer as a dependency and adds a path for VL.IO.ArtNet
        /// before calling the base, so the base collection still runs.
        /// </summary>
        public sealed override void CollectDependencies(VL.Core.CompilerServices.DependencyCollector collector)
        {
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default);
            collector.AddPath("", "VL.IO.ArtNet");
            base.CollectDependencies(collector);
        }
        /// <summary>
        /// Adds nothing to the base configuration, but keeps the base call so the app host setup
        /// from the base class still happens.
        /// </summary>
        public sealed override void Configure(VL.Core.AppHost appHost)
        {
            base.Configure(appHost);
        }
    }
}
