/*
 * Gives managed code the native method table of the Direct3D 11.1 device context, so each context
 * method can be called through an unmanaged function pointer. The nested Vtbl struct holds one
 * stdcall function pointer per native slot. The slots follow the COM inheritance chain: IUnknown,
 * then ID3D11DeviceChild, then ID3D11DeviceContext, then the ID3D11DeviceContext1 additions. Every
 * pointer takes the interface pointer itself as its first argument. The outer partial struct ties
 * this table to the interface through the IVTable and IComIID interfaces it declares.
 */
using System;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Dxgi.Common;

namespace Windows.Win32.Graphics.Direct3D11;

internal unsafe partial struct ID3D11DeviceContext1 : IVTable<ID3D11DeviceContext1, ID3D11DeviceContext1.Vtbl>, IVTable, IComIID
{
    /// <summary>
    /// Sequential layout makes field order equal slot order, so the field at index n sits at byte
    /// offset n times the pointer size. For example, AddRef is at offset 8 on 64-bit and 4 on
    /// 32-bit. Inserting, removing or reordering a field shifts every later slot and makes calls
    /// land on the wrong native method.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct Vtbl
    {
        #pragma warning disable CS0649
        /// <summary>
        /// CS0649 is silenced because these fields are never assigned in managed code; their values
        /// come from the table the native object already points at. The first three slots are the
        /// IUnknown methods: QueryInterface fills the void** with the requested interface or
        /// returns a failing HRESULT.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, Guid*, void**, HRESULT> QueryInterface3;
        /// <summary>
        /// AddRef and Release return the new reference count, which is meant for diagnostics only
        /// and not for deciding object lifetime.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint> AddRef;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint> Release;
        /// <summary>
        /// The ID3D11DeviceChild slots (GetDevice through SetPrivateDataInterface) sit at indices 3
        /// to 6, ahead of every context method. GetDevice writes an owned device reference that the
        /// caller must release.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Device**, void> GetDevice2;
        /// <summary>
        /// The uint* is in/out: it carries the buffer size in and the stored data size out. Passing
        /// a null data pointer only queries that size.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, Guid*, uint*, void*, HRESULT> GetPrivateData3;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, Guid*, uint, void*, HRESULT> SetPrivateData3;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, Guid*, Windows.Win32.System.Com.IUnknown*, HRESULT> SetPrivateDataInterface3;
        /// <summary>
        /// The setter slots that take (start slot, count, array) bind count consecutive slots from
        /// the start slot. The array must hold at least count entries.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, void> VSSetConstantBuffers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11ShaderResourceView**, void> PSSetShaderResources2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11PixelShader*, ID3D11ClassInstance**, uint, void> PSSetShader2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11SamplerState**, void> PSSetSamplers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11VertexShader*, ID3D11ClassInstance**, uint, void> VSSetShader2;
        /// <summary>
        /// The arguments are index count, start index location and base vertex location. The base
        /// vertex is a signed int because it may be negative and is added to each fetched index.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, int, void> DrawIndexed2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, void> Draw2;
        /// <summary>
        /// Map returns an HRESULT and fills the mapped-subresource struct with a CPU pointer and
        /// row and depth pitches. That pointer stays valid only until the matching Unmap call on
        /// the same resource and subresource.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Resource*, uint, D3D11_MAP, uint, D3D11_MAPPED_SUBRESOURCE*, HRESULT> Map2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Resource*, uint, void> Unmap2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, void> PSSetConstantBuffers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11InputLayout*, void> IASetInputLayout2;
        /// <summary>
        /// The stride and offset arrays run parallel to the buffer array, one entry per bound
        /// buffer, and are given in bytes.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, uint*, uint*, void> IASetVertexBuffers2;
        /// <summary>
        /// The index format is expected to be a 16-bit or 32-bit unsigned integer format. The
        /// trailing uint is a byte offset into the buffer.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Buffer*, DXGI_FORMAT, uint, void> IASetIndexBuffer2;
        /// <summary>
        /// The arguments are index count per instance, instance count, start index, signed base
        /// vertex and start instance.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, uint, int, uint, void> DrawIndexedInstanced2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, uint, uint, void> DrawInstanced2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, void> GSSetConstantBuffers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11GeometryShader*, ID3D11ClassInstance**, uint, void> GSSetShader2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, Windows.Win32.Graphics.Direct3D.D3D_PRIMITIVE_TOPOLOGY, void> IASetPrimitiveTopology2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11ShaderResourceView**, void> VSSetShaderResources2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11SamplerState**, void> VSSetSamplers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Asynchronous*, void> Begin2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Asynchronous*, void> End2;
        /// <summary>
        /// The arguments are the data buffer, its byte size and flags. The call returns S_FALSE
        /// while the query result is not yet available, so callers usually poll until it returns
        /// S_OK.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Asynchronous*, void*, uint, uint, HRESULT> GetData2;
        /// <summary>
        /// BOOL is the 4-byte Win32 boolean, not a C# bool, so the native argument size stays
        /// correct.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Predicate*, BOOL, void> SetPredication2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11ShaderResourceView**, void> GSSetShaderResources2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11SamplerState**, void> GSSetSamplers2;
        /// <summary>
        /// The count covers only the render target array. The depth-stencil view is a single
        /// separate pointer, and null unbinds it.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, ID3D11RenderTargetView**, ID3D11DepthStencilView*, void> OMSetRenderTargets2;
        /// <summary>
        /// The two uints after the depth-stencil view are the first UAV slot and the UAV count. The
        /// final uint* carries initial append/consume counter values, one per UAV.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, ID3D11RenderTargetView**, ID3D11DepthStencilView*, uint, uint, ID3D11UnorderedAccessView**, uint*, void> OMSetRenderTargetsAndUnorderedAccessViews2;
        /// <summary>
        /// The float* points to four blend factor components, and the uint is the sample mask.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11BlendState*, float*, uint, void> OMSetBlendState2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11DepthStencilState*, uint, void> OMSetDepthStencilState2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, ID3D11Buffer**, uint*, void> SOSetTargets2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, void> DrawAuto2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Buffer*, uint, void> DrawIndexedInstancedIndirect2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Buffer*, uint, void> DrawInstancedIndirect2;
        /// <summary>
        /// The three uints are thread-group counts in X, Y and Z. For example, (8, 4, 1) launches
        /// 32 groups.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, uint, void> Dispatch2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Buffer*, uint, void> DispatchIndirect2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11RasterizerState*, void> RSSetState2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, D3D11_VIEWPORT*, void> RSSetViewports2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, RECT*, void> RSSetScissorRects2;
        /// <summary>
        /// The four uints after the destination subresource give the destination subresource and
        /// its X, Y and Z offsets. The source box may be null, in which case the whole source
        /// subresource is copied.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Resource*, uint, uint, uint, uint, ID3D11Resource*, uint, D3D11_BOX*, void> CopySubresourceRegion2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Resource*, ID3D11Resource*, void> CopyResource2;
        /// <summary>
        /// The two trailing uints are the source row pitch and depth pitch in bytes. A null box
        /// updates the entire subresource.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Resource*, uint, D3D11_BOX*, void*, uint, uint, void> UpdateSubresource2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Buffer*, uint, ID3D11UnorderedAccessView*, void> CopyStructureCount2;
        /// <summary>
        /// The float* must point to four color components (red, green, blue, alpha).
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11RenderTargetView*, float*, void> ClearRenderTargetView2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11UnorderedAccessView*, uint*, void> ClearUnorderedAccessViewUint2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11UnorderedAccessView*, float*, void> ClearUnorderedAccessViewFloat2;
        /// <summary>
        /// The uint selects depth and/or stencil clearing, followed by the depth value as a float
        /// and the stencil value as a byte.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11DepthStencilView*, uint, float, byte, void> ClearDepthStencilView2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11ShaderResourceView*, void> GenerateMips2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Resource*, float, void> SetResourceMinLOD2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Resource*, float> GetResourceMinLOD2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Resource*, uint, ID3D11Resource*, uint, DXGI_FORMAT, void> ResolveSubresource2;
        /// <summary>
        /// The BOOL chooses whether the context's own state is restored after the command list
        /// runs.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11CommandList*, BOOL, void> ExecuteCommandList2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11ShaderResourceView**, void> HSSetShaderResources2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11HullShader*, ID3D11ClassInstance**, uint, void> HSSetShader2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11SamplerState**, void> HSSetSamplers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, void> HSSetConstantBuffers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11ShaderResourceView**, void> DSSetShaderResources2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11DomainShader*, ID3D11ClassInstance**, uint, void> DSSetShader2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11SamplerState**, void> DSSetSamplers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, void> DSSetConstantBuffers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11ShaderResourceView**, void> CSSetShaderResources2;
        /// <summary>
        /// The uint* holds per-view initial counter values. An entry of 0xFFFFFFFF keeps the
        /// counter's current value.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11UnorderedAccessView**, uint*, void> CSSetUnorderedAccessViews2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11ComputeShader*, ID3D11ClassInstance**, uint, void> CSSetShader2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11SamplerState**, void> CSSetSamplers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, void> CSSetConstantBuffers2;
        /// <summary>
        /// The getter slots from here on write interface pointers that carry an added reference.
        /// Each non-null pointer returned must be released by the caller.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, void> VSGetConstantBuffers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11ShaderResourceView**, void> PSGetShaderResources2;
        /// <summary>
        /// The uint* is in/out. It takes the capacity of the class-instance array and returns the
        /// number of instances written.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11PixelShader**, ID3D11ClassInstance**, uint*, void> PSGetShader2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11SamplerState**, void> PSGetSamplers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11VertexShader**, ID3D11ClassInstance**, uint*, void> VSGetShader2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, void> PSGetConstantBuffers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11InputLayout**, void> IAGetInputLayout2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, uint*, uint*, void> IAGetVertexBuffers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Buffer**, DXGI_FORMAT*, uint*, void> IAGetIndexBuffer2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, void> GSGetConstantBuffers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11GeometryShader**, ID3D11ClassInstance**, uint*, void> GSGetShader2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, Windows.Win32.Graphics.Direct3D.D3D_PRIMITIVE_TOPOLOGY*, void> IAGetPrimitiveTopology2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11ShaderResourceView**, void> VSGetShaderResources2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11SamplerState**, void> VSGetSamplers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Predicate**, BOOL*, void> GetPredication2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11ShaderResourceView**, void> GSGetShaderResources2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11SamplerState**, void> GSGetSamplers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, ID3D11RenderTargetView**, ID3D11DepthStencilView**, void> OMGetRenderTargets2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, ID3D11RenderTargetView**, ID3D11DepthStencilView**, uint, uint, ID3D11UnorderedAccessView**, void> OMGetRenderTargetsAndUnorderedAccessViews2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11BlendState**, float*, uint*, void> OMGetBlendState2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11DepthStencilState**, uint*, void> OMGetDepthStencilState2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, ID3D11Buffer**, void> SOGetTargets2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11RasterizerState**, void> RSGetState2;
        /// <summary>
        /// The uint* is in/out here too. With a null array, it returns only how many viewports are
        /// bound.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint*, D3D11_VIEWPORT*, void> RSGetViewports2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint*, RECT*, void> RSGetScissorRects2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11ShaderResourceView**, void> HSGetShaderResources2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11HullShader**, ID3D11ClassInstance**, uint*, void> HSGetShader2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11SamplerState**, void> HSGetSamplers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, void> HSGetConstantBuffers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11ShaderResourceView**, void> DSGetShaderResources2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11DomainShader**, ID3D11ClassInstance**, uint*, void> DSGetShader2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11SamplerState**, void> DSGetSamplers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, void> DSGetConstantBuffers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11ShaderResourceView**, void> CSGetShaderResources2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11UnorderedAccessView**, void> CSGetUnorderedAccessViews2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11ComputeShader**, ID3D11ClassInstance**, uint*, void> CSGetShader2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11SamplerState**, void> CSGetSamplers2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, void> CSGetConstantBuffers2;
        /// <summary>
        /// ClearState resets bindings and pipeline state to defaults. Flush submits buffered
        /// commands to the GPU without waiting for them to finish.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, void> ClearState2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, void> Flush2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, D3D11_DEVICE_CONTEXT_TYPE> GetDeviceContextType;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint> GetContextFlags2;
        /// <summary>
        /// FinishCommandList returns an HRESULT and writes an owned command list. The BOOL decides
        /// whether the deferred context keeps its state or is reset.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, BOOL, ID3D11CommandList**, HRESULT> FinishCommandList2;
        /// <summary>
        /// The ID3D11DeviceContext1 additions begin here. This is slot index 115, at byte offset
        /// 920 on 64-bit, so every slot before it must keep its exact position. The extra trailing
        /// uint is the copy-flags value.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Resource*, uint, uint, uint, uint, ID3D11Resource*, uint, D3D11_BOX*, uint, void> CopySubresourceRegion1;
        /// <summary>
        /// This has the same shape as UpdateSubresource2 plus a trailing copy-flags uint.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Resource*, uint, D3D11_BOX*, void*, uint, uint, uint, void> UpdateSubresource1;
        /// <summary>
        /// The discard slots tell the driver that existing contents are no longer needed.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11Resource*, void> DiscardResource2;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11View*, void> DiscardView2;
        /// <summary>
        /// These variants add two parallel uint arrays: the first constant and the number of
        /// constants for each buffer. Both are counted in 16-byte shader constants and are expected
        /// in multiples of 16. For example, a first constant of 16 starts the binding 256 bytes
        /// into the buffer.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, uint*, uint*, void> VSSetConstantBuffers1;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, uint*, uint*, void> HSSetConstantBuffers1;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, uint*, uint*, void> DSSetConstantBuffers1;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, uint*, uint*, void> GSSetConstantBuffers1;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, uint*, uint*, void> PSSetConstantBuffers1;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, uint*, uint*, void> CSSetConstantBuffers1;
        /// <summary>
        /// The getter variants fill the same two arrays, so both must have room for the requested
        /// buffer count.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, uint*, uint*, void> VSGetConstantBuffers1;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, uint*, uint*, void> HSGetConstantBuffers1;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, uint*, uint*, void> DSGetConstantBuffers1;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, uint*, uint*, void> GSGetConstantBuffers1;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, uint*, uint*, void> PSGetConstantBuffers1;
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, uint, uint, ID3D11Buffer**, uint*, uint*, void> CSGetConstantBuffers1;
        /// <summary>
        /// This slot activates the given context state and writes the previously active state
        /// through the second pointer, which the caller then owns.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3DDeviceContextState*, ID3DDeviceContextState**, void> SwapDeviceContextState2;
        /// <summary>
        /// The float* points to four color components. The RECT array, with its count, limits the
        /// clear; a null array with a count of zero clears the whole view.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11View*, float*, RECT*, uint, void> ClearView2;
        /// <summary>
        /// This is the rectangle-limited form of view discard: an array of RECTs plus their count.
        /// It occupies the final slot, so the table ends here.
        /// </summary>
        internal delegate* unmanaged[Stdcall]<ID3D11DeviceContext1*, ID3D11View*, RECT*, uint, void> DiscardView1;
    }
}
