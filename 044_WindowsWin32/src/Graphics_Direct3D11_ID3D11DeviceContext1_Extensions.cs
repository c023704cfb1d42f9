using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Direct3D;
using Windows.Win32.System.Com;
using Windows.Win32.Graphics.Direct3D11;


namespace Windows.Win32;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
internal static class Graphics_Direct3D11_ID3D11DeviceContext1_Extensions
{
    internal static unsafe HRESULT GetPrivateData(this ID3D11DeviceContext1.Interface @this, in Guid guid, ref uint pDataSize, void* pData)
    {
        fixed (Guid* guid2 = &guid)
        fixed (uint* pDataSize2 = &pDataSize)
        {
            return @this.GetPrivateData(guid2, pDataSize2, pData);
        }
    }

    internal static unsafe HRESULT SetPrivateData(this ID3D11DeviceContext1.Interface @this, in Guid guid, uint DataSize, void* pData)
    {
        fixed (Guid* guid2 = &guid)
        {
            return @this.SetPrivateData(guid2, DataSize, pData);
        }
    }

    internal static unsafe HRESULT SetPrivateDataInterface(this ID3D11DeviceContext1.Interface @this, in Guid guid, IUnknown* pData)
    {
        fixed (Guid* guid2 = &guid)
        {
            return @this.SetPrivateDataInterface(guid2, pData);
        }
    }

    /// <summary>
    /// <para>Bind an array of vertex buffers to the input-assembler stage.</para>
    /// </summary>
    /// <param name="StartSlot"><para>Type: <c>UINT</c></para><para>Index into the device's zero-based vertex buffer input-assembler slots array at which to begin setting vertex buffers; in the range from 0 to <c>D3D11_IA_VERTEX_INPUT_RESOURCE_SLOT_COUNT</c> - 1.</para></param>
    /// <param name="ppVertexBuffers"><para>Type: <c>ID3D11Buffer**</c></para><para>A pointer to an array of vertex-buffer interfaces (see <c>ID3D11Buffer</c>). The vertex buffers must have been created with the <c>D3D11_BIND_VERTEX_BUFFER</c> flag. Each vertex buffer must hold only one kind of vertex data element. The buffers do not have to be for the same kind of vertex data. For example, you could set vertex data elements of type position to one buffer and diffuse color to another buffer.</para></param>
    /// <param name="pStrides"><para>Type: <c>const UINT*</c></para><para>A pointer to an array of stride values; one stride value for each buffer in the vertex-buffer array. Each stride is the size (in bytes) of the elements that are to be used from that vertex buffer.</para></param>
    /// <param name="pOffsets"><para>Type: <c>const UINT*</c></para></param>
    [OverloadResolutionPriority(1)]
    internal static unsafe void IASetVertexBuffers(this ID3D11DeviceContext1.Interface @this, uint StartSlot, ID3D11Buffer** ppVertexBuffers, ReadOnlySpan<uint> pStrides, ReadOnlySpan<uint> pOffsets)
    {
        fixed (uint* pOffsets2 = &pOffsets.GetPinnableReference())
        fixed (uint* pStrides2 = &pStrides.GetPinnableReference())
        {
            if (pStrides.Length != pOffsets.Length)
            {
                throw new ArgumentException();
            }

            @this.IASetVertexBuffers(StartSlot, (uint)pOffsets.Length, ppVertexBuffers, pStrides2, pOffsets2);
        }
    }

