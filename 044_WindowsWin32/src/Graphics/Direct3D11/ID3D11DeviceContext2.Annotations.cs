using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Direct3D11;

[Guid("420D5B32-B90C-4DA4-BEF0-359F6A24A83A")]
[SupportedOSPlatform("windows8.1")]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
internal partial struct ID3D11DeviceContext2 : IVTable<ID3D11DeviceContext2, ID3D11DeviceContext2.Vtbl>, IVTable, IComIID
{
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private unsafe static BOOL IsAnnotationEnabled(ID3D11DeviceContext2* pThis)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out var ____object).ThrowOnFailure();
            return ____object.IsAnnotationEnabled();
        }
        catch (global::System.Exception e)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void SetMarkerInt(string pLabel, int Data)
    {
        fixed (char* pLabel2 = pLabel)
        {
            SetMarkerInt((PCWSTR)pLabel2, Data);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private unsafe static void SetMarkerInt(ID3D11DeviceContext2* pThis, PCWSTR pLabel, int Data)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out var ____object).ThrowOnFailure();
            ____object.SetMarkerInt(pLabel, Data);
        }
        catch (global::System.Exception e)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void BeginEventInt(string pLabel, int Data)
    {
        fixed (char* pLabel2 = pLabel)
        {
            BeginEventInt((PCWSTR)pLabel2, Data);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private unsafe static void BeginEventInt(ID3D11DeviceContext2* pThis, PCWSTR pLabel, int Data)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out var ____object).ThrowOnFailure();
            ____object.BeginEventInt(pLabel, Data);
        }
        catch (global::System.Exception e)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    private unsafe static void EndEvent(ID3D11DeviceContext2* pThis)
    {
        try
        {
            ComHelpers.UnwrapCCW<ID3D11DeviceContext2, ID3D11DeviceContext2.Interface>(pThis, out var ____object).ThrowOnFailure();
            ____object.EndEvent();
        }
        catch (global::System.Exception e)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    internal unsafe HRESULT QueryInterface<T>(out T* ppv)
        where T : unmanaged
    {
        Guid riid = typeof(T).GUID;
        void* ppvObject;
        HRESULT result = QueryInterface(&riid, &ppvObject);
        if (result.Succeeded)
        {
            ppv = (T*)ppvObject;
        }
        else
        {
            ppv = null;
        }

        return result;
    }

    internal static readonly Guid IID_Guid = new Guid(0x420D5B32, 0xB90C, 0x4DA4, 0xBE, 0xF0, 0x35, 0x9F, 0x6A, 0x24, 0xA8, 0x3A);
}
