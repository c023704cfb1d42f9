using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Dxgi.Common;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Windows.Win32.Graphics.Direct3D11;

internal unsafe partial struct ID3D11DeviceContext1 : IVTable<ID3D11DeviceContext1, ID3D11DeviceContext1.Vtbl>, IVTable, IComIID
{
    /// <summary>
    /// Bind one or more render targets atomically and the unordered-access views (UAVs) to the output-merger stage.
    /// </summary>
    /// <param name="NumRTVs">
    /// Number of render targets to bind.
    /// </param>
    /// <param name="ppRenderTargetViews">
    /// A reference to an array of ID3D11RenderTargetView interfaces.
    /// </param>
    /// <param name="pDepthStencilView">
    /// A reference to an ID3D11DepthStencilView object.
    /// </param>
    /// <param name="UAVStartSlot">
    /// Index value in the device’s array of UAVs to start binding to (ranges from 0 to D3D11_1_UAV_SLOT_COUNT - 1).
    /// </param>
    /// <param name="ppUnorderedAccessViews">
    /// A reference to an array of ID3D11UnorderedAccessView interfaces. Any of the views can be <c>NULL</c> to indicate an unbound slot.
    /// </param>
    /// <param name="pUAVInitialCounts">
    /// An array of append and consume buffer offsets. A value of -1 indicates to keep the current offset.
    /// </param>
    internal void OMSetRenderTargetsAndUnorderedAccessViews(uint NumRTVs, ID3D11RenderTargetView** ppRenderTargetViews, ID3D11DepthStencilView* pDepthStencilView, uint UAVStartSlot, ID3D11UnorderedAccessView** ppUnorderedAccessViews, ReadOnlySpan<uint> pUAVInitialCounts)
    {
        // An empty span pins to a null pointer, so the call goes out with a UAV count of 0 and a
        // null counts array. The UAV count is taken from this span's length. For example, three
        // initial counts give NumUAVs 3, so ppUnorderedAccessViews must point at least at three
        // entries.
        fixed (uint* pUAVInitialCountsLocal = &pUAVInitialCounts.GetPinnableReference())
        {
            // The count is inserted here, ahead of the UAV array, so the arguments reach the
            // pointer overload in the native order.
            OMSetRenderTargetsAndUnorderedAccessViews(NumRTVs, ppRenderTargetViews, pDepthStencilView, UAVStartSlot, (uint)pUAVInitialCounts.Length, ppUnorderedAccessViews, pUAVInitialCountsLocal);
        }
    }

    /// <summary>
    /// Native code reaches this method through a stdcall function pointer in the vtable, so its
    /// parameters must match the native slot exactly in order, type and count. Managed code cannot
    /// call an UnmanagedCallersOnly method directly. Here NumUAVs comes before the UAV array.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void OMSetRenderTargetsAndUnorderedAccessViews(ID3D11DeviceContext1* pThis, uint NumRTVs, [Optional] ID3D11RenderTargetView** ppRenderTargetViews, [Optional] ID3D11DepthStencilView* pDepthStencilView, uint UAVStartSlot, uint NumUAVs, [Optional] ID3D11UnorderedAccessView** ppUnorderedAccessViews, [Optional] uint* pUAVInitialCounts)
    {
        // An exception cannot unwind into the native caller, and a void method has no HRESULT to
        // report it through. Any exception raised in this block therefore ends in FailFast.
        try
        {
            // pThis is the native interface pointer of the wrapper, and UnwrapCCW recovers the
            // managed implementation behind it. A failing HRESULT is thrown and caught below, so a
            // bad pThis also terminates the process.
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.OMSetRenderTargetsAndUnorderedAccessViews(NumRTVs, ppRenderTargetViews, pDepthStencilView, UAVStartSlot, NumUAVs, ppUnorderedAccessViews, pUAVInitialCounts);
        }
        catch (global::System.Exception __exception)
        {
            // FailFast ends the process without running the finally blocks or handlers further up
            // the stack. The exception is attached so it appears in the crash report.
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            // FailFast never returns, so this rethrow is never reached. It only gives the compiler
            // a terminating statement for the path.
            throw;
        }
    }

