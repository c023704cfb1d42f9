/*
 * Three evaluator classes each connect a tokenizer node type to a spread-style evaluation, where
 * every call processes maxLength slices. CreateNode builds a node instance. Evaluate reads, per
 * slice, a node object from input 0 plus that slice's inputs, calls the node's Update, and writes
 * the returned object and the two token outputs (raw token spread and token text). A maxLength of
 * 1 takes a direct single call. Larger counts are processed in chunks of at most 1024 using pooled
 * arrays, where same-typed inputs share one array at offsets of 1024. Readers and writers are
 * disposed, and pooled arrays returned, in finally blocks.
 */
namespace _FENROLIO_Raw_.FENROLIO.Raw {
  [global::FENROLIO.VLIntegration.EvaluatorAttribute("CDtTdya97M4OpVngFyBIgH")]
  class __Tokenizer_LengthPrefix_P_EVALUATOR__ : global::FENROLIO.VLIntegration.INodeEvaluator {
    
    /// <summary>
    /// Hands out the nested witness struct type, whose CreateDefault supplies a default Stream
    /// through the adaptive create-default interface for this node's Stream-typed values.
    /// </summary>
    public System.Type GetWitness() {
      return typeof(__WITNESS__);
    }
    
    /// <summary>
    /// Delegates to the node type's static Create with the given context. Evaluate later casts
    /// every value of input stream 0 to this same node type, so that stream must carry objects of
    /// it.
    /// </summary>
    public object CreateNode(VL.Core.NodeContext nodeContext) {
      return Tokenizer_LengthPrefix_ItpURc5WVaCOW2I5chk8Zf.Create(nodeContext);
    }
    
    struct __WITNESS__ : _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault< System.IO.Stream> {
      
      public void CreateDefault(out System.IO.Stream Output) {
        // The default Stream comes from the core library's experimental stream operations rather
        // than from a constructor here.
        var __temp0__ = _CoreLibBasics_.IO.Stream.Experimental._Operations_.CreateDefault();
        Output = __temp0__;
      }
    }
    
