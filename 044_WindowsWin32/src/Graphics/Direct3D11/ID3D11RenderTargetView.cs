using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;
using Windows.Win32.System.Com;

#nullable enable
namespace Windows.Win32.Graphics.Direct3D11
{
  [SupportedOSPlatform("windows6.1")]
  [Guid("DFDBA067-0B8D-4865-875B-D7B4516CC164")]
  [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
  internal partial struct ID3D11RenderTargetView : IVTable<ID3D11RenderTargetView, ID3D11RenderTargetView.Vtbl>, IVTable, IComIID
  {
    private unsafe void** lpVtbl;

    [OverloadResolutionPriority(1)]
    internal unsafe HRESULT QueryInterface(in Guid riid, out void* ppvObject)
    {
      fixed (void** ppv = &ppvObject)
      {
        fixed (Guid* riid1 = &riid)
          return this.QueryInterface(riid1, ppv);
      }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] {typeof (CallConvStdcall)})]
    private static unsafe void GetDevice(ID3D11RenderTargetView* pThis, ID3D11Device** ppDevice)
    {
      try
      {
        HRESULT hresult;
        ID3D11RenderTargetView.Interface @interface;
        hresult = ComHelpers.UnwrapCCW<ID3D11RenderTargetView, ID3D11RenderTargetView.Interface>(pThis, out @interface);
        hresult.ThrowOnFailure();
        @interface.GetDevice(ppDevice);
      }
      catch (Exception ex)
      {
        Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
        throw;
      }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void GetPrivateData(in Guid guid, ref uint pDataSize, void* pData)
    {
      fixed (uint* pDataSize1 = &pDataSize)
      {
        fixed (Guid* guid1 = &guid)
          this.GetPrivateData(guid1, pDataSize1, pData).ThrowOnFailure();
      }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] {typeof (CallConvStdcall)})]
    private static unsafe HRESULT GetPrivateData(
      ID3D11RenderTargetView* pThis,
      Guid* guid,
      uint* pDataSize,
      [Optional] void* pData)
    {
      try
      {
        HRESULT hresult;
        ID3D11RenderTargetView.Interface outerInstance;
        hresult = ComHelpers.UnwrapCCW<ID3D11RenderTargetView, ID3D11RenderTargetView.Interface>(pThis, out outerInstance);
        if (hresult.Failed)
          return hresult;
        return outerInstance.GetPrivateData(guid, pDataSize, pData);
      }
      catch (Exception ex)
      {
        return (HRESULT) ex.HResult;
      }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void SetPrivateData(in Guid guid, uint DataSize, void* pData)
    {
      fixed (Guid* guid1 = &guid)
        this.SetPrivateData(guid1, DataSize, pData);
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] {typeof (CallConvStdcall)})]
    private static unsafe HRESULT SetPrivateData(
      ID3D11RenderTargetView* pThis,
      Guid* guid,
      uint DataSize,
      [Optional] void* pData)
    {
      try
      {
        HRESULT hresult;
        ID3D11RenderTargetView.Interface outerInstance;
        hresult = ComHelpers.UnwrapCCW<ID3D11RenderTargetView, ID3D11RenderTargetView.Interface>(pThis, out outerInstance);
        if (hresult.Failed)
          return hresult;
        return outerInstance.SetPrivateData(guid, DataSize, pData);
      }
      catch (Exception ex)
      {
        return (HRESULT) ex.HResult;
      }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void SetPrivateDataInterface(in Guid guid, IUnknown* pData)
    {
      fixed (Guid* guid1 = &guid)
        this.SetPrivateDataInterface(guid1, pData);
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] {typeof (CallConvStdcall)})]
    private static unsafe HRESULT SetPrivateDataInterface(
      ID3D11RenderTargetView* pThis,
      Guid* guid,
      [Optional] IUnknown* pData)
    {
      try
      {
        HRESULT hresult;
        ID3D11RenderTargetView.Interface outerInstance;
        hresult = ComHelpers.UnwrapCCW<ID3D11RenderTargetView, ID3D11RenderTargetView.Interface>(pThis, out outerInstance);
        if (hresult.Failed)
          return hresult;
        return outerInstance.SetPrivateDataInterface(guid, pData);
      }
      catch (Exception ex)
      {
        return (HRESULT) ex.HResult;
      }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] {typeof (CallConvStdcall)})]
    private static unsafe void GetResource(ID3D11RenderTargetView* pThis, ID3D11Resource** ppResource)
    {
      try
      {
        HRESULT hresult;
        ID3D11RenderTargetView.Interface @interface;
        hresult = ComHelpers.UnwrapCCW<ID3D11RenderTargetView, ID3D11RenderTargetView.Interface>(pThis, out @interface);
        hresult.ThrowOnFailure();
        @interface.GetResource(ppResource);
      }
      catch (Exception ex)
      {
        Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
        throw;
      }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void GetDesc(out D3D11_RENDER_TARGET_VIEW_DESC pDesc)
    {
      fixed (D3D11_RENDER_TARGET_VIEW_DESC* pDesc1 = &pDesc)
        this.GetDesc(pDesc1);
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] {typeof (CallConvStdcall)})]
    private static unsafe void GetDesc(ID3D11RenderTargetView* pThis, D3D11_RENDER_TARGET_VIEW_DESC* pDesc)
    {
      try
      {
        HRESULT hresult;
        ID3D11RenderTargetView.Interface @interface;
        hresult = ComHelpers.UnwrapCCW<ID3D11RenderTargetView, ID3D11RenderTargetView.Interface>(pThis, out @interface);
        hresult.ThrowOnFailure();
        @interface.GetDesc(pDesc);
      }
      catch (Exception ex)
      {
        Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
        throw;
      }
    }

    internal unsafe HRESULT QueryInterface<T>(out T* ppv) where T : unmanaged
    {
      Guid iid_Guid = typeof(T).GUID;
      void* ppvObject;
      HRESULT hresult = this.QueryInterface(&iid_Guid, &ppvObject);
      if (hresult.Succeeded)
        ppv = (T*) ppvObject;
      else
        ppv = (T*) null;
      return hresult;
    }

    internal static readonly Guid IID_Guid = new Guid(3755712615, (ushort) 2957, (ushort) 18533, (byte) 135, (byte) 91, (byte) 215, (byte) 180, (byte) 81, (byte) 108, (byte) 193, (byte) 100);
    internal struct Vtbl
    {
      internal unsafe delegate* unmanaged[Stdcall]<ID3D11RenderTargetView*, Guid*, void**, HRESULT> QueryInterface_1;
      internal unsafe delegate* unmanaged[Stdcall]<ID3D11RenderTargetView*, uint> AddRef_2;
      internal unsafe delegate* unmanaged[Stdcall]<ID3D11RenderTargetView*, uint> Release_3;
      internal unsafe delegate* unmanaged[Stdcall]<ID3D11RenderTargetView*, ID3D11Device**, void> GetDevice_4;
      internal unsafe delegate* unmanaged[Stdcall]<ID3D11RenderTargetView*, Guid*, uint*, void*, HRESULT> GetPrivateData_5;
      internal unsafe delegate* unmanaged[Stdcall]<ID3D11RenderTargetView*, Guid*, uint, void*, HRESULT> SetPrivateData_6;
      internal unsafe delegate* unmanaged[Stdcall]<ID3D11RenderTargetView*, Guid*, IUnknown*, HRESULT> SetPrivateDataInterface_7;
      internal unsafe delegate* unmanaged[Stdcall]<ID3D11RenderTargetView*, ID3D11Resource**, void> GetResource_8;
      internal unsafe delegate* unmanaged[Stdcall]<ID3D11RenderTargetView*, D3D11_RENDER_TARGET_VIEW_DESC*, void> GetDesc_9;
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("DFDBA067-0B8D-4865-875B-D7B4516CC164")]
    [SupportedOSPlatform("windows6.1")]
    internal interface Interface : ID3D11DeviceChild.Interface, ID3D11View.Interface
    {
      [MethodImpl(MethodImplOptions.PreserveSig)]
      unsafe void GetDevice(ID3D11Device** ppDevice);

      [MethodImpl(MethodImplOptions.PreserveSig)]
      unsafe HRESULT GetPrivateData(
        Guid* guid,
        uint* pDataSize,
        [Optional] void* pData);

      [MethodImpl(MethodImplOptions.PreserveSig)]
      unsafe HRESULT SetPrivateData(
        Guid* guid,
        uint DataSize,
        [Optional] void* pData);

      [MethodImpl(MethodImplOptions.PreserveSig)]
      unsafe HRESULT SetPrivateDataInterface(
        Guid* guid,
        [Optional] IUnknown* pData);

      [MethodImpl(MethodImplOptions.PreserveSig)]
      unsafe void GetResource(ID3D11Resource** ppResource);

      [MethodImpl(MethodImplOptions.PreserveSig)]
      unsafe void GetDesc(D3D11_RENDER_TARGET_VIEW_DESC* pDesc);
    }
  }
}
