using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Microsoft.Win32.SafeHandles;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Dxgi;
using Windows.Win32.Security;
using Windows.Win32.System.Com;

namespace Windows.Win32.Graphics.Dxgi
{
    [Guid("30961379-4609-4A41-998E-54FE567EE0C1")]
    [SupportedOSPlatform("windows8.0")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal unsafe partial struct IDXGIResource1 : IVTable<IDXGIResource1, IDXGIResource1.ResourceVtable>, IVTable, IComIID
    {
        private void** lpVtbl;
        internal static readonly Guid IID_Guid = new(0x30961379U, 0x4609, 0x4A41, 0x99, 0x8E, 0x54, 0xFE, 0x56, 0x7E, 0xE0, 0xC1);
        internal struct ResourceVtable
        {
#pragma warning disable CS0649
            internal delegate* unmanaged[Stdcall]<IDXGIResource1*, Guid*, void**, HRESULT> QueryInterfaceFn;
            internal delegate* unmanaged[Stdcall]<IDXGIResource1*, uint> AddRefFn;
            internal delegate* unmanaged[Stdcall]<IDXGIResource1*, uint> ReleaseFn;
            internal delegate* unmanaged[Stdcall]<IDXGIResource1*, Guid*, uint, void*, HRESULT> SetPrivateDataFn;
            internal delegate* unmanaged[Stdcall]<IDXGIResource1*, Guid*, IUnknown*, HRESULT> SetPrivateDataInterfaceFn;
            internal delegate* unmanaged[Stdcall]<IDXGIResource1*, Guid*, uint*, void*, HRESULT> GetPrivateDataFn;
            internal delegate* unmanaged[Stdcall]<IDXGIResource1*, Guid*, void**, HRESULT> GetParentFn;
            internal delegate* unmanaged[Stdcall]<IDXGIResource1*, Guid*, void**, HRESULT> GetDeviceFn;
            internal delegate* unmanaged[Stdcall]<IDXGIResource1*, HANDLE*, HRESULT> GetSharedHandleFn;
            internal delegate* unmanaged[Stdcall]<IDXGIResource1*, DXGI_USAGE*, HRESULT> GetUsageFn;
            internal delegate* unmanaged[Stdcall]<IDXGIResource1*, DXGI_RESOURCE_PRIORITY, HRESULT> SetEvictionPriorityFn;
            internal delegate* unmanaged[Stdcall]<IDXGIResource1*, DXGI_RESOURCE_PRIORITY*, HRESULT> GetEvictionPriorityFn;
            internal delegate* unmanaged[Stdcall]<IDXGIResource1*, uint, IDXGISurface2**, HRESULT> CreateSubresourceSurfaceFn;
            internal delegate* unmanaged[Stdcall]<IDXGIResource1*, SECURITY_ATTRIBUTES*, uint, PCWSTR, HANDLE*, HRESULT> CreateSharedHandleFn;
#pragma warning restore CS0649
        }
#nullable enable
        /// <inheritdoc cref="IUnknown.QueryInterface(Guid*, void**)"/>
        [OverloadResolutionPriority(1)]
        internal HRESULT QueryInterface(in Guid riid, out void* ppvObject)
        {
            fixed (void** ppvObjectLocal = &ppvObject)
            fixed (Guid* riidLocal = &riid)
                return QueryInterface(riidLocal, ppvObjectLocal);
        }
#nullable disable
        /// <inheritdoc cref="IDXGIObject.SetPrivateData(Guid*, uint, void*)"/>
        [OverloadResolutionPriority(1)]
        internal void SetPrivateData(in Guid Name, uint DataSize, void* pData)
        {
            fixed (Guid* NameLocal = &Name)
                this.SetPrivateData(NameLocal, DataSize, pData);
        }
        /// <summary>The managed function that is called from unmanaged code through <see cref="IDXGIResource1.ResourceVtable.SetPrivateDataFn"/></summary>
        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT SetPrivateData(IDXGIResource1* pThis, Guid* Name, uint DataSize, void* pData)
        {
            try
            {
                var hr = ComHelpers.UnwrapCCW<IDXGIResource1, IDXGIResource1.Interface>(pThis, out var comObject);
                if (hr.Failed)
                {
                    return hr;
                }
                return comObject.SetPrivateData(Name, DataSize, pData);
            }
            catch (Exception e)
            {
                return (HRESULT)e.HResult;
            }
        }
        /// <inheritdoc cref="IDXGIObject.SetPrivateDataInterface(Guid*, IUnknown*)"/>
        [OverloadResolutionPriority(1)]
        internal void SetPrivateDataInterface(in Guid Name, IUnknown* pUnknown)
        {
            fixed (Guid* NameLocal = &Name)
                this.SetPrivateDataInterface(NameLocal, pUnknown);
        }
        /// <summary>The managed function that is called from unmanaged code through <see cref="IDXGIResource1.ResourceVtable.SetPrivateDataInterfaceFn"/></summary>
        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT SetPrivateDataInterface(IDXGIResource1* pThis, Guid* Name, [Optional] IUnknown* pUnknown)
        {
            try
            {
                var hr = ComHelpers.UnwrapCCW<IDXGIResource1, IDXGIResource1.Interface>(pThis, out var comObject);
                if (hr.Failed)
                {
                    return hr;
                }
                return comObject.SetPrivateDataInterface(Name, pUnknown);
            }
            catch (Exception e)
            {
                return (HRESULT)e.HResult;
            }
        }
        /// <inheritdoc cref="IDXGIObject.GetPrivateData(Guid*, uint*, void*)"/>
        [OverloadResolutionPriority(1)]
        internal void GetPrivateData(in Guid Name, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            fixed (Guid* NameLocal = &Name)
                this.GetPrivateData(NameLocal, pDataSizeLocal, pData).ThrowOnFailure();
        }
        /// <summary>The managed function that is called from unmanaged code through <see cref="IDXGIResource1.ResourceVtable.GetPrivateDataFn"/></summary>
        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT GetPrivateData(IDXGIResource1* pThis, Guid* Name, uint* pDataSize, void* pData)
        {
            try
            {
                var hr = ComHelpers.UnwrapCCW<IDXGIResource1, IDXGIResource1.Interface>(pThis, out var comObject);
                if (hr.Failed)
                {
                    return hr;
                }
                return comObject.GetPrivateData(Name, pDataSize, pData);
            }
            catch (Exception e)
            {
                return (HRESULT)e.HResult;
            }
        }
        /// <inheritdoc cref="IDXGIObject.GetParent(Guid*, void**)"/>
        [OverloadResolutionPriority(1)]
        internal void GetParent(in Guid riid, out void* ppParent)
        {
            fixed (void** ppParentLocal = &ppParent)
            fixed (Guid* riidLocal = &riid)
                this.GetParent(riidLocal, ppParentLocal);
        }
        /// <summary>The managed function that is called from unmanaged code through <see cref="IDXGIResource1.ResourceVtable.GetParentFn"/></summary>
        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT GetParent(IDXGIResource1* pThis, Guid* riid, void** ppParent)
        {
            try
            {
                var hr = ComHelpers.UnwrapCCW<IDXGIResource1, IDXGIResource1.Interface>(pThis, out var comObject);
                if (hr.Failed)
                {
                    return hr;
                }
                return comObject.GetParent(riid, ppParent);
            }
            catch (Exception e)
            {
                return (HRESULT)e.HResult;
            }
        }
        /// <inheritdoc cref="IDXGIDeviceSubObject.GetDevice(Guid*, void**)"/>
        [OverloadResolutionPriority(1)]
        internal void GetDevice(in Guid riid, out void* ppDevice)
        {
            fixed (void** ppDeviceLocal = &ppDevice)
            fixed (Guid* riidLocal = &riid)
                this.GetDevice(riidLocal, ppDeviceLocal);
        }
        /// <summary>The managed function that is called from unmanaged code through <see cref="IDXGIResource1.ResourceVtable.GetDeviceFn"/></summary>
        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT GetDevice(IDXGIResource1* pThis, Guid* riid, void** ppDevice)
        {
            try
            {
                var hr = ComHelpers.UnwrapCCW<IDXGIResource1, IDXGIResource1.Interface>(pThis, out var comObject);
                if (hr.Failed)
                {
                    return hr;
                }
                return comObject.GetDevice(riid, ppDevice);
            }
            catch (Exception e)
            {
                return (HRESULT)e.HResult;
            }
        }
        /// <inheritdoc cref="IDXGIResource.GetSharedHandle(HANDLE*)"/>
        [OverloadResolutionPriority(1)]
        internal void GetSharedHandle(out SafeFileHandle pSharedHandle)
        {
            HANDLE pSharedHandleLocal;
            this.GetSharedHandle(&pSharedHandleLocal);
            pSharedHandle = new SafeFileHandle((nint)pSharedHandleLocal, true);
        }
        /// <summary>The managed function that is called from unmanaged code through <see cref="IDXGIResource1.ResourceVtable.GetSharedHandleFn"/></summary>
        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT GetSharedHandle(IDXGIResource1* pThis, HANDLE* pSharedHandle)
        {
            try
            {
                var hr = ComHelpers.UnwrapCCW<IDXGIResource1, IDXGIResource1.Interface>(pThis, out var comObject);
                if (hr.Failed)
                {
                    return hr;
                }
                return comObject.GetSharedHandle(pSharedHandle);
            }
            catch (Exception e)
            {
                return (HRESULT)e.HResult;
            }
        }
        /// <inheritdoc cref="IDXGIResource.GetUsage(DXGI_USAGE*)"/>
        [OverloadResolutionPriority(1)]
        internal void GetUsage(out DXGI_USAGE pUsage)
        {
            fixed (DXGI_USAGE* pUsageLocal = &pUsage)
                this.GetUsage(pUsageLocal);
        }
        /// <summary>The managed function that is called from unmanaged code through <see cref="IDXGIResource1.ResourceVtable.GetUsageFn"/></summary>
        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT GetUsage(IDXGIResource1* pThis, DXGI_USAGE* pUsage)
        {
            try
            {
                var hr = ComHelpers.UnwrapCCW<IDXGIResource1, IDXGIResource1.Interface>(pThis, out var comObject);
                if (hr.Failed)
                {
                    return hr;
                }
                return comObject.GetUsage(pUsage);
            }
            catch (Exception e)
            {
                return (HRESULT)e.HResult;
            }
        }
        /// <inheritdoc cref="IDXGIResource.SetEvictionPriority(DXGI_RESOURCE_PRIORITY)"/>
        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT SetEvictionPriority(IDXGIResource1* pThis, DXGI_RESOURCE_PRIORITY EvictionPriority)
        {
            try
            {
                var hr = ComHelpers.UnwrapCCW<IDXGIResource1, IDXGIResource1.Interface>(pThis, out var comObject);
                if (hr.Failed)
                {
                    return hr;
                }
                return comObject.SetEvictionPriority(EvictionPriority);
            }
            catch (Exception e)
            {
                return (HRESULT)e.HResult;
            }
        }
        /// <inheritdoc cref="IDXGIResource.GetEvictionPriority(DXGI_RESOURCE_PRIORITY*)"/>
        [OverloadResolutionPriority(1)]
        internal void GetEvictionPriority(out DXGI_RESOURCE_PRIORITY pEvictionPriority)
        {
            fixed (DXGI_RESOURCE_PRIORITY* pEvictionPriorityLocal = &pEvictionPriority)
                this.GetEvictionPriority(pEvictionPriorityLocal);
        }
        /// <summary>The managed function that is called from unmanaged code through <see cref="IDXGIResource1.ResourceVtable.GetEvictionPriorityFn"/></summary>
        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT GetEvictionPriority(IDXGIResource1* pThis, DXGI_RESOURCE_PRIORITY* pEvictionPriority)
        {
            try
            {
                var hr = ComHelpers.UnwrapCCW<IDXGIResource1, IDXGIResource1.Interface>(pThis, out var comObject);
                if (hr.Failed)
                {
                    return hr;
                }
                return comObject.GetEvictionPriority(pEvictionPriority);
            }
            catch (Exception e)
            {
                return (HRESULT)e.HResult;
            }
        }
        /// <inheritdoc cref="IDXGIResource1.Interface.CreateSubresourceSurface(uint, IDXGISurface2**)"/>
        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT CreateSubresourceSurface(IDXGIResource1* pThis, uint index, IDXGISurface2** ppSurface)
        {
            try
            {
                var hr = ComHelpers.UnwrapCCW<IDXGIResource1, IDXGIResource1.Interface>(pThis, out var comObject);
                if (hr.Failed)
                {
                    return hr;
                }
                return comObject.CreateSubresourceSurface(index, ppSurface);
            }
            catch (Exception e)
            {
                return (HRESULT)e.HResult;
            }
        }
        /// <inheritdoc cref="IDXGIResource1.Interface.CreateSharedHandle(SECURITY_ATTRIBUTES*, uint, PCWSTR, HANDLE*)"/>
        [UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(CallConvStdcall) })]
        private static unsafe HRESULT CreateSharedHandle(IDXGIResource1* pThis, [Optional] SECURITY_ATTRIBUTES* pAttributes, uint dwAccess, PCWSTR lpName, HANDLE* pHandle)
        {
            try
            {
                var hr = ComHelpers.UnwrapCCW<IDXGIResource1, IDXGIResource1.Interface>(pThis, out var comObject);
                if (hr.Failed)
                {
                    return hr;
                }
                return comObject.CreateSharedHandle(pAttributes, dwAccess, lpName, pHandle);
            }
            catch (Exception e)
            {
                return (HRESULT)e.HResult;
            }
        }
        /// <summary>Queries for the interface identified by the GUID of <typeparamref name="T"/> and returns it as a typed pointer.</summary>
        internal HRESULT QueryInterface<T>(out T* ppv)
            where T : unmanaged
        {
            var riid = typeof(T).GUID;
            void* ptr;
            var hresult = QueryInterface(&riid, &ptr);
            if (hresult.Succeeded)
            {
                ppv = (T*)ptr;
            }
            else
            {
                ppv = null;
            }
            return hresult;
        }

