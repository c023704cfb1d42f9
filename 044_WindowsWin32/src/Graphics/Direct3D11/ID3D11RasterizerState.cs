/*
 * Lets managed code use a Direct3D 11 rasterizer-state COM object through its native function
 * table, and lets a managed object serve as one for native callers. Instance methods accept
 * `in`/`out` references, pin them, and pass the raw pointers to the pointer overloads. Static
 * `UnmanagedCallersOnly` methods run when native code calls into a managed object. Each of them
 * recovers the object from `pThis` through `UnwrapCCW` and forwards to `Interface`.
 */
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32;
using Windows.Win32.Foundation;


namespace Windows.Win32.Graphics.Direct3D11;

[global::System.Runtime.InteropServices.Guid("9BB4AB81-AB1A-4D8F-B506-FC04200B6EE7")]
[SupportedOSPlatform("windows6.1")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
internal unsafe partial struct ID3D11RasterizerState : IVTable<ID3D11RasterizerState, ID3D11RasterizerState.Vtbl>, IVTable, IComIID
{
    /// <summary>
    /// Must stay the only and first field. A pointer to this struct is then a COM interface pointer
    /// whose first word addresses the function table.
    /// </summary>
    private void** lpVtbl;

    /// <summary>
    /// Priority 1 makes the compiler pick this reference-taking overload when a call could also
    /// bind to the pointer overload.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal HRESULT QueryInterface(in global::System.Guid riid, out void* ppvObject)
    {
        // `fixed` pins both references so the raw pointers stay valid for the whole native call.
        fixed (void** ppvObjectLocal = &ppvObject)
        {
            fixed (global::System.Guid* riidLocal = &riid)
            {
                return QueryInterface(riidLocal, ppvObjectLocal);
            }
        }
    }

    /// <summary>
    /// Native callers reach this through a managed object exposed as COM. Exceptions must not cross
    /// back into native code.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
    private static void GetDevice(ID3D11RasterizerState* pThis, ID3D11Device** ppDevice)
    {
        try
        {
            // Any failure to map `pThis` to a managed `Interface` is turned into an exception
            // here.
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11RasterizerState, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.GetDevice(ppDevice);
        }
        catch (global::System.Exception ex)
        {
            // `GetDevice` returns void, so there is no HRESULT that could report an error. Any
            // exception, including a failed unwrap, ends the process instead.
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
            throw;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void GetPrivateData(in global::System.Guid guid, ref uint pDataSize, void* pData)
    {
        fixed (uint* pDataSizeLocal = &pDataSize)
        {
            fixed (global::System.Guid* guidLocal = &guid)
            {
                // A failing HRESULT from the native call is raised as an exception rather than
                // returned.
                this.GetPrivateData(guidLocal, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }
    }

    [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
    private static HRESULT GetPrivateData(ID3D11RasterizerState* pThis, global::System.Guid* guid, uint* pDataSize, [Optional] void* pData)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11RasterizerState, Interface>(pThis, out Interface @object);
            // An unwrap failure is returned to the native caller unchanged, and the managed object
            // is never called.
            if (hr.Failed)
            {
                return hr;
            }

            return @object.GetPrivateData(guid, pDataSize, pData);
        }
        catch (global::System.Exception ex)
        {
            // An exception thrown by the managed implementation is reported as its `HResult` code,
            // so native code sees an ordinary COM failure.
            return (HRESULT)ex.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void SetPrivateData(in global::System.Guid guid, uint DataSize, void* pData)
    {
        fixed (global::System.Guid* guidLocal = &guid)
        {
            this.SetPrivateData(guidLocal, DataSize, pData);
        }
    }

    /// <summary>
    /// Works like the `GetPrivateData` entry point. A failed unwrap is returned, and an exception
    /// becomes its `HResult`.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
    private static HRESULT SetPrivateData(ID3D11RasterizerState* pThis, global::System.Guid* guid, uint DataSize, [Optional] void* pData)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11RasterizerState, Interface>(pThis, out Interface @object);
            if (hr.Failed)
            {
                return hr;
            }

            return @object.SetPrivateData(guid, DataSize, pData);
        }
        catch (global::System.Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void SetPrivateDataInterface(in global::System.Guid guid, Windows.Win32.System.Com.IUnknown* pData)
    {
        fixed (global::System.Guid* guidLocal = &guid)
        {
            this.SetPrivateDataInterface(guidLocal, pData);
        }
    }

    /// <summary>
    /// Follows the same error rules as the other HRESULT-returning entry points, and passes `pData`
    /// through unchanged.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
    private static HRESULT SetPrivateDataInterface(ID3D11RasterizerState* pThis, global::System.Guid* guid, [Optional] Windows.Win32.System.Com.IUnknown* pData)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11RasterizerState, Interface>(pThis, out Interface @object);
            if (hr.Failed)
            {
                return hr;
            }

            return @object.SetPrivateDataInterface(guid, pData);
        }
        catch (global::System.Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void GetDesc(out D3D11_RASTERIZER_DESC pDesc)
    {
        // `pDesc` is an `out` struct, so the callee fills the pinned storage directly.
        fixed (D3D11_RASTERIZER_DESC* pDescLocal = &pDesc)
        {
            this.GetDesc(pDescLocal);
        }
    }

    /// <summary>
    /// Like `GetDevice`, this has no return code, so any exception terminates the process through
    /// `FailFast`.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
    private static void GetDesc(ID3D11RasterizerState* pThis, D3D11_RASTERIZER_DESC* pDesc)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<ID3D11RasterizerState, Interface>(pThis, out Interface @object);
            hr.ThrowOnFailure();
            @object.GetDesc(pDesc);
        }
        catch (global::System.Exception ex)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
            throw;
        }
    }

    /// <summary>
    /// The interface ID comes from `typeof(T).GUID`, so `T` must carry a `Guid` attribute such as
    /// the one on this struct. On failure `ppv` is set to null, so the caller never keeps an unset
    /// pointer, and the HRESULT is returned in both cases.
    /// </summary>
    internal HRESULT QueryInterface<T>(out T* ppv)
        where T : unmanaged
    {
        global::System.Guid guid = typeof(T).GUID;
        void* pv;
        HRESULT hr = QueryInterface(&guid, &pv);
        if (hr.Succeeded)
        {
            ppv = (T*)pv;
        }
        else
        {
            ppv = null;
        }

        return hr;
    }

    /// <summary>
    /// Holds the same value as the struct's `Guid` attribute, built from its numeric parts.
    /// </summary>
    internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0x9BB4AB81, 0xAB1A, 0x4D8F, 0xB5, 0x06, 0xFC, 0x04, 0x20, 0x0B, 0x6E, 0xE7);

    /// <summary>
    /// Slot order must match the native table: three IUnknown slots, then the four device-child
    /// slots, then `GetDesc`. The numeric suffixes give each slot's position, so moving a field
    /// would call the wrong function.
    /// </summary>
    internal struct Vtbl
    {
        internal delegate* unmanaged[Stdcall]<ID3D11RasterizerState*, global::System.Guid*, void**, HRESULT> QueryInterface_1;
        internal delegate* unmanaged[Stdcall]<ID3D11RasterizerState*, uint> AddRef_2;
        internal delegate* unmanaged[Stdcall]<ID3D11RasterizerState*, uint> Release_3;
        internal delegate* unmanaged[Stdcall]<ID3D11RasterizerState*, ID3D11Device**, void> GetDevice_4;
        internal delegate* unmanaged[Stdcall]<ID3D11RasterizerState*, global::System.Guid*, uint*, void*, HRESULT> GetPrivateData_5;
        internal delegate* unmanaged[Stdcall]<ID3D11RasterizerState*, global::System.Guid*, uint, void*, HRESULT> SetPrivateData_6;
        internal delegate* unmanaged[Stdcall]<ID3D11RasterizerState*, global::System.Guid*, Windows.Win32.System.Com.IUnknown*, HRESULT> SetPrivateDataInterface_7;
        internal delegate* unmanaged[Stdcall]<ID3D11RasterizerState*, D3D11_RASTERIZER_DESC*, void> GetDesc_8;
    }

    /// <summary>
    /// This is the managed contract that `UnwrapCCW` casts to. `PreserveSig` on every member keeps
    /// HRESULTs as return values instead of exceptions.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("9BB4AB81-AB1A-4D8F-B506-FC04200B6EE7")]
    [global::System.Runtime.InteropServices.InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [SupportedOSPlatform("windows6.1")]
    internal interface Interface : ID3D11DeviceChild.Interface
    {
        /// <summary>
        /// The inherited members are redeclared with `new` so that this interface lists them in
        /// table order, ahead of `GetDesc`.
        /// </summary>
        [PreserveSig()]
        new void GetDevice(ID3D11Device** ppDevice);
        [PreserveSig()]
        new HRESULT GetPrivateData(global::System.Guid* guid, uint* pDataSize, [global::System.Runtime.InteropServices.Optional] void* pData);
        [PreserveSig()]
        new HRESULT SetPrivateData(global::System.Guid* guid, uint DataSize, [global::System.Runtime.InteropServices.Optional] void* pData);
        [PreserveSig()]
        new HRESULT SetPrivateDataInterface(global::System.Guid* guid, [global::System.Runtime.InteropServices.Optional] Windows.Win32.System.Com.IUnknown* pData);
        [PreserveSig()]
        void GetDesc(D3D11_RASTERIZER_DESC* pDesc);
    }
}