    /// <summary>
    /// <para>Bind one or more render targets atomically and the depth-stencil buffer to the output-merger stage.</para>
    /// </summary>
    /// <param name="pUAVInitialCounts"><para>Type: <c>const UINT*</c></para></param>
    [OverloadResolutionPriority(1)]
    internal static unsafe void OMSetRenderTargetsAndUnorderedAccessViews(this ID3D11DeviceContext1.Interface @this, uint NumRTVs, ID3D11RenderTargetView** ppRenderTargetViews, ID3D11DepthStencilView* pDepthStencilView, uint UAVStartSlot, ID3D11UnorderedAccessView** ppUnorderedAccessViews, ReadOnlySpan<uint> pUAVInitialCounts)
    {
        fixed (uint* pUAVInitialCounts2 = &pUAVInitialCounts.GetPinnableReference())
        {
            @this.OMSetRenderTargetsAndUnorderedAccessViews(NumRTVs, ppRenderTargetViews, pDepthStencilView, UAVStartSlot, (uint)pUAVInitialCounts.Length, ppUnorderedAccessViews, pUAVInitialCounts2);
        }
    }

    /// <summary>
    /// <para>Sets the blend state of the output-merger stage.</para>
    /// </summary>
    /// <param name="pBlendState"><para>Type: <c>ID3D11BlendState*</c></para><para>A pointer to a <c>ID3D11BlendState</c> object. See Remarks.</para></param>
    /// <param name="BlendFactor"><para>Type: <c>const FLOAT[4]</c></para><para>A length-4 array of blend factors, one for each RGBA component. The blend factors modulate values for the pixel shader, render target, or both.</para><para>If you created the <c>ID3D11BlendState</c> object with either <c>D3D11_BLEND_BLEND_FACTOR</c> or <c>D3D11_BLEND_INV_BLEND_FACTOR</c>, the blend factors modulate values for the pixel shader, render target, or both. If you created the blend-state object with <c>D3D11_BLEND_BLEND_FACTOR</c> and the three color channels (for example, <c>D3D11_BLEND.BLEND_FACTOR_RED</c>, <c>D3D11_BLEND.BLEND_FACTOR_BLUE</c>, and <c>D3D11_BLEND.BLEND_FACTOR_GREEN</c>) do not all have pre-multiplied alpha applied, the result of blending the color and alpha channels is undefined. Values can be between 0.0f and 1.0f.</para></param>
    /// <param name="SampleMask"><para>Type: <c>UINT</c></para><para>32-bit sample coverage. The default value is 0xffffffff. See remarks.</para></param>
    internal static unsafe void OMSetBlendState(this ID3D11DeviceContext1.Interface @this, ID3D11BlendState* pBlendState, ReadOnlySpan<float> BlendFactor, uint SampleMask)
    {
        fixed (float* BlendFactor2 = &BlendFactor.GetPinnableReference())
        {
            if (BlendFactor.Length < 4)
            {
                throw new ArgumentException();
            }

            @this.OMSetBlendState(pBlendState, BlendFactor2, SampleMask);
        }
    }

    /// <summary>
    /// <para>Binds an array of stream-output buffers to the stream-output stage.</para>
    /// </summary>
    /// <param name="pOffsets"><para>Type: <c>const UINT*</c></para></param>
    [OverloadResolutionPriority(1)]
    internal static unsafe void SOSetTargets(this ID3D11DeviceContext1.Interface @this, ID3D11Buffer** ppSOTargets, ReadOnlySpan<uint> pOffsets)
    {
        fixed (uint* pOffsets2 = &pOffsets.GetPinnableReference())
        {
            @this.SOSetTargets((uint)pOffsets.Length, ppSOTargets, pOffsets2);
        }
    }

    /// <summary>
    /// <para>Bind an array of viewports to the rasterizer stage of the pipeline.</para>
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static unsafe void RSSetViewports(this ID3D11DeviceContext1.Interface @this, ReadOnlySpan<D3D11_VIEWPORT> pViewports)
    {
        fixed (D3D11_VIEWPORT* pViewports2 = &pViewports.GetPinnableReference())
        {
            @this.RSSetViewports((uint)pViewports.Length, pViewports2);
        }
    }