    /// <summary>
    /// maxLength is the number of slices written to every output. The stream arrays are positional:
    /// inputs 0 to 4 and outputs 0 to 2 must arrive in exactly the order cast below, or the casts
    /// throw InvalidCastException.
    /// </summary>
    public unsafe void Evaluate(int maxLength, global::FENROLIO.Utils.Streams.IInStream[] inputStreams, global::FENROLIO.Utils.Streams.IOutStream[] outputStreams) {
      var Input = (global::FENROLIO.Utils.Streams.IInStream<object>) inputStreams[0];
      var Data__Byte__Stream = (global::FENROLIO.Utils.Streams.IInStream<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>) inputStreams[1];
      // Unlike the Frame evaluator's length input, this length arrives as an int per slice rather
      // than as a stream provider.
      var Length__Byte__Stream = (global::FENROLIO.Utils.Streams.IInStream<int>) inputStreams[2];
      var Empty = (global::FENROLIO.Utils.Streams.IInStream<bool>) inputStreams[3];
      var Malformed = (global::FENROLIO.Utils.Streams.IInStream<bool>) inputStreams[4];
      var Output = (global::FENROLIO.Utils.Streams.IOutStream<object>) outputStreams[0];
      var Token__Raw__Stream = (global::FENROLIO.Utils.Streams.IOutStream<VL.Lib.Collections.Spread<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>>) outputStreams[1];
      var Token__Text__Stream = (global::FENROLIO.Utils.Streams.IOutStream<string>) outputStreams[2];
      // Output lengths are fixed before the writers are taken, so each writer covers exactly
      // maxLength entries regardless of how many values the inputs hold.
      Output.Length = maxLength;
      Token__Raw__Stream.Length = maxLength;
      Token__Text__Stream.Length = maxLength;
      // Readers and writers are obtained before the outer try, so the finally below can dispose
      // all eight even when Update throws midway.
      var InputReader = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(Input);
      var Data__Byte__Reader = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(Data__Byte__Stream);
      var Length__Byte__Reader = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(Length__Byte__Stream);
      var EmptyReader = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(Empty);
      var MalformedReader = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(Malformed);
      var OutputWriter = Output.GetWriter();
      var Token__Raw__Writer = Token__Raw__Stream.GetWriter();
      var Token__Text__Writer = Token__Text__Stream.GetWriter();
      
      try {
        
        // A single slice needs no chunking, so one value is read from each reader and no pooled
        // arrays are rented.
        if (maxLength == 1) { // fast track for spreadmax == 1
          var Data__Byte = Data__Byte__Reader.Read();
          var Length__Byte = Length__Byte__Reader.Read();
          var Empty1 = EmptyReader.Read();
          var Malformed1 = MalformedReader.Read();
          // Update takes the slice's data, length, empty and malformed values in that order; its
          // return value goes to Output and its two out values to the token outputs.
          var tmpOutput = ((Tokenizer_LengthPrefix_ItpURc5WVaCOW2I5chk8Zf) InputReader.Read()).Update(Data__Byte, Length__Byte, Empty1, Malformed1, out VL.Lib.Collections.Spread<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>> Token__Raw, out string Token__Text);
          OutputWriter.Write(tmpOutput);
          Token__Raw__Writer.Write(Token__Raw);
          Token__Text__Writer.Write(Token__Text);
        }
        else {
          // Sized 2048 so one array serves two roles: indices 0 to 1023 hold the node objects read
          // in, and 1024 to 2047 hold the objects Update returns, which keeps results from
          // overwriting inputs still to be processed in the same chunk.
          var inputBuffer = global::FENROLIO.Utils.Streams.MemoryPool<object>.GetArray(2048);
          var data__Byte__Buffer = global::FENROLIO.Utils.Streams.MemoryPool<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>.GetArray(1024);
          var length__Byte__Buffer = global::FENROLIO.Utils.Streams.MemoryPool<int>.GetArray(1024);
          // Both bool inputs share this array: Empty fills indices 0 to 1023 and Malformed fills
          // 1024 to 2047, matching the offsets used in the loop.
          var boolBuffer = global::FENROLIO.Utils.Streams.MemoryPool<bool>.GetArray(2048);
          var token__Raw__Buffer = global::FENROLIO.Utils.Streams.MemoryPool<VL.Lib.Collections.Spread<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>>.GetArray(1024);
          var token__Text__Buffer = global::FENROLIO.Utils.Streams.MemoryPool<string>.GetArray(1024);
          
          try {
            var restCount = maxLength; // how much data there is left to process
            
            while (restCount > 0) {
              // Chunks are capped at the 1024 size of each buffer section; for maxLength 2500 the
              // loop runs with counts 1024, 1024 and 452, reducing restCount to 1476, 452 and 0.
              var count = System.Math.Min( 1024, restCount);
              InputReader.Read(inputBuffer, 0, count);
              Data__Byte__Reader.Read(data__Byte__Buffer, 0, count);
              Length__Byte__Reader.Read(length__Byte__Buffer, 0, count);
              EmptyReader.Read(boolBuffer, 0, count);
              // Offset 1024 places the Malformed values in the upper half of boolBuffer so they do
              // not overwrite the Empty values just read.
              MalformedReader.Read(boolBuffer, 1024, count);
              
              for (int loopIndex = 0; loopIndex < count; loopIndex++) {
                // For loopIndex 3 the call uses the node at inputBuffer[3], Empty at boolBuffer[3]
                // and Malformed at boolBuffer[1027], keeping every argument aligned to the same
                // slice.
                var tmpOutput = ((Tokenizer_LengthPrefix_ItpURc5WVaCOW2I5chk8Zf) inputBuffer[loopIndex]).Update(data__Byte__Buffer[loopIndex], length__Byte__Buffer[loopIndex], boolBuffer[loopIndex], boolBuffer[loopIndex+1024], out VL.Lib.Collections.Spread<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>> Token__Raw, out string Token__Text);
                // Stored in the upper half of inputBuffer, which the Output write below reads
                // from.
                inputBuffer[loopIndex+1024] = tmpOutput;
                token__Raw__Buffer[loopIndex] = Token__Raw;
                token__Text__Buffer[loopIndex] = Token__Text;
                
              }
              // Writes from offset 1024 because that is where this chunk's returned node objects
              // were placed; the token buffers need no offset and start at 0.
              OutputWriter.Write(inputBuffer, 1024, count);
              Token__Raw__Writer.Write(token__Raw__Buffer, 0, count);
              Token__Text__Writer.Write(token__Text__Buffer, 0, count);
              restCount -= count;
            }
          }
          finally {
            // Runs even when a read or Update throws, so every rented array goes back to its pool;
            // none of them may be used after PutArray.
            global::FENROLIO.Utils.Streams.MemoryPool<object>.PutArray(inputBuffer);
            global::FENROLIO.Utils.Streams.MemoryPool<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>.PutArray(data__Byte__Buffer);
            global::FENROLIO.Utils.Streams.MemoryPool<int>.PutArray(length__Byte__Buffer);
            global::FENROLIO.Utils.Streams.MemoryPool<bool>.PutArray(boolBuffer);
            global::FENROLIO.Utils.Streams.MemoryPool<VL.Lib.Collections.Spread<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>>.PutArray(token__Raw__Buffer);
            global::FENROLIO.Utils.Streams.MemoryPool<string>.PutArray(token__Text__Buffer);
          }
        }
      }
      finally {
        
        // The outer finally disposes readers first, then writers, whichever branch ran.
        InputReader.Dispose();
        Data__Byte__Reader.Dispose();
        Length__Byte__Reader.Dispose();
        EmptyReader.Dispose();
        MalformedReader.Dispose();
        OutputWriter.Dispose();
        Token__Raw__Writer.Dispose();
        Token__Text__Writer.Dispose();
      }
    }
  }
}
namespace _FENROLIO_Raw_.FENROLIO.Raw {
  /// <summary>
  /// Same evaluation pattern as the length-prefix evaluator, but for a postfix tokenizer with three
  /// per-slice inputs and no Empty input.
  /// </summary>
  [global::FENROLIO.VLIntegration.EvaluatorAttribute("QESYj5wvr7wOXL1DLVopdf")]
  class __Tokenizer_Postfix_P_EVALUATOR__ : global::FENROLIO.VLIntegration.INodeEvaluator {
    
