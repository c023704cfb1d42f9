/*
 * Lets managed and native code call each other for a device-context interface's constant-buffer,
 * view-clearing and tiled-resource methods. Two kinds of members work together. Instance helpers
 * pin spans or in-arguments with fixed, check that paired spans have matching lengths, and pass
 * raw pointers plus span-derived counts to a pointer overload. Static stdcall methods marked
 * UnmanagedCallersOnly are called by native code with the object pointer as pThis. Each one
 * unwraps pThis through ComHelpers.UnwrapCCW to the managed Interface implementation, then
 * forwards its arguments unchanged. How failures are handled depends on the return type: HRESULT
 * methods return error codes, and void methods end the process.
 */
namespace Windows.Win32.Graphics.Direct3D11;

/// <summary>
/// <para>Represents a device context that you can use to render commands and manage state. This is an updated version of <a href="/windows/desktop/api/d3d11_1/nn-d3d11_1-id3d11devicecontext3">ID3D11DeviceContext3</a>.</para>
/// </summary>
internal unsafe partial struct ID3D11DeviceContext4 : IVTable<ID3D11DeviceContext4, ID3D11DeviceContext4.Vtbl>, IVTable, IComIID
{
    /// <inheritdoc cref="ID3D11DeviceContext3.GSSetConstantBuffers1" />
    internal void GSSetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
    {
        // Prepare optional parameter(s).
        fixed (uint* pNumConstantsLocal = &pNumConstants.GetPinnableReference()) fixed (uint* pFirstConstantLocal = &pFirstConstant.GetPinnableReference())
        {
            // Validate span length(s).
            if (pFirstConstant.Length != pNumConstants.Length)
                throw new global::System.ArgumentException();

            // Both spans are pinned and have equal lengths, so the buffer count is
            // pNumConstants.Length. Spans of three entries each give NumBuffers 3, while lengths 2
            // and 3 throw before any call is made. An empty pair gives null pointers and a count
            // of 0, because GetPinnableReference returns a null reference for an empty span.
            // ppConstantBuffers is not checked against that count, so it must point to at least
            // that many entries.
            GSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstantLocal, pNumConstantsLocal);
        }
    }

    /// <summary>
    /// Native entry point for the geometry-shader setter. UnmanagedCallersOnly with stdcall makes
    /// it callable through a function pointer, not directly from C#. pThis is the native object
    /// pointer, and the other arguments have the pointer shape the wrapper above produces.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void GSSetConstantBuffers1(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppConstantBuffers, [global::System.Runtime.InteropServices.Optional] uint* pFirstConstant, [global::System.Runtime.InteropServices.Optional] uint* pNumConstants)
    {
        // The unwrap sits inside the try together with the call, so an exception from either step
        // never unwinds back into the native caller's frames.
        try
        {
            // Unwrap CCW.
            global::Windows.Win32.Foundation.HRESULT __result__ = ComHelpers.UnwrapCCW(pThis, out ID3D11DeviceContext4.Interface @this);
            // UnwrapCCW reports failure as an HRESULT. ThrowOnFailure turns a failed value into an
            // exception, so the catch below treats it like an exception thrown by the
            // implementation.
            __result__.ThrowOnFailure();

            // Invoke the implementation.
            @this.GSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (global::System.Exception __exception__)
        {
            // Fail fast on exception.
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }

    /// <inheritdoc cref="ID3D11DeviceContext3.PSSetConstantBuffers1" />
    internal void PSSetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
    {
        // Prepare optional parameter(s).
        fixed (uint* pNumConstantsLocal = &pNumConstants.GetPinnableReference()) fixed (uint* pFirstConstantLocal = &pFirstConstant.GetPinnableReference())
        {
            // Validate span length(s).
            if (pFirstConstant.Length != pNumConstants.Length)
                throw new global::System.ArgumentException();

            // Same contract as the geometry-shader setter. Example: FirstConstant [0, 16] and
            // NumConstants [16, 16] pass NumBuffers 2, starting at StartSlot. Lengths 1 and 2
            // throw ArgumentException, and two empty spans pass null pointers with a count of 0.
            PSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstantLocal, pNumConstantsLocal);
        }
    }

    /// <summary>
    /// Pixel-shader counterpart of the geometry-shader entry point. It differs only in which
    /// implementation method receives the arguments.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void PSSetConstantBuffers1(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppConstantBuffers, [global::System.Runtime.InteropServices.Optional] uint* pFirstConstant, [global::System.Runtime.InteropServices.Optional] uint* pNumConstants)
    {
        // The method returns void, so no HRESULT exists to carry a failure back to the native
        // caller. The catch therefore ends the process with Environment.FailFast, recording the
        // message and the exception.
        try
        {
            // Unwrap CCW.
            global::Windows.Win32.Foundation.HRESULT __result__ = ComHelpers.UnwrapCCW(pThis, out ID3D11DeviceContext4.Interface @this);
            // A failed unwrap means no managed implementation is available for pThis. The
            // implementation is skipped, and the exception raised here leads to FailFast.
            __result__.ThrowOnFailure();

            // Invoke the implementation.
            @this.PSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (global::System.Exception __exception__)
        {
            // Fail fast on exception.
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }

    /// <inheritdoc cref="ID3D11DeviceContext3.CSSetConstantBuffers1" />
    internal void CSSetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, global::System.ReadOnlySpan<uint> pFirstConstant, global::System.ReadOnlySpan<uint> pNumConstants)
    {
        // Prepare optional parameter(s).
        fixed (uint* pNumConstantsLocal = &pNumConstants.GetPinnableReference()) fixed (uint* pFirstConstantLocal = &pFirstConstant.GetPinnableReference())
        {
            // Validate span length(s).
            if (pFirstConstant.Length != pNumConstants.Length)
                throw new global::System.ArgumentException();

            // Compute-shader setter with the same rules. The count is read from pNumConstants
            // after the equality check, so either span's length would give the same value.
            CSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstantLocal, pNumConstantsLocal);
        }
    }

    /// <summary>
    /// Compute-shader entry point. StartSlot and NumBuffers pass through exactly as the native
    /// caller supplied them, so any range checking of slots is left to the implementation.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void CSSetConstantBuffers1(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppConstantBuffers, [global::System.Runtime.InteropServices.Optional] uint* pFirstConstant, [global::System.Runtime.InteropServices.Optional] uint* pNumConstants)
    {
        // No cleanup follows the call. The try only sends exceptions to FailFast.
        try
        {
            // Unwrap CCW.
            global::Windows.Win32.Foundation.HRESULT __result__ = ComHelpers.UnwrapCCW(pThis, out ID3D11DeviceContext4.Interface @this);
            // Throws on a failed unwrap so the implementation is never called with an unset @this.
            __result__.ThrowOnFailure();

            // Invoke the implementation.
            @this.CSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (global::System.Exception __exception__)
        {
            // Fail fast on exception.
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }

    /// <inheritdoc cref="ID3D11DeviceContext3.VSGetConstantBuffers1" />
    internal void VSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
    {
        // Prepare optional parameter(s).
        fixed (uint* pNumConstantsLocal = &pNumConstants.GetPinnableReference()) fixed (uint* pFirstConstantLocal = &pFirstConstant.GetPinnableReference())
        {
            // Validate span length(s).
            if (pFirstConstant.Length != pNumConstants.Length)
                throw new global::System.ArgumentException();

            // Getters take writable Span<uint> so the callee can fill the pinned memory through
            // the pointers. The caller must size the spans beforehand, because their shared length
            // is the number of slots requested. Two spans of length 4 request four slots from
            // StartSlot. Empty spans pin to null and request zero.
            VSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstantLocal, pNumConstantsLocal);
        }
    }

    /// <summary>
    /// Vertex-shader getter entry point. The output pointers go to the implementation as received,
    /// so what is written through them is decided there.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void VSGetConstantBuffers1(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppConstantBuffers, [global::System.Runtime.InteropServices.Optional] uint* pFirstConstant, [global::System.Runtime.InteropServices.Optional] uint* pNumConstants)
    {
        // The getter returns void, so here too any exception, including a failed unwrap, ends in
        // FailFast.
        try
        {
            // Unwrap CCW.
            global::Windows.Win32.Foundation.HRESULT __result__ = ComHelpers.UnwrapCCW(pThis, out ID3D11DeviceContext4.Interface @this);
            // Converts a failed unwrap HRESULT into an exception before the implementation is
            // reached.
            __result__.ThrowOnFailure();

            // Invoke the implementation.
            @this.VSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (global::System.Exception __exception__)
        {
            // Fail fast on exception.
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }

    /// <inheritdoc cref="ID3D11DeviceContext3.HSGetConstantBuffers1" />
    internal void HSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
    {
        // Prepare optional parameter(s).
        fixed (uint* pNumConstantsLocal = &pNumConstants.GetPinnableReference()) fixed (uint* pFirstConstantLocal = &pFirstConstant.GetPinnableReference())
        {
            // Validate span length(s).
            if (pFirstConstant.Length != pNumConstants.Length)
                throw new global::System.ArgumentException();

            // Hull-shader getter with the vertex-shader rules. Unequal span lengths throw
            // ArgumentException before the call, and ppConstantBuffers must have room for as many
            // entries as the spans hold.
            HSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstantLocal, pNumConstantsLocal);
        }
    }

    /// <summary>
    /// Hull-shader getter entry point. It forwards StartSlot, NumBuffers and the three output
    /// pointers unchanged.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void HSGetConstantBuffers1(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppConstantBuffers, [global::System.Runtime.InteropServices.Optional] uint* pFirstConstant, [global::System.Runtime.InteropServices.Optional] uint* pNumConstants)
    {
        // The try covers both the unwrap and the forwarded call.
        try
        {
            // Unwrap CCW.
            global::Windows.Win32.Foundation.HRESULT __result__ = ComHelpers.UnwrapCCW(pThis, out ID3D11DeviceContext4.Interface @this);
            // Throws when UnwrapCCW fails, so the catch handles the failure.
            __result__.ThrowOnFailure();

            // Invoke the implementation.
            @this.HSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (global::System.Exception __exception__)
        {
            // Fail fast on exception.
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }

    /// <inheritdoc cref="ID3D11DeviceContext3.DSGetConstantBuffers1" />
    internal void DSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
    {
        // Prepare optional parameter(s).
        fixed (uint* pNumConstantsLocal = &pNumConstants.GetPinnableReference()) fixed (uint* pFirstConstantLocal = &pFirstConstant.GetPinnableReference())
        {
            // Validate span length(s).
            if (pFirstConstant.Length != pNumConstants.Length)
                throw new global::System.ArgumentException();

            // Domain-shader getter. Example: spans of length 2 and 2 pass NumBuffers 2, and
            // lengths 2 and 0 throw, because one empty span does not make the other optional.
            DSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstantLocal, pNumConstantsLocal);
        }
    }

    /// <summary>
    /// Domain-shader getter entry point, identical in shape to the other getters.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void DSGetConstantBuffers1(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppConstantBuffers, [global::System.Runtime.InteropServices.Optional] uint* pFirstConstant, [global::System.Runtime.InteropServices.Optional] uint* pNumConstants)
    {
        // With no HRESULT to return, any failure inside ends the process.
        try
        {
            // Unwrap CCW.
            global::Windows.Win32.Foundation.HRESULT __result__ = ComHelpers.UnwrapCCW(pThis, out ID3D11DeviceContext4.Interface @this);
            // Stops on a failed unwrap before @this is used.
            __result__.ThrowOnFailure();

            // Invoke the implementation.
            @this.DSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (global::System.Exception __exception__)
        {
            // Fail fast on exception.
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }

    /// <inheritdoc cref="ID3D11DeviceContext3.GSGetConstantBuffers1" />
    internal void GSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
    {
        // Prepare optional parameter(s).
        fixed (uint* pNumConstantsLocal = &pNumConstants.GetPinnableReference()) fixed (uint* pFirstConstantLocal = &pFirstConstant.GetPinnableReference())
        {
            // Validate span length(s).
            if (pFirstConstant.Length != pNumConstants.Length)
                throw new global::System.ArgumentException();

            // Geometry-shader getter. The count comes from pNumConstants after the lengths are
            // checked to match.
            GSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstantLocal, pNumConstantsLocal);
        }
    }

    /// <summary>
    /// Geometry-shader getter entry point. The output pointers may be null, since they are marked
    /// Optional, and are not checked before being forwarded.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void GSGetConstantBuffers1(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppConstantBuffers, [global::System.Runtime.InteropServices.Optional] uint* pFirstConstant, [global::System.Runtime.InteropServices.Optional] uint* pNumConstants)
    {
        // Exceptions from the unwrap or the implementation both lead to FailFast.
        try
        {
            // Unwrap CCW.
            global::Windows.Win32.Foundation.HRESULT __result__ = ComHelpers.UnwrapCCW(pThis, out ID3D11DeviceContext4.Interface @this);
            // A failed unwrap becomes an exception here.
            __result__.ThrowOnFailure();

            // Invoke the implementation.
            @this.GSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (global::System.Exception __exception__)
        {
            // Fail fast on exception.
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }

    /// <inheritdoc cref="ID3D11DeviceContext3.PSGetConstantBuffers1" />
    internal void PSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
    {
        // Prepare optional parameter(s).
        fixed (uint* pNumConstantsLocal = &pNumConstants.GetPinnableReference()) fixed (uint* pFirstConstantLocal = &pFirstConstant.GetPinnableReference())
        {
            // Validate span length(s).
            if (pFirstConstant.Length != pNumConstants.Length)
                throw new global::System.ArgumentException();

            // Pixel-shader getter. Pinning happens before the length check, but nothing is called
            // until the check passes.
            PSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstantLocal, pNumConstantsLocal);
        }
    }

    /// <summary>
    /// Pixel-shader getter entry point, forwarding all arguments unchanged.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void PSGetConstantBuffers1(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppConstantBuffers, [global::System.Runtime.InteropServices.Optional] uint* pFirstConstant, [global::System.Runtime.InteropServices.Optional] uint* pNumConstants)
    {
        // Any exception ends the process, because this void method has no way to report it.
        try
        {
            // Unwrap CCW.
            global::Windows.Win32.Foundation.HRESULT __result__ = ComHelpers.UnwrapCCW(pThis, out ID3D11DeviceContext4.Interface @this);
            // Throws on a failed unwrap.
            __result__.ThrowOnFailure();

            // Invoke the implementation.
            @this.PSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (global::System.Exception __exception__)
        {
            // Fail fast on exception.
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }

    /// <inheritdoc cref="ID3D11DeviceContext3.CSGetConstantBuffers1" />
    internal void CSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, global::System.Span<uint> pFirstConstant, global::System.Span<uint> pNumConstants)
    {
        // Prepare optional parameter(s).
        fixed (uint* pNumConstantsLocal = &pNumConstants.GetPinnableReference()) fixed (uint* pFirstConstantLocal = &pFirstConstant.GetPinnableReference())
        {
            // Validate span length(s).
            if (pFirstConstant.Length != pNumConstants.Length)
                throw new global::System.ArgumentException();

            // Compute-shader getter. Three-element spans request three slots, and each span
            // receives up to three values.
            CSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstantLocal, pNumConstantsLocal);
        }
    }

    /// <summary>
    /// Compute-shader getter entry point. It is the last of the twelve-style constant-buffer
    /// callbacks in this part.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void CSGetConstantBuffers1(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppConstantBuffers, [global::System.Runtime.InteropServices.Optional] uint* pFirstConstant, [global::System.Runtime.InteropServices.Optional] uint* pNumConstants)
    {
        // Exceptions cannot cross into native code, so they end in FailFast.
        try
        {
            // Unwrap CCW.
            global::Windows.Win32.Foundation.HRESULT __result__ = ComHelpers.UnwrapCCW(pThis, out ID3D11DeviceContext4.Interface @this);
            // Converts a failed unwrap into an exception.
            __result__.ThrowOnFailure();

            // Invoke the implementation.
            @this.CSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (global::System.Exception __exception__)
        {
            // Fail fast on exception.
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }

    /// <inheritdoc cref="ID3D11DeviceContext3.SwapDeviceContextState" />
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void SwapDeviceContextState(ID3D11DeviceContext4* pThis, ID3DDeviceContextState* pState, [global::System.Runtime.InteropServices.Optional] ID3DDeviceContextState** ppPreviousState)
    {
        // Only the native entry point is declared for this method here. ppPreviousState is marked
        // Optional and is forwarded without a null check, so the implementation decides what a
        // null pointer means.
        try
        {
            // Unwrap CCW.
            global::Windows.Win32.Foundation.HRESULT __result__ = ComHelpers.UnwrapCCW(pThis, out ID3D11DeviceContext4.Interface @this);
            // A failed unwrap throws, and the catch then ends the process.
            __result__.ThrowOnFailure();

            // Invoke the implementation.
            @this.SwapDeviceContextState(pState, ppPreviousState);
        }
        catch (global::System.Exception __exception__)
        {
            // Fail fast on exception.
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }

    /// <inheritdoc cref="ID3D11DeviceContext3.ClearView" />
    internal void ClearView(ID3D11View* pView, global::System.ReadOnlySpan<float> Color, global::System.ReadOnlySpan<global::Windows.Win32.Foundation.RECT> pRect)
    {
        // Prepare optional parameter(s).
        fixed (global::Windows.Win32.Foundation.RECT* pRectLocal = &pRect.GetPinnableReference()) fixed (float* pColorLocal = &Color.GetPinnableReference())
        {
            // Validate span length(s).
            if (Color.Length < 4)
                throw new global::System.ArgumentException();

            // Color must hold at least four floats. Longer spans pass the check, and only their
            // start address is passed on. The rectangle count is pRect.Length, so an empty span
            // gives a null pointer and NumRects 0. Example: a Color of length 3 throws
            // ArgumentException, while length 4 with two RECTs passes NumRects 2.
            ClearView(pView, pColorLocal, pRectLocal, (uint)pRect.Length);
        }
    }

    /// <summary>
    /// Native ClearView entry point. Color arrives as a bare float pointer with no length, so the
    /// wrapper's four-element check does not apply to native callers.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void ClearView(ID3D11DeviceContext4* pThis, ID3D11View* pView, float* Color, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Foundation.RECT* pRect, uint NumRects)
    {
        // The method returns void, so failures end in FailFast.
        try
        {
            // Unwrap CCW.
            global::Windows.Win32.Foundation.HRESULT __result__ = ComHelpers.UnwrapCCW(pThis, out ID3D11DeviceContext4.Interface @this);
            // Throws on a failed unwrap.
            __result__.ThrowOnFailure();

            // Invoke the implementation.
            @this.ClearView(pView, Color, pRect, NumRects);
        }
        catch (global::System.Exception __exception__)
        {
            // Fail fast on exception.
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }

    /// <inheritdoc cref="ID3D11DeviceContext3.DiscardView1" />
    internal void DiscardView1(ID3D11View* pResourceView, global::System.ReadOnlySpan<global::Windows.Win32.Foundation.RECT> pRects)
    {
        // Prepare optional parameter(s).
        fixed (global::Windows.Win32.Foundation.RECT* pRectsLocal = &pRects.GetPinnableReference())
        {
            // With only one span there is nothing to compare, so no length check is needed.
            // NumRects is pRects.Length, and an empty span gives a null pointer with a count of 0,
            // which asks for no rectangles.
            DiscardView1(pResourceView, pRectsLocal, (uint)pRects.Length);
        }
    }

    /// <summary>
    /// Native DiscardView1 entry point. It forwards the view, the rectangle pointer and NumRects
    /// unchanged.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void DiscardView1(ID3D11DeviceContext4* pThis, ID3D11View* pResourceView, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Foundation.RECT* pRects, uint NumRects)
    {
        // Void result, so any exception leads to FailFast.
        try
        {
            // Unwrap CCW.
            global::Windows.Win32.Foundation.HRESULT __result__ = ComHelpers.UnwrapCCW(pThis, out ID3D11DeviceContext4.Interface @this);
            // A failed unwrap throws before the implementation runs.
            __result__.ThrowOnFailure();

            // Invoke the implementation.
            @this.DiscardView1(pResourceView, pRects, NumRects);
        }
        catch (global::System.Exception __exception__)
        {
            // Fail fast on exception.
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }

    /// <inheritdoc cref="ID3D11DeviceContext3.UpdateTileMappings" />
    internal void UpdateTileMappings(ID3D11Resource* pTiledResource, global::System.ReadOnlySpan<D3D11_TILED_RESOURCE_COORDINATE> pTiledResourceRegionStartCoordinates, global::System.ReadOnlySpan<D3D11_TILE_REGION_SIZE> pTiledResourceRegionSizes, ID3D11Buffer* pTilePool, global::System.ReadOnlySpan<uint> pRangeFlags, global::System.ReadOnlySpan<uint> pTilePoolStartOffsets, global::System.ReadOnlySpan<uint> pRangeTileCounts, uint Flags)
    {
        // Prepare optional parameter(s).
        fixed (uint* pRangeTileCountsLocal = &pRangeTileCounts.GetPinnableReference()) fixed (uint* pTilePoolStartOffsetsLocal = &pTilePoolStartOffsets.GetPinnableReference()) fixed (uint* pRangeFlagsLocal = &pRangeFlags.GetPinnableReference()) fixed (D3D11_TILE_REGION_SIZE* pTiledResourceRegionSizesLocal = &pTiledResourceRegionSizes.GetPinnableReference()) fixed (D3D11_TILED_RESOURCE_COORDINATE* pTiledResourceRegionStartCoordinatesLocal = &pTiledResourceRegionStartCoordinates.GetPinnableReference())
        {
            // Validate span length(s).
            if (pTiledResourceRegionStartCoordinates.Length != pTiledResourceRegionSizes.Length)
                throw new global::System.ArgumentException();
            // The range arrays form a second group, separate from the region arrays. Flags, start
            // offsets and tile counts must match each other but not the region count.
            if (pRangeFlags.Length != pTilePoolStartOffsets.Length)
                throw new global::System.ArgumentException();
            // Together with the previous check, this gives all three range spans the same length,
            // so any of them could supply NumRanges.
            if (pRangeFlags.Length != pRangeTileCounts.Length)
                throw new global::System.ArgumentException();

            // Example: two start coordinates and two sizes with three flags, offsets and counts
            // pass NumTiledResourceRegions 2 and NumRanges 3. Empty spans pin to null with a count
            // of 0. pTilePool and Flags pass through untouched.
            UpdateTileMappings(pTiledResource, (uint)pTiledResourceRegionSizes.Length, pTiledResourceRegionStartCoordinatesLocal, pTiledResourceRegionSizesLocal, pTilePool, (uint)pRangeTileCounts.Length, pRangeFlagsLocal, pTilePoolStartOffsetsLocal, pRangeTileCountsLocal, Flags);
        }
    }

    /// <summary>
    /// This entry point returns an HRESULT, unlike the void ones. Failures are reported to the
    /// native caller instead of ending the process.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static global::Windows.Win32.Foundation.HRESULT UpdateTileMappings(ID3D11DeviceContext4* pThis, ID3D11Resource* pTiledResource, uint NumTiledResourceRegions, [global::System.Runtime.InteropServices.Optional] D3D11_TILED_RESOURCE_COORDINATE* pTiledResourceRegionStartCoordinates, [global::System.Runtime.InteropServices.Optional] D3D11_TILE_REGION_SIZE* pTiledResourceRegionSizes, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer* pTilePool, uint NumRanges, [global::System.Runtime.InteropServices.Optional] uint* pRangeFlags, [global::System.Runtime.InteropServices.Optional] uint* pTilePoolStartOffsets, [global::System.Runtime.InteropServices.Optional] uint* pRangeTileCounts, uint Flags)
    {
        // Any exception from the unwrap or the implementation is converted to its
        // Exception.HResult. For example, an ArgumentException reaches the caller as E_INVALIDARG.
        try
        {
            // Unwrap CCW.
            global::Windows.Win32.Foundation.HRESULT __result__ = ComHelpers.UnwrapCCW(pThis, out ID3D11DeviceContext4.Interface @this);
            // A failed unwrap is returned as-is, and the implementation is not called.
            if (__result__.Failed)
                return __result__;

            // Invoke the implementation.
            return @this.UpdateTileMappings(pTiledResource, NumTiledResourceRegions, pTiledResourceRegionStartCoordinates, pTiledResourceRegionSizes, pTilePool, NumRanges, pRangeFlags, pTilePoolStartOffsets, pRangeTileCounts, Flags);
        }
        catch (global::System.Exception __exception__)
        {
            // Return error code.
            return ((global::Windows.Win32.Foundation.HRESULT)__exception__.HResult);
        }
    }

    /// <inheritdoc cref="ID3D11DeviceContext3.CopyTileMappings" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal void CopyTileMappings(ID3D11Resource* pDestTiledResource, in D3D11_TILED_RESOURCE_COORDINATE pDestRegionStartCoordinate, ID3D11Resource* pSourceTiledResource, in D3D11_TILED_RESOURCE_COORDINATE pSourceRegionStartCoordinate, in D3D11_TILE_REGION_SIZE pTileRegionSize, uint Flags)
    {
        // Prepare optional parameter(s).
        fixed (D3D11_TILE_REGION_SIZE* pTileRegionSizeLocal = &pTileRegionSize) fixed (D3D11_TILED_RESOURCE_COORDINATE* pSourceRegionStartCoordinateLocal = &pSourceRegionStartCoordinate) fixed (D3D11_TILED_RESOURCE_COORDINATE* pDestRegionStartCoordinateLocal = &pDestRegionStartCoordinate)
        {
            // The in arguments are pinned by address, so they cannot move while the pointers are
            // used. OverloadResolutionPriority(1) makes the compiler prefer this overload over an
            // otherwise equally good candidate.
            CopyTileMappings(pDestTiledResource, pDestRegionStartCoordinateLocal, pSourceTiledResource, pSourceRegionStartCoordinateLocal, pTileRegionSizeLocal, Flags);
        }
    }

    /// <summary>
    /// Returns an HRESULT, so failures go back to the native caller as codes.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static global::Windows.Win32.Foundation.HRESULT CopyTileMappings(ID3D11DeviceContext4* pThis, ID3D11Resource* pDestTiledResource, D3D11_TILED_RESOURCE_COORDINATE* pDestRegionStartCoordinate, ID3D11Resource* pSourceTiledResource, D3D11_TILED_RESOURCE_COORDINATE* pSourceRegionStartCoordinate, D3D11_TILE_REGION_SIZE* pTileRegionSize, uint Flags)
    {
        // Exceptions are caught and turned into their HResult instead of ending the process.
        try
        {
            // Unwrap CCW.
            global::Windows.Win32.Foundation.HRESULT __result__ = ComHelpers.UnwrapCCW(pThis, out ID3D11DeviceContext4.Interface @this);
            // Returns the unwrap failure code directly.
            if (__result__.Failed)
                return __result__;

            // Invoke the implementation.
            return @this.CopyTileMappings(pDestTiledResource, pDestRegionStartCoordinate, pSourceTiledResource, pSourceRegionStartCoordinate, pTileRegionSize, Flags);
        }
        catch (global::System.Exception __exception__)
        {
            // Return error code.
            return ((global::Windows.Win32.Foundation.HRESULT)__exception__.HResult);
        }
    }

    /// <inheritdoc cref="ID3D11DeviceContext3.CopyTiles" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal void CopyTiles(ID3D11Resource* pTiledResource, in D3D11_TILED_RESOURCE_COORDINATE pTileRegionStartCoordinate, in D3D11_TILE_REGION_SIZE pTileRegionSize, ID3D11Buffer* pBuffer, ulong BufferStartOffsetInBytes, uint Flags)
    {
        // Prepare optional parameter(s).
        fixed (D3D11_TILE_REGION_SIZE* pTileRegionSizeLocal = &pTileRegionSize) fixed (D3D11_TILED_RESOURCE_COORDINATE* pTileRegionStartCoordinateLocal = &pTileRegionStartCoordinate)
        {
            // Both structs are pinned from the in arguments. pBuffer, BufferStartOffsetInBytes and
            // Flags are passed by value with no range check here.
            CopyTiles(pTiledResource, pTileRegionStartCoordinateLocal, pTileRegionSizeLocal, pBuffer, BufferStartOffsetInBytes, Flags);
        }
    }

    /// <summary>
    /// CopyTiles entry point. It returns void even though the neighbouring tile-mapping methods
    /// return HRESULT, so it uses the FailFast path.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void CopyTiles(ID3D11DeviceContext4* pThis, ID3D11Resource* pTiledResource, D3D11_TILED_RESOURCE_COORDINATE* pTileRegionStartCoordinate, D3D11_TILE_REGION_SIZE* pTileRegionSize, ID3D11Buffer* pBuffer, ulong BufferStartOffsetInBytes, uint Flags)
    {
        // Any exception here ends the process.
        try
        {
            // Unwrap CCW.
            global::Windows.Win32.Foundation.HRESULT __result__ = ComHelpers.UnwrapCCW(pThis, out ID3D11DeviceContext4.Interface @this);
            // A failed unwrap becomes an exception.
            __result__.ThrowOnFailure();

            // Invoke the implementation.
            @this.CopyTiles(pTiledResource, pTileRegionStartCoordinate, pTileRegionSize, pBuffer, BufferStartOffsetInBytes, Flags);
        }
        catch (global::System.Exception __exception__)
        {
            // Fail fast on exception.
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }

    /// <inheritdoc cref="ID3D11DeviceContext3.UpdateTiles" />
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal void UpdateTiles(ID3D11Resource* pDestTiledResource, in D3D11_TILED_RESOURCE_COORDINATE pDestTileRegionStartCoordinate, in D3D11_TILE_REGION_SIZE pDestTileRegionSize, void* pSourceTileData, uint Flags)
    {
        // Prepare optional parameter(s).
        fixed (D3D11_TILE_REGION_SIZE* pDestTileRegionSizeLocal = &pDestTileRegionSize) fixed (D3D11_TILED_RESOURCE_COORDINATE* pDestTileRegionStartCoordinateLocal = &pDestTileRegionStartCoordinate)
        {
            // pSourceTileData is an untyped pointer passed on unchanged. Its size is not known
            // here, so the caller must make sure it covers the region described by
            // pDestTileRegionSize.
            UpdateTiles(pDestTiledResource, pDestTileRegionStartCoordinateLocal, pDestTileRegionSizeLocal, pSourceTileData, Flags);
        }
    }

    /// <summary>
    /// UpdateTiles entry point. It forwards the destination resource, both struct pointers, the
    /// source data and Flags.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void UpdateTiles(ID3D11DeviceContext4* pThis, ID3D11Resource* pDestTiledResource, D3D11_TILED_RESOURCE_COORDINATE* pDestTileRegionStartCoordinate, D3D11_TILE_REGION_SIZE* pDestTileRegionSize, void* pSourceTileData, uint Flags)
    {
        // Void result, so exceptions end in FailFast.
        try
        {
            // Unwrap CCW.
            global::Windows.Win32.Foundation.HRESULT __result__ = ComHelpers.UnwrapCCW(pThis, out ID3D11DeviceContext4.Interface @this);
            // Throws on a failed unwrap.
            __result__.ThrowOnFailure();

            // Invoke the implementation.
            @this.UpdateTiles(pDestTiledResource, pDestTileRegionStartCoordinate, pDestTileRegionSize, pSourceTileData, Flags);
        }
        catch (global::System.Exception __exception__)
        {
            // Fail fast on exception.
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }

    /// <inheritdoc cref="ID3D11DeviceContext3.ResizeTilePool" />
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static global::Windows.Win32.Foundation.HRESULT ResizeTilePool(ID3D11DeviceContext4* pThis, ID3D11Buffer* pTilePool, ulong NewSizeInBytes)
    {
        // HRESULT result: an exception turns into its HResult, and a failed unwrap is returned
        // unchanged.
        try
        {
            // Unwrap CCW.
            global::Windows.Win32.Foundation.HRESULT __result__ = ComHelpers.UnwrapCCW(pThis, out ID3D11DeviceContext4.Interface @this);
            // Returns the unwrap failure without calling the implementation.
            if (__result__.Failed)
                return __result__;

            // Invoke the implementation.
            return @this.ResizeTilePool(pTilePool, NewSizeInBytes);
        }
        catch (global::System.Exception __exception__)
        {
            // Return error code.
            return ((global::Windows.Win32.Foundation.HRESULT)__exception__.HResult);
        }
    }

    /// <inheritdoc cref="ID3D11DeviceContext3.TiledResourceBarrier" />
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void TiledResourceBarrier(ID3D11DeviceContext4* pThis, [global::System.Runtime.InteropServices.Optional] ID3D11DeviceChild* pTiledResourceOrViewAccessBeforeBarrier, [global::System.Runtime.InteropServices.Optional] ID3D11DeviceChild* pTiledResourceOrViewAccessAfterBarrier)
    {
        // Both arguments are marked Optional and are forwarded without checks. The method returns
        // void, so any failure ends the process.
        try
        {
            // Unwrap CCW.
            global::Windows.Win32.Foundation.HRESULT __result__ = ComHelpers.UnwrapCCW(pThis, out ID3D11DeviceContext4.Interface @this);
            // A failed unwrap throws, and the catch then calls FailFast.
            __result__.ThrowOnFailure();

            // Invoke the implementation.
            @this.TiledResourceBarrier(pTiledResourceOrViewAccessBeforeBarrier, pTiledResourceOrViewAccessAfterBarrier);
        }
        catch (global::System.Exception __exception__)
        {
            // Fail fast on exception.
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }
}