    /// <summary>
    /// <para>Bind an array of scissor rectangles to the rasterizer stage.</para>
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static unsafe void RSSetScissorRects(this ID3D11DeviceContext1.Interface @this, ReadOnlySpan<RECT> pRects)
    {
        fixed (RECT* pRects2 = &pRects.GetPinnableReference())
        {
            @this.RSSetScissorRects((uint)pRects.Length, pRects2);
        }
    }

    /// <summary>
    /// <para>Set all the elements in a render target to one value.</para>
    /// </summary>
    /// <param name="pRenderTargetView"><para>Type: <c>ID3D11RenderTargetView*</c></para><para>A pointer to the render target.</para></param>
    /// <param name="ColorRGBA"><para>Type: <c>const FLOAT[4]</c></para><para>A 4-component array that represents the color to fill the render target with.</para></param>
    internal static unsafe void ClearRenderTargetView(this ID3D11DeviceContext1.Interface @this, ID3D11RenderTargetView* pRenderTargetView, ReadOnlySpan<float> ColorRGBA)
    {
        fixed (float* ColorRGBA2 = &ColorRGBA.GetPinnableReference())
        {
            if (ColorRGBA.Length < 4)
            {
                throw new ArgumentException();
            }

            @this.ClearRenderTargetView(pRenderTargetView, ColorRGBA2);
        }
    }

    /// <summary>
    /// <para>Sets all the elements in a UnorderedAccessView to the same uint value</para>
    /// </summary>
    /// <param name="pUnorderedAccessView"><para>Type: <c>ID3D11UnorderedAccessView*</c></para></param>
    /// <param name="Values"><para>Type: <c>const UINT[4]</c></para></param>
    internal static unsafe void ClearUnorderedAccessViewUint(this ID3D11DeviceContext1.Interface @this, ID3D11UnorderedAccessView* pUnorderedAccessView, ReadOnlySpan<uint> Values)
    {
        fixed (uint* Values2 = &Values.GetPinnableReference())
        {
            if (Values.Length < 4)
            {
                throw new ArgumentException();
            }

            @this.ClearUnorderedAccessViewUint(pUnorderedAccessView, Values2);
        }
    }

    /// <summary>
    /// <para>Sets all the elements in an unordered-access view to the same float value.</para>
    /// </summary>
    /// <param name="pUnorderedAccessView"><para>Type: <c>ID3D11UnorderedAccessView*</c></para><para>A pointer to the unordered-access view.</para></param>
    /// <param name="Values"><para>Type: <c>const FLOAT[4]</c></para><para>A 4 component array that represents the color to fill the render target with.</para></param>
    internal static unsafe void ClearUnorderedAccessViewFloat(this ID3D11DeviceContext1.Interface @this, ID3D11UnorderedAccessView* pUnorderedAccessView, ReadOnlySpan<float> Values)
    {
        fixed (float* Values2 = &Values.GetPinnableReference())
        {
            if (Values.Length < 4)
            {
                throw new ArgumentException();
            }

            @this.ClearUnorderedAccessViewFloat(pUnorderedAccessView, Values2);
        }
    }

    /// <summary>
    /// <para>Gives a device access to a resource (called an unordered access view) that can be bound to certain pipeline stages at the same time as other views (<c>ID3D11ShaderResourceView</c> or <c>ID3D11RenderTargetView</c>) that are bound to the same subresource in the same resource.</para>
    /// </summary>
    /// <param name="pUAVInitialCounts"><para>Type: <c>const UINT*</c></para><para>An array of offsets to the append and consume buffers in the unordered access views in the array. This comes from a shader immediate constant, with a single scalar value per UAV.</para><para>A value of -1 indicates the current offset value should be kept. Any other values set the hidden initial counter value.</para></param>
    [OverloadResolutionPriority(1)]
    internal static unsafe void CSSetUnorderedAccessViews(this ID3D11DeviceContext1.Interface @this, uint StartSlot, ID3D11UnorderedAccessView** ppUnorderedAccessViews, ReadOnlySpan<uint> pUAVInitialCounts)
    {
        fixed (uint* pUAVInitialCounts2 = &pUAVInitialCounts.GetPinnableReference())
        {
            @this.CSSetUnorderedAccessViews(StartSlot, (uint)pUAVInitialCounts.Length, ppUnorderedAccessViews, pUAVInitialCounts2);
        }
    }

