/*
 * Builds new streams out of whole input streams by way of byte spreads, and runs this for many
 * slices at once. Each method of _Operations_ reads its stream providers fully with
 * StreamUtils.ReadAllBytes, passes the bytes to the matching tokenizer operation and wraps the
 * returned spread back into a provider with StreamUtils.ToStream. Each evaluator casts its stream
 * arrays by position, sizes the output to maxLength, reads slice values through cyclic readers,
 * calls the matching operation per slice and writes the results. Pooled buffers, readers and the
 * writer are all released in finally blocks.
 */
using System;
using VL.Core;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using VL.Lib.Collections;
using VL.Lib.Basics.Resources;
using System.IO;
using VL.Lib.IO;
using FENROLIO.Utils.Streams;

namespace _FENROLIO_Raw_.FENROLIO.Raw
{
    [Serializable]
    [VL.Core.ElementAttribute(TracingId = 135101u)]
    public static class _Operations_
    {
        /// <summary>
        /// Reads Input_In to the end into a byte spread, hands it to the tokenizer's PrefixLength
        /// and returns a new provider over the resulting bytes, so the whole stream is held in
        /// memory at once.
        /// </summary>
        public static global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> PrefixLength(global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Input_In, global::System.Boolean Big_Endian_In, global::System.Int32 Byte_Count_In)
        {
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> tmp85;
            global::VL.Lib.Collections.Spread<System.Byte> tmp86;
            tmp85 = global::VL.Lib.IO.StreamUtils.ReadAllBytes(Input_In, out tmp86);
            global::System.Collections.Generic.IEnumerable<System.Byte> tmp84 = tmp86;
            // Big_Endian_In and Byte_Count_In are forwarded as given; no range check on the count
            // happens here, so any limits are those of the tokenizer operation.
            global::VL.Lib.Collections.Spread<System.Byte> tmp82 = global::_VL_Tokenizer_.IO.Tokenizer.Advanced._Operations_.PrefixLength(tmp84, Big_Endian_In, Byte_Count_In);
            global::System.Collections.Generic.IEnumerable<System.Byte> tmp81 = tmp82;
            global::System.Boolean tmp80 = false;
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> tmp79 = global::VL.Lib.IO.StreamUtils.ToStream(tmp81, tmp80);
            return tmp79;
        }
        
        /// <summary>
        /// Reads the postfix stream before the input stream, each fully into memory, then passes
        /// them to the tokenizer's PostfixBytes with the input bytes first and the postfix bytes
        /// second.
        /// </summary>
        public static global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> PostfixBytes(global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Input_In, global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Postfix_In)
        {
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> tmp95;
            global::VL.Lib.Collections.Spread<System.Byte> tmp96;
            tmp95 = global::VL.Lib.IO.StreamUtils.ReadAllBytes(Postfix_In, out tmp96);
            global::System.Collections.Generic.IEnumerable<System.Byte> tmp94 = tmp96;
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> tmp97;
            global::VL.Lib.Collections.Spread<System.Byte> tmp98;
            tmp97 = global::VL.Lib.IO.StreamUtils.ReadAllBytes(Input_In, out tmp98);
            global::System.Collections.Generic.IEnumerable<System.Byte> tmp92 = tmp98;
            global::VL.Lib.Collections.Spread<System.Byte> tmp90 = global::_VL_Tokenizer_.IO.Tokenizer.Advanced._Operations_.PostfixBytes(tmp92, tmp94);
            global::System.Collections.Generic.IEnumerable<System.Byte> tmp89 = tmp90;
            global::System.Boolean tmp88 = false;
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> tmp87 = global::VL.Lib.IO.StreamUtils.ToStream(tmp89, tmp88);
            return tmp87;
        }
        
        /// <summary>
        /// The parameter order here is prefix, input, postfix, while the tokenizer call below
        /// receives the input bytes first, then prefix, then postfix.
        /// </summary>
        public static global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> FrameBytes(global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Prefix_In, global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Input_In, global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Postfix_In)
        {
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> tmp106;
            global::VL.Lib.Collections.Spread<System.Byte> tmp107;
            tmp106 = global::VL.Lib.IO.StreamUtils.ReadAllBytes(Input_In, out tmp107);
            global::System.Collections.Generic.IEnumerable<System.Byte> tmp105 = tmp107;
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> tmp108;
            global::VL.Lib.Collections.Spread<System.Byte> tmp109;
            tmp108 = global::VL.Lib.IO.StreamUtils.ReadAllBytes(Prefix_In, out tmp109);
            global::System.Collections.Generic.IEnumerable<System.Byte> tmp103 = tmp109;
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> tmp110;
            global::VL.Lib.Collections.Spread<System.Byte> tmp111;
            tmp110 = global::VL.Lib.IO.StreamUtils.ReadAllBytes(Postfix_In, out tmp111);
            global::System.Collections.Generic.IEnumerable<System.Byte> tmp101 = tmp111;
            global::VL.Lib.Collections.Spread<System.Byte> tmp99 = global::_VL_Tokenizer_.IO.Tokenizer.Advanced._Operations_.FrameBytes(tmp105, tmp103, tmp101);
            global::System.Collections.Generic.IEnumerable<System.Byte> tmp98 = tmp99;
            global::System.Boolean tmp97 = false;
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> tmp96 = global::VL.Lib.IO.StreamUtils.ToStream(tmp98, tmp97);
            return tmp96;
        }
    }
    
