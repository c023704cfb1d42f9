using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace Windows.Win32;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
internal static class Graphics_Direct3D11_ID3D11DeviceContext2_Extensions
{
    internal static unsafe Foundation.HRESULT GetPrivateData(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, in global::System.Guid guid, ref uint pDataSize, void* pData)
    {
        fixed (uint* pDataSize2 = &pDataSize)
        {
            fixed (global::System.Guid* guid2 = &guid)
            {
                return @this.GetPrivateData(guid2, pDataSize2, pData);
            }
        }
    }

    internal static unsafe Foundation.HRESULT SetPrivateData(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, in global::System.Guid guid, uint DataSize, void* pData)
    {
        fixed (global::System.Guid* guid2 = &guid)
        {
            return @this.SetPrivateData(guid2, DataSize, pData);
        }
    }

    internal static unsafe Foundation.HRESULT SetPrivateDataInterface(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, in global::System.Guid guid, System.Com.IUnknown* pData)
    {
        fixed (global::System.Guid* guid2 = &guid)
        {
            return @this.SetPrivateDataInterface(guid2, pData);
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void IASetVertexBuffers(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, uint StartSlot, Graphics.Direct3D11.ID3D11Buffer** ppVertexBuffers, global::System.ReadOnlySpan<uint> pStrides, global::System.ReadOnlySpan<uint> pOffsets)
    {
        fixed (uint* pOffsets2 = &pOffsets.GetPinnableReference())
        {
            fixed (uint* pStrides2 = &pStrides.GetPinnableReference())
            {
                if (pStrides.Length != pOffsets.Length)
                {
                    throw new global::System.ArgumentException();
                }

                @this.IASetVertexBuffers(StartSlot, (uint)pOffsets.Length, ppVertexBuffers, pStrides2, pOffsets2);
            }
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void OMSetRenderTargetsAndUnorderedAccessViews(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, uint NumRTVs, Graphics.Direct3D11.ID3D11RenderTargetView** ppRenderTargetViews, Graphics.Direct3D11.ID3D11DepthStencilView* pDepthStencilView, uint UAVStartSlot, Graphics.Direct3D11.ID3D11UnorderedAccessView** ppUnorderedAccessViews, global::System.ReadOnlySpan<uint> pUAVInitialCounts)
    {
        fixed (uint* pUAVInitialCounts2 = &pUAVInitialCounts.GetPinnableReference())
        {
            @this.OMSetRenderTargetsAndUnorderedAccessViews(NumRTVs, ppRenderTargetViews, pDepthStencilView, UAVStartSlot, (uint)pUAVInitialCounts.Length, ppUnorderedAccessViews, pUAVInitialCounts2);
        }
    }

    internal static unsafe void OMSetBlendState(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, Graphics.Direct3D11.ID3D11BlendState* pBlendState, global::System.ReadOnlySpan<float> BlendFactor, uint SampleMask)
    {
        fixed (float* BlendFactor2 = &BlendFactor.GetPinnableReference())
        {
            if (BlendFactor.Length < 4)
            {
                throw new global::System.ArgumentException();
            }

            @this.OMSetBlendState(pBlendState, BlendFactor2, SampleMask);
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void SOSetTargets(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, Graphics.Direct3D11.ID3D11Buffer** ppSOTargets, global::System.ReadOnlySpan<uint> pOffsets)
    {
        fixed (uint* pOffsets2 = &pOffsets.GetPinnableReference())
        {
            @this.SOSetTargets((uint)pOffsets.Length, ppSOTargets, pOffsets2);
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void RSSetViewports(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, global::System.ReadOnlySpan<Graphics.Direct3D11.D3D11_VIEWPORT> pViewports)
    {
        fixed (Graphics.Direct3D11.D3D11_VIEWPORT* pViewports2 = &pViewports.GetPinnableReference())
        {
            @this.RSSetViewports((uint)pViewports.Length, pViewports2);
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void RSSetScissorRects(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, global::System.ReadOnlySpan<Foundation.RECT> pRects)
    {
        fixed (Foundation.RECT* pRects2 = &pRects.GetPinnableReference())
        {
            @this.RSSetScissorRects((uint)pRects.Length, pRects2);
        }
    }

    internal static unsafe void ClearRenderTargetView(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, Graphics.Direct3D11.ID3D11RenderTargetView* pRenderTargetView, global::System.ReadOnlySpan<float> ColorRGBA)
    {
        fixed (float* ColorRGBA2 = &ColorRGBA.GetPinnableReference())
        {
            if (ColorRGBA.Length < 4)
            {
                throw new global::System.ArgumentException();
            }

            @this.ClearRenderTargetView(pRenderTargetView, ColorRGBA2);
        }
    }

    internal static unsafe void ClearUnorderedAccessViewUint(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, Graphics.Direct3D11.ID3D11UnorderedAccessView* pUnorderedAccessView, global::System.ReadOnlySpan<uint> Values)
    {
        fixed (uint* Values2 = &Values.GetPinnableReference())
        {
            if (Values.Length < 4)
            {
                throw new global::System.ArgumentException();
            }

            @this.ClearUnorderedAccessViewUint(pUnorderedAccessView, Values2);
        }
    }

    internal static unsafe void ClearUnorderedAccessViewFloat(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, Graphics.Direct3D11.ID3D11UnorderedAccessView* pUnorderedAccessView, global::System.ReadOnlySpan<float> Values)
    {
        fixed (float* Values2 = &Values.GetPinnableReference())
        {
            if (Values.Length < 4)
            {
                throw new global::System.ArgumentException();
            }

            @this.ClearUnorderedAccessViewFloat(pUnorderedAccessView, Values2);
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void CSSetUnorderedAccessViews(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, uint StartSlot, Graphics.Direct3D11.ID3D11UnorderedAccessView** ppUnorderedAccessViews, global::System.ReadOnlySpan<uint> pUAVInitialCounts)
    {
        fixed (uint* pUAVInitialCounts2 = &pUAVInitialCounts.GetPinnableReference())
        {
            @this.CSSetUnorderedAccessViews(StartSlot, (uint)pUAVInitialCounts.Length, ppUnorderedAccessViews, pUAVInitialCounts2);
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void IAGetVertexBuffers(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, uint StartSlot, Graphics.Direct3D11.ID3D11Buffer** ppVertexBuffers, global::System.Span<uint> pStrides, global::System.Span<uint> pOffsets)
    {
        fixed (uint* pOffsets2 = &pOffsets.GetPinnableReference())
        {
            fixed (uint* pStrides2 = &pStrides.GetPinnableReference())
            {
                if (pStrides.Length != pOffsets.Length)
                {
                    throw new global::System.ArgumentException();
                }

                @this.IAGetVertexBuffers(StartSlot, (uint)pOffsets.Length, ppVertexBuffers, pStrides2, pOffsets2);
            }
        }
    }

    internal static unsafe void IAGetPrimitiveTopology(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, out Graphics.Direct3D.D3D_PRIMITIVE_TOPOLOGY pTopology)
    {
        fixed (Graphics.Direct3D.D3D_PRIMITIVE_TOPOLOGY* pTopology2 = &pTopology)
        {
            @this.IAGetPrimitiveTopology(pTopology2);
        }
    }

    internal static unsafe void OMGetBlendState(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, Graphics.Direct3D11.ID3D11BlendState** ppBlendState, global::System.Span<float> BlendFactor, uint* pSampleMask)
    {
        fixed (float* BlendFactor2 = &BlendFactor.GetPinnableReference())
        {
            if (BlendFactor.Length < 4)
            {
                throw new global::System.ArgumentException();
            }

            @this.OMGetBlendState(ppBlendState, BlendFactor2, pSampleMask);
        }
    }

    internal static unsafe void RSGetViewports(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, ref uint pNumViewports, Graphics.Direct3D11.D3D11_VIEWPORT* pViewports)
    {
        fixed (uint* pNumViewports2 = &pNumViewports)
        {
            @this.RSGetViewports(pNumViewports2, pViewports);
        }
    }

    internal static unsafe void RSGetScissorRects(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, ref uint pNumRects, Foundation.RECT* pRects)
    {
        fixed (uint* pNumRects2 = &pNumRects)
        {
            @this.RSGetScissorRects(pNumRects2, pRects);
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void VSSetConstantBuffers1(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, uint StartSlot, Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        {
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new global::System.ArgumentException();
                }

                @this.VSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void HSSetConstantBuffers1(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, uint StartSlot, Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        {
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new global::System.ArgumentException();
                }

                @this.HSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void DSSetConstantBuffers1(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, uint StartSlot, Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        {
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new global::System.ArgumentException();
                }

                @this.DSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void GSSetConstantBuffers1(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, uint StartSlot, Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        {
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new global::System.ArgumentException();
                }

                @this.GSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void PSSetConstantBuffers1(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, uint StartSlot, Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        {
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new global::System.ArgumentException();
                }

                @this.PSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void CSSetConstantBuffers1(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, uint StartSlot, Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        {
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new global::System.ArgumentException();
                }

                @this.CSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void VSGetConstantBuffers1(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, uint StartSlot, Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        {
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new global::System.ArgumentException();
                }

                @this.VSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void HSGetConstantBuffers1(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, uint StartSlot, Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        {
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new global::System.ArgumentException();
                }

                @this.HSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void DSGetConstantBuffers1(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, uint StartSlot, Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        {
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new global::System.ArgumentException();
                }

                @this.DSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void GSGetConstantBuffers1(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, uint StartSlot, Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        {
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new global::System.ArgumentException();
                }

                @this.GSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void PSGetConstantBuffers1(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, uint StartSlot, Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        {
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new global::System.ArgumentException();
                }

                @this.PSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void CSGetConstantBuffers1(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, uint StartSlot, Graphics.Direct3D11.ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
        {
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new global::System.ArgumentException();
                }

                @this.CSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void ClearView(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, Graphics.Direct3D11.ID3D11View* pView, global::System.ReadOnlySpan<float> Color, global::System.ReadOnlySpan<Foundation.RECT> pRect)
    {
        fixed (Foundation.RECT* pRect2 = &pRect.GetPinnableReference())
        {
            fixed (float* Color2 = &Color.GetPinnableReference())
            {
                if (Color.Length < 4)
                {
                    throw new global::System.ArgumentException();
                }

                @this.ClearView(pView, Color2, pRect2, (uint)pRect.Length);
            }
        }
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void DiscardView1(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, Graphics.Direct3D11.ID3D11View* pResourceView, global::System.ReadOnlySpan<Foundation.RECT> pRects)
    {
        fixed (Foundation.RECT* pRects2 = &pRects.GetPinnableReference())
        {
            @this.DiscardView1(pResourceView, pRects2, (uint)pRects.Length);
        }
    }

    internal static unsafe Foundation.HRESULT UpdateTileMappings(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, Graphics.Direct3D11.ID3D11Resource* pTiledResource, global::System.ReadOnlySpan<Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE> pTiledResourceRegionStartCoordinates, global::System.ReadOnlySpan<Graphics.Direct3D11.D3D11_TILE_REGION_SIZE> pTiledResourceRegionSizes, Graphics.Direct3D11.ID3D11Buffer* pTilePool, global::System.ReadOnlySpan<uint> pRangeFlags, global::System.ReadOnlySpan<uint> pTilePoolStartOffsets, global::System.ReadOnlySpan<uint> pRangeTileCounts, uint Flags)
    {
        fixed (uint* pRangeTileCounts2 = &pRangeTileCounts.GetPinnableReference())
        {
            fixed (uint* pTilePoolStartOffsets2 = &pTilePoolStartOffsets.GetPinnableReference())
            {
                fixed (uint* pRangeFlags2 = &pRangeFlags.GetPinnableReference())
                {
                    fixed (Graphics.Direct3D11.D3D11_TILE_REGION_SIZE* pTiledResourceRegionSizes2 = &pTiledResourceRegionSizes.GetPinnableReference())
                    {
                        fixed (Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE* pTiledResourceRegionStartCoordinates2 = &pTiledResourceRegionStartCoordinates.GetPinnableReference())
                        {
                            if (pTiledResourceRegionStartCoordinates.Length != pTiledResourceRegionSizes.Length)
                            {
                                throw new global::System.ArgumentException();
                            }

                            if (pRangeFlags.Length != pTilePoolStartOffsets.Length)
                            {
                                throw new global::System.ArgumentException();
                            }

                            if (pRangeFlags.Length != pRangeTileCounts.Length)
                            {
                                throw new global::System.ArgumentException();
                            }

                            return @this.UpdateTileMappings(pTiledResource, (uint)pTiledResourceRegionSizes.Length, pTiledResourceRegionStartCoordinates2, pTiledResourceRegionSizes2, pTilePool, (uint)pRangeTileCounts.Length, pRangeFlags2, pTilePoolStartOffsets2, pRangeTileCounts2, Flags);
                        }
                    }
                }
            }
        }
    }

    internal static unsafe Foundation.HRESULT CopyTileMappings(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, Graphics.Direct3D11.ID3D11Resource* pDestTiledResource, in Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE pDestRegionStartCoordinate, Graphics.Direct3D11.ID3D11Resource* pSourceTiledResource, in Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE pSourceRegionStartCoordinate, in Graphics.Direct3D11.D3D11_TILE_REGION_SIZE pTileRegionSize, uint Flags)
    {
        fixed (Graphics.Direct3D11.D3D11_TILE_REGION_SIZE* pTileRegionSize2 = &pTileRegionSize)
        {
            fixed (Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE* pSourceRegionStartCoordinate2 = &pSourceRegionStartCoordinate)
            {
                fixed (Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE* pDestRegionStartCoordinate2 = &pDestRegionStartCoordinate)
                {
                    return @this.CopyTileMappings(pDestTiledResource, pDestRegionStartCoordinate2, pSourceTiledResource, pSourceRegionStartCoordinate2, pTileRegionSize2, Flags);
                }
            }
        }
    }

    internal static unsafe void CopyTiles(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, Graphics.Direct3D11.ID3D11Resource* pTiledResource, in Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE pTileRegionStartCoordinate, in Graphics.Direct3D11.D3D11_TILE_REGION_SIZE pTileRegionSize, Graphics.Direct3D11.ID3D11Buffer* pBuffer, ulong BufferStartOffsetInBytes, uint Flags)
    {
        fixed (Graphics.Direct3D11.D3D11_TILE_REGION_SIZE* pTileRegionSize2 = &pTileRegionSize)
        {
            fixed (Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE* pTileRegionStartCoordinate2 = &pTileRegionStartCoordinate)
            {
                @this.CopyTiles(pTiledResource, pTileRegionStartCoordinate2, pTileRegionSize2, pBuffer, BufferStartOffsetInBytes, Flags);
            }
        }
    }

    internal static unsafe void UpdateTiles(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, Graphics.Direct3D11.ID3D11Resource* pDestTiledResource, in Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE pDestTileRegionStartCoordinate, in Graphics.Direct3D11.D3D11_TILE_REGION_SIZE pDestTileRegionSize, void* pSourceTileData, uint Flags)
    {
        fixed (Graphics.Direct3D11.D3D11_TILE_REGION_SIZE* pDestTileRegionSize2 = &pDestTileRegionSize)
        {
            fixed (Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE* pDestTileRegionStartCoordinate2 = &pDestTileRegionStartCoordinate)
            {
                @this.UpdateTiles(pDestTiledResource, pDestTileRegionStartCoordinate2, pDestTileRegionSize2, pSourceTileData, Flags);
            }
        }
    }

    internal static unsafe void SetMarkerInt(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, string pLabel, int Data)
    {
        fixed (char* pLabel2 = pLabel)
        {
            @this.SetMarkerInt((Foundation.PCWSTR)pLabel2, Data);
        }
    }

    internal static unsafe void BeginEventInt(this Graphics.Direct3D11.ID3D11DeviceContext2.Interface @this, string pLabel, int Data)
    {
        fixed (char* pLabel2 = pLabel)
        {
            @this.BeginEventInt((Foundation.PCWSTR)pLabel2, Data);
        }
    }
}