    /// <summary>
    /// <para>Get an array of vertex buffers bound to the input-assembler stage.</para>
    /// </summary>
    /// <param name="StartSlot"><para>Type: <c>UINT</c></para><para>Index into the device's zero-based vertex buffer input-assembler slots array at which to begin getting vertex buffers; in the range from 0 to the total number of vertex buffer slots.</para></param>
    /// <param name="ppVertexBuffers"><para>Type: <c>ID3D11Buffer**</c></para><para>A pointer to an array of vertex-buffer interfaces (see <c>ID3D11Buffer</c>) to be returned by the method.</para></param>
    /// <param name="pStrides"><para>Type: <c>UINT*</c></para><para>A pointer to an array of stride values to be returned by the method.</para></param>
    [OverloadResolutionPriority(1)]
    internal static unsafe void IAGetVertexBuffers(this ID3D11DeviceContext1.Interface @this, uint StartSlot, ID3D11Buffer** ppVertexBuffers, Span<uint> pStrides, Span<uint> pOffsets)
    {
        fixed (uint* pOffsets2 = &pOffsets.GetPinnableReference())
        fixed (uint* pStrides2 = &pStrides.GetPinnableReference())
        {
            if (pStrides.Length != pOffsets.Length)
            {
                throw new ArgumentException();
            }

            @this.IAGetVertexBuffers(StartSlot, (uint)pOffsets.Length, ppVertexBuffers, pStrides2, pOffsets2);
        }
    }

    /// <summary>
    /// <para>Get information about the primitive type, and data order that describes input data for the input assembler stage.</para>
    /// </summary>
    /// <param name="pTopology"><para>Type: <c>D3D11_PRIMITIVE_TOPOLOGY*</c></para><para>A pointer to the input-assembler stage's primitive type and data order (see <c>D3D11_PRIMITIVE_TOPOLOGY</c>). Note that GetPrimitiveTopology doesn't return adjacency values for primitives using <c>_ADJ</c> types.</para></param>
    internal static unsafe void IAGetPrimitiveTopology(this ID3D11DeviceContext1.Interface @this, out D3D_PRIMITIVE_TOPOLOGY pTopology)
    {
        fixed (D3D_PRIMITIVE_TOPOLOGY* pTopology2 = &pTopology)
        {
            @this.IAGetPrimitiveTopology(pTopology2);
        }
    }

    /// <summary>
    /// <para>Get the blend state of the output-merger stage.</para>
    /// </summary>
    /// <param name="ppBlendState"><para>Type: <c>ID3D11BlendState**</c></para><para>Address of a pointer to a blend-state interface (see <c>ID3D11BlendState</c>) to be returned by the method.</para></param>
    /// <param name="BlendFactor"><para>Type: <c>FLOAT[4]</c></para><para>A length-4 array of blend factors, one for each RGBA component, to be returned by the method. If you created the blend-state object with either <c>D3D11_BLEND_BLEND_FACTOR</c> or <c>D3D11_BLEND_INV_BLEND_FACTOR</c>, the returned blend factors modulate values for the pixel shader, render target, or both. If you created the blend-state object with <c>D3D11_BLEND_BLEND_FACTOR</c> and the three color channels (for example, <c>D3D11_BLEND.BLEND_FACTOR_RED</c>, <c>D3D11_BLEND.BLEND_FACTOR_BLUE</c>, and <c>D3D11_BLEND.BLEND_FACTOR_GREEN</c>) do not all have pre-multiplied alpha applied, the result of blending the color and alpha channels is undefined. Values can be between 0.0f and 1.0f.</para></param>
    /// <param name="pSampleMask"><para>Type: <c>UINT*</c></para><para>32-bit sample coverage, to be returned by the method.</para></param>
    internal static unsafe void OMGetBlendState(this ID3D11DeviceContext1.Interface @this, ID3D11BlendState** ppBlendState, Span<float> BlendFactor, uint* pSampleMask)
    {
        fixed (float* BlendFactor2 = &BlendFactor.GetPinnableReference())
        {
            if (BlendFactor.Length < 4)
            {
                throw new ArgumentException();
            }

            @this.OMGetBlendState(ppBlendState, BlendFactor2, pSampleMask);
        }
    }

