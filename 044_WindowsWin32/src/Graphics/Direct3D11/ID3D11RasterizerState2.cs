/*
 * Lets C# code call and implement the COM rasterizer-state interface that extends the GetDesc1
 * level with GetDesc2, giving ten vtable slots in all. Outgoing calls treat a pointer to this
 * struct as the native interface pointer and dispatch through lpVtbl, with the by-reference
 * helpers pinning their arguments first. Incoming calls arrive at the static UnmanagedCallersOnly
 * methods, which map pThis back to the managed object implementing Interface and forward to it.
 * Members returning HRESULT report failures as codes, while void members end the process on
 * failure because they have no way to report one.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Direct3D11;

[Guid("6FBD02FB-209F-46C4-B059-2ED15586A6AC")]
[SupportedOSPlatform("windows10.0.10240")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
internal unsafe partial struct ID3D11RasterizerState2 : IVTable<ID3D11RasterizerState2, ID3D11RasterizerState2.Vtbl>, IVTable, IComIID
{
    /// <summary>
    /// Static copy of the interface identifier; it must match the Guid attribute on this struct and
    /// on Interface.
    /// </summary>
    internal static readonly Guid IID_Guid = new Guid(0x6FBD02FB, 0x209F, 0x46C4, 0xB0, 0x59, 0x2E, 0xD1, 0x55, 0x86, 0xA6, 0xAC);

    /// <summary>
    /// Managed contract for implementing this interface. It lists the base-interface members again
    /// so their order lines up with slots 4 to 10, and PreserveSig leaves HRESULTs as return
    /// values.
    /// </summary>
    [ComImport, Guid("6FBD02FB-209F-46C4-B059-2ED15586A6AC")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [SupportedOSPlatform("windows10.0.10240")]
    internal unsafe interface Interface : ID3D11DeviceChild.Interface, ID3D11RasterizerState.Interface, ID3D11RasterizerState1.Interface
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

        [PreserveSig]
        void GetDesc2(D3D11_RASTERIZER_DESC2* pDesc);
    }

    /// <summary>
    /// Entry for slot GetDevice_4. An UnwrapCCW failure is thrown and caught together with any
    /// exception from the implementation, and the catch ends the process via FailFast. A void
    /// native method has no channel for an error, and exceptions must not unwind into native
    /// frames.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[]
    {
        typeof(CallConvStdcall)
    })]
    private static void GetDevice(ID3D11RasterizerState2* pThis, ID3D11Device** ppDevice)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11RasterizerState2, ID3D11RasterizerState2.Interface>(pThis, out var __unwrappedObj).ThrowOnFailure();
            __unwrappedObj.GetDevice(ppDevice);
        }
        catch (global::System.Exception e)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Entry for slot GetPrivateData_5. It returns the unwrap HRESULT if that failed and otherwise
    /// the implementation's result; a thrown exception is reported through its HResult property.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static HRESULT GetPrivateData(ID3D11RasterizerState2* pThis, Guid* guid, uint* pDataSize, [Optional] void* pData)
    {
        try
        {
            HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11RasterizerState2, ID3D11RasterizerState2.Interface>(pThis, out var __unwrappedObj);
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
    /// Entry for slot SetPrivateData_6, using the same HRESULT error mapping as GetPrivateData.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static HRESULT SetPrivateData(ID3D11RasterizerState2* pThis, Guid* guid, uint DataSize, [Optional] void* pData)
    {
        try
        {
            HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11RasterizerState2, ID3D11RasterizerState2.Interface>(pThis, out var __unwrappedObj);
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
    /// Entry for slot SetPrivateDataInterface_7; pData is forwarded unchanged and errors map to
    /// HRESULTs as above.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static HRESULT SetPrivateDataInterface(ID3D11RasterizerState2* pThis, Guid* guid, [Optional] Windows.Win32.System.Com.IUnknown* pData)
    {
        try
        {
            HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11RasterizerState2, ID3D11RasterizerState2.Interface>(pThis, out var __unwrappedObj);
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
    /// Entry for slot GetDesc_8; its return is void, so failures end the process.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[]
    {
        typeof(CallConvStdcall)
    })]
    private static void GetDesc(ID3D11RasterizerState2* pThis, D3D11_RASTERIZER_DESC* pDesc)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11RasterizerState2, ID3D11RasterizerState2.Interface>(pThis, out var __unwrappedObj).ThrowOnFailure();
            __unwrappedObj.GetDesc(pDesc);
        }
        catch (global::System.Exception e)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Entry for slot GetDesc1_9, inherited from the earlier rasterizer-state level; failures end
    /// the process.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[]
    {
        typeof(CallConvStdcall)
    })]
    private static void GetDesc1(ID3D11RasterizerState2* pThis, D3D11_RASTERIZER_DESC1* pDesc)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11RasterizerState2, ID3D11RasterizerState2.Interface>(pThis, out var __unwrappedObj).ThrowOnFailure();
            __unwrappedObj.GetDesc1(pDesc);
        }
        catch (global::System.Exception e)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Entry for slot GetDesc2_10, the member this interface adds. It follows the void pattern: any
    /// unwrap failure or exception ends the process through FailFast instead of returning.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new Type[]
    {
        typeof(CallConvStdcall)
    })]
    private static void GetDesc2(ID3D11RasterizerState2* pThis, D3D11_RASTERIZER_DESC2* pDesc)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11RasterizerState2, ID3D11RasterizerState2.Interface>(pThis, out var __unwrappedObj).ThrowOnFailure();
            __unwrappedObj.GetDesc2(pDesc);
        }
        catch (global::System.Exception e)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Slots in native order: the three IUnknown members, the four device-child members, then
    /// GetDesc, GetDesc1 and GetDesc2. The first nine match the ID3D11RasterizerState1 table field
    /// for field, as COM interface inheritance needs. Adding or reordering fields shifts the slots
    /// that native code indexes.
    /// </summary>
    internal struct Vtbl
    {
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11RasterizerState2*, Guid*, void**, HRESULT> QueryInterface_1;

        internal unsafe delegate* unmanaged[Stdcall]<ID3D11RasterizerState2*, uint> AddRef_2;

        internal unsafe delegate* unmanaged[Stdcall]<ID3D11RasterizerState2*, uint> Release_3;

        internal unsafe delegate* unmanaged[Stdcall]<ID3D11RasterizerState2*, ID3D11Device**, void> GetDevice_4;

        internal unsafe delegate* unmanaged[Stdcall]<ID3D11RasterizerState2*, Guid*, uint*, void*, HRESULT> GetPrivateData_5;

        internal unsafe delegate* unmanaged[Stdcall]<ID3D11RasterizerState2*, Guid*, uint, void*, HRESULT> SetPrivateData_6;

        internal unsafe delegate* unmanaged[Stdcall]<ID3D11RasterizerState2*, Guid*, Windows.Win32.System.Com.IUnknown*, HRESULT> SetPrivateDataInterface_7;

        internal unsafe delegate* unmanaged[Stdcall]<ID3D11RasterizerState2*, D3D11_RASTERIZER_DESC*, void> GetDesc_8;

        internal unsafe delegate* unmanaged[Stdcall]<ID3D11RasterizerState2*, D3D11_RASTERIZER_DESC1*, void> GetDesc1_9;

        internal unsafe delegate* unmanaged[Stdcall]<ID3D11RasterizerState2*, D3D11_RASTERIZER_DESC2*, void> GetDesc2_10;
    }

    /// <summary>
    /// Only instance field, so this struct's address is the interface pointer and its first word
    /// points at the slot table.
    /// </summary>
    private void** lpVtbl;

    /// <summary>
    /// Pins both arguments and forwards to the pointer overload; OverloadResolutionPriority(1)
    /// makes these by-reference helpers win when a call could bind to either form.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal HRESULT QueryInterface(in Guid riid, out void* ppvObject)
    {
        fixed (void** _ppvObject_local = &ppvObject)
        fixed (Guid* _riid_local = &riid)
            return this.QueryInterface(_riid_local, _ppvObject_local);
    }

    /// <summary>
    /// The size travels by ref so it can be read and written in one call; a failing HRESULT becomes
    /// an exception through ThrowOnFailure.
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
    /// Pins the caller's out variable so GetDesc2 writes the descriptor directly into it.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal void GetDesc2(out D3D11_RASTERIZER_DESC2 pDesc)
    {
        fixed (D3D11_RASTERIZER_DESC2* _pDesc_local = &pDesc)
            this.GetDesc2(_pDesc_local);
    }

    /// <summary>
    /// Reads the identifier from T's Guid attribute and returns the raw HRESULT. ppv receives pv
    /// only when the call succeeded and is null otherwise. For instance, asking for
    /// ID3D11RasterizerState1 yields a non-null pointer only together with a success code.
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
