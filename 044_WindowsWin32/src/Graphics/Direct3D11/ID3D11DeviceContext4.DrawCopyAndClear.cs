/*
 * Gives the device-context struct two kinds of entry points for a batch of pipeline, draw, copy
 * and clear calls. The instance methods that take a ReadOnlySpan pin it and pass its address to
 * the pointer-based overload of the same name, using the span length as the count where there is a
 * count parameter. The four-element color, blend-factor and clear-value calls reject spans shorter
 * than four. The private static methods are stdcall entry points that native code calls through a
 * function pointer: each unwraps the COM callable wrapper at pThis to its managed Interface
 * implementation and forwards every argument unchanged. These native methods return no HRESULT, so
 * any exception, including a failed unwrap, ends the process through Environment.FailFast instead
 * of crossing back into native code.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Direct3D11;

internal unsafe partial struct ID3D11DeviceContext4
{
    /// <summary>
    /// The span length becomes NumUAVs, so the caller sizes pUAVInitialCounts to the number of
    /// entries in ppUnorderedAccessViews. For example, three counts send NumUAVs = 3 starting at
    /// UAVStartSlot. An empty span pins to a null pointer and sends a count of zero.
    /// </summary>
    internal void OMSetRenderTargetsAndUnorderedAccessViews(uint NumRTVs, ID3D11RenderTargetView** ppRenderTargetViews, ID3D11DepthStencilView* pDepthStencilView, uint UAVStartSlot, ID3D11UnorderedAccessView** ppUnorderedAccessViews, ReadOnlySpan<uint> pUAVInitialCounts)
    {
        // fixed stops the span's memory from moving while native code reads it, so the pointer is
        // valid only inside this block and must not be kept after the call returns.
        fixed (uint* pUAVInitialCountsLocal = &pUAVInitialCounts.GetPinnableReference())
        {
            OMSetRenderTargetsAndUnorderedAccessViews(NumRTVs, ppRenderTargetViews, pDepthStencilView, UAVStartSlot, (uint)pUAVInitialCounts.Length, ppUnorderedAccessViews, pUAVInitialCountsLocal);
        }
    }

    /// <summary>
    /// Reached from native code with the stdcall convention, so pThis is a raw COM interface
    /// pointer and not a managed reference. The parameters marked Optional may arrive as null and
    /// pass through to the implementation as they are.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void OMSetRenderTargetsAndUnorderedAccessViews(ID3D11DeviceContext4* pThis, uint NumRTVs, [Optional] ID3D11RenderTargetView** ppRenderTargetViews, [Optional] ID3D11DepthStencilView* pDepthStencilView, uint UAVStartSlot, uint NumUAVs, [Optional] ID3D11UnorderedAccessView** ppUnorderedAccessViews, [Optional] uint* pUAVInitialCounts)
    {
        try
        {
            // Recovers the managed object behind the COM callable wrapper. The HRESULT reports
            // whether pThis mapped to an implementation of Interface.
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            // A failed unwrap throws here, so it lands in the same catch block and ends the
            // process just like an exception from the implementation.
            __result.ThrowOnFailure();

            __object.OMSetRenderTargetsAndUnorderedAccessViews(NumRTVs, ppRenderTargetViews, pDepthStencilView, UAVStartSlot, NumUAVs, ppUnorderedAccessViews, pUAVInitialCounts);
        }
        catch (Exception __exception)
        {
            // A void native method has no way to report an error, so the exception cannot be
            // turned into a result. FailFast terminates the process with this message and the
            // exception instead of unwinding managed frames through native callers.
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// Priority 1 makes the compiler prefer this span overload over lower-priority overloads of the
    /// same name whenever both could apply to a call.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal void OMSetBlendState(ID3D11BlendState* pBlendState, ReadOnlySpan<float> BlendFactor, uint SampleMask)
    {
        fixed (float* BlendFactorLocal = &BlendFactor.GetPinnableReference())
        {
            // The blend factor is read as four floats, so a shorter span throws ArgumentException
            // before any native call. For example, a 3-element span throws and a 4-element span
            // proceeds. An empty span, pinned to null, also throws because 0 < 4.
            if (BlendFactor.Length < 4) throw new ArgumentException();

            OMSetBlendState(pBlendState, BlendFactorLocal, SampleMask);
        }
    }

    /// <summary>
    /// BlendFactor arrives as a bare pointer, and this path runs no length check of its own. That
    /// check exists only in the span overload.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void OMSetBlendState(ID3D11DeviceContext4* pThis, [Optional] ID3D11BlendState* pBlendState, [Optional] float* BlendFactor, uint SampleMask)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.OMSetBlendState(pBlendState, BlendFactor, SampleMask);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// Only the state pointer, which may be null, and the stencil reference cross the boundary.
    /// Both are forwarded without checks, following the same unwrap-then-forward pattern.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void OMSetDepthStencilState(ID3D11DeviceContext4* pThis, [Optional] ID3D11DepthStencilState* pDepthStencilState, uint StencilRef)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.OMSetDepthStencilState(pDepthStencilState, StencilRef);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// The offsets span sets NumBuffers, so ppSOTargets should hold one buffer per offset. For
    /// example, two offsets send NumBuffers = 2.
    /// </summary>
    internal void SOSetTargets(ID3D11Buffer** ppSOTargets, ReadOnlySpan<uint> pOffsets)
    {
        fixed (uint* pOffsetsLocal = &pOffsets.GetPinnableReference())
        {
            SOSetTargets((uint)pOffsets.Length, ppSOTargets, pOffsetsLocal);
        }
    }

    /// <summary>
    /// NumBuffers, the target array and the offsets pointer reach the implementation exactly as
    /// native code passed them. The count is not compared with either array here.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void SOSetTargets(ID3D11DeviceContext4* pThis, uint NumBuffers, [Optional] ID3D11Buffer** ppSOTargets, [Optional] uint* pOffsets)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.SOSetTargets(NumBuffers, ppSOTargets, pOffsets);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// This method takes no arguments besides pThis, so the unwrap and the FailFast handling are
    /// the only work done on this side.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void DrawAuto(ID3D11DeviceContext4* pThis)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.DrawAuto();
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// The argument buffer and its byte offset are forwarded without any alignment or range check
    /// in this method.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void DrawIndexedInstancedIndirect(ID3D11DeviceContext4* pThis, ID3D11Buffer* pBufferForArgs, uint AlignedByteOffsetForArgs)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.DrawIndexedInstancedIndirect(pBufferForArgs, AlignedByteOffsetForArgs);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// Handled the same way as the indexed variant: the buffer and offset pass through, and only
    /// the unwrap can fail before the call.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void DrawInstancedIndirect(ID3D11DeviceContext4* pThis, ID3D11Buffer* pBufferForArgs, uint AlignedByteOffsetForArgs)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.DrawInstancedIndirect(pBufferForArgs, AlignedByteOffsetForArgs);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// The three thread-group counts pass straight through. Zero or very large values are not
    /// checked here.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void Dispatch(ID3D11DeviceContext4* pThis, uint ThreadGroupCountX, uint ThreadGroupCountY, uint ThreadGroupCountZ)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.Dispatch(ThreadGroupCountX, ThreadGroupCountY, ThreadGroupCountZ);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// The dispatch arguments come from pBufferForArgs at AlignedByteOffsetForArgs. Neither value
    /// is validated before forwarding.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void DispatchIndirect(ID3D11DeviceContext4* pThis, ID3D11Buffer* pBufferForArgs, uint AlignedByteOffsetForArgs)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.DispatchIndirect(pBufferForArgs, AlignedByteOffsetForArgs);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// A null rasterizer state pointer is allowed and is forwarded as null.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void RSSetState(ID3D11DeviceContext4* pThis, [Optional] ID3D11RasterizerState* pRasterizerState)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.RSSetState(pRasterizerState);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// The viewport count comes from the span length. For example, two viewports send NumViewports
    /// = 2, and an empty span sends zero with a null pointer.
    /// </summary>
    internal void RSSetViewports(ReadOnlySpan<D3D11_VIEWPORT> pViewports)
    {
        fixed (D3D11_VIEWPORT* pViewportsLocal = &pViewports.GetPinnableReference())
        {
            RSSetViewports((uint)pViewports.Length, pViewportsLocal);
        }
    }

    /// <summary>
    /// NumViewports and pViewports are forwarded together. Nothing here confirms that the pointer
    /// covers that many entries.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void RSSetViewports(ID3D11DeviceContext4* pThis, uint NumViewports, [Optional] D3D11_VIEWPORT* pViewports)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.RSSetViewports(NumViewports, pViewports);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// Scissor rectangles use the same span-to-count rule as viewports: pRects.Length becomes
    /// NumRects, and an empty span gives zero and null.
    /// </summary>
    internal void RSSetScissorRects(ReadOnlySpan<global::Windows.Win32.Foundation.RECT> pRects)
    {
        fixed (global::Windows.Win32.Foundation.RECT* pRectsLocal = &pRects.GetPinnableReference())
        {
            RSSetScissorRects((uint)pRects.Length, pRectsLocal);
        }
    }

    /// <summary>
    /// The count and rectangle pointer from native code are forwarded unchanged.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void RSSetScissorRects(ID3D11DeviceContext4* pThis, uint NumRects, [Optional] global::Windows.Win32.Foundation.RECT* pRects)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.RSSetScissorRects(NumRects, pRects);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// pSrcBox is optional, and null reaches the implementation as it is. Every subresource index
    /// and destination coordinate is forwarded without range checks.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void CopySubresourceRegion(ID3D11DeviceContext4* pThis, ID3D11Resource* pDstResource, uint DstSubresource, uint DstX, uint DstY, uint DstZ, ID3D11Resource* pSrcResource, uint SrcSubresource, [Optional] D3D11_BOX* pSrcBox)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.CopySubresourceRegion(pDstResource, DstSubresource, DstX, DstY, DstZ, pSrcResource, SrcSubresource, pSrcBox);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// Both resource pointers are forwarded. Nothing here compares the two resources.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void CopyResource(ID3D11DeviceContext4* pThis, ID3D11Resource* pDstResource, ID3D11Resource* pSrcResource)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.CopyResource(pDstResource, pSrcResource);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// pSrcData is a bare void pointer described only by its row and depth pitch. No size is
    /// checked on this side, so the memory must stay valid and large enough for the implementation
    /// to read.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void UpdateSubresource(ID3D11DeviceContext4* pThis, ID3D11Resource* pDstResource, uint DstSubresource, [Optional] D3D11_BOX* pDstBox, void* pSrcData, uint SrcRowPitch, uint SrcDepthPitch)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.UpdateSubresource(pDstResource, DstSubresource, pDstBox, pSrcData, SrcRowPitch, SrcDepthPitch);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// Forwards the destination buffer, its byte offset and the source view. The offset's alignment
    /// is not checked here.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void CopyStructureCount(ID3D11DeviceContext4* pThis, ID3D11Buffer* pDstBuffer, uint DstAlignedByteOffset, ID3D11UnorderedAccessView* pSrcView)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.CopyStructureCount(pDstBuffer, DstAlignedByteOffset, pSrcView);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// ColorRGBA must hold at least four floats. A two-element span throws ArgumentException, a
    /// four-element span is pinned and forwarded, and an empty span throws since its length is 0.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal void ClearRenderTargetView(ID3D11RenderTargetView* pRenderTargetView, ReadOnlySpan<float> ColorRGBA)
    {
        fixed (float* ColorRGBALocal = &ColorRGBA.GetPinnableReference())
        {
            if (ColorRGBA.Length < 4) throw new ArgumentException();

            ClearRenderTargetView(pRenderTargetView, ColorRGBALocal);
        }
    }

    /// <summary>
    /// The color pointer is forwarded without a length check. The four-float rule is enforced only
    /// by the span overload.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void ClearRenderTargetView(ID3D11DeviceContext4* pThis, ID3D11RenderTargetView* pRenderTargetView, float* ColorRGBA)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.ClearRenderTargetView(pRenderTargetView, ColorRGBA);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// Values needs at least four uint entries, and shorter spans, including an empty one, throw
    /// ArgumentException before anything is forwarded.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal void ClearUnorderedAccessViewUint(ID3D11UnorderedAccessView* pUnorderedAccessView, ReadOnlySpan<uint> Values)
    {
        fixed (uint* ValuesLocal = &Values.GetPinnableReference())
        {
            if (Values.Length < 4) throw new ArgumentException();

            ClearUnorderedAccessViewUint(pUnorderedAccessView, ValuesLocal);
        }
    }

    /// <summary>
    /// The uint pointer passes through as is, so a native caller is responsible for providing four
    /// values.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void ClearUnorderedAccessViewUint(ID3D11DeviceContext4* pThis, ID3D11UnorderedAccessView* pUnorderedAccessView, uint* Values)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.ClearUnorderedAccessViewUint(pUnorderedAccessView, Values);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// Float variant of the clear-value overload with the same rule: fewer than four entries throws
    /// ArgumentException, and four or more entries are pinned and forwarded.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal void ClearUnorderedAccessViewFloat(ID3D11UnorderedAccessView* pUnorderedAccessView, ReadOnlySpan<float> Values)
    {
        fixed (float* ValuesLocal = &Values.GetPinnableReference())
        {
            if (Values.Length < 4) throw new ArgumentException();

            ClearUnorderedAccessViewFloat(pUnorderedAccessView, ValuesLocal);
        }
    }

    /// <summary>
    /// Mirrors the uint clear entry point, forwarding the float pointer without a length check.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void ClearUnorderedAccessViewFloat(ID3D11DeviceContext4* pThis, ID3D11UnorderedAccessView* pUnorderedAccessView, float* Values)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.ClearUnorderedAccessViewFloat(pUnorderedAccessView, Values);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// ClearFlags is a raw uint, so combinations of flags are not validated here. Depth and the
    /// byte Stencil value are forwarded unchanged.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void ClearDepthStencilView(ID3D11DeviceContext4* pThis, ID3D11DepthStencilView* pDepthStencilView, uint ClearFlags, float Depth, byte Stencil)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.ClearDepthStencilView(pDepthStencilView, ClearFlags, Depth, Stencil);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// The shader resource view is forwarded, with only the unwrap able to fail first.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void GenerateMips(ID3D11DeviceContext4* pThis, ID3D11ShaderResourceView* pShaderResourceView)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.GenerateMips(pShaderResourceView);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// MinLOD is forwarded as given, and its range is not checked in this method.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void SetResourceMinLOD(ID3D11DeviceContext4* pThis, ID3D11Resource* pResource, float MinLOD)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.SetResourceMinLOD(pResource, MinLOD);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// This is the only method here that returns a value. The float from the implementation goes
    /// straight back to the native caller.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static float GetResourceMinLOD(ID3D11DeviceContext4* pThis, ID3D11Resource* pResource)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            return __object.GetResourceMinLOD(pResource);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            // FailFast does not return, but the compiler still needs every path of a
            // float-returning method to end in a return or a throw, and this rethrow provides
            // that.
            throw;
        }
    }

    /// <summary>
    /// The DXGI_FORMAT value and both subresource indices pass through without checks.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void ResolveSubresource(ID3D11DeviceContext4* pThis, ID3D11Resource* pDstResource, uint DstSubresource, ID3D11Resource* pSrcResource, uint SrcSubresource, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.ResolveSubresource(pDstResource, DstSubresource, pSrcResource, SrcSubresource, Format);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// RestoreContextState stays the Win32 BOOL struct and is not converted to a C# bool before
    /// forwarding.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void ExecuteCommandList(ID3D11DeviceContext4* pThis, ID3D11CommandList* pCommandList, global::Windows.Win32.Foundation.BOOL RestoreContextState)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.ExecuteCommandList(pCommandList, RestoreContextState);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// StartSlot and NumViews describe the slot range. The view array may be null, and it is
    /// forwarded unchanged.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void HSSetShaderResources(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.HSSetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// NumClassInstances travels after the class-instance array, matching the native parameter
    /// order. The shader and array pointers may be null.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void HSSetShader(ID3D11DeviceContext4* pThis, [Optional] ID3D11HullShader* pHullShader, [Optional] ID3D11ClassInstance** ppClassInstances, uint NumClassInstances)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.HSSetShader(pHullShader, ppClassInstances, NumClassInstances);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// The sampler array and its slot range reach the implementation exactly as native code passed
    /// them.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void HSSetSamplers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.HSSetSamplers(StartSlot, NumSamplers, ppSamplers);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }

    /// <summary>
    /// Constant buffers follow the same start-slot and count shape as the other hull-shader
    /// binders, with the optional buffer array forwarded as is.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static void HSSetConstantBuffers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out ID3D11DeviceContext4.Interface __object);
            __result.ThrowOnFailure();

            __object.HSSetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);

            throw;
        }
    }
}