    /// <summary>
    /// <para>Get the array of viewports bound to the rasterizer stage.</para>
    /// </summary>
    internal static unsafe void RSGetViewports(this ID3D11DeviceContext1.Interface @this, ref uint pNumViewports, D3D11_VIEWPORT* pViewports)
    {
        fixed (uint* pNumViewports2 = &pNumViewports)
        {
            @this.RSGetViewports(pNumViewports2, pViewports);
        }
    }

    /// <summary>
    /// <para>Gets the array of scissor rectangles bound to the rasterizer stage.</para>
    /// </summary>
    internal static unsafe void RSGetScissorRects(this ID3D11DeviceContext1.Interface @this, ref uint pNumRects, RECT* pRects)
    {
        fixed (uint* pNumRects2 = &pNumRects)
        {
            @this.RSGetScissorRects(pNumRects2, pRects);
        }
    }

    /// <summary>
    /// <para>Sets one or more constant buffers to the vertex-shader stage.</para>
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static unsafe void VSSetConstantBuffers1(this ID3D11DeviceContext1.Interface @this, uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
        {
            if (pFirstConstant.Length != pNumConstants.Length)
            {
                throw new ArgumentException();
            }

            @this.VSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
        }
    }

    /// <summary>
    /// <para>Sets one or more constant buffers to the hull-shader stage.</para>
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static unsafe void HSSetConstantBuffers1(this ID3D11DeviceContext1.Interface @this, uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
        {
            if (pFirstConstant.Length != pNumConstants.Length)
            {
                throw new ArgumentException();
            }

            @this.HSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
        }
    }

    /// <summary>
    /// <para>Sets one or more constant buffers to the domain-shader stage.</para>
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static unsafe void DSSetConstantBuffers1(this ID3D11DeviceContext1.Interface @this, uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
        {
            if (pFirstConstant.Length != pNumConstants.Length)
            {
                throw new ArgumentException();
            }

            @this.DSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
        }
    }

    /// <summary>
    /// <para>Sets one or more constant buffers to the geometry-shader stage.</para>
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static unsafe void GSSetConstantBuffers1(this ID3D11DeviceContext1.Interface @this, uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
        {
            if (pFirstConstant.Length != pNumConstants.Length)
            {
                throw new ArgumentException();
            }

            @this.GSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
        }
    }

    /// <summary>
    /// <para>Sets one or more constant buffers to the pixel-shader stage.</para>
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static unsafe void PSSetConstantBuffers1(this ID3D11DeviceContext1.Interface @this, uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
        {
            if (pFirstConstant.Length != pNumConstants.Length)
            {
                throw new ArgumentException();
            }

            @this.PSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
        }
    }

    /// <summary>
    /// <para>Sets one or more constant buffers to the compute-shader stage.</para>
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static unsafe void CSSetConstantBuffers1(this ID3D11DeviceContext1.Interface @this, uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
        {
            if (pFirstConstant.Length != pNumConstants.Length)
            {
                throw new ArgumentException();
            }

            @this.CSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
        }
    }