    /// <summary>
    /// Bind a blend-state object to the output-merger stage.
    /// </summary>
    /// <param name="pBlendState">
    /// A reference to a blend-state interface (see ID3D11BlendState). Passing <c>NULL</c> sets the blend state to the default blend state.
    /// </param>
    /// <param name="BlendFactor">
    /// An array of RGBA blend factors, that modulate values for the pixel shader, render target, or both. At least four values are required.
    /// </param>
    /// <param name="SampleMask">
    /// A sample mask that determines which samples get updated in all the active render targets. 0xffffffff indicates all samples are enabled.
    /// </param>
    [OverloadResolutionPriority(1)]
    internal void OMSetBlendState(ID3D11BlendState* pBlendState, ReadOnlySpan<float> BlendFactor, uint SampleMask)
    {
        // Pinning keeps the pointer valid for the whole forwarded call. The length check below
        // still runs before anything reads through the pointer.
        fixed (float* blendFactorLocal = &BlendFactor.GetPinnableReference())
        {
            // The pointer carries no length, and four floats are expected behind it, so a shorter
            // span is rejected. An empty span is rejected too. A longer span passes, and only its
            // first four elements are used.
            if (BlendFactor.Length < 4)
                throw new ArgumentException();

            OMSetBlendState(pBlendState, blendFactorLocal, SampleMask);
        }
    }

