/*
 * Extension methods that let managed code call a Direct3D 11 device context through spans,
 * `in`/`ref`/`out` parameters, strings and a SafeHandle instead of raw pointers. Each method pins
 * its managed arguments with `fixed`, works out any element counts from span lengths, checks the
 * lengths that must match or reach a minimum, and then calls the pointer-taking member of the same
 * interface with the pinned addresses. The methods share no state and can be called in any order;
 * each pinned address is valid only until that method returns. An empty span pins to a null
 * pointer and yields a count of zero. A failed length check throws ArgumentException before the
 * native member is reached.
 */
namespace Windows.Win32
{
    /// <summary>
    /// The class declares no fields, so nothing is kept between calls; every member is a static
    /// extension on ID3D11DeviceContext4.Interface and is called as if it were an instance method
    /// of the context.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal static class Graphics_Direct3D11_ID3D11DeviceContext4_Extensions
    {
        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceChild.GetPrivateData"]/*' />
        internal static unsafe global::Windows.Win32.Foundation.HRESULT GetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, in global::System.Guid guid, ref uint pDataSize, void* pData)
        {
            // The size is pinned through `ref` because it travels both ways: the caller's value
            // goes in, and whatever the native call writes back lands directly in the caller's
            // variable. The data buffer is a raw pointer whose capacity is not checked here, so
            // the caller must keep the buffer and the size in step.
            fixed (uint* pDataSize2 = &pDataSize)
                fixed (global::System.Guid* guid2 = &guid)
                    return @this.GetPrivateData(guid2, pDataSize2, pData);
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceChild.SetPrivateData"]/*' />
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, in global::System.Guid guid, uint DataSize, void* pData)
        {
            // The GUID is taken `in` and pinned so the native side reads the caller's copy in
            // place; DataSize and pData are passed through unchanged, with no check that the
            // buffer holds DataSize bytes.
            fixed (global::System.Guid* guid2 = &guid)
                return @this.SetPrivateData(guid2, DataSize, pData);
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceChild.SetPrivateDataInterface"]/*' />
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, in global::System.Guid guid, global::Windows.Win32.System.Com.IUnknown* pData)
        {
            // Only the GUID needs pinning; the IUnknown pointer is already unmanaged and is
            // forwarded as given.
            fixed (global::System.Guid* guid2 = &guid)
                return @this.SetPrivateDataInterface(guid2, pData);
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext.IASetVertexBuffers"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void IASetVertexBuffers(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, uint StartSlot, global::Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppVertexBuffers, global::System.ReadOnlySpan<uint> pStrides, global::System.ReadOnlySpan<uint> pOffsets)
        {
            // Both spans are pinned before the length check runs. An empty span gives a null
            // pointer, so two empty spans produce a null pair with a count of zero.
            fixed (uint* pOffsets2 = &pOffsets.GetPinnableReference())
            {
                fixed (uint* pStrides2 = &pStrides.GetPinnableReference())
                {
                    // Strides and offsets form one array per slot, so their lengths must be equal;
                    // for example, 2 strides with 3 offsets throws here and the native call never
                    // runs.
                    if (pStrides.Length != pOffsets.Length) throw new global::System.ArgumentException();
                    // The buffer count comes from the offsets length alone. For example, StartSlot
                    // 4 with 3 offsets binds slots 4 to 6. ppVertexBuffers is a raw array that is
                    // not measured, so it must hold at least that many entries.
                    @this.IASetVertexBuffers(StartSlot, (uint)pOffsets.Length, ppVertexBuffers, pStrides2, pOffsets2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext.OMSetRenderTargetsAndUnorderedAccessViews"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void OMSetRenderTargetsAndUnorderedAccessViews(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, uint NumRTVs, global::Windows.Win32.Graphics.Direct3D11.ID3D11RenderTargetView** ppRenderTargetViews, global::Windows.Win32.Graphics.Direct3D11.ID3D11DepthStencilView* pDepthStencilView, uint UAVStartSlot, global::Windows.Win32.Graphics.Direct3D11.ID3D11UnorderedAccessView** ppUnorderedAccessViews, global::System.ReadOnlySpan<uint> pUAVInitialCounts)
        {
            // The UAV count is taken from the initial-counts span and placed between UAVStartSlot
            // and the view array in the forwarded call, so the argument order differs from this
            // wrapper's signature. NumRTVs and both view arrays are passed through without checks.
            fixed (uint* pUAVInitialCounts2 = &pUAVInitialCounts.GetPinnableReference())
                @this.OMSetRenderTargetsAndUnorderedAccessViews(NumRTVs, ppRenderTargetViews, pDepthStencilView, UAVStartSlot, (uint)pUAVInitialCounts.Length, ppUnorderedAccessViews, pUAVInitialCounts2);
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext.OMSetBlendState"]/*' />
        internal static unsafe void OMSetBlendState(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, global::Windows.Win32.Graphics.Direct3D11.ID3D11BlendState* pBlendState, global::System.ReadOnlySpan<float> BlendFactor, uint SampleMask)
        {
            // The blend factor is pinned first so that the length test below runs against the
            // pinned span; an empty span would pin to null, but it never gets past that test.
            fixed (float* BlendFactor2 = &BlendFactor.GetPinnableReference())
            {
                // At least four floats are required; for example, a 3-element span throws here. A
                // longer span passes, and only the address of its first element is forwarded.
                if (BlendFactor.Length < 4) throw new global::System.ArgumentException();
                @this.OMSetBlendState(pBlendState, BlendFactor2, SampleMask);
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext.SOSetTargets"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void SOSetTargets(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, global::Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppSOTargets, global::System.ReadOnlySpan<uint> pOffsets)
        {
            // The number of stream-output targets equals the offsets length; ppSOTargets is not
            // measured and must supply that many buffer pointers.
            fixed (uint* pOffsets2 = &pOffsets.GetPinnableReference())
                @this.SOSetTargets((uint)pOffsets.Length, ppSOTargets, pOffsets2);
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext.RSSetViewports"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void RSSetViewports(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, global::System.ReadOnlySpan<global::Windows.Win32.Graphics.Direct3D11.D3D11_VIEWPORT> pViewports)
        {
            // The viewport count is the span length. An empty span forwards a count of 0 with a
            // null pointer, and a span of 2 forwards 2 with the address of its first element.
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_VIEWPORT* pViewports2 = &pViewports.GetPinnableReference())
                @this.RSSetViewports((uint)pViewports.Length, pViewports2);
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext.RSSetScissorRects"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void RSSetScissorRects(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, global::System.ReadOnlySpan<global::Windows.Win32.Foundation.RECT> pRects)
        {
            // The rectangle count comes from the span length, as in RSSetViewports; there is no
            // minimum, so an empty span forwards zero rectangles with a null pointer.
            fixed (global::Windows.Win32.Foundation.RECT* pRects2 = &pRects.GetPinnableReference())
                @this.RSSetScissorRects((uint)pRects.Length, pRects2);
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext.ClearRenderTargetView"]/*' />
        internal static unsafe void ClearRenderTargetView(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, global::Windows.Win32.Graphics.Direct3D11.ID3D11RenderTargetView* pRenderTargetView, global::System.ReadOnlySpan<float> ColorRGBA)
        {
            // The color span must reach four floats before the clear is forwarded; a 3-element
            // span throws after being pinned, and only the start address is passed on.
            fixed (float* ColorRGBA2 = &ColorRGBA.GetPinnableReference())
            {
                if (ColorRGBA.Length < 4) throw new global::System.ArgumentException();
                @this.ClearRenderTargetView(pRenderTargetView, ColorRGBA2);
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext.ClearUnorderedAccessViewUint"]/*' />
        internal static unsafe void ClearUnorderedAccessViewUint(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, global::Windows.Win32.Graphics.Direct3D11.ID3D11UnorderedAccessView* pUnorderedAccessView, global::System.ReadOnlySpan<uint> Values)
        {
            // The same four-element minimum applies to unsigned clear values; for example, new
            // uint[] { 0, 0, 0 } throws here, while four zeros are forwarded.
            fixed (uint* Values2 = &Values.GetPinnableReference())
            {
                if (Values.Length < 4) throw new global::System.ArgumentException();
                @this.ClearUnorderedAccessViewUint(pUnorderedAccessView, Values2);
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext.ClearUnorderedAccessViewFloat"]/*' />
        internal static unsafe void ClearUnorderedAccessViewFloat(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, global::Windows.Win32.Graphics.Direct3D11.ID3D11UnorderedAccessView* pUnorderedAccessView, global::System.ReadOnlySpan<float> Values)
        {
            // This is the float counterpart of ClearUnorderedAccessViewUint, with the same rule of
            // at least four elements and only the first element's address passed on.
            fixed (float* Values2 = &Values.GetPinnableReference())
            {
                if (Values.Length < 4) throw new global::System.ArgumentException();
                @this.ClearUnorderedAccessViewFloat(pUnorderedAccessView, Values2);
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext.CSSetUnorderedAccessViews"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void CSSetUnorderedAccessViews(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, uint StartSlot, global::Windows.Win32.Graphics.Direct3D11.ID3D11UnorderedAccessView** ppUnorderedAccessViews, global::System.ReadOnlySpan<uint> pUAVInitialCounts)
        {
            // The view count equals the initial-counts length; ppUnorderedAccessViews is a raw
            // array and must hold that many entries starting at StartSlot.
            fixed (uint* pUAVInitialCounts2 = &pUAVInitialCounts.GetPinnableReference())
                @this.CSSetUnorderedAccessViews(StartSlot, (uint)pUAVInitialCounts.Length, ppUnorderedAccessViews, pUAVInitialCounts2);
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext.IAGetVertexBuffers"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void IAGetVertexBuffers(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, uint StartSlot, global::Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppVertexBuffers, global::System.Span<uint> pStrides, global::System.Span<uint> pOffsets)
        {
            // This is the read-side twin of IASetVertexBuffers. It uses writable spans so the
            // native call can fill strides and offsets directly in the caller's memory.
            fixed (uint* pOffsets2 = &pOffsets.GetPinnableReference())
            {
                fixed (uint* pStrides2 = &pStrides.GetPinnableReference())
                {
                    // Strides and offsets receive one value per slot, so their lengths must agree;
                    // otherwise the call throws before anything is written.
                    if (pStrides.Length != pOffsets.Length) throw new global::System.ArgumentException();
                    // The number of slots read comes from the offsets length; ppVertexBuffers must
                    // have room for that many pointers, because this method does not check it.
                    @this.IAGetVertexBuffers(StartSlot, (uint)pOffsets.Length, ppVertexBuffers, pStrides2, pOffsets2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext.IAGetPrimitiveTopology"]/*' />
        internal static unsafe void IAGetPrimitiveTopology(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, out global::Windows.Win32.Graphics.Direct3D.D3D_PRIMITIVE_TOPOLOGY pTopology)
        {
            // Pinning the `out` variable hands its address to the native call, which writes the
            // topology straight into the caller's variable; nothing is copied afterwards.
            fixed (global::Windows.Win32.Graphics.Direct3D.D3D_PRIMITIVE_TOPOLOGY* pTopology2 = &pTopology)
                @this.IAGetPrimitiveTopology(pTopology2);
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext.OMGetBlendState"]/*' />
        internal static unsafe void OMGetBlendState(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, global::Windows.Win32.Graphics.Direct3D11.ID3D11BlendState** ppBlendState, global::System.Span<float> BlendFactor, uint* pSampleMask)
        {
            // The output blend factor needs room for at least four floats; a shorter span throws
            // before the native call can write past its end.
            fixed (float* BlendFactor2 = &BlendFactor.GetPinnableReference())
            {
                if (BlendFactor.Length < 4) throw new global::System.ArgumentException();
                // ppBlendState and pSampleMask are raw pointers forwarded unchanged; only the
                // blend-factor span is pinned and checked.
                @this.OMGetBlendState(ppBlendState, BlendFactor2, pSampleMask);
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext.RSGetViewports"]/*' />
        internal static unsafe void RSGetViewports(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, ref uint pNumViewports, global::Windows.Win32.Graphics.Direct3D11.D3D11_VIEWPORT* pViewports)
        {
            // The viewport count is passed by `ref` so the caller's value goes in and any value
            // written back is seen directly. pViewports is raw and unmeasured, so its capacity
            // must agree with that count.
            fixed (uint* pNumViewports2 = &pNumViewports)
                @this.RSGetViewports(pNumViewports2, pViewports);
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext.RSGetScissorRects"]/*' />
        internal static unsafe void RSGetScissorRects(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, ref uint pNumRects, global::Windows.Win32.Foundation.RECT* pRects)
        {
            // This follows the same pattern as RSGetViewports: an in/out rectangle count pinned
            // through `ref`, and a raw rectangle pointer passed through as given.
            fixed (uint* pNumRects2 = &pNumRects)
                @this.RSGetScissorRects(pNumRects2, pRects);
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext1.VSSetConstantBuffers1"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void VSSetConstantBuffers1(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, uint StartSlot, global::Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
        {
            // The first-constant and constant-count spans describe one range per buffer, so both
            // are pinned and then compared.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    // The two spans must have equal lengths; for example, 3 first-constant offsets
                    // with 2 counts throws here.
                    if (pFirstConstant.Length != pNumConstants.Length) throw new global::System.ArgumentException();
                    // The buffer count comes from the count span. For example, StartSlot 1 with 2
                    // entries in each span binds slots 1 and 2. ppConstantBuffers must hold that
                    // many pointers.
                    @this.VSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext1.HSSetConstantBuffers1"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void HSSetConstantBuffers1(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, uint StartSlot, global::Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
        {
            // The hull-shader variant repeats the vertex-shader logic: both spans are pinned,
            // their lengths must match, and the count comes from pNumConstants.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    if (pFirstConstant.Length != pNumConstants.Length) throw new global::System.ArgumentException();
                    // With equal span lengths, the length is forwarded as the buffer count, and
                    // ppConstantBuffers is used without a capacity check.
                    @this.HSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext1.DSSetConstantBuffers1"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void DSSetConstantBuffers1(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, uint StartSlot, global::Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
        {
            // The domain-shader variant keeps the same rules: equal span lengths, and a count
            // taken from pNumConstants.Length.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    if (pFirstConstant.Length != pNumConstants.Length) throw new global::System.ArgumentException();
                    // Empty spans pass the equality check and forward a count of zero with null
                    // range pointers.
                    @this.DSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext1.GSSetConstantBuffers1"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void GSSetConstantBuffers1(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, uint StartSlot, global::Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
        {
            // The geometry-shader variant pins both range spans before comparing their lengths.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    if (pFirstConstant.Length != pNumConstants.Length) throw new global::System.ArgumentException();
                    // For example, three matching entries bind StartSlot through StartSlot plus 2.
                    @this.GSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext1.PSSetConstantBuffers1"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void PSSetConstantBuffers1(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, uint StartSlot, global::Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
        {
            // The pixel-shader variant also requires one first-constant and one count for each
            // buffer.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    if (pFirstConstant.Length != pNumConstants.Length) throw new global::System.ArgumentException();
                    // Only the span lengths set the count; the raw buffer array is not compared
                    // against them.
                    @this.PSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext1.CSSetConstantBuffers1"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void CSSetConstantBuffers1(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, uint StartSlot, global::Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
        {
            // The compute-shader variant has the same pinning, the same equality check and the
            // same count derivation as the other set variants.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    if (pFirstConstant.Length != pNumConstants.Length) throw new global::System.ArgumentException();
                    // The forwarded count equals pNumConstants.Length after the check has
                    // confirmed it matches pFirstConstant.Length.
                    @this.CSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext1.VSGetConstantBuffers1"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void VSGetConstantBuffers1(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, uint StartSlot, global::Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
        {
            // The read-side vertex-shader variant uses writable spans, so the native call can
            // write each buffer's range directly into the caller's memory.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    // Both output spans must be the same length, so that every buffer read has a
                    // slot for its first constant and for its count.
                    if (pFirstConstant.Length != pNumConstants.Length) throw new global::System.ArgumentException();
                    // The number of buffers read comes from pNumConstants.Length;
                    // ppConstantBuffers needs room for that many pointers.
                    @this.VSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext1.HSGetConstantBuffers1"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void HSGetConstantBuffers1(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, uint StartSlot, global::Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
        {
            // The hull-shader getter uses the same two writable spans, with the same equality
            // rule.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    if (pFirstConstant.Length != pNumConstants.Length) throw new global::System.ArgumentException();
                    // A mismatch never reaches here, because the check above throws first.
                    @this.HSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext1.DSGetConstantBuffers1"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void DSGetConstantBuffers1(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, uint StartSlot, global::Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
        {
            // The domain-shader getter pins both output spans before validating them.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    if (pFirstConstant.Length != pNumConstants.Length) throw new global::System.ArgumentException();
                    // Empty output spans forward a count of zero and null pointers.
                    @this.DSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext1.GSGetConstantBuffers1"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void GSGetConstantBuffers1(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, uint StartSlot, global::Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
        {
            // The geometry-shader getter works like the other getters: equal span lengths, and a
            // count from pNumConstants.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    if (pFirstConstant.Length != pNumConstants.Length) throw new global::System.ArgumentException();
                    // The forwarded count and the raw buffer array must agree; only the spans are
                    // measured.
                    @this.GSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext1.PSGetConstantBuffers1"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void PSGetConstantBuffers1(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, uint StartSlot, global::Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
        {
            // The pixel-shader getter pins both output spans so the native call can fill them in
            // place.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    // Unequal lengths throw, so a short span can never be written past its end.
                    if (pFirstConstant.Length != pNumConstants.Length) throw new global::System.ArgumentException();
                    @this.PSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext1.CSGetConstantBuffers1"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void CSGetConstantBuffers1(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, uint StartSlot, global::Windows.Win32.Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
        {
            // The compute-shader getter is the last of the twelve constant-buffer wrappers and
            // follows the same rules.
            fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
                {
                    if (pFirstConstant.Length != pNumConstants.Length) throw new global::System.ArgumentException();
                    // The count comes from pNumConstants.Length after the equality check has
                    // passed.
                    @this.CSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
                }
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext1.ClearView"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void ClearView(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, global::Windows.Win32.Graphics.Direct3D11.ID3D11View* pView, global::System.ReadOnlySpan<float> Color, global::System.ReadOnlySpan<global::Windows.Win32.Foundation.RECT> pRect)
        {
            // The rectangles are pinned first and the color second, and only the color has a
            // minimum length; an empty rectangle span becomes a null pointer with a count of zero.
            fixed (global::Windows.Win32.Foundation.RECT* pRect2 = &pRect.GetPinnableReference())
            {
                fixed (float* Color2 = &Color.GetPinnableReference())
                {
                    // The clear color must have at least four floats; for example, a 4-float color
                    // with 2 rectangles forwards a count of 2.
                    if (Color.Length < 4) throw new global::System.ArgumentException();
                    // The rectangle count is passed after the rectangle pointer, in the last
                    // position, unlike the count-first order of the viewport and scissor wrappers.
                    @this.ClearView(pView, Color2, pRect2, (uint)pRect.Length);
                }
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext1.DiscardView1"]/*' />
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe void DiscardView1(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, global::Windows.Win32.Graphics.Direct3D11.ID3D11View* pResourceView, global::System.ReadOnlySpan<global::Windows.Win32.Foundation.RECT> pRects)
        {
            // Like ClearView, DiscardView1 places the rectangle count after the pointer; an empty
            // span forwards null with zero.
            fixed (global::Windows.Win32.Foundation.RECT* pRects2 = &pRects.GetPinnableReference())
                @this.DiscardView1(pResourceView, pRects2, (uint)pRects.Length);
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext2.UpdateTileMappings"]/*' />
        internal static unsafe global::Windows.Win32.Foundation.HRESULT UpdateTileMappings(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, global::Windows.Win32.Graphics.Direct3D11.ID3D11Resource* pTiledResource, global::System.ReadOnlySpan<global::Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE> pTiledResourceRegionStartCoordinates, global::System.ReadOnlySpan<global::Windows.Win32.Graphics.Direct3D11.D3D11_TILE_REGION_SIZE> pTiledResourceRegionSizes, global::Windows.Win32.Graphics.Direct3D11.ID3D11Buffer* pTilePool, global::System.ReadOnlySpan<uint> pRangeFlags, global::System.ReadOnlySpan<uint> pTilePoolStartOffsets, global::System.ReadOnlySpan<uint> pRangeTileCounts, uint Flags)
        {
            // Five spans are pinned, one inside another, so every address stays fixed while the
            // three length checks run and the native call executes.
            fixed (uint* pRangeTileCounts2 = &pRangeTileCounts.GetPinnableReference())
            {
                fixed (uint* pTilePoolStartOffsets2 = &pTilePoolStartOffsets.GetPinnableReference())
                {
                    fixed (uint* pRangeFlags2 = &pRangeFlags.GetPinnableReference())
                    {
                        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_TILE_REGION_SIZE* pTiledResourceRegionSizes2 = &pTiledResourceRegionSizes.GetPinnableReference())
                        {
                            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE* pTiledResourceRegionStartCoordinates2 = &pTiledResourceRegionStartCoordinates.GetPinnableReference())
                            {
                                // Start coordinates and region sizes pair up one to one to
                                // describe each region of the tiled resource, so their lengths
                                // must match.
                                if (pTiledResourceRegionStartCoordinates.Length != pTiledResourceRegionSizes.Length) throw new global::System.ArgumentException();
                                // Range flags, tile-pool start offsets and range tile counts form
                                // a second, independent group of per-range arrays, which is why
                                // they are compared with each other and not with the region spans.
                                if (pRangeFlags.Length != pTilePoolStartOffsets.Length) throw new global::System.ArgumentException();
                                if (pRangeFlags.Length != pRangeTileCounts.Length) throw new global::System.ArgumentException();
                                // Two separate counts are forwarded: the region count from
                                // pTiledResourceRegionSizes and the range count from
                                // pRangeTileCounts. For example, 2 coordinates, 2 sizes and 3
                                // entries in each range span give 2 regions and 3 ranges. The
                                // native HRESULT is returned unchanged.
                                return @this.UpdateTileMappings(pTiledResource, (uint)pTiledResourceRegionSizes.Length, pTiledResourceRegionStartCoordinates2, pTiledResourceRegionSizes2, pTilePool, (uint)pRangeTileCounts.Length, pRangeFlags2, pTilePoolStartOffsets2, pRangeTileCounts2, Flags);
                            }
                        }
                    }
                }
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext2.CopyTileMappings"]/*' />
        internal static unsafe global::Windows.Win32.Foundation.HRESULT CopyTileMappings(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, global::Windows.Win32.Graphics.Direct3D11.ID3D11Resource* pDestTiledResource, in global::Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE pDestRegionStartCoordinate, global::Windows.Win32.Graphics.Direct3D11.ID3D11Resource* pSourceTiledResource, in global::Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE pSourceRegionStartCoordinate, in global::Windows.Win32.Graphics.Direct3D11.D3D11_TILE_REGION_SIZE pTileRegionSize, uint Flags)
        {
            // The three `in` structs are pinned so the native call reads the caller's copies; the
            // two resource pointers and Flags pass through, and the HRESULT is returned as is.
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_TILE_REGION_SIZE* pTileRegionSize2 = &pTileRegionSize)
                fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE* pSourceRegionStartCoordinate2 = &pSourceRegionStartCoordinate)
                    fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE* pDestRegionStartCoordinate2 = &pDestRegionStartCoordinate)
                        return @this.CopyTileMappings(pDestTiledResource, pDestRegionStartCoordinate2, pSourceTiledResource, pSourceRegionStartCoordinate2, pTileRegionSize2, Flags);
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext2.CopyTiles"]/*' />
        internal static unsafe void CopyTiles(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, global::Windows.Win32.Graphics.Direct3D11.ID3D11Resource* pTiledResource, in global::Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE pTileRegionStartCoordinate, in global::Windows.Win32.Graphics.Direct3D11.D3D11_TILE_REGION_SIZE pTileRegionSize, global::Windows.Win32.Graphics.Direct3D11.ID3D11Buffer* pBuffer, ulong BufferStartOffsetInBytes, uint Flags)
        {
            // Only the coordinate and the region size need pinning; the buffer pointer and the
            // 64-bit byte offset are forwarded unchanged.
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_TILE_REGION_SIZE* pTileRegionSize2 = &pTileRegionSize)
                fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE* pTileRegionStartCoordinate2 = &pTileRegionStartCoordinate)
                    @this.CopyTiles(pTiledResource, pTileRegionStartCoordinate2, pTileRegionSize2, pBuffer, BufferStartOffsetInBytes, Flags);
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext2.UpdateTiles"]/*' />
        internal static unsafe void UpdateTiles(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, global::Windows.Win32.Graphics.Direct3D11.ID3D11Resource* pDestTiledResource, in global::Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE pDestTileRegionStartCoordinate, in global::Windows.Win32.Graphics.Direct3D11.D3D11_TILE_REGION_SIZE pDestTileRegionSize, void* pSourceTileData, uint Flags)
        {
            // The source tile data is a raw pointer whose size is not checked here; only the two
            // `in` structs are pinned.
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_TILE_REGION_SIZE* pDestTileRegionSize2 = &pDestTileRegionSize)
                fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE* pDestTileRegionStartCoordinate2 = &pDestTileRegionStartCoordinate)
                    @this.UpdateTiles(pDestTiledResource, pDestTileRegionStartCoordinate2, pDestTileRegionSize2, pSourceTileData, Flags);
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext3.SetMarkerInt"]/*' />
        internal static unsafe void SetMarkerInt(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, string pLabel, int Data)
        {
            // Pinning a string gives a pointer to its first character, and .NET strings are
            // followed by a null terminator, so the native side receives a terminated UTF-16
            // label. A null string pins to a null pointer.
            fixed (char* pLabel2 = pLabel)
                @this.SetMarkerInt(pLabel2, Data);
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext3.BeginEventInt"]/*' />
        internal static unsafe void BeginEventInt(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, string pLabel, int Data)
        {
            // The label is pinned as in SetMarkerInt; Data is forwarded as given.
            fixed (char* pLabel2 = pLabel)
                @this.BeginEventInt(pLabel2, Data);
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext4.Flush1"]/*' />
        internal static unsafe void Flush1(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, global::Windows.Win32.Graphics.Direct3D11.D3D11_CONTEXT_TYPE ContextType, global::System.Runtime.InteropServices.SafeHandle hEvent)
        {
            // The flag records whether a reference was actually added, so that the finally block
            // releases only what was acquired. If DangerousAddRef throws, for example on a closed
            // handle, the flag stays false and nothing is released.
            bool hEvent2Acquired = false;
            try
            {
                // A null SafeHandle leaves this as the default HANDLE value, so the native call
                // still runs, with no event.
                global::Windows.Win32.Foundation.HANDLE hEvent2 = default;
                if (hEvent is not null)
                {
                    // Adding a reference keeps the SafeHandle from closing its handle while the
                    // raw value is in use; the raw handle is read only after the reference is
                    // held.
                    hEvent.DangerousAddRef(ref hEvent2Acquired);
                    hEvent2 = (global::Windows.Win32.Foundation.HANDLE)hEvent.DangerousGetHandle();
                }
                // The raw handle is valid here because the reference taken above is held until the
                // finally block.
                @this.Flush1(ContextType, hEvent2);
            }
            finally
            {
                // The release mirrors the earlier DangerousAddRef and runs even if Flush1 throws,
                // so the handle's reference count returns to where it started.
                if (hEvent2Acquired)
                    hEvent.DangerousRelease();
            }
        }

        /// <include file='ID3D11DeviceContext4_Extensions.mdx.xml' path='extension-interface/member[@name="ID3D11DeviceContext4.GetHardwareProtectionState"]/*' />
        internal static unsafe void GetHardwareProtectionState(this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceContext4.Interface @this, out global::Windows.Win32.Foundation.BOOL pHwProtectionEnable)
        {
            // The `out` BOOL is pinned so the native call writes the protection state directly
            // into the caller's variable.
            fixed (global::Windows.Win32.Foundation.BOOL* pHwProtectionEnable2 = &pHwProtectionEnable)
                @this.GetHardwareProtectionState(pHwProtectionEnable2);
        }
    }
}