    /// <summary>
    /// <para>Gets the constant buffers used by the vertex-shader stage.</para>
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static unsafe void VSGetConstantBuffers1(this ID3D11DeviceContext1.Interface @this, uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
        {
            if (pFirstConstant.Length != pNumConstants.Length)
            {
                throw new ArgumentException();
            }

            @this.VSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
        }
    }

    /// <summary>
    /// <para>Gets the constant buffers used by the hull-shader stage.</para>
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static unsafe void HSGetConstantBuffers1(this ID3D11DeviceContext1.Interface @this, uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
        {
            if (pFirstConstant.Length != pNumConstants.Length)
            {
                throw new ArgumentException();
            }

            @this.HSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
        }
    }

    /// <summary>
    /// <para>Gets the constant buffers used by the domain-shader stage.</para>
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static unsafe void DSGetConstantBuffers1(this ID3D11DeviceContext1.Interface @this, uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
        {
            if (pFirstConstant.Length != pNumConstants.Length)
            {
                throw new ArgumentException();
            }

            @this.DSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
        }
    }

    /// <summary>
    /// <para>Gets the constant buffers used by the geometry-shader stage, and fills in the specified array of constant-buffer interfaces, the buffer offsets, and buffer sizes.</para>
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static unsafe void GSGetConstantBuffers1(this ID3D11DeviceContext1.Interface @this, uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
        {
            if (pFirstConstant.Length != pNumConstants.Length)
            {
                throw new ArgumentException();
            }

            @this.GSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
        }
    }

    /// <summary>
    /// <para>Gets the constant buffers used by the pixel-shader stage.</para>
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static unsafe void PSGetConstantBuffers1(this ID3D11DeviceContext1.Interface @this, uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
        {
            if (pFirstConstant.Length != pNumConstants.Length)
            {
                throw new ArgumentException();
            }

            @this.PSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
        }
    }

    /// <summary>
    /// <para>Gets the constant buffers used by the compute-shader stage.</para>
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static unsafe void CSGetConstantBuffers1(this ID3D11DeviceContext1.Interface @this, uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
        {
            if (pFirstConstant.Length != pNumConstants.Length)
            {
                throw new ArgumentException();
            }

            @this.CSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
        }
    }

    /// <summary>
    /// <para>Set all the elements in a resource view to one value.</para>
    /// </summary>
    /// <param name="Color"><para>Type: <c>const FLOAT[4]</c></para><para>A 4-component array that represents the color to fill the render target with</para></param>
    /// <param name="pRect"><para>Type: <c>const RECT*</c></para><para>An array of rectangles in the specified resource view to clear.</para></param>
    [OverloadResolutionPriority(1)]
    internal static unsafe void ClearView(this ID3D11DeviceContext1.Interface @this, ID3D11View* pView, ReadOnlySpan<float> Color, ReadOnlySpan<RECT> pRect)
    {
        fixed (RECT* pRect2 = &pRect.GetPinnableReference())
        fixed (float* Color2 = &Color.GetPinnableReference())
        {
            if (Color.Length < 4)
            {
                throw new ArgumentException();
            }

            @this.ClearView(pView, Color2, pRect2, (uint)pRect.Length);
        }
    }

    /// <summary>
    /// <para>Discards the current content of a resource view. You can use this feature only if you create the resource views with the <c>D3D11_RESOURCE_MISC_RESOURCE_MANAGEMENT</c> flag.</para>
    /// </summary>
    /// <param name="pRects"><para>Type: <c>const RECT*</c></para><para>An array of rectangles to specify the regions in the specified resource view to discard.</para></param>
    [OverloadResolutionPriority(1)]
    internal static unsafe void DiscardView1(this ID3D11DeviceContext1.Interface @this, ID3D11View* pResourceView, ReadOnlySpan<RECT> pRects)
    {
        fixed (RECT* pRects2 = &pRects.GetPinnableReference())
        {
            @this.DiscardView1(pResourceView, pRects2, (uint)pRects.Length);
        }
    }

}
