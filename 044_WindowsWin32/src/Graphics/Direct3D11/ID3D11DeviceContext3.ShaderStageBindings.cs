/*
 * Native-callable stdcall entry points that route Direct3D 11 device-context calls from a native
 * COM caller to a managed object implementing ID3D11DeviceContext3.Interface: domain- and
 * compute-shader binding setters, plus getters for vertex, pixel and geometry shader state,
 * input-assembler state, predication and output-merger state. Each entry point follows the same
 * path: resolve pThis to the managed implementation with ComHelpers.UnwrapCCW, throw if that
 * fails, then forward the arguments unchanged to the matching interface method. Any exception
 * along that path ends the process through Environment.FailFast, because these methods return void
 * and have no HRESULT to report an error through. A few instance overloads take spans or out
 * parameters instead of raw pointers; they pin them, check lengths, derive the element count and
 * forward the pointers.
 */
using System;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Dxgi.Common;

namespace Windows.Win32.Graphics.Direct3D11;

internal unsafe partial struct ID3D11DeviceContext3 : IVTable<ID3D11DeviceContext3, ID3D11DeviceContext3.Vtbl>, IVTable, IComIID
{
    /// <summary>
    /// UnmanagedCallersOnly with the stdcall convention means this static method can only be
    /// reached through an unmanaged function pointer, never by a direct C# call. pThis is the
    /// native interface pointer the caller invoked the method on.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void DSSetShaderResources(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumViews, [global::System.Runtime.InteropServices.Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
    {
        // The whole body sits inside the try because an exception must not unwind out of an
        // UnmanagedCallersOnly method into the native caller's frames.
        try
        {
            // UnwrapCCW maps the native pointer back to the managed object behind it; __ccw is
            // only usable when the returned HRESULT reports success.
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            // A failed unwrap becomes an exception here, so the forwarding call below never runs
            // against an unresolved __ccw; the catch then turns it into process termination.
            __result.ThrowOnFailure();
            // StartSlot and NumViews describe a contiguous slot range, for example StartSlot 2 and
            // NumViews 3 covers slots 2, 3 and 4; no range check happens here, so validation is
            // left to the implementation.
            __ccw.DSSetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
        }
        catch (global::System.Exception __exception)
        {
            // The native caller has no return value to inspect, so the only outcome left for a
            // failure is to terminate immediately with the exception attached, instead of silently
            // continuing with unbound resources.
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// pDomainShader and ppClassInstances are marked optional and passed on as they are, so the
    /// implementation sees null whenever the native caller passes null.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void DSSetShader(ID3D11DeviceContext3* pThis, [global::System.Runtime.InteropServices.Optional] ID3D11DomainShader* pDomainShader, [global::System.Runtime.InteropServices.Optional] ID3D11ClassInstance** ppClassInstances, uint NumClassInstances)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            // NumClassInstances travels separately from the ppClassInstances array, so the
            // implementation relies on it matching the length of the array the native caller
            // supplied.
            __ccw.DSSetShader(pDomainShader, ppClassInstances, NumClassInstances);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Same shape as the shader-resource setter, but the slot range binds sampler states; a
    /// NumSamplers of zero gives an empty range regardless of ppSamplers.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void DSSetSamplers(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumSamplers, [global::System.Runtime.InteropServices.Optional] ID3D11SamplerState** ppSamplers)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.DSSetSamplers(StartSlot, NumSamplers, ppSamplers);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Binds constant buffers to a contiguous slot range starting at StartSlot; the pointer array
    /// is expected to hold NumBuffers entries when it is not null.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void DSSetConstantBuffers(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppConstantBuffers)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            // The buffer pointers are forwarded without adjusting reference counts, so any
            // ownership handling is up to the implementation behind __ccw.
            __ccw.DSSetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Compute-stage counterpart of the domain-stage shader-resource setter, with the same
    /// StartSlot and count convention.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void CSSetShaderResources(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumViews, [global::System.Runtime.InteropServices.Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.CSSetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Takes two parallel arrays: the views and, optionally, one initial counter value per view;
    /// both are indexed from zero and cover NumUAVs entries.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void CSSetUnorderedAccessViews(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumUAVs, [global::System.Runtime.InteropServices.Optional] ID3D11UnorderedAccessView** ppUnorderedAccessViews, [global::System.Runtime.InteropServices.Optional] uint* pUAVInitialCounts)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            // pUAVInitialCounts may be null independently of ppUnorderedAccessViews; both are
            // forwarded untouched.
            __ccw.CSSetUnorderedAccessViews(StartSlot, NumUAVs, ppUnorderedAccessViews, pUAVInitialCounts);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Span-based overload: the number of views is not passed explicitly but taken from the length
    /// of pUAVInitialCounts, so ppUnorderedAccessViews must point to at least that many entries.
    /// </summary>
    internal void CSSetUnorderedAccessViews(uint StartSlot, ID3D11UnorderedAccessView** ppUnorderedAccessViews, global::System.ReadOnlySpan<uint> pUAVInitialCounts)
    {
        // Pinning keeps the span's memory from moving while the raw pointer is in use; an empty
        // span pins to a null pointer, which matches the optional parameter.
        fixed (uint* _pUAVInitialCounts = &pUAVInitialCounts.GetPinnableReference())
        {

            // Length is a non-negative int, so the cast cannot wrap; for a span of 3 counts,
            // NumUAVs becomes 3 and covers slots StartSlot through StartSlot + 2.
            CSSetUnorderedAccessViews(StartSlot, (uint)pUAVInitialCounts.Length, ppUnorderedAccessViews, _pUAVInitialCounts);
        }
    }

    /// <summary>
    /// Same pattern as the domain-shader setter: an optional shader pointer plus a class-instance
    /// array whose length is given by NumClassInstances.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void CSSetShader(ID3D11DeviceContext3* pThis, [global::System.Runtime.InteropServices.Optional] ID3D11ComputeShader* pComputeShader, [global::System.Runtime.InteropServices.Optional] ID3D11ClassInstance** ppClassInstances, uint NumClassInstances)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.CSSetShader(pComputeShader, ppClassInstances, NumClassInstances);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Compute-stage sampler setter; the argument order StartSlot, count, array is kept exactly as
    /// the native signature requires.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void CSSetSamplers(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumSamplers, [global::System.Runtime.InteropServices.Optional] ID3D11SamplerState** ppSamplers)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.CSSetSamplers(StartSlot, NumSamplers, ppSamplers);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Compute-stage constant-buffer setter, identical in shape to the domain-stage one apart from
    /// the interface method it calls.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void CSSetConstantBuffers(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppConstantBuffers)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.CSSetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Getter: the caller supplies storage for NumBuffers pointers starting at ppConstantBuffers,
    /// and the implementation writes into that storage.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void VSGetConstantBuffers(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppConstantBuffers)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            // The output array is written by the implementation, not by this wrapper, so whatever
            // it leaves in unfilled entries is what the native caller reads.
            __ccw.VSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Reads back pixel-stage shader-resource views for slots StartSlot through StartSlot +
    /// NumViews - 1 into the caller's array.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void PSGetShaderResources(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumViews, [global::System.Runtime.InteropServices.Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.PSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Unlike the other parameters, ppPixelShader is not marked optional; pNumClassInstances and
    /// ppClassInstances are optional and describe the class-instance array together.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void PSGetShader(ID3D11DeviceContext3* pThis, ID3D11PixelShader** ppPixelShader, [global::System.Runtime.InteropServices.Optional] ID3D11ClassInstance** ppClassInstances, [global::System.Runtime.InteropServices.Optional] uint* pNumClassInstances)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            // All three out pointers go straight to the implementation; the count pointer lets it
            // report how many class instances apply.
            __ccw.PSGetShader(ppPixelShader, ppClassInstances, pNumClassInstances);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Pixel-stage sampler getter using the same start-slot-and-count range as the setters.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void PSGetSamplers(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumSamplers, [global::System.Runtime.InteropServices.Optional] ID3D11SamplerState** ppSamplers)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.PSGetSamplers(StartSlot, NumSamplers, ppSamplers);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Vertex-stage shader getter with the same three-pointer shape as the pixel-stage one; only
    /// ppVertexShader lacks the optional marker.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void VSGetShader(ID3D11DeviceContext3* pThis, ID3D11VertexShader** ppVertexShader, [global::System.Runtime.InteropServices.Optional] ID3D11ClassInstance** ppClassInstances, [global::System.Runtime.InteropServices.Optional] uint* pNumClassInstances)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.VSGetShader(ppVertexShader, ppClassInstances, pNumClassInstances);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Pixel-stage constant-buffer getter; a NumBuffers of zero asks for nothing, whatever
    /// ppConstantBuffers points to.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void PSGetConstantBuffers(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppConstantBuffers)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.PSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// A single out pointer that receives the current input layout; it carries no optional marker.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void IAGetInputLayout(ID3D11DeviceContext3* pThis, ID3D11InputLayout** ppInputLayout)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.IAGetInputLayout(ppInputLayout);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Span-based overload: strides and offsets are parallel outputs, one per vertex buffer, so
    /// their lengths must agree and together fix the buffer count.
    /// </summary>
    internal void IAGetVertexBuffers(uint StartSlot, ID3D11Buffer** ppVertexBuffers, global::System.Span<uint> pStrides, global::System.Span<uint> pOffsets)
    {
        // Both spans are pinned before the length check; an empty span pins to null, which the
        // optional native parameters accept.
        fixed (uint* _pOffsets = &pOffsets.GetPinnableReference())
        fixed (uint* _pStrides = &pStrides.GetPinnableReference())
        {
            // Mismatched lengths are rejected before any native call; for example 2 strides and 3
            // offsets throw ArgumentException, while 2 and 2 pass.
            if (pStrides.Length != pOffsets.Length){ throw new global::System.ArgumentException(); }

            // After the check the two lengths are equal, so using pOffsets.Length is the same as
            // using pStrides.Length; ppVertexBuffers must also hold that many entries.
            IAGetVertexBuffers(StartSlot, (uint)pOffsets.Length, ppVertexBuffers, _pStrides, _pOffsets);
        }
    }

    /// <summary>
    /// Native entry point with three parallel optional output arrays, each NumBuffers long when
    /// present; any of them may be null.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void IAGetVertexBuffers(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppVertexBuffers, [global::System.Runtime.InteropServices.Optional] uint* pStrides, [global::System.Runtime.InteropServices.Optional] uint* pOffsets)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.IAGetVertexBuffers(StartSlot, NumBuffers, ppVertexBuffers, pStrides, pOffsets);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Each of the three outputs (buffer, format, offset) is optional and forwarded separately, so
    /// a caller can ask for just one of them.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void IAGetIndexBuffer(ID3D11DeviceContext3* pThis, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** pIndexBuffer, [global::System.Runtime.InteropServices.Optional] DXGI_FORMAT* Format, [global::System.Runtime.InteropServices.Optional] uint* Offset)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.IAGetIndexBuffer(pIndexBuffer, Format, Offset);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Geometry-stage constant-buffer getter, with the same slot-range convention as the other
    /// stage getters.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void GSGetConstantBuffers(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppConstantBuffers)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.GSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Geometry-stage shader getter; ppGeometryShader is required, while the class-instance array
    /// and its count are optional.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void GSGetShader(ID3D11DeviceContext3* pThis, ID3D11GeometryShader** ppGeometryShader, [global::System.Runtime.InteropServices.Optional] ID3D11ClassInstance** ppClassInstances, [global::System.Runtime.InteropServices.Optional] uint* pNumClassInstances)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.GSGetShader(ppGeometryShader, ppClassInstances, pNumClassInstances);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }


    /// <summary>
    /// Priority 1 makes the compiler choose this out-parameter overload over a pointer overload
    /// whenever both would otherwise be equally applicable.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal void IAGetPrimitiveTopology(out global::Windows.Win32.Graphics.Direct3D.D3D_PRIMITIVE_TOPOLOGY pTopology)
    {
        // The address of the out variable is fixed so it can be handed over as a raw pointer, and
        // the topology value is written directly into the caller's variable.
        fixed (global::Windows.Win32.Graphics.Direct3D.D3D_PRIMITIVE_TOPOLOGY* _pTopology = &pTopology)
        {
            // Forwards to the pointer-taking overload; this wrapper adds no checks of its own.
            IAGetPrimitiveTopology(_pTopology);
        }
    }

    /// <summary>
    /// Native entry point for the topology getter; pTopology is not marked optional and receives a
    /// single enum value.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void IAGetPrimitiveTopology(ID3D11DeviceContext3* pThis, global::Windows.Win32.Graphics.Direct3D.D3D_PRIMITIVE_TOPOLOGY* pTopology)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.IAGetPrimitiveTopology(pTopology);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Vertex-stage shader-resource getter; the caller's array must have room for NumViews entries.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void VSGetShaderResources(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumViews, [global::System.Runtime.InteropServices.Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.VSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Vertex-stage sampler getter following the same StartSlot and count convention.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void VSGetSamplers(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumSamplers, [global::System.Runtime.InteropServices.Optional] ID3D11SamplerState** ppSamplers)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.VSGetSamplers(StartSlot, NumSamplers, ppSamplers);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Both outputs are optional; pPredicateValue is a Win32 BOOL, a 32-bit integer, not a one-byte
    /// C# bool.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void GetPredication(ID3D11DeviceContext3* pThis, [global::System.Runtime.InteropServices.Optional] ID3D11Predicate** ppPredicate, [global::System.Runtime.InteropServices.Optional] BOOL* pPredicateValue)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.GetPredication(ppPredicate, pPredicateValue);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Geometry-stage shader-resource getter with the same slot-range convention as the other
    /// stages.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void GSGetShaderResources(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumViews, [global::System.Runtime.InteropServices.Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.GSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Geometry-stage sampler getter; no bounds are enforced here on StartSlot + NumSamplers.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void GSGetSamplers(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumSamplers, [global::System.Runtime.InteropServices.Optional] ID3D11SamplerState** ppSamplers)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.GSGetSamplers(StartSlot, NumSamplers, ppSamplers);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Unlike the stage getters, there is no start slot here, only a count of render-target views
    /// plus one optional depth-stencil output.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void OMGetRenderTargets(ID3D11DeviceContext3* pThis, uint NumViews, [global::System.Runtime.InteropServices.Optional] ID3D11RenderTargetView** ppRenderTargetViews, [global::System.Runtime.InteropServices.Optional] ID3D11DepthStencilView** ppDepthStencilView)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.OMGetRenderTargets(NumViews, ppRenderTargetViews, ppDepthStencilView);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    /// <summary>
    /// Returns two separate ranges: NumRTVs render-target views with a depth-stencil view, and
    /// NumUAVs unordered-access views starting at UAVStartSlot.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void OMGetRenderTargetsAndUnorderedAccessViews(ID3D11DeviceContext3* pThis, uint NumRTVs, [global::System.Runtime.InteropServices.Optional] ID3D11RenderTargetView** ppRenderTargetViews, [global::System.Runtime.InteropServices.Optional] ID3D11DepthStencilView** ppDepthStencilView, uint UAVStartSlot, uint NumUAVs, [global::System.Runtime.InteropServices.Optional] ID3D11UnorderedAccessView** ppUnorderedAccessViews)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            // The six arguments are forwarded in native order; swapping UAVStartSlot and NumUAVs
            // would silently change which views come back.
            __ccw.OMGetRenderTargetsAndUnorderedAccessViews(NumRTVs, ppRenderTargetViews, ppDepthStencilView, UAVStartSlot, NumUAVs, ppUnorderedAccessViews);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }


    /// <summary>
    /// Priority 1 steers overload resolution to this span overload when a span argument would also
    /// fit another overload.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal void OMGetBlendState(ID3D11BlendState** ppBlendState, global::System.Span<float> BlendFactor, uint* pSampleMask)
    {
        // The blend-factor span is pinned so its first element's address can stand in for the
        // native float array.
        fixed (float* _BlendFactor = &BlendFactor.GetPinnableReference())
        {
            // A Direct3D 11 blend factor has four float components, so shorter spans are rejected;
            // an empty span also throws here, and longer spans are accepted.
            if (BlendFactor.Length < 4){ throw new global::System.ArgumentException(); }

            // ppBlendState and pSampleMask pass through untouched; only BlendFactor was converted
            // from a span.
            OMGetBlendState(ppBlendState, _BlendFactor, pSampleMask);
        }
    }

    /// <summary>
    /// All three outputs are optional, so a native caller may request only the blend state, only
    /// the factor, or only the sample mask.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void OMGetBlendState(ID3D11DeviceContext3* pThis, [global::System.Runtime.InteropServices.Optional] ID3D11BlendState** ppBlendState, [global::System.Runtime.InteropServices.Optional] float* BlendFactor, [global::System.Runtime.InteropServices.Optional] uint* pSampleMask)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out ID3D11DeviceContext3.Interface __ccw);
            __result.ThrowOnFailure();
            __ccw.OMGetBlendState(ppBlendState, BlendFactor, pSampleMask);
        }
        catch (global::System.Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }
}