    public System.Type GetWitness() {
      return typeof(__WITNESS__);
    }
    
    public object CreateNode(VL.Core.NodeContext nodeContext) {
      // Evaluate casts every value of input stream 0 to this node type, so that stream must carry
      // objects created this way.
      return Tokenizer_Postfix_BJS8j0jyDJmL2p0HlBKOjQ.Create(nodeContext);
    }
    
    struct __WITNESS__ : _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault< System.IO.Stream> {
      
      public void CreateDefault(out System.IO.Stream Output) {
        var __temp0__ = _CoreLibBasics_.IO.Stream.Experimental._Operations_.CreateDefault();
        Output = __temp0__;
      }
    }
    
    /// <summary>
    /// Inputs are positional: 0 is the node objects, 1 the data provider, 2 the second stream
    /// provider, 3 the malformed flag.
    /// </summary>
    public unsafe void Evaluate(int maxLength, global::FENROLIO.Utils.Streams.IInStream[] inputStreams, global::FENROLIO.Utils.Streams.IOutStream[] outputStreams) {
      var Input = (global::FENROLIO.Utils.Streams.IInStream<object>) inputStreams[0];
      var Data__Byte__Stream = (global::FENROLIO.Utils.Streams.IInStream<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>) inputStreams[1];
      // This input has the same element type as the data input, which is why the chunked path
      // stores both in one array.
      var Byte__Stream__Stream = (global::FENROLIO.Utils.Streams.IInStream<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>) inputStreams[2];
      var Malformed = (global::FENROLIO.Utils.Streams.IInStream<bool>) inputStreams[3];
      var Output = (global::FENROLIO.Utils.Streams.IOutStream<object>) outputStreams[0];
      var Token__Raw__Stream = (global::FENROLIO.Utils.Streams.IOutStream<VL.Lib.Collections.Spread<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>>) outputStreams[1];
      var Token__Text__Stream = (global::FENROLIO.Utils.Streams.IOutStream<string>) outputStreams[2];
      Output.Length = maxLength;
      Token__Raw__Stream.Length = maxLength;
      // Lengths are set before the writers are obtained so each output holds exactly maxLength
      // entries.
      Token__Text__Stream.Length = maxLength;
      var InputReader = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(Input);
      var Data__Byte__Reader = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(Data__Byte__Stream);
      var Byte__Stream__Reader = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(Byte__Stream__Stream);
      var MalformedReader = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(Malformed);
      var OutputWriter = Output.GetWriter();
      var Token__Raw__Writer = Token__Raw__Stream.GetWriter();
      var Token__Text__Writer = Token__Text__Stream.GetWriter();
      
      // The try covers both branches so the finally always disposes the readers and writers
      // created above.
      try {
        
        // One slice: single reads and one direct Update call, with no pooled arrays.
        if (maxLength == 1) { // fast track for spreadmax == 1
          var Data__Byte = Data__Byte__Reader.Read();
          var Byte__Stream = Byte__Stream__Reader.Read();
          var Malformed1 = MalformedReader.Read();
          // Argument order follows Update's parameters: data provider, the second stream provider,
          // then the malformed flag.
          var tmpOutput = ((Tokenizer_Postfix_BJS8j0jyDJmL2p0HlBKOjQ) InputReader.Read()).Update(Data__Byte, Byte__Stream, Malformed1, out VL.Lib.Collections.Spread<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>> Token__Raw, out string Token__Text);
          OutputWriter.Write(tmpOutput);
          Token__Raw__Writer.Write(Token__Raw);
          Token__Text__Writer.Write(Token__Text);
        }
        else {
          // Lower half receives node objects, upper half receives Update results, so one array
          // serves as both input and output for the chunk.
          var inputBuffer = global::FENROLIO.Utils.Streams.MemoryPool<object>.GetArray(2048);
          // Two same-typed inputs share this array: data at 0 to 1023 and the second stream
          // provider at 1024 to 2047.
          var data__Byte__Buffer = global::FENROLIO.Utils.Streams.MemoryPool<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>.GetArray(2048);
          // Only one bool input exists here, so 1024 entries are enough.
          var boolBuffer = global::FENROLIO.Utils.Streams.MemoryPool<bool>.GetArray(1024);
          var token__Raw__Buffer = global::FENROLIO.Utils.Streams.MemoryPool<VL.Lib.Collections.Spread<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>>.GetArray(1024);
          var token__Text__Buffer = global::FENROLIO.Utils.Streams.MemoryPool<string>.GetArray(1024);
          
          try {
            var restCount = maxLength; // how much data there is left to process
            
            while (restCount > 0) {
              // Each pass handles at most 1024 slices, the size of one buffer section; maxLength
              // 1500 gives passes of 1024 and 476.
              var count = System.Math.Min( 1024, restCount);
              InputReader.Read(inputBuffer, 0, count);
              Data__Byte__Reader.Read(data__Byte__Buffer, 0, count);
              // The offset of 1024 keeps this input from overwriting the data values read just
              // before.
              Byte__Stream__Reader.Read(data__Byte__Buffer, 1024, count);
              MalformedReader.Read(boolBuffer, 0, count);
              
              for (int loopIndex = 0; loopIndex < count; loopIndex++) {
                // For loopIndex 7 the call reads data__Byte__Buffer[7] and
                // data__Byte__Buffer[1031], the two provider inputs of the same slice.
                var tmpOutput = ((Tokenizer_Postfix_BJS8j0jyDJmL2p0HlBKOjQ) inputBuffer[loopIndex]).Update(data__Byte__Buffer[loopIndex], data__Byte__Buffer[loopIndex+1024], boolBuffer[loopIndex], out VL.Lib.Collections.Spread<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>> Token__Raw, out string Token__Text);
                inputBuffer[loopIndex+1024] = tmpOutput;
                token__Raw__Buffer[loopIndex] = Token__Raw;
                token__Text__Buffer[loopIndex] = Token__Text;
                
              }
              // Returned node objects sit at offset 1024, so that is where the Output write
              // starts.
              OutputWriter.Write(inputBuffer, 1024, count);
              Token__Raw__Writer.Write(token__Raw__Buffer, 0, count);
              Token__Text__Writer.Write(token__Text__Buffer, 0, count);
              restCount -= count;
            }
          }
          finally {
            // Returns the rented arrays even when the chunk loop throws.
            global::FENROLIO.Utils.Streams.MemoryPool<object>.PutArray(inputBuffer);
            global::FENROLIO.Utils.Streams.MemoryPool<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>.PutArray(data__Byte__Buffer);
            global::FENROLIO.Utils.Streams.MemoryPool<bool>.PutArray(boolBuffer);
            global::FENROLIO.Utils.Streams.MemoryPool<VL.Lib.Collections.Spread<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>>.PutArray(token__Raw__Buffer);
            global::FENROLIO.Utils.Streams.MemoryPool<string>.PutArray(token__Text__Buffer);
          }
        }
      }
      finally {
        
        // Disposal runs whether the single-slice or chunked branch executed.
        InputReader.Dispose();
        Data__Byte__Reader.Dispose();
        Byte__Stream__Reader.Dispose();
        MalformedReader.Dispose();
        OutputWriter.Dispose();
        Token__Raw__Writer.Dispose();
        Token__Text__Writer.Dispose();
      }
    }
  }
}
namespace _FENROLIO_Raw_.FENROLIO.Raw {
  /// <summary>
  /// Same pattern again for a frame tokenizer, which takes preamble, data and length inputs plus a
  /// malformed flag.
  /// </summary>
  [global::FENROLIO.VLIntegration.EvaluatorAttribute("EVFB2rF0maMOrxrHyQybM5")]
  class __Tokenizer_Frame_P_EVALUATOR__ : global::FENROLIO.VLIntegration.INodeEvaluator {
    
