/*
 * Adapts three camera-control node classes to the stream-based INodeEvaluator interface, with one
 * evaluator class per node. For each node, CreateNode makes the node instance. Evaluate then reads
 * that instance and its input spreads from positional input streams, calls the instance's Update
 * once per slice, and writes both the returned instance and the out record to two output streams.
 * A single slice is handled directly, while larger spreads go through pooled arrays in chunks of
 * 1024. The flat and orbit evaluators pass a wheel delta to Update and the Softimage one does not,
 * so its stream indices differ.
 */
namespace _FENROLIO_Cameras_.FENROLIO.EditingFramework {
  using CameraControls2D_R = _VL_Cameras_.Editors._2D.Advanced.CameraControls_R;
  using CameraControls3D_R = _VL_Cameras_.Editors._3D.Advanced.Experimental.CameraControls_R;
  using VL.Lib.IO;
  using global::FENROLIO.VLIntegration;
  using VL.Core;
  using global::FENROLIO.Utils.Streams;
  using System;

  [EvaluatorAttribute("NEbQbqxKd38OadOUOTT43K")]
  internal partial class __FlatCameraControls_P_EVALUATOR__ : INodeEvaluator {
    /// <summary>
    /// Returns the shared __WITNESS__ type, which all three evaluators here return alike.
    /// </summary>
    public Type GetWitness() {
      return typeof(__WITNESS__);
    }

    /// <summary>
    /// Creation is delegated to the node class's static Create with the given context. That result
    /// is what later arrives, typed as object, on input stream 0 of Evaluate.
    /// </summary>
    public object CreateNode(NodeContext nodeContext) {
      return FlatCameraControls_Grt8xT2ZquAM12V8vA57IY.Create(nodeContext);
    }