    /// <summary>
    /// Evaluator tied by its attribute key to PrefixLength; it maps three input streams (stream
    /// provider, big-endian flag, byte count) to one output stream of providers.
    /// </summary>
    [global::FENROLIO.VLIntegration.EvaluatorAttribute("BTGyS8p8RBWLwI4DvhfADI")]
    class __PrefixLength_M_EVALUATOR__ : global::FENROLIO.VLIntegration.INodeEvaluator 
    { 
        /// <summary>
        /// Returns the nested witness type, whose CreateDefault supplies a default Stream.
        /// </summary>
        public System.Type GetWitness()
        {
            return typeof(__WITNESS__);
        }
        
        /// <summary>
        /// Returns null: this evaluator builds no node object, and all work goes through Evaluate
        /// and the static operation.
        /// </summary>
        public object CreateNode(VL.Core.NodeContext nodeContext)
        {
            return null;
        }
        
        public void Evaluate(int maxLength, global::FENROLIO.Utils.Streams.IInStream[] inputStreams, global::FENROLIO.Utils.Streams.IOutStream[] outputStreams)
        {
            // The arrays must hold streams in this order and with these element types; a
            // mismatched type throws InvalidCastException and a shorter array throws
            // IndexOutOfRangeException.
            var inStream_Input_In = (global::FENROLIO.Utils.Streams.IInStream<global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>)inputStreams[0]; 
            var inStream_Big_Endian_In = (global::FENROLIO.Utils.Streams.IInStream<global::System.Boolean>)inputStreams[1]; 
            var inStream_Byte_Count_In = (global::FENROLIO.Utils.Streams.IInStream<global::System.Int32>)inputStreams[2]; 
            var outStream_Output_Out = (global::FENROLIO.Utils.Streams.IOutStream<global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>)outputStreams[0]; 
            // The output is sized to exactly maxLength slices; with maxLength 0 the block loop
            // below never runs and nothing is written.
            outStream_Output_Out.Length = maxLength;
            var reader_Input_In = inStream_Input_In.GetCyclicReader();
            var reader_Big_Endian_In = inStream_Big_Endian_In.GetCyclicReader();
            var reader_Byte_Count_In = inStream_Byte_Count_In.GetCyclicReader();
            var writer_Output_Out = outStream_Output_Out.GetWriter();
            
            try
            {
                global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> result;
                // A single slice is read and evaluated directly, so no pooled buffer is rented in
                // that case.
                if (maxLength == 1)
                {
                    var tmp246 = reader_Input_In.Read();
                    var tmp247 = reader_Big_Endian_In.Read();
                    var tmp248 = reader_Byte_Count_In.Read();
                    
                    result = _Operations_.PrefixLength(tmp246, tmp247, tmp248);
                    writer_Output_Out.Write(result);
                }
                else
                {
                    // The provider buffer has two 1024-slot regions: slots 0..1023 hold the
                    // current block's inputs and slots 1024..2047 its results; the flag and count
                    // buffers need only the input region.
                    var tmp238 = global::FENROLIO.Utils.Streams.MemoryPool<global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>.GetArray(2048);
                    var tmp239 = global::FENROLIO.Utils.Streams.MemoryPool<global::System.Boolean>.GetArray(1024);
                    var tmp240 = global::FENROLIO.Utils.Streams.MemoryPool<global::System.Int32>.GetArray(1024);
                    try
                    {
                        var remainingSize = maxLength;
                        while (remainingSize > 0)
                        {
                            // Blocks are at most 1024 slices to fit each buffer region; for
                            // maxLength 2500 the loop runs with blockSize 1024, 1024 and 452,
                            // leaving remainingSize at 1476, 452 and then 0.
                            var blockSize = Math.Min(1024, remainingSize);
                            reader_Input_In.Read(tmp238, 0, blockSize);
                            reader_Big_Endian_In.Read(tmp239, 0, blockSize);
                            reader_Byte_Count_In.Read(tmp240, 0, blockSize);
                            
                            for (int i = 0; i < blockSize; i++)
                            {
                                result = _Operations_.PrefixLength(tmp238[i], tmp239[i], tmp240[i]);
                                // Result i goes into the upper region at the same offset, so the
                                // block's inputs stay in place while the loop runs.
                                tmp238[i + 1024] = result;
                            }
                            // Writes only the first blockSize results of the upper region; on a
                            // shorter final block, slots past blockSize may still hold values from
                            // an earlier block and are not written out.
                            writer_Output_Out.Write(tmp238, 1024, blockSize);
                            remainingSize -= blockSize;
                        }
                    }
                    finally
                    {
                        // Returned in finally so the pool gets its arrays back even if an
                        // operation throws mid-block.
                        global::FENROLIO.Utils.Streams.MemoryPool<global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>.PutArray(tmp238);
                        global::FENROLIO.Utils.Streams.MemoryPool<global::System.Boolean>.PutArray(tmp239);
                        global::FENROLIO.Utils.Streams.MemoryPool<global::System.Int32>.PutArray(tmp240);
                    }
                }
            }
            finally
            {
                // The outer finally disposes all readers and the writer on both the single-slice
                // and block paths, and when an exception is thrown.
                reader_Input_In.Dispose(); 
                reader_Big_Endian_In.Dispose(); 
                reader_Byte_Count_In.Dispose(); 
                writer_Output_Out.Dispose();
            }
        }
        
