/*
 * Adapts four camera-state conversions to stream-based node evaluation: two split a 2D or 3D
 * CameraState_R into its parts, and two join those parts back into a state. Each evaluator class
 * casts the untyped stream arrays to typed streams by fixed position, sizes every output stream to
 * maxLength, and then calls the matching static method on _Operations_ once per slice. A count of
 * exactly one is handled by a direct read, call and write. Any other count is processed in blocks
 * of at most 1024 items through arrays taken from MemoryPool and returned in a finally block.
 * Several outputs or inputs of the same element type share one pooled array, each using its own
 * 1024-slot region.
 */
namespace _FENROLIO_Cameras_.FENROLIO.EditingFramework
{
    [global::FENROLIO.VLIntegration.EvaluatorAttribute("LqqvXoNJp1BNSMLyp8MumZ")]
    internal partial class __CameraState_Split_2d_M_EVALUATOR__ : global::FENROLIO.VLIntegration.INodeEvaluator
    {
        /// <summary>
        /// Returns the nested __WITNESS__ type of this evaluator and has no other effect.
        /// </summary>
        public global::System.Type GetWitness()
        {
            return typeof(__CameraState_Split_2d_M_EVALUATOR__.__WITNESS__);
        }
        
        /// <summary>
        /// No node object is built for this evaluator, so callers always get null here; all of its
        /// work happens in Evaluate.
        /// </summary>
        public global::System.Object CreateNode(global::VL.Core.NodeContext nodeContext)
        {
            return null;
        }
        
        /// <summary>
        /// Splits each incoming 2D camera state into five parallel outputs: view matrix, projection
        /// matrix, zoom amount, zoom X and zoom Y. Item k of every output comes from item k of the
        /// input.
        /// </summary>
        public void Evaluate(
        int maxLength,
        global::FENROLIO.Utils.Streams.IInStream[] inputStreams,
        global::FENROLIO.Utils.Streams.IOutStream[] outputStreams)
        {
            // Stream positions are fixed: input 0 must carry 2D CameraState_R and outputs 0 to 4
            // must carry Matrix, Matrix, Single, Boolean and Boolean in that order. A stream of
            // another element type makes its cast throw InvalidCastException before anything is
            // written.
            global::FENROLIO.Utils.Streams.IInStream<global::_VL_Cameras_.Editors._2D.Advanced.CameraState_R> InState_In = ((global::FENROLIO.Utils.Streams.IInStream<global::_VL_Cameras_.Editors._2D.Advanced.CameraState_R>)(inputStreams[0]));
            global::FENROLIO.Utils.Streams.IOutStream<global::Xenko.Core.Mathematics.Matrix> ViewMatrix = ((global::FENROLIO.Utils.Streams.IOutStream<global::Xenko.Core.Mathematics.Matrix>)(outputStreams[0]));
            global::FENROLIO.Utils.Streams.IOutStream<global::Xenko.Core.Mathematics.Matrix> ProjectionMatrix = ((global::FENROLIO.Utils.Streams.IOutStream<global::Xenko.Core.Mathematics.Matrix>)(outputStreams[1]));
            global::FENROLIO.Utils.Streams.IOutStream<global::System.Single> ZoomAmount = ((global::FENROLIO.Utils.Streams.IOutStream<global::System.Single>)(outputStreams[2]));
            global::FENROLIO.Utils.Streams.IOutStream<global::System.Boolean> ZoomX = ((global::FENROLIO.Utils.Streams.IOutStream<global::System.Boolean>)(outputStreams[3]));
            global::FENROLIO.Utils.Streams.IOutStream<global::System.Boolean> ZoomY = ((global::FENROLIO.Utils.Streams.IOutStream<global::System.Boolean>)(outputStreams[4]));
            
            // All five outputs are sized to maxLength before any writer is opened, so the writers
            // work on streams that already have the final length.
            ViewMatrix.Length = maxLength;
            ProjectionMatrix.Length = maxLength;
            ZoomAmount.Length = maxLength;
            ZoomX.Length = maxLength;
            ZoomY.Length = maxLength;
            
            // The reader and the five writers are disposed in reverse order when the block ends,
            // including when a split call throws partway through.
            using (var ReaderInState_In = InState_In.GetReader())
            using (var WriterViewMatrix = ViewMatrix.GetWriter())
            using (var WriterProjectionMatrix = ProjectionMatrix.GetWriter())
            using (var WriterZoomAmount = ZoomAmount.GetWriter())
            using (var WriterZoomX = ZoomX.GetWriter())
            using (var WriterZoomY = ZoomY.GetWriter())
            {
                // These locals are shared by both branches below; the out values are rewritten on
                // every split call, so nothing from one slice carries over to the next.
                global::_VL_Cameras_.Editors._2D.Advanced.CameraState_R itemInState_In;
                global::Xenko.Core.Mathematics.Matrix itemViewMatrix;
                global::Xenko.Core.Mathematics.Matrix itemProjectionMatrix;
                global::System.Single itemZoomAmount;
                global::System.Boolean itemZoomX;
                global::System.Boolean itemZoomY;
                
                // With exactly one slice, no pooled arrays are needed, and a single item is read,
                // split and written directly.
                if ((maxLength == 1))
                {
                    itemInState_In = ReaderInState_In.Read(1);
                    // The split returns the view matrix as its result and hands back the other
                    // four values through out parameters, which is why the view matrix is assigned
                    // separately from the rest.
                    itemViewMatrix = global::_FENROLIO_Cameras_.FENROLIO.EditingFramework._Operations_.CameraState_Split_2d(itemInState_In, out itemProjectionMatrix, out itemZoomAmount, out itemZoomX, out itemZoomY);
                    WriterViewMatrix.Write(itemViewMatrix, 1);
                    WriterProjectionMatrix.Write(itemProjectionMatrix, 1);
                    WriterZoomAmount.Write(itemZoomAmount, 1);
                    WriterZoomX.Write(itemZoomX, 1);
                    WriterZoomY.Write(itemZoomY, 1);
                }
                else
                {
                    // The input buffer holds one block of 1024 states. The output buffers are
                    // sized by element type, not by output: one Matrix array serves both matrix
                    // outputs and one Boolean array serves both flags.
                    global::_VL_Cameras_.Editors._2D.Advanced.CameraState_R[] inputArray_InState_In = global::FENROLIO.Utils.Streams.MemoryPool<global::_VL_Cameras_.Editors._2D.Advanced.CameraState_R>.GetArray(1024);
                    // Holds 2048 matrices: view matrices go in slots 0 to 1023 and projection
                    // matrices in slots 1024 to 2047. Because i never exceeds 1023, i + 1024 stays
                    // below 2048.
                    global::Xenko.Core.Mathematics.Matrix[] outputArray_ViewMatrix = global::FENROLIO.Utils.Streams.MemoryPool<global::Xenko.Core.Mathematics.Matrix>.GetArray(2048);
                    // ZoomAmount is the only Single output, so this array uses only its first
                    // region.
                    global::System.Single[] outputArray_ZoomAmount = global::FENROLIO.Utils.Streams.MemoryPool<global::System.Single>.GetArray(1024);
                    // Shared by the two Boolean outputs: ZoomX fills the first 1024 slots and
                    // ZoomY the second 1024.
                    global::System.Boolean[] outputArray_ZoomX = global::FENROLIO.Utils.Streams.MemoryPool<global::System.Boolean>.GetArray(2048);
                    // The finally block returns all four arrays to the pool even if reading,
                    // splitting or writing throws.
                    try
                    {
                        // Counts down the items still to process. For example, maxLength 2500 runs
                        // three blocks of 1024, 1024 and 452 items. With maxLength 0 the loop body
                        // never runs, but the arrays are still taken and returned.
                        int loopCount_1 = maxLength;
                        while ((loopCount_1 > 0))
                        {
                            int arraySize = global::System.Math.Min(1024, loopCount_1);
                            // Reads the next arraySize states into the start of the input buffer;
                            // only these slots are used in the loop below, and older items beyond
                            // them are ignored.
                            ReaderInState_In.Read(inputArray_InState_In, 0, arraySize, 1);
                            int i = 0;
                            while ((i < arraySize))
                            {
                                // Each state is split on its own. Results go into slot i of the
                                // first region and slot i + 1024 of the second region of the
                                // shared buffers; with i = 7, for example, the projection matrix
                                // lands at 1031.
                                itemViewMatrix = global::_FENROLIO_Cameras_.FENROLIO.EditingFramework._Operations_.CameraState_Split_2d(inputArray_InState_In[i], out itemProjectionMatrix, out itemZoomAmount, out itemZoomX, out itemZoomY);
                                outputArray_ViewMatrix[i] = itemViewMatrix;
                                outputArray_ViewMatrix[(i + 1024)] = itemProjectionMatrix;
                                outputArray_ZoomAmount[i] = itemZoomAmount;
                                outputArray_ZoomX[i] = itemZoomX;
                                outputArray_ZoomX[(i + 1024)] = itemZoomY;
                                i = (i + 1);
                            }
                            // Each writer receives arraySize items from its own region, so the
                            // offsets here must match the ones used when the buffers were filled.
                            WriterViewMatrix.Write(outputArray_ViewMatrix, 0, arraySize, 1);
                            WriterProjectionMatrix.Write(outputArray_ViewMatrix, 1024, arraySize, 1);
                            WriterZoomAmount.Write(outputArray_ZoomAmount, 0, arraySize, 1);
                            WriterZoomX.Write(outputArray_ZoomX, 0, arraySize, 1);
                            WriterZoomY.Write(outputArray_ZoomX, 1024, arraySize, 1);
                            // Lowering the remaining count by the block just written makes the
                            // last block shorter whenever maxLength is not a multiple of 1024.
                            loopCount_1 = (loopCount_1 - arraySize);
                        }
                    }
                    finally
                    {
                        // Returns each pooled array exactly once. Arrays must not be used after
                        // this point, since the pool may hand them out again.
                        global::FENROLIO.Utils.Streams.MemoryPool<global::_VL_Cameras_.Editors._2D.Advanced.CameraState_R>.PutArray(inputArray_InState_In);
                        global::FENROLIO.Utils.Streams.MemoryPool<global::Xenko.Core.Mathematics.Matrix>.PutArray(outputArray_ViewMatrix);
                        global::FENROLIO.Utils.Streams.MemoryPool<global::System.Single>.PutArray(outputArray_ZoomAmount);
                        global::FENROLIO.Utils.Streams.MemoryPool<global::System.Boolean>.PutArray(outputArray_ZoomX);
                    }
                }
            }
        }
    }
    
