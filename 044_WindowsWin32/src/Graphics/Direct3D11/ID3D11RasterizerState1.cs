/*
 * Lets C# code both call and implement the COM rasterizer-state interface that adds GetDesc1 on
 * top of the device-child and rasterizer-state members. Outgoing calls treat a pointer to this
 * struct as the native interface pointer and go through lpVtbl; the by-reference helpers first pin
 * their arguments and then forward to the pointer overloads. Incoming calls from native code land
 * in the static UnmanagedCallersOnly methods. These recover the managed object implementing
 * Interface from pThis and call its matching member. Vtbl fixes the slot order that both
 * directions depend on.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Direct3D11;

[Guid("1217D7A6-5039-418C-B042-9CBE256AFD6E")]
[SupportedOSPlatform("windows8.0")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
internal unsafe partial struct ID3D11RasterizerState1 : IVTable<ID3D11RasterizerState1, ID3D11RasterizerState1.Vtbl>, IVTable, IComIID
{
    /// <summary>
    /// Interface identifier held as a static value; it equals the Guid attribute on this struct and
    /// on Interface, so all three must change together.
    /// </summary>
    internal static readonly Guid IID_Guid = new Guid(0x1217D7A6, 0x5039, 0x418C, 0xB0, 0x42, 0x9C, 0xBE, 0x25, 0x6A, 0xFD, 0x6E);

    /// <summary>
    /// Contract a managed class implements to be exposed as this COM interface. The members repeat
    /// those inherited from the base interfaces so their order matches slots 4 through 9, after the
    /// three IUnknown slots. PreserveSig keeps each HRESULT as the return value instead of turning
    /// failures into exceptions.
    /// </summary>
    [ComImport, Guid("1217D7A6-5039-418C-B042-9CBE256AFD6E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [SupportedOSPlatform("windows8.0")]
    internal unsafe interface Interface : ID3D11DeviceChild.Interface, ID3D11RasterizerState.Interface
    {
        [PreserveSig]
        void GetDevice(ID3D11Device** ppDevice);

        [PreserveSig]
        HRESULT GetPrivateData(Guid* guid, uint* pDataSize, [Optional] void* pData);

        [PreserveSig]
        HRESULT SetPrivateData(Guid* guid, uint DataSize, [Optional] void* pData);

        [PreserveSig]
        HRESULT SetPrivateDataInterface(Guid* guid, [Optional] Windows.Win32.System.Com.IUnknown* pData);

        [PreserveSig]
        void GetDesc(D3D11_RASTERIZER_DESC* pDesc);

        [PreserveSig]
        void GetDesc1(D3D11_RASTERIZER_DESC1* pDesc);
    }

    /// <summary>
    /// Native entry for slot GetDevice_4. With no HRESULT to return, neither a failure to unwrap
    /// pThis nor an exception from the implementation can be reported to the caller. The process is
    /// therefore ended with FailFast rather than letting an exception cross into native frames.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[]
    {
        typeof(CallConvStdcall)
    })]
    private static void GetDevice(ID3D11RasterizerState1* pThis, ID3D11Device** ppDevice)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11RasterizerState1, ID3D11RasterizerState1.Interface>(pThis, out var __unwrappedObj).ThrowOnFailure();
            __unwrappedObj.GetDevice(ppDevice);
        }
        catch (global::System.Exception e)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Native entry for slot GetPrivateData_5. Errors go back as HRESULTs: an unwrap failure is
    /// returned unchanged and any exception becomes its HResult, so nothing escapes into the native
    /// caller.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static HRESULT GetPrivateData(ID3D11RasterizerState1* pThis, Guid* guid, uint* pDataSize, [Optional] void* pData)
    {
        try
        {
            HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11RasterizerState1, ID3D11RasterizerState1.Interface>(pThis, out var __unwrappedObj);
            if (__hr.Failed)
            {
                return __hr;
            }

            return __unwrappedObj.GetPrivateData(guid, pDataSize, pData);
        }
        catch (global::System.Exception __exception__)
        {
            return (HRESULT)__exception__.HResult;
        }
    }

    /// <summary>
    /// Native entry for slot SetPrivateData_6, with the same error mapping as GetPrivateData: an
    /// unwrap failure is returned as is, and exceptions are turned into their HResult.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static HRESULT SetPrivateData(ID3D11RasterizerState1* pThis, Guid* guid, uint DataSize, [Optional] void* pData)
    {
        try
        {
            HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11RasterizerState1, ID3D11RasterizerState1.Interface>(pThis, out var __unwrappedObj);
            if (__hr.Failed)
            {
                return __hr;
            }

            return __unwrappedObj.SetPrivateData(guid, DataSize, pData);
        }
        catch (global::System.Exception __exception__)
        {
            return (HRESULT)__exception__.HResult;
        }
    }

    /// <summary>
    /// Native entry for slot SetPrivateDataInterface_7. The IUnknown pointer is handed to the
    /// managed object as received, and errors map to HRESULTs as in the other private-data entries.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static HRESULT SetPrivateDataInterface(ID3D11RasterizerState1* pThis, Guid* guid, [Optional] Windows.Win32.System.Com.IUnknown* pData)
    {
        try
        {
            HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11RasterizerState1, ID3D11RasterizerState1.Interface>(pThis, out var __unwrappedObj);
            if (__hr.Failed)
            {
                return __hr;
            }

            return __unwrappedObj.SetPrivateDataInterface(guid, pData);
        }
        catch (global::System.Exception __exception__)
        {
            return (HRESULT)__exception__.HResult;
        }
    }

    /// <summary>
    /// Native entry for slot GetDesc_8; like GetDevice it returns void, so any failure ends the
    /// process through FailFast.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[]
    {
        typeof(CallConvStdcall)
    })]
    private static void GetDesc(ID3D11RasterizerState1* pThis, D3D11_RASTERIZER_DESC* pDesc)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11RasterizerState1, ID3D11RasterizerState1.Interface>(pThis, out var __unwrappedObj).ThrowOnFailure();
            __unwrappedObj.GetDesc(pDesc);
        }
        catch (global::System.Exception e)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Native entry for slot GetDesc1_9, the one member this interface adds; failures end the
    /// process as in GetDesc.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[]
    {
        typeof(CallConvStdcall)
    })]
    private static void GetDesc1(ID3D11RasterizerState1* pThis, D3D11_RASTERIZER_DESC1* pDesc)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11RasterizerState1, ID3D11RasterizerState1.Interface>(pThis, out var __unwrappedObj).ThrowOnFailure();
            __unwrappedObj.GetDesc1(pDesc);
        }
        catch (global::System.Exception e)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Function-pointer table in native slot order: the three IUnknown members, then the
    /// device-child members, then GetDesc and GetDesc1. The field order is the layout native
    /// callers index into, so inserting or reordering a field shifts every later slot.
    /// </summary>
    internal struct Vtbl
    {
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11RasterizerState1*, Guid*, void**, HRESULT> QueryInterface_1;

        internal unsafe delegate* unmanaged[Stdcall]<ID3D11RasterizerState1*, uint> AddRef_2;

        internal unsafe delegate* unmanaged[Stdcall]<ID3D11RasterizerState1*, uint> Release_3;

        internal unsafe delegate* unmanaged[Stdcall]<ID3D11RasterizerState1*, ID3D11Device**, void> GetDevice_4;

        internal unsafe delegate* unmanaged[Stdcall]<ID3D11RasterizerState1*, Guid*, uint*, void*, HRESULT> GetPrivateData_5;

        internal unsafe delegate* unmanaged[Stdcall]<ID3D11RasterizerState1*, Guid*, uint, void*, HRESULT> SetPrivateData_6;

        internal unsafe delegate* unmanaged[Stdcall]<ID3D11RasterizerState1*, Guid*, Windows.Win32.System.Com.IUnknown*, HRESULT> SetPrivateDataInterface_7;

        internal unsafe delegate* unmanaged[Stdcall]<ID3D11RasterizerState1*, D3D11_RASTERIZER_DESC*, void> GetDesc_8;

        internal unsafe delegate* unmanaged[Stdcall]<ID3D11RasterizerState1*, D3D11_RASTERIZER_DESC1*, void> GetDesc1_9;
    }

    /// <summary>
    /// Sole instance field, so a pointer to this struct is the COM interface pointer itself and its
    /// first word addresses the function table.
    /// </summary>
    private void** lpVtbl;

    /// <summary>
    /// Pins riid and ppvObject so the native call gets stable addresses, then forwards to the
    /// pointer overload; priority 1 makes the compiler pick this form when both overloads fit.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal HRESULT QueryInterface(in Guid riid, out void* ppvObject)
    {
        fixed (void** _ppvObject_local = &ppvObject)
        fixed (Guid* _riid_local = &riid)
            return this.QueryInterface(_riid_local, _ppvObject_local);
    }

    /// <summary>
    /// pDataSize is passed by ref because the call both reads a buffer size and writes a size back.
    /// Unlike the native entry, a failed HRESULT here is turned into an exception by
    /// ThrowOnFailure.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal void GetPrivateData(in Guid guid, ref uint pDataSize, void* pData)
    {
        fixed (uint* _pDataSize_local = &pDataSize)
        fixed (Guid* _guid_local = &guid)
            this.GetPrivateData(_guid_local, _pDataSize_local, pData).ThrowOnFailure();
    }

    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal void SetPrivateData(in Guid guid, uint DataSize, void* pData)
    {
        fixed (Guid* _guid_local = &guid)
            this.SetPrivateData(_guid_local, DataSize, pData);
    }

    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal void SetPrivateDataInterface(in Guid guid, Windows.Win32.System.Com.IUnknown* pData)
    {
        fixed (Guid* _guid_local = &guid)
            this.SetPrivateDataInterface(_guid_local, pData);
    }

    /// <summary>
    /// Pins the out descriptor so the native call writes straight into the caller's variable.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal void GetDesc(out D3D11_RASTERIZER_DESC pDesc)
    {
        fixed (D3D11_RASTERIZER_DESC* _pDesc_local = &pDesc)
            this.GetDesc(_pDesc_local);
    }

    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal void GetDesc1(out D3D11_RASTERIZER_DESC1 pDesc)
    {
        fixed (D3D11_RASTERIZER_DESC1* _pDesc_local = &pDesc)
            this.GetDesc1(_pDesc_local);
    }

    /// <summary>
    /// Takes the interface identifier from T's Guid attribute, which these interface structs carry.
    /// ppv is set to the result only on success and is null otherwise. For example,
    /// QueryInterface&lt;ID3D11RasterizerState2&gt;(out var p) on an object lacking that interface
    /// returns the failure code with p null.
    /// </summary>
    internal HRESULT QueryInterface<T>(out T* ppv)
        where T : unmanaged
    {
        var guid = typeof(T).GUID;
        void* pv;
        HRESULT hr = this.QueryInterface(&guid, &pv);
        ppv = hr.Succeeded ? (T*)pv : null;
        return hr;
    }
}