    /// <summary>
    /// Null pBlendState and a null BlendFactor are both forwarded unchanged. The Optional markers
    /// only describe the native contract.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void OMSetBlendState(ID3D11DeviceContext1* pThis, [Optional] ID3D11BlendState* pBlendState, [Optional] float* BlendFactor, uint SampleMask)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.OMSetBlendState(pBlendState, BlendFactor, SampleMask);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>Bind a depth-stencil state object to the output-merger stage.</summary>
    /// <param name="pDepthStencilState">
    /// A reference to a depth-stencil state interface (see ID3D11DepthStencilState) to bind to the device. Passing <c>NULL</c> sets the default depth-stencil
    /// state.
    /// </param>
    /// <param name="StencilRef">
    /// Reference value to perform against when doing a depth-stencil test.
    /// </param>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void OMSetDepthStencilState(ID3D11DeviceContext1* pThis, [Optional] ID3D11DepthStencilState* pDepthStencilState, uint StencilRef)
    {
        // StencilRef is forwarded as a full uint, and any range limit is left to the
        // implementation.
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.OMSetDepthStencilState(pDepthStencilState, StencilRef);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Binds an array of stream-output buffers to the output of the pipeline.
    /// </summary>
    /// <param name="ppSOTargets">
    /// Reference to an array of stream-output buffers to bind to the device.
    /// </param>
    /// <param name="pOffsets">
    /// Array of offsets, one for each buffer in <c>ppSOTargets</c>. A value of -1 causes the stream output to be appended after the last written data.
    /// </param>
    internal void SOSetTargets(ID3D11Buffer** ppSOTargets, ReadOnlySpan<uint> pOffsets)
    {
        // The buffer count comes from the offsets span. For example, two offsets give NumBuffers
        // 2, so ppSOTargets must hold two entries. An empty span sends 0 with a null offsets
        // pointer.
        fixed (uint* pOffsetsLocal = &pOffsets.GetPinnableReference())
        {
            SOSetTargets((uint)pOffsets.Length, ppSOTargets, pOffsetsLocal);
        }
    }

    /// <summary>
    /// The count comes first, then the targets, then the offsets, matching the native slot.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void SOSetTargets(ID3D11DeviceContext1* pThis, uint NumBuffers, [Optional] ID3D11Buffer** ppSOTargets, [Optional] uint* pOffsets)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.SOSetTargets(NumBuffers, ppSOTargets, pOffsets);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Apart from pThis this takes no arguments, but it still goes through the same unwrap and
    /// fail-fast path.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void DrawAuto(ID3D11DeviceContext1* pThis)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.DrawAuto();
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Draw indexed, instanced, GPU-generated primitives.
    /// </summary>
    /// <param name="pBufferForArgs">
    /// Buffer containing the draw arguments.
    /// </param>
    /// <param name="AlignedByteOffsetForArgs">
    /// Aligned offset where the draw arguments begin in the buffer.
    /// </param>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void DrawIndexedInstancedIndirect(ID3D11DeviceContext1* pThis, ID3D11Buffer* pBufferForArgs, uint AlignedByteOffsetForArgs)
    {
        // AlignedByteOffsetForArgs is forwarded unchanged, and no alignment check happens on this
        // side.
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.DrawIndexedInstancedIndirect(pBufferForArgs, AlignedByteOffsetForArgs);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Draw instanced, GPU-generated primitives.
    /// </summary>
    /// <param name="pBufferForArgs">
    /// A buffer that contains the draw arguments.
    /// </param>
    /// <param name="AlignedByteOffsetForArgs">
    /// Offset in bytes where the draw arguments start within <c>pBufferForArgs</c>.
    /// </param>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void DrawInstancedIndirect(ID3D11DeviceContext1* pThis, ID3D11Buffer* pBufferForArgs, uint AlignedByteOffsetForArgs)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.DrawInstancedIndirect(pBufferForArgs, AlignedByteOffsetForArgs);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>Execute a command list from a thread group.</summary>
    /// <param name="ThreadGroupCountX">
    /// Number of groups dispatched in the x direction.
    /// </param>
    /// <param name="ThreadGroupCountY">
    /// Number of groups dispatched in the y direction.
    /// </param>
    /// <param name="ThreadGroupCountZ">
    /// Number of groups dispatched in the z direction.
    /// </param>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void Dispatch(ID3D11DeviceContext1* pThis, uint ThreadGroupCountX, uint ThreadGroupCountY, uint ThreadGroupCountZ)
    {
        // The total number of groups is the product of the three counts: 8 × 8 × 1 launches 64
        // groups. A zero in any dimension is forwarded as is.
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.Dispatch(ThreadGroupCountX, ThreadGroupCountY, ThreadGroupCountZ);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>Execute a command list over one or more thread groups, with the group counts read from a buffer.</summary>
    /// <param name="pBufferForArgs">Buffer containing the thread group counts.</param>
    /// <param name="AlignedByteOffsetForArgs">Aligned offset in bytes where the thread group counts start.</param>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void DispatchIndirect(ID3D11DeviceContext1* pThis, ID3D11Buffer* pBufferForArgs, uint AlignedByteOffsetForArgs)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.DispatchIndirect(pBufferForArgs, AlignedByteOffsetForArgs);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// A null rasterizer state is passed through to the implementation unchanged.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void RSSetState(ID3D11DeviceContext1* pThis, [Optional] ID3D11RasterizerState* pRasterizerState)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.RSSetState(pRasterizerState);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>Bind an array of viewports to the rasterizer stage of the pipeline.</summary>
    /// <param name="pViewports">An array of D3D11_VIEWPORT structures to bind to the device.</param>
    internal void RSSetViewports(ReadOnlySpan<D3D11_VIEWPORT> pViewports)
    {
        // The viewport count equals the span length, and an empty span sends 0 with a null
        // pointer. The structs are passed by address, so the span must stay pinned until the call
        // returns, which the fixed block ensures.
        fixed (D3D11_VIEWPORT* pViewportsLocal = &pViewports.GetPinnableReference())
        {
            RSSetViewports((uint)pViewports.Length, pViewportsLocal);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void RSSetViewports(ID3D11DeviceContext1* pThis, uint NumViewports, [Optional] D3D11_VIEWPORT* pViewports)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.RSSetViewports(NumViewports, pViewports);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>Bind an array of scissor rectangles to the rasterizer stage.</summary>
    /// <param name="pRects">An array of the new scissor rectangles to bind to a device.</param>
    internal void RSSetScissorRects(ReadOnlySpan<RECT> pRects)
    {
        // Scissor rects follow the same rule: four RECTs send NumRects 4 and a pointer to the
        // first one.
        fixed (RECT* pRectsLocal = &pRects.GetPinnableReference())
        {
            RSSetScissorRects((uint)pRects.Length, pRectsLocal);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void RSSetScissorRects(ID3D11DeviceContext1* pThis, uint NumRects, [Optional] RECT* pRects)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.RSSetScissorRects(NumRects, pRects);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// DstX, DstY, DstZ and a possibly null pSrcBox are forwarded unchanged. No bounds check
    /// against either resource happens on this side.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void CopySubresourceRegion(ID3D11DeviceContext1* pThis, ID3D11Resource* pDstResource, uint DstSubresource, uint DstX, uint DstY, uint DstZ, ID3D11Resource* pSrcResource, uint SrcSubresource, [Optional] D3D11_BOX* pSrcBox)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.CopySubresourceRegion(pDstResource, DstSubresource, DstX, DstY, DstZ, pSrcResource, SrcSubresource, pSrcBox);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>Copy the entire contents of the source resource to the destination resource using the GPU.</summary>
    /// <param name="pDstResource">Reference to the ID3D11Resource that is the destination resource.</param>
    /// <param name="pSrcResource">Reference to the ID3D11Resource that is the source resource. The source resource must be different from the destination
    /// resource.</param>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void CopyResource(ID3D11DeviceContext1* pThis, ID3D11Resource* pDstResource, ID3D11Resource* pSrcResource)
    {
        // Neither resource pointer is inspected here. The rule that source and destination differ
        // is left to the implementation.
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.CopyResource(pDstResource, pSrcResource);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Copies data from memory to a subresource.
    /// </summary>
    /// <param name="pDstResource">
    /// A reference to the destination resource.
    /// </param>
    /// <param name="DstSubresource">
    /// A zero-based index that identifies the destination subresource. For a definition of how to compute this value, see D3D11CalcSubresource.
    /// </param>
    /// <param name="pDstBox">
    /// A reference to a box that defines the portion of the destination subresource to copy the resource data into. If <c>NULL</c>, the data is written to
    /// the destination subresource with no offset.
    /// </param>
    /// <param name="pSrcData">A reference to the source data in memory.</param>
    /// <param name="SrcRowPitch">The size of one row of the source data.</param>
    /// <param name="SrcDepthPitch">The size of one depth slice of source data.</param>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void UpdateSubresource(ID3D11DeviceContext1* pThis, ID3D11Resource* pDstResource, uint DstSubresource, [Optional] D3D11_BOX* pDstBox, void* pSrcData, uint SrcRowPitch, uint SrcDepthPitch)
    {
        // pSrcData carries no length, so the bytes read are implied by the box, the pitches and
        // the format, and the caller's buffer must cover them. For example, a box 16 texels wide
        // and 4 rows tall, at 4 bytes per texel with SrcRowPitch 64, needs 3 × 64 + 16 × 4 = 256
        // bytes.
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.UpdateSubresource(pDstResource, DstSubresource, pDstBox, pSrcData, SrcRowPitch, SrcDepthPitch);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>Copy data from a buffer holding variable length data.</summary>
    /// <param name="pDstBuffer">
    /// Reference to a destination ID3D11Buffer object for which data will be written to the buffer location specified in <c>DstAlignedByteOffset</c>
    /// </param>
    /// <param name="DstAlignedByteOffset">
    /// Offset, in bytes, from the start of <c>pDstBuffer</c> to the location to write the integer data that has the append/consume counter.
    /// </param>
    /// <param name="pSrcView">Reference to the ID3D11UnorderedAccessView object to get the hidden counter from.</param>
    /// <remarks>
    /// <para>Use this method to retrieve internal counts for buffers created with
    /// D3D11_BUFFER_UAV_FLAG_APPEND or D3D11_BUFFER_UAV_FLAG_COUNTER.</para>
    /// </remarks>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void CopyStructureCount(ID3D11DeviceContext1* pThis, ID3D11Buffer* pDstBuffer, uint DstAlignedByteOffset, ID3D11UnorderedAccessView* pSrcView)
    {
        // DstAlignedByteOffset is forwarded unchanged. The counter is written as one 32-bit value
        // at that offset, so the buffer needs four bytes from there.
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.CopyStructureCount(pDstBuffer, DstAlignedByteOffset, pSrcView);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>Set all the elements in a render target view to one value.</summary>
    /// <param name="pRenderTargetView">A reference to an ID3D11RenderTargetView.</param>
    /// <param name="ColorRGBA">
    /// A 4-component array that represents the color to use to clear the render target view.
    /// </param>
    [OverloadResolutionPriority(1)]
    internal void ClearRenderTargetView(ID3D11RenderTargetView* pRenderTargetView, ReadOnlySpan<float> ColorRGBA)
    {
        // The span is pinned before the check below, and the pointer is only handed on after the
        // check passes.
        fixed (float* ColorRGBALocal = &ColorRGBA.GetPinnableReference())
        {
            // The clear color is read as four floats in R, G, B, A order, so {0f, 0f, 0f, 1f} is
            // opaque black. Spans shorter than four are rejected, and any extra elements are not
            // used.
            if (ColorRGBA.Length < 4)
                throw new ArgumentException();

            ClearRenderTargetView(pRenderTargetView, ColorRGBALocal);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void ClearRenderTargetView(ID3D11DeviceContext1* pThis, ID3D11RenderTargetView* pRenderTargetView, float* ColorRGBA)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.ClearRenderTargetView(pRenderTargetView, ColorRGBA);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>Clears an unordered access resource with bit-precise values.</summary>
    /// <param name="pUnorderedAccessView">
    /// A reference to an ID3D11UnorderedAccessView interface to the resource to clear.
    /// </param>
    /// <param name="Values">
    /// A 4-component array that contains the values to fill the resource view with.
    /// </param>
    [OverloadResolutionPriority(1)]
    internal void ClearUnorderedAccessViewUint(ID3D11UnorderedAccessView* pUnorderedAccessView, ReadOnlySpan<uint> Values)
    {
        // The span is pinned for the duration of the forwarded call.
        fixed (uint* ValuesLocal = &Values.GetPinnableReference())
        {
            // Exactly four uint values are expected, one per component, and they are written bit
            // for bit rather than converted. Fewer than four throws.
            if (Values.Length < 4)
                throw new ArgumentException();

            ClearUnorderedAccessViewUint(pUnorderedAccessView, ValuesLocal);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void ClearUnorderedAccessViewUint(ID3D11DeviceContext1* pThis, ID3D11UnorderedAccessView* pUnorderedAccessView, uint* Values)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.ClearUnorderedAccessViewUint(pUnorderedAccessView, Values);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>Clears an unordered access resource with float values.</summary>
    /// <param name="pUnorderedAccessView">
    /// A reference to an ID3D11UnorderedAccessView interface to the resource to clear.
    /// </param>
    /// <param name="Values">
    /// A 4-component array that contains the values to fill the resource view with.
    /// </param>
    [OverloadResolutionPriority(1)]
    internal void ClearUnorderedAccessViewFloat(ID3D11UnorderedAccessView* pUnorderedAccessView, ReadOnlySpan<float> Values)
    {
        // The span is pinned for the duration of the forwarded call.
        fixed (float* ValuesLocal = &Values.GetPinnableReference())
        {
            // This is the float counterpart of the uint clear and has the same four-element
            // minimum. An empty span throws.
            if (Values.Length < 4)
                throw new ArgumentException();

            ClearUnorderedAccessViewFloat(pUnorderedAccessView, ValuesLocal);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void ClearUnorderedAccessViewFloat(ID3D11DeviceContext1* pThis, ID3D11UnorderedAccessView* pUnorderedAccessView, float* Values)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.ClearUnorderedAccessViewFloat(pUnorderedAccessView, Values);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>Clears the depth-stencil resource.</summary>
    /// <param name="pDepthStencilView">
    /// A reference to the depth stencil to be cleared.
    /// </param>
    /// <param name="ClearFlags">
    ///   <para>Which components of the depth-stencil component(s) to clear. This can be one or more of the following:</para>
    ///   <para>- D3D11_CLEAR_DEPTH - Clear the depth buffer.</para>
    ///   <para>- D3D11_CLEAR_STENCIL - Clear the stencil buffer.</para>
    /// </param>
    /// <param name="Depth">
    /// A floating-point value that the runtime will use to clear the depth buffer.
    /// </param>
    /// <param name="Stencil">
    /// An 8-bit unsigned integer value that the runtime will use to clear the stencil buffer.
    /// </param>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void ClearDepthStencilView(ID3D11DeviceContext1* pThis, ID3D11DepthStencilView* pDepthStencilView, uint ClearFlags, float Depth, byte Stencil)
    {
        // Stencil is already a byte, so values above 255 cannot reach the implementation.
        // ClearFlags may combine D3D11_CLEAR_DEPTH and D3D11_CLEAR_STENCIL.
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.ClearDepthStencilView(pDepthStencilView, ClearFlags, Depth, Stencil);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void GenerateMips(ID3D11DeviceContext1* pThis, ID3D11ShaderResourceView* pShaderResourceView)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.GenerateMips(pShaderResourceView);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>Set the minimum level of detail (LOD) for a resource.</summary>
    /// <param name="pResource">Reference to the resource for which to set the minimum LOD.</param>
    /// <param name="MinLOD">The minimum LOD for the resource.</param>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void SetResourceMinLOD(ID3D11DeviceContext1* pThis, ID3D11Resource* pResource, float MinLOD)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.SetResourceMinLOD(pResource, MinLOD);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>Get the minimum level of detail (LOD) for a resource.</summary>
    /// <param name="pResource">Reference to the resource.</param>
    /// <returns>The minimum LOD.</returns>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static float GetResourceMinLOD(ID3D11DeviceContext1* pThis, ID3D11Resource* pResource)
    {
        // The float result passes straight back to the native caller. On failure no value is
        // produced, because the process ends.
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            return @object.GetResourceMinLOD(pResource);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            // This line is required here, because a method returning float must end every path
            // with a return or a throw.
            throw;
        }
    }

    /// <summary>Copy a multisampled resource into a non-multisampled resource.</summary>
    /// <param name="pDstResource">
    /// A reference to the destination resource (see ID3D11Resource), which must be a created with the D3D11_USAGE_DEFAULT flag.
    /// </param>
    /// <param name="DstSubresource">
    /// The index of the destination subresource. For a definition of how to compute this value, see <c>D3D11CalcSubresource</c>.
    /// </param>
    /// <param name="pSrcResource">
    /// A reference to the source resource (see ID3D11Resource).
    /// </param>
    /// <param name="SrcSubresource">The index of the source subresource.</param>
    /// <param name="Format">
    /// A DXGI_FORMAT that indicates how the multisampled resource will be resolved to a single-sampled resource.
    /// </param>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void ResolveSubresource(ID3D11DeviceContext1* pThis, ID3D11Resource* pDstResource, uint DstSubresource, ID3D11Resource* pSrcResource, uint SrcSubresource, DXGI_FORMAT Format)
    {
        // Format is forwarded without being checked against either resource.
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.ResolveSubresource(pDstResource, DstSubresource, pSrcResource, SrcSubresource, Format);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>Queues commands from a command list onto a device.</summary>
    /// <param name="pCommandList">Reference to the ID3D11CommandList object.</param>
    /// <param name="RestoreContextState">
    ///   <para>* <c>TRUE</c> to save the context state before executing the command list and restore it afterwards.</para>
    ///   <para>* <c>FALSE</c> to leave the context in its default state after execution.</para>
    /// </param>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void ExecuteCommandList(ID3D11DeviceContext1* pThis, ID3D11CommandList* pCommandList, BOOL RestoreContextState)
    {
        // RestoreContextState stays the Win32 BOOL and is not converted to bool, so any nonzero
        // value keeps its original bits.
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.ExecuteCommandList(pCommandList, RestoreContextState);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Binds an array of shader resources to the hull-shader stage.
    /// </summary>
    /// <param name="StartSlot">Index into the device's zero-based array to begin setting shader resources to (ranges from 0 to D3D11_COMMONSHADER_INPUT_RESOURCE_SLOT_COUNT - 1).</param>
    /// <param name="NumViews">Number of shader resources to set.</param>
    /// <param name="ppShaderResourceViews">
    /// Reference to an array of shader resource view interfaces to set to the device.
    /// </param>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void HSSetShaderResources(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
    {
        // StartSlot and NumViews are forwarded unchecked. The slot range in the summary is the
        // caller's responsibility.
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.HSSetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Set a hull shader to the device.
    /// </summary>
    /// <param name="pHullShader">
    /// Reference to a hull shader (see ID3D11HullShader). Passing in <c>NULL</c> disables the shader for this pipeline stage.
    /// </param>
    /// <param name="ppClassInstances">
    /// A reference to an array of class-instance interfaces (see ID3D11ClassInstance).
    /// </param>
    /// <param name="NumClassInstances">
    /// The number of class-instance interfaces in the array (see <c>ppClassInstances</c>); 0 if not used.
    /// </param>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void HSSetShader(ID3D11DeviceContext1* pThis, [Optional] ID3D11HullShader* pHullShader, [Optional] ID3D11ClassInstance** ppClassInstances, uint NumClassInstances)
    {
        // Here the class-instance count follows the array pointer, unlike the resource, sampler
        // and buffer setters. Keep that order, because it mirrors the native slot.
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.HSSetShader(pHullShader, ppClassInstances, NumClassInstances);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Set an array of sampler states to the hull-shader stage.
    /// </summary>
    /// <param name="StartSlot">
    /// Index into the device's zero-based array to begin setting samplers to (ranges from 0 to <c>D3D11_COMMONSHADER_SAMPLER_SLOT_COUNT</c> - 1).
    /// </param>
    /// <param name="NumSamplers">
    /// Number of samplers in the array.
    /// </param>
    /// <param name="ppSamplers">
    /// Reference to an array of sampler-state interfaces (see ID3D11SamplerState).
    /// </param>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void HSSetSamplers(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers)
    {
        // As with shader resources, the slot and count are forwarded unchecked.
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.HSSetSamplers(StartSlot, NumSamplers, ppSamplers);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Sets an array of constant buffers to the hull-shader pipeline stage.
    /// </summary>
    /// <param name="StartSlot">
    /// Index into the device's zero-based array to begin setting constant buffers to (ranges from <c>0</c> to <c>D3D11_COMMONSHADER_CONSTANT_BUFFER_API_SLOT_COUNT</c> - <c>1</c>).
    /// </param>
    /// <param name="NumBuffers">
    /// Number of buffers to set.
    /// </param>
    /// <param name="ppConstantBuffers">
    /// Reference to an array of constant buffers (see ID3D11Buffer) being given to the device.
    /// </param>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static void HSSetConstantBuffers(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers)
    {
        // For example, StartSlot 2 with NumBuffers 3 fills slots 2, 3 and 4 from the first three
        // array entries.
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.HSSetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }
}
