/*
 * Exposes managed implementations of a Direct3D 11 device context to native callers through
 * stdcall entry points, and adds a few span-based instance helpers. Each static entry point takes
 * the native object pointer and recovers the managed object implementing Interface through
 * ComHelpers.UnwrapCCW. It then forwards every argument unchanged to the same-named method,
 * leaving pointer validity, nulls and counts to that implementation. These entry points return
 * void rather than an HRESULT, so a failure cannot be reported to native code and the process is
 * ended with Environment.FailFast instead. The instance helpers pin spans or out variables, derive
 * counts from span lengths and call the pointer-taking overload of the same name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32.Graphics.Direct3D11;
using Windows.Win32.Graphics.Direct3D;
using Windows.Win32.Graphics.Dxgi.Common;
using Windows.Win32;
using Windows.Win32.System.Com;
using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Direct3D11
{
    internal unsafe partial struct ID3D11DeviceContext1 : IVTable<ID3D11DeviceContext1, ID3D11DeviceContext1.Vtbl>, IVTable, IComIID
    {
        /// <summary>
        /// Native code reaches this method only through a function pointer: UnmanagedCallersOnly
        /// forbids direct managed calls, and CallConvStdcall selects the convention that COM vtable
        /// slots use. It forwards the domain-stage shader-resource range of NumViews entries
        /// beginning at StartSlot. A null ppShaderResourceViews is passed on as is, because the
        /// Optional marker is metadata only.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void DSSetShaderResources(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                // UnwrapCCW maps the native pointer back to the managed object behind it and
                // reports the outcome as an HRESULT. ThrowOnFailure turns a failing result into an
                // exception, which the catch below handles, so the forwarding call only runs with
                // a successfully unwrapped object.
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.DSSetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
            }
            catch (global::System.Exception e)
            {
                // An exception must not unwind through the native caller's frames, and a void
                // method has no HRESULT to carry the error, so the process is terminated with the
                // exception attached for diagnostics. This covers failures of the unwrap step as
                // well as exceptions from the forwarded call.
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Forwards the domain shader and its class-instance array. NumClassInstances is the only
        /// length given for ppClassInstances and is passed through without being compared to
        /// anything.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void DSSetShader(ID3D11DeviceContext1* pThis, [Optional] ID3D11DomainShader* pDomainShader, [Optional] ID3D11ClassInstance** ppClassInstances, uint NumClassInstances)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.DSSetShader(pDomainShader, ppClassInstances, NumClassInstances);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Uses the same unwrap-and-forward shape for the domain-stage sampler range; StartSlot and
        /// NumSamplers are not range-checked here.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void DSSetSamplers(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.DSSetSamplers(StartSlot, NumSamplers, ppSamplers);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Forwards the domain-stage constant-buffer range. An empty range is forwarded as well; no
        /// call is skipped on a zero count.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void DSSetConstantBuffers(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.DSSetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Compute-stage counterpart of DSSetShaderResources; it differs only in the method it
        /// forwards to.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void CSSetShaderResources(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.CSSetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Managed convenience overload in which the length of pUAVInitialCounts becomes NumUAVs,
        /// so ppUnorderedAccessViews must point to at least that many entries; nothing here
        /// verifies that. Example: StartSlot 2 with a three-element span passes NumUAVs 3, covering
        /// slots 2, 3 and 4.
        /// </summary>
        internal void CSSetUnorderedAccessViews(uint StartSlot, ID3D11UnorderedAccessView** ppUnorderedAccessViews, ReadOnlySpan<uint> pUAVInitialCounts)
        {
            // Pinning keeps the span's memory from moving while native code reads through the
            // pointer. An empty span yields a null pointer together with a count of zero.
            fixed (uint* pUAVInitialCounts_ = pUAVInitialCounts)
            {
                this.CSSetUnorderedAccessViews(StartSlot, (uint)pUAVInitialCounts.Length, ppUnorderedAccessViews, pUAVInitialCounts_);
            }
        }

        /// <summary>
        /// Native entry point for the same operation. Both pointer arguments are optional and are
        /// forwarded exactly as given, together with the explicit NumUAVs.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void CSSetUnorderedAccessViews(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumUAVs, [Optional] ID3D11UnorderedAccessView** ppUnorderedAccessViews, [Optional] uint* pUAVInitialCounts)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.CSSetUnorderedAccessViews(StartSlot, NumUAVs, ppUnorderedAccessViews, pUAVInitialCounts);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Forwards the compute shader and its class-instance array unchanged. The Optional markers
        /// are metadata only, so no null check or default substitution happens before forwarding.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void CSSetShader(ID3D11DeviceContext1* pThis, [Optional] ID3D11ComputeShader* pComputeShader, [Optional] ID3D11ClassInstance** ppClassInstances, uint NumClassInstances)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.CSSetShader(pComputeShader, ppClassInstances, NumClassInstances);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Forwards the compute-stage sampler range as StartSlot plus NumSamplers.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void CSSetSamplers(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.CSSetSamplers(StartSlot, NumSamplers, ppSamplers);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Forwards the compute-stage constant-buffer range. The entry points after this one read
        /// pipeline state back into caller-supplied memory instead of setting it.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void CSSetConstantBuffers(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.CSSetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// ppConstantBuffers is caller-owned output memory that the forwarded call fills. The
        /// wrapper neither allocates nor clears that memory, and NumBuffers is the only size passed
        /// along.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void VSGetConstantBuffers(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.VSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Pixel-stage shader-resource getter, with the same caller-owned output-array contract as
        /// VSGetConstantBuffers.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void PSGetShaderResources(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.PSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// ppPixelShader carries no Optional marker, unlike the two class-instance parameters.
        /// pNumClassInstances is passed as a pointer, so any exchange of the count happens between
        /// the native caller and the implementation; the wrapper only hands the pointer on.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void PSGetShader(ID3D11DeviceContext1* pThis, ID3D11PixelShader** ppPixelShader, [Optional] ID3D11ClassInstance** ppClassInstances, [Optional] uint* pNumClassInstances)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.PSGetShader(ppPixelShader, ppClassInstances, pNumClassInstances);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Pixel-stage sampler getter; the output goes to caller memory at ppSamplers, sized by
        /// NumSamplers.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void PSGetSamplers(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.PSGetSamplers(StartSlot, NumSamplers, ppSamplers);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Vertex-stage shader getter, shaped like PSGetShader: a required shader out-pointer, plus
        /// an optional instance array and count pointer.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void VSGetShader(ID3D11DeviceContext1* pThis, ID3D11VertexShader** ppVertexShader, [Optional] ID3D11ClassInstance** ppClassInstances, [Optional] uint* pNumClassInstances)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.VSGetShader(ppVertexShader, ppClassInstances, pNumClassInstances);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Pixel-stage constant-buffer getter, forwarded unchanged.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void PSGetConstantBuffers(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.PSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Takes a single required out-pointer for the input layout, which is the only argument
        /// besides pThis.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void IAGetInputLayout(ID3D11DeviceContext1* pThis, ID3D11InputLayout** ppInputLayout)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.IAGetInputLayout(ppInputLayout);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Managed overload that takes strides and offsets as spans. Both spans must have the same
        /// length, and that shared length becomes NumBuffers. ppVertexBuffers is a raw pointer
        /// whose capacity is not checked against that count. Example: two spans of length 4 with
        /// StartSlot 1 request slots 1 through 4.
        /// </summary>
        internal void IAGetVertexBuffers(uint StartSlot, ID3D11Buffer** ppVertexBuffers, Span<uint> pStrides, Span<uint> pOffsets)
        {
            fixed (uint* pStrides_ = pStrides)
            fixed (uint* pOffsets_ = pOffsets)
            {
                // The check runs after pinning but before the native call. A mismatch such as 4
                // strides and 3 offsets throws ArgumentException with nothing forwarded, while two
                // empty spans pass the check and request zero buffers.
                if (pStrides.Length != pOffsets.Length)
                {
                    throw new ArgumentException();
                }

                // The check above guarantees that pOffsets.Length equals pStrides.Length here, so
                // either length gives the same count.
                IAGetVertexBuffers(StartSlot, (uint)pOffsets.Length, ppVertexBuffers, pStrides_, pOffsets_);
            }
        }

        /// <summary>
        /// Native entry point in which all three output arrays are optional and NumBuffers is their
        /// common size.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void IAGetVertexBuffers(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppVertexBuffers, [Optional] uint* pStrides, [Optional] uint* pOffsets)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.IAGetVertexBuffers(StartSlot, NumBuffers, ppVertexBuffers, pStrides, pOffsets);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Every output is optional: the index buffer, its DXGI format and its byte offset. Each
        /// pointer is forwarded individually, whether it is null or not.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void IAGetIndexBuffer(ID3D11DeviceContext1* pThis, [Optional] ID3D11Buffer** pIndexBuffer, [Optional] DXGI_FORMAT* Format, [Optional] uint* Offset)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.IAGetIndexBuffer(pIndexBuffer, Format, Offset);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Geometry-stage constant-buffer getter, forwarded unchanged.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void GSGetConstantBuffers(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.GSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Geometry-stage shader getter, with the same parameter shape as PSGetShader and
        /// VSGetShader.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void GSGetShader(ID3D11DeviceContext1* pThis, ID3D11GeometryShader** ppGeometryShader, [Optional] ID3D11ClassInstance** ppClassInstances, [Optional] uint* pNumClassInstances)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.GSGetShader(ppGeometryShader, ppClassInstances, pNumClassInstances);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// OverloadResolutionPriority(1) makes the compiler prefer this out-parameter overload
        /// whenever a call could bind to more than one IAGetPrimitiveTopology overload.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void IAGetPrimitiveTopology(out D3D_PRIMITIVE_TOPOLOGY pTopology)
        {
            // An out parameter may refer to a heap location, so it is pinned before its address is
            // handed to the pointer overload. The topology written through that pointer is what
            // the caller receives.
            fixed (D3D_PRIMITIVE_TOPOLOGY* pTopology_ = &pTopology)
            {
                IAGetPrimitiveTopology(pTopology_);
            }
        }

        /// <summary>
        /// Native entry point in which pTopology has no Optional marker; it is passed through
        /// unchanged.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void IAGetPrimitiveTopology(ID3D11DeviceContext1* pThis, D3D_PRIMITIVE_TOPOLOGY* pTopology)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.IAGetPrimitiveTopology(pTopology);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Vertex-stage shader-resource getter, forwarded unchanged.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void VSGetShaderResources(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.VSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Vertex-stage sampler getter, forwarded unchanged.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void VSGetSamplers(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.VSGetSamplers(StartSlot, NumSamplers, ppSamplers);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Both outputs are optional: the predicate object and its value. The value is a Win32
        /// BOOL, a 32-bit integer wrapper, not a .NET bool.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void GetPredication(ID3D11DeviceContext1* pThis, [Optional] ID3D11Predicate** ppPredicate, [Optional] BOOL* pPredicateValue)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.GetPredication(ppPredicate, pPredicateValue);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Geometry-stage shader-resource getter, forwarded unchanged.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void GSGetShaderResources(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.GSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Geometry-stage sampler getter, forwarded unchanged.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void GSGetSamplers(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.GSGetSamplers(StartSlot, NumSamplers, ppSamplers);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// NumViews sizes ppRenderTargetViews only; the depth-stencil view is a single, separate
        /// out-pointer.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void OMGetRenderTargets(ID3D11DeviceContext1* pThis, uint NumViews, [Optional] ID3D11RenderTargetView** ppRenderTargetViews, [Optional] ID3D11DepthStencilView** ppDepthStencilView)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.OMGetRenderTargets(NumViews, ppRenderTargetViews, ppDepthStencilView);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Combines the render-target read with a UAV range. NumRTVs sizes the render-target array,
        /// while UAVStartSlot and NumUAVs describe an independent range. All six arguments are
        /// forwarded in their original order.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void OMGetRenderTargetsAndUnorderedAccessViews(ID3D11DeviceContext1* pThis, uint NumRTVs, [Optional] ID3D11RenderTargetView** ppRenderTargetViews, [Optional] ID3D11DepthStencilView** ppDepthStencilView, uint UAVStartSlot, uint NumUAVs, [Optional] ID3D11UnorderedAccessView** ppUnorderedAccessViews)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.OMGetRenderTargetsAndUnorderedAccessViews(NumRTVs, ppRenderTargetViews, ppDepthStencilView, UAVStartSlot, NumUAVs, ppUnorderedAccessViews);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Managed overload taking the blend factor as a span, preferred over other overloads
        /// through OverloadResolutionPriority. The span's length is checked but not forwarded, so
        /// any span of four or more floats is accepted and only the address of its first element
        /// goes out. Example: a 3-element span throws, while a 4-element or 8-element span
        /// proceeds.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void OMGetBlendState(ID3D11BlendState** ppBlendState, Span<float> BlendFactor, uint* pSampleMask)
        {
            // The span is pinned through GetPinnableReference, so the pointer addresses its first
            // element. For an empty span the pointer is null, and the length check below rejects
            // it before it is used.
            fixed (float* BlendFactor_Ptr = &BlendFactor.GetPinnableReference())
            {
                if (BlendFactor.Length < 4)
                {
                    throw new ArgumentException();
                }

                OMGetBlendState(ppBlendState, BlendFactor_Ptr, pSampleMask);
            }
        }

        /// <summary>
        /// Native entry point in which all three outputs are optional and are forwarded exactly as
        /// received.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void OMGetBlendState(ID3D11DeviceContext1* pThis, [Optional] ID3D11BlendState** ppBlendState, [Optional] float* BlendFactor, [Optional] uint* pSampleMask)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, Interface>(pThis, out var unwrapped).ThrowOnFailure();
                unwrapped.OMGetBlendState(ppBlendState, BlendFactor, pSampleMask);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }
    }
}
