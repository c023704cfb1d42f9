/*
 * Extension methods on the ID3D11DeviceContext3 interface that let managed callers pass spans,
 * `in`/`ref`/`out` values, strings and a SafeHandle where the interface's own members take raw
 * pointers and explicit counts. Each wrapper pins its managed arguments with `fixed`, checks any
 * length rules among the spans, and then forwards the pointers to the interface member of the same
 * name in one call. Array counts are not taken as parameters but are read from span lengths, so a
 * span's length is the element count the native method sees. No state is kept between calls, and
 * the pins last only for the forwarded call, so native code must not hold on to these pointers. A
 * length check that fails throws ArgumentException before anything reaches the device context.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32.Graphics.Direct3D;
using Windows.Win32.Graphics.Direct3D11;
using Windows.Win32.System.Com;

namespace Windows.Win32
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal static class Graphics_Direct3D11_ID3D11DeviceContext3_Extensions
    {
        /// <include file='ID3D11DeviceContext_GetPrivateData.cs.html' path='doc/member[@name="ID3D11DeviceContext::GetPrivateData"]/*' />
        internal static unsafe Windows.Win32.Foundation.HRESULT GetPrivateData(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, in global::System.Guid guid, ref uint pDataSize, void* pData)
        {
            // The size is both read and written by the native call, so it is pinned by reference;
            // after the call the caller's variable holds the value the native method stored, not a
            // copy.
            fixed (uint* pDataSize2 = &pDataSize)
            {
                // The `in` GUID may live in a movable heap object such as a class field, so it is
                // pinned for the duration of the call before its address is taken.
                fixed (global::System.Guid* guid2 = &guid)
                {
                    // The HRESULT is passed back unchanged; pData is forwarded as given, so the
                    // caller supplies a buffer at least as large as the size it passes in.
                    return @this.GetPrivateData(guid2, pDataSize2, pData);
                }
            }
        }

        /// <include file='ID3D11DeviceContext_SetPrivateData.cs.html' path='doc/member[@name="ID3D11DeviceContext::SetPrivateData"]/*' />
        internal static unsafe Windows.Win32.Foundation.HRESULT SetPrivateData(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, in global::System.Guid guid, uint DataSize, void* pData)
        {
            // Only the GUID needs pinning here; DataSize and pData go through untouched, so the
            // caller is responsible for DataSize matching the bytes behind pData.
            fixed (global::System.Guid* guid2 = &guid)
            {
                // The returned HRESULT is the native result as is; no exception is raised on
                // failure codes.
                return @this.SetPrivateData(guid2, DataSize, pData);
            }
        }

        /// <include file='ID3D11DeviceContext_SetPrivateDataInterface.cs.html' path='doc/member[@name="ID3D11DeviceContext::SetPrivateDataInterface"]/*' />
        internal static unsafe Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, in global::System.Guid guid, Windows.Win32.System.Com.IUnknown* pData)
        {
            // Pins the GUID key; the COM pointer in pData is forwarded as given, so any
            // reference-count effects are those of the native method alone.
            fixed (global::System.Guid* guid2 = &guid)
            {
                // The HRESULT from the native call is returned to the caller without translation.
                return @this.SetPrivateDataInterface(guid2, pData);
            }
        }

        /// <include file='ID3D11DeviceContext_IASetVertexBuffers.cs.html' path='doc/member[@name="ID3D11DeviceContext::IASetVertexBuffers"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void IASetVertexBuffers(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, uint StartSlot, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppVertexBuffers, global::System.ReadOnlySpan<uint> pStrides, global::System.ReadOnlySpan<uint> pOffsets)
        {
            // Offsets are pinned first and strides second; an empty span pins to a null pointer,
            // which pairs with a count of zero.
            fixed (uint* pOffsets2 = &pOffsets.GetPinnableReference())
            {
                // Both spans stay pinned while the length check runs, and an exception thrown here
                // leaves both fixed blocks, which releases the pins.
                fixed (uint* pStrides2 = &pStrides.GetPinnableReference())
                {
                    // Strides and offsets describe the same buffers slot by slot, so their lengths
                    // must agree; e.g. strides {16, 32} with offsets {0} throws instead of letting
                    // the native side read a second offset that does not exist.
                    if (pStrides.Length != pOffsets.Length)
                    {
                        throw new global::System.ArgumentException();
                    }
                    // The buffer count is the offsets length, e.g. 2 for offsets {0, 0};
                    // ppVertexBuffers is not length-checked, so it must point to at least that
                    // many entries.
                    @this.IASetVertexBuffers(StartSlot, (uint)pOffsets.Length, ppVertexBuffers, pStrides2, pOffsets2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext_OMSetRenderTargetsAndUnorderedAccessViews.cs.html' path='doc/member[@name="ID3D11DeviceContext::OMSetRenderTargetsAndUnorderedAccessViews"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void OMSetRenderTargetsAndUnorderedAccessViews(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, uint NumRTVs, Windows.Win32.Graphics.Direct3D11.ID3D11RenderTargetView** ppRenderTargetViews, Windows.Win32.Graphics.Direct3D11.ID3D11DepthStencilView* pDepthStencilView, uint UAVStartSlot, Windows.Win32.Graphics.Direct3D11.ID3D11UnorderedAccessView** ppUnorderedAccessViews, global::System.ReadOnlySpan<uint> pUAVInitialCounts)
        {
            // The UAV count is taken from the initial-counts span, so that span's length decides
            // how many views are bound starting at UAVStartSlot.
            fixed (uint* pUAVInitialCounts2 = &pUAVInitialCounts.GetPinnableReference())
            {
                // The count is placed ahead of the views pointer to match the native parameter
                // order; ppUnorderedAccessViews must hold at least pUAVInitialCounts.Length
                // entries, since nothing here checks it.
                @this.OMSetRenderTargetsAndUnorderedAccessViews(NumRTVs, ppRenderTargetViews, pDepthStencilView, UAVStartSlot, (uint)pUAVInitialCounts.Length, ppUnorderedAccessViews, pUAVInitialCounts2);
            }
        }

        /// <include file='ID3D11DeviceContext_OMSetBlendState.cs.html' path='doc/member[@name="ID3D11DeviceContext::OMSetBlendState"]/*' />
        internal static unsafe void OMSetBlendState(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, Windows.Win32.Graphics.Direct3D11.ID3D11BlendState* pBlendState, global::System.ReadOnlySpan<float> BlendFactor, uint SampleMask)
        {
            // The blend factor is one RGBA array of four floats; the span is pinned before its
            // length is tested.
            fixed (float* BlendFactor2 = &BlendFactor.GetPinnableReference())
            {
                // Fewer than four floats throws; a longer span is accepted because only its start
                // address is passed, e.g. a six-element span passes its first element's address
                // and the native call reads four.
                if (BlendFactor.Length < 4)
                {
                    throw new global::System.ArgumentException();
                }
                // The blend state pointer and the sample mask go through unchanged; only the
                // factor array needed conversion.
                @this.OMSetBlendState(pBlendState, BlendFactor2, SampleMask);
            }
        }

        /// <include file='ID3D11DeviceContext_SOSetTargets.cs.html' path='doc/member[@name="ID3D11DeviceContext::SOSetTargets"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void SOSetTargets(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppSOTargets, global::System.ReadOnlySpan<uint> pOffsets)
        {
            // The number of stream-output targets is the offsets length, one offset per target
            // buffer.
            fixed (uint* pOffsets2 = &pOffsets.GetPinnableReference())
            {
                // ppSOTargets is a raw array pointer whose length is not checked, so it must hold
                // at least pOffsets.Length buffers; an empty span sends a count of zero and a null
                // offsets pointer.
                @this.SOSetTargets((uint)pOffsets.Length, ppSOTargets, pOffsets2);
            }
        }

        /// <include file='ID3D11DeviceContext_RSSetViewports.cs.html' path='doc/member[@name="ID3D11DeviceContext::RSSetViewports"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void RSSetViewports(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, global::System.ReadOnlySpan<Windows.Win32.Graphics.Direct3D11.D3D11_VIEWPORT> pViewports)
        {
            // The span is pinned so the viewport structs keep their address while the native
            // method reads them.
            fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIEWPORT* pViewports2 = &pViewports.GetPinnableReference())
            {
                // The viewport count is the span length, e.g. three viewports send 3; an empty
                // span sends 0 with a null pointer.
                @this.RSSetViewports((uint)pViewports.Length, pViewports2);
            }
        }

        /// <include file='ID3D11DeviceContext_RSSetScissorRects.cs.html' path='doc/member[@name="ID3D11DeviceContext::RSSetScissorRects"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void RSSetScissorRects(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, global::System.ReadOnlySpan<Windows.Win32.Foundation.RECT> pRects)
        {
            // Scissor rectangles are pinned the same way as viewports, one RECT per slot.
            fixed (Windows.Win32.Foundation.RECT* pRects2 = &pRects.GetPinnableReference())
            {
                // The rectangle count comes straight from the span, so slicing the span is how a
                // caller sets fewer rectangles.
                @this.RSSetScissorRects((uint)pRects.Length, pRects2);
            }
        }

        /// <include file='ID3D11DeviceContext_ClearRenderTargetView.cs.html' path='doc/member[@name="ID3D11DeviceContext::ClearRenderTargetView"]/*' />
        internal static unsafe void ClearRenderTargetView(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, Windows.Win32.Graphics.Direct3D11.ID3D11RenderTargetView* pRenderTargetView, global::System.ReadOnlySpan<float> ColorRGBA)
        {
            // The clear color is four floats in R, G, B, A order, passed as one pointer.
            fixed (float* ColorRGBA2 = &ColorRGBA.GetPinnableReference())
            {
                // A span shorter than four throws before the render target is touched; extra
                // elements beyond four are ignored because only the address is forwarded.
                if (ColorRGBA.Length < 4)
                {
                    throw new global::System.ArgumentException();
                }
                // The view pointer is forwarded unchecked; a null view is passed to the native
                // method as is.
                @this.ClearRenderTargetView(pRenderTargetView, ColorRGBA2);
            }
        }

        /// <include file='ID3D11DeviceContext_ClearUnorderedAccessViewUint.cs.html' path='doc/member[@name="ID3D11DeviceContext::ClearUnorderedAccessViewUint"]/*' />
        internal static unsafe void ClearUnorderedAccessViewUint(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, Windows.Win32.Graphics.Direct3D11.ID3D11UnorderedAccessView* pUnorderedAccessView, global::System.ReadOnlySpan<uint> Values)
        {
            // The four unsigned values for the integer clear are pinned before the length test.
            fixed (uint* Values2 = &Values.GetPinnableReference())
            {
                // Fewer than four values throws ArgumentException, so the native method is never
                // handed a shorter array.
                if (Values.Length < 4)
                {
                    throw new global::System.ArgumentException();
                }
                // The view pointer is forwarded unchanged along with the pinned four-value array.
                @this.ClearUnorderedAccessViewUint(pUnorderedAccessView, Values2);
            }
        }

        /// <include file='ID3D11DeviceContext_ClearUnorderedAccessViewFloat.cs.html' path='doc/member[@name="ID3D11DeviceContext::ClearUnorderedAccessViewFloat"]/*' />
        internal static unsafe void ClearUnorderedAccessViewFloat(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, Windows.Win32.Graphics.Direct3D11.ID3D11UnorderedAccessView* pUnorderedAccessView, global::System.ReadOnlySpan<float> Values)
        {
            // Float variant of the UAV clear; it pins a float span instead of a uint span.
            fixed (float* Values2 = &Values.GetPinnableReference())
            {
                // The same rule of at least four elements applies, checked after pinning so the
                // throw also releases the pin.
                if (Values.Length < 4)
                {
                    throw new global::System.ArgumentException();
                }
                // Only the address of the first float is passed; any elements beyond four stay
                // unread by this wrapper.
                @this.ClearUnorderedAccessViewFloat(pUnorderedAccessView, Values2);
            }
        }

        /// <include file='ID3D11DeviceContext_CSSetUnorderedAccessViews.cs.html' path='doc/member[@name="ID3D11DeviceContext::CSSetUnorderedAccessViews"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void CSSetUnorderedAccessViews(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, uint StartSlot, Windows.Win32.Graphics.Direct3D11.ID3D11UnorderedAccessView** ppUnorderedAccessViews, global::System.ReadOnlySpan<uint> pUAVInitialCounts)
        {
            // The initial counts span also gives the number of views, one counter value per UAV
            // slot starting at StartSlot.
            fixed (uint* pUAVInitialCounts2 = &pUAVInitialCounts.GetPinnableReference())
            {
                // ppUnorderedAccessViews is not checked against the span length, so it must point
                // to at least pUAVInitialCounts.Length views.
                @this.CSSetUnorderedAccessViews(StartSlot, (uint)pUAVInitialCounts.Length, ppUnorderedAccessViews, pUAVInitialCounts2);
            }
        }

        /// <include file='ID3D11DeviceContext_IAGetVertexBuffers.cs.html' path='doc/member[@name="ID3D11DeviceContext::IAGetVertexBuffers"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void IAGetVertexBuffers(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, uint StartSlot, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppVertexBuffers, global::System.Span<uint> pStrides, global::System.Span<uint> pOffsets)
        {
            // The get form uses writable spans because the native method fills strides and
            // offsets; they are pinned so the writes land in the caller's memory.
            fixed (uint* pOffsets2 = &pOffsets.GetPinnableReference())
            {
                // Strides are pinned inside the offsets pin, so both addresses remain valid until
                // the native call has written to them.
                fixed (uint* pStrides2 = &pStrides.GetPinnableReference())
                {
                    // Mismatched output spans throw before any native write, so neither span is
                    // partly filled on this path.
                    if (pStrides.Length != pOffsets.Length)
                    {
                        throw new global::System.ArgumentException();
                    }
                    // The slot count read back is the offsets length; ppVertexBuffers must have
                    // room for that many buffer pointers.
                    @this.IAGetVertexBuffers(StartSlot, (uint)pOffsets.Length, ppVertexBuffers, pStrides2, pOffsets2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext_IAGetPrimitiveTopology.cs.html' path='doc/member[@name="ID3D11DeviceContext::IAGetPrimitiveTopology"]/*' />
        internal static unsafe void IAGetPrimitiveTopology(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, out Windows.Win32.Graphics.Direct3D.D3D_PRIMITIVE_TOPOLOGY pTopology)
        {
            // The out variable is pinned so the native method can write the current topology
            // straight into it.
            fixed (Windows.Win32.Graphics.Direct3D.D3D_PRIMITIVE_TOPOLOGY* pTopology2 = &pTopology)
            {
                // No HRESULT comes back; after the call, pTopology holds whatever value the native
                // method wrote.
                @this.IAGetPrimitiveTopology(pTopology2);
            }
        }

        /// <include file='ID3D11DeviceContext_OMGetBlendState.cs.html' path='doc/member[@name="ID3D11DeviceContext::OMGetBlendState"]/*' />
        internal static unsafe void OMGetBlendState(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, Windows.Win32.Graphics.Direct3D11.ID3D11BlendState** ppBlendState, global::System.Span<float> BlendFactor, uint* pSampleMask)
        {
            // The output blend factor needs room for four floats, so the writable span is pinned
            // and then measured.
            fixed (float* BlendFactor2 = &BlendFactor.GetPinnableReference())
            {
                // A span shorter than four throws before the call, so the native method never
                // writes past the end of the caller's buffer.
                if (BlendFactor.Length < 4)
                {
                    throw new global::System.ArgumentException();
                }
                // ppBlendState and pSampleMask are raw pointers forwarded as given; only the
                // factor array was converted.
                @this.OMGetBlendState(ppBlendState, BlendFactor2, pSampleMask);
            }
        }

        /// <include file='ID3D11DeviceContext_RSGetViewports.cs.html' path='doc/member[@name="ID3D11DeviceContext::RSGetViewports"]/*' />
        internal static unsafe void RSGetViewports(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, ref uint pNumViewports, Windows.Win32.Graphics.Direct3D11.D3D11_VIEWPORT* pViewports)
        {
            // The viewport count is read and written, so it is pinned by reference and the caller
            // sees the value written back.
            fixed (uint* pNumViewports2 = &pNumViewports)
            {
                // pViewports is a raw pointer whose capacity is not checked; the caller must size
                // it to at least the count passed in.
                @this.RSGetViewports(pNumViewports2, pViewports);
            }
        }

        /// <include file='ID3D11DeviceContext_RSGetScissorRects.cs.html' path='doc/member[@name="ID3D11DeviceContext::RSGetScissorRects"]/*' />
        internal static unsafe void RSGetScissorRects(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, ref uint pNumRects, Windows.Win32.Foundation.RECT* pRects)
        {
            // Same in/out count pattern as the viewport getter: the count variable is pinned and
            // updated in place.
            fixed (uint* pNumRects2 = &pNumRects)
            {
                // pRects must have room for the number of rectangles given in pNumRects; this
                // wrapper does not verify it.
                @this.RSGetScissorRects(pNumRects2, pRects);
            }
        }

        /// <include file='ID3D11DeviceContext1_VSSetConstantBuffers1.cs.html' path='doc/member[@name="ID3D11DeviceContext1::VSSetConstantBuffers1"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void VSSetConstantBuffers1(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, uint StartSlot, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
        {
            // Constant-buffer ranges come as two parallel spans; the count span is pinned first
            // and the first-constant span inside it.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                // Both spans are pinned before the check, so the throw below unwinds through both
                // fixed blocks.
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    // Each bound buffer needs one first-constant and one count entry; e.g. first
                    // {0, 16} with counts {16} throws.
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new global::System.ArgumentException();
                    }
                    // The buffer count is pNumConstants.Length, e.g. 2 for counts {16, 32};
                    // ppConstantBuffers is unchecked and must hold at least that many buffers.
                    @this.VSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext1_HSSetConstantBuffers1.cs.html' path='doc/member[@name="ID3D11DeviceContext1::HSSetConstantBuffers1"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void HSSetConstantBuffers1(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, uint StartSlot, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
        {
            // Hull-shader version of the same two-span pattern; pins follow the same order.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                // The first-constant span is pinned inside the count pin, so both stay fixed for
                // the call.
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    // Unequal span lengths throw before any buffer is bound to the hull stage.
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new global::System.ArgumentException();
                    }
                    // The count passed is the length of pNumConstants, matching the ranges checked
                    // above.
                    @this.HSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext1_DSSetConstantBuffers1.cs.html' path='doc/member[@name="ID3D11DeviceContext1::DSSetConstantBuffers1"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void DSSetConstantBuffers1(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, uint StartSlot, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
        {
            // Domain-shader version; the counts span is pinned first.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                // The first-constant span is pinned next, so its address is stable during the
                // check and the call.
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    // The two spans must describe the same number of buffers or the method throws.
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new global::System.ArgumentException();
                    }
                    // StartSlot and the raw buffer array are forwarded as given; the count comes
                    // from the span length.
                    @this.DSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext1_GSSetConstantBuffers1.cs.html' path='doc/member[@name="ID3D11DeviceContext1::GSSetConstantBuffers1"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void GSSetConstantBuffers1(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, uint StartSlot, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
        {
            // Geometry-shader version of the constant-buffer binding, pinning the count span
            // first.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                // The first-constant span is pinned inside it so both remain fixed together.
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    // A length mismatch throws ArgumentException and nothing is bound.
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new global::System.ArgumentException();
                    }
                    // The native count equals pNumConstants.Length, which the check guarantees
                    // also equals pFirstConstant.Length.
                    @this.GSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext1_PSSetConstantBuffers1.cs.html' path='doc/member[@name="ID3D11DeviceContext1::PSSetConstantBuffers1"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void PSSetConstantBuffers1(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, uint StartSlot, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
        {
            // Pixel-shader version; the pins follow the same order as the other stages.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                // Both spans are held pinned until the native call returns.
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    // Mismatched lengths throw before the pixel stage is changed.
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new global::System.ArgumentException();
                    }
                    // The raw ppConstantBuffers array must cover as many entries as the span
                    // length sent here.
                    @this.PSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext1_CSSetConstantBuffers1.cs.html' path='doc/member[@name="ID3D11DeviceContext1::CSSetConstantBuffers1"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void CSSetConstantBuffers1(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, uint StartSlot, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
        {
            // Compute-shader version of the binding with the same two-span rule.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                // The first-constant span is pinned inside the counts pin for the call.
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    // Equal lengths are required; otherwise the method throws without calling the
                    // device context.
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new global::System.ArgumentException();
                    }
                    // The count is the span length; each buffer i uses pFirstConstant[i] and
                    // pNumConstants[i].
                    @this.CSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext1_VSGetConstantBuffers1.cs.html' path='doc/member[@name="ID3D11DeviceContext1::VSGetConstantBuffers1"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void VSGetConstantBuffers1(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, uint StartSlot, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
        {
            // The getters take writable spans that the native method fills with each bound
            // buffer's range.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                // The first-constant output is pinned inside the counts pin so both receive writes
                // in place.
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    // Output spans of different lengths throw before any write.
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new global::System.ArgumentException();
                    }
                    // The number of slots queried is the span length; ppConstantBuffers must have
                    // room for that many pointers.
                    @this.VSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext1_HSGetConstantBuffers1.cs.html' path='doc/member[@name="ID3D11DeviceContext1::HSGetConstantBuffers1"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void HSGetConstantBuffers1(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, uint StartSlot, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
        {
            // Hull-shader getter; the counts output span is pinned first.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                // The first-constant output span is pinned next and stays fixed until the call
                // returns.
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    // A mismatch throws, leaving both output spans untouched by the native side.
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new global::System.ArgumentException();
                    }
                    // The native method writes up to pNumConstants.Length entries into each span
                    // and the buffer array.
                    @this.HSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext1_DSGetConstantBuffers1.cs.html' path='doc/member[@name="ID3D11DeviceContext1::DSGetConstantBuffers1"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void DSGetConstantBuffers1(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, uint StartSlot, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
        {
            // Domain-shader getter with the same pinning order.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                // Both outputs are pinned so the native writes reach the caller's memory.
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    // Unequal output lengths throw ArgumentException.
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new global::System.ArgumentException();
                    }
                    // The queried slot count is the shared span length confirmed above.
                    @this.DSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext1_GSGetConstantBuffers1.cs.html' path='doc/member[@name="ID3D11DeviceContext1::GSGetConstantBuffers1"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void GSGetConstantBuffers1(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, uint StartSlot, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
        {
            // Geometry-shader getter, counts span pinned first.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                // The first-constant span is pinned inside it for the duration of the call.
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    // The method throws when the two output spans differ in length.
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new global::System.ArgumentException();
                    }
                    // ppConstantBuffers is written for as many slots as the span length gives.
                    @this.GSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext1_PSGetConstantBuffers1.cs.html' path='doc/member[@name="ID3D11DeviceContext1::PSGetConstantBuffers1"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void PSGetConstantBuffers1(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, uint StartSlot, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
        {
            // Pixel-shader getter following the same pattern.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                // Both output spans stay pinned while the native method fills them.
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    // Mismatched lengths throw before any native write.
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new global::System.ArgumentException();
                    }
                    // The slot count passed is pNumConstants.Length.
                    @this.PSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext1_CSGetConstantBuffers1.cs.html' path='doc/member[@name="ID3D11DeviceContext1::CSGetConstantBuffers1"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void CSGetConstantBuffers1(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, uint StartSlot, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
        {
            // Compute-shader getter, last of the stage-by-stage variants.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                // The first-constant output span is pinned inside the count pin.
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    // Output spans must match in length or the method throws.
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new global::System.ArgumentException();
                    }
                    // The native method fills up to the span length in each output and in the
                    // buffer array.
                    @this.CSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext1_ClearView.cs.html' path='doc/member[@name="ID3D11DeviceContext1::ClearView"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void ClearView(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, Windows.Win32.Graphics.Direct3D11.ID3D11View* pView, global::System.ReadOnlySpan<float> Color, global::System.ReadOnlySpan<Windows.Win32.Foundation.RECT> pRect)
        {
            // The rectangle span is pinned first; an empty span gives a null pointer and a count
            // of zero.
            fixed (Windows.Win32.Foundation.RECT* pRect2 = &pRect.GetPinnableReference())
            {
                // The color is pinned inside the rectangle pin so both addresses are valid during
                // the check and call.
                fixed (float* Color2 = &Color.GetPinnableReference())
                {
                    // Fewer than four color components throws; the rectangle span has no length
                    // rule of its own.
                    if (Color.Length < 4)
                    {
                        throw new global::System.ArgumentException();
                    }
                    // The rectangle count is the last argument here, after the pointer, matching
                    // the native order; e.g. two rects send pRect2 and 2.
                    @this.ClearView(pView, Color2, pRect2, (uint)pRect.Length);
                }
            }
        }

        /// <include file='ID3D11DeviceContext1_DiscardView1.cs.html' path='doc/member[@name="ID3D11DeviceContext1::DiscardView1"]/*' />
        [OverloadResolutionPriority(1)]
        internal static unsafe void DiscardView1(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, Windows.Win32.Graphics.Direct3D11.ID3D11View* pResourceView, global::System.ReadOnlySpan<Windows.Win32.Foundation.RECT> pRects)
        {
            // Rectangles for the discard are pinned; an empty span pins to null and sends a count
            // of zero.
            fixed (Windows.Win32.Foundation.RECT* pRects2 = &pRects.GetPinnableReference())
            {
                // The view pointer goes through unchanged, and the rect count follows the pointer
                // as the native signature expects.
                @this.DiscardView1(pResourceView, pRects2, (uint)pRects.Length);
            }
        }

        /// <include file='ID3D11DeviceContext2_UpdateTileMappings.cs.html' path='doc/member[@name="ID3D11DeviceContext2::UpdateTileMappings"]/*' />
        internal static unsafe Windows.Win32.Foundation.HRESULT UpdateTileMappings(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, Windows.Win32.Graphics.Direct3D11.ID3D11Resource* pTiledResource, global::System.ReadOnlySpan<Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE> pTiledResourceRegionStartCoordinates, global::System.ReadOnlySpan<Windows.Win32.Graphics.Direct3D11.D3D11_TILE_REGION_SIZE> pTiledResourceRegionSizes, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer* pTilePool, global::System.ReadOnlySpan<uint> pRangeFlags, global::System.ReadOnlySpan<uint> pTilePoolStartOffsets, global::System.ReadOnlySpan<uint> pRangeTileCounts, uint Flags)
        {
            // Five spans are pinned, nested from the last parameter to the first, so all stay
            // fixed until the single native call returns.
            fixed (uint* pRangeTileCounts2 = &pRangeTileCounts.GetPinnableReference())
            {
                // Tile pool start offsets pair with range flags and tile counts; each range uses
                // one entry from each.
                fixed (uint* pTilePoolStartOffsets2 = &pTilePoolStartOffsets.GetPinnableReference())
                {
                    // Range flags are the third of the three parallel range arrays.
                    fixed (uint* pRangeFlags2 = &pRangeFlags.GetPinnableReference())
                    {
                        // Region sizes pair with region start coordinates, one size per region.
                        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_TILE_REGION_SIZE* pTiledResourceRegionSizes2 = &pTiledResourceRegionSizes.GetPinnableReference())
                        {
                            // The start coordinates are pinned innermost, and the length checks
                            // below run with all five pins held.
                            fixed (Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE* pTiledResourceRegionStartCoordinates2 = &pTiledResourceRegionStartCoordinates.GetPinnableReference())
                            {
                                // Each region needs one start coordinate and one size; e.g. two
                                // coordinates with one size throws.
                                if (pTiledResourceRegionStartCoordinates.Length != pTiledResourceRegionSizes.Length)
                                {
                                    throw new global::System.ArgumentException();
                                }
                                // The range arrays must agree; flags and offsets are compared
                                // first.
                                if (pRangeFlags.Length != pTilePoolStartOffsets.Length)
                                {
                                    throw new global::System.ArgumentException();
                                }
                                // Flags and tile counts are compared next, so all three range
                                // arrays end up the same length.
                                if (pRangeFlags.Length != pRangeTileCounts.Length)
                                {
                                    throw new global::System.ArgumentException();
                                }
                                // Region count comes from the sizes length and range count from
                                // the tile counts length; e.g. 2 regions and 3 ranges send 2 and
                                // 3. The HRESULT is returned unchanged.
                                return @this.UpdateTileMappings(pTiledResource, (uint)pTiledResourceRegionSizes.Length, pTiledResourceRegionStartCoordinates2, pTiledResourceRegionSizes2, pTilePool, (uint)pRangeTileCounts.Length, pRangeFlags2, pTilePoolStartOffsets2, pRangeTileCounts2, Flags);
                            }
                        }
                    }
                }
            }
        }

        /// <include file='ID3D11DeviceContext2_CopyTileMappings.cs.html' path='doc/member[@name="ID3D11DeviceContext2::CopyTileMappings"]/*' />
        internal static unsafe Windows.Win32.Foundation.HRESULT CopyTileMappings(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, Windows.Win32.Graphics.Direct3D11.ID3D11Resource* pDestTiledResource, in Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE pDestRegionStartCoordinate, Windows.Win32.Graphics.Direct3D11.ID3D11Resource* pSourceTiledResource, in Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE pSourceRegionStartCoordinate, in Windows.Win32.Graphics.Direct3D11.D3D11_TILE_REGION_SIZE pTileRegionSize, uint Flags)
        {
            // The three `in` structs may live in movable memory, so each is pinned before its
            // address is taken.
            fixed (Windows.Win32.Graphics.Direct3D11.D3D11_TILE_REGION_SIZE* pTileRegionSize2 = &pTileRegionSize)
            {
                // The source start coordinate is pinned inside the region size pin.
                fixed (Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE* pSourceRegionStartCoordinate2 = &pSourceRegionStartCoordinate)
                {
                    // The destination start coordinate is pinned innermost, completing the three
                    // pins.
                    fixed (Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE* pDestRegionStartCoordinate2 = &pDestRegionStartCoordinate)
                    {
                        // Resource pointers and Flags are forwarded as given; the HRESULT is
                        // returned without inspection.
                        return @this.CopyTileMappings(pDestTiledResource, pDestRegionStartCoordinate2, pSourceTiledResource, pSourceRegionStartCoordinate2, pTileRegionSize2, Flags);
                    }
                }
            }
        }

        /// <include file='ID3D11DeviceContext2_CopyTiles.cs.html' path='doc/member[@name="ID3D11DeviceContext2::CopyTiles"]/*' />
        internal static unsafe void CopyTiles(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, Windows.Win32.Graphics.Direct3D11.ID3D11Resource* pTiledResource, in Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE pTileRegionStartCoordinate, in Windows.Win32.Graphics.Direct3D11.D3D11_TILE_REGION_SIZE pTileRegionSize, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer* pBuffer, ulong BufferStartOffsetInBytes, uint Flags)
        {
            // The region size and start coordinate are `in` structs, pinned so their addresses are
            // stable.
            fixed (Windows.Win32.Graphics.Direct3D11.D3D11_TILE_REGION_SIZE* pTileRegionSize2 = &pTileRegionSize)
            {
                // The start coordinate is pinned inside the size pin for the call.
                fixed (Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE* pTileRegionStartCoordinate2 = &pTileRegionStartCoordinate)
                {
                    // The buffer pointer and 64-bit byte offset are forwarded unchanged; there is
                    // no return value to report failure.
                    @this.CopyTiles(pTiledResource, pTileRegionStartCoordinate2, pTileRegionSize2, pBuffer, BufferStartOffsetInBytes, Flags);
                }
            }
        }

        /// <include file='ID3D11DeviceContext2_UpdateTiles.cs.html' path='doc/member[@name="ID3D11DeviceContext2::UpdateTiles"]/*' />
        internal static unsafe void UpdateTiles(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, Windows.Win32.Graphics.Direct3D11.ID3D11Resource* pDestTiledResource, in Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE pDestTileRegionStartCoordinate, in Windows.Win32.Graphics.Direct3D11.D3D11_TILE_REGION_SIZE pDestTileRegionSize, void* pSourceTileData, uint Flags)
        {
            // The destination region size is pinned first, as in CopyTiles.
            fixed (Windows.Win32.Graphics.Direct3D11.D3D11_TILE_REGION_SIZE* pDestTileRegionSize2 = &pDestTileRegionSize)
            {
                // The destination start coordinate is pinned inside it.
                fixed (Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE* pDestTileRegionStartCoordinate2 = &pDestTileRegionStartCoordinate)
                {
                    // pSourceTileData is a raw pointer the caller must size for the whole region;
                    // nothing here checks it.
                    @this.UpdateTiles(pDestTiledResource, pDestTileRegionStartCoordinate2, pDestTileRegionSize2, pSourceTileData, Flags);
                }
            }
        }

        /// <include file='ID3D11DeviceContext3_SetMarkerInt.cs.html' path='doc/member[@name="ID3D11DeviceContext3::SetMarkerInt"]/*' />
        internal static unsafe void SetMarkerInt(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, string pLabel, int Data)
        {
            // Pinning a string yields a pointer to its first character, and .NET strings are
            // null-terminated in memory, so it can be passed as PCWSTR; a null string pins to a
            // null pointer.
            fixed (char* pLabel2 = pLabel)
            {
                // The pinned characters are read only during this call, so the label need not
                // outlive it.
                @this.SetMarkerInt((Windows.Win32.Foundation.PCWSTR)pLabel2, Data);
            }
        }

        /// <include file='ID3D11DeviceContext3_BeginEventInt.cs.html' path='doc/member[@name="ID3D11DeviceContext3::BeginEventInt"]/*' />
        internal static unsafe void BeginEventInt(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, string pLabel, int Data)
        {
            // Same string pinning as SetMarkerInt, giving a null-terminated wide-character pointer
            // for the event label.
            fixed (char* pLabel2 = pLabel)
            {
                // The label pointer and integer data are forwarded; the pin is released when the
                // call returns.
                @this.BeginEventInt((Windows.Win32.Foundation.PCWSTR)pLabel2, Data);
            }
        }

        /// <include file='ID3D11DeviceContext3_Flush1.cs.html' path='doc/member[@name="ID3D11DeviceContext3::Flush1"]/*' />
        internal static void Flush1(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, Windows.Win32.Graphics.Direct3D11.D3D11_CONTEXT_TYPE ContextType, global::System.Runtime.InteropServices.SafeHandle? hEvent)
        {
            // Records whether a reference was taken on the handle, so the finally block releases
            // only what was acquired.
            bool hEvent_gotRef = false;
            // The try/finally keeps the handle's reference count balanced even if the native call
            // throws.
            try
            {
                // Holds the raw handle value passed to the native method.
                Windows.Win32.Foundation.HANDLE hEvent__local;
                // A null SafeHandle is allowed and stands for no event handle.
                if (hEvent is not null)
                {
                    // Adding a reference keeps the handle from being closed while the native call
                    // uses its raw value; if the add fails, the flag stays false.
                    hEvent.DangerousAddRef(ref hEvent_gotRef);
                    // The raw value is read only after the reference is held, so it cannot be
                    // released in between.
                    hEvent__local = (Windows.Win32.Foundation.HANDLE)hEvent.DangerousGetHandle();
                }
                else
                {
                    // Without a SafeHandle, a zero handle value is passed.
                    hEvent__local = (Windows.Win32.Foundation.HANDLE)new global::System.IntPtr(0L);
                }
                // The context type and handle value are forwarded; no result is returned.
                @this.Flush1(ContextType, hEvent__local);
            }
            finally
            {
                // Releases the reference only if DangerousAddRef set the flag, so a null handle or
                // a failed add releases nothing.
                if (hEvent_gotRef)
                    hEvent!.DangerousRelease();
            }
        }

        /// <include file='ID3D11DeviceContext3_GetHardwareProtectionState.cs.html' path='doc/member[@name="ID3D11DeviceContext3::GetHardwareProtectionState"]/*' />
        internal static unsafe void GetHardwareProtectionState(this Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext3.Interface @this, out Windows.Win32.Foundation.BOOL pHwProtectionEnable)
        {
            // The out BOOL is pinned so the native method writes the protection state directly
            // into the caller's variable.
            fixed (Windows.Win32.Foundation.BOOL* pHwProtectionEnable2 = &pHwProtectionEnable)
            {
                // No HRESULT is returned; the result is only the value written to
                // pHwProtectionEnable.
                @this.GetHardwareProtectionState(pHwProtectionEnable2);
            }
        }
    }
}
