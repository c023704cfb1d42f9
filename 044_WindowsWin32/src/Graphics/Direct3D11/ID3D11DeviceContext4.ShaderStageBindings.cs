/*
 * Supplies the native entry points through which unmanaged callers reach a managed implementation
 * of ID3D11DeviceContext4, plus a few span and out-parameter helpers for managed callers. Each
 * static method marked UnmanagedCallersOnly with stdcall receives the native object pointer pThis,
 * uses ComHelpers.UnwrapCCW to recover the managed Interface implementation behind it, and
 * forwards its remaining arguments unchanged. A failed unwrap, reported as an HRESULT, is turned
 * into an exception by ThrowOnFailure. Any exception from unwrapping or from the forwarded call
 * ends the process through Environment.FailFast, because these methods return void and have no
 * HRESULT to carry an error back. The internal instance helpers pin managed spans or out variables
 * and hand raw pointers, with counts taken from span lengths, to the pointer-taking overloads.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Direct3D;
using Windows.Win32.Graphics.Dxgi.Common;

#pragma warning disable CS1591

#nullable enable
namespace Windows.Win32.Graphics.Direct3D11
{
    internal unsafe partial struct ID3D11DeviceContext4
        : IVTable<ID3D11DeviceContext4, ID3D11DeviceContext4.Vtbl>,
        IComIID
    {
        /// <summary>
        /// Native code calls this through a function pointer, so as an UnmanagedCallersOnly method
        /// it must be static, take pThis explicitly and use only blittable arguments. NumViews and
        /// the view array are passed through with no bounds check here, so matching the count to
        /// the array falls to the caller and the implementation.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void DSSetShaderResources(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                // UnwrapCCW looks up the managed object that pThis stands for. If that lookup
                // fails, ThrowOnFailure raises an exception that lands in the catch below, so a
                // pThis that cannot be unwrapped never reaches the forwarded call.
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.DSSetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                // An exception must not propagate out of an UnmanagedCallersOnly method, and the
                // void return leaves no HRESULT to report failure. The process is therefore
                // terminated, with the exception attached so it shows up in crash diagnostics.
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                // FailFast does not return, so this rethrow never runs.
                throw;
            }
        }

        /// <summary>
        /// The domain shader pointer may be null and is forwarded as is, together with the
        /// class-instance array and its count. NumClassInstances is not compared against the array
        /// here.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void DSSetShader(ID3D11DeviceContext4* pThis, [Optional] ID3D11DomainShader* pDomainShader, [Optional] ID3D11ClassInstance** ppClassInstances, uint NumClassInstances)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.DSSetShader(pDomainShader, ppClassInstances, NumClassInstances);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Forwards the sampler range that starts at StartSlot and spans NumSamplers entries. A
        /// null ppSamplers is passed on as null rather than rejected at this layer.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void DSSetSamplers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.DSSetSamplers(StartSlot, NumSamplers, ppSamplers);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Forwards the constant-buffer range unchanged. StartSlot plus NumBuffers is not
        /// range-checked or overflow-checked here, so an out-of-range request is left to the
        /// implementation to handle.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void DSSetConstantBuffers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.DSSetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Compute-stage counterpart of the shader-resource setter above, with the same unwrap,
        /// forward and fail-fast sequence and the same unchecked slot range.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void CSSetShaderResources(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.CSSetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Pins the span and derives NumUAVs from its length, so the initial-count array and the
        /// UAV count cannot disagree. For example, a span of three counts sends NumUAVs = 3 with
        /// StartSlot unchanged, and an empty span sends 0. ppUnorderedAccessViews gets no length
        /// check, so it must point to at least as many entries as the span holds.
        /// </summary>
        internal unsafe void CSSetUnorderedAccessViews(uint StartSlot, ID3D11UnorderedAccessView** ppUnorderedAccessViews, ReadOnlySpan<uint> pUAVInitialCounts)
        {
            fixed (uint* _pUAVInitialCounts = &MemoryMarshal.GetReference(pUAVInitialCounts))
            {
                this.CSSetUnorderedAccessViews(StartSlot, (uint)pUAVInitialCounts.Length, ppUnorderedAccessViews, _pUAVInitialCounts);
            }
        }

        /// <summary>
        /// Native callers supply NumUAVs explicitly here, unlike the span helper above, which
        /// computes it. Both array pointers are optional and forwarded exactly as given.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void CSSetUnorderedAccessViews(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumUAVs, [Optional] ID3D11UnorderedAccessView** ppUnorderedAccessViews, [Optional] uint* pUAVInitialCounts)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.CSSetUnorderedAccessViews(StartSlot, NumUAVs, ppUnorderedAccessViews, pUAVInitialCounts);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Forwards the compute shader, which may be null, with its class-instance array and count.
        /// No validation happens before the call.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void CSSetShader(ID3D11DeviceContext4* pThis, [Optional] ID3D11ComputeShader* pComputeShader, [Optional] ID3D11ClassInstance** ppClassInstances, uint NumClassInstances)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.CSSetShader(pComputeShader, ppClassInstances, NumClassInstances);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Compute-stage sampler setter. The slot range and the possibly null array go to the
        /// implementation untouched.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void CSSetSamplers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.CSSetSamplers(StartSlot, NumSamplers, ppSamplers);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Compute-stage constant-buffer setter with the same pass-through behaviour as the
        /// domain-stage one above.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void CSSetConstantBuffers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.CSSetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Getter entry point. The output array belongs to the native caller and is handed on with
        /// StartSlot and NumBuffers, so the implementation can fill that range. The caller must
        /// size the array for NumBuffers entries.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void VSGetConstantBuffers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.VSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Hands the caller's output array for pixel-stage shader-resource views to the
        /// implementation with the requested slot range.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void PSGetShaderResources(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.PSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// ppPixelShader is not marked optional, while the class-instance array and the count
        /// pointer are. All three are forwarded unchanged, so any null handling happens in the
        /// implementation.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void PSGetShader(ID3D11DeviceContext4* pThis, ID3D11PixelShader** ppPixelShader, [Optional] ID3D11ClassInstance** ppClassInstances, [Optional] uint* pNumClassInstances)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.PSGetShader(ppPixelShader, ppClassInstances, pNumClassInstances);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Pixel-stage sampler getter. The output pointer and range are forwarded without checks.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void PSGetSamplers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.PSGetSamplers(StartSlot, NumSamplers, ppSamplers);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Vertex-stage shader getter with the same three-pointer shape as PSGetShader. The shader
        /// output pointer is required, and the other two are optional.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void VSGetShader(ID3D11DeviceContext4* pThis, ID3D11VertexShader** ppVertexShader, [Optional] ID3D11ClassInstance** ppClassInstances, [Optional] uint* pNumClassInstances)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.VSGetShader(ppVertexShader, ppClassInstances, pNumClassInstances);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Pixel-stage constant-buffer getter. NumBuffers tells the implementation how many entries
        /// of the caller's array to cover.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void PSGetConstantBuffers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.PSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Takes a single output pointer. Because the method returns void, a failed unwrap cannot
        /// be reported to the caller and ends the process instead.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void IAGetInputLayout(ID3D11DeviceContext4* pThis, ID3D11InputLayout** ppInputLayout)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.IAGetInputLayout(ppInputLayout);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Strides and offsets are parallel output arrays, so their lengths must match, and the
        /// shared length becomes NumBuffers. For example, two spans of length 4 send NumBuffers =
        /// 4, while lengths 4 and 3 throw ArgumentException before any native call. ppVertexBuffers
        /// is not length-checked and must hold at least NumBuffers entries.
        /// </summary>
        internal unsafe void IAGetVertexBuffers(uint StartSlot, ID3D11Buffer** ppVertexBuffers, Span<uint> pStrides, Span<uint> pOffsets)
        {
            fixed (uint* _pOffsets = &MemoryMarshal.GetReference(pOffsets))
            fixed (uint* _pStrides = &MemoryMarshal.GetReference(pStrides))
            {
                // The check runs after pinning but before the call, so mismatched spans leave
                // every output untouched.
                if (pStrides.Length != pOffsets.Length)
                {
                    throw new ArgumentException();
                }

                // Once the check has passed, pOffsets.Length equals pStrides.Length, so either
                // could supply the count.
                this.IAGetVertexBuffers(StartSlot, (uint)pOffsets.Length, ppVertexBuffers, _pStrides, _pOffsets);
            }
        }

        /// <summary>
        /// All three output arrays are optional and forwarded as given, together with the caller's
        /// own NumBuffers. Unlike the span helper, no length agreement is checked here.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void IAGetVertexBuffers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppVertexBuffers, [Optional] uint* pStrides, [Optional] uint* pOffsets)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.IAGetVertexBuffers(StartSlot, NumBuffers, ppVertexBuffers, pStrides, pOffsets);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Buffer, format and offset are independent optional outputs. A caller can pass null for
        /// any it does not need, and the nulls are forwarded.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void IAGetIndexBuffer(ID3D11DeviceContext4* pThis, [Optional] ID3D11Buffer** pIndexBuffer, [Optional] DXGI_FORMAT* Format, [Optional] uint* Offset)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.IAGetIndexBuffer(pIndexBuffer, Format, Offset);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Geometry-stage constant-buffer getter that forwards the slot range and output array
        /// unchanged.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void GSGetConstantBuffers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.GSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Geometry-stage shader getter. The shader output pointer is required, and the
        /// class-instance array and count pointers are optional.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void GSGetShader(ID3D11DeviceContext4* pThis, ID3D11GeometryShader** ppGeometryShader, [Optional] ID3D11ClassInstance** ppClassInstances, [Optional] uint* pNumClassInstances)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.GSGetShader(ppGeometryShader, ppClassInstances, pNumClassInstances);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// OverloadResolutionPriority(1) makes the compiler prefer this out-parameter form over
        /// lower-priority overloads when a call could bind to either. The out variable is pinned
        /// and its address passed on, so whatever the pointer overload stores lands directly in the
        /// caller's variable.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal unsafe void IAGetPrimitiveTopology(out D3D_PRIMITIVE_TOPOLOGY pTopology)
        {
            fixed (D3D_PRIMITIVE_TOPOLOGY* _pTopology = &pTopology)
                this.IAGetPrimitiveTopology(_pTopology);
        }

        /// <summary>
        /// Receives the topology output pointer from native code and forwards it. This is the
        /// target the out-parameter helper above ultimately reaches when the object is a managed
        /// implementation.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void IAGetPrimitiveTopology(ID3D11DeviceContext4* pThis, D3D_PRIMITIVE_TOPOLOGY* pTopology)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.IAGetPrimitiveTopology(pTopology);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Vertex-stage shader-resource getter. The caller's array and the StartSlot/NumViews range
        /// pass straight through.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void VSGetShaderResources(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.VSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Vertex-stage sampler getter with the same unchecked pass-through of slot range and
        /// output pointer.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void VSGetSamplers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.VSGetSamplers(StartSlot, NumSamplers, ppSamplers);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Both outputs are optional. pPredicateValue is a Win32 BOOL, a 4-byte integer value
        /// rather than a C# bool, so its layout matches the native signature.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void GetPredication(ID3D11DeviceContext4* pThis, [Optional] ID3D11Predicate** ppPredicate, [Optional] BOOL* pPredicateValue)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.GetPredication(ppPredicate, pPredicateValue);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Geometry-stage shader-resource getter that forwards the output array and range.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void GSGetShaderResources(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.GSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Geometry-stage sampler getter that forwards the output array and range.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void GSGetSamplers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.GSGetSamplers(StartSlot, NumSamplers, ppSamplers);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// NumViews sizes only the render-target array. The depth-stencil output is a single
        /// pointer, and either output may be null.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void OMGetRenderTargets(ID3D11DeviceContext4* pThis, uint NumViews, [Optional] ID3D11RenderTargetView** ppRenderTargetViews, [Optional] ID3D11DepthStencilView** ppDepthStencilView)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.OMGetRenderTargets(NumViews, ppRenderTargetViews, ppDepthStencilView);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Arguments keep their native order: render targets and depth-stencil first, then the UAV
        /// start slot, count and array. The two counts are independent, so each array must be sized
        /// for its own count.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void OMGetRenderTargetsAndUnorderedAccessViews(ID3D11DeviceContext4* pThis, uint NumRTVs, [Optional] ID3D11RenderTargetView** ppRenderTargetViews, [Optional] ID3D11DepthStencilView** ppDepthStencilView, uint UAVStartSlot, uint NumUAVs, [Optional] ID3D11UnorderedAccessView** ppUnorderedAccessViews)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.OMGetRenderTargetsAndUnorderedAccessViews(NumRTVs, ppRenderTargetViews, ppDepthStencilView, UAVStartSlot, NumUAVs, ppUnorderedAccessViews);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }

        /// <summary>
        /// Only a pointer to BlendFactor is passed on, with no length, so the span must hold at
        /// least four floats. A span of 3 throws ArgumentException, and a span of 8 is accepted as
        /// is. ppBlendState and pSampleMask stay raw pointers and are forwarded unchanged.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal unsafe void OMGetBlendState(ID3D11BlendState** ppBlendState, Span<float> BlendFactor, uint* pSampleMask)
        {
            fixed (float* _BlendFactor = &MemoryMarshal.GetReference(BlendFactor))
            {
                // An empty span fails this check too, so the pointer passed on always addresses at
                // least four floats.
                if (BlendFactor.Length < 4)
                    throw new ArgumentException();
                this.OMGetBlendState(ppBlendState, _BlendFactor, pSampleMask);
            }
        }

        /// <summary>
        /// Native entry for the blend-state getter. All three outputs are optional, and BlendFactor
        /// arrives as a bare float pointer whose size the native caller must guarantee.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void OMGetBlendState(ID3D11DeviceContext4* pThis, [Optional] ID3D11BlendState** ppBlendState, [Optional] float* BlendFactor, [Optional] uint* pSampleMask)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var __local_pThis).ThrowOnFailure();
                __local_pThis.OMGetBlendState(ppBlendState, BlendFactor, pSampleMask);
                return;
            }
            catch (global::System.Exception __exception_local)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception_local);
                throw;
            }
        }
    }
}
#pragma warning restore CS1591
#nullable restore
