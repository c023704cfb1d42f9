/*
 * Describes a Direct3D 11 device context's COM vtable to the .NET interop runtime, so that a
 * runtime callable wrapper can route calls to the native object by slot. The nested interface
 * redeclares, with `new`, every member it inherits from the device child, device context and
 * context-1 interfaces, in native vtable order. After those come the tile and annotation members
 * it adds at the end. The runtime assigns slots by declaration order after the three IUnknown
 * slots, so inserting, removing or reordering any member shifts every later slot and sends calls
 * to the wrong native method. Every member uses PreserveSig, so failures come back as HRESULT
 * values rather than exceptions, and members returning void report no error at all.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Direct3D;
using Windows.Win32.Graphics.Dxgi.Common;

namespace Windows.Win32.Graphics.Direct3D11;

internal partial struct ID3D11DeviceContext2 : IVTable<ID3D11DeviceContext2, ID3D11DeviceContext2.Vtbl>, IVTable, IComIID
{
    /// <summary>
    /// The GUID is the interface identifier a native object is queried for. InterfaceIsIUnknown
    /// means the vtable has no IDispatch slots. SupportedOSPlatform lets the platform analyzer flag
    /// calls that lack a Windows 8.1 check. Listing base interfaces in C# does not put their
    /// members into this vtable, which is why each inherited member is repeated below with `new`.
    /// </summary>
    [ComImport]
    [Guid("420D5B32-B90C-4DA4-BEF0-359F6A24A83A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [SupportedOSPlatform("windows8.1")]
    internal interface Interface : ID3D11DeviceChild.Interface, ID3D11DeviceContext.Interface, ID3D11DeviceContext1.Interface
    {
        /// <summary>
        /// The device pointer written to ppDevice follows COM out-parameter rules: it already
        /// carries a reference, so the caller must release it when done.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void GetDevice(ID3D11Device** ppDevice);

        /// <summary>
        /// pDataSize is in/out: on input it is the byte capacity of pData, on output the stored
        /// size. Calling with a null pData asks only for the size, so callers usually query,
        /// allocate, then call again.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe HRESULT GetPrivateData(global::System.Guid* guid, uint* pDataSize, [Optional] void* pData);

        /// <summary>
        /// The key GUID is passed by pointer, so callers pin it or place it on the stack. The same
        /// GUID later retrieves the value through GetPrivateData.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe HRESULT SetPrivateData(global::System.Guid* guid, uint DataSize, [Optional] void* pData);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe HRESULT SetPrivateDataInterface(global::System.Guid* guid, [Optional] Windows.Win32.System.Com.IUnknown* pData);

        /// <summary>
        /// StartSlot and NumBuffers select a contiguous range: StartSlot 2 with NumBuffers 3 binds
        /// slots 2, 3 and 4 from a three-element pointer array. Every stage's resource, sampler and
        /// constant-buffer setters and getters below use the same slot and count pattern.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void VSSetConstantBuffers(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void PSSetShaderResources(uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews);

        /// <summary>
        /// ppClassInstances points to NumClassInstances pointers. Without class linkage the array
        /// is null and the count is zero. The same layout applies to each stage's SetShader.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void PSSetShader([Optional] ID3D11PixelShader* pPixelShader, [Optional] ID3D11ClassInstance** ppClassInstances, uint NumClassInstances);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void PSSetSamplers(uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void VSSetShader([Optional] ID3D11VertexShader* pVertexShader, [Optional] ID3D11ClassInstance** ppClassInstances, uint NumClassInstances);

        /// <summary>
        /// BaseVertexLocation is signed because it is added to every fetched index before the
        /// vertex lookup. For example, index 5 with base -2 reads vertex 3, which lets meshes
        /// packed into one vertex buffer reuse 0-based index data.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new void DrawIndexed(uint IndexCount, uint StartIndexLocation, int BaseVertexLocation);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new void Draw(uint VertexCount, uint StartVertexLocation);

        /// <summary>
        /// On success, pMappedResource receives a CPU pointer plus row and depth pitches. That
        /// pointer is usable only until Unmap is called with the same resource and subresource, and
        /// each successful Map needs that matching Unmap.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe HRESULT Map(ID3D11Resource* pResource, uint Subresource, D3D11_MAP MapType, uint MapFlags, [Optional] D3D11_MAPPED_SUBRESOURCE* pMappedResource);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void Unmap(ID3D11Resource* pResource, uint Subresource);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void PSSetConstantBuffers(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void IASetInputLayout([Optional] ID3D11InputLayout* pInputLayout);

        /// <summary>
        /// Takes three parallel arrays (buffers, strides, offsets), each with NumBuffers entries.
        /// Slot StartSlot + i uses element i of all three.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void IASetVertexBuffers(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppVertexBuffers, [Optional] uint* pStrides, [Optional] uint* pOffsets);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void IASetIndexBuffer([Optional] ID3D11Buffer* pIndexBuffer, DXGI_FORMAT Format, uint Offset);

        /// <summary>
        /// The index range is replayed InstanceCount times. StartInstanceLocation offsets
        /// per-instance reads, so InstanceCount 4 with start 10 reads instance elements 10 through
        /// 13.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new void DrawIndexedInstanced(uint IndexCountPerInstance, uint InstanceCount, uint StartIndexLocation, int BaseVertexLocation, uint StartInstanceLocation);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new void DrawInstanced(uint VertexCountPerInstance, uint InstanceCount, uint StartVertexLocation, uint StartInstanceLocation);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void GSSetConstantBuffers(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void GSSetShader([Optional] ID3D11GeometryShader* pShader, [Optional] ID3D11ClassInstance** ppClassInstances, uint NumClassInstances);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new void IASetPrimitiveTopology(D3D_PRIMITIVE_TOPOLOGY Topology);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void VSSetShaderResources(uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void VSSetSamplers(uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers);

        /// <summary>
        /// Begin and End bracket the commands a query measures. GetData below is then polled for
        /// the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void Begin(ID3D11Asynchronous* pAsync);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void End(ID3D11Asynchronous* pAsync);

        /// <summary>
        /// Because of PreserveSig the caller checks the HRESULT itself. S_FALSE means the data is
        /// not ready yet, not that the call failed, so polling loops must test for it explicitly.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe HRESULT GetData(ID3D11Asynchronous* pAsync, [Optional] void* pData, uint DataSize, uint GetDataFlags);

        /// <summary>
        /// PredicateValue is a four-byte Win32 BOOL rather than a managed bool, so it crosses the
        /// boundary with no conversion.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void SetPredication([Optional] ID3D11Predicate* pPredicate, BOOL PredicateValue);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void GSSetShaderResources(uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void GSSetSamplers(uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void OMSetRenderTargets(uint NumViews, [Optional] ID3D11RenderTargetView** ppRenderTargetViews, [Optional] ID3D11DepthStencilView* pDepthStencilView);

        /// <summary>
        /// Render-target views and unordered-access views share the output slots, so UAVStartSlot
        /// must be at least NumRTVs. pUAVInitialCounts holds NumUAVs counter values.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void OMSetRenderTargetsAndUnorderedAccessViews(uint NumRTVs, [Optional] ID3D11RenderTargetView** ppRenderTargetViews, [Optional] ID3D11DepthStencilView* pDepthStencilView, uint UAVStartSlot, uint NumUAVs, [Optional] ID3D11UnorderedAccessView** ppUnorderedAccessViews, [Optional] uint* pUAVInitialCounts);

        /// <summary>
        /// BlendFactor points to four floats in red, green, blue, alpha order. SampleMask picks
        /// which samples are written; 0xFFFFFFFF keeps all of them.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void OMSetBlendState([Optional] ID3D11BlendState* pBlendState, [Optional] float* BlendFactor, uint SampleMask);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void OMSetDepthStencilState([Optional] ID3D11DepthStencilState* pDepthStencilState, uint StencilRef);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void SOSetTargets(uint NumBuffers, [Optional] ID3D11Buffer** ppSOTargets, [Optional] uint* pOffsets);

        /// <summary>
        /// Takes no counts: the vertex count comes from what stream output previously wrote into
        /// the bound buffer.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new void DrawAuto();

        /// <summary>
        /// The indirect calls read their arguments from a GPU buffer at AlignedByteOffsetForArgs,
        /// which must be a multiple of four. This one reads five 32-bit values in the order of
        /// DrawIndexedInstanced's parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void DrawIndexedInstancedIndirect(ID3D11Buffer* pBufferForArgs, uint AlignedByteOffsetForArgs);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void DrawInstancedIndirect(ID3D11Buffer* pBufferForArgs, uint AlignedByteOffsetForArgs);

        /// <summary>
        /// Launches X × Y × Z thread groups, so 8, 4 and 1 gives 32 groups, each sized by the bound
        /// compute shader's own declaration.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new void Dispatch(uint ThreadGroupCountX, uint ThreadGroupCountY, uint ThreadGroupCountZ);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void DispatchIndirect(ID3D11Buffer* pBufferForArgs, uint AlignedByteOffsetForArgs);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void RSSetState([Optional] ID3D11RasterizerState* pRasterizerState);

        /// <summary>
        /// pViewports points to NumViewports consecutive structures. RSSetScissorRects below
        /// follows the same count-plus-array pattern for rectangles.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void RSSetViewports(uint NumViewports, [Optional] D3D11_VIEWPORT* pViewports);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void RSSetScissorRects(uint NumRects, [Optional] RECT* pRects);

        /// <summary>
        /// DstX, DstY and DstZ place the corner of the copied box inside the destination. A null
        /// pSrcBox copies the whole source subresource.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void CopySubresourceRegion(ID3D11Resource* pDstResource, uint DstSubresource, uint DstX, uint DstY, uint DstZ, ID3D11Resource* pSrcResource, uint SrcSubresource, [Optional] D3D11_BOX* pSrcBox);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void CopyResource(ID3D11Resource* pDstResource, ID3D11Resource* pSrcResource);

        /// <summary>
        /// SrcRowPitch is the byte distance between rows and SrcDepthPitch the distance between 2D
        /// slices. A 64-pixel RGBA8 row therefore needs a pitch of at least 64 × 4 = 256 bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void UpdateSubresource(ID3D11Resource* pDstResource, uint DstSubresource, [Optional] D3D11_BOX* pDstBox, void* pSrcData, uint SrcRowPitch, uint SrcDepthPitch);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void CopyStructureCount(ID3D11Buffer* pDstBuffer, uint DstAlignedByteOffset, ID3D11UnorderedAccessView* pSrcView);

        /// <summary>
        /// ColorRGBA points to four floats. The two unordered-access clears below also read four
        /// values, as uints or floats.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void ClearRenderTargetView(ID3D11RenderTargetView* pRenderTargetView, float* ColorRGBA);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void ClearUnorderedAccessViewUint(ID3D11UnorderedAccessView* pUnorderedAccessView, uint* Values);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void ClearUnorderedAccessViewFloat(ID3D11UnorderedAccessView* pUnorderedAccessView, float* Values);

        /// <summary>
        /// ClearFlags is a bitmask choosing depth, stencil or both. Depth and Stencil are applied
        /// only for the bits that are set.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void ClearDepthStencilView(ID3D11DepthStencilView* pDepthStencilView, uint ClearFlags, float Depth, byte Stencil);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void GenerateMips(ID3D11ShaderResourceView* pShaderResourceView);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void SetResourceMinLOD(ID3D11Resource* pResource, float MinLOD);

        /// <summary>
        /// Returns the float directly rather than through an out pointer, unlike most getters in
        /// this interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe float GetResourceMinLOD(ID3D11Resource* pResource);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void ResolveSubresource(ID3D11Resource* pDstResource, uint DstSubresource, ID3D11Resource* pSrcResource, uint SrcSubresource, DXGI_FORMAT Format);

        /// <summary>
        /// Replays a recorded command list on this context. With RestoreContextState true, the
        /// context's prior state is put back afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void ExecuteCommandList(ID3D11CommandList* pCommandList, BOOL RestoreContextState);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void HSSetShaderResources(uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void HSSetShader([Optional] ID3D11HullShader* pHullShader, [Optional] ID3D11ClassInstance** ppClassInstances, uint NumClassInstances);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void HSSetSamplers(uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void HSSetConstantBuffers(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void DSSetShaderResources(uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void DSSetShader([Optional] ID3D11DomainShader* pDomainShader, [Optional] ID3D11ClassInstance** ppClassInstances, uint NumClassInstances);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void DSSetSamplers(uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void DSSetConstantBuffers(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void CSSetShaderResources(uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews);

        /// <summary>
        /// pUAVInitialCounts supplies NumUAVs counter values. Under Direct3D's rules, 0xFFFFFFFF
        /// leaves a view's current counter unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void CSSetUnorderedAccessViews(uint StartSlot, uint NumUAVs, [Optional] ID3D11UnorderedAccessView** ppUnorderedAccessViews, [Optional] uint* pUAVInitialCounts);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void CSSetShader([Optional] ID3D11ComputeShader* pComputeShader, [Optional] ID3D11ClassInstance** ppClassInstances, uint NumClassInstances);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void CSSetSamplers(uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void CSSetConstantBuffers(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers);

        /// <summary>
        /// The getters mirror the setters. Each non-null interface pointer they write carries a
        /// reference that the caller must release, and empty slots come back null.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void VSGetConstantBuffers(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void PSGetShaderResources(uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews);

        /// <summary>
        /// pNumClassInstances is in/out: it gives the capacity of ppClassInstances on input and the
        /// number written on output.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void PSGetShader(ID3D11PixelShader** ppPixelShader, [Optional] ID3D11ClassInstance** ppClassInstances, [Optional] uint* pNumClassInstances);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void PSGetSamplers(uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void VSGetShader(ID3D11VertexShader** ppVertexShader, [Optional] ID3D11ClassInstance** ppClassInstances, [Optional] uint* pNumClassInstances);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void PSGetConstantBuffers(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void IAGetInputLayout(ID3D11InputLayout** ppInputLayout);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void IAGetVertexBuffers(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppVertexBuffers, [Optional] uint* pStrides, [Optional] uint* pOffsets);

        /// <summary>
        /// Each of the three outputs is optional, so a caller can ask for just the index format or
        /// just the offset.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void IAGetIndexBuffer([Optional] ID3D11Buffer** pIndexBuffer, [Optional] DXGI_FORMAT* Format, [Optional] uint* Offset);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void GSGetConstantBuffers(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void GSGetShader(ID3D11GeometryShader** ppGeometryShader, [Optional] ID3D11ClassInstance** ppClassInstances, [Optional] uint* pNumClassInstances);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void IAGetPrimitiveTopology(D3D_PRIMITIVE_TOPOLOGY* pTopology);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void VSGetShaderResources(uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void VSGetSamplers(uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void GetPredication([Optional] ID3D11Predicate** ppPredicate, [Optional] BOOL* pPredicateValue);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void GSGetShaderResources(uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void GSGetSamplers(uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers);

        /// <summary>
        /// NumViews bounds how many render-target pointers are written. The depth-stencil output is
        /// independent and can be skipped with null.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void OMGetRenderTargets(uint NumViews, [Optional] ID3D11RenderTargetView** ppRenderTargetViews, [Optional] ID3D11DepthStencilView** ppDepthStencilView);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void OMGetRenderTargetsAndUnorderedAccessViews(uint NumRTVs, [Optional] ID3D11RenderTargetView** ppRenderTargetViews, [Optional] ID3D11DepthStencilView** ppDepthStencilView, uint UAVStartSlot, uint NumUAVs, [Optional] ID3D11UnorderedAccessView** ppUnorderedAccessViews);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void OMGetBlendState([Optional] ID3D11BlendState** ppBlendState, [Optional] float* BlendFactor, [Optional] uint* pSampleMask);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void OMGetDepthStencilState([Optional] ID3D11DepthStencilState** ppDepthStencilState, [Optional] uint* pStencilRef);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void SOGetTargets(uint NumBuffers, [Optional] ID3D11Buffer** ppSOTargets);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void RSGetState(ID3D11RasterizerState** ppRasterizerState);

        /// <summary>
        /// pNumViewports is in/out. With a null pViewports the call only reports how many viewports
        /// are bound, which sizes the array for a second call.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void RSGetViewports(uint* pNumViewports, [Optional] D3D11_VIEWPORT* pViewports);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void RSGetScissorRects(uint* pNumRects, [Optional] RECT* pRects);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void HSGetShaderResources(uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void HSGetShader(ID3D11HullShader** ppHullShader, [Optional] ID3D11ClassInstance** ppClassInstances, [Optional] uint* pNumClassInstances);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void HSGetSamplers(uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void HSGetConstantBuffers(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void DSGetShaderResources(uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void DSGetShader(ID3D11DomainShader** ppDomainShader, [Optional] ID3D11ClassInstance** ppClassInstances, [Optional] uint* pNumClassInstances);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void DSGetSamplers(uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void DSGetConstantBuffers(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void CSGetShaderResources(uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void CSGetUnorderedAccessViews(uint StartSlot, uint NumUAVs, [Optional] ID3D11UnorderedAccessView** ppUnorderedAccessViews);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void CSGetShader(ID3D11ComputeShader** ppComputeShader, [Optional] ID3D11ClassInstance** ppClassInstances, [Optional] uint* pNumClassInstances);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void CSGetSamplers(uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void CSGetConstantBuffers(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers);

        /// <summary>
        /// ClearState resets all bindings and states to their defaults. Flush below submits queued
        /// work without waiting for it to complete.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new void ClearState();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new void Flush();

        /// <summary>
        /// Reports whether this is an immediate or a deferred context. FinishCommandList below
        /// applies to deferred contexts.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new D3D11_DEVICE_CONTEXT_TYPE GetType();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new uint GetContextFlags();

        /// <summary>
        /// Turns the commands recorded on a deferred context into a list for ExecuteCommandList.
        /// The list written to ppCommandList is a counted reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe HRESULT FinishCommandList(BOOL RestoreDeferredContextState, [Optional] ID3D11CommandList** ppCommandList);

        /// <summary>
        /// The *1 copy and update variants add CopyFlags, which can declare that in-use regions are
        /// not overwritten or may be discarded. Zero gives the behaviour of the original call.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void CopySubresourceRegion1(ID3D11Resource* pDstResource, uint DstSubresource, uint DstX, uint DstY, uint DstZ, ID3D11Resource* pSrcResource, uint SrcSubresource, [Optional] D3D11_BOX* pSrcBox, uint CopyFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void UpdateSubresource1(ID3D11Resource* pDstResource, uint DstSubresource, [Optional] D3D11_BOX* pDstBox, void* pSrcData, uint SrcRowPitch, uint SrcDepthPitch, uint CopyFlags);

        /// <summary>
        /// Marks the contents as no longer needed, so reading them before they are rewritten gives
        /// undefined data.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void DiscardResource(ID3D11Resource* pResource);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void DiscardView(ID3D11View* pResourceView);

        /// <summary>
        /// pFirstConstant and pNumConstants are NumBuffers-long arrays counted in 16-byte shader
        /// constants, each a multiple of 16. FirstConstant 16 means a byte offset of 256, and
        /// NumConstants 16 binds a 256-byte window.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void VSSetConstantBuffers1(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void HSSetConstantBuffers1(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void DSSetConstantBuffers1(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void GSSetConstantBuffers1(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void PSSetConstantBuffers1(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void CSSetConstantBuffers1(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants);

        /// <summary>
        /// The *1 getters return the windows set by the setters above, in the same 16-byte units.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void VSGetConstantBuffers1(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void HSGetConstantBuffers1(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void DSGetConstantBuffers1(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void GSGetConstantBuffers1(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void PSGetConstantBuffers1(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void CSGetConstantBuffers1(uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants);

        /// <summary>
        /// Makes pState the active state. When ppPreviousState is non-null, it receives the old
        /// state as a counted reference so the caller can swap it back later.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void SwapDeviceContextState(ID3DDeviceContextState* pState, [Optional] ID3DDeviceContextState** ppPreviousState);

        /// <summary>
        /// Color points to four floats. pRect lists NumRects rectangles that limit the clear.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void ClearView(ID3D11View* pView, float* Color, [Optional] RECT* pRect, uint NumRects);

        /// <summary>
        /// Like DiscardView, but limited to the NumRects rectangles in pRects.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new unsafe void DiscardView1(ID3D11View* pResourceView, [Optional] RECT* pRects, uint NumRects);

        /// <summary>
        /// This is the first member without `new`, meaning the slots from here on are the ones this
        /// interface adds; any further member belongs after EndEvent. Coordinate and size arrays
        /// hold NumTiledResourceRegions entries, while the flag, offset and count arrays hold
        /// NumRanges entries. For example, two regions and three ranges need arrays of 2 and of 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT UpdateTileMappings(ID3D11Resource* pTiledResource, uint NumTiledResourceRegions, [Optional] D3D11_TILED_RESOURCE_COORDINATE* pTiledResourceRegionStartCoordinates, [Optional] D3D11_TILE_REGION_SIZE* pTiledResourceRegionSizes, [Optional] ID3D11Buffer* pTilePool, uint NumRanges, [Optional] uint* pRangeFlags, [Optional] uint* pTilePoolStartOffsets, [Optional] uint* pRangeTileCounts, uint Flags);

        /// <summary>
        /// Copies the tile mappings of a single region from one tiled resource to another and
        /// reports failure through the HRESULT.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CopyTileMappings(ID3D11Resource* pDestTiledResource, D3D11_TILED_RESOURCE_COORDINATE* pDestRegionStartCoordinate, ID3D11Resource* pSourceTiledResource, D3D11_TILED_RESOURCE_COORDINATE* pSourceRegionStartCoordinate, D3D11_TILE_REGION_SIZE* pTileRegionSize, uint Flags);

        /// <summary>
        /// Moves tile data between a tiled resource and a buffer. BufferStartOffsetInBytes is
        /// 64-bit, and Flags selects the direction.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe void CopyTiles(ID3D11Resource* pTiledResource, D3D11_TILED_RESOURCE_COORDINATE* pTileRegionStartCoordinate, D3D11_TILE_REGION_SIZE* pTileRegionSize, ID3D11Buffer* pBuffer, ulong BufferStartOffsetInBytes, uint Flags);

        /// <summary>
        /// Writes tile contents straight from CPU memory at pSourceTileData into the destination
        /// region.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe void UpdateTiles(ID3D11Resource* pDestTiledResource, D3D11_TILED_RESOURCE_COORDINATE* pDestTileRegionStartCoordinate, D3D11_TILE_REGION_SIZE* pDestTileRegionSize, void* pSourceTileData, uint Flags);

        /// <summary>
        /// NewSizeInBytes is 64-bit. Direct3D tiles are 64 KB, so for example 4 MiB holds 64 tiles.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT ResizeTilePool(ID3D11Buffer* pTilePool, ulong NewSizeInBytes);

        /// <summary>
        /// Orders accesses between tiled resources or views that alias the same tile memory. Either
        /// argument may be null.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe void TiledResourceBarrier([Optional] ID3D11DeviceChild* pTiledResourceOrViewAccessBeforeBarrier, [Optional] ID3D11DeviceChild* pTiledResourceOrViewAccessAfterBarrier);

        /// <summary>
        /// Returns a four-byte Win32 BOOL rather than a managed bool, so callers compare it with
        /// zero. When it is zero, callers can skip building marker labels.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        BOOL IsAnnotationEnabled();

        /// <summary>
        /// pLabel is a pointer to a null-terminated UTF-16 string that must remain valid for the
        /// call. Data is an integer recorded alongside the label.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void SetMarkerInt(PCWSTR pLabel, int Data);

        /// <summary>
        /// Opens a nested event region that EndEvent closes. Calls must balance, with inner events
        /// closed before outer ones.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginEventInt(PCWSTR pLabel, int Data);

        /// <summary>
        /// Takes no label because it closes the event most recently opened by BeginEventInt.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void EndEvent();
    }
}