    /// <summary>
    /// Stream positions are fixed. Input 0 carries node instances and 1 the record, followed by
    /// mouse, keyboard, wheel delta and enabled. Output 0 receives the instances returned by Update
    /// and output 1 the record it writes through its out argument. Each input is read for exactly
    /// maxLength slices.
    /// </summary>
    public void Evaluate(int maxLength, IInStream[] inputStreams, IOutStream[] outputStreams) {
      // The casts assume the host supplies streams in this order and with these element types. A
      // mismatch throws InvalidCastException before any reader is opened.
      IInStream<object> instances = (IInStream<object>)inputStreams[0];
      IInStream<CameraControls2D_R> uiFullRect = (IInStream<CameraControls2D_R>)inputStreams[1];
      IInStream<IMouse> mouse = (IInStream<IMouse>)inputStreams[2];
      IInStream<IKeyboard> keyboard = (IInStream<IKeyboard>)inputStreams[3];
      IInStream<float> wheelDelta = (IInStream<float>)inputStreams[4];
      IInStream<bool> enabled = (IInStream<bool>)inputStreams[5];
      IOutStream<object> instances_out = (IOutStream<object>)outputStreams[0];
      IOutStream<CameraControls2D_R> uiFullRect_out = (IOutStream<CameraControls2D_R>)outputStreams[1];
      // Output lengths are set before the writers are taken, so each writer covers exactly
      // maxLength slices.
      instances_out.Length = maxLength;
      uiFullRect_out.Length = maxLength;
      // All six readers are opened before the try, so the outer finally can dispose every one of
      // them whatever happens afterwards.
      CyclicStreamReader<object> instancesData = instances.GetCyclicReader();
      CyclicStreamReader<CameraControls2D_R> uiFullRectData = uiFullRect.GetCyclicReader();
      CyclicStreamReader<IMouse> mouseData = mouse.GetCyclicReader();
      CyclicStreamReader<IKeyboard> keyboardData = keyboard.GetCyclicReader();
      CyclicStreamReader<float> wheelDeltaData = wheelDelta.GetCyclicReader();
      CyclicStreamReader<bool> enabledData = enabled.GetCyclicReader();
      IStreamWriter<object> instancesOut = instances_out.GetWriter();
      IStreamWriter<CameraControls2D_R> uiFullRectOut = uiFullRect_out.GetWriter();
      try {
        FlatCameraControls_Grt8xT2ZquAM12V8vA57IY instanceRes;
        CameraControls2D_R uiFullRectRes;
        // The single-slice path reads one value from each reader and writes one result, without
        // touching the pooled arrays.
        if (maxLength == 1) {
          CameraControls2D_R uiFullRectValue0 = uiFullRectData.Read();
          IMouse mouseValue0 = mouseData.Read();
          IKeyboard keyboardValue0 = keyboardData.Read();
          float wheelDeltaValue0 = wheelDeltaData.Read();
          bool enabledValue0 = enabledData.Read();
          // Whatever Update returns is written as the instance for the next evaluation, not the
          // instance that was read. A slice that is null or not of the node type throws here, and
          // the outer finally still disposes every reader and writer.
          instanceRes = ((FlatCameraControls_Grt8xT2ZquAM12V8vA57IY)instancesData.Read()).Update(uiFullRectValue0, mouseValue0, keyboardValue0, wheelDeltaValue0, enabledValue0, out uiFullRectRes);
          instancesOut.Write(instanceRes);
          uiFullRectOut.Write(uiFullRectRes);
        }
        else {
          // The instance and record arrays are twice the chunk size. Slots 0 to 1023 hold a
          // chunk's inputs and slots 1024 to 2047 its results, so one rented array serves both
          // directions.
          int bufferSize = 2048;
          int chunkSize = 1024;
          // Arrays come from MemoryPool and may hold leftovers from earlier use. Only the slots
          // filled by the current chunk are read or written out.
          object[] instancesArr = MemoryPool<object>.GetArray(bufferSize);
          CameraControls2D_R[] uiFullRectArr = MemoryPool<CameraControls2D_R>.GetArray(bufferSize);
          // The remaining inputs are only read, never written back, so chunkSize slots are enough
          // for them.
          IMouse[] mouseArr = MemoryPool<IMouse>.GetArray(chunkSize);
          IKeyboard[] keyboardArr = MemoryPool<IKeyboard>.GetArray(chunkSize);
          float[] wheelDeltaArr = MemoryPool<float>.GetArray(chunkSize);
          bool[] enabledArr = MemoryPool<bool>.GetArray(chunkSize);
          try {
            // Processes maxLength in pieces of at most 1024, so maxLength 2500 gives counts of
            // 1024, 1024 and 452. With maxLength 0 or less the loop body never runs, but the
            // arrays are still rented and returned.
            for (int remaining = maxLength; remaining > 0; remaining -= chunkSize) {
              int count = Math.Min(chunkSize, remaining);
              instancesData.Read(instancesArr, 0, count);
              uiFullRectData.Read(uiFullRectArr, 0, count);
              mouseData.Read(mouseArr, 0, count);
              keyboardData.Read(keyboardArr, 0, count);
              wheelDeltaData.Read(wheelDeltaArr, 0, count);
              enabledData.Read(enabledArr, 0, count);
              int index = 0;
              while (index < count) {
                // Slice index reads its inputs from the lower half and stores the new instance and
                // out record at index + chunkSize in the upper half. Results therefore never
                // overwrite inputs of the same chunk.
                instancesArr[index + chunkSize] = (object)((FlatCameraControls_Grt8xT2ZquAM12V8vA57IY)instancesArr[index]).Update(uiFullRectArr[index], mouseArr[index], keyboardArr[index], wheelDeltaArr[index], enabledArr[index], out uiFullRectArr[index + chunkSize]);
                ++index;
              }
              // Writes count results starting at offset chunkSize. Upper-half slots beyond count,
              // possibly left over from an earlier chunk, are not written.
              instancesOut.Write(instancesArr, chunkSize, count);
              uiFullRectOut.Write(uiFullRectArr, chunkSize, count);
            }
          }
          finally {
            // The arrays go back to the pool in a finally, so an exception inside Update does not
            // keep them out of the pool. They must not be used after this point.
            MemoryPool<object>.PutArray(instancesArr);
            MemoryPool<CameraControls2D_R>.PutArray(uiFullRectArr);
            MemoryPool<IMouse>.PutArray(mouseArr);
            MemoryPool<IKeyboard>.PutArray(keyboardArr);
            MemoryPool<float>.PutArray(wheelDeltaArr);
            MemoryPool<bool>.PutArray(enabledArr);
          }
        }
      }
      finally {
        // Readers and writers are disposed even when the single-slice path or a chunk throws.
        instancesData.Dispose();
        uiFullRectData.Dispose();
        mouseData.Dispose();
        keyboardData.Dispose();
        wheelDeltaData.Dispose();
        enabledData.Dispose();
        instancesOut.Dispose();
        uiFullRectOut.Dispose();
      }
    }
  }

