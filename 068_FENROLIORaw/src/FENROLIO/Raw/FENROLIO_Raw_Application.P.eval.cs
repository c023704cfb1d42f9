/*
 * Runs the parameterless Update on each slice's FENROLIO_RawApplication_R4KJ9wDXV4uMs7axxslWVg
 * instance and passes the returned instance on. Evaluate reads the instances from its single input
 * stream and writes the results to its single output stream, which is sized to maxLength. One
 * slice is updated directly. Larger counts are handled in windows of at most 1024, using one
 * pooled object array whose upper half holds the results.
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
    [global::FENROLIO.VLIntegration.EvaluatorAttribute("Ruuf0FiZcGoN5t5eTJ7Plq")]
    partial class __FENROLIO_RawApplication_P_EVALUATOR__ : global::FENROLIO.VLIntegration.INodeEvaluator
    {
        public global::System.Type GetWitness() => typeof(__WITNESS__);
        /// <summary>
        /// New instances come from the static Create on the node class with the given NodeContext.
        /// Evaluate later casts each input element back to this type.
        /// </summary>
        public object CreateNode(NodeContext nodeContext) => FENROLIO_RawApplication_R4KJ9wDXV4uMs7axxslWVg.Create(nodeContext);
        public void Evaluate(int maxLength, global::FENROLIO.Utils.Streams.IInStream[] inputStreams, global::FENROLIO.Utils.Streams.IOutStream[] outputStreams)
        {
            // Position 0 carries the node instances; any other element type there makes the cast
            // throw InvalidCastException.
            var ____FENROLIO_Raw_FENROLIO_Raw_Application_Instance_input___ = (global::FENROLIO.Utils.Streams.IInStream<object>)inputStreams[0];
            
            var ____FENROLIO_Raw_FENROLIO_Raw_Application_Instance_output___ = (global::FENROLIO.Utils.Streams.IOutStream<object>)outputStreams[0];
            ____FENROLIO_Raw_FENROLIO_Raw_Application_Instance_output___.Length = maxLength;
            
            // The input here is read through a plain GetReader, not through
            // StreamUtils.GetCyclicReader as in the other evaluators.
            using (var reader1 = ____FENROLIO_Raw_FENROLIO_Raw_Application_Instance_input___.GetReader())
            using (var writer1 = ____FENROLIO_Raw_FENROLIO_Raw_Application_Instance_output___.GetWriter())
            {
                // Single slice: one Read, one Update, one Write, and no pooled array.
                if (maxLength == 1)
                {
                    FENROLIO_RawApplication_R4KJ9wDXV4uMs7axxslWVg out0;
                    
                    out0 = ((FENROLIO_RawApplication_R4KJ9wDXV4uMs7axxslWVg)(reader1.Read())).Update();
                    
                    writer1.Write(out0);
                }
                else
                {
                    // 2048 entries: the lower 1024 hold the instances read for the current window,
                    // and the upper 1024 hold the instances Update returns. That is why the write
                    // below starts at offset 1024.
                    var buffer = global::FENROLIO.Utils.Streams.MemoryPool<object>.GetArray(2048);
                    
                    try
                    {
                        var count = maxLength;
                        
                        while (count > 0)
                        {
                            // For maxLength 1500 the windows are 1024 then 476. For maxLength 0
                            // the loop is skipped entirely and the output length stays 0.
                            var windowSize = Math.Min(1024, count);
                            
                            reader1.Read(buffer, 0, windowSize);
                            
                            for (int i = 0; i < windowSize; i++)
                            {
                                FENROLIO_RawApplication_R4KJ9wDXV4uMs7axxslWVg out0;
                                
                                out0 = ((FENROLIO_RawApplication_R4KJ9wDXV4uMs7axxslWVg)buffer[i]).Update();
                                
                                // The result goes to the same index shifted by 1024, so inputs and
                                // results of one window never share a slot.
                                buffer[i+1024] = out0;
                            }
                            
                            writer1.Write(buffer, 1024, windowSize);
                            
                            count -= windowSize;
                        }
                    }
                    finally
                    {
                        // The array goes back to MemoryPool in finally, so it is returned even if
                        // an Update call throws.
                        global::FENROLIO.Utils.Streams.MemoryPool<object>.PutArray(buffer);
                    }
                }
            }
        }
    }
}
