/*
 * Bridges the ID3D11DeviceContext3 COM interface in both directions. Instance overloads take
 * managed arguments (a string, an out BOOL, a SafeHandle), turn them into raw pointers or handles
 * and call the pointer-based overloads. Static stdcall entry points receive native calls on pThis,
 * recover the managed object behind it and forward to it. Because none of these methods returns an
 * HRESULT, any exception in an entry point ends the process through FailFast instead of reaching
 * native code.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using static Windows.Win32.PInvoke;

namespace Windows.Win32.Graphics.Direct3D11;

internal unsafe partial struct ID3D11DeviceContext3 : IVTable<ID3D11DeviceContext3, ID3D11DeviceContext3.Vtbl>, IVTable, IComIID
{
    /// <summary>
    /// Returns the target's BOOL unchanged. A failed unwrap is turned into an exception too, so it
    /// also ends in FailFast.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static BOOL IsAnnotationEnabled(ID3D11DeviceContext3* pThis)
    {
        try
        {
            // UnwrapCCW finds the managed object behind pThis and reports failure as an HRESULT,
            // which the next line converts into an exception.
            var __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var ____target);
            __result.ThrowOnFailure();
            return ____target.IsAnnotationEnabled();
        }
        catch (Exception __exception__)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            // FailFast never returns. This throw only satisfies C#'s rule that every path of a
            // BOOL-returning method ends in return or throw.
            throw;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void SetMarkerInt(string pLabel, int Data)
    {
        // Pinning stops the GC from moving the string while native code reads it as a
        // null-terminated wide string. A null string yields a null pointer, and the pointer is
        // valid only inside this block.
        fixed (char* pLabel2 = pLabel)
        {
            SetMarkerInt((PCWSTR)pLabel2, Data);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static void SetMarkerInt(ID3D11DeviceContext3* pThis, PCWSTR pLabel, int Data)
    {
        try
        {
            var __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var ____target);
            __result.ThrowOnFailure();
            // Passes the label pointer through unchanged, so it is valid only for the duration of
            // this call.
            ____target.SetMarkerInt(pLabel, Data);
        }
        catch (Exception __exception__)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void BeginEventInt(string pLabel, int Data)
    {
        // Pinned the same way as in SetMarkerInt: the pointer is valid only inside this block, and
        // a null string gives a null pointer.
        fixed (char* pLabel2 = pLabel)
        {
            BeginEventInt((PCWSTR)pLabel2, Data);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static void BeginEventInt(ID3D11DeviceContext3* pThis, PCWSTR pLabel, int Data)
    {
        try
        {
            var __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var ____target);
            __result.ThrowOnFailure();
            ____target.BeginEventInt(pLabel, Data);
        }
        catch (Exception __exception__)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static void EndEvent(ID3D11DeviceContext3* pThis)
    {
        try
        {
            var __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var ____target);
            __result.ThrowOnFailure();
            // Takes no arguments beyond pThis, so the call is forwarded without any conversion.
            ____target.EndEvent();
        }
        catch (Exception __exception__)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void Flush1(D3D11_CONTEXT_TYPE ContextType, SafeHandle hEvent)
    {
        // Records whether DangerousAddRef actually took a reference, so the finally block releases
        // only a reference that was taken, even if the call throws.
        bool success = false;
        try
        {
            // A null hEvent fails this pattern, so a zero HANDLE is passed instead.
            if (hEvent is SafeHandle __hEvent)
            {
                // The added reference keeps the handle from being closed on another thread while
                // its raw value is in use by the native call.
                __hEvent.DangerousAddRef(ref success);
                Flush1(ContextType, (HANDLE)__hEvent.DangerousGetHandle());
            }
            else
            {
                Flush1(ContextType, (HANDLE)IntPtr.Zero);
            }
        }
        finally
        {
            if (success)
            {
                hEvent.DangerousRelease();
            }
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static void Flush1(ID3D11DeviceContext3* pThis, D3D11_CONTEXT_TYPE ContextType, HANDLE hEvent)
    {
        try
        {
            var __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var ____target);
            __result.ThrowOnFailure();
            // Passes the raw HANDLE through as received, with no SafeHandle reference counting on
            // this side.
            ____target.Flush1(ContextType, hEvent);
        }
        catch (Exception __exception__)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static void SetHardwareProtectionState(ID3D11DeviceContext3* pThis, BOOL HwProtectionEnable)
    {
        try
        {
            var __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var ____target);
            __result.ThrowOnFailure();
            ____target.SetHardwareProtectionState(HwProtectionEnable);
        }
        catch (Exception __exception__)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void GetHardwareProtectionState(out BOOL pHwProtectionEnable)
    {
        // Pins the out variable so the callee can write into it directly. The result is whatever
        // value the callee stores there.
        fixed (BOOL* pHwProtectionEnable2 = &pHwProtectionEnable)
        {
            GetHardwareProtectionState(pHwProtectionEnable2);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static void GetHardwareProtectionState(ID3D11DeviceContext3* pThis, BOOL* pHwProtectionEnable)
    {
        try
        {
            var __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, Interface>(pThis, out var ____target);
            __result.ThrowOnFailure();
            ____target.GetHardwareProtectionState(pHwProtectionEnable);
        }
        catch (Exception __exception__)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
            throw;
        }
    }

    /// <summary>
    /// The IID comes from typeof(T).GUID, so the Guid attribute on T chooses which interface is
    /// requested.
    /// </summary>
    internal HRESULT QueryInterface<T>(out T* ppv) where T : unmanaged
    {
        Guid iid = typeof(T).GUID;
        void* ppv2;
        HRESULT result = QueryInterface(&iid, &ppv2);
        // On failure ppv is set to null rather than left unset. The HRESULT is returned in both
        // cases for the caller to check.
        if (result.Succeeded)
        {
            ppv = (T*)ppv2;
        }
        else
        {
            ppv = null;
        }
        return result;
    }

    /// <summary>
    /// Identifier for this interface, built once from its fixed parts and kept as a static readonly
    /// value.
    /// </summary>
    internal static readonly Guid IID_Guid = new Guid(0xB4E3C01D, 0xE79E, 0x4637, 0x91, 0xB2, 0x51, 0x0E, 0x9F, 0x4C, 0x9B, 0x8F);
}
