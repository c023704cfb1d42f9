/*
 * Provides span-based overloads of several device-context calls. Each one pins its span with
 * fixed, takes any element count from the span length, and forwards the pointer to the
 * pointer-taking overload of the same name. Spans that must hold four components are checked first
 * and throw ArgumentException when shorter. An empty span pins to a null pointer, and a count of
 * zero is passed wherever a count is taken. OverloadResolutionPriority(1) makes the compiler
 * prefer the span form when a call could bind to either overload.
 */
namespace Windows.Win32.Graphics.Direct3D11;

unsafe partial struct ID3D11DeviceContext2
{
    /// <inheritdoc cref="OMSetRenderTargetsAndUnorderedAccessViews(uint, ID3D11RenderTargetView**, ID3D11DepthStencilView*, uint, uint, ID3D11UnorderedAccessView**, uint*)"/>
    internal void OMSetRenderTargetsAndUnorderedAccessViews(
        uint NumRTVs,
        ID3D11RenderTargetView** ppRenderTargetViews,
        ID3D11DepthStencilView* pDepthStencilView,
        uint UAVStartSlot,
        ID3D11UnorderedAccessView** ppUnorderedAccessViews,
        ReadOnlySpan<uint> pUAVInitialCounts)
    {
        // The UAV count comes from pUAVInitialCounts.Length, so ppUnorderedAccessViews must point
        // to at least that many views.
        fixed (uint* pUAVInitialCounts_ = &pUAVInitialCounts.GetPinnableReference())
        {
            // The native parameter order puts the UAV count before the view array, so the span
            // length goes between UAVStartSlot and ppUnorderedAccessViews.
            OMSetRenderTargetsAndUnorderedAccessViews(
                NumRTVs,
                ppRenderTargetViews,
                pDepthStencilView,
                UAVStartSlot,
                (uint)pUAVInitialCounts.Length,
                ppUnorderedAccessViews,
                pUAVInitialCounts_);
        }
    }

    /// <inheritdoc cref="OMSetBlendState(ID3D11BlendState*, float*, uint)"/>
    [OverloadResolutionPriority(1)]
    internal void OMSetBlendState(ID3D11BlendState* pBlendState, ReadOnlySpan<float> BlendFactor, uint SampleMask)
    {
        fixed (float* BlendFactor_ = &BlendFactor.GetPinnableReference())
        {
            // The callee reads four floats through the pointer, so a three-element span throws
            // here instead of being passed on. Elements beyond the fourth are ignored, and an
            // empty span also throws rather than passing a null blend factor.
            if (BlendFactor.Length < 4)
                throw new ArgumentException();

            OMSetBlendState(
                pBlendState,
                BlendFactor_,
                SampleMask);
        }
    }

    /// <inheritdoc cref="SOSetTargets(ID3D11Buffer**, uint*)"/>
    internal void SOSetTargets(
        ID3D11Buffer** ppSOTargets,
        ReadOnlySpan<uint> pOffsets)
    {
        // The target count equals pOffsets.Length, so ppSOTargets needs one buffer for each
        // offset.
        fixed (uint* pOffsets_ = &pOffsets.GetPinnableReference())
        {
            SOSetTargets(
                (uint)pOffsets.Length,
                ppSOTargets,
                pOffsets_);
        }
    }

    /// <inheritdoc cref="RSSetViewports(uint, D3D11_VIEWPORT*)"/>
    internal void RSSetViewports(ReadOnlySpan<D3D11_VIEWPORT> pViewports)
    {
        fixed (D3D11_VIEWPORT* pViewports_ = &pViewports.GetPinnableReference())
        {
            // The viewport count equals the span length; an empty span passes 0 with a null
            // pointer.
            RSSetViewports((uint)pViewports.Length, pViewports_);
        }
    }

    /// <inheritdoc cref="RSSetScissorRects(uint, RECT*)"/>
    internal void RSSetScissorRects(ReadOnlySpan<RECT> pRects)
    {
        fixed (RECT* pRects_ = &pRects.GetPinnableReference())
        {
            // The same pattern applies to scissor rectangles: the count is taken from the span,
            // and empty means 0 and null.
            RSSetScissorRects((uint)pRects.Length, pRects_);
        }
    }

    /// <inheritdoc cref="ClearRenderTargetView(ID3D11RenderTargetView*, float*)"/>
    [OverloadResolutionPriority(1)]
    internal void ClearRenderTargetView(ID3D11RenderTargetView* pRenderTargetView, ReadOnlySpan<float> ColorRGBA)
    {
        fixed (float* ColorRGBA_ = &ColorRGBA.GetPinnableReference())
        {
            // The clear color is read as four components, R, G, B and A, so any span shorter than
            // 4 throws.
            if (ColorRGBA.Length < 4)
                throw new ArgumentException();

            ClearRenderTargetView(
                pRenderTargetView,
                ColorRGBA_);
        }
    }

    /// <inheritdoc cref="ClearUnorderedAccessViewUint(ID3D11UnorderedAccessView*, uint*)"/>
    [OverloadResolutionPriority(1)]
    internal void ClearUnorderedAccessViewUint(ID3D11UnorderedAccessView* pUnorderedAccessView, ReadOnlySpan<uint> Values)
    {
        fixed (uint* Values_ = &Values.GetPinnableReference())
        {
            // Four uint values are read, one for each component, so a three-element span throws
            // before the call.
            if (Values.Length < 4)
                throw new ArgumentException();

            ClearUnorderedAccessViewUint(
                pUnorderedAccessView,
                Values_);
        }
    } 

    /// <inheritdoc cref="ClearUnorderedAccessViewFloat(ID3D11UnorderedAccessView*, float*)"/>
    [OverloadResolutionPriority(1)]
    internal void ClearUnorderedAccessViewFloat(ID3D11UnorderedAccessView* pUnorderedAccessView, ReadOnlySpan<float> Values)
    {
        fixed (float* Values_ = &Values.GetPinnableReference())
        {
            // The float clear follows the same rule and needs at least four values.
            if (Values.Length < 4)
                throw new ArgumentException();

            ClearUnorderedAccessViewFloat(
                pUnorderedAccessView,
                Values_);
        }
    }
}
