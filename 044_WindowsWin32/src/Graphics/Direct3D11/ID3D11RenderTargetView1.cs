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
  [SupportedOSPlatform("windows10.0.10240")]
  [Guid("FFBE2E23-F011-418A-AC56-5CEED7C5B94B")]
  [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
  internal partial struct ID3D11RenderTargetView1 : 
    IVTable<ID3D11RenderTargetView1, ID3D11RenderTargetView1.Vtbl>,
    IVTable,
    IComIID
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
    private static unsafe void GetDevice(ID3D11RenderTargetView1* pThis, ID3D11Device** ppDevice)
    {
      try
      {
        HRESULT hresult;
        ID3D11RenderTargetView1.Interface @interface;
        hresult = ComHelpers.UnwrapCCW<ID3D11RenderTargetView1, ID3D11RenderTargetView1.Interface>(pThis, out @interface);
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
      ID3D11RenderTargetView1* pThis,
      Guid* guid,
      uint* pDataSize,
      [Optional] void* pData)
    {
      try
      {
        HRESULT hresult;
        ID3D11RenderTargetView1.Interface outerInstance;
        hresult = ComHelpers.UnwrapCCW<ID3D11RenderTargetView1, ID3D11RenderTargetView1.Interface>(pThis, out outerInstance);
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
      ID3D11RenderTargetView1* pThis,
      Guid* guid,
      uint DataSize,
      [Optional] void* pData)
    {
      try
      {
        HRESULT hresult;
        ID3D11RenderTargetView1.Interface outerInstance;
        hresult = ComHelpers.UnwrapCCW<ID3D11RenderTargetView1, ID3D11RenderTargetView1.Interface>(pThis, out outerInstance);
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
      ID3D11RenderTargetView1* pThis,
      Guid* guid,
      [Optional] IUnknown* pData)
    {
      try
      {
        HRESULT hresult;
        ID3D11RenderTargetView1.Interface outerInstance;
        hresult = ComHelpers.UnwrapCCW<ID3D11RenderTargetView1, ID3D11RenderTargetView1.Interface>(pThis, out outerInstance);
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
    private static unsafe void GetResource(ID3D11RenderTargetView1* pThis, ID3D11Resource** ppResource)
    {
      try
      {
        HRESULT hresult;
        ID3D11RenderTargetView1.Interface @interface;
        hresult = ComHelpers.UnwrapCCW<ID3D11RenderTargetView1, ID3D11RenderTargetView1.Interface>(pThis, out @interface);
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
    private static unsafe void GetDesc(ID3D11RenderTargetView1* pThis, D3D11_RENDER_TARGET_VIEW_DESC* pDesc)
    {
      try
      {
        HRESULT hresult;
        ID3D11RenderTargetView1.Interface @interface;
        hresult = ComHelpers.UnwrapCCW<ID3D11RenderTargetView1, ID3D11RenderTargetView1.Interface>(pThis, out @interface);
        hresult.ThrowOnFailure();
        @interface.GetDesc(pDesc);
      }
      catch (Exception ex)
      {
        Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
        throw;
      }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void GetDesc1(out D3D11_RENDER_TARGET_VIEW_DESC1 pDesc1)
    {
      fixed (D3D11_RENDER_TARGET_VIEW_DESC1* pDesc11 = &pDesc1)
        this.GetDesc1(pDesc11);
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] {typeof (CallConvStdcall)})]
    private static unsafe void GetDesc1(ID3D11RenderTargetView1* pThis, D3D11_RENDER_TARGET_VIEW_DESC1* pDesc1)
    {
      try
      {
        HRESULT hresult;
        ID3D11RenderTargetView1.Interface @interface;
        hresult = ComHelpers.UnwrapCCW<ID3D11RenderTargetView1, ID3D11RenderTargetView1.Interface>(pThis, out @interface);
        hresult.ThrowOnFailure();
        @interface.GetDesc1(pDesc1);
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

    internal static readonly Guid IID_Guid = new Guid(4290653731, (ushort) 61457, (ushort) 16778, (byte) 172, (byte) 86, (byte) 92, (byte) 238, (byte) 215, (byte) 197, (byte) 185, (byte) 75);
    internal struct Vtbl
    {
      internal unsafe delegate* unmanaged[Stdcall]<ID3D11RenderTargetView1*, Guid*, void**, HRESULT> QueryInterface_1;
      internal unsafe delegate* unmanaged[Stdcall]<ID3D11RenderTargetView1*, uint> AddRef_2;
      internal unsafe delegate* unmanaged[Stdcall]<ID3D11RenderTargetView1*, uint> Release_3;
      internal unsafe delegate* unmanaged[Stdcall]<ID3D11RenderTargetView1*, ID3D11Device**, void> GetDevice_4;
      internal unsafe delegate* unmanaged[Stdcall]<ID3D11RenderTargetView1*, Guid*, uint*, void*, HRESULT> GetPrivateData_5;
      internal unsafe delegate* unmanaged[Stdcall]<ID3D11RenderTargetView1*, Guid*, uint, void*, HRESULT> SetPrivateData_6;
      internal unsafe delegate* unmanaged[Stdcall]<ID3D11RenderTargetView1*, Guid*, IUnknown*, HRESULT> SetPrivateDataInterface_7;
      internal unsafe delegate* unmanaged[Stdcall]<ID3D11RenderTargetView1*, ID3D11Resource**, void> GetResource_8;
      internal unsafe delegate* unmanaged[Stdcall]<ID3D11RenderTargetView1*, D3D11_RENDER_TARGET_VIEW_DESC*, void> GetDesc_9;
      internal unsafe delegate* unmanaged[Stdcall]<ID3D11RenderTargetView1*, D3D11_RENDER_TARGET_VIEW_DESC1*, void> GetDesc1_10;
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("FFBE2E23-F011-418A-AC56-5CEED7C5B94B")]
    [SupportedOSPlatform("windows10.0.10240")]
    internal interface Interface : ID3D11DeviceChild.Interface, ID3D11View.Interface, ID3D11RenderTargetView.Interface
    {
      [MethodImpl(MethodImplOptions.PreserveSig)]
      new unsafe void GetDevice(ID3D11Device** ppDevice);

      [MethodImpl(MethodImplOptions.PreserveSig)]
      new unsafe HRESULT GetPrivateData(
        Guid* guid,
        uint* pDataSize,
        [Optional] void* pData);

      [MethodImpl(MethodImplOptions.PreserveSig)]
      new unsafe HRESULT SetPrivateData(
        Guid* guid,
        uint DataSize,
        [Optional] void* pData);

      [MethodImpl(MethodImplOptions.PreserveSig)]
      new unsafe HRESULT SetPrivateDataInterface(
        Guid* guid,
        [Optional] IUnknown* pData);

      [MethodImpl(MethodImplOptions.PreserveSig)]
      new unsafe void GetResource(ID3D11Resource** ppResource);

      [MethodImpl(MethodImplOptions.PreserveSig)]
      new unsafe void GetDesc(D3D11_RENDER_TARGET_VIEW_DESC* pDesc);

      [MethodImpl(MethodImplOptions.PreserveSig)]
      unsafe void GetDesc1(D3D11_RENDER_TARGET_VIEW_DESC1* pDesc1);
    }
  }
}
