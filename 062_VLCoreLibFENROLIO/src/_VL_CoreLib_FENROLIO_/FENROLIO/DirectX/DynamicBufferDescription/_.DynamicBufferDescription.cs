/*
 * Fills a node's single output with default DynamicBufferDescription values. Evaluate sizes output
 * stream 0 to maxLength and writes that many results of _Operations_.CreateDefault, which returns
 * DynamicBufferDescription.Empty. The input streams are never read. One value is written directly,
 * while larger counts are built in a pooled 1024-element array and written a chunk at a time.
 */
using System;
using VL.Core;

namespace _VL_CoreLib_FENROLIO_.FENROLIO.DirectX.DynamicBufferDescription
{
    using global::FENROLIO.Utils.Streams;
    
    [global::FENROLIO.VLIntegration.EvaluatorAttribute("JSg3lD5iYtaMNufRwTYFWW")]
    partial class __CreateDefault_M_EVALUATOR__ : global::FENROLIO.VLIntegration.INodeEvaluator
    {
        public Type GetWitness() => typeof(__CreateDefault_M_EVALUATOR__.__WITNESS__);
        
        public object CreateNode(NodeContext nodeContext) => null;
        
        public void Evaluate(int maxLength, IInStream[] inputStreams, IOutStream[] outputStreams)
        {
            
            // The cast throws InvalidCastException unless outputStreams[0] is an IOutStream of
            // DynamicBufferDescription.
            var outStream0 = (IOutStream<global::VL.Lib.FENROLIO.DynamicBufferDescription>)outputStreams[0];
            outStream0.Length = maxLength;
            using(var writer = outStream0.GetWriter())
            {
                if (maxLength == 1)
                {
                   var result = _Operations_.CreateDefault();
                    writer.Write(result, 1);
                }
                else
                {
                    // For maxLength 2500 the loop fills and writes chunks of 1024, 1024, then 452
                    // elements. For maxLength 0 or below the loop never runs and nothing is
                    // written, but the array is still taken from the pool and returned.
                    var array = MemoryPool<global::VL.Lib.FENROLIO.DynamicBufferDescription>.GetArray(1024);
                    try
                    {
                        var resultLength = maxLength;
                        while (resultLength > 0)
                        {
                            var subResultLength = Math.Min(1024, resultLength);
                            for (int i = 0; i < subResultLength; i++)
                            {
                                var result = _Operations_.CreateDefault();
                                array[i] = result;
                            }
                            writer.Write(array, 0, subResultLength, 1);
                            resultLength -= subResultLength;
                        }
                    }
                    finally
                    {
                        // This runs in finally, so the pooled array goes back even if
                        // CreateDefault or a write throws.
                        MemoryPool<global::VL.Lib.FENROLIO.DynamicBufferDescription>.PutArray(array);
                    }
                }
            }
        }
    }
}

namespace _VL_CoreLib_FENROLIO_.FENROLIO.DirectX.DynamicBufferDescription
{
    
    [Serializable]
    [global::VL.Core.Element(TracingId = 11015)]
    public static class _Operations_
    {
        /// <summary>
        /// Creates a new instance of a DynamicBufferDescription record
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefaultAttribute]
        public static global::VL.Lib.FENROLIO.DynamicBufferDescription CreateDefault()
        {
            // No new record is built here: each call returns the value held by Empty.
            var clone = global::VL.Lib.FENROLIO.DynamicBufferDescription.Empty;
            return clone;
        }
    }
    
}