  [EvaluatorAttribute("BPmjtjZPj23QIq1bokfsZY")]
  internal partial class __OrbitCameraControls_P_EVALUATOR__ : INodeEvaluator {
    public Type GetWitness() {
      return typeof(__WITNESS__);
    }

    public object CreateNode(NodeContext nodeContext) {
      // Delegates to the orbit node class's static Create. The instance it returns must be
      // castable to that class in Evaluate.
      return OrbitCameraControls_UMkGeBCrxu4MlqrxGQmLrw.Create(nodeContext);
    }

    /// <summary>
    /// Follows the same scheme as the flat evaluator, except that the record stream and the Update
    /// call use the three-dimensional record type and the orbit node class.
    /// </summary>
    public void Evaluate(int maxLength, IInStream[] inputStreams, IOutStream[] outputStreams) {
      IInStream<object> instances = (IInStream<object>)inputStreams[0];
      IInStream<CameraControls3D_R> uiFullRect = (IInStream<CameraControls3D_R>)inputStreams[1];
      IInStream<IMouse> mouse = (IInStream<IMouse>)inputStreams[2];
      IInStream<IKeyboard> keyboard = (IInStream<IKeyboard>)inputStreams[3];
      IInStream<float> wheelDelta = (IInStream<float>)inputStreams[4];
      IInStream<bool> enabled = (IInStream<bool>)inputStreams[5];
      IOutStream<object> instances_out = (IOutStream<object>)outputStreams[0];
      IOutStream<CameraControls3D_R> uiFullRect_out = (IOutStream<CameraControls3D_R>)outputStreams[1];
      instances_out.Length = maxLength;
      uiFullRect_out.Length = maxLength;
      CyclicStreamReader<object> instancesData = instances.GetCyclicReader();
      CyclicStreamReader<CameraControls3D_R> uiFullRectData = uiFullRect.GetCyclicReader();
      CyclicStreamReader<IMouse> mouseData = mouse.GetCyclicReader();
      CyclicStreamReader<IKeyboard> keyboardData = keyboard.GetCyclicReader();
      CyclicStreamReader<float> wheelDeltaData = wheelDelta.GetCyclicReader();
      CyclicStreamReader<bool> enabledData = enabled.GetCyclicReader();
      IStreamWriter<object> instancesOut = instances_out.GetWriter();
      IStreamWriter<CameraControls3D_R> uiFullRectOut = uiFullRect_out.GetWriter();
      try {
        OrbitCameraControls_UMkGeBCrxu4MlqrxGQmLrw instanceRes;
        CameraControls3D_R uiFullRectRes;
        if (maxLength == 1) {
          CameraControls3D_R uiFullRectValue0 = uiFullRectData.Read();
          IMouse mouseValue0 = mouseData.Read();
          IKeyboard keyboardValue0 = keyboardData.Read();
          float wheelDeltaValue0 = wheelDeltaData.Read();
          bool enabledValue0 = enabledData.Read();
          // As in the flat case, the returned instance replaces the one read, and the record comes
          // from Update's out argument.
          instanceRes = ((OrbitCameraControls_UMkGeBCrxu4MlqrxGQmLrw)instancesData.Read()).Update(uiFullRectValue0, mouseValue0, keyboardValue0, wheelDeltaValue0, enabledValue0, out uiFullRectRes);
          instancesOut.Write(instanceRes);
          uiFullRectOut.Write(uiFullRectRes);
        }
        else {
          int bufferSize = 2048;
          int chunkSize = 1024;
          object[] instancesArr = MemoryPool<object>.GetArray(bufferSize);
          CameraControls3D_R[] uiFullRectArr = MemoryPool<CameraControls3D_R>.GetArray(bufferSize);
          IMouse[] mouseArr = MemoryPool<IMouse>.GetArray(chunkSize);
          IKeyboard[] keyboardArr = MemoryPool<IKeyboard>.GetArray(chunkSize);
          float[] wheelDeltaArr = MemoryPool<float>.GetArray(chunkSize);
          bool[] enabledArr = MemoryPool<bool>.GetArray(chunkSize);
          try {
            for (int remaining = maxLength; remaining > 0; remaining -= chunkSize) {
              int count = Math.Min(chunkSize, remaining);
              instancesData.Read(instancesArr, 0, count);
              uiFullRectData.Read(uiFullRectArr, 0, count);
              mouseData.Read(mouseArr, 0, count);
              keyboardData.Read(keyboardArr, 0, count);
              wheelDeltaData.Read(wheelDeltaArr, 0, count);
              enabledData.Read(enabledArr, 0, count);
              int index = 0;
              while (index < count) {
                // Uses the same split of the 2048-slot arrays, with inputs at index and results at
                // index + chunkSize.
                instancesArr[index + chunkSize] = (object)((OrbitCameraControls_UMkGeBCrxu4MlqrxGQmLrw)instancesArr[index]).Update(uiFullRectArr[index], mouseArr[index], keyboardArr[index], wheelDeltaArr[index], enabledArr[index], out uiFullRectArr[index + chunkSize]);
                ++index;
              }
              instancesOut.Write(instancesArr, chunkSize, count);
              uiFullRectOut.Write(uiFullRectArr, chunkSize, count);
            }
          }
          finally {
            MemoryPool<object>.PutArray(instancesArr);
            MemoryPool<CameraControls3D_R>.PutArray(uiFullRectArr);
            MemoryPool<IMouse>.PutArray(mouseArr);
            MemoryPool<IKeyboard>.PutArray(keyboardArr);
            MemoryPool<float>.PutArray(wheelDeltaArr);
            MemoryPool<bool>.PutArray(enabledArr);
          }
        }
      }
      finally {
        instancesData.Dispose();
        uiFullRectData.Dispose();
        mouseData.Dispose();
        keyboardData.Dispose();
        wheelDeltaData.Dispose();
        enabledData.Dispose();
        instancesOut.Dispose();
        uiFullRectOut.Dispose();
      }
    }
  }