        /// <summary>
        /// Supplies the default Stream from the core library's CreateDefault operation through the
        /// IAdaptiveCreateDefault interface.
        /// </summary>
        private struct __WITNESS__ : global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::System.IO.Stream>
        {
            public void CreateDefault(out global::System.IO.Stream Output)
            {
                Output = global::_CoreLibBasics_.IO.Stream.Experimental._Operations_.CreateDefault();
            }
        }
    }
    
    /// <summary>
    /// Same scheme as the PrefixLength evaluator, applied to PostfixBytes, with two provider inputs
    /// (input, postfix) and one output.
    /// </summary>
    [global::FENROLIO.VLIntegration.EvaluatorAttribute("Ammuhef7eE4N5jfJwjZZ8M")]
    class __PostfixBytes_M_EVALUATOR__ : global::FENROLIO.VLIntegration.INodeEvaluator 
    { 
        public System.Type GetWitness()
        {
            return typeof(__WITNESS__);
        }
        
        public object CreateNode(VL.Core.NodeContext nodeContext)
        {
            return null;
        }
        
        public void Evaluate(int maxLength, global::FENROLIO.Utils.Streams.IInStream[] inputStreams, global::FENROLIO.Utils.Streams.IOutStream[] outputStreams)
        {
            var inStream_Input_In = (global::FENROLIO.Utils.Streams.IInStream<global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>)inputStreams[0]; 
            var inStream_Postfix_In = (global::FENROLIO.Utils.Streams.IInStream<global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>)inputStreams[1]; 
            var outStream_Output_Out = (global::FENROLIO.Utils.Streams.IOutStream<global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>)outputStreams[0]; 
            outStream_Output_Out.Length = maxLength;
            var reader_Input_In = inStream_Input_In.GetCyclicReader();
            var reader_Postfix_In = inStream_Postfix_In.GetCyclicReader();
            var writer_Output_Out = outStream_Output_Out.GetWriter();
            
            try
            {
                global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> result;
                if (maxLength == 1)
                {
                    var tmp219 = reader_Input_In.Read();
                    var tmp220 = reader_Postfix_In.Read();
                    
                    result = _Operations_.PostfixBytes(tmp219, tmp220);
                    writer_Output_Out.Write(result);
                }
                else
                {
                    // One 3072-slot buffer serves all three roles, since every value has the same
                    // provider type: input at 0..1023, postfix at 1024..2047 and results at
                    // 2048..3071.
                    var tmp213 = global::FENROLIO.Utils.Streams.MemoryPool<global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>.GetArray(3072);
                    try
                    {
                        var remainingSize = maxLength;
                        while (remainingSize > 0)
                        {
                            var blockSize = Math.Min(1024, remainingSize);
                            reader_Input_In.Read(tmp213, 0, blockSize);
                            // Postfix values are read into the middle region, so slice i's pair is
                            // tmp213[i] and tmp213[i + 1024]; with blockSize 3, the results land
                            // at 2048, 2049 and 2050.
                            reader_Postfix_In.Read(tmp213, 1024, blockSize);
                            
                            for (int i = 0; i < blockSize; i++)
                            {
                                result = _Operations_.PostfixBytes(tmp213[i], tmp213[i + 1024]);
                                tmp213[i + 2048] = result;
                            }
                            // Only blockSize results from offset 2048 onward are written; the rest
                            // of that region is left as it is.
                            writer_Output_Out.Write(tmp213, 2048, blockSize);
                            remainingSize -= blockSize;
                        }
                    }
                    finally
                    {
                        global::FENROLIO.Utils.Streams.MemoryPool<global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>.PutArray(tmp213);
                    }
                }
            }
            finally
            {
                reader_Input_In.Dispose(); 
                reader_Postfix_In.Dispose(); 
                writer_Output_Out.Dispose();
            }
        }
        
