/*
 * Runs Update on every slice of Enqueue_P7gV6X3Vc1dOBAqaeHqa8Z nodes. For each slice, Evaluate
 * takes a node instance, a Package sequence of Stream resource providers and a Dequeue flag from
 * three input streams. It writes the instance that Update returns, plus the single provider Update
 * yields, to two output streams. A lone slice is handled directly; any other count goes through
 * pooled arrays in windows of at most 1024 slices. CreateNode makes instances, and GetWitness
 * names the struct that supplies a default Stream.
 */
#pragma warning disable 105

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using VL.Lib.Basics.Resources;
using FENROLIO.Nodes.Raw;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;
using _CoreLibBasics_.IO.Stream.Experimental;
using VL.Core;
using VL.Lang;
using VL.Lang.PublicAPI;
using VL.Model;
using VL.Model.SDSL;
using VL.Core.CompilerServices;
using VL.Core.CompilerServices.SDSL;
using VL.Core.Diagnostics;
using VL.Core.Import;
using VL.CoreLib;
using VL.Lib.Basics.Imaging;
using VL.Lib.Animation;
using VL.Lib.Basics;
using VL.Lib.Basics.Asyncs;
using VL.Lib.Basics.Fonts;
using VL.Lib.Basics.Video;
using VL.Lib.Basics.Audio;
using VL.Lib.Basics.Sensors;
using VL.Lib.Basics.Spaces;
using VL.Lib.Basics.Storage;
using VL.Lib.Basics.Timing;
using VL.Lib.Basics.Transport;
using VL.Lib.Collections;
using VL.Lib.Control;
using VL.Lib.Devices;
using VL.Lib.IO;
using VL.Lib.IO.Audio;
using VL.Lib.IO.Kinect;
using VL.Lib.IO.MaxMSP;
using VL.Lib.IO.Mesh;
using VL.Lib.IO.Notes;
using VL.Lib.IO.OSC;
using VL.Lib.IO.SerialPort;
using VL.Lib.IO.Video;
using VL.Lib.IO.Web;
using VL.Lib.Mathematics;
using VL.Lib.Object;
using VL.Lib.Reactive;
using VL.Lib.Skeletal;
using VL.Lib.Text;
using VL.Lib.Wiring;

#pragma warning restore 105

