/*
 * Evaluates a spread of Tokenizer_FixedLength_BlfjgR7DFh8O2MzmEb7lvJ nodes. For each slice it
 * reads a node instance, one Stream resource provider as Package, an int PackageLength and a Reset
 * flag, then calls the instance's Update. It writes three outputs: the returned instance, a Spread
 * of providers as RestPackage, and a Debug string. A single slice is processed directly; otherwise
 * slices go in windows of at most 1024 through pooled arrays, which are returned in a finally
 * block.
 */
#pragma warning disable 105

using System;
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
    [global::FENROLIO.VLIntegration.EvaluatorAttribute("EExrr24LhImLdcT0ba98AK")]
    class __Tokenizer_FixedLength_P_EVALUATOR__ : global::FENROLIO.VLIntegration.INodeEvaluator
    {
        /// <summary>
        /// Same shape as the witness in the Enqueue evaluator: CreateDefault fills its out
        /// parameter from _Operations_.CreateDefault() and keeps no state.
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
        /// Exposes the witness by type; a struct with no fields needs no setup before its
        /// CreateDefault can be called.
        /// </summary>
        public global::System.Type GetWitness() => typeof(__WITNESS__);
        /// <summary>
        /// Instances come from the node class's static Create. Input 0 must carry objects of that
        /// class, since every slice is cast to it before Update.
        /// </summary>
        public object CreateNode(NodeContext nodeContext) => Tokenizer_FixedLength_BlfjgR7DFh8O2MzmEb7lvJ.Create(nodeContext);
        public void Evaluate(int maxLength, global::FENROLIO.Utils.Streams.IInStream[] inputStreams, global::FENROLIO.Utils.Streams.IOutStream[] outputStreams)
        {
            // Input order is fixed: 0 is the instance, 1 Package, 2 PackageLength, 3 Reset. Unlike
            // the Enqueue evaluator, Package here is one provider per slice rather than a sequence
            // of providers.
            var ____FENROLIO_Raw_Tokenizer_FixedLength_Instance_input___ = (global::FENROLIO.Utils.Streams.IInStream<object>)inputStreams[0];
            var ____Package_input___ = (global::FENROLIO.Utils.Streams.IInStream<VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>)inputStreams[1];
            var ____PackageLength_input___ = (global::FENROLIO.Utils.Streams.IInStream<int>)inputStreams[2];
            var ____Reset_input___ = (global::FENROLIO.Utils.Streams.IInStream<bool>)inputStreams[3];
            
            
            // Output order: 0 is the instance, 1 the RestPackage spread, 2 the Debug text. Each
            // slice produces exactly one entry on each.
            var ____FENROLIO_Raw_Tokenizer_FixedLength_Instance_output___ = (global::FENROLIO.Utils.Streams.IOutStream<object>)outputStreams[0];
            var ____RestPackage_output___ = (global::FENROLIO.Utils.Streams.IOutStream<VL.Lib.Collections.Spread<VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>>)outputStreams[1];
            var ____Debug_output___ = (global::FENROLIO.Utils.Streams.IOutStream<string>)outputStreams[2];
            // All three outputs get length maxLength before any writer is opened.
            ____FENROLIO_Raw_Tokenizer_FixedLength_Instance_output___.Length = maxLength;
            ____RestPackage_output___.Length = maxLength;
            ____Debug_output___.Length = maxLength;
            
            // Four readers and three writers, all in using blocks, so each is disposed even if
            // Update throws.
            using (var reader1 = (global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(____FENROLIO_Raw_Tokenizer_FixedLength_Instance_input___)))
            using (var reader2 = (global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(____Package_input___)))
            using (var reader3 = (global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(____PackageLength_input___)))
            using (var reader4 = (global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(____Reset_input___)))
            using (var writer1 = ____FENROLIO_Raw_Tokenizer_FixedLength_Instance_output___.GetWriter())
            using (var writer2 = ____RestPackage_output___.GetWriter())
            using (var writer3 = ____Debug_output___.GetWriter())
            {
                // Single slice: the three value inputs are read first and the instance last, then
                // Update is called once without pooled arrays.
                if (maxLength == 1)
                {
                    var in0 = reader2.Read();
                    var in1 = reader3.Read();
                    var in2 = reader4.Read();
                    
                    Tokenizer_FixedLength_BlfjgR7DFh8O2MzmEb7lvJ out0;
                    global::VL.Lib.Collections.Spread<VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>> out1;
                    string out2;
                    
                    // Update returns the instance to pass on. RestPackage and Debug come back
                    // through out parameters and go to writer2 and writer3 respectively.
                    out0 = ((Tokenizer_FixedLength_BlfjgR7DFh8O2MzmEb7lvJ)(reader1.Read())).Update(
                        Package: in0,
                        PackageLength: in1,
                        Reset: in2,
                        RestPackage: out out1,
                        Debug: out out2);
                    
                    writer1.Write(out0);
                    writer2.Write(out1);
                    writer3.Write(out2);
                }
                else
                {
                    // Each call with more than one slice rents this 2048-entry object array plus
                    // five 1024-entry arrays. The object array's upper half, starting at offset
                    // 1024, receives the returned instances.
                    var buffer = global::FENROLIO.Utils.Streams.MemoryPool<object>.GetArray(2048);
                    var packageBuffer = global::FENROLIO.Utils.Streams.MemoryPool<VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>.GetArray(1024);
                    var packageLengthBuffer = global::FENROLIO.Utils.Streams.MemoryPool<int>.GetArray(1024);
                    var resetBuffer = global::FENROLIO.Utils.Streams.MemoryPool<bool>.GetArray(1024);
                    
                    // The two output-value arrays are filled at index i during the loop and
                    // written in bulk from offset 0 after it.
                    var out2Buffer = global::FENROLIO.Utils.Streams.MemoryPool<VL.Lib.Collections.Spread<VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>>.GetArray(1024);
                    var out3Buffer = global::FENROLIO.Utils.Streams.MemoryPool<string>.GetArray(1024);
                    
                    try
                    {
                        var count = maxLength;
                        
                        while (count > 0)
                        {
                            // For example, maxLength 3000 yields windows of 1024, 1024 and 952. A
                            // maxLength of 0 leaves the loop unentered.
                            var windowSize = Math.Min(1024, count);
                            
                            // All four inputs are read for the same windowSize before the loop, so
                            // buffer[i], packageBuffer[i], packageLengthBuffer[i] and
                            // resetBuffer[i] describe the same slice.
                            reader1.Read(buffer, 0, windowSize);
                            reader2.Read(packageBuffer, 0, windowSize);
                            reader3.Read(packageLengthBuffer, 0, windowSize);
                            reader4.Read(resetBuffer, 0, windowSize);
                            
                            for (int i = 0; i < windowSize; i++)
                            {
                                Tokenizer_FixedLength_BlfjgR7DFh8O2MzmEb7lvJ out0;
                                global::VL.Lib.Collections.Spread<VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>> out1;
                                string out2;
                                
                                out0 = ((Tokenizer_FixedLength_BlfjgR7DFh8O2MzmEb7lvJ)buffer[i]).Update(
                                    Package: packageBuffer[i],
                                    PackageLength: packageLengthBuffer[i],
                                    Reset: resetBuffer[i],
                                    RestPackage: out out1,
                                    Debug: out out2);
                                
                                // Instance results go to i+1024 and value results to i in their
                                // own arrays; the writes below use offsets 1024 and 0 to match.
                                buffer[i+1024] = out0;
                                out2Buffer[i] = out1;
                                out3Buffer[i] = out2;
                            }
                            
                            writer1.Write(buffer, 1024, windowSize);
                            writer2.Write(out2Buffer, 0, windowSize);
                            writer3.Write(out3Buffer, 0, windowSize);
                            
                            // count ends at exactly 0, because windowSize never exceeds it.
                            count -= windowSize;
                        }
                    }
                    finally
                    {
                        // The finally block returns all six rented arrays, one PutArray per
                        // element type, even when Update throws.
                        global::FENROLIO.Utils.Streams.MemoryPool<object>.PutArray(buffer);
                        global::FENROLIO.Utils.Streams.MemoryPool<VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>.PutArray(packageBuffer);
                        global::FENROLIO.Utils.Streams.MemoryPool<int>.PutArray(packageLengthBuffer);
                        global::FENROLIO.Utils.Streams.MemoryPool<bool>.PutArray(resetBuffer);
                        
                        global::FENROLIO.Utils.Streams.MemoryPool<VL.Lib.Collections.Spread<VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>>.PutArray(out2Buffer);
                        global::FENROLIO.Utils.Streams.MemoryPool<string>.PutArray(out3Buffer);
                    }
                }
            }
        }
    }
}