    [global::FENROLIO.VLIntegration.EvaluatorAttribute("NU4rLkhVSolLVVFvOhcudU")]
    internal partial class __CameraState_Join_2d_M_EVALUATOR__ : global::FENROLIO.VLIntegration.INodeEvaluator
    {
        /// <summary>
        /// Returns the nested __WITNESS__ type of this join evaluator.
        /// </summary>
        public global::System.Type GetWitness()
        {
            return typeof(__CameraState_Join_2d_M_EVALUATOR__.__WITNESS__);
        }
        
        /// <summary>
        /// Like the split evaluators, this one has no node object and always returns null.
        /// </summary>
        public global::System.Object CreateNode(global::VL.Core.NodeContext nodeContext)
        {
            return null;
        }
        
        /// <summary>
        /// Builds one 2D camera state per slice from five parallel inputs (view matrix, projection
        /// matrix, zoom, zoom X, zoom Y) and writes it to the single output.
        /// </summary>
        public void Evaluate(
        int maxLength,
        global::FENROLIO.Utils.Streams.IInStream[] inputStreams,
        global::FENROLIO.Utils.Streams.IOutStream[] outputStreams)
        {
            // Inputs 0 to 4 must carry Matrix, Matrix, Single, Boolean and Boolean, and output 0
            // must carry 2D CameraState_R; a mismatched stream fails the cast.
            global::FENROLIO.Utils.Streams.IInStream<global::Xenko.Core.Mathematics.Matrix> inViewMatrix = ((global::FENROLIO.Utils.Streams.IInStream<global::Xenko.Core.Mathematics.Matrix>)(inputStreams[0]));
            global::FENROLIO.Utils.Streams.IInStream<global::Xenko.Core.Mathematics.Matrix> inProjectionMatrix = ((global::FENROLIO.Utils.Streams.IInStream<global::Xenko.Core.Mathematics.Matrix>)(inputStreams[1]));
            global::FENROLIO.Utils.Streams.IInStream<global::System.Single> inZoom = ((global::FENROLIO.Utils.Streams.IInStream<global::System.Single>)(inputStreams[2]));
            global::FENROLIO.Utils.Streams.IInStream<global::System.Boolean> inZoomX = ((global::FENROLIO.Utils.Streams.IInStream<global::System.Boolean>)(inputStreams[3]));
            global::FENROLIO.Utils.Streams.IInStream<global::System.Boolean> inZoomY = ((global::FENROLIO.Utils.Streams.IInStream<global::System.Boolean>)(inputStreams[4]));
            global::FENROLIO.Utils.Streams.IOutStream<global::_VL_Cameras_.Editors._2D.Advanced.CameraState_R> OutState_Out = ((global::FENROLIO.Utils.Streams.IOutStream<global::_VL_Cameras_.Editors._2D.Advanced.CameraState_R>)(outputStreams[0]));
            // Only the output is sized. The input streams are not resized; instead every input is
            // read through a cyclic reader, and exactly maxLength items are requested from each of
            // them.
            OutState_Out.Length = maxLength;
            // The inputs are wrapped with StreamUtils.GetCyclicReader rather than GetReader,
            // unlike the single input of the split evaluators. Every one of these readers is
            // disposed when the block ends.
            using (var cyclicReader_inViewMatrix = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(inViewMatrix))
            using (var cyclicReader_inProjectionMatrix = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(inProjectionMatrix))
            using (var cyclicReader_inZoom = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(inZoom))
            using (var cyclicReader_inZoomX = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(inZoomX))
            using (var cyclicReader_inZoomY = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(inZoomY))
            using (var WriterOutState_Out = OutState_Out.GetWriter())
            {
                global::_VL_Cameras_.Editors._2D.Advanced.CameraState_R itemOutState_Out;
                // For a single slice, one value is read from each of the five inputs and passed
                // straight to the join.
                if ((maxLength == 1))
                {
                    global::Xenko.Core.Mathematics.Matrix item_cyclicReader_inViewMatrix;
                    global::Xenko.Core.Mathematics.Matrix item_cyclicReader_inProjectionMatrix;
                    global::System.Single item_cyclicReader_inZoom;
                    global::System.Boolean item_cyclicReader_inZoomX;
                    global::System.Boolean item_cyclicReader_inZoomY;
                    item_cyclicReader_inViewMatrix = cyclicReader_inViewMatrix.Read(1);
                    item_cyclicReader_inProjectionMatrix = cyclicReader_inProjectionMatrix.Read(1);
                    item_cyclicReader_inZoom = cyclicReader_inZoom.Read(1);
                    item_cyclicReader_inZoomX = cyclicReader_inZoomX.Read(1);
                    item_cyclicReader_inZoomY = cyclicReader_inZoomY.Read(1);
                    // Argument order here must match the order of the parameters of
                    // CameraState_Join_2d: view, projection, zoom, zoom X, zoom Y.
                    itemOutState_Out = global::_FENROLIO_Cameras_.FENROLIO.EditingFramework._Operations_.CameraState_Join_2d(item_cyclicReader_inViewMatrix, item_cyclicReader_inProjectionMatrix, item_cyclicReader_inZoom, item_cyclicReader_inZoomX, item_cyclicReader_inZoomY);
                    WriterOutState_Out.Write(itemOutState_Out, 1);
                }
                else
                {
                    // As in the split evaluators, same-typed inputs share a pooled array: this
                    // Matrix array holds view matrices in slots 0 to 1023 and projection matrices
                    // in slots 1024 to 2047.
                    global::Xenko.Core.Mathematics.Matrix[] inputArray_cyclicReader_inViewMatrix = global::FENROLIO.Utils.Streams.MemoryPool<global::Xenko.Core.Mathematics.Matrix>.GetArray(2048);
                    global::System.Single[] inputArray_cyclicReader_inZoom = global::FENROLIO.Utils.Streams.MemoryPool<global::System.Single>.GetArray(1024);
                    // Holds zoom X in the first 1024 slots and zoom Y in the second 1024 slots.
                    global::System.Boolean[] inputArray_cyclicReader_inZoomX = global::FENROLIO.Utils.Streams.MemoryPool<global::System.Boolean>.GetArray(2048);
                    // Collects up to 1024 joined states per block before they are written in one
                    // call.
                    global::_VL_Cameras_.Editors._2D.Advanced.CameraState_R[] outputArray_OutState_Out = global::FENROLIO.Utils.Streams.MemoryPool<global::_VL_Cameras_.Editors._2D.Advanced.CameraState_R>.GetArray(1024);
                    try
                    {
                        // Processes the slices in blocks; maxLength 1500, for example, gives one
                        // block of 1024 and one of 476.
                        int loopCount_2 = maxLength;
                        while ((loopCount_2 > 0))
                        {
                            int arraySize = global::System.Math.Min(1024, loopCount_2);
                            // Each input fills its own region of its shared buffer with the next
                            // arraySize values. Reading every input for every block keeps all five
                            // inputs aligned on the same slice index.
                            cyclicReader_inViewMatrix.Read(inputArray_cyclicReader_inViewMatrix, 0, arraySize, 1);
                            cyclicReader_inProjectionMatrix.Read(inputArray_cyclicReader_inViewMatrix, 1024, arraySize, 1);
                            cyclicReader_inZoom.Read(inputArray_cyclicReader_inZoom, 0, arraySize, 1);
                            cyclicReader_inZoomX.Read(inputArray_cyclicReader_inZoomX, 0, arraySize, 1);
                            cyclicReader_inZoomY.Read(inputArray_cyclicReader_inZoomX, 1024, arraySize, 1);
                            int i = 0;
                            while ((i < arraySize))
                            {
                                // For slice i, the view matrix comes from slot i and the
                                // projection matrix from slot i + 1024; zoom Y likewise comes from
                                // i + 1024 in the Boolean buffer.
                                itemOutState_Out = global::_FENROLIO_Cameras_.FENROLIO.EditingFramework._Operations_.CameraState_Join_2d(inputArray_cyclicReader_inViewMatrix[i], inputArray_cyclicReader_inViewMatrix[(i + 1024)], inputArray_cyclicReader_inZoom[i], inputArray_cyclicReader_inZoomX[i], inputArray_cyclicReader_inZoomX[(i + 1024)]);
                                outputArray_OutState_Out[i] = itemOutState_Out;
                                i = (i + 1);
                            }
                            // Writes only the first arraySize states of the output buffer. Slots
                            // left over from an earlier, larger block are never written out.
                            WriterOutState_Out.Write(outputArray_OutState_Out, 0, arraySize, 1);
                            loopCount_2 = (loopCount_2 - arraySize);
                        }
                    }
                    finally
                    {
                        // The four pooled arrays go back to the pool whether or not the loop
                        // finished normally.
                        global::FENROLIO.Utils.Streams.MemoryPool<global::Xenko.Core.Mathematics.Matrix>.PutArray(inputArray_cyclicReader_inViewMatrix);
                        global::FENROLIO.Utils.Streams.MemoryPool<global::System.Single>.PutArray(inputArray_cyclicReader_inZoom);
                        global::FENROLIO.Utils.Streams.MemoryPool<global::System.Boolean>.PutArray(inputArray_cyclicReader_inZoomX);
                        global::FENROLIO.Utils.Streams.MemoryPool<global::_VL_Cameras_.Editors._2D.Advanced.CameraState_R>.PutArray(outputArray_OutState_Out);
                    }
                }
            }
        }
    }
    