namespace _FENROLIO_Raw_.FENROLIO.Raw
{
    [global::FENROLIO.VLIntegration.EvaluatorAttribute("FgHCFy8dNFHLl8CrsARaLv")]
    class __Enqueue_P_EVALUATOR__ : global::FENROLIO.VLIntegration.INodeEvaluator
    {
        /// <summary>
        /// Stateless struct implementing IAdaptiveCreateDefault for Stream; its CreateDefault hands
        /// out whatever _Operations_.CreateDefault() returns, so every default Stream comes from
        /// that one call.
        /// </summary>
        struct __WITNESS__ : IAdaptiveCreateDefault<global::System.IO.Stream>
        {
            public void CreateDefault(out global::System.IO.Stream Output)
            {
                var inst = _Operations_.CreateDefault();
                Output = inst;
            }
        }
        /// <summary>
        /// Returns the witness as a Type rather than an instance; being a struct, it can be created
        /// without any constructor arguments.
        /// </summary>
        public global::System.Type GetWitness() => typeof(__WITNESS__);
        /// <summary>
        /// Instances come from the node class's static Create. Input 0 of Evaluate must carry
        /// objects of that same type, because each slice is cast to it before Update is called.
        /// </summary>
        public object CreateNode(NodeContext nodeContext) => Enqueue_P7gV6X3Vc1dOBAqaeHqa8Z.Create(nodeContext);
        public void Evaluate(int maxLength, global::FENROLIO.Utils.Streams.IInStream[] inputStreams, global::FENROLIO.Utils.Streams.IOutStream[] outputStreams)
        {
            // Inputs are cast by fixed position: 0 is the node instance, 1 the Package sequence, 2
            // the Dequeue flag. A stream of another element type at any of these positions makes
            // the cast throw InvalidCastException.
            var ____Enqueue_P_Instance_input___ = (global::FENROLIO.Utils.Streams.IInStream<object>)inputStreams[0];
            var ____Package_input___ = (global::FENROLIO.Utils.Streams.IInStream<global::System.Collections.Generic.IEnumerable<VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>>)inputStreams[1];
            var ____Dequeue_input___ = (global::FENROLIO.Utils.Streams.IInStream<bool>)inputStreams[2];
            
            
            var ____Enqueue_P_Instance_output___ = (global::FENROLIO.Utils.Streams.IOutStream<object>)outputStreams[0];
            var ____OutputPin_output___ = (global::FENROLIO.Utils.Streams.IOutStream<VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>)outputStreams[1];
            // Both outputs are sized to maxLength up front, so every slice has a place to be
            // written.
            ____Enqueue_P_Instance_output___.Length = maxLength;
            ____OutputPin_output___.Length = maxLength;
            
            // Every reader and writer sits in a using block, so each is disposed even when Update
            // throws partway through.
            using (var reader1 = (global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(____Enqueue_P_Instance_input___)))
            using (var reader2 = (global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(____Package_input___)))
            using (var reader3 = (global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(____Dequeue_input___)))
            using (var writer1 = ____Enqueue_P_Instance_output___.GetWriter())
            using (var writer2 = ____OutputPin_output___.GetWriter())
            {
                // Single-slice path: it reads one value from each input and calls Update once,
                // skipping the pool rentals of the windowed path.
                if (maxLength == 1)
                {
                    var in0 = reader2.Read();
                    var in1 = reader3.Read();
                    
                    Enqueue_P7gV6X3Vc1dOBAqaeHqa8Z out0;
                    VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> out1;
                    
                    out0 = ((Enqueue_P7gV6X3Vc1dOBAqaeHqa8Z)(reader1.Read())).Update(
                        Package: in0,
                        Dequeue: in1,
                        OutputPin: out out1);
                    
                    writer1.Write(out0);
                    writer2.Write(out1);
                }
                else
                {
                    // The object array holds 2048 entries. Indices 0..1023 receive the instances
                    // read for a window, and 1024..2047 the instances Update returns, so one
                    // rented array serves both node input and node output.
                    var buffer = global::FENROLIO.Utils.Streams.MemoryPool<object>.GetArray(2048);
                    var packageBuffer = global::FENROLIO.Utils.Streams.MemoryPool<global::System.Collections.Generic.IEnumerable<VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>>.GetArray(1024);
                    var dequeueBuffer = global::FENROLIO.Utils.Streams.MemoryPool<bool>.GetArray(1024);
                    
                    // Collects the OutputPin providers of a window so they can be written with a
                    // single call after the loop.
                    var out2Buffer = global::FENROLIO.Utils.Streams.MemoryPool<VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>.GetArray(1024);
                    
                    try
                    {
                        var count = maxLength;
                        
                        while (count > 0)
                        {
                            // Windows cap at 1024 slices. With maxLength 2500 the loop runs three
                            // times, with sizes 1024, 1024 and 452. With maxLength 0 the body
                            // never runs and only the rent and return of the arrays happen.
                            var windowSize = Math.Min(1024, count);
                            
                            // All three inputs are read for the same windowSize, so index i in
                            // buffer, packageBuffer and dequeueBuffer refers to the same slice.
                            reader1.Read(buffer, 0, windowSize);
                            reader2.Read(packageBuffer, 0, windowSize);
                            reader3.Read(dequeueBuffer, 0, windowSize);
                            
                            for (int i = 0; i < windowSize; i++)
                            {
                                Enqueue_P7gV6X3Vc1dOBAqaeHqa8Z out0;
                                VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> out1;
                                
                                out0 = ((Enqueue_P7gV6X3Vc1dOBAqaeHqa8Z)buffer[i]).Update(
                                    Package: packageBuffer[i],
                                    Dequeue: dequeueBuffer[i],
                                    OutputPin: out out1);
                                
                                // Returned instances land in the upper half at the same relative
                                // index, which is why writer1 starts at offset 1024 below.
                                buffer[i+1024] = out0;
                                out2Buffer[i] = out1;
                            }
                            
                            writer1.Write(buffer, 1024, windowSize);
                            writer2.Write(out2Buffer, 0, windowSize);
                            
                            // count ends at exactly 0, because windowSize never exceeds it.
                            count -= windowSize;
                        }
                    }
                    finally
                    {
                        // The finally block hands every rented array back to its MemoryPool,
                        // whether the loop finishes or Update throws.
                        global::FENROLIO.Utils.Streams.MemoryPool<object>.PutArray(buffer);
                        global::FENROLIO.Utils.Streams.MemoryPool<global::System.Collections.Generic.IEnumerable<VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>>.PutArray(packageBuffer);
                        global::FENROLIO.Utils.Streams.MemoryPool<bool>.PutArray(dequeueBuffer);
                        
                        global::FENROLIO.Utils.Streams.MemoryPool<VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>.PutArray(out2Buffer);
                    }
                }
            }
        }
    }
}