    public System.Type GetWitness() {
      return typeof(__WITNESS__);
    }
    
    public object CreateNode(VL.Core.NodeContext nodeContext) {
      // The first input stream is cast to this node type in Evaluate, so it must carry objects of
      // it.
      return Tokenizer_Frame_TZT0hM5O00BOieYfIYShhN.Create(nodeContext);
    }
    
    struct __WITNESS__ : _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault< System.IO.Stream> {
      
      public void CreateDefault(out System.IO.Stream Output) {
        var __temp0__ = _CoreLibBasics_.IO.Stream.Experimental._Operations_.CreateDefault();
        Output = __temp0__;
      }
    }
    
    /// <summary>
    /// Inputs are positional: 0 node objects, 1 preamble, 2 data, 3 length, 4 malformed; a
    /// mismatched type throws at the cast.
    /// </summary>
    public unsafe void Evaluate(int maxLength, global::FENROLIO.Utils.Streams.IInStream[] inputStreams, global::FENROLIO.Utils.Streams.IOutStream[] outputStreams) {
      var Input = (global::FENROLIO.Utils.Streams.IInStream<object>) inputStreams[0];
      var Preamble__Byte__Stream = (global::FENROLIO.Utils.Streams.IInStream<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>) inputStreams[1];
      var Data__Byte__Stream = (global::FENROLIO.Utils.Streams.IInStream<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>) inputStreams[2];
      // Here the length arrives as a stream provider, like the preamble and data, rather than as
      // an int.
      var Length__Byte__Stream = (global::FENROLIO.Utils.Streams.IInStream<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>) inputStreams[3];
      var Malformed = (global::FENROLIO.Utils.Streams.IInStream<bool>) inputStreams[4];
      var Output = (global::FENROLIO.Utils.Streams.IOutStream<object>) outputStreams[0];
      var Token__Raw__Stream = (global::FENROLIO.Utils.Streams.IOutStream<VL.Lib.Collections.Spread<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>>) outputStreams[1];
      var Token__Text__Stream = (global::FENROLIO.Utils.Streams.IOutStream<string>) outputStreams[2];
      // Fixing each output length first means maxLength slices are written whatever the input
      // counts.
      Output.Length = maxLength;
      Token__Raw__Stream.Length = maxLength;
      Token__Text__Stream.Length = maxLength;
      var InputReader = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(Input);
      var Preamble__Byte__Reader = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(Preamble__Byte__Stream);
      var Data__Byte__Reader = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(Data__Byte__Stream);
      var Length__Byte__Reader = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(Length__Byte__Stream);
      var MalformedReader = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(Malformed);
      var OutputWriter = Output.GetWriter();
      var Token__Raw__Writer = Token__Raw__Stream.GetWriter();
      var Token__Text__Writer = Token__Text__Stream.GetWriter();
      
      try {
        
        // Single-slice path without chunking or pooling.
        if (maxLength == 1) { // fast track for spreadmax == 1
          var Preamble__Byte = Preamble__Byte__Reader.Read();
          var Data__Byte = Data__Byte__Reader.Read();
          var Length__Byte = Length__Byte__Reader.Read();
          var Malformed1 = MalformedReader.Read();
          // Update receives preamble, data, length and malformed in that order and returns the
          // object for Output.
          var tmpOutput = ((Tokenizer_Frame_TZT0hM5O00BOieYfIYShhN) InputReader.Read()).Update(Preamble__Byte, Data__Byte, Length__Byte, Malformed1, out VL.Lib.Collections.Spread<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>> Token__Raw, out string Token__Text);
          OutputWriter.Write(tmpOutput);
          Token__Raw__Writer.Write(Token__Raw);
          Token__Text__Writer.Write(Token__Text);
        }
        else {
          // Lower half holds incoming node objects and upper half holds returned ones, separated
          // by 1024.
          var inputBuffer = global::FENROLIO.Utils.Streams.MemoryPool<object>.GetArray(2048);
          // Sized 3072 because three same-typed inputs share it: preamble at 0, data at 1024 and
          // length at 2048, each section one chunk long.
          var data__Byte__Buffer = global::FENROLIO.Utils.Streams.MemoryPool<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>.GetArray(3072);
          var boolBuffer = global::FENROLIO.Utils.Streams.MemoryPool<bool>.GetArray(1024);
          var token__Raw__Buffer = global::FENROLIO.Utils.Streams.MemoryPool<VL.Lib.Collections.Spread<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>>.GetArray(1024);
          var token__Text__Buffer = global::FENROLIO.Utils.Streams.MemoryPool<string>.GetArray(1024);
          
          try {
            var restCount = maxLength; // how much data there is left to process
            
            while (restCount > 0) {
              // Chunks never exceed 1024 so each input fits its section; maxLength 1025 gives
              // passes of 1024 and 1.
              var count = System.Math.Min( 1024, restCount);
              InputReader.Read(inputBuffer, 0, count);
              Preamble__Byte__Reader.Read(data__Byte__Buffer, 0, count);
              // Offsets 1024 and 2048 on this and the next read keep the three provider inputs in
              // separate sections.
              Data__Byte__Reader.Read(data__Byte__Buffer, 1024, count);
              Length__Byte__Reader.Read(data__Byte__Buffer, 2048, count);
              MalformedReader.Read(boolBuffer, 0, count);
              
              for (int loopIndex = 0; loopIndex < count; loopIndex++) {
                // For loopIndex 5 the call uses preamble data__Byte__Buffer[5], data [1029] and
                // length [2053], all from the same slice.
                var tmpOutput = ((Tokenizer_Frame_TZT0hM5O00BOieYfIYShhN) inputBuffer[loopIndex]).Update(data__Byte__Buffer[loopIndex], data__Byte__Buffer[loopIndex+1024], data__Byte__Buffer[loopIndex+2048], boolBuffer[loopIndex], out VL.Lib.Collections.Spread<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>> Token__Raw, out string Token__Text);
                inputBuffer[loopIndex+1024] = tmpOutput;
                token__Raw__Buffer[loopIndex] = Token__Raw;
                token__Text__Buffer[loopIndex] = Token__Text;
                
              }
              // Starts at 1024 because the returned node objects were stored in the upper half of
              // inputBuffer.
              OutputWriter.Write(inputBuffer, 1024, count);
              Token__Raw__Writer.Write(token__Raw__Buffer, 0, count);
              Token__Text__Writer.Write(token__Text__Buffer, 0, count);
              // The loop ends when every slice up to maxLength has been written.
              restCount -= count;
            }
          }
          finally {
            // All five rented arrays go back to their pools even if the loop throws.
            global::FENROLIO.Utils.Streams.MemoryPool<object>.PutArray(inputBuffer);
            global::FENROLIO.Utils.Streams.MemoryPool<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>.PutArray(data__Byte__Buffer);
            global::FENROLIO.Utils.Streams.MemoryPool<bool>.PutArray(boolBuffer);
            global::FENROLIO.Utils.Streams.MemoryPool<VL.Lib.Collections.Spread<VL.Lib.Basics.Resources.IResourceProvider<System.IO.Stream>>>.PutArray(token__Raw__Buffer);
            global::FENROLIO.Utils.Streams.MemoryPool<string>.PutArray(token__Text__Buffer);
          }
        }
      }
      finally {
        
        // Every reader and writer is disposed here, on success or failure.
        InputReader.Dispose();
        Preamble__Byte__Reader.Dispose();
        Data__Byte__Reader.Dispose();
        Length__Byte__Reader.Dispose();
        MalformedReader.Dispose();
        OutputWriter.Dispose();
        Token__Raw__Writer.Dispose();
        Token__Text__Writer.Dispose();
      }
    }
  }
}
