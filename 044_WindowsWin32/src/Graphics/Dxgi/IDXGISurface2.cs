#nullable enable
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Gdi;
using Windows.Win32.System.Com;

namespace Windows.Win32.Graphics.Dxgi;

[Guid("ABA496DD-B617-4CB8-A866-BC44D7EB1FA2")]
[SupportedOSPlatform("windows8.0")]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
internal unsafe partial struct IDXGISurface2 : IVTable<IDXGISurface2, IDXGISurface2.Vtbl>, IVTable, IComIID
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

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static HRESULT SetPrivateData(IDXGISurface2* pThis, Guid* Name, uint DataSize, void* pData)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface2, IDXGISurface2.Interface>(pThis, out IDXGISurface2.Interface obj);
            if (hr.Failed)
            {
                return hr;
            }
            return obj.SetPrivateData(Name, DataSize, pData);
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

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static HRESULT SetPrivateDataInterface(IDXGISurface2* pThis, Guid* Name, [Optional] IUnknown* pUnknown)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface2, IDXGISurface2.Interface>(pThis, out IDXGISurface2.Interface obj);
            if (hr.Failed)
            {
                return hr;
            }
            return obj.SetPrivateDataInterface(Name, pUnknown);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void GetPrivateData(in Guid Name, ref uint pDataSize, void* pData)
    {
        fixed (uint* pDataSizeLocal = &pDataSize)
        {
            fixed (Guid* nameLocal = &Name)
            {
                this.GetPrivateData(nameLocal, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static HRESULT GetPrivateData(IDXGISurface2* pThis, Guid* Name, uint* pDataSize, void* pData)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface2, IDXGISurface2.Interface>(pThis, out IDXGISurface2.Interface obj);
            if (hr.Failed)
            {
                return hr;
            }
            return obj.GetPrivateData(Name, pDataSize, pData);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void GetParent(in Guid riid, out void* ppParent)
    {
        fixed (void** ppParentLocal = &ppParent)
        {
            fixed (Guid* riidLocal = &riid)
            {
                this.GetParent(riidLocal, ppParentLocal);
            }
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static HRESULT GetParent(IDXGISurface2* pThis, Guid* riid, void** ppParent)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface2, IDXGISurface2.Interface>(pThis, out IDXGISurface2.Interface obj);
            if (hr.Failed)
            {
                return hr;
            }
            return obj.GetParent(riid, ppParent);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void GetDevice(in Guid riid, out void* ppDevice)
    {
        fixed (void** ppDeviceLocal = &ppDevice)
        {
            fixed (Guid* riidLocal = &riid)
            {
                this.GetDevice(riidLocal, ppDeviceLocal);
            }
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static HRESULT GetDevice(IDXGISurface2* pThis, Guid* riid, void** ppDevice)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface2, IDXGISurface2.Interface>(pThis, out IDXGISurface2.Interface obj);
            if (hr.Failed)
            {
                return hr;
            }
            return obj.GetDevice(riid, ppDevice);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static HRESULT GetDesc(IDXGISurface2* pThis, DXGI_SURFACE_DESC* pDesc)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface2, IDXGISurface2.Interface>(pThis, out IDXGISurface2.Interface obj);
            if (hr.Failed)
            {
                return hr;
            }
            return obj.GetDesc(pDesc);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void Map(out DXGI_MAPPED_RECT pLockedRect, DXGI_MAP_FLAGS MapFlags)
    {
        fixed (DXGI_MAPPED_RECT* pLockedRectLocal = &pLockedRect)
        {
            this.Map(pLockedRectLocal, MapFlags);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static HRESULT Map(IDXGISurface2* pThis, DXGI_MAPPED_RECT* pLockedRect, DXGI_MAP_FLAGS MapFlags)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface2, IDXGISurface2.Interface>(pThis, out IDXGISurface2.Interface obj);
            if (hr.Failed)
            {
                return hr;
            }
            return obj.Map(pLockedRect, MapFlags);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static HRESULT Unmap(IDXGISurface2* pThis)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface2, IDXGISurface2.Interface>(pThis, out IDXGISurface2.Interface obj);
            if (hr.Failed)
            {
                return hr;
            }
            return obj.Unmap();
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void GetDC(BOOL Discard, out HDC phdc)
    {
        fixed (HDC* phdcLocal = &phdc)
        {
            this.GetDC(Discard, phdcLocal);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static HRESULT GetDC(IDXGISurface2* pThis, BOOL Discard, HDC* phdc)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface2, IDXGISurface2.Interface>(pThis, out IDXGISurface2.Interface obj);
            if (hr.Failed)
            {
                return hr;
            }
            return obj.GetDC(Discard, phdc);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static HRESULT ReleaseDC(IDXGISurface2* pThis, [Optional] RECT* pDirtyRect)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface2, IDXGISurface2.Interface>(pThis, out IDXGISurface2.Interface obj);
            if (hr.Failed)
            {
                return hr;
            }
            return obj.ReleaseDC(pDirtyRect);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void GetResource(in Guid riid, out void* ppParentResource, out uint pSubresourceIndex)
    {
        fixed (uint* pSubresourceIndexLocal = &pSubresourceIndex)
        {
            fixed (void** ppParentResourceLocal = &ppParentResource)
            {
                fixed (Guid* riidLocal = &riid)
                {
                    this.GetResource(riidLocal, ppParentResourceLocal, pSubresourceIndexLocal);
                }
            }
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private static HRESULT GetResource(IDXGISurface2* pThis, Guid* riid, void** ppParentResource, uint* pSubresourceIndex)
    {
        try
        {
            HRESULT hr = ComHelpers.UnwrapCCW<IDXGISurface2, IDXGISurface2.Interface>(pThis, out IDXGISurface2.Interface obj);
            if (hr.Failed)
            {
                return hr;
            }
            return obj.GetResource(riid, ppParentResource, pSubresourceIndex);
        }
        catch (Exception ex)
        {
            return (HRESULT)ex.HResult;
        }
    }

    internal HRESULT QueryInterface<T>(out T* ppv)
        where T : unmanaged
    {
        Guid iid = typeof(T).GUID;
        void* pv;
        HRESULT hr = QueryInterface(&iid, &pv);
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

    internal static readonly Guid IID_Guid = new Guid(0xABA496DD, 0xB617, 0x4CB8, 0xA8, 0x66, 0xBC, 0x44, 0xD7, 0xEB, 0x1F, 0xA2);

    [ComImport]
    [Guid("ABA496DD-B617-4CB8-A866-BC44D7EB1FA2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [SupportedOSPlatform("windows8.0")]
    internal interface Interface : IDXGIObject.Interface, IDXGIDeviceSubObject.Interface, IDXGISurface.Interface, IDXGISurface1.Interface
    {
        [PreserveSig]
        unsafe HRESULT SetPrivateData(Guid* Name, uint DataSize, void* pData);

        [PreserveSig]
        unsafe HRESULT SetPrivateDataInterface(Guid* Name, [Optional] IUnknown* pUnknown);

        [PreserveSig]
        unsafe HRESULT GetPrivateData(Guid* Name, uint* pDataSize, void* pData);

        [PreserveSig]
        unsafe HRESULT GetParent(Guid* riid, void** ppParent);

        [PreserveSig]
        unsafe HRESULT GetDevice(Guid* riid, void** ppDevice);

        [PreserveSig]
        unsafe HRESULT GetDesc(DXGI_SURFACE_DESC* pDesc);

        [PreserveSig]
        unsafe HRESULT Map(DXGI_MAPPED_RECT* pLockedRect, DXGI_MAP_FLAGS MapFlags);

        [PreserveSig]
        HRESULT Unmap();

        [PreserveSig]
        unsafe HRESULT GetDC(BOOL Discard, HDC* phdc);

        [PreserveSig]
        unsafe HRESULT ReleaseDC([Optional] RECT* pDirtyRect);

        [PreserveSig]
        unsafe HRESULT GetResource(Guid* riid, void** ppParentResource, uint* pSubresourceIndex);
    }

    internal struct Vtbl
    {
        internal delegate* unmanaged[Stdcall]<IDXGISurface2*, Guid*, void**, HRESULT> QueryInterfaceSlot;
        internal delegate* unmanaged[Stdcall]<IDXGISurface2*, uint> AddRefSlot;
        internal delegate* unmanaged[Stdcall]<IDXGISurface2*, uint> ReleaseSlot;
        internal delegate* unmanaged[Stdcall]<IDXGISurface2*, Guid*, uint, void*, HRESULT> SetPrivateDataSlot;
        internal delegate* unmanaged[Stdcall]<IDXGISurface2*, Guid*, IUnknown*, HRESULT> SetPrivateDataInterfaceSlot;
        internal delegate* unmanaged[Stdcall]<IDXGISurface2*, Guid*, uint*, void*, HRESULT> GetPrivateDataSlot;
        internal delegate* unmanaged[Stdcall]<IDXGISurface2*, Guid*, void**, HRESULT> GetParentSlot;
        internal delegate* unmanaged[Stdcall]<IDXGISurface2*, Guid*, void**, HRESULT> GetDeviceSlot;
        internal delegate* unmanaged[Stdcall]<IDXGISurface2*, DXGI_SURFACE_DESC*, HRESULT> GetDescSlot;
        internal delegate* unmanaged[Stdcall]<IDXGISurface2*, DXGI_MAPPED_RECT*, DXGI_MAP_FLAGS, HRESULT> MapSlot;
        internal delegate* unmanaged[Stdcall]<IDXGISurface2*, HRESULT> UnmapSlot;
        internal delegate* unmanaged[Stdcall]<IDXGISurface2*, BOOL, HDC*, HRESULT> GetDCSlot;
        internal delegate* unmanaged[Stdcall]<IDXGISurface2*, RECT*, HRESULT> ReleaseDCSlot;
        internal delegate* unmanaged[Stdcall]<IDXGISurface2*, Guid*, void**, uint*, HRESULT> GetResourceSlot;
    }
}
