/*
 * Describes the native method table of the Direct3D 11 device context COM interface
 * ID3D11DeviceContext4 as a struct of unmanaged function pointers, so managed code can call each
 * native method through the object's vtable without runtime marshalling. A call reads the table
 * pointer stored at the start of the native object, picks a field by its position, and passes the
 * object pointer itself as the first argument. Nothing here allocates or keeps state; COM
 * reference counts and the D3D11 rules about object lifetimes and call order govern every call
 * made through these fields.
 */
namespace Windows.Win32.Graphics.Direct3D11
{
    internal partial struct ID3D11DeviceContext4 : IVTable<ID3D11DeviceContext4, ID3D11DeviceContext4.Vtbl>, IVTable, IComIID
    {
        /// <summary>
        /// The fields must match the native vtable slot by slot, because the native side finds a
        /// method only by its position. A C# struct defaults to sequential layout, so every field
        /// is one pointer wide and the Nth field is the Nth slot. Inserting, removing or reordering
        /// a field moves every later field onto the wrong native method. Such a call then runs with
        /// a mismatched signature and corrupts the stack or memory instead of failing cleanly.
        /// </summary>
        internal struct Vtbl
        {
            /// <summary>
            /// The three IUnknown slots come first, as in every COM vtable. QueryInterface takes an
            /// interface GUID and writes a referenced pointer to void**, or returns a failing
            /// HRESULT.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, global::System.Guid*, void**, Windows.Win32.Foundation.HRESULT> QueryInterface5;
            /// <summary>
            /// AddRef and Release return the new reference count. Each pointer obtained from this
            /// interface needs exactly one Release, or the context leaks or is freed too early.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint> AddRef;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint> Release;
            /// <summary>
            /// Writes the owning device into the out pointer with a reference added, so the caller
            /// must release it even though the method returns void.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Device**, void> GetDevice4;
            /// <summary>
            /// The private-data slots tag the context with caller data keyed by GUID. For
            /// GetPrivateData the uint* is in/out: on input it holds the buffer size, and on output
            /// the size of the stored data.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, global::System.Guid*, uint*, void*, Windows.Win32.Foundation.HRESULT> GetPrivateData5;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, global::System.Guid*, uint, void*, Windows.Win32.Foundation.HRESULT> SetPrivateData5;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, global::System.Guid*, Windows.Win32.System.Com.IUnknown*, Windows.Win32.Foundation.HRESULT> SetPrivateDataInterface5;
            /// <summary>
            /// The Set*ConstantBuffers, Set*ShaderResources and Set*Samplers slots take a start
            /// slot, a count and an array of that count. For example, a start of 2 and a count of 3
            /// binds array items to slots 2, 3 and 4 and leaves the other slots unchanged.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, void> VSSetConstantBuffers4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11ShaderResourceView**, void> PSSetShaderResources4;
            /// <summary>
            /// The shader-setting slots take the shader, an array of class instances and the length
            /// of that array. A null shader unbinds that pipeline stage.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11PixelShader*, ID3D11ClassInstance**, uint, void> PSSetShader4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11SamplerState**, void> PSSetSamplers4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11VertexShader*, ID3D11ClassInstance**, uint, void> VSSetShader4;
            /// <summary>
            /// DrawIndexed takes an index count, the first index, and a signed base vertex added to
            /// each fetched index. With a base of -2, index value 5 reads vertex 3, which is why
            /// this argument is int rather than uint.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, int, void> DrawIndexed4;
            /// <summary>
            /// Draw takes a vertex count and a start vertex. It draws with whatever
            /// input-assembler, shader and output-merger state was bound by earlier calls on this
            /// context.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, void> Draw4;
            /// <summary>
            /// Map takes a subresource index, a D3D11_MAP mode and flags, and fills
            /// D3D11_MAPPED_SUBRESOURCE with a CPU pointer and row/depth pitches. Only a successful
            /// HRESULT makes that pointer valid, and each successful Map must be paired with Unmap
            /// on the same resource and subresource before the GPU uses it.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Resource*, uint, D3D11_MAP, uint, D3D11_MAPPED_SUBRESOURCE*, Windows.Win32.Foundation.HRESULT> Map4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Resource*, uint, void> Unmap4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, void> PSSetConstantBuffers4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11InputLayout*, void> IASetInputLayout4;
            /// <summary>
            /// The buffer, stride and offset arrays are parallel, each holding NumBuffers entries
            /// starting at the start slot. Entry i of each array describes vertex-buffer slot
            /// StartSlot + i.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, uint*, uint*, void> IASetVertexBuffers4;
            /// <summary>
            /// Takes the index buffer, its DXGI_FORMAT and a byte offset. Index width comes from
            /// the format, so the offset and the draw's index counts must agree with it.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Buffer*, Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT, uint, void> IASetIndexBuffer4;
            /// <summary>
            /// The instanced draw slots add an instance count and a start instance to the plain
            /// draw arguments. DrawIndexedInstanced keeps the signed base vertex in the fourth
            /// position.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, uint, int, uint, void> DrawIndexedInstanced4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, uint, uint, void> DrawInstanced4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, void> GSSetConstantBuffers4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11GeometryShader*, ID3D11ClassInstance**, uint, void> GSSetShader4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, Windows.Win32.Graphics.Direct3D.D3D_PRIMITIVE_TOPOLOGY, void> IASetPrimitiveTopology4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11ShaderResourceView**, void> VSSetShaderResources4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11SamplerState**, void> VSSetSamplers4;
            /// <summary>
            /// Begin and End bracket the GPU work measured by a query or predicate. Calling GetData
            /// before End has been issued yields no result.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Asynchronous*, void> Begin4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Asynchronous*, void> End4;
            /// <summary>
            /// GetData copies the result into a caller buffer of the given size and takes a flags
            /// argument. A success code other than S_OK means the data is not ready yet, so callers
            /// poll it instead of treating it as failure.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Asynchronous*, void*, uint, uint, Windows.Win32.Foundation.HRESULT> GetData4;
            /// <summary>
            /// SetPredication takes a predicate and the BOOL value that, when matched by the
            /// predicate's result, makes later rendering calls skip. Passing null turns predication
            /// off.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Predicate*, Windows.Win32.Foundation.BOOL, void> SetPredication4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11ShaderResourceView**, void> GSSetShaderResources4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11SamplerState**, void> GSSetSamplers4;
            /// <summary>
            /// Binds a count of render-target views plus one depth-stencil view in a single call.
            /// Targets not covered by the count are unbound.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, ID3D11RenderTargetView**, ID3D11DepthStencilView*, void> OMSetRenderTargets4;
            /// <summary>
            /// Adds unordered-access views after the render targets. Takes a UAV start slot, a UAV
            /// count and an array of initial counter values for append/consume buffers, which must
            /// not overlap the render-target slots.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, ID3D11RenderTargetView**, ID3D11DepthStencilView*, uint, uint, ID3D11UnorderedAccessView**, uint*, void> OMSetRenderTargetsAndUnorderedAccessViews4;
            /// <summary>
            /// The float* points to four blend-factor components, used only by blend modes that
            /// reference them. The uint is the sample mask.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11BlendState*, float*, uint, void> OMSetBlendState4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11DepthStencilState*, uint, void> OMSetDepthStencilState4;
            /// <summary>
            /// Stream-output targets take a count, a buffer array and a parallel array of byte
            /// offsets.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, ID3D11Buffer**, uint*, void> SOSetTargets4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, void> DrawAuto4;
            /// <summary>
            /// The indirect draw and dispatch slots read their arguments from a GPU buffer at the
            /// given byte offset, so the counts are not known on the CPU.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Buffer*, uint, void> DrawIndexedInstancedIndirect4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Buffer*, uint, void> DrawInstancedIndirect4;
            /// <summary>
            /// Dispatch takes thread-group counts in X, Y and Z. For example, 4, 2, 1 launches 8
            /// groups of the bound compute shader.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, uint, void> Dispatch4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Buffer*, uint, void> DispatchIndirect4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11RasterizerState*, void> RSSetState4;
            /// <summary>
            /// Viewports and scissor rectangles take a count and a pointer to that many structs.
            /// The whole previous set is replaced, not merged.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, D3D11_VIEWPORT*, void> RSSetViewports4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, Windows.Win32.Foundation.RECT*, void> RSSetScissorRects4;
            /// <summary>
            /// Copies a region of one subresource to a destination subresource at x, y, z. A null
            /// D3D11_BOX copies the whole source subresource.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Resource*, uint, uint, uint, uint, ID3D11Resource*, uint, D3D11_BOX*, void> CopySubresourceRegion4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Resource*, ID3D11Resource*, void> CopyResource4;
            /// <summary>
            /// UpdateSubresource takes an optional destination box, a source pointer, and row and
            /// depth pitches in bytes. The pitches tell the runtime how to step through the source
            /// data.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Resource*, uint, D3D11_BOX*, void*, uint, uint, void> UpdateSubresource4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Buffer*, uint, ID3D11UnorderedAccessView*, void> CopyStructureCount4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11RenderTargetView*, float*, void> ClearRenderTargetView4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11UnorderedAccessView*, uint*, void> ClearUnorderedAccessViewUint4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11UnorderedAccessView*, float*, void> ClearUnorderedAccessViewFloat4;
            /// <summary>
            /// Takes the view, clear flags selecting depth, stencil or both, a depth value and an
            /// 8-bit stencil value. Only the parts selected by the flags are written.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11DepthStencilView*, uint, float, byte, void> ClearDepthStencilView4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11ShaderResourceView*, void> GenerateMips4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Resource*, float, void> SetResourceMinLOD4;
            /// <summary>
            /// Unlike the other getters, this slot returns its float directly rather than through
            /// an out pointer.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Resource*, float> GetResourceMinLOD4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Resource*, uint, ID3D11Resource*, uint, Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT, void> ResolveSubresource4;
            /// <summary>
            /// Plays back a recorded command list. The BOOL chooses whether this context's state is
            /// restored afterwards or left as the list leaves it.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11CommandList*, Windows.Win32.Foundation.BOOL, void> ExecuteCommandList4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11ShaderResourceView**, void> HSSetShaderResources4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11HullShader*, ID3D11ClassInstance**, uint, void> HSSetShader4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11SamplerState**, void> HSSetSamplers4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, void> HSSetConstantBuffers4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11ShaderResourceView**, void> DSSetShaderResources4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11DomainShader*, ID3D11ClassInstance**, uint, void> DSSetShader4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11SamplerState**, void> DSSetSamplers4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, void> DSSetConstantBuffers4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11ShaderResourceView**, void> CSSetShaderResources4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11UnorderedAccessView**, uint*, void> CSSetUnorderedAccessViews4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11ComputeShader*, ID3D11ClassInstance**, uint, void> CSSetShader4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11SamplerState**, void> CSSetSamplers4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, void> CSSetConstantBuffers4;
            /// <summary>
            /// The Get slots mirror the Set slots but write into caller arrays. D3D11 adds a
            /// reference to each returned non-null object, so the caller must release every one.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, void> VSGetConstantBuffers4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11ShaderResourceView**, void> PSGetShaderResources4;
            /// <summary>
            /// Shader getters take a class-instance array and an in/out count. On input the count
            /// is the array capacity, and on output it is the number of instances written.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11PixelShader**, ID3D11ClassInstance**, uint*, void> PSGetShader4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11SamplerState**, void> PSGetSamplers4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11VertexShader**, ID3D11ClassInstance**, uint*, void> VSGetShader4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, void> PSGetConstantBuffers4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11InputLayout**, void> IAGetInputLayout4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, uint*, uint*, void> IAGetVertexBuffers4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Buffer**, Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT*, uint*, void> IAGetIndexBuffer4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, void> GSGetConstantBuffers4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11GeometryShader**, ID3D11ClassInstance**, uint*, void> GSGetShader4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, Windows.Win32.Graphics.Direct3D.D3D_PRIMITIVE_TOPOLOGY*, void> IAGetPrimitiveTopology4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11ShaderResourceView**, void> VSGetShaderResources4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11SamplerState**, void> VSGetSamplers4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Predicate**, Windows.Win32.Foundation.BOOL*, void> GetPredication4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11ShaderResourceView**, void> GSGetShaderResources4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11SamplerState**, void> GSGetSamplers4;
            /// <summary>
            /// Writes up to the requested number of render-target views, and optionally the
            /// depth-stencil view, each with a reference the caller must release.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, ID3D11RenderTargetView**, ID3D11DepthStencilView**, void> OMGetRenderTargets4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, ID3D11RenderTargetView**, ID3D11DepthStencilView**, uint, uint, ID3D11UnorderedAccessView**, void> OMGetRenderTargetsAndUnorderedAccessViews4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11BlendState**, float*, uint*, void> OMGetBlendState4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11DepthStencilState**, uint*, void> OMGetDepthStencilState4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, ID3D11Buffer**, void> SOGetTargets4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11RasterizerState**, void> RSGetState4;
            /// <summary>
            /// The uint* is in/out. Passing a null array returns just the number of bound viewports
            /// or rectangles, which lets the caller size a buffer for a second call.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint*, D3D11_VIEWPORT*, void> RSGetViewports4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint*, Windows.Win32.Foundation.RECT*, void> RSGetScissorRects4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11ShaderResourceView**, void> HSGetShaderResources4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11HullShader**, ID3D11ClassInstance**, uint*, void> HSGetShader4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11SamplerState**, void> HSGetSamplers4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, void> HSGetConstantBuffers4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11ShaderResourceView**, void> DSGetShaderResources4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11DomainShader**, ID3D11ClassInstance**, uint*, void> DSGetShader4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11SamplerState**, void> DSGetSamplers4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, void> DSGetConstantBuffers4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11ShaderResourceView**, void> CSGetShaderResources4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11UnorderedAccessView**, void> CSGetUnorderedAccessViews4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11ComputeShader**, ID3D11ClassInstance**, uint*, void> CSGetShader4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11SamplerState**, void> CSGetSamplers4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, void> CSGetConstantBuffers4;
            /// <summary>
            /// ClearState unbinds all pipeline state on this context. Flush submits queued commands
            /// to the GPU without waiting for them to finish.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, void> ClearState4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, void> Flush4;
            /// <summary>
            /// Reports whether the context is immediate or deferred. Only a deferred context can
            /// record a list with FinishCommandList.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, D3D11_DEVICE_CONTEXT_TYPE> GetType3;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint> GetContextFlags4;
            /// <summary>
            /// Ends recording on a deferred context and writes a new command list with a reference
            /// added. The BOOL chooses whether the deferred context keeps its state or resets it.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, Windows.Win32.Foundation.BOOL, ID3D11CommandList**, Windows.Win32.Foundation.HRESULT> FinishCommandList4;
            /// <summary>
            /// A separate slot from CopySubresourceRegion4 with an extra trailing uint copy-flags
            /// argument. Both stay in the table because each occupies its own vtable position.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Resource*, uint, uint, uint, uint, ID3D11Resource*, uint, D3D11_BOX*, uint, void> CopySubresourceRegion1;
            /// <summary>
            /// Like UpdateSubresource4 plus a trailing uint flags argument, again as its own slot.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Resource*, uint, D3D11_BOX*, void*, uint, uint, uint, void> UpdateSubresource1;
            /// <summary>
            /// The discard slots let the driver drop a resource's or view's contents. Later reads
            /// see undefined data until it is written again.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Resource*, void> DiscardResource4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11View*, void> DiscardView4;
            /// <summary>
            /// These Set*ConstantBuffers1 slots add parallel arrays of first-constant and
            /// constant-count values, so a shader can see a window of a larger buffer. Those values
            /// are counted in 16-byte shader constants, not in bytes.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, uint*, uint*, void> VSSetConstantBuffers1;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, uint*, uint*, void> HSSetConstantBuffers1;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, uint*, uint*, void> DSSetConstantBuffers1;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, uint*, uint*, void> GSSetConstantBuffers1;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, uint*, uint*, void> PSSetConstantBuffers1;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, uint*, uint*, void> CSSetConstantBuffers1;
            /// <summary>
            /// The matching getters fill the same optional parallel arrays for each returned
            /// buffer. Returned buffers still need releasing.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, uint*, uint*, void> VSGetConstantBuffers1;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, uint*, uint*, void> HSGetConstantBuffers1;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, uint*, uint*, void> DSGetConstantBuffers1;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, uint*, uint*, void> GSGetConstantBuffers1;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, uint*, uint*, void> PSGetConstantBuffers1;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, uint, uint, ID3D11Buffer**, uint*, uint*, void> CSGetConstantBuffers1;
            /// <summary>
            /// Installs a new device-context state object and writes the previous one through the
            /// double pointer. This lets the caller swap state back later.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3DDeviceContextState*, ID3DDeviceContextState**, void> SwapDeviceContextState4;
            /// <summary>
            /// Clears a view to a four-float color, optionally limited to the given count of
            /// rectangles.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11View*, float*, Windows.Win32.Foundation.RECT*, uint, void> ClearView4;
            /// <summary>
            /// A separate slot from DiscardView4 that limits the discard to the given rectangles.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11View*, Windows.Win32.Foundation.RECT*, uint, void> DiscardView1;
            /// <summary>
            /// The tiled-resource slots map tiles of a reserved resource to pages of a tile-pool
            /// buffer. UpdateTileMappings takes parallel arrays of region coordinates and sizes,
            /// then range flags, pool offsets and range tile counts, and returns an HRESULT on
            /// failure.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Resource*, uint, D3D11_TILED_RESOURCE_COORDINATE*, D3D11_TILE_REGION_SIZE*, ID3D11Buffer*, uint, uint*, uint*, uint*, uint, Windows.Win32.Foundation.HRESULT> UpdateTileMappings3;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Resource*, D3D11_TILED_RESOURCE_COORDINATE*, ID3D11Resource*, D3D11_TILED_RESOURCE_COORDINATE*, D3D11_TILE_REGION_SIZE*, uint, Windows.Win32.Foundation.HRESULT> CopyTileMappings3;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Resource*, D3D11_TILED_RESOURCE_COORDINATE*, D3D11_TILE_REGION_SIZE*, ID3D11Buffer*, ulong, uint, void> CopyTiles3;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Resource*, D3D11_TILED_RESOURCE_COORDINATE*, D3D11_TILE_REGION_SIZE*, void*, uint, void> UpdateTiles3;
            /// <summary>
            /// Changes the tile-pool buffer size in bytes, given as a 64-bit value, and reports
            /// failure through the HRESULT.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Buffer*, ulong, Windows.Win32.Foundation.HRESULT> ResizeTilePool3;
            /// <summary>
            /// Orders accesses between two tiled resources or views when they alias the same tiles.
            /// Null on either side acts as a wider barrier.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11DeviceChild*, ID3D11DeviceChild*, void> TiledResourceBarrier3;
            /// <summary>
            /// The annotation slots emit markers and nested events for graphics debuggers. Every
            /// BeginEventInt should be matched by EndEvent so the nesting stays balanced.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, Windows.Win32.Foundation.BOOL> IsAnnotationEnabled3;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, Windows.Win32.Foundation.PCWSTR, int, void> SetMarkerInt3;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, Windows.Win32.Foundation.PCWSTR, int, void> BeginEventInt3;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, void> EndEvent3;
            /// <summary>
            /// A separate slot from Flush4 that takes a context type and an event HANDLE signalled
            /// when the flushed work completes.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, D3D11_CONTEXT_TYPE, Windows.Win32.Foundation.HANDLE, void> Flush1;
            /// <summary>
            /// Sets and reads hardware content protection for the context, with the getter writing
            /// through a BOOL pointer.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, Windows.Win32.Foundation.BOOL, void> SetHardwareProtectionState3;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, Windows.Win32.Foundation.BOOL*, void> GetHardwareProtectionState3;
            /// <summary>
            /// Signal queues a GPU-side write of the 64-bit value to the fence after preceding
            /// work. Wait queues a GPU-side stall until the fence reaches the value, so neither
            /// blocks the calling CPU thread.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Fence*, ulong, Windows.Win32.Foundation.HRESULT> Signal2;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext4*, ID3D11Fence*, ulong, Windows.Win32.Foundation.HRESULT> Wait2;
        }
    }
}
