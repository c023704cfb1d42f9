/*
 * Bridges Direct3D 11 device-context calls between managed and native code in two directions.
 * Instance methods take spans or in-references, pin them with fixed, check that related spans
 * agree in length, and pass raw pointers to pointer-based overloads, using span lengths as element
 * counts. The static UnmanagedCallersOnly methods are entry points that native code reaches
 * through function pointers. Each one unwraps the managed Interface object behind pThis and
 * forwards its arguments unchanged. Entry points that return HRESULT turn failures and exceptions
 * into return codes, while void entry points have no way to report an error and end the process
 * with Environment.FailFast.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.System.Com;
using Windows.Win32.Graphics.Direct3D11;
using Windows.Win32.Graphics.Dxgi;

namespace Windows.Win32.Graphics.Direct3D11;

internal unsafe partial struct ID3D11DeviceContext3
{
    /// <summary>
    /// Binds geometry-shader constant buffers from StartSlot upward. The slot count comes from
    /// pNumConstants.Length, so StartSlot 1 with two-element spans sets slots 1 and 2.
    /// ppConstantBuffers is not length-checked and must point to at least that many entries.
    /// </summary>
    internal void GSSetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
    {
        // Pinning keeps the span memory from moving while native code reads it. An empty span pins
        // to a null pointer here instead of throwing.
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                // Each buffer needs one first-constant entry and one constant-count entry, so the
                // spans must match. Without this check, native code would read past the end of the
                // shorter span.
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new ArgumentException();
                }

                // Goes to the pointer-taking instance overload, not the static entry point below,
                // which takes pThis as its first argument.
                GSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
    }

    /// <summary>
    /// Only native code may call this method. The stdcall convention matches what native COM
    /// callers use for this slot.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    static void GSSetConstantBuffers1(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
    {
        try
        {
            // UnwrapCCW recovers the managed implementation behind the native this-pointer. A
            // failing HRESULT becomes an exception and lands in the catch block below.
            ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var iface).ThrowOnFailure();
            // Arguments pass through unchanged, including null optional pointers.
            iface.GSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (Exception e)
        {
            // A void method cannot return an error code, and the native caller cannot handle a
            // managed exception. So the process ends here, with the exception attached for
            // diagnostics.
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Pixel-shader counterpart of GSSetConstantBuffers1 with the same rules. For example, spans of
    /// length 3 at StartSlot 0 update slots 0 through 2.
    /// </summary>
    internal void PSSetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                // The check runs after pinning, which has no side effect, so a mismatch still
                // throws before anything reaches native code.
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new ArgumentException();
                }

                // A span length is never negative, so the cast to uint keeps its value.
                PSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    static void PSSetConstantBuffers1(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
    {
        try
        {
            // If the unwrap fails, ThrowOnFailure raises an exception and the interface call never
            // runs.
            ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var iface).ThrowOnFailure();
            iface.PSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (Exception e)
        {
            // Same fatal path as the other void entry points, because no status can be handed back
            // to the native caller.
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Compute-shader variant. A pair of zero-length spans passes the length check and sends a
    /// count of zero with null constant pointers.
    /// </summary>
    internal void CSSetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                // Mismatched lengths throw ArgumentException with no message or parameter name, so
                // the stack trace is the only clue to which call failed.
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new ArgumentException();
                }

                CSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    static void CSSetConstantBuffers1(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
    {
        try
        {
            // Same unwrap-then-forward pattern as the other shader stages, with only the interface
            // method changed.
            ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var iface).ThrowOnFailure();
            iface.CSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Reads back vertex-shader constant-buffer bindings into writable spans. Their common length
    /// sets how many slots are queried, so spans of 4 at StartSlot 2 fill entries for slots 2
    /// through 5. ppConstantBuffers receives one pointer per slot and must have room for that many.
    /// </summary>
    internal void VSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                // Both output spans receive one value per slot. Unequal lengths would leave the
                // longer one partly unwritten or let native code write past the shorter one.
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new ArgumentException();
                }

                // The pointers stay pinned until this call returns, so native writes land in the
                // caller's spans.
                VSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
    }

    /// <summary>
    /// The new Type[] array form is equivalent to the collection-expression form used on the set
    /// methods.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void VSGetConstantBuffers1(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var iface).ThrowOnFailure();
            // Output pointers are forwarded as-is, so the managed implementation writes straight
            // into the native caller's memory.
            iface.VSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Hull-shader readback with the same contract: the span length is the slot count, and
    /// ppConstantBuffers must hold that many pointers.
    /// </summary>
    internal void HSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                // Guards the shared count, because NumBuffers is taken from pNumConstants alone.
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new ArgumentException();
                }

                // Passing zero-length spans queries no slots and hands null pointers to native
                // code.
                HSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void HSGetConstantBuffers1(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var iface).ThrowOnFailure();
            iface.HSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Domain-shader readback following the same pin, check and forward sequence.
    /// </summary>
    internal void DSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                // The ArgumentException is thrown while both spans are still pinned, and the fixed
                // blocks release them as it propagates.
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new ArgumentException();
                }

                DSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void DSGetConstantBuffers1(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var iface).ThrowOnFailure();
            iface.DSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Geometry-shader readback, the get counterpart of GSSetConstantBuffers1 above.
    /// </summary>
    internal void GSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new ArgumentException();
                }

                // For example, spans of length 2 at StartSlot 14 query slots 14 and 15.
                GSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void GSGetConstantBuffers1(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var iface).ThrowOnFailure();
            iface.GSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Pixel-shader readback with the same matched-length requirement on the two output spans.
    /// </summary>
    internal void PSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new ArgumentException();
                }

                PSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void PSGetConstantBuffers1(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var iface).ThrowOnFailure();
            iface.PSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Compute-shader readback, the last of the per-stage get wrappers in this group.
    /// </summary>
    internal void CSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
    {
        fixed (uint* pNumConstants2 = &pNumConstants.GetPinnableReference())
            fixed (uint* pFirstConstant2 = &pFirstConstant.GetPinnableReference())
            {
                if (pFirstConstant.Length != pNumConstants.Length)
                {
                    throw new ArgumentException();
                }

                // The count sent is the span length, not the number of buffers actually bound, so
                // unused slots still receive entries.
                CSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant2, pNumConstants2);
            }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void CSGetConstantBuffers1(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var iface).ThrowOnFailure();
            iface.CSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// No span wrapper exists for this entry point: pState and ppPreviousState pass through as raw
    /// pointers, and ppPreviousState may be null as its Optional marking allows.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void SwapDeviceContextState(ID3D11DeviceContext3* pThis, ID3DDeviceContextState* pState, [Optional] ID3DDeviceContextState** ppPreviousState)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var iface).ThrowOnFailure();
            // Any previous-state pointer is written by the managed implementation through
            // ppPreviousState.
            iface.SwapDeviceContextState(pState, ppPreviousState);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Clears pView to Color within the rectangles in pRect. The rectangle count is pRect.Length,
    /// so an empty span passes a null rectangle pointer with a count of zero.
    /// </summary>
    internal void ClearView(ID3D11View* pView, ReadOnlySpan<float> Color, ReadOnlySpan<RECT> pRect)
    {
        fixed (float* pColor = &Color.GetPinnableReference())
            fixed (RECT* pRect2 = &pRect.GetPinnableReference())
            {
                // Color must supply four floats. A span of 3 throws, while a span of 5 passes this
                // check.
                if (Color.Length < 4)
                {
                    throw new ArgumentException();
                }

                // Only the rectangle count is passed; the colour length is not, so the callee
                // relies on the check above.
                ClearView(pView, pColor, pRect2, (uint)pRect.Length);
            }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void ClearView(ID3D11DeviceContext3* pThis, ID3D11View* pView, float* Color, [Optional] RECT* pRect, uint NumRects)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var iface).ThrowOnFailure();
            // Color is forwarded as a bare pointer, so the four-float requirement is enforced only
            // by the instance wrapper, not on this native path.
            iface.ClearView(pView, Color, pRect, NumRects);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// No length check is needed here, because the single span supplies both the rectangle pointer
    /// and its count.
    /// </summary>
    internal void DiscardView1(ID3D11View* pResourceView, ReadOnlySpan<RECT> pRects)
    {
        fixed (RECT* pRects2 = &pRects.GetPinnableReference())
        {
            // An empty pRects span sends a null pointer with NumRects 0.
            DiscardView1(pResourceView, pRects2, (uint)pRects.Length);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void DiscardView1(ID3D11DeviceContext3* pThis, ID3D11View* pResourceView, [Optional] RECT* pRects, uint NumRects)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var iface).ThrowOnFailure();
            // Forwards the view and rectangles unchanged to the managed implementation.
            iface.DiscardView1(pResourceView, pRects, NumRects);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// The spans form two groups. Region coordinates and sizes describe regions of pTiledResource,
    /// while flags, tile-pool offsets and tile counts describe ranges in pTilePool. Each group must
    /// agree internally, but the two groups may differ: two regions with three ranges passes
    /// NumTiledResourceRegions 2 and NumRanges 3.
    /// </summary>
    internal void UpdateTileMappings(ID3D11Resource* pTiledResource, ReadOnlySpan<D3D11_TILED_RESOURCE_COORDINATE> pTiledResourceRegionStartCoordinates, ReadOnlySpan<D3D11_TILE_REGION_SIZE> pTiledResourceRegionSizes, ID3D11Buffer* pTilePool, ReadOnlySpan<uint> pRangeFlags, ReadOnlySpan<uint> pTilePoolStartOffsets, ReadOnlySpan<uint> pRangeTileCounts, uint Flags)
    {
        fixed (uint* pRangeTileCounts2 = &pRangeTileCounts.GetPinnableReference())
            fixed (uint* pTilePoolStartOffsets2 = &pTilePoolStartOffsets.GetPinnableReference())
                fixed (uint* pRangeFlags2 = &pRangeFlags.GetPinnableReference())
                    fixed (D3D11_TILE_REGION_SIZE* pTiledResourceRegionSizes2 = &pTiledResourceRegionSizes.GetPinnableReference())
                        fixed (D3D11_TILED_RESOURCE_COORDINATE* pTiledResourceRegionStartCoordinates2 = &pTiledResourceRegionStartCoordinates.GetPinnableReference())
                        {
                            // Each region needs a start coordinate paired with a size.
                            if (pTiledResourceRegionStartCoordinates.Length != pTiledResourceRegionSizes.Length)
                            {
                                throw new ArgumentException();
                            }

                            // Every range needs both a flag and a start offset.
                            if (pRangeFlags.Length != pTilePoolStartOffsets.Length)
                            {
                                throw new ArgumentException();
                            }

                            // Together with the previous check, this makes all three range spans
                            // the same length, so NumRanges can be read from any one of them.
                            if (pRangeFlags.Length != pRangeTileCounts.Length)
                            {
                                throw new ArgumentException();
                            }

                            // The region count is read from the sizes span and the range count
                            // from the tile-count span, both equal to their partners after the
                            // checks.
                            UpdateTileMappings(pTiledResource, (uint)pTiledResourceRegionSizes.Length, pTiledResourceRegionStartCoordinates2, pTiledResourceRegionSizes2, pTilePool, (uint)pRangeTileCounts.Length, pRangeFlags2, pTilePoolStartOffsets2, pRangeTileCounts2, Flags);
                        }
    }

    /// <summary>
    /// Unlike the void entry points, this one reports failure through its return value instead of
    /// ending the process.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static HRESULT UpdateTileMappings(ID3D11DeviceContext3* pThis, ID3D11Resource* pTiledResource, uint NumTiledResourceRegions, [Optional] D3D11_TILED_RESOURCE_COORDINATE* pTiledResourceRegionStartCoordinates, [Optional] D3D11_TILE_REGION_SIZE* pTiledResourceRegionSizes, [Optional] ID3D11Buffer* pTilePool, uint NumRanges, [Optional] uint* pRangeFlags, [Optional] uint* pTilePoolStartOffsets, [Optional] uint* pRangeTileCounts, uint Flags)
    {
        try
        {
            // An unwrap failure is returned as-is rather than thrown, so the native caller sees
            // the original code.
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var iface);
            if (hr.Failed)
            {
                return hr;
            }

            return iface.UpdateTileMappings(pTiledResource, NumTiledResourceRegions, pTiledResourceRegionStartCoordinates, pTiledResourceRegionSizes, pTilePool, NumRanges, pRangeFlags, pTilePoolStartOffsets, pRangeTileCounts, Flags);
        }
        catch (Exception e)
        {
            // Any managed exception becomes its own HResult value, so nothing escapes into native
            // code and the process keeps running.
            return (HRESULT)e.HResult;
        }
    }

    /// <summary>
    /// OverloadResolutionPriority(1) makes overload resolution prefer this in-reference form when a
    /// call could bind to more than one overload of this name. The arguments are single structs, so
    /// there are no lengths to check.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal void CopyTileMappings(ID3D11Resource* pDestTiledResource, in D3D11_TILED_RESOURCE_COORDINATE pDestRegionStartCoordinate, ID3D11Resource* pSourceTiledResource, in D3D11_TILED_RESOURCE_COORDINATE pSourceRegionStartCoordinate, in D3D11_TILE_REGION_SIZE pTileRegionSize, uint Flags)
    {
        // Taking the address of an in parameter needs fixed, because the reference may point into
        // movable memory such as a field of a heap object.
        fixed (D3D11_TILE_REGION_SIZE* pTileRegionSize2 = &pTileRegionSize)
            fixed (D3D11_TILED_RESOURCE_COORDINATE* pSourceRegionStartCoordinate2 = &pSourceRegionStartCoordinate)
                fixed (D3D11_TILED_RESOURCE_COORDINATE* pDestRegionStartCoordinate2 = &pDestRegionStartCoordinate)
                {
                    CopyTileMappings(pDestTiledResource, pDestRegionStartCoordinate2, pSourceTiledResource, pSourceRegionStartCoordinate2, pTileRegionSize2, Flags);
                }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static HRESULT CopyTileMappings(ID3D11DeviceContext3* pThis, ID3D11Resource* pDestTiledResource, D3D11_TILED_RESOURCE_COORDINATE* pDestRegionStartCoordinate, ID3D11Resource* pSourceTiledResource, D3D11_TILED_RESOURCE_COORDINATE* pSourceRegionStartCoordinate, D3D11_TILE_REGION_SIZE* pTileRegionSize, uint Flags)
    {
        try
        {
            // Same code-returning unwrap as UpdateTileMappings, so a bad this-pointer yields a
            // failed HRESULT instead of a crash.
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var iface);
            if (hr.Failed)
            {
                return hr;
            }

            return iface.CopyTileMappings(pDestTiledResource, pDestRegionStartCoordinate, pSourceTiledResource, pSourceRegionStartCoordinate, pTileRegionSize, Flags);
        }
        catch (Exception e)
        {
            // Exceptions from the managed CopyTileMappings come back to native code as their
            // HResult.
            return (HRESULT)e.HResult;
        }
    }

    /// <summary>
    /// Pins the region start and size structs, then forwards the buffer, its 64-bit byte offset and
    /// Flags unchanged.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal void CopyTiles(ID3D11Resource* pTiledResource, in D3D11_TILED_RESOURCE_COORDINATE pTileRegionStartCoordinate, in D3D11_TILE_REGION_SIZE pTileRegionSize, ID3D11Buffer* pBuffer, ulong BufferStartOffsetInBytes, uint Flags)
    {
        fixed (D3D11_TILE_REGION_SIZE* pTileRegionSize2 = &pTileRegionSize)
            fixed (D3D11_TILED_RESOURCE_COORDINATE* pTileRegionStartCoordinate2 = &pTileRegionStartCoordinate)
            {
                CopyTiles(pTiledResource, pTileRegionStartCoordinate2, pTileRegionSize2, pBuffer, BufferStartOffsetInBytes, Flags);
            }
    }

    /// <summary>
    /// This entry point is void on the native side, so failures end the process rather than
    /// producing a return code.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void CopyTiles(ID3D11DeviceContext3* pThis, ID3D11Resource* pTiledResource, D3D11_TILED_RESOURCE_COORDINATE* pTileRegionStartCoordinate, D3D11_TILE_REGION_SIZE* pTileRegionSize, ID3D11Buffer* pBuffer, ulong BufferStartOffsetInBytes, uint Flags)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var iface).ThrowOnFailure();
            iface.CopyTiles(pTiledResource, pTileRegionStartCoordinate, pTileRegionSize, pBuffer, BufferStartOffsetInBytes, Flags);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// pSourceTileData stays a raw pointer, and this wrapper computes no size for it. The caller
    /// must supply enough data for the whole region.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal void UpdateTiles(ID3D11Resource* pDestTiledResource, in D3D11_TILED_RESOURCE_COORDINATE pDestTileRegionStartCoordinate, in D3D11_TILE_REGION_SIZE pDestTileRegionSize, void* pSourceTileData, uint Flags)
    {
        fixed (D3D11_TILE_REGION_SIZE* pDestTileRegionSize2 = &pDestTileRegionSize)
            fixed (D3D11_TILED_RESOURCE_COORDINATE* pDestTileRegionStartCoordinate2 = &pDestTileRegionStartCoordinate)
            {
                UpdateTiles(pDestTiledResource, pDestTileRegionStartCoordinate2, pDestTileRegionSize2, pSourceTileData, Flags);
            }
    }

    /// <summary>
    /// Mirrors CopyTiles: only pointers and Flags cross over, with no validation on this side.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void UpdateTiles(ID3D11DeviceContext3* pThis, ID3D11Resource* pDestTiledResource, D3D11_TILED_RESOURCE_COORDINATE* pDestTileRegionStartCoordinate, D3D11_TILE_REGION_SIZE* pDestTileRegionSize, void* pSourceTileData, uint Flags)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var iface).ThrowOnFailure();
            iface.UpdateTiles(pDestTiledResource, pDestTileRegionStartCoordinate, pDestTileRegionSize, pSourceTileData, Flags);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Returns an HRESULT, so it follows the code-returning pattern. NewSizeInBytes is a 64-bit
    /// byte count passed through unchanged.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static HRESULT ResizeTilePool(ID3D11DeviceContext3* pThis, ID3D11Buffer* pTilePool, ulong NewSizeInBytes)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var iface);
            if (hr.Failed)
            {
                return hr;
            }

            // The managed ResizeTilePool result goes straight back as the native return value.
            return iface.ResizeTilePool(pTilePool, NewSizeInBytes);
        }
        catch (Exception e)
        {
            return (HRESULT)e.HResult;
        }
    }

    /// <summary>
    /// Both arguments are optional and are forwarded even when null. Nothing here checks which
    /// device children they refer to.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void TiledResourceBarrier(ID3D11DeviceContext3* pThis, [Optional] ID3D11DeviceChild* pTiledResourceOrViewAccessBeforeBarrier, [Optional] ID3D11DeviceChild* pTiledResourceOrViewAccessAfterBarrier)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var iface).ThrowOnFailure();
            // The before and after arguments keep their order, which the barrier relies on.
            iface.TiledResourceBarrier(pTiledResourceOrViewAccessBeforeBarrier, pTiledResourceOrViewAccessAfterBarrier);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }
}
