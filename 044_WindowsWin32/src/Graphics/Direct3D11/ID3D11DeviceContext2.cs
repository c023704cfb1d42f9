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
internal unsafe partial struct ID3D11DeviceContext2 : IVTable<ID3D11DeviceContext2, ID3D11DeviceContext2.Vtbl>, IVTable, IComIID
{
    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void OMGetDepthStencilState(
        ID3D11DeviceContext2* pThis,
        [Optional] ID3D11DepthStencilState** ppDepthStencilState,
        [Optional] uint* pStencilRef)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.OMGetDepthStencilState(ppDepthStencilState, pStencilRef);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void SOGetTargets(
        ID3D11DeviceContext2* pThis,
        uint NumBuffers,
        [Optional] ID3D11Buffer** ppSOTargets)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.SOGetTargets(NumBuffers, ppSOTargets);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void RSGetState(
        ID3D11DeviceContext2* pThis,
        ID3D11RasterizerState** ppRasterizerState)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.RSGetState(ppRasterizerState);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void RSGetViewports(
        ref uint pNumViewports,
        D3D11_VIEWPORT* pViewports)
    {
        fixed (uint* pNumViewports_local = &pNumViewports)
        {
            RSGetViewports(pNumViewports_local, pViewports);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void RSGetViewports(
        ID3D11DeviceContext2* pThis,
        uint* pNumViewports,
        [Optional] D3D11_VIEWPORT* pViewports)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.RSGetViewports(pNumViewports, pViewports);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void RSGetScissorRects(
        ref uint pNumRects,
        RECT* pRects)
    {
        fixed (uint* pNumRects_local = &pNumRects)
        {
            RSGetScissorRects(pNumRects_local, pRects);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void RSGetScissorRects(
        ID3D11DeviceContext2* pThis,
        uint* pNumRects,
        [Optional] RECT* pRects)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.RSGetScissorRects(pNumRects, pRects);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void HSGetShaderResources(
        ID3D11DeviceContext2* pThis,
        uint StartSlot,
        uint NumViews,
        [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.HSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void HSGetShader(
        ID3D11DeviceContext2* pThis,
        ID3D11HullShader** ppHullShader,
        [Optional] ID3D11ClassInstance** ppClassInstances,
        [Optional] uint* pNumClassInstances)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.HSGetShader(ppHullShader, ppClassInstances, pNumClassInstances);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void HSGetSamplers(
        ID3D11DeviceContext2* pThis,
        uint StartSlot,
        uint NumSamplers,
        [Optional] ID3D11SamplerState** ppSamplers)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.HSGetSamplers(StartSlot, NumSamplers, ppSamplers);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void HSGetConstantBuffers(
        ID3D11DeviceContext2* pThis,
        uint StartSlot,
        uint NumBuffers,
        [Optional] ID3D11Buffer** ppConstantBuffers)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.HSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void DSGetShaderResources(
        ID3D11DeviceContext2* pThis,
        uint StartSlot,
        uint NumViews,
        [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.DSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void DSGetShader(
        ID3D11DeviceContext2* pThis,
        ID3D11DomainShader** ppDomainShader,
        [Optional] ID3D11ClassInstance** ppClassInstances,
        [Optional] uint* pNumClassInstances)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.DSGetShader(ppDomainShader, ppClassInstances, pNumClassInstances);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void DSGetSamplers(
        ID3D11DeviceContext2* pThis,
        uint StartSlot,
        uint NumSamplers,
        [Optional] ID3D11SamplerState** ppSamplers)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.DSGetSamplers(StartSlot, NumSamplers, ppSamplers);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void DSGetConstantBuffers(
        ID3D11DeviceContext2* pThis,
        uint StartSlot,
        uint NumBuffers,
        [Optional] ID3D11Buffer** ppConstantBuffers)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.DSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void CSGetShaderResources(
        ID3D11DeviceContext2* pThis,
        uint StartSlot,
        uint NumViews,
        [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.CSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void CSGetUnorderedAccessViews(
        ID3D11DeviceContext2* pThis,
        uint StartSlot,
        uint NumUAVs,
        [Optional] ID3D11UnorderedAccessView** ppUnorderedAccessViews)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.CSGetUnorderedAccessViews(StartSlot, NumUAVs, ppUnorderedAccessViews);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void CSGetShader(
        ID3D11DeviceContext2* pThis,
        ID3D11ComputeShader** ppComputeShader,
        [Optional] ID3D11ClassInstance** ppClassInstances,
        [Optional] uint* pNumClassInstances)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.CSGetShader(ppComputeShader, ppClassInstances, pNumClassInstances);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void CSGetSamplers(
        ID3D11DeviceContext2* pThis,
        uint StartSlot,
        uint NumSamplers,
        [Optional] ID3D11SamplerState** ppSamplers)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.CSGetSamplers(StartSlot, NumSamplers, ppSamplers);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void CSGetConstantBuffers(
        ID3D11DeviceContext2* pThis,
        uint StartSlot,
        uint NumBuffers,
        [Optional] ID3D11Buffer** ppConstantBuffers)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.CSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void ClearState(
        ID3D11DeviceContext2* pThis)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.ClearState();
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void Flush(
        ID3D11DeviceContext2* pThis)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.Flush();
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static D3D11_DEVICE_CONTEXT_TYPE GetType(
        ID3D11DeviceContext2* pThis)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            return __target.GetType();
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static uint GetContextFlags(
        ID3D11DeviceContext2* pThis)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            return __target.GetContextFlags();
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static HRESULT FinishCommandList(
        ID3D11DeviceContext2* pThis,
        BOOL RestoreDeferredContextState,
        [Optional] ID3D11CommandList** ppCommandList)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            if (hr.Failed)
            {
                return hr;
            }
            return __target.FinishCommandList(RestoreDeferredContextState, ppCommandList);
        }
        catch (Exception e)
        {
            return (HRESULT)e.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void CopySubresourceRegion1(
        ID3D11DeviceContext2* pThis,
        ID3D11Resource* pDstResource,
        uint DstSubresource,
        uint DstX,
        uint DstY,
        uint DstZ,
        ID3D11Resource* pSrcResource,
        uint SrcSubresource,
        [Optional] D3D11_BOX* pSrcBox,
        uint CopyFlags)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.CopySubresourceRegion1(pDstResource, DstSubresource, DstX, DstY, DstZ, pSrcResource, SrcSubresource, pSrcBox, CopyFlags);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void UpdateSubresource1(
        ID3D11DeviceContext2* pThis,
        ID3D11Resource* pDstResource,
        uint DstSubresource,
        [Optional] D3D11_BOX* pDstBox,
        void* pSrcData,
        uint SrcRowPitch,
        uint SrcDepthPitch,
        uint CopyFlags)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.UpdateSubresource1(pDstResource, DstSubresource, pDstBox, pSrcData, SrcRowPitch, SrcDepthPitch, CopyFlags);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void DiscardResource(
        ID3D11DeviceContext2* pThis,
        ID3D11Resource* pResource)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.DiscardResource(pResource);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void DiscardView(
        ID3D11DeviceContext2* pThis,
        ID3D11View* pResourceView)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.DiscardView(pResourceView);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    internal void VSSetConstantBuffers1(
        uint StartSlot,
        ID3D11Buffer** ppConstantBuffers,
        ReadOnlySpan<uint> pFirstConstant,
        ReadOnlySpan<uint> pNumConstants)
    {
        fixed (uint* pNumConstants_local = &pNumConstants.GetPinnableReference())
        fixed (uint* pFirstConstant_local = &pFirstConstant.GetPinnableReference())
        {
            if (pFirstConstant.Length != pNumConstants.Length)
            {
                throw new ArgumentException();
            }
            VSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant_local, pNumConstants_local);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void VSSetConstantBuffers1(
        ID3D11DeviceContext2* pThis,
        uint StartSlot,
        uint NumBuffers,
        [Optional] ID3D11Buffer** ppConstantBuffers,
        [Optional] uint* pFirstConstant,
        [Optional] uint* pNumConstants)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.VSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    internal void HSSetConstantBuffers1(
        uint StartSlot,
        ID3D11Buffer** ppConstantBuffers,
        ReadOnlySpan<uint> pFirstConstant,
        ReadOnlySpan<uint> pNumConstants)
    {
        fixed (uint* pNumConstants_local = &pNumConstants.GetPinnableReference())
        fixed (uint* pFirstConstant_local = &pFirstConstant.GetPinnableReference())
        {
            if (pFirstConstant.Length != pNumConstants.Length)
            {
                throw new ArgumentException();
            }
            HSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant_local, pNumConstants_local);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void HSSetConstantBuffers1(
        ID3D11DeviceContext2* pThis,
        uint StartSlot,
        uint NumBuffers,
        [Optional] ID3D11Buffer** ppConstantBuffers,
        [Optional] uint* pFirstConstant,
        [Optional] uint* pNumConstants)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.HSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    internal void DSSetConstantBuffers1(
        uint StartSlot,
        ID3D11Buffer** ppConstantBuffers,
        ReadOnlySpan<uint> pFirstConstant,
        ReadOnlySpan<uint> pNumConstants)
    {
        fixed (uint* pNumConstants_local = &pNumConstants.GetPinnableReference())
        fixed (uint* pFirstConstant_local = &pFirstConstant.GetPinnableReference())
        {
            if (pFirstConstant.Length != pNumConstants.Length)
            {
                throw new ArgumentException();
            }
            DSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant_local, pNumConstants_local);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
    static void DSSetConstantBuffers1(
        ID3D11DeviceContext2* pThis,
        uint StartSlot,
        uint NumBuffers,
        [Optional] ID3D11Buffer** ppConstantBuffers,
        [Optional] uint* pFirstConstant,
        [Optional] uint* pNumConstants)
    {
        try
        {
            var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out var __target);
            hr.ThrowOnFailure(0);
            __target.DSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch (Exception e)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }
}