        private struct __WITNESS__ : global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::System.IO.Stream>
        {
            public void CreateDefault(out global::System.IO.Stream Output)
            {
                Output = global::_CoreLibBasics_.IO.Stream.Experimental._Operations_.CreateDefault();
            }
        }
    }
    
    /// <summary>
    /// Evaluator for FrameBytes; its input streams come in the order input, prefix, postfix, which
    /// differs from the operation's parameter order of prefix, input, postfix.
    /// </summary>
    [global::FENROLIO.VLIntegration.EvaluatorAttribute("GPNBrBCTD8HPbl5sg0Bavo")]
    class __FrameBytes_M_EVALUATOR__ : global::FENROLIO.VLIntegration.INodeEvaluator 
    { 
        public System.Type GetWitness()
        {
            return typeof(__WITNESS__);
        }
        
        public object CreateNode(VL.Core.NodeContext nodeContext)
        {
            return null;
        }
        
        public void Evaluate(int maxLength, global::FENROLIO.Utils.Streams.IInStream[] inputStreams, global::FENROLIO.Utils.Streams.IOutStream[] outputStreams)
        {
            var inStream_Input_In = (global::FENROLIO.Utils.Streams.IInStream<global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>)inputStreams[0]; 
            var inStream_Prefix_In = (global::FENROLIO.Utils.Streams.IInStream<global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>)inputStreams[1]; 
            var inStream_Postfix_In = (global::FENROLIO.Utils.Streams.IInStream<global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>)inputStreams[2]; 
            var outStream_Output_Out = (global::FENROLIO.Utils.Streams.IOutStream<global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>)outputStreams[0]; 
            outStream_Output_Out.Length = maxLength;
            var reader_Input_In = inStream_Input_In.GetCyclicReader();
            var reader_Prefix_In = inStream_Prefix_In.GetCyclicReader();
            var reader_Postfix_In = inStream_Postfix_In.GetCyclicReader();
            var writer_Output_Out = outStream_Output_Out.GetWriter();
            
            try
            {
                global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> result;
                if (maxLength == 1)
                {
                    var tmp192 = reader_Input_In.Read();
                    var tmp193 = reader_Prefix_In.Read();
                    var tmp194 = reader_Postfix_In.Read();
                    
                    // Prefix is passed first and input second, so tmp193 (read from stream index
                    // 1) and tmp192 (index 0) are swapped relative to the order they were read.
                    result = _Operations_.FrameBytes(tmp193, tmp192, tmp194);
                    writer_Output_Out.Write(result);
                }
                else
                {
                    // The 4096 slots split into four 1024-slot regions: input, prefix, postfix,
                    // then results at 3072..4095.
                    var tmp186 = global::FENROLIO.Utils.Streams.MemoryPool<global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>.GetArray(4096);
                    try
                    {
                        var remainingSize = maxLength;
                        while (remainingSize > 0)
                        {
                            var blockSize = Math.Min(1024, remainingSize);
                            reader_Input_In.Read(tmp186, 0, blockSize);
                            reader_Prefix_In.Read(tmp186, 1024, blockSize);
                            reader_Postfix_In.Read(tmp186, 2048, blockSize);
                            
                            for (int i = 0; i < blockSize; i++)
                            {
                                // Arguments are taken by region, matching FrameBytes(prefix,
                                // input, postfix).
                                result = _Operations_.FrameBytes(tmp186[i + 1024], tmp186[i], tmp186[i + 2048]);
                                tmp186[i + 3072] = result;
                            }
                            // Writes blockSize results from offset 3072; for maxLength 1025 this
                            // happens twice, first 1024 slices and then 1.
                            writer_Output_Out.Write(tmp186, 3072, blockSize);
                            remainingSize -= blockSize;
                        }
                    }
                    finally
                    {
                        global::FENROLIO.Utils.Streams.MemoryPool<global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream>>.PutArray(tmp186);
                    }
                }
            }
            finally
            {
                reader_Input_In.Dispose(); 
                reader_Prefix_In.Dispose(); 
                reader_Postfix_In.Dispose(); 
                writer_Output_Out.Dispose();
            }
        }
        
        /// <summary>
        /// Same default Stream witness as in the other two evaluators.
        /// </summary>
        private struct __WITNESS__ : global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::System.IO.Stream>
        {
            public void CreateDefault(out global::System.IO.Stream Output)
            {
                Output = global::_CoreLibBasics_.IO.Stream.Experimental._Operations_.CreateDefault();
            }
        }
    }
}