    [global::FENROLIO.VLIntegration.EvaluatorAttribute("J4ww01XEPzJQIrcajJpryZ")]
    internal partial class __CameraState_Join_3d_M_EVALUATOR__ : global::FENROLIO.VLIntegration.INodeEvaluator
    {
        /// <summary>
        /// Returns the nested __WITNESS__ type of the 3D join evaluator.
        /// </summary>
        public global::System.Type GetWitness()
        {
            return typeof(__CameraState_Join_3d_M_EVALUATOR__.__WITNESS__);
        }
        
        /// <summary>
        /// No node object is created here; the result is always null.
        /// </summary>
        public global::System.Object CreateNode(global::VL.Core.NodeContext nodeContext)
        {
            return null;
        }
        
        /// <summary>
        /// Builds one 3D camera state per slice from twelve parallel inputs: four matrices, two
        /// offsets, near and far planes, target mode, target index, right-handed flag and
        /// ray-selectable flag.
        /// </summary>
        public void Evaluate(
        int maxLength,
        global::FENROLIO.Utils.Streams.IInStream[] inputStreams,
        global::FENROLIO.Utils.Streams.IOutStream[] outputStreams)
        {
            // Input positions 0 to 11 are fixed in the order listed in the casts, and output 0
            // must carry the 3D CameraState_R. Any type mismatch throws at its cast.
            global::FENROLIO.Utils.Streams.IInStream<global::Xenko.Core.Mathematics.Matrix> inViewMatrix = ((global::FENROLIO.Utils.Streams.IInStream<global::Xenko.Core.Mathematics.Matrix>)(inputStreams[0]));
            global::FENROLIO.Utils.Streams.IInStream<global::Xenko.Core.Mathematics.Matrix> inProjectionMatrix = ((global::FENROLIO.Utils.Streams.IInStream<global::Xenko.Core.Mathematics.Matrix>)(inputStreams[1]));
            global::FENROLIO.Utils.Streams.IInStream<global::Xenko.Core.Mathematics.Matrix> inInverseViewMatrix = ((global::FENROLIO.Utils.Streams.IInStream<global::Xenko.Core.Mathematics.Matrix>)(inputStreams[2]));
            global::FENROLIO.Utils.Streams.IInStream<global::Xenko.Core.Mathematics.Matrix> inInverseProjectionMatrix = ((global::FENROLIO.Utils.Streams.IInStream<global::Xenko.Core.Mathematics.Matrix>)(inputStreams[3]));
            global::FENROLIO.Utils.Streams.IInStream<global::Xenko.Core.Mathematics.Vector3> inViewOffset = ((global::FENROLIO.Utils.Streams.IInStream<global::Xenko.Core.Mathematics.Vector3>)(inputStreams[4]));
            global::FENROLIO.Utils.Streams.IInStream<global::Xenko.Core.Mathematics.Vector3> inOutputOffset = ((global::FENROLIO.Utils.Streams.IInStream<global::Xenko.Core.Mathematics.Vector3>)(inputStreams[5]));
            global::FENROLIO.Utils.Streams.IInStream<global::System.Single> inNearPlane = ((global::FENROLIO.Utils.Streams.IInStream<global::System.Single>)(inputStreams[6]));
            global::FENROLIO.Utils.Streams.IInStream<global::System.Single> inFarPlane = ((global::FENROLIO.Utils.Streams.IInStream<global::System.Single>)(inputStreams[7]));
            global::FENROLIO.Utils.Streams.IInStream<global::System.Boolean> inTargetMode = ((global::FENROLIO.Utils.Streams.IInStream<global::System.Boolean>)(inputStreams[8]));
            global::FENROLIO.Utils.Streams.IInStream<global::System.Int32> inTargetIndex = ((global::FENROLIO.Utils.Streams.IInStream<global::System.Int32>)(inputStreams[9]));
            global::FENROLIO.Utils.Streams.IInStream<global::System.Boolean> inRightHanded = ((global::FENROLIO.Utils.Streams.IInStream<global::System.Boolean>)(inputStreams[10]));
            global::FENROLIO.Utils.Streams.IInStream<global::System.Boolean> inRaySelectable = ((global::FENROLIO.Utils.Streams.IInStream<global::System.Boolean>)(inputStreams[11]));
            global::FENROLIO.Utils.Streams.IOutStream<global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraState_R> OutState_Out = ((global::FENROLIO.Utils.Streams.IOutStream<global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraState_R>)(outputStreams[0]));
            // The output is sized to maxLength. As in the 2D join, each input is read through a
            // cyclic reader up to that count rather than resized.
            OutState_Out.Length = maxLength;
            using (var cyclicReader_inViewMatrix = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(inViewMatrix))
            using (var cyclicReader_inProjectionMatrix = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(inProjectionMatrix))
            using (var cyclicReader_inInverseViewMatrix = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(inInverseViewMatrix))
            using (var cyclicReader_inInverseProjectionMatrix = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(inInverseProjectionMatrix))
            using (var cyclicReader_inViewOffset = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(inViewOffset))
            using (var cyclicReader_inOutputOffset = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(inOutputOffset))
            using (var cyclicReader_inNearPlane = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(inNearPlane))
            using (var cyclicReader_inFarPlane = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(inFarPlane))
            using (var cyclicReader_inTargetMode = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(inTargetMode))
            using (var cyclicReader_inTargetIndex = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(inTargetIndex))
            using (var cyclicReader_inRightHanded = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(inRightHanded))
            using (var cyclicReader_inRaySelectable = global::FENROLIO.Utils.Streams.StreamUtils.GetCyclicReader(inRaySelectable))
            using (var WriterOutState_Out = OutState_Out.GetWriter())
            {
                global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraState_R itemOutState_Out;
                // For a single slice, one value is read from each of the twelve cyclic readers and
                // passed to CameraState_Join_3d in parameter order.
                if ((maxLength == 1))
                {
                    global::Xenko.Core.Mathematics.Matrix item_cyclicReader_inViewMatrix;
                    global::Xenko.Core.Mathematics.Matrix item_cyclicReader_inProjectionMatrix;
                    global::Xenko.Core.Mathematics.Matrix item_cyclicReader_inInverseViewMatrix;
                    global::Xenko.Core.Mathematics.Matrix item_cyclicReader_inInverseProjectionMatrix;
                    global::Xenko.Core.Mathematics.Vector3 item_cyclicReader_inViewOffset;
                    global::Xenko.Core.Mathematics.Vector3 item_cyclicReader_inOutputOffset;
                    global::System.Single item_cyclicReader_inNearPlane;
                    global::System.Single item_cyclicReader_inFarPlane;
                    global::System.Boolean item_cyclicReader_inTargetMode;
                    global::System.Int32 item_cyclicReader_inTargetIndex;
                    global::System.Boolean item_cyclicReader_inRightHanded;
                    global::System.Boolean item_cyclicReader_inRaySelectable;
                    item_cyclicReader_inViewMatrix = cyclicReader_inViewMatrix.Read(1);
                    item_cyclicReader_inProjectionMatrix = cyclicReader_inProjectionMatrix.Read(1);
                    item_cyclicReader_inInverseViewMatrix = cyclicReader_inInverseViewMatrix.Read(1);
                    item_cyclicReader_inInverseProjectionMatrix = cyclicReader_inInverseProjectionMatrix.Read(1);
                    item_cyclicReader_inViewOffset = cyclicReader_inViewOffset.Read(1);
                    item_cyclicReader_inOutputOffset = cyclicReader_inOutputOffset.Read(1);
                    item_cyclicReader_inNearPlane = cyclicReader_inNearPlane.Read(1);
                    item_cyclicReader_inFarPlane = cyclicReader_inFarPlane.Read(1);
                    item_cyclicReader_inTargetMode = cyclicReader_inTargetMode.Read(1);
                    item_cyclicReader_inTargetIndex = cyclicReader_inTargetIndex.Read(1);
                    item_cyclicReader_inRightHanded = cyclicReader_inRightHanded.Read(1);
                    item_cyclicReader_inRaySelectable = cyclicReader_inRaySelectable.Read(1);
                    // The order of these twelve arguments is the only thing that ties each input
                    // stream to its meaning in the state, so it must stay aligned with the casts
                    // above.
                    itemOutState_Out = global::_FENROLIO_Cameras_.FENROLIO.EditingFramework._Operations_.CameraState_Join_3d(item_cyclicReader_inViewMatrix, item_cyclicReader_inProjectionMatrix, item_cyclicReader_inInverseViewMatrix, item_cyclicReader_inInverseProjectionMatrix, item_cyclicReader_inViewOffset, item_cyclicReader_inOutputOffset, item_cyclicReader_inNearPlane, item_cyclicReader_inFarPlane, item_cyclicReader_inTargetMode, item_cyclicReader_inTargetIndex, item_cyclicReader_inRightHanded, item_cyclicReader_inRaySelectable);
                    WriterOutState_Out.Write(itemOutState_Out, 1);
                }
                else
                {
                    // This Matrix buffer is split into four regions of 1024: view at 0, projection
                    // at 1024, inverse view at 2048 and inverse projection at 3072.
                    global::Xenko.Core.Mathematics.Matrix[] inputArray_cyclicReader_inViewMatrix = global::FENROLIO.Utils.Streams.MemoryPool<global::Xenko.Core.Mathematics.Matrix>.GetArray(4096);
                    // View offsets occupy slots 0 to 1023 and output offsets slots 1024 to 2047.
                    global::Xenko.Core.Mathematics.Vector3[] inputArray_cyclicReader_inViewOffset = global::FENROLIO.Utils.Streams.MemoryPool<global::Xenko.Core.Mathematics.Vector3>.GetArray(2048);
                    // Near planes use the first region and far planes the second.
                    global::System.Single[] inputArray_cyclicReader_inNearPlane = global::FENROLIO.Utils.Streams.MemoryPool<global::System.Single>.GetArray(2048);
                    // Three Boolean inputs share this buffer: target mode at 0, right-handed at
                    // 1024 and ray-selectable at 2048.
                    global::System.Boolean[] inputArray_cyclicReader_inTargetMode = global::FENROLIO.Utils.Streams.MemoryPool<global::System.Boolean>.GetArray(3072);
                    // Target index is the only Int32 input, so it gets its own array with a single
                    // region.
                    global::System.Int32[] inputArray_cyclicReader_inTargetIndex = global::FENROLIO.Utils.Streams.MemoryPool<global::System.Int32>.GetArray(1024);
                    global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraState_R[] outputArray_OutState_Out = global::FENROLIO.Utils.Streams.MemoryPool<global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraState_R>.GetArray(1024);
                    try
                    {
                        // Blocks of at most 1024 slices; maxLength 3000, for example, gives blocks
                        // of 1024, 1024 and 952.
                        int loopCount_3 = maxLength;
                        while ((loopCount_3 > 0))
                        {
                            int arraySize = global::System.Math.Min(1024, loopCount_3);
                            // Each reader writes arraySize values into its own region. Read order
                            // does not affect the result because the regions never overlap, but
                            // the offsets must match the indices used in the join call below.
                            cyclicReader_inViewMatrix.Read(inputArray_cyclicReader_inViewMatrix, 0, arraySize, 1);
                            cyclicReader_inProjectionMatrix.Read(inputArray_cyclicReader_inViewMatrix, 1024, arraySize, 1);
                            cyclicReader_inInverseViewMatrix.Read(inputArray_cyclicReader_inViewMatrix, 2048, arraySize, 1);
                            cyclicReader_inInverseProjectionMatrix.Read(inputArray_cyclicReader_inViewMatrix, 3072, arraySize, 1);
                            cyclicReader_inViewOffset.Read(inputArray_cyclicReader_inViewOffset, 0, arraySize, 1);
                            cyclicReader_inOutputOffset.Read(inputArray_cyclicReader_inViewOffset, 1024, arraySize, 1);
                            cyclicReader_inNearPlane.Read(inputArray_cyclicReader_inNearPlane, 0, arraySize, 1);
                            cyclicReader_inFarPlane.Read(inputArray_cyclicReader_inNearPlane, 1024, arraySize, 1);
                            cyclicReader_inTargetMode.Read(inputArray_cyclicReader_inTargetMode, 0, arraySize, 1);
                            // The Int32 target-index read sits between the Boolean reads only
                            // because it follows the input order; it uses its own array.
                            cyclicReader_inTargetIndex.Read(inputArray_cyclicReader_inTargetIndex, 0, arraySize, 1);
                            cyclicReader_inRightHanded.Read(inputArray_cyclicReader_inTargetMode, 1024, arraySize, 1);
                            cyclicReader_inRaySelectable.Read(inputArray_cyclicReader_inTargetMode, 2048, arraySize, 1);
                            int i = 0;
                            while ((i < arraySize))
                            {
                                // For slice i, each value is taken from its region, for example i
                                // = 5 reads view at 5, projection at 1029, inverse view at 2053,
                                // inverse projection at 3077, right-handed at 1029 and
                                // ray-selectable at 2053.
                                itemOutState_Out = global::_FENROLIO_Cameras_.FENROLIO.EditingFramework._Operations_.CameraState_Join_3d(inputArray_cyclicReader_inViewMatrix[i], inputArray_cyclicReader_inViewMatrix[(i + 1024)], inputArray_cyclicReader_inViewMatrix[(i + 2048)], inputArray_cyclicReader_inViewMatrix[(i + 3072)], inputArray_cyclicReader_inViewOffset[i], inputArray_cyclicReader_inViewOffset[(i + 1024)], inputArray_cyclicReader_inNearPlane[i], inputArray_cyclicReader_inNearPlane[(i + 1024)], inputArray_cyclicReader_inTargetMode[i], inputArray_cyclicReader_inTargetIndex[i], inputArray_cyclicReader_inTargetMode[(i + 1024)], inputArray_cyclicReader_inTargetMode[(i + 2048)]);
                                outputArray_OutState_Out[i] = itemOutState_Out;
                                i = (i + 1);
                            }
                            // Writes the block's joined states; after the last block the output
                            // holds exactly maxLength states.
                            WriterOutState_Out.Write(outputArray_OutState_Out, 0, arraySize, 1);
                            loopCount_3 = (loopCount_3 - arraySize);
                        }
                    }
                    finally
                    {
                        // Returns all six pooled arrays, including when a join call throws.
                        global::FENROLIO.Utils.Streams.MemoryPool<global::Xenko.Core.Mathematics.Matrix>.PutArray(inputArray_cyclicReader_inViewMatrix);
                        global::FENROLIO.Utils.Streams.MemoryPool<global::Xenko.Core.Mathematics.Vector3>.PutArray(inputArray_cyclicReader_inViewOffset);
                        global::FENROLIO.Utils.Streams.MemoryPool<global::System.Single>.PutArray(inputArray_cyclicReader_inNearPlane);
                        global::FENROLIO.Utils.Streams.MemoryPool<global::System.Boolean>.PutArray(inputArray_cyclicReader_inTargetMode);
                        global::FENROLIO.Utils.Streams.MemoryPool<global::System.Int32>.PutArray(inputArray_cyclicReader_inTargetIndex);
                        global::FENROLIO.Utils.Streams.MemoryPool<global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraState_R>.PutArray(outputArray_OutState_Out);
                    }
                }
            }
        }
    }
    
