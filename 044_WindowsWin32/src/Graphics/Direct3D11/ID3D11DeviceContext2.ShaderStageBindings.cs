#pragma warning disable
namespace Windows.Win32.Graphics.Direct3D11
{
    internal partial struct ID3D11DeviceContext2 : IVTable<ID3D11DeviceContext2, ID3D11DeviceContext2.Vtbl>, IVTable, IComIID
    {
        /// <summary>
        /// <para>Binds an array of shader resources to the domain-shader stage.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void DSSetShaderResources(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumViews, [global::System.Runtime.InteropServices.Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.DSSetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Sets a domain-shader interface, together with an array of dynamic-class-linkage interfaces, to the device.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void DSSetShader(ID3D11DeviceContext2* pThis, [global::System.Runtime.InteropServices.Optional] ID3D11DomainShader* pDomainShader, [global::System.Runtime.InteropServices.Optional] ID3D11ClassInstance** ppClassInstances, uint NumClassInstances)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.DSSetShader(pDomainShader, ppClassInstances, NumClassInstances);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Binds an array of sampler states to the domain-shader stage.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void DSSetSamplers(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumSamplers, [global::System.Runtime.InteropServices.Optional] ID3D11SamplerState** ppSamplers)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.DSSetSamplers(StartSlot, NumSamplers, ppSamplers);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Sets an array of constant buffers to the domain-shader stage.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void DSSetConstantBuffers(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.DSSetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Binds an array of shader resources to the compute-shader stage.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void CSSetShaderResources(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumViews, [global::System.Runtime.InteropServices.Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.CSSetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Binds an array of unordered access views to the compute-shader stage.</para>
        /// </summary>
        internal unsafe void CSSetUnorderedAccessViews(uint StartSlot, ID3D11UnorderedAccessView** ppUnorderedAccessViews, global::System.ReadOnlySpan<uint> pUAVInitialCounts)
        {
            fixed (uint* pUAVInitialCountsLocal = &pUAVInitialCounts.GetPinnableReference())
            {
                this.CSSetUnorderedAccessViews(StartSlot, (uint)pUAVInitialCounts.Length, ppUnorderedAccessViews, pUAVInitialCountsLocal);
            }
        }

        /// <summary>
        /// <para>Binds an array of unordered access views to the compute-shader stage.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void CSSetUnorderedAccessViews(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumUAVs, [global::System.Runtime.InteropServices.Optional] ID3D11UnorderedAccessView** ppUnorderedAccessViews, [global::System.Runtime.InteropServices.Optional] uint* pUAVInitialCounts)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.CSSetUnorderedAccessViews(StartSlot, NumUAVs, ppUnorderedAccessViews, pUAVInitialCounts);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Sets a compute shader to the device.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void CSSetShader(ID3D11DeviceContext2* pThis, [global::System.Runtime.InteropServices.Optional] ID3D11ComputeShader* pComputeShader, [global::System.Runtime.InteropServices.Optional] ID3D11ClassInstance** ppClassInstances, uint NumClassInstances)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.CSSetShader(pComputeShader, ppClassInstances, NumClassInstances);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Binds an array of sampler states to the compute-shader stage.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void CSSetSamplers(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumSamplers, [global::System.Runtime.InteropServices.Optional] ID3D11SamplerState** ppSamplers)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.CSSetSamplers(StartSlot, NumSamplers, ppSamplers);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Sets an array of constant buffers to the compute-shader stage.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void CSSetConstantBuffers(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.CSSetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Gets the vertex-shader constant buffers.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void VSGetConstantBuffers(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.VSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Gets the pixel-shader resources.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void PSGetShaderResources(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumViews, [global::System.Runtime.InteropServices.Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.PSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Gets the pixel shader currently set on the device.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void PSGetShader(ID3D11DeviceContext2* pThis, ID3D11PixelShader** ppPixelShader, [global::System.Runtime.InteropServices.Optional] ID3D11ClassInstance** ppClassInstances, [global::System.Runtime.InteropServices.Optional] uint* pNumClassInstances)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.PSGetShader(ppPixelShader, ppClassInstances, pNumClassInstances);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Gets an array of sampler state interfaces from the pixel-shader stage.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void PSGetSamplers(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumSamplers, [global::System.Runtime.InteropServices.Optional] ID3D11SamplerState** ppSamplers)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.PSGetSamplers(StartSlot, NumSamplers, ppSamplers);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Gets the vertex shader currently set on the device.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void VSGetShader(ID3D11DeviceContext2* pThis, ID3D11VertexShader** ppVertexShader, [global::System.Runtime.InteropServices.Optional] ID3D11ClassInstance** ppClassInstances, [global::System.Runtime.InteropServices.Optional] uint* pNumClassInstances)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.VSGetShader(ppVertexShader, ppClassInstances, pNumClassInstances);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Gets the pixel-shader constant buffers.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void PSGetConstantBuffers(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.PSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Gets the input-layout object that is bound to the input-assembler stage.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void IAGetInputLayout(ID3D11DeviceContext2* pThis, ID3D11InputLayout** ppInputLayout)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.IAGetInputLayout(ppInputLayout);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Gets a pointer to the vertex buffers bound to the input-assembler stage.</para>
        /// </summary>
        internal unsafe void IAGetVertexBuffers(uint StartSlot, ID3D11Buffer** ppVertexBuffers, global::System.Span<uint> pStrides, global::System.Span<uint> pOffsets)
        {
            fixed (uint* pOffsetsLocal = &pOffsets.GetPinnableReference())
            {
                fixed (uint* pStridesLocal = &pStrides.GetPinnableReference())
                {
                    if (pStrides.Length != pOffsets.Length)
                    {
                        throw new global::System.ArgumentException();
                    }

                    this.IAGetVertexBuffers(StartSlot, (uint)pOffsets.Length, ppVertexBuffers, pStridesLocal, pOffsetsLocal);
                }
            }
        }