  [EvaluatorAttribute("PEekFI7ZMYgLloj90Wo926")]
  internal partial class __SoftimageCameraControls_P_EVALUATOR__ : INodeEvaluator {
    public Type GetWitness() {
      return typeof(__WITNESS__);
    }

    /// <summary>
    /// Delegates to the Softimage node class's static Create. Evaluate casts input 0 back to that
    /// class.
    /// </summary>
    public object CreateNode(NodeContext nodeContext) {
      return SoftimageCameraControls_MOLlLjwjArPMgHDgFCAear.Create(nodeContext);
    }

    /// <summary>
    /// Unlike the two evaluators above, this one has five inputs and no wheel delta. Enabled
    /// therefore sits at index 4, and Update takes four values plus the out record.
    /// </summary>
    public void Evaluate(int maxLength, IInStream[] inputStreams, IOutStream[] outputStreams) {
      IInStream<object> instances = (IInStream<object>)inputStreams[0];
      IInStream<CameraControls3D_R> uiFullRect = (IInStream<CameraControls3D_R>)inputStreams[1];
      IInStream<IMouse> mouse = (IInStream<IMouse>)inputStreams[2];
      IInStream<IKeyboard> keyboard = (IInStream<IKeyboard>)inputStreams[3];
      // Index 4 here holds enabled, where the other evaluators read the wheel delta. Adding an
      // input would shift this position.
      IInStream<bool> enabled = (IInStream<bool>)inputStreams[4];
      IOutStream<object> instances_out = (IOutStream<object>)outputStreams[0];
      IOutStream<CameraControls3D_R> uiFullRect_out = (IOutStream<CameraControls3D_R>)outputStreams[1];
      instances_out.Length = maxLength;
      uiFullRect_out.Length = maxLength;
      CyclicStreamReader<object> instancesData = instances.GetCyclicReader();
      CyclicStreamReader<CameraControls3D_R> uiFullRectData = uiFullRect.GetCyclicReader();
      CyclicStreamReader<IMouse> mouseData = mouse.GetCyclicReader();
      CyclicStreamReader<IKeyboard> keyboardData = keyboard.GetCyclicReader();
      CyclicStreamReader<bool> enabledData = enabled.GetCyclicReader();
      IStreamWriter<object> instancesOut = instances_out.GetWriter();
      IStreamWriter<CameraControls3D_R> uiFullRectOut = uiFullRect_out.GetWriter();
      try {
        SoftimageCameraControls_MOLlLjwjArPMgHDgFCAear instanceRes;
        CameraControls3D_R uiFullRectRes;
        if (maxLength == 1) {
          CameraControls3D_R uiFullRectValue0 = uiFullRectData.Read();
          IMouse mouseValue0 = mouseData.Read();
          IKeyboard keyboardValue0 = keyboardData.Read();
          bool enabledValue0 = enabledData.Read();
          // Update is called without a wheel value, so this class's Update has a different
          // signature from the flat and orbit ones.
          instanceRes = ((SoftimageCameraControls_MOLlLjwjArPMgHDgFCAear)instancesData.Read()).Update(uiFullRectValue0, mouseValue0, keyboardValue0, enabledValue0, out uiFullRectRes);
          instancesOut.Write(instanceRes);
          uiFullRectOut.Write(uiFullRectRes);
        }
        else {
          int bufferSize = 2048;
          int chunkSize = 1024;
          object[] instancesArr = MemoryPool<object>.GetArray(bufferSize);
          CameraControls3D_R[] uiFullRectArr = MemoryPool<CameraControls3D_R>.GetArray(bufferSize);
          IMouse[] mouseArr = MemoryPool<IMouse>.GetArray(chunkSize);
          IKeyboard[] keyboardArr = MemoryPool<IKeyboard>.GetArray(chunkSize);
          bool[] enabledArr = MemoryPool<bool>.GetArray(chunkSize);
          try {
            // Chunking matches the other evaluators, so maxLength 1500 gives chunks of 1024 and
            // 476.
            for (int remaining = maxLength; remaining > 0; remaining -= chunkSize) {
              int count = Math.Min(chunkSize, remaining);
              instancesData.Read(instancesArr, 0, count);
              uiFullRectData.Read(uiFullRectArr, 0, count);
              mouseData.Read(mouseArr, 0, count);
              keyboardData.Read(keyboardArr, 0, count);
              enabledData.Read(enabledArr, 0, count);
              int index = 0;
              while (index < count) {
                // Results again go to index + chunkSize, and the five-argument Update fills the
                // record slot there.
                instancesArr[index + chunkSize] = (object)((SoftimageCameraControls_MOLlLjwjArPMgHDgFCAear)instancesArr[index]).Update(uiFullRectArr[index], mouseArr[index], keyboardArr[index], enabledArr[index], out uiFullRectArr[index + chunkSize]);
                ++index;
              }
              instancesOut.Write(instancesArr, chunkSize, count);
              uiFullRectOut.Write(uiFullRectArr, chunkSize, count);
            }
          }
          finally {
            // No wheel delta array was rented here, so only five arrays go back to the pool.
            MemoryPool<object>.PutArray(instancesArr);
            MemoryPool<CameraControls3D_R>.PutArray(uiFullRectArr);
            MemoryPool<IMouse>.PutArray(mouseArr);
            MemoryPool<IKeyboard>.PutArray(keyboardArr);
            MemoryPool<bool>.PutArray(enabledArr);
          }
        }
      }
      finally {
        // Five readers and two writers are disposed, matching what was opened above.
        instancesData.Dispose();
        uiFullRectData.Dispose();
        mouseData.Dispose();
        keyboardData.Dispose();
        enabledData.Dispose();
        instancesOut.Dispose();
        uiFullRectOut.Dispose();
      }
    }
  }
}