    [global::FENROLIO.VLIntegration.EvaluatorAttribute("MS0CeASNsinNhnzd5NtPtL")]
    internal partial class __CameraState_Split_3d_M_EVALUATOR__ : global::FENROLIO.VLIntegration.INodeEvaluator
    {
        /// <summary>
        /// Returns the nested __WITNESS__ type of the 3D split evaluator.
        /// </summary>
        public global::System.Type GetWitness()
        {
            return typeof(__CameraState_Split_3d_M_EVALUATOR__.__WITNESS__);
        }
        
        /// <summary>
        /// This evaluator has no node object and always returns null.
        /// </summary>
        public global::System.Object CreateNode(global::VL.Core.NodeContext nodeContext)
        {
            return null;
        }
        
        /// <summary>
        /// Splits each 3D camera state into twelve outputs, which mirror the twelve inputs of the
        /// 3D join in the same positions.
        /// </summary>
        public void Evaluate(
        int maxLength,
        global::FENROLIO.Utils.Streams.IInStream[] inputStreams,
        global::FENROLIO.Utils.Streams.IOutStream[] outputStreams)
        {
            // Input 0 must carry the 3D CameraState_R; outputs 0 to 11 must have the element types
            // shown, in the same order as the inputs of the 3D join.
            global::FENROLIO.Utils.Streams.IInStream<global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraState_R> InState_In = ((global::FENROLIO.Utils.Streams.IInStream<global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraState_R>)(inputStreams[0]));
            global::FENROLIO.Utils.Streams.IOutStream<global::Xenko.Core.Mathematics.Matrix> ViewMatrix = ((global::FENROLIO.Utils.Streams.IOutStream<global::Xenko.Core.Mathematics.Matrix>)(outputStreams[0]));
            global::FENROLIO.Utils.Streams.IOutStream<global::Xenko.Core.Mathematics.Matrix> ProjectionMatrix = ((global::FENROLIO.Utils.Streams.IOutStream<global::Xenko.Core.Mathematics.Matrix>)(outputStreams[1]));
            global::FENROLIO.Utils.Streams.IOutStream<global::Xenko.Core.Mathematics.Matrix> InverseViewMatrix = ((global::FENROLIO.Utils.Streams.IOutStream<global::Xenko.Core.Mathematics.Matrix>)(outputStreams[2]));
            global::FENROLIO.Utils.Streams.IOutStream<global::Xenko.Core.Mathematics.Matrix> InverseProjectionMatrix = ((global::FENROLIO.Utils.Streams.IOutStream<global::Xenko.Core.Mathematics.Matrix>)(outputStreams[3]));
            global::FENROLIO.Utils.Streams.IOutStream<global::Xenko.Core.Mathematics.Vector3> ViewOffset = ((global::FENROLIO.Utils.Streams.IOutStream<global::Xenko.Core.Mathematics.Vector3>)(outputStreams[4]));
            global::FENROLIO.Utils.Streams.IOutStream<global::Xenko.Core.Mathematics.Vector3> OutputOffset = ((global::FENROLIO.Utils.Streams.IOutStream<global::Xenko.Core.Mathematics.Vector3>)(outputStreams[5]));
            global::FENROLIO.Utils.Streams.IOutStream<global::System.Single> NearPlane = ((global::FENROLIO.Utils.Streams.IOutStream<global::System.Single>)(outputStreams[6]));
            global::FENROLIO.Utils.Streams.IOutStream<global::System.Single> FarPlane = ((global::FENROLIO.Utils.Streams.IOutStream<global::System.Single>)(outputStreams[7]));
            global::FENROLIO.Utils.Streams.IOutStream<global::System.Boolean> TargetMode = ((global::FENROLIO.Utils.Streams.IOutStream<global::System.Boolean>)(outputStreams[8]));
            global::FENROLIO.Utils.Streams.IOutStream<global::System.Int32> TargetIndex = ((global::FENROLIO.Utils.Streams.IOutStream<global::System.Int32>)(outputStreams[9]));
            global::FENROLIO.Utils.Streams.IOutStream<global::System.Boolean> RightHanded = ((global::FENROLIO.Utils.Streams.IOutStream<global::System.Boolean>)(outputStreams[10]));
            global::FENROLIO.Utils.Streams.IOutStream<global::System.Boolean> RaySelectable = ((global::FENROLIO.Utils.Streams.IOutStream<global::System.Boolean>)(outputStreams[11]));
            
            // Every output is sized to maxLength before its writer is opened; none is left at an
            // earlier length.
            ViewMatrix.Length = maxLength;
            ProjectionMatrix.Length = maxLength;
            InverseViewMatrix.Length = maxLength;
            InverseProjectionMatrix.Length = maxLength;
            ViewOffset.Length = maxLength;
            OutputOffset.Length = maxLength;
            NearPlane.Length = maxLength;
            FarPlane.Length = maxLength;
            TargetMode.Length = maxLength;
            TargetIndex.Length = maxLength;
            RightHanded.Length = maxLength;
            RaySelectable.Length = maxLength;
            
            // The input uses a plain reader, and twelve writers follow; all thirteen are disposed
            // together at the end of the block.
            using (var ReaderInState_In = InState_In.GetReader())
            using (var WriterViewMatrix = ViewMatrix.GetWriter())
            using (var WriterProjectionMatrix = ProjectionMatrix.GetWriter())
            using (var WriterInverseViewMatrix = InverseViewMatrix.GetWriter())
            using (var WriterInverseProjectionMatrix = InverseProjectionMatrix.GetWriter())
            using (var WriterViewOffset = ViewOffset.GetWriter())
            using (var WriterOutputOffset = OutputOffset.GetWriter())
            using (var WriterNearPlane = NearPlane.GetWriter())
            using (var WriterFarPlane = FarPlane.GetWriter())
            using (var WriterTargetMode = TargetMode.GetWriter())
            using (var WriterTargetIndex = TargetIndex.GetWriter())
            using (var WriterRightHanded = RightHanded.GetWriter())
            using (var WriterRaySelectable = RaySelectable.GetWriter())
            {
                global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraState_R itemInState_In;
                global::Xenko.Core.Mathematics.Matrix itemViewMatrix;
                global::Xenko.Core.Mathematics.Matrix itemProjectionMatrix;
                global::Xenko.Core.Mathematics.Matrix itemInverseViewMatrix;
                global::Xenko.Core.Mathematics.Matrix itemInverseProjectionMatrix;
                global::Xenko.Core.Mathematics.Vector3 itemViewOffset;
                global::Xenko.Core.Mathematics.Vector3 itemOutputOffset;
                global::System.Single itemNearPlane;
                global::System.Single itemFarPlane;
                global::System.Boolean itemTargetMode;
                global::System.Int32 itemTargetIndex;
                global::System.Boolean itemRightHanded;
                global::System.Boolean itemRaySelectable;
                
                // The single-slice path reads one state and writes one item to each of the twelve
                // outputs.
                if ((maxLength == 1))
                {
                    itemInState_In = ReaderInState_In.Read(1);
                    // The view matrix is the return value and the remaining eleven parts arrive as
                    // out parameters, in the order the outputs were cast.
                    itemViewMatrix = global::_FENROLIO_Cameras_.FENROLIO.EditingFramework._Operations_.CameraState_Split_3d(itemInState_In, out itemProjectionMatrix, out itemInverseViewMatrix, out itemInverseProjectionMatrix, out itemViewOffset, out itemOutputOffset, out itemNearPlane, out itemFarPlane, out itemTargetMode, out itemTargetIndex, out itemRightHanded, out itemRaySelectable);
                    WriterViewMatrix.Write(itemViewMatrix, 1);
                    WriterProjectionMatrix.Write(itemProjectionMatrix, 1);
                    WriterInverseViewMatrix.Write(itemInverseViewMatrix, 1);
                    WriterInverseProjectionMatrix.Write(itemInverseProjectionMatrix, 1);
                    WriterViewOffset.Write(itemViewOffset, 1);
                    WriterOutputOffset.Write(itemOutputOffset, 1);
                    WriterNearPlane.Write(itemNearPlane, 1);
                    WriterFarPlane.Write(itemFarPlane, 1);
                    WriterTargetMode.Write(itemTargetMode, 1);
                    WriterTargetIndex.Write(itemTargetIndex, 1);
                    WriterRightHanded.Write(itemRightHanded, 1);
                    WriterRaySelectable.Write(itemRaySelectable, 1);
                }
                else
                {
                    // Pooled buffers mirror those of the 3D join: one for input states, and the
                    // output arrays grouped by element type with one 1024-slot region per output.
                    global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraState_R[] inputArray_InState_In = global::FENROLIO.Utils.Streams.MemoryPool<global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraState_R>.GetArray(1024);
                    // Four regions: view 0, projection 1024, inverse view 2048, inverse projection
                    // 3072, so the largest index used is 1023 + 3072 = 4095.
                    global::Xenko.Core.Mathematics.Matrix[] outputArray_ViewMatrix = global::FENROLIO.Utils.Streams.MemoryPool<global::Xenko.Core.Mathematics.Matrix>.GetArray(4096);
                    global::Xenko.Core.Mathematics.Vector3[] outputArray_ViewOffset = global::FENROLIO.Utils.Streams.MemoryPool<global::Xenko.Core.Mathematics.Vector3>.GetArray(2048);
                    global::System.Single[] outputArray_NearPlane = global::FENROLIO.Utils.Streams.MemoryPool<global::System.Single>.GetArray(2048);
                    // Three regions for the Boolean outputs: target mode, right-handed and
                    // ray-selectable.
                    global::System.Boolean[] outputArray_TargetMode = global::FENROLIO.Utils.Streams.MemoryPool<global::System.Boolean>.GetArray(3072);
                    global::System.Int32[] outputArray_TargetIndex = global::FENROLIO.Utils.Streams.MemoryPool<global::System.Int32>.GetArray(1024);
                    try
                    {
                        // Processes the input in blocks of up to 1024 states, reading each block
                        // into the input buffer before splitting it.
                        int loopCount_4 = maxLength;
                        while ((loopCount_4 > 0))
                        {
                            int arraySize = global::System.Math.Min(1024, loopCount_4);
                            ReaderInState_In.Read(inputArray_InState_In, 0, arraySize, 1);
                            int i = 0;
                            while ((i < arraySize))
                            {
                                // Each state is split once, and its twelve parts are scattered
                                // into their regions at slot i plus that region's offset.
                                itemViewMatrix = global::_FENROLIO_Cameras_.FENROLIO.EditingFramework._Operations_.CameraState_Split_3d(inputArray_InState_In[i], out itemProjectionMatrix, out itemInverseViewMatrix, out itemInverseProjectionMatrix, out itemViewOffset, out itemOutputOffset, out itemNearPlane, out itemFarPlane, out itemTargetMode, out itemTargetIndex, out itemRightHanded, out itemRaySelectable);
                                outputArray_ViewMatrix[i] = itemViewMatrix;
                                outputArray_ViewMatrix[(i + 1024)] = itemProjectionMatrix;
                                outputArray_ViewMatrix[(i + 2048)] = itemInverseViewMatrix;
                                outputArray_ViewMatrix[(i + 3072)] = itemInverseProjectionMatrix;
                                outputArray_ViewOffset[i] = itemViewOffset;
                                outputArray_ViewOffset[(i + 1024)] = itemOutputOffset;
                                outputArray_NearPlane[i] = itemNearPlane;
                                outputArray_NearPlane[(i + 1024)] = itemFarPlane;
                                outputArray_TargetMode[i] = itemTargetMode;
                                outputArray_TargetIndex[i] = itemTargetIndex;
                                outputArray_TargetMode[(i + 1024)] = itemRightHanded;
                                outputArray_TargetMode[(i + 2048)] = itemRaySelectable;
                                i = (i + 1);
                            }
                            // Each writer takes arraySize items from the region its part was
                            // stored in; swapping an offset here would send one part's values to
                            // another output.
                            WriterViewMatrix.Write(outputArray_ViewMatrix, 0, arraySize, 1);
                            WriterProjectionMatrix.Write(outputArray_ViewMatrix, 1024, arraySize, 1);
                            WriterInverseViewMatrix.Write(outputArray_ViewMatrix, 2048, arraySize, 1);
                            WriterInverseProjectionMatrix.Write(outputArray_ViewMatrix, 3072, arraySize, 1);
                            WriterViewOffset.Write(outputArray_ViewOffset, 0, arraySize, 1);
                            WriterOutputOffset.Write(outputArray_ViewOffset, 1024, arraySize, 1);
                            WriterNearPlane.Write(outputArray_NearPlane, 0, arraySize, 1);
                            WriterFarPlane.Write(outputArray_NearPlane, 1024, arraySize, 1);
                            WriterTargetMode.Write(outputArray_TargetMode, 0, arraySize, 1);
                            WriterTargetIndex.Write(outputArray_TargetIndex, 0, arraySize, 1);
                            WriterRightHanded.Write(outputArray_TargetMode, 1024, arraySize, 1);
                            WriterRaySelectable.Write(outputArray_TargetMode, 2048, arraySize, 1);
                            // Moves on to the next block; the loop ends once all maxLength states
                            // have been split.
                            loopCount_4 = (loopCount_4 - arraySize);
                        }
                    }
                    finally
                    {
                        // Returns the input buffer and the five output buffers to their pools
                        // whether or not splitting finished normally.
                        global::FENROLIO.Utils.Streams.MemoryPool<global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraState_R>.PutArray(inputArray_InState_In);
                        global::FENROLIO.Utils.Streams.MemoryPool<global::Xenko.Core.Mathematics.Matrix>.PutArray(outputArray_ViewMatrix);
                        global::FENROLIO.Utils.Streams.MemoryPool<global::Xenko.Core.Mathematics.Vector3>.PutArray(outputArray_ViewOffset);
                        global::FENROLIO.Utils.Streams.MemoryPool<global::System.Single>.PutArray(outputArray_NearPlane);
                        global::FENROLIO.Utils.Streams.MemoryPool<global::System.Boolean>.PutArray(outputArray_TargetMode);
                        global::FENROLIO.Utils.Streams.MemoryPool<global::System.Int32>.PutArray(outputArray_TargetIndex);
                    }
                }
            }
        }
    }
}