        /// <summary>
        /// <para>Gets a pointer to the vertex buffers bound to the input-assembler stage.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void IAGetVertexBuffers(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppVertexBuffers, [global::System.Runtime.InteropServices.Optional] uint* pStrides, [global::System.Runtime.InteropServices.Optional] uint* pOffsets)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.IAGetVertexBuffers(StartSlot, NumBuffers, ppVertexBuffers, pStrides, pOffsets);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Gets a pointer to the index buffer bound to the input-assembler stage.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void IAGetIndexBuffer(ID3D11DeviceContext2* pThis, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** pIndexBuffer, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT* Format, [global::System.Runtime.InteropServices.Optional] uint* Offset)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.IAGetIndexBuffer(pIndexBuffer, Format, Offset);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Gets the geometry-shader constant buffers.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void GSGetConstantBuffers(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.GSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Gets the geometry shader currently set on the device.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void GSGetShader(ID3D11DeviceContext2* pThis, ID3D11GeometryShader** ppGeometryShader, [global::System.Runtime.InteropServices.Optional] ID3D11ClassInstance** ppClassInstances, [global::System.Runtime.InteropServices.Optional] uint* pNumClassInstances)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.GSGetShader(ppGeometryShader, ppClassInstances, pNumClassInstances);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Gets information about the primitive type, and data order that describes input data for the input assembler stage.</para>
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void IAGetPrimitiveTopology(out global::Windows.Win32.Graphics.Direct3D.D3D_PRIMITIVE_TOPOLOGY pTopology)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D.D3D_PRIMITIVE_TOPOLOGY* pTopologyLocal = &pTopology)
            {
                this.IAGetPrimitiveTopology(pTopologyLocal);
            }
        }

        /// <summary>
        /// <para>Gets information about the primitive type, and data order that describes input data for the input assembler stage.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void IAGetPrimitiveTopology(ID3D11DeviceContext2* pThis, global::Windows.Win32.Graphics.Direct3D.D3D_PRIMITIVE_TOPOLOGY* pTopology)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.IAGetPrimitiveTopology(pTopology);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Gets the vertex-shader resources.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void VSGetShaderResources(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumViews, [global::System.Runtime.InteropServices.Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.VSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Gets an array of sampler state interfaces from the vertex-shader stage.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void VSGetSamplers(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumSamplers, [global::System.Runtime.InteropServices.Optional] ID3D11SamplerState** ppSamplers)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.VSGetSamplers(StartSlot, NumSamplers, ppSamplers);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Gets the predicate for drawing predicated.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void GetPredication(ID3D11DeviceContext2* pThis, [global::System.Runtime.InteropServices.Optional] ID3D11Predicate** ppPredicate, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Foundation.BOOL* pPredicateValue)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.GetPredication(ppPredicate, pPredicateValue);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Gets the geometry-shader resources.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void GSGetShaderResources(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumViews, [global::System.Runtime.InteropServices.Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.GSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Gets an array of sampler state interfaces from the geometry-shader stage.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void GSGetSamplers(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumSamplers, [global::System.Runtime.InteropServices.Optional] ID3D11SamplerState** ppSamplers)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.GSGetSamplers(StartSlot, NumSamplers, ppSamplers);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Gets the render targets bound to the output-merger stage.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void OMGetRenderTargets(ID3D11DeviceContext2* pThis, uint NumViews, [global::System.Runtime.InteropServices.Optional] ID3D11RenderTargetView** ppRenderTargetViews, [global::System.Runtime.InteropServices.Optional] ID3D11DepthStencilView** ppDepthStencilView)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.OMGetRenderTargets(NumViews, ppRenderTargetViews, ppDepthStencilView);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Gets the render targets and unordered access views bound to the output-merger stage.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void OMGetRenderTargetsAndUnorderedAccessViews(ID3D11DeviceContext2* pThis, uint NumRTVs, [global::System.Runtime.InteropServices.Optional] ID3D11RenderTargetView** ppRenderTargetViews, [global::System.Runtime.InteropServices.Optional] ID3D11DepthStencilView** ppDepthStencilView, uint UAVStartSlot, uint NumUAVs, [global::System.Runtime.InteropServices.Optional] ID3D11UnorderedAccessView** ppUnorderedAccessViews)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.OMGetRenderTargetsAndUnorderedAccessViews(NumRTVs, ppRenderTargetViews, ppDepthStencilView, UAVStartSlot, NumUAVs, ppUnorderedAccessViews);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// <para>Gets the blend state of the output-merger stage.</para>
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void OMGetBlendState(ID3D11BlendState** ppBlendState, global::System.Span<float> BlendFactor, uint* pSampleMask)
        {
            fixed (float* BlendFactorLocal = &BlendFactor.GetPinnableReference())
            {
                if (BlendFactor.Length < 4)
                {
                    throw new global::System.ArgumentException();
                }

                this.OMGetBlendState(ppBlendState, BlendFactorLocal, pSampleMask);
            }
        }

        /// <summary>
        /// <para>Gets the blend state of the output-merger stage.</para>
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void OMGetBlendState(ID3D11DeviceContext2* pThis, [global::System.Runtime.InteropServices.Optional] ID3D11BlendState** ppBlendState, [global::System.Runtime.InteropServices.Optional] float* BlendFactor, [global::System.Runtime.InteropServices.Optional] uint* pSampleMask)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out ID3D11DeviceContext2.Interface __object);
                hr.ThrowOnFailure();
                __object.OMGetBlendState(ppBlendState, BlendFactor, pSampleMask);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }
    }
}
