/*
 * Bridges a Direct3D 11 device-context COM interface between native callers and a managed
 * implementation. Static stdcall entry points receive a native this pointer, unwrap it with
 * ComHelpers.UnwrapCCW into the managed Interface object, and forward the call to it. Instance
 * helpers turn managed arguments (strings, a SafeHandle, an out parameter) into pointer forms
 * before calling the pointer overloads. Methods returning void or BOOL have no error channel, so a
 * failed unwrap or any exception ends the process. HRESULT methods instead return the failure as a
 * code.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Direct3D11;

/// <inheritdoc/>
internal unsafe partial struct ID3D11DeviceContext4
{
    /// <summary>
    /// Native code calls this through a stdcall function pointer, so no managed exception may
    /// escape past this frame.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static BOOL IsAnnotationEnabled(ID3D11DeviceContext4* pThis)
    {
        try
        {
            // ThrowOnFailure turns a failed unwrap into an exception, so the catch below handles
            // it the same way as an exception from the implementation.
            ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var @this).ThrowOnFailure();
            return @this.IsAnnotationEnabled();
        }
        catch (Exception exception)
        {
            // A BOOL result cannot carry an error, so the process is terminated rather than
            // returning a misleading value.
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", exception);
            // Never reached because FailFast does not return; it only gives the compiler a path
            // that ends the method.
            throw;
        }
    }

    /// <summary>
    /// With priority 1, the compiler prefers this overload over other applicable overloads of lower
    /// priority.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal void SetMarkerInt(string pLabel, int Data)
    {
        // fixed pins the string so the runtime cannot move it while native code reads it; a null
        // string yields a null pointer.
        fixed (char* pLabel1 = pLabel)
        {
            // The pointer is valid only inside the fixed block, so the call must happen here.
            SetMarkerInt((PCWSTR)pLabel1, Data);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static void SetMarkerInt(ID3D11DeviceContext4* pThis, PCWSTR pLabel, int Data)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var @this).ThrowOnFailure();
            @this.SetMarkerInt(pLabel, Data);
        }
        catch (Exception exception)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", exception);
            throw;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void BeginEventInt(string pLabel, int Data)
    {
        // The string is pinned as in SetMarkerInt and is valid only for this call.
        fixed (char* pLabel1 = pLabel)
        {
            BeginEventInt((PCWSTR)pLabel1, Data);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static void BeginEventInt(ID3D11DeviceContext4* pThis, PCWSTR pLabel, int Data)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var @this).ThrowOnFailure();
            @this.BeginEventInt(pLabel, Data);
        }
        catch (Exception exception)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", exception);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static void EndEvent(ID3D11DeviceContext4* pThis)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var @this).ThrowOnFailure();
            @this.EndEvent();
        }
        catch (Exception exception)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", exception);
            throw;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void Flush1(D3D11_CONTEXT_TYPE ContextType, SafeHandle hEvent)
    {
        // Records whether DangerousAddRef actually took a reference, so the finally block releases
        // only a reference that was added.
        bool hEvent_addRefd = false;
        try
        {
            HANDLE __hEvent_local;
            // The added reference stops the handle from being closed elsewhere while native code
            // holds its raw value.
            if (hEvent is not null) hEvent.DangerousAddRef(ref hEvent_addRefd);
            // A null SafeHandle becomes a zero handle, for example Flush1(type, null) passes
            // HANDLE 0.
            __hEvent_local = (HANDLE)(hEvent?.DangerousGetHandle() ?? new(0));

            Flush1(ContextType, __hEvent_local);
        }
        finally
        {
            // Runs in finally, so the reference is released even if the inner Flush1 throws.
            if (hEvent_addRefd) hEvent.DangerousRelease();
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static void Flush1(ID3D11DeviceContext4* pThis, D3D11_CONTEXT_TYPE ContextType, HANDLE hEvent)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var @this).ThrowOnFailure();
            @this.Flush1(ContextType, hEvent);
        }
        catch (Exception exception)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", exception);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static void SetHardwareProtectionState(ID3D11DeviceContext4* pThis, BOOL HwProtectionEnable)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var @this).ThrowOnFailure();
            @this.SetHardwareProtectionState(HwProtectionEnable);
        }
        catch (Exception exception)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", exception);
            throw;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void GetHardwareProtectionState(out BOOL pHwProtectionEnable)
    {
        // Pins the caller's variable so the pointer overload can write the state directly into it.
        fixed (BOOL* pHwProtectionEnable1 = &pHwProtectionEnable)
        {
            GetHardwareProtectionState(pHwProtectionEnable1);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static void GetHardwareProtectionState(ID3D11DeviceContext4* pThis, BOOL* pHwProtectionEnable)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var @this).ThrowOnFailure();
            @this.GetHardwareProtectionState(pHwProtectionEnable);
        }
        catch (Exception exception)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", exception);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static HRESULT Signal(ID3D11DeviceContext4* pThis, ID3D11Fence* pFence, ulong Value)
    {
        try
        {
            // A failed unwrap is returned as the HRESULT itself instead of being thrown.
            if (ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var @this) is { Failed: true } failure)
                return failure;
            return @this.Signal(pFence, Value);
        }
        catch (Exception exception)
        {
            // The exception's HResult becomes the return code, so native callers see a failure
            // code and no exception crosses the boundary.
            return (HRESULT)exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static HRESULT Wait(ID3D11DeviceContext4* pThis, ID3D11Fence* pFence, ulong Value)
    {
        try
        {
            if (ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var @this) is { Failed: true } failure)
                return failure;
            return @this.Wait(pFence, Value);
        }
        catch (Exception exception)
        {
            return (HRESULT)exception.HResult;
        }
    }

    /// <summary>Retrieves a pointer to another interface implemented by this object.</summary>
    /// <typeparam name="T">Type parameter for riid.</typeparam>
    /// <param name="ppv">A pointer to the requested interface pointer.</param>
    /// <returns><para>Type: <b>HRESULT</b></para></returns>
    /// <remarks>
    /// <para>Calling this method will <b>AddRef</b> the returned interface; callers should call <b>Release</b> when the returned interface is no longer needed.</para>
    /// <para>Use in lieu of IUnknown::QueryInterface</para>
    /// </remarks>
    internal unsafe HRESULT QueryInterface<T>(out T* ppv) where T : unmanaged
    {
        // The interface ID is read from T's GUID, so T must carry the GUID of the interface being
        // requested.
        var riid = typeof(T).GUID;
        void* result;
        // Passes the addresses of local variables so QueryInterface can fill result without
        // exposing ppv before success is known.
        var __result = QueryInterface(&riid, &result);
        if (__result.Succeeded)
        {
            ppv = (T*)result;
        }
        else
        {
            // On failure ppv is set to null, so callers never receive an uninitialized pointer.
            ppv = null;
        }
        return __result;
    }

    /// <summary>
    /// Interface ID of ID3D11DeviceContext4, built from its integer and byte components.
    /// </summary>
    internal static readonly Guid IID_Guid = new(0x917600DAu, 0xF58C, 0x4C33, 0x98, 0xD8, 0x3E, 0x15, 0xB3, 0x90, 0xFA, 0x24);
}