        [ComImport]
        [Guid("30961379-4609-4A41-998E-54FE567EE0C1")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [SupportedOSPlatform("windows8.0")]
        internal interface Interface : IDXGIObject.Interface, IDXGIDeviceSubObject.Interface, IDXGIResource.Interface
        {
            [PreserveSig]
            HRESULT SetPrivateData(Guid* Name, uint DataSize, void* pData);
            [PreserveSig]
            HRESULT SetPrivateDataInterface(Guid* Name, [Optional] IUnknown* pUnknown);
            [PreserveSig]
            HRESULT GetPrivateData(Guid* Name, uint* pDataSize, void* pData);
            [PreserveSig]
            HRESULT GetParent(Guid* riid, void** ppParent);
            [PreserveSig]
            HRESULT GetDevice(Guid* riid, void** ppDevice);
            [PreserveSig]
            HRESULT GetSharedHandle(HANDLE* pSharedHandle);
            [PreserveSig]
            HRESULT GetUsage(DXGI_USAGE* pUsage);
            [PreserveSig]
            HRESULT SetEvictionPriority(DXGI_RESOURCE_PRIORITY EvictionPriority);
            [PreserveSig]
            HRESULT GetEvictionPriority(DXGI_RESOURCE_PRIORITY* pEvictionPriority);
            [PreserveSig]
            HRESULT CreateSubresourceSurface(uint index, IDXGISurface2** ppSurface);
            [PreserveSig]
            HRESULT CreateSharedHandle([Optional] SECURITY_ATTRIBUTES* pAttributes, uint dwAccess, PCWSTR lpName, HANDLE* pHandle);
        }
    }
}
