/*
 * Lets managed code drive a Direct3D 11 device context through COM, together with the extra copy,
 * discard, clear and constant-buffer-range calls added by this newer interface. The struct is a
 * pointer-sized COM handle that declares IVTable and IComIID. The nested Interface gives the
 * classic ComImport view, listing every method in vtable order. State set on the context through
 * the Set calls stays bound until it is replaced or ClearState runs. Some calls must come in pairs
 * and in order: Map before Unmap, Begin, End and then GetData, and FinishCommandList before
 * ExecuteCommandList.
 */
namespace Windows.Win32.Graphics.Direct3D11
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    [global::System.Runtime.InteropServices.GuidAttribute("BB2C6FAA-B5FB-4082-8E6B-388B8CFA90E1")]
    [global::System.Runtime.Versioning.SupportedOSPlatformAttribute("windows8.0")]
    internal unsafe partial struct ID3D11DeviceContext1 : IVTable<ID3D11DeviceContext1, ID3D11DeviceContext1.Vtbl>, IVTable, IComIID
    {
        /// <summary>
        /// Classic COM interop builds a ComImport interface's slots only from the members it
        /// declares itself, after the three IUnknown slots; members inherited from the base
        /// interfaces do not count. So every ID3D11DeviceChild and ID3D11DeviceContext method is
        /// declared again here with new, in base order, ahead of the methods this interface adds.
        /// Moving, adding or removing any declaration shifts every later slot, so calls would land
        /// on the wrong native function. The GUID here matches the struct's GUID so that
        /// QueryInterface and the interop layer find the same interface.
        /// </summary>
        [global::System.Runtime.InteropServices.ComImportAttribute()]
        [global::System.Runtime.InteropServices.GuidAttribute("BB2C6FAA-B5FB-4082-8E6B-388B8CFA90E1")]
        [global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        [global::System.Runtime.Versioning.SupportedOSPlatformAttribute("windows8.0")]
        internal interface Interface : ID3D11DeviceChild.Interface, ID3D11DeviceContext.Interface
        {
            /// <summary>
            /// Slot from the device-child base and the first method after IUnknown. The device
            /// written to ppDevice carries a reference that the caller must Release, as COM
            /// out-pointers do. PreserveSig keeps the native signature as it is, so no managed
            /// exception or return-value rewriting takes place.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void GetDevice(
                ID3D11Device** ppDevice);

            /// <summary>
            /// A two-step pattern works here: pass a null pData to learn the size through
            /// pDataSize, then call again with a buffer of that size. pDataSize is read as the
            /// buffer capacity and written with the stored size. Because of PreserveSig, a failure
            /// comes back as an HRESULT rather than an exception.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new global::Windows.Win32.Foundation.HRESULT GetPrivateData(
                global::System.Guid* guid,
                uint* pDataSize,
                [global::System.Runtime.InteropServices.OptionalAttribute()] void* pData);

            /// <summary>
            /// Attaches DataSize bytes to the object under the key in guid. A later GetPrivateData
            /// with the same GUID returns those bytes. The HRESULT must be checked by the caller.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new global::Windows.Win32.Foundation.HRESULT SetPrivateData(
                global::System.Guid* guid,
                uint DataSize,
                [global::System.Runtime.InteropServices.OptionalAttribute()] void* pData);

            /// <summary>
            /// Stores an interface pointer instead of raw bytes under the GUID, and the object
            /// keeps a reference to it. A null pData clears the entry for that key.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(
                global::System.Guid* guid,
                [global::System.Runtime.InteropServices.OptionalAttribute()] global::Windows.Win32.System.Com.IUnknown* pData);

            /// <summary>
            /// Binds NumBuffers consecutive vertex-shader constant-buffer slots, starting at
            /// StartSlot, from the array. For example, StartSlot 2 with NumBuffers 3 fills slots 2,
            /// 3 and 4 from ppConstantBuffers[0..2]. The other slots are left as they were.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void VSSetConstantBuffers(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers);

            /// <summary>
            /// Binds shader resource views for the pixel stage by slot range, with the same
            /// StartSlot and count layout as the constant-buffer setters. A null entry unbinds that
            /// slot.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void PSSetShaderResources(
                uint StartSlot,
                uint NumViews,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ShaderResourceView** ppShaderResourceViews);

            /// <summary>
            /// Sets the pixel shader. A null shader disables the stage. ppClassInstances holds
            /// NumClassInstances entries and is needed only for shaders that use class interfaces;
            /// otherwise pass null with a count of 0.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void PSSetShader(
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11PixelShader* pPixelShader,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ClassInstance** ppClassInstances,
                uint NumClassInstances);

            /// <summary>
            /// Binds sampler states to the pixel stage by slot range: StartSlot, then NumSamplers
            /// entries from ppSamplers.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void PSSetSamplers(
                uint StartSlot,
                uint NumSamplers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11SamplerState** ppSamplers);

            /// <summary>
            /// Sets the vertex shader, with the same class-instance rules as PSSetShader.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void VSSetShader(
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11VertexShader* pVertexShader,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ClassInstance** ppClassInstances,
                uint NumClassInstances);

            /// <summary>
            /// BaseVertexLocation is signed because it is added to each fetched index and may be
            /// negative. For example, IndexCount 6, StartIndexLocation 3 and BaseVertexLocation -2
            /// read indices 3 through 8 of the bound index buffer, and each index value v fetches
            /// vertex v - 2. This needs an index buffer, input layout and topology bound first.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void DrawIndexed(
                uint IndexCount,
                uint StartIndexLocation,
                int BaseVertexLocation);

            /// <summary>
            /// Draws without an index buffer. With VertexCount 3 and StartVertexLocation 9, it
            /// reads vertices 9, 10 and 11 from the bound vertex buffers.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void Draw(
                uint VertexCount,
                uint StartVertexLocation);

            /// <summary>
            /// Gives CPU access to one subresource and fills pMappedResource with a data pointer
            /// and pitches. Every successful Map must be followed by Unmap with the same resource
            /// and subresource before the GPU uses that resource again. A failed HRESULT means
            /// nothing was mapped, so Unmap must not be called.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new global::Windows.Win32.Foundation.HRESULT Map(
                ID3D11Resource* pResource,
                uint Subresource,
                D3D11_MAP MapType,
                uint MapFlags,
                [global::System.Runtime.InteropServices.OptionalAttribute()] D3D11_MAPPED_SUBRESOURCE* pMappedResource);

            /// <summary>
            /// Ends the access that Map began. After this the data pointer Map returned must no
            /// longer be touched.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void Unmap(
                ID3D11Resource* pResource,
                uint Subresource);

            /// <summary>
            /// Pixel-stage counterpart of VSSetConstantBuffers. It uses the same slot-range layout
            /// and affects only the pixel stage.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void PSSetConstantBuffers(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers);

            /// <summary>
            /// Sets how vertex-buffer bytes are read as shader inputs. A null layout unbinds it.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void IASetInputLayout(
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11InputLayout* pInputLayout);

            /// <summary>
            /// pStrides and pOffsets are parallel arrays with NumBuffers entries each, in bytes.
            /// For example, a buffer of 32-byte vertices starting 64 bytes in uses stride 32 and
            /// offset 64 for that slot.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void IASetVertexBuffers(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppVertexBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pStrides,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pOffsets);

            /// <summary>
            /// Format selects the index width, either 16-bit or 32-bit unsigned indices. Offset is
            /// in bytes from the start of the buffer. A null buffer unbinds indices.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void IASetIndexBuffer(
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer* pIndexBuffer,
                global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format,
                uint Offset);

            /// <summary>
            /// Repeats the indexed draw InstanceCount times. StartInstanceLocation is added to the
            /// instance ID before per-instance data is fetched, so 0 with InstanceCount 4 reads
            /// instance data 0 through 3.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void DrawIndexedInstanced(
                uint IndexCountPerInstance,
                uint InstanceCount,
                uint StartIndexLocation,
                int BaseVertexLocation,
                uint StartInstanceLocation);

            /// <summary>
            /// Non-indexed instanced draw. For example, VertexCountPerInstance 6 with InstanceCount
            /// 10 processes 60 vertices in total.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void DrawInstanced(
                uint VertexCountPerInstance,
                uint InstanceCount,
                uint StartVertexLocation,
                uint StartInstanceLocation);

            /// <summary>
            /// Geometry-stage constant-buffer binder. Its slot layout follows the vertex-stage
            /// version.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void GSSetConstantBuffers(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers);

            /// <summary>
            /// Sets the geometry shader. A null shader disables the geometry stage, so primitives
            /// pass straight through to rasterization.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void GSSetShader(
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11GeometryShader* pShader,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ClassInstance** ppClassInstances,
                uint NumClassInstances);

            /// <summary>
            /// Chooses how the bound vertices or indices are grouped into primitives. It must be
            /// set before a draw call.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void IASetPrimitiveTopology(
                global::Windows.Win32.Graphics.Direct3D.D3D_PRIMITIVE_TOPOLOGY Topology);

            /// <summary>
            /// Binds shader resource views for the vertex stage, StartSlot onward, with NumViews
            /// entries.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void VSSetShaderResources(
                uint StartSlot,
                uint NumViews,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ShaderResourceView** ppShaderResourceViews);

            /// <summary>
            /// Vertex-stage sampler binder, using the same slot layout as the other sampler
            /// setters.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void VSSetSamplers(
                uint StartSlot,
                uint NumSamplers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11SamplerState** ppSamplers);

            /// <summary>
            /// Starts a query. Only End marks the point at which results are captured, and GetData
            /// reads them afterward.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void Begin(
                ID3D11Asynchronous* pAsync);

            /// <summary>
            /// Marks the end of the query region. For queries with no Begin, this alone issues the
            /// query.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void End(
                ID3D11Asynchronous* pAsync);

            /// <summary>
            /// Keeps returning a not-ready success code until the GPU has finished the query, so
            /// callers poll it. pData may be null with DataSize 0 just to test for completion. When
            /// a buffer is passed, DataSize must match the size of that query's result type.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new global::Windows.Win32.Foundation.HRESULT GetData(
                ID3D11Asynchronous* pAsync,
                [global::System.Runtime.InteropServices.OptionalAttribute()] void* pData,
                uint DataSize,
                uint GetDataFlags);

            /// <summary>
            /// Makes later rendering conditional on a predicate query. Drawing is skipped when the
            /// predicate's result equals PredicateValue. A null predicate turns predication off.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void SetPredication(
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Predicate* pPredicate,
                global::Windows.Win32.Foundation.BOOL PredicateValue);

            /// <summary>
            /// Geometry-stage shader resource view binder, using the usual StartSlot plus count
            /// layout.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void GSSetShaderResources(
                uint StartSlot,
                uint NumViews,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ShaderResourceView** ppShaderResourceViews);

            /// <summary>
            /// Geometry-stage sampler binder.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void GSSetSamplers(
                uint StartSlot,
                uint NumSamplers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11SamplerState** ppSamplers);

            /// <summary>
            /// Binds NumViews render targets to output slots 0 onward, plus one depth-stencil view.
            /// Passing 0 views with a null array and null depth view unbinds all outputs.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void OMSetRenderTargets(
                uint NumViews,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11RenderTargetView** ppRenderTargetViews,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11DepthStencilView* pDepthStencilView);

            /// <summary>
            /// Render targets and unordered access views share the output slots, so UAVStartSlot
            /// must be at least NumRTVs. For example, 2 render targets means UAVs start at slot 2
            /// or higher. pUAVInitialCounts sets append or consume counters, and an entry of
            /// 0xFFFFFFFF keeps the current counter.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void OMSetRenderTargetsAndUnorderedAccessViews(
                uint NumRTVs,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11RenderTargetView** ppRenderTargetViews,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11DepthStencilView* pDepthStencilView,
                uint UAVStartSlot,
                uint NumUAVs,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11UnorderedAccessView** ppUnorderedAccessViews,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pUAVInitialCounts);

            /// <summary>
            /// BlendFactor points to four floats, in RGBA order, that are used only by blend modes
            /// that reference the factor. SampleMask selects which samples are written, and
            /// 0xFFFFFFFF enables all of them. A null blend state restores the default blending.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void OMSetBlendState(
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11BlendState* pBlendState,
                [global::System.Runtime.InteropServices.OptionalAttribute()] float* BlendFactor,
                uint SampleMask);

            /// <summary>
            /// StencilRef is the reference value that stencil tests compare against. A null state
            /// restores the default depth-stencil behavior.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void OMSetDepthStencilState(
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11DepthStencilState* pDepthStencilState,
                uint StencilRef);

            /// <summary>
            /// Binds stream-output buffers. pOffsets holds one byte offset per buffer; an offset of
            /// 0xFFFFFFFF appends after the data already written. Slots beyond NumBuffers are
            /// unbound.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void SOSetTargets(
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppSOTargets,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pOffsets);

            /// <summary>
            /// Draws with a vertex count that the GPU takes from an earlier stream-output pass.
            /// This needs that buffer bound as a vertex buffer.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void DrawAuto();

            /// <summary>
            /// Reads five 32-bit arguments from pBufferForArgs at the byte offset, in the same
            /// order as the DrawIndexedInstanced parameters. The offset must be a multiple of 4,
            /// and the buffer must have been created to allow indirect arguments.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void DrawIndexedInstancedIndirect(
                ID3D11Buffer* pBufferForArgs,
                uint AlignedByteOffsetForArgs);

            /// <summary>
            /// Like DrawIndexedInstancedIndirect, but reads four 32-bit values, in the same order
            /// as the DrawInstanced parameters.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void DrawInstancedIndirect(
                ID3D11Buffer* pBufferForArgs,
                uint AlignedByteOffsetForArgs);

            /// <summary>
            /// Launches X by Y by Z thread groups of the bound compute shader. For example,
            /// covering 1920x1080 pixels with 16x16 groups needs X = 120 and Y = ceil(1080 / 16) =
            /// 68, with Z = 1.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void Dispatch(
                uint ThreadGroupCountX,
                uint ThreadGroupCountY,
                uint ThreadGroupCountZ);

            /// <summary>
            /// Reads the three group counts as 32-bit values from the buffer at the byte offset,
            /// which must be a multiple of 4.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void DispatchIndirect(
                ID3D11Buffer* pBufferForArgs,
                uint AlignedByteOffsetForArgs);

            /// <summary>
            /// A null rasterizer state restores the default rasterizer settings.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void RSSetState(
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11RasterizerState* pRasterizerState);

            /// <summary>
            /// Replaces the viewport list with NumViewports entries taken from pViewports.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void RSSetViewports(
                uint NumViewports,
                [global::System.Runtime.InteropServices.OptionalAttribute()] D3D11_VIEWPORT* pViewports);

            /// <summary>
            /// Scissor rectangles apply only when the rasterizer state enables scissoring. They use
            /// NumRects entries, indexed alongside the viewports.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void RSSetScissorRects(
                uint NumRects,
                [global::System.Runtime.InteropServices.OptionalAttribute()] global::Windows.Win32.Foundation.RECT* pRects);

            /// <summary>
            /// Copies a region of the source subresource to the destination at texel position DstX,
            /// DstY and DstZ. In pSrcBox, left, top and front are inclusive, and right, bottom and
            /// back are exclusive: left 0 with right 16 copies 16 texels. A null box copies the
            /// whole subresource. Subresource indices are mip + arraySlice * mipLevels, so mip 2 of
            /// slice 1 in a 5-mip texture is 7.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void CopySubresourceRegion(
                ID3D11Resource* pDstResource,
                uint DstSubresource,
                uint DstX,
                uint DstY,
                uint DstZ,
                ID3D11Resource* pSrcResource,
                uint SrcSubresource,
                [global::System.Runtime.InteropServices.OptionalAttribute()] D3D11_BOX* pSrcBox);

            /// <summary>
            /// Copies a whole resource. Source and destination must match in type, size and
            /// compatible format, and they must be different resources.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void CopyResource(
                ID3D11Resource* pDstResource,
                ID3D11Resource* pSrcResource);

            /// <summary>
            /// Copies CPU memory into a subresource. SrcRowPitch is the byte distance between rows:
            /// a 64-texel-wide four-byte-per-texel row gives 256. SrcDepthPitch is the distance
            /// between depth slices, so with 32 rows of 256 bytes it is 8192. A null pDstBox writes
            /// the whole subresource.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void UpdateSubresource(
                ID3D11Resource* pDstResource,
                uint DstSubresource,
                [global::System.Runtime.InteropServices.OptionalAttribute()] D3D11_BOX* pDstBox,
                void* pSrcData,
                uint SrcRowPitch,
                uint SrcDepthPitch);

            /// <summary>
            /// Writes the hidden counter of an append or consume UAV as one 32-bit value into
            /// pDstBuffer at DstAlignedByteOffset, which must be a multiple of 4.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void CopyStructureCount(
                ID3D11Buffer* pDstBuffer,
                uint DstAlignedByteOffset,
                ID3D11UnorderedAccessView* pSrcView);

            /// <summary>
            /// ColorRGBA points to four floats: red, green, blue, then alpha. For example, {0, 0,
            /// 0, 1} clears to opaque black.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void ClearRenderTargetView(
                ID3D11RenderTargetView* pRenderTargetView,
                float* ColorRGBA);

            /// <summary>
            /// Values points to four unsigned integers. Each is written to the matching channel of
            /// the UAV's format.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void ClearUnorderedAccessViewUint(
                ID3D11UnorderedAccessView* pUnorderedAccessView,
                uint* Values);

            /// <summary>
            /// Float form of the UAV clear. It takes four floats, one per channel.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void ClearUnorderedAccessViewFloat(
                ID3D11UnorderedAccessView* pUnorderedAccessView,
                float* Values);

            /// <summary>
            /// ClearFlags picks the depth part, the stencil part or both; each part is written only
            /// when its flag is set. A Depth of 1.0 with Stencil 0 is a common reset.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void ClearDepthStencilView(
                ID3D11DepthStencilView* pDepthStencilView,
                uint ClearFlags,
                float Depth,
                byte Stencil);

            /// <summary>
            /// Builds the lower mip levels from the top level of the view. The resource behind the
            /// view must have been created to allow mip generation.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void GenerateMips(
                ID3D11ShaderResourceView* pShaderResourceView);

            /// <summary>
            /// Clamps sampling of the resource to MinLOD and coarser mips. For example, 2.0 stops
            /// sampling from mips 0 and 1.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void SetResourceMinLOD(
                ID3D11Resource* pResource,
                float MinLOD);

            /// <summary>
            /// Returns the clamp set by SetResourceMinLOD. PreserveSig lets the native float come
            /// back directly instead of as an HRESULT.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new float GetResourceMinLOD(
                ID3D11Resource* pResource);

            /// <summary>
            /// Collapses a multisampled source subresource into a single-sample destination. Format
            /// must be compatible with both resources.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void ResolveSubresource(
                ID3D11Resource* pDstResource,
                uint DstSubresource,
                ID3D11Resource* pSrcResource,
                uint SrcSubresource,
                global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format);

            /// <summary>
            /// Plays back a command list recorded with FinishCommandList. TRUE for
            /// RestoreContextState restores this context's earlier state afterward. FALSE leaves
            /// the context in its default cleared state.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void ExecuteCommandList(
                ID3D11CommandList* pCommandList,
                global::Windows.Win32.Foundation.BOOL RestoreContextState);

            /// <summary>
            /// Hull-stage shader resource view binder, using the usual StartSlot plus count layout.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void HSSetShaderResources(
                uint StartSlot,
                uint NumViews,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ShaderResourceView** ppShaderResourceViews);

            /// <summary>
            /// Sets the hull shader, with the same class-instance rules as the other SetShader
            /// calls.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void HSSetShader(
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11HullShader* pHullShader,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ClassInstance** ppClassInstances,
                uint NumClassInstances);

            /// <summary>
            /// Hull-stage sampler binder.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void HSSetSamplers(
                uint StartSlot,
                uint NumSamplers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11SamplerState** ppSamplers);

            /// <summary>
            /// Hull-stage constant-buffer binder.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void HSSetConstantBuffers(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers);

            /// <summary>
            /// Domain-stage shader resource view binder.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void DSSetShaderResources(
                uint StartSlot,
                uint NumViews,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ShaderResourceView** ppShaderResourceViews);

            /// <summary>
            /// Sets the domain shader. A null shader disables the domain stage.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void DSSetShader(
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11DomainShader* pDomainShader,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ClassInstance** ppClassInstances,
                uint NumClassInstances);

            /// <summary>
            /// Domain-stage sampler binder.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void DSSetSamplers(
                uint StartSlot,
                uint NumSamplers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11SamplerState** ppSamplers);

            /// <summary>
            /// Domain-stage constant-buffer binder.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void DSSetConstantBuffers(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers);

            /// <summary>
            /// Compute-stage shader resource view binder.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void CSSetShaderResources(
                uint StartSlot,
                uint NumViews,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ShaderResourceView** ppShaderResourceViews);

            /// <summary>
            /// Binds NumUAVs unordered access views to compute slots from StartSlot.
            /// pUAVInitialCounts has one entry per view, and 0xFFFFFFFF keeps that view's existing
            /// append or consume counter.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void CSSetUnorderedAccessViews(
                uint StartSlot,
                uint NumUAVs,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11UnorderedAccessView** ppUnorderedAccessViews,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pUAVInitialCounts);

            /// <summary>
            /// Sets the compute shader that Dispatch and DispatchIndirect run.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void CSSetShader(
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ComputeShader* pComputeShader,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ClassInstance** ppClassInstances,
                uint NumClassInstances);

            /// <summary>
            /// Compute-stage sampler binder.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void CSSetSamplers(
                uint StartSlot,
                uint NumSamplers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11SamplerState** ppSamplers);

            /// <summary>
            /// Compute-stage constant-buffer binder.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void CSSetConstantBuffers(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers);

            /// <summary>
            /// Getters from here on read bindings back into caller arrays. Each returned non-null
            /// interface carries a reference that the caller must Release. Empty slots come back as
            /// null.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void VSGetConstantBuffers(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers);

            /// <summary>
            /// Reads NumViews pixel-stage views starting at StartSlot into the caller's array.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void PSGetShaderResources(
                uint StartSlot,
                uint NumViews,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ShaderResourceView** ppShaderResourceViews);

            /// <summary>
            /// pNumClassInstances is both input and output: it holds the capacity of
            /// ppClassInstances on entry and the count written on return. The shader pointer, if
            /// not null, must be released.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void PSGetShader(
                ID3D11PixelShader** ppPixelShader,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ClassInstance** ppClassInstances,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pNumClassInstances);

            /// <summary>
            /// Reads pixel-stage samplers by slot range.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void PSGetSamplers(
                uint StartSlot,
                uint NumSamplers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11SamplerState** ppSamplers);

            /// <summary>
            /// Vertex-shader getter. The same in and out count rules apply as for PSGetShader.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void VSGetShader(
                ID3D11VertexShader** ppVertexShader,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ClassInstance** ppClassInstances,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pNumClassInstances);

            /// <summary>
            /// Reads pixel-stage constant buffers by slot range.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void PSGetConstantBuffers(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers);

            /// <summary>
            /// Writes the bound input layout with an added reference, or null if none is bound.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void IAGetInputLayout(
                ID3D11InputLayout** ppInputLayout);

            /// <summary>
            /// Any of the three arrays may be null to skip that output. Non-null arrays need
            /// NumBuffers entries.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void IAGetVertexBuffers(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppVertexBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pStrides,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pOffsets);

            /// <summary>
            /// Each output is optional, so callers can ask only for the format, for example.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void IAGetIndexBuffer(
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** pIndexBuffer,
                [global::System.Runtime.InteropServices.OptionalAttribute()] global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT* Format,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* Offset);

            /// <summary>
            /// Reads geometry-stage constant buffers.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void GSGetConstantBuffers(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers);

            /// <summary>
            /// Geometry-shader getter, with the in and out class-instance count.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void GSGetShader(
                ID3D11GeometryShader** ppGeometryShader,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ClassInstance** ppClassInstances,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pNumClassInstances);

            /// <summary>
            /// Writes the current topology into the caller's variable.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void IAGetPrimitiveTopology(
                global::Windows.Win32.Graphics.Direct3D.D3D_PRIMITIVE_TOPOLOGY* pTopology);

            /// <summary>
            /// Reads vertex-stage shader resource views.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void VSGetShaderResources(
                uint StartSlot,
                uint NumViews,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ShaderResourceView** ppShaderResourceViews);

            /// <summary>
            /// Reads vertex-stage samplers.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void VSGetSamplers(
                uint StartSlot,
                uint NumSamplers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11SamplerState** ppSamplers);

            /// <summary>
            /// Returns the predicate set by SetPredication, with a reference, and the value it is
            /// compared against.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void GetPredication(
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Predicate** ppPredicate,
                [global::System.Runtime.InteropServices.OptionalAttribute()] global::Windows.Win32.Foundation.BOOL* pPredicateValue);

            /// <summary>
            /// Reads geometry-stage shader resource views.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void GSGetShaderResources(
                uint StartSlot,
                uint NumViews,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ShaderResourceView** ppShaderResourceViews);

            /// <summary>
            /// Reads geometry-stage samplers.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void GSGetSamplers(
                uint StartSlot,
                uint NumSamplers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11SamplerState** ppSamplers);

            /// <summary>
            /// Fills up to NumViews render-target entries and, optionally, the depth-stencil view.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void OMGetRenderTargets(
                uint NumViews,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11RenderTargetView** ppRenderTargetViews,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11DepthStencilView** ppDepthStencilView);

            /// <summary>
            /// Reads render targets and UAVs in one call. The UAV range is given by UAVStartSlot
            /// and NumUAVs, as in the matching setter.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void OMGetRenderTargetsAndUnorderedAccessViews(
                uint NumRTVs,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11RenderTargetView** ppRenderTargetViews,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11DepthStencilView** ppDepthStencilView,
                uint UAVStartSlot,
                uint NumUAVs,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11UnorderedAccessView** ppUnorderedAccessViews);

            /// <summary>
            /// BlendFactor, if given, receives four floats. Any output may be null.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void OMGetBlendState(
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11BlendState** ppBlendState,
                [global::System.Runtime.InteropServices.OptionalAttribute()] float* BlendFactor,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pSampleMask);

            /// <summary>
            /// Returns the depth-stencil state and its stencil reference value.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void OMGetDepthStencilState(
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11DepthStencilState** ppDepthStencilState,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pStencilRef);

            /// <summary>
            /// Reads NumBuffers stream-output targets. Offsets are not returned.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void SOGetTargets(
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppSOTargets);

            /// <summary>
            /// Writes the rasterizer state, which may be null when the default is in use.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void RSGetState(
                ID3D11RasterizerState** ppRasterizerState);

            /// <summary>
            /// With a null pViewports, this writes the bound count into pNumViewports so a buffer
            /// can be sized. Otherwise *pNumViewports gives the capacity on entry.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void RSGetViewports(
                uint* pNumViewports,
                [global::System.Runtime.InteropServices.OptionalAttribute()] D3D11_VIEWPORT* pViewports);

            /// <summary>
            /// Uses the same count query pattern as RSGetViewports, here for scissor rectangles.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void RSGetScissorRects(
                uint* pNumRects,
                [global::System.Runtime.InteropServices.OptionalAttribute()] global::Windows.Win32.Foundation.RECT* pRects);

            /// <summary>
            /// Reads hull-stage shader resource views.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void HSGetShaderResources(
                uint StartSlot,
                uint NumViews,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ShaderResourceView** ppShaderResourceViews);

            /// <summary>
            /// Hull-shader getter.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void HSGetShader(
                ID3D11HullShader** ppHullShader,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ClassInstance** ppClassInstances,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pNumClassInstances);

            /// <summary>
            /// Reads hull-stage samplers.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void HSGetSamplers(
                uint StartSlot,
                uint NumSamplers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11SamplerState** ppSamplers);

            /// <summary>
            /// Reads hull-stage constant buffers.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void HSGetConstantBuffers(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers);

            /// <summary>
            /// Reads domain-stage shader resource views.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void DSGetShaderResources(
                uint StartSlot,
                uint NumViews,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ShaderResourceView** ppShaderResourceViews);

            /// <summary>
            /// Domain-shader getter.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void DSGetShader(
                ID3D11DomainShader** ppDomainShader,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ClassInstance** ppClassInstances,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pNumClassInstances);

            /// <summary>
            /// Reads domain-stage samplers.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void DSGetSamplers(
                uint StartSlot,
                uint NumSamplers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11SamplerState** ppSamplers);

            /// <summary>
            /// Reads domain-stage constant buffers.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void DSGetConstantBuffers(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers);

            /// <summary>
            /// Reads compute-stage shader resource views.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void CSGetShaderResources(
                uint StartSlot,
                uint NumViews,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ShaderResourceView** ppShaderResourceViews);

            /// <summary>
            /// Reads compute-stage UAVs. Counters are not returned.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void CSGetUnorderedAccessViews(
                uint StartSlot,
                uint NumUAVs,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11UnorderedAccessView** ppUnorderedAccessViews);

            /// <summary>
            /// Compute-shader getter.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void CSGetShader(
                ID3D11ComputeShader** ppComputeShader,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11ClassInstance** ppClassInstances,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pNumClassInstances);

            /// <summary>
            /// Reads compute-stage samplers.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void CSGetSamplers(
                uint StartSlot,
                uint NumSamplers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11SamplerState** ppSamplers);

            /// <summary>
            /// Reads compute-stage constant buffers.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void CSGetConstantBuffers(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers);

            /// <summary>
            /// Unbinds every resource and resets all pipeline state on the context to defaults.
            /// Anything the caller relied on being bound must be set again.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void ClearState();

            /// <summary>
            /// Sends queued commands to the GPU without waiting for them to finish.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void Flush();

            /// <summary>
            /// Returns whether this is an immediate or a deferred context. Through this interface
            /// type the name binds to this COM slot, not to object.GetType.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new D3D11_DEVICE_CONTEXT_TYPE GetType();

            /// <summary>
            /// Returns the flags the context was created with.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new uint GetContextFlags();

            /// <summary>
            /// Only valid on a deferred context. It records everything issued since the last finish
            /// into a new command list, written to ppCommandList with a reference.
            /// RestoreDeferredContextState chooses whether the deferred context keeps its state or
            /// is reset.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new global::Windows.Win32.Foundation.HRESULT FinishCommandList(
                global::Windows.Win32.Foundation.BOOL RestoreDeferredContextState,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11CommandList** ppCommandList);

            /// <summary>
            /// This and the following declarations are the methods this interface adds, in slot
            /// order after the inherited ones. CopyFlags adds no-overwrite or discard hints; with 0
            /// the call behaves like CopySubresourceRegion.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void CopySubresourceRegion1(
                ID3D11Resource* pDstResource,
                uint DstSubresource,
                uint DstX,
                uint DstY,
                uint DstZ,
                ID3D11Resource* pSrcResource,
                uint SrcSubresource,
                [global::System.Runtime.InteropServices.OptionalAttribute()] D3D11_BOX* pSrcBox,
                uint CopyFlags);

            /// <summary>
            /// Same pitch rules as UpdateSubresource. CopyFlags works as in CopySubresourceRegion1,
            /// and 0 gives the plain behavior.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void UpdateSubresource1(
                ID3D11Resource* pDstResource,
                uint DstSubresource,
                [global::System.Runtime.InteropServices.OptionalAttribute()] D3D11_BOX* pDstBox,
                void* pSrcData,
                uint SrcRowPitch,
                uint SrcDepthPitch,
                uint CopyFlags);

            /// <summary>
            /// Marks the whole resource's contents as no longer needed, so later reads see
            /// undefined data until it is written again.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void DiscardResource(
                ID3D11Resource* pResource);

            /// <summary>
            /// Discards only the part of the resource that the view covers.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void DiscardView(
                ID3D11View* pResourceView);

            /// <summary>
            /// Binds part of each buffer. pFirstConstant and pNumConstants count 16-byte shader
            /// constants, and the runtime requires multiples of 16. For example, first 16 and count
            /// 32 expose bytes 256 through 767. Null arrays bind whole buffers, as
            /// VSSetConstantBuffers does.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void VSSetConstantBuffers1(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pFirstConstant,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pNumConstants);

            /// <summary>
            /// Hull-stage range binder. It uses the same constant-unit arithmetic as
            /// VSSetConstantBuffers1.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void HSSetConstantBuffers1(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pFirstConstant,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pNumConstants);

            /// <summary>
            /// Domain-stage range binder.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void DSSetConstantBuffers1(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pFirstConstant,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pNumConstants);

            /// <summary>
            /// Geometry-stage range binder.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void GSSetConstantBuffers1(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pFirstConstant,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pNumConstants);

            /// <summary>
            /// Pixel-stage range binder.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void PSSetConstantBuffers1(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pFirstConstant,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pNumConstants);

            /// <summary>
            /// Compute-stage range binder.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void CSSetConstantBuffers1(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pFirstConstant,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pNumConstants);

            /// <summary>
            /// Returns the buffers, each with a reference to Release, plus the first constant and
            /// constant count of each binding in 16-byte units. Any of the three outputs may be
            /// null.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void VSGetConstantBuffers1(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pFirstConstant,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pNumConstants);

            /// <summary>
            /// Hull-stage range getter.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void HSGetConstantBuffers1(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pFirstConstant,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pNumConstants);

            /// <summary>
            /// Domain-stage range getter.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void DSGetConstantBuffers1(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pFirstConstant,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pNumConstants);

            /// <summary>
            /// Geometry-stage range getter.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void GSGetConstantBuffers1(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pFirstConstant,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pNumConstants);

            /// <summary>
            /// Pixel-stage range getter.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void PSGetConstantBuffers1(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pFirstConstant,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pNumConstants);

            /// <summary>
            /// Compute-stage range getter.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void CSGetConstantBuffers1(
                uint StartSlot,
                uint NumBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3D11Buffer** ppConstantBuffers,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pFirstConstant,
                [global::System.Runtime.InteropServices.OptionalAttribute()] uint* pNumConstants);

            /// <summary>
            /// Activates the whole state object pState on the context. If ppPreviousState is not
            /// null, it receives the state that was active before, with a reference, so that state
            /// can be swapped back in later.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void SwapDeviceContextState(
                ID3DDeviceContextState* pState,
                [global::System.Runtime.InteropServices.OptionalAttribute()] ID3DDeviceContextState** ppPreviousState);

            /// <summary>
            /// Color points to four floats. pRect lists NumRects rectangles to clear; null with 0
            /// clears the whole view.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void ClearView(
                ID3D11View* pView,
                float* Color,
                [global::System.Runtime.InteropServices.OptionalAttribute()] global::Windows.Win32.Foundation.RECT* pRect,
                uint NumRects);

            /// <summary>
            /// Discards only the listed rectangles of the view. Null pRects with NumRects 0
            /// discards the whole view, as DiscardView does.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void DiscardView1(
                ID3D11View* pResourceView,
                [global::System.Runtime.InteropServices.OptionalAttribute()] global::Windows.Win32.Foundation.RECT* pRects,
                uint NumRects);
        }
    }
}
