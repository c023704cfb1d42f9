using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Gdi;
using Windows.Win32.System.Com;

namespace Windows.Win32.Graphics.Dxgi;

[Guid("4AE63092-6327-4C1B-80AE-BFE12EA32B86")]
[SupportedOSPlatform("windows6.1")]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
internal unsafe partial struct IDXGISurface1 : IVTable<IDXGISurface1, IDXGISurface1.Vtbl>, IVTable, IComIID
{
    private void** lpVtbl;

    [OverloadResolutionPriority(1)]
    internal HRESULT QueryInterface(in Guid riid, out void* ppvObject)
    {
        fixed (void** ppvObjectLocal = &ppvObject)
        {
            fixed (Guid* riidLocal = &riid)
            {
                return QueryInterface(riidLocal, ppvObjectLocal);
            }
        }
    }

    [OverloadResolutionPriority(1)]
    internal void SetPrivateData(in Guid Name, uint DataSize, void* pData)
    {
        fixed (Guid* nameLocal = &Name)
        {
            this.SetPrivateData(nameLocal, DataSize, pData);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT SetPrivateData(IDXGISurface1* pThis, Guid* Name, uint DataSize, void* pData)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface1, Interface>(pThis, out Interface target);
            if (hr.Failed)
            {
                return hr;
            }
            return target.SetPrivateData(Name, DataSize, pData);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void SetPrivateDataInterface(in Guid Name, IUnknown* pUnknown)
    {
        fixed (Guid* nameLocal = &Name)
        {
            this.SetPrivateDataInterface(nameLocal, pUnknown);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT SetPrivateDataInterface(IDXGISurface1* pThis, Guid* Name, [Optional] IUnknown* pUnknown)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface1, Interface>(pThis, out Interface target);
            if (hr.Failed)
            {
                return hr;
            }
            return target.SetPrivateDataInterface(Name, pUnknown);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void GetPrivateData(in Guid Name, ref uint pDataSize, void* pData)
    {
        fixed (uint* dataSizeLocal = &pDataSize)
        {
            fixed (Guid* nameLocal = &Name)
            {
                this.GetPrivateData(nameLocal, dataSizeLocal, pData).ThrowOnFailure();
            }
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT GetPrivateData(IDXGISurface1* pThis, Guid* Name, uint* pDataSize, void* pData)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface1, Interface>(pThis, out Interface target);
            if (hr.Failed)
            {
                return hr;
            }
            return target.GetPrivateData(Name, pDataSize, pData);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void GetParent(in Guid riid, out void* ppParent)
    {
        fixed (void** parentLocal = &ppParent)
        {
            fixed (Guid* riidLocal = &riid)
            {
                this.GetParent(riidLocal, parentLocal);
            }
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT GetParent(IDXGISurface1* pThis, Guid* riid, void** ppParent)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface1, Interface>(pThis, out Interface target);
            if (hr.Failed)
            {
                return hr;
            }
            return target.GetParent(riid, ppParent);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void GetDevice(in Guid riid, out void* ppDevice)
    {
        fixed (void** deviceLocal = &ppDevice)
        {
            fixed (Guid* riidLocal = &riid)
            {
                this.GetDevice(riidLocal, deviceLocal);
            }
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT GetDevice(IDXGISurface1* pThis, Guid* riid, void** ppDevice)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface1, Interface>(pThis, out Interface target);
            if (hr.Failed)
            {
                return hr;
            }
            return target.GetDevice(riid, ppDevice);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT GetDesc(IDXGISurface1* pThis, DXGI_SURFACE_DESC* pDesc)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface1, Interface>(pThis, out Interface target);
            if (hr.Failed)
            {
                return hr;
            }
            return target.GetDesc(pDesc);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void Map(out DXGI_MAPPED_RECT pLockedRect, DXGI_MAP_FLAGS MapFlags)
    {
        fixed (DXGI_MAPPED_RECT* lockedRectLocal = &pLockedRect)
        {
            this.Map(lockedRectLocal, MapFlags);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT Map(IDXGISurface1* pThis, DXGI_MAPPED_RECT* pLockedRect, DXGI_MAP_FLAGS MapFlags)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface1, Interface>(pThis, out Interface target);
            if (hr.Failed)
            {
                return hr;
            }
            return target.Map(pLockedRect, MapFlags);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT Unmap(IDXGISurface1* pThis)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface1, Interface>(pThis, out Interface target);
            if (hr.Failed)
            {
                return hr;
            }
            return target.Unmap();
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void GetDC(BOOL Discard, out HDC phdc)
    {
        fixed (HDC* hdcLocal = &phdc)
        {
            this.GetDC(Discard, hdcLocal);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT GetDC(IDXGISurface1* pThis, BOOL Discard, HDC* phdc)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface1, Interface>(pThis, out Interface target);
            if (hr.Failed)
            {
                return hr;
            }
            return target.GetDC(Discard, phdc);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
    private static HRESULT ReleaseDC(IDXGISurface1* pThis, [Optional] RECT* pDirtyRect)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface1, Interface>(pThis, out Interface target);
            if (hr.Failed)
            {
                return hr;
            }
            return target.ReleaseDC(pDirtyRect);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    internal HRESULT QueryInterface<T>(out T* ppv) where T : unmanaged
    {
        Guid iid = typeof(T).GUID;
        void* pv;
        HRESULT hr = QueryInterface(&iid, &pv);
        ppv = hr.Succeeded ? (T*)pv : null;
        return hr;
    }

    internal static readonly Guid IID_Guid = new Guid(0x4AE63092, 0x6327, 0x4C1B, 0x80, 0xAE, 0xBF, 0xE1, 0x2E, 0xA3, 0x2B, 0x86);

    [ComImport]
    [Guid("4AE63092-6327-4C1B-80AE-BFE12EA32B86")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [SupportedOSPlatform("windows6.1")]
    internal interface Interface : IDXGIObject.Interface, IDXGIDeviceSubObject.Interface, IDXGISurface.Interface
    {
        [PreserveSig]
        HRESULT SetPrivateData(
            Guid* Name,
            uint DataSize,
            void* pData);

        [PreserveSig]
        HRESULT SetPrivateDataInterface(
            Guid* Name,
            [Optional] IUnknown* pUnknown);

        [PreserveSig]
        HRESULT GetPrivateData(
            Guid* Name,
            uint* pDataSize,
            void* pData);

        [PreserveSig]
        HRESULT GetParent(Guid* riid, void** ppParent);

        [PreserveSig]
        HRESULT GetDevice(Guid* riid, void** ppDevice);

        [PreserveSig]
        HRESULT GetDesc(DXGI_SURFACE_DESC* pDesc);

        [PreserveSig]
        HRESULT Map(DXGI_MAPPED_RECT* pLockedRect, DXGI_MAP_FLAGS MapFlags);

        [PreserveSig]
        HRESULT Unmap();

        [PreserveSig]
        HRESULT GetDC(BOOL Discard, HDC* phdc);

        [PreserveSig]
        HRESULT ReleaseDC([Optional] RECT* pDirtyRect);
    }

    internal struct Vtbl
    {
        internal delegate* unmanaged[Stdcall]<IDXGISurface1*, Guid*, void**, HRESULT> QueryInterface_1;
        internal delegate* unmanaged[Stdcall]<IDXGISurface1*, uint> AddRef_2;
        internal delegate* unmanaged[Stdcall]<IDXGISurface1*, uint> Release_3;
        internal delegate* unmanaged[Stdcall]<IDXGISurface1*, Guid*, uint, void*, HRESULT> SetPrivateData_4;
        internal delegate* unmanaged[Stdcall]<IDXGISurface1*, Guid*, IUnknown*, HRESULT> SetPrivateDataInterface_5;
        internal delegate* unmanaged[Stdcall]<IDXGISurface1*, Guid*, uint*, void*, HRESULT> GetPrivateData_6;
        internal delegate* unmanaged[Stdcall]<IDXGISurface1*, Guid*, void**, HRESULT> GetParent_7;
        internal delegate* unmanaged[Stdcall]<IDXGISurface1*, Guid*, void**, HRESULT> GetDevice_8;
        internal delegate* unmanaged[Stdcall]<IDXGISurface1*, DXGI_SURFACE_DESC*, HRESULT> GetDesc_9;
        internal delegate* unmanaged[Stdcall]<IDXGISurface1*, DXGI_MAPPED_RECT*, DXGI_MAP_FLAGS, HRESULT> Map_10;
        internal delegate* unmanaged[Stdcall]<IDXGISurface1*, HRESULT> Unmap_11;
        internal delegate* unmanaged[Stdcall]<IDXGISurface1*, BOOL, HDC*, HRESULT> GetDC_12;
        internal delegate* unmanaged[Stdcall]<IDXGISurface1*, RECT*, HRESULT> ReleaseDC_13;
    }
}
