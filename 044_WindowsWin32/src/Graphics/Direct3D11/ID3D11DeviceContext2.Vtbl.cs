/*
 * Gives C# a typed view of the COM method table of a Direct3D 11.2 device context. Each native
 * method can be called by reading the function pointer from its slot and passing the interface
 * pointer as the first argument. Fields follow slot order: slots 1–3 are IUnknown, 4–7
 * ID3D11DeviceChild, 8–115 ID3D11DeviceContext, 116–134 ID3D11DeviceContext1 and 135–144
 * ID3D11DeviceContext2. The struct holds no state of its own. The order of the fields is the whole
 * contract: adding, removing or reordering one shifts every later slot, so calls would land on the
 * wrong native method.
 */
using System;
using System.Runtime.InteropServices;

namespace Windows.Win32.Graphics.Direct3D11
{
    [global::System.Runtime.InteropServices.Guid("420D5B32-B90C-4DA4-BEF0-359F6A24A83A")]
    [global::System.Runtime.Versioning.SupportedOSPlatform("windows8.1")]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal unsafe partial struct ID3D11DeviceContext2 : IVTable<ID3D11DeviceContext2, ID3D11DeviceContext2.Vtbl>, IVTable, IComIID
    {
        /// <summary>
        /// Every field is one pointer wide and struct layout is sequential, so field n sits at byte
        /// offset (n − 1) × pointer size. On 64-bit Windows QueryInterface_1 is at 0, Release_3 at
        /// 16 and EndEvent_144 at 143 × 8 = 1144. The numeric suffix is the one-based slot. It also
        /// keeps every name distinct, as with DiscardView_119 versus DiscardView1_134, and
        /// GetType_113 versus object.GetType.
        /// </summary>
        internal struct Vtbl
        {
            /// <summary>
            /// The IID is passed by pointer and the found interface is written through the void**
            /// out argument. A failing HRESULT means the object does not expose that interface.
            /// Stdcall only matters on 32-bit x86; on x64 there is a single calling convention.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, global::System.Guid*, void**, Windows.Win32.Foundation.HRESULT> QueryInterface_1;
            /// <summary>
            /// AddRef and Release return the new reference count. Each reference taken, whether
            /// through AddRef or handed back by a getter below, needs exactly one matching Release.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint> AddRef_2;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint> Release_3;
            /// <summary>
            /// Writes the device that created this context to the out pointer with a reference
            /// added, which the caller must release.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Device**, void> GetDevice_4;
            /// <summary>
            /// Data is keyed by the Guid. The uint* is in/out: on entry it holds the capacity of
            /// the buffer in bytes, and on return the number of bytes the entry holds.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, global::System.Guid*, uint*, void*, Windows.Win32.Foundation.HRESULT> GetPrivateData_5;
            /// <summary>
            /// Stores the given number of bytes from the void* under the Guid, replacing any
            /// earlier entry with that key.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, global::System.Guid*, uint, void*, Windows.Win32.Foundation.HRESULT> SetPrivateData_6;
            /// <summary>
            /// Stores an interface pointer instead of raw bytes under the Guid, so the context
            /// keeps a reference to it.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, global::System.Guid*, Windows.Win32.System.Com.IUnknown*, Windows.Win32.Foundation.HRESULT> SetPrivateDataInterface_7;
            /// <summary>
            /// Slot-range setters share one shape: start slot, count, then an array of that many
            /// pointers. Start slot 2 with count 3 binds slots 2, 3 and 4 and leaves other slots as
            /// they were; a null entry unbinds its slot.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, void> VSSetConstantBuffers_8;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView**, void> PSSetShaderResources_9;
            /// <summary>
            /// Shader setters take the shader, an array of class instances and the length of that
            /// array, which is 0 when no instances are used. A null shader unbinds the stage.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11PixelShader*, Windows.Win32.Graphics.Direct3D11.ID3D11ClassInstance**, uint, void> PSSetShader_10;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11SamplerState**, void> PSSetSamplers_11;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11VertexShader*, Windows.Win32.Graphics.Direct3D11.ID3D11ClassInstance**, uint, void> VSSetShader_12;
            /// <summary>
            /// Arguments are index count, start index, then a signed base vertex added to each
            /// fetched index. With base 100, index 3 reads vertex 103. The int type lets the base
            /// move backwards through a shared vertex buffer.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, int, void> DrawIndexed_13;
            /// <summary>
            /// Arguments are vertex count and start vertex; no index buffer is read.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, void> Draw_14;
            /// <summary>
            /// Arguments are resource, subresource index, map type, map flags and an out struct
            /// receiving the data pointer and its row and depth pitch. A successful map must be
            /// followed by Unmap_16 on the same resource and subresource before the GPU uses it.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Resource*, uint, Windows.Win32.Graphics.Direct3D11.D3D11_MAP, uint, Windows.Win32.Graphics.Direct3D11.D3D11_MAPPED_SUBRESOURCE*, Windows.Win32.Foundation.HRESULT> Map_15;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Resource*, uint, void> Unmap_16;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, void> PSSetConstantBuffers_17;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11InputLayout*, void> IASetInputLayout_18;
            /// <summary>
            /// Strides and offsets are parallel arrays with one entry per buffer. A vertex of
            /// float3 position, float3 normal and float2 texture coordinate gives stride 12 + 12 +
            /// 8 = 32 bytes.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, uint*, uint*, void> IASetVertexBuffers_19;
            /// <summary>
            /// The uint is a byte offset into the buffer. With a 16-bit index format, an offset of
            /// 12 makes drawing start at index 6.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer*, Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT, uint, void> IASetIndexBuffer_20;
            /// <summary>
            /// Order is index count per instance, instance count, start index, signed base vertex,
            /// start instance. DrawInstanced_22 drops the index arguments and keeps vertex count,
            /// instance count, start vertex and start instance.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, uint, int, uint, void> DrawIndexedInstanced_21;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, uint, uint, void> DrawInstanced_22;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, void> GSSetConstantBuffers_23;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11GeometryShader*, Windows.Win32.Graphics.Direct3D11.ID3D11ClassInstance**, uint, void> GSSetShader_24;
            /// <summary>
            /// Topology is set alone, separate from the input layout and buffers. All three must
            /// agree before a draw.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D.D3D_PRIMITIVE_TOPOLOGY, void> IASetPrimitiveTopology_25;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView**, void> VSSetShaderResources_26;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11SamplerState**, void> VSSetSamplers_27;
            /// <summary>
            /// Begin_28 and End_29 bracket the commands a query measures; some query kinds use
            /// End_29 only. GetData_30 then polls with output buffer, its size in bytes and flags,
            /// returning S_FALSE until the result is ready.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Asynchronous*, void> Begin_28;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Asynchronous*, void> End_29;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Asynchronous*, void*, uint, uint, Windows.Win32.Foundation.HRESULT> GetData_30;
            /// <summary>
            /// Binds a predicate and the BOOL value that, when the predicate matches it, makes
            /// following rendering commands be skipped. A null predicate turns predication off.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Predicate*, Windows.Win32.Foundation.BOOL, void> SetPredication_31;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView**, void> GSSetShaderResources_32;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11SamplerState**, void> GSSetSamplers_33;
            /// <summary>
            /// The count comes before the array of render target views. The depth-stencil view is a
            /// single pointer and may be null to bind none.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, Windows.Win32.Graphics.Direct3D11.ID3D11RenderTargetView**, Windows.Win32.Graphics.Direct3D11.ID3D11DepthStencilView*, void> OMSetRenderTargets_34;
            /// <summary>
            /// Extends the previous slot with a UAV start slot, a UAV count, the UAV array and a
            /// parallel array of initial append/consume counter values.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, Windows.Win32.Graphics.Direct3D11.ID3D11RenderTargetView**, Windows.Win32.Graphics.Direct3D11.ID3D11DepthStencilView*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11UnorderedAccessView**, uint*, void> OMSetRenderTargetsAndUnorderedAccessViews_35;
            /// <summary>
            /// The float* points to four blend factors in RGBA order, and null means all ones. The
            /// trailing uint is the sample mask.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11BlendState*, float*, uint, void> OMSetBlendState_36;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11DepthStencilState*, uint, void> OMSetDepthStencilState_37;
            /// <summary>
            /// Count, then buffers and a parallel array of byte offsets at which stream output
            /// begins writing into each buffer.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, uint*, void> SOSetTargets_38;
            /// <summary>
            /// Takes no counts: the vertex count comes from data previously written by stream
            /// output.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, void> DrawAuto_39;
            /// <summary>
            /// Indirect draws read their arguments from a GPU buffer at an aligned byte offset.
            /// DrawIndexedInstancedIndirect_40 reads five uints (20 bytes),
            /// DrawInstancedIndirect_41 reads four (16 bytes) and DispatchIndirect_43 reads three
            /// (12 bytes).
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer*, uint, void> DrawIndexedInstancedIndirect_40;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer*, uint, void> DrawInstancedIndirect_41;
            /// <summary>
            /// Counts are thread groups, not threads. A 1920×1080 image with 8×8 groups needs 240 ×
            /// 135 × 1.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, uint, void> Dispatch_42;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer*, uint, void> DispatchIndirect_43;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState*, void> RSSetState_44;
            /// <summary>
            /// Count first, then an array of that many viewports. RSSetScissorRects_46 uses the
            /// same count-then-array form with RECTs.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, Windows.Win32.Graphics.Direct3D11.D3D11_VIEWPORT*, void> RSSetViewports_45;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, Windows.Win32.Foundation.RECT*, void> RSSetScissorRects_46;
            /// <summary>
            /// Order is destination, destination subresource, destination X/Y/Z, source, source
            /// subresource and an optional box, where null copies the whole subresource. A
            /// subresource index is mip level + array slice × mip count; mip 2 of slice 1 with 5
            /// mips is 2 + 1 × 5 = 7.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Resource*, uint, uint, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Resource*, uint, Windows.Win32.Graphics.Direct3D11.D3D11_BOX*, void> CopySubresourceRegion_47;
            /// <summary>
            /// Copies whole resources. The two must be different and have matching size and
            /// compatible format.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Resource*, Windows.Win32.Graphics.Direct3D11.ID3D11Resource*, void> CopyResource_48;
            /// <summary>
            /// Box, source data, row pitch, depth pitch. A 256-pixel-wide 4-byte-per-pixel texture
            /// has row pitch 1024, and 256 such rows give depth pitch 262144.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Resource*, uint, Windows.Win32.Graphics.Direct3D11.D3D11_BOX*, void*, uint, uint, void> UpdateSubresource_49;
            /// <summary>
            /// Writes the hidden counter of the UAV as a uint into the destination buffer at the
            /// given aligned byte offset.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer*, uint, Windows.Win32.Graphics.Direct3D11.ID3D11UnorderedAccessView*, void> CopyStructureCount_50;
            /// <summary>
            /// The float* points to four RGBA values. The two UAV clears below also read four
            /// values, as uint or as float.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11RenderTargetView*, float*, void> ClearRenderTargetView_51;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11UnorderedAccessView*, uint*, void> ClearUnorderedAccessViewUint_52;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11UnorderedAccessView*, float*, void> ClearUnorderedAccessViewFloat_53;
            /// <summary>
            /// The uint holds flags choosing depth, stencil or both. The float is the depth value
            /// and the byte the stencil value.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11DepthStencilView*, uint, float, byte, void> ClearDepthStencilView_54;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView*, void> GenerateMips_55;
            /// <summary>
            /// The getter returns the float directly with no HRESULT, so there is no failure code
            /// to check.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Resource*, float, void> SetResourceMinLOD_56;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Resource*, float> GetResourceMinLOD_57;
            /// <summary>
            /// Destination, destination subresource, source, source subresource, then the format
            /// used to resolve a multisampled source into a single-sample destination.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Resource*, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Resource*, uint, Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT, void> ResolveSubresource_58;
            /// <summary>
            /// Plays a command list recorded on a deferred context and closed by
            /// FinishCommandList_115. The BOOL chooses whether the context's prior state is
            /// restored afterwards.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11CommandList*, Windows.Win32.Foundation.BOOL, void> ExecuteCommandList_59;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView**, void> HSSetShaderResources_60;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11HullShader*, Windows.Win32.Graphics.Direct3D11.ID3D11ClassInstance**, uint, void> HSSetShader_61;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11SamplerState**, void> HSSetSamplers_62;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, void> HSSetConstantBuffers_63;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView**, void> DSSetShaderResources_64;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11DomainShader*, Windows.Win32.Graphics.Direct3D11.ID3D11ClassInstance**, uint, void> DSSetShader_65;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11SamplerState**, void> DSSetSamplers_66;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, void> DSSetConstantBuffers_67;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView**, void> CSSetShaderResources_68;
            /// <summary>
            /// The trailing uint* gives initial append/consume counters per UAV; 0xFFFFFFFF keeps
            /// the current counter value.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11UnorderedAccessView**, uint*, void> CSSetUnorderedAccessViews_69;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11ComputeShader*, Windows.Win32.Graphics.Direct3D11.ID3D11ClassInstance**, uint, void> CSSetShader_70;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11SamplerState**, void> CSSetSamplers_71;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, void> CSSetConstantBuffers_72;
            /// <summary>
            /// Slot-range getters fill a caller-supplied array of the given count. Empty slots come
            /// back null, and each returned interface carries a reference the caller must release.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, void> VSGetConstantBuffers_73;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView**, void> PSGetShaderResources_74;
            /// <summary>
            /// Shader getters write the shader and fill the class-instance array. The uint* is
            /// in/out, giving the array capacity on entry and the number written on return.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11PixelShader**, Windows.Win32.Graphics.Direct3D11.ID3D11ClassInstance**, uint*, void> PSGetShader_75;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11SamplerState**, void> PSGetSamplers_76;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11VertexShader**, Windows.Win32.Graphics.Direct3D11.ID3D11ClassInstance**, uint*, void> VSGetShader_77;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, void> PSGetConstantBuffers_78;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11InputLayout**, void> IAGetInputLayout_79;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, uint*, uint*, void> IAGetVertexBuffers_80;
            /// <summary>
            /// Writes three outputs: the bound index buffer, its format and its byte offset.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT*, uint*, void> IAGetIndexBuffer_81;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, void> GSGetConstantBuffers_82;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11GeometryShader**, Windows.Win32.Graphics.Direct3D11.ID3D11ClassInstance**, uint*, void> GSGetShader_83;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D.D3D_PRIMITIVE_TOPOLOGY*, void> IAGetPrimitiveTopology_84;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView**, void> VSGetShaderResources_85;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11SamplerState**, void> VSGetSamplers_86;
            /// <summary>
            /// Writes the bound predicate, with a reference added, and the BOOL value set with
            /// SetPredication_31.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Predicate**, Windows.Win32.Foundation.BOOL*, void> GetPredication_87;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView**, void> GSGetShaderResources_88;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11SamplerState**, void> GSGetSamplers_89;
            /// <summary>
            /// The count says how many render target views to read. The depth-stencil view comes
            /// back through its own out pointer.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, Windows.Win32.Graphics.Direct3D11.ID3D11RenderTargetView**, Windows.Win32.Graphics.Direct3D11.ID3D11DepthStencilView**, void> OMGetRenderTargets_90;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, Windows.Win32.Graphics.Direct3D11.ID3D11RenderTargetView**, Windows.Win32.Graphics.Direct3D11.ID3D11DepthStencilView**, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11UnorderedAccessView**, void> OMGetRenderTargetsAndUnorderedAccessViews_91;
            /// <summary>
            /// The float* receives four blend factors and the uint* the sample mask.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11BlendState**, float*, uint*, void> OMGetBlendState_92;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11DepthStencilState**, uint*, void> OMGetDepthStencilState_93;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, void> SOGetTargets_94;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState**, void> RSGetState_95;
            /// <summary>
            /// The uint* is in/out. Passing a null array makes the call report how many viewports
            /// are bound; the scissor-rect getter behaves the same way.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint*, Windows.Win32.Graphics.Direct3D11.D3D11_VIEWPORT*, void> RSGetViewports_96;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint*, Windows.Win32.Foundation.RECT*, void> RSGetScissorRects_97;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView**, void> HSGetShaderResources_98;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11HullShader**, Windows.Win32.Graphics.Direct3D11.ID3D11ClassInstance**, uint*, void> HSGetShader_99;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11SamplerState**, void> HSGetSamplers_100;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, void> HSGetConstantBuffers_101;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView**, void> DSGetShaderResources_102;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11DomainShader**, Windows.Win32.Graphics.Direct3D11.ID3D11ClassInstance**, uint*, void> DSGetShader_103;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11SamplerState**, void> DSGetSamplers_104;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, void> DSGetConstantBuffers_105;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView**, void> CSGetShaderResources_106;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11UnorderedAccessView**, void> CSGetUnorderedAccessViews_107;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11ComputeShader**, Windows.Win32.Graphics.Direct3D11.ID3D11ClassInstance**, uint*, void> CSGetShader_108;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11SamplerState**, void> CSGetSamplers_109;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, void> CSGetConstantBuffers_110;
            /// <summary>
            /// Unbinds everything and restores default state on this context. Flush_112 submits
            /// queued commands to the GPU without waiting for them to finish.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, void> ClearState_111;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, void> Flush_112;
            /// <summary>
            /// Returns whether this is an immediate or a deferred context. The name suffix keeps it
            /// apart from object.GetType.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.D3D11_DEVICE_CONTEXT_TYPE> GetType_113;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint> GetContextFlags_114;
            /// <summary>
            /// Closes recording on a deferred context and writes the command list out. The BOOL
            /// controls whether the deferred context keeps its state for further recording or is
            /// reset.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Foundation.BOOL, Windows.Win32.Graphics.Direct3D11.ID3D11CommandList**, Windows.Win32.Foundation.HRESULT> FinishCommandList_115;
            /// <summary>
            /// Same arguments as CopySubresourceRegion_47 plus trailing copy flags;
            /// UpdateSubresource1_117 likewise extends UpdateSubresource_49 with flags.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Resource*, uint, uint, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Resource*, uint, Windows.Win32.Graphics.Direct3D11.D3D11_BOX*, uint, void> CopySubresourceRegion1_116;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Resource*, uint, Windows.Win32.Graphics.Direct3D11.D3D11_BOX*, void*, uint, uint, uint, void> UpdateSubresource1_117;
            /// <summary>
            /// Discarding tells the driver the current contents are no longer needed, so later
            /// reads of that data are undefined until it is written again.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Resource*, void> DiscardResource_118;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11View*, void> DiscardView_119;
            /// <summary>
            /// Each "1" setter adds two arrays, each with one entry per buffer: first constant and
            /// constant count, both measured in 16-byte constants. A first constant of 16 starts
            /// the view at byte 16 × 16 = 256 of the buffer.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, uint*, uint*, void> VSSetConstantBuffers1_120;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, uint*, uint*, void> HSSetConstantBuffers1_121;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, uint*, uint*, void> DSSetConstantBuffers1_122;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, uint*, uint*, void> GSSetConstantBuffers1_123;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, uint*, uint*, void> PSSetConstantBuffers1_124;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, uint*, uint*, void> CSSetConstantBuffers1_125;
            /// <summary>
            /// Getters for the constant-buffer ranges fill the same two arrays alongside the
            /// buffers.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, uint*, uint*, void> VSGetConstantBuffers1_126;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, uint*, uint*, void> HSGetConstantBuffers1_127;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, uint*, uint*, void> DSGetConstantBuffers1_128;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, uint*, uint*, void> GSGetConstantBuffers1_129;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, uint*, uint*, void> PSGetConstantBuffers1_130;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, uint, uint, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer**, uint*, uint*, void> CSGetConstantBuffers1_131;
            /// <summary>
            /// Makes the given state object active and writes the previously active one to the out
            /// pointer, so swapping back restores it.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3DDeviceContextState*, Windows.Win32.Graphics.Direct3D11.ID3DDeviceContextState**, void> SwapDeviceContextState_132;
            /// <summary>
            /// View, four color values, an array of rectangles and its count. A count of 0 clears
            /// the whole view.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11View*, float*, Windows.Win32.Foundation.RECT*, uint, void> ClearView_133;
            /// <summary>
            /// Like DiscardView_119 but limited to the given rectangles; a count of 0 covers the
            /// whole view.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11View*, Windows.Win32.Foundation.RECT*, uint, void> DiscardView1_134;
            /// <summary>
            /// Maps tiled-resource regions to tiles in a tile pool buffer. It takes region
            /// coordinates and sizes per region, then per range the flags, start offsets in the
            /// pool and tile counts, plus overall flags.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Resource*, uint, Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE*, Windows.Win32.Graphics.Direct3D11.D3D11_TILE_REGION_SIZE*, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer*, uint, uint*, uint*, uint*, uint, Windows.Win32.Foundation.HRESULT> UpdateTileMappings_135;
            /// <summary>
            /// Copies mappings from a source region to a destination region of the given size,
            /// rather than copying tile data.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Resource*, Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE*, Windows.Win32.Graphics.Direct3D11.ID3D11Resource*, Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE*, Windows.Win32.Graphics.Direct3D11.D3D11_TILE_REGION_SIZE*, uint, Windows.Win32.Foundation.HRESULT> CopyTileMappings_136;
            /// <summary>
            /// Copies tile contents between a tiled resource and a buffer. The ulong is a byte
            /// offset in the buffer; at 64 KB per tile, four tiles span 262144 bytes. The uint
            /// flags choose the direction.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Resource*, Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE*, Windows.Win32.Graphics.Direct3D11.D3D11_TILE_REGION_SIZE*, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer*, ulong, uint, void> CopyTiles_137;
            /// <summary>
            /// Copies tile contents from CPU memory at the void* into the given region.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Resource*, Windows.Win32.Graphics.Direct3D11.D3D11_TILED_RESOURCE_COORDINATE*, Windows.Win32.Graphics.Direct3D11.D3D11_TILE_REGION_SIZE*, void*, uint, void> UpdateTiles_138;
            /// <summary>
            /// Takes the new pool size in bytes as a ulong, which must be a multiple of the 64 KB
            /// tile size.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11Buffer*, ulong, Windows.Win32.Foundation.HRESULT> ResizeTilePool_139;
            /// <summary>
            /// Orders GPU accesses: work touching the first device child completes before work
            /// touching the second.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Graphics.Direct3D11.ID3D11DeviceChild*, Windows.Win32.Graphics.Direct3D11.ID3D11DeviceChild*, void> TiledResourceBarrier_140;
            /// <summary>
            /// Returns a BOOL instead of an HRESULT, so callers can skip building marker strings
            /// when annotation is off.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Foundation.BOOL> IsAnnotationEnabled_141;
            /// <summary>
            /// Takes a wide-string label and an int value recorded alongside it.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Foundation.PCWSTR, int, void> SetMarkerInt_142;
            /// <summary>
            /// Opens a named event that must be closed by EndEvent_144 on the same context. Events
            /// nest, and each EndEvent_144 closes the most recent open one.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, Windows.Win32.Foundation.PCWSTR, int, void> BeginEventInt_143;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11DeviceContext2*, void> EndEvent_144;
        }
    }
}
