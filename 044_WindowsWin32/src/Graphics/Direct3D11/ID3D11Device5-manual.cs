using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Direct3D;
using Windows.Win32.Graphics.Dxgi.Common;
using Windows.Win32.System.Com;
using static Windows.Win32.PInvoke;

namespace Windows.Win32.Graphics.Direct3D11;

[Guid("8FFDE202-A0E7-45DF-9E01-E837801B5EA0")]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
internal unsafe partial struct ID3D11Device5 : IVTable<ID3D11Device5, ID3D11Device5.Vtbl>, IVTable, IComIID
{
    private void** lpVtbl;

    [OverloadResolutionPriority(1)]
    internal unsafe HRESULT QueryInterface(
        in Guid riid,
        out void* ppvObject)
    {
        fixed (void** _ppvObject_local = &ppvObject)
        fixed (Guid* _riid_local = &riid)
        {
            return QueryInterface(_riid_local, _ppvObject_local);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateBuffer(
        ID3D11Device5* @this,
        D3D11_BUFFER_DESC* pDesc,
        D3D11_SUBRESOURCE_DATA* pInitialData,
        ID3D11Buffer** ppBuffer)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateBuffer(pDesc, pInitialData, ppBuffer);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateTexture1D(
        ID3D11Device5* @this,
        D3D11_TEXTURE1D_DESC* pDesc,
        D3D11_SUBRESOURCE_DATA* pInitialData,
        ID3D11Texture1D** ppTexture1D)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateTexture1D(pDesc, pInitialData, ppTexture1D);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateTexture2D(
        ID3D11Device5* @this,
        D3D11_TEXTURE2D_DESC* pDesc,
        D3D11_SUBRESOURCE_DATA* pInitialData,
        ID3D11Texture2D** ppTexture2D)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateTexture2D(pDesc, pInitialData, ppTexture2D);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateTexture3D(
        ID3D11Device5* @this,
        D3D11_TEXTURE3D_DESC* pDesc,
        D3D11_SUBRESOURCE_DATA* pInitialData,
        ID3D11Texture3D** ppTexture3D)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateTexture3D(pDesc, pInitialData, ppTexture3D);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateShaderResourceView(
        ID3D11Device5* @this,
        ID3D11Resource* pResource,
        D3D11_SHADER_RESOURCE_VIEW_DESC* pDesc,
        ID3D11ShaderResourceView** ppSRView)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateShaderResourceView(pResource, pDesc, ppSRView);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateUnorderedAccessView(
        ID3D11Device5* @this,
        ID3D11Resource* pResource,
        D3D11_UNORDERED_ACCESS_VIEW_DESC* pDesc,
        ID3D11UnorderedAccessView** ppUAView)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateUnorderedAccessView(pResource, pDesc, ppUAView);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateRenderTargetView(
        ID3D11Device5* @this,
        ID3D11Resource* pResource,
        D3D11_RENDER_TARGET_VIEW_DESC* pDesc,
        ID3D11RenderTargetView** ppRTView)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateRenderTargetView(pResource, pDesc, ppRTView);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateDepthStencilView(
        ID3D11Device5* @this,
        ID3D11Resource* pResource,
        D3D11_DEPTH_STENCIL_VIEW_DESC* pDesc,
        ID3D11DepthStencilView** ppDepthStencilView)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateDepthStencilView(pResource, pDesc, ppDepthStencilView);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    internal void CreateInputLayout(
        scoped ReadOnlySpan<D3D11_INPUT_ELEMENT_DESC> pInputElementDescs,
        void* pShaderBytecodeWithInputSignature,
        nuint BytecodeLength,
        ID3D11InputLayout** ppInputLayout)
    {
        fixed (D3D11_INPUT_ELEMENT_DESC* _pInputElementDescs_local = &pInputElementDescs.GetPinnableReference())
        {
            CreateInputLayout(_pInputElementDescs_local, (uint)pInputElementDescs.Length, pShaderBytecodeWithInputSignature, BytecodeLength, ppInputLayout);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateInputLayout(
        ID3D11Device5* @this,
        D3D11_INPUT_ELEMENT_DESC* pInputElementDescs,
        uint NumElements,
        void* pShaderBytecodeWithInputSignature,
        nuint BytecodeLength,
        ID3D11InputLayout** ppInputLayout)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateInputLayout(pInputElementDescs, NumElements, pShaderBytecodeWithInputSignature, BytecodeLength, ppInputLayout);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateVertexShader(
        ID3D11Device5* @this,
        void* pShaderBytecode,
        nuint BytecodeLength,
        ID3D11ClassLinkage* pClassLinkage,
        ID3D11VertexShader** ppVertexShader)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateVertexShader(pShaderBytecode, BytecodeLength, pClassLinkage, ppVertexShader);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateGeometryShader(
        ID3D11Device5* @this,
        void* pShaderBytecode,
        nuint BytecodeLength,
        ID3D11ClassLinkage* pClassLinkage,
        ID3D11GeometryShader** ppGeometryShader)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateGeometryShader(pShaderBytecode, BytecodeLength, pClassLinkage, ppGeometryShader);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    internal void CreateGeometryShaderWithStreamOutput(
        void* pShaderBytecode,
        nuint BytecodeLength,
        scoped ReadOnlySpan<D3D11_SO_DECLARATION_ENTRY> pSODeclaration,
        scoped ReadOnlySpan<uint> pBufferStrides,
        uint RasterizedStream,
        ID3D11ClassLinkage* pClassLinkage,
        ID3D11GeometryShader** ppGeometryShader)
    {
        fixed (uint* _pBufferStrides_local = &pBufferStrides.GetPinnableReference())
        fixed (D3D11_SO_DECLARATION_ENTRY* _pSODeclaration_local = &pSODeclaration.GetPinnableReference())
        {
            CreateGeometryShaderWithStreamOutput(pShaderBytecode, BytecodeLength, _pSODeclaration_local, (uint)pSODeclaration.Length, _pBufferStrides_local, (uint)pBufferStrides.Length, RasterizedStream, pClassLinkage, ppGeometryShader);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateGeometryShaderWithStreamOutput(
        ID3D11Device5* @this,
        void* pShaderBytecode,
        nuint BytecodeLength,
        D3D11_SO_DECLARATION_ENTRY* pSODeclaration,
        uint NumEntries,
        uint* pBufferStrides,
        uint NumStrides,
        uint RasterizedStream,
        ID3D11ClassLinkage* pClassLinkage,
        ID3D11GeometryShader** ppGeometryShader)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateGeometryShaderWithStreamOutput(pShaderBytecode, BytecodeLength, pSODeclaration, NumEntries, pBufferStrides, NumStrides, RasterizedStream, pClassLinkage, ppGeometryShader);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreatePixelShader(
        ID3D11Device5* @this,
        void* pShaderBytecode,
        nuint BytecodeLength,
        ID3D11ClassLinkage* pClassLinkage,
        ID3D11PixelShader** ppPixelShader)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreatePixelShader(pShaderBytecode, BytecodeLength, pClassLinkage, ppPixelShader);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateHullShader(
        ID3D11Device5* @this,
        void* pShaderBytecode,
        nuint BytecodeLength,
        ID3D11ClassLinkage* pClassLinkage,
        ID3D11HullShader** ppHullShader)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateHullShader(pShaderBytecode, BytecodeLength, pClassLinkage, ppHullShader);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateDomainShader(
        ID3D11Device5* @this,
        void* pShaderBytecode,
        nuint BytecodeLength,
        ID3D11ClassLinkage* pClassLinkage,
        ID3D11DomainShader** ppDomainShader)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateDomainShader(pShaderBytecode, BytecodeLength, pClassLinkage, ppDomainShader);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateComputeShader(
        ID3D11Device5* @this,
        void* pShaderBytecode,
        nuint BytecodeLength,
        ID3D11ClassLinkage* pClassLinkage,
        ID3D11ComputeShader** ppComputeShader)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateComputeShader(pShaderBytecode, BytecodeLength, pClassLinkage, ppComputeShader);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateClassLinkage(
        ID3D11Device5* @this,
        ID3D11ClassLinkage** ppLinkage)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateClassLinkage(ppLinkage);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void CreateBlendState(
        in D3D11_BLEND_DESC pBlendStateDesc,
        ID3D11BlendState** ppBlendState)
    {
        fixed (D3D11_BLEND_DESC* _pBlendStateDesc_local = &pBlendStateDesc)
        {
            CreateBlendState(_pBlendStateDesc_local, ppBlendState);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateBlendState(
        ID3D11Device5* @this,
        D3D11_BLEND_DESC* pBlendStateDesc,
        ID3D11BlendState** ppBlendState)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateBlendState(pBlendStateDesc, ppBlendState);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void CreateDepthStencilState(
        in D3D11_DEPTH_STENCIL_DESC pDepthStencilDesc,
        ID3D11DepthStencilState** ppDepthStencilState)
    {
        fixed (D3D11_DEPTH_STENCIL_DESC* _pDepthStencilDesc_local = &pDepthStencilDesc)
        {
            CreateDepthStencilState(_pDepthStencilDesc_local, ppDepthStencilState);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateDepthStencilState(
        ID3D11Device5* @this,
        D3D11_DEPTH_STENCIL_DESC* pDepthStencilDesc,
        ID3D11DepthStencilState** ppDepthStencilState)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateDepthStencilState(pDepthStencilDesc, ppDepthStencilState);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void CreateRasterizerState(
        in D3D11_RASTERIZER_DESC pRasterizerDesc,
        ID3D11RasterizerState** ppRasterizerState)
    {
        fixed (D3D11_RASTERIZER_DESC* _pRasterizerDesc_local = &pRasterizerDesc)
        {
            CreateRasterizerState(_pRasterizerDesc_local, ppRasterizerState);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateRasterizerState(
        ID3D11Device5* @this,
        D3D11_RASTERIZER_DESC* pRasterizerDesc,
        ID3D11RasterizerState** ppRasterizerState)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateRasterizerState(pRasterizerDesc, ppRasterizerState);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void CreateSamplerState(
        in D3D11_SAMPLER_DESC pSamplerDesc,
        ID3D11SamplerState** ppSamplerState)
    {
        fixed (D3D11_SAMPLER_DESC* _pSamplerDesc_local = &pSamplerDesc)
        {
            CreateSamplerState(_pSamplerDesc_local, ppSamplerState);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateSamplerState(
        ID3D11Device5* @this,
        D3D11_SAMPLER_DESC* pSamplerDesc,
        ID3D11SamplerState** ppSamplerState)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateSamplerState(pSamplerDesc, ppSamplerState);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void CreateQuery(
        in D3D11_QUERY_DESC pQueryDesc,
        ID3D11Query** ppQuery)
    {
        fixed (D3D11_QUERY_DESC* _pQueryDesc_local = &pQueryDesc)
        {
            CreateQuery(_pQueryDesc_local, ppQuery);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateQuery(
        ID3D11Device5* @this,
        D3D11_QUERY_DESC* pQueryDesc,
        ID3D11Query** ppQuery)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateQuery(pQueryDesc, ppQuery);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void CreatePredicate(
        in D3D11_QUERY_DESC pPredicateDesc,
        ID3D11Predicate** ppPredicate)
    {
        fixed (D3D11_QUERY_DESC* _pPredicateDesc_local = &pPredicateDesc)
        {
            CreatePredicate(_pPredicateDesc_local, ppPredicate);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreatePredicate(
        ID3D11Device5* @this,
        D3D11_QUERY_DESC* pPredicateDesc,
        ID3D11Predicate** ppPredicate)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreatePredicate(pPredicateDesc, ppPredicate);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void CreateCounter(
        in D3D11_COUNTER_DESC pCounterDesc,
        ID3D11Counter** ppCounter)
    {
        fixed (D3D11_COUNTER_DESC* _pCounterDesc_local = &pCounterDesc)
        {
            CreateCounter(_pCounterDesc_local, ppCounter);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateCounter(
        ID3D11Device5* @this,
        D3D11_COUNTER_DESC* pCounterDesc,
        ID3D11Counter** ppCounter)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateCounter(pCounterDesc, ppCounter);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateDeferredContext(
        ID3D11Device5* @this,
        uint ContextFlags,
        ID3D11DeviceContext** ppDeferredContext)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateDeferredContext(ContextFlags, ppDeferredContext);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void OpenSharedResource(
        SafeHandle hResource,
        in Guid ReturnedInterface,
        void** ppResource)
    {
        bool _hResource_gen_addRef_ = default;
        try
        {
            fixed (Guid* _ReturnedInterface_local = &ReturnedInterface)
            {
                HANDLE _hResource_local;
                if (hResource is not null)
                {
                    hResource.DangerousAddRef(ref _hResource_gen_addRef_);
                    _hResource_local = (HANDLE)hResource.DangerousGetHandle();
                }
                else
                    throw new ArgumentNullException(nameof(hResource));
                OpenSharedResource(_hResource_local, _ReturnedInterface_local, ppResource);
            }
            return;
        }
        finally
        {
            if (_hResource_gen_addRef_) { hResource.DangerousRelease(); }
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT OpenSharedResource(
        ID3D11Device5* @this,
        HANDLE hResource,
        Guid* ReturnedInterface,
        void** ppResource)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.OpenSharedResource(hResource, ReturnedInterface, ppResource);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void CheckFormatSupport(
        DXGI_FORMAT Format,
        out uint pFormatSupport)
    {
        fixed (uint* _pFormatSupport_local = &pFormatSupport)
        {
            CheckFormatSupport(Format, _pFormatSupport_local);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CheckFormatSupport(
        ID3D11Device5* @this,
        DXGI_FORMAT Format,
        uint* pFormatSupport)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CheckFormatSupport(Format, pFormatSupport);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void CheckMultisampleQualityLevels(
        DXGI_FORMAT Format,
        uint SampleCount,
        out uint pNumQualityLevels)
    {
        fixed (uint* _pNumQualityLevels_local = &pNumQualityLevels)
        {
            CheckMultisampleQualityLevels(Format, SampleCount, _pNumQualityLevels_local);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CheckMultisampleQualityLevels(
        ID3D11Device5* @this,
        DXGI_FORMAT Format,
        uint SampleCount,
        uint* pNumQualityLevels)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CheckMultisampleQualityLevels(Format, SampleCount, pNumQualityLevels);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void CheckCounterInfo(
        out D3D11_COUNTER_INFO pCounterInfo)
    {
        fixed (D3D11_COUNTER_INFO* _pCounterInfo_local = &pCounterInfo)
        {
            CheckCounterInfo(_pCounterInfo_local);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe void CheckCounterInfo(
        ID3D11Device5* @this,
        D3D11_COUNTER_INFO* pCounterInfo)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            __result.ThrowOnFailure();

            __target.CheckCounterInfo(pCounterInfo);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void CheckCounter(
        in D3D11_COUNTER_DESC pDesc,
        out D3D11_COUNTER_TYPE pType,
        out uint pActiveCounters,
        PSTR szName,
        uint* pNameLength,
        PSTR szUnits,
        uint* pUnitsLength,
        PSTR szDescription,
        uint* pDescriptionLength)
    {
        fixed (uint* _pActiveCounters_local = &pActiveCounters)
        fixed (D3D11_COUNTER_TYPE* _pType_local = &pType)
        fixed (D3D11_COUNTER_DESC* _pDesc_local = &pDesc)
        {
            CheckCounter(_pDesc_local, _pType_local, _pActiveCounters_local, szName, pNameLength, szUnits, pUnitsLength, szDescription, pDescriptionLength);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CheckCounter(
        ID3D11Device5* @this,
        D3D11_COUNTER_DESC* pDesc,
        D3D11_COUNTER_TYPE* pType,
        uint* pActiveCounters,
        PSTR szName,
        uint* pNameLength,
        PSTR szUnits,
        uint* pUnitsLength,
        PSTR szDescription,
        uint* pDescriptionLength)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CheckCounter(pDesc, pType, pActiveCounters, szName, pNameLength, szUnits, pUnitsLength, szDescription, pDescriptionLength);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CheckFeatureSupport(
        ID3D11Device5* @this,
        D3D11_FEATURE Feature,
        void* pFeatureSupportData,
        uint FeatureSupportDataSize)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CheckFeatureSupport(Feature, pFeatureSupportData, FeatureSupportDataSize);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void GetPrivateData(
        in Guid guid,
        ref uint pDataSize,
        void* pData)
    {
        fixed (uint* _pDataSize_local = &pDataSize)
        fixed (Guid* _guid_local = &guid)
        {
            GetPrivateData(_guid_local, _pDataSize_local, pData).ThrowOnFailure();
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT GetPrivateData(
        ID3D11Device5* @this,
        Guid* guid,
        uint* pDataSize,
        void* pData)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.GetPrivateData(guid, pDataSize, pData);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void SetPrivateData(
        in Guid guid,
        uint DataSize,
        void* pData)
    {
        fixed (Guid* _guid_local = &guid)
        {
            SetPrivateData(_guid_local, DataSize, pData);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT SetPrivateData(
        ID3D11Device5* @this,
        Guid* guid,
        uint DataSize,
        void* pData)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.SetPrivateData(guid, DataSize, pData);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void SetPrivateDataInterface(
        in Guid guid,
        IUnknown* pData)
    {
        fixed (Guid* _guid_local = &guid)
        {
            SetPrivateDataInterface(_guid_local, pData);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT SetPrivateDataInterface(
        ID3D11Device5* @this,
        Guid* guid,
        IUnknown* pData)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.SetPrivateDataInterface(guid, pData);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe D3D_FEATURE_LEVEL GetFeatureLevel(
        ID3D11Device5* @this)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            __result.ThrowOnFailure();

            return __target.GetFeatureLevel();
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe uint GetCreationFlags(
        ID3D11Device5* @this)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            __result.ThrowOnFailure();

            return __target.GetCreationFlags();
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT GetDeviceRemovedReason(
        ID3D11Device5* @this)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.GetDeviceRemovedReason();
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe void GetImmediateContext(
        ID3D11Device5* @this,
        ID3D11DeviceContext** ppImmediateContext)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            __result.ThrowOnFailure();

            __target.GetImmediateContext(ppImmediateContext);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT SetExceptionMode(
        ID3D11Device5* @this,
        uint RaiseFlags)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.SetExceptionMode(RaiseFlags);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe uint GetExceptionMode(
        ID3D11Device5* @this)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            __result.ThrowOnFailure();

            return __target.GetExceptionMode();
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe void GetImmediateContext1(
        ID3D11Device5* @this,
        ID3D11DeviceContext1** ppImmediateContext)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            __result.ThrowOnFailure();

            __target.GetImmediateContext1(ppImmediateContext);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateDeferredContext1(
        ID3D11Device5* @this,
        uint ContextFlags,
        ID3D11DeviceContext1** ppDeferredContext)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateDeferredContext1(ContextFlags, ppDeferredContext);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void CreateBlendState1(
        in D3D11_BLEND_DESC1 pBlendStateDesc,
        ID3D11BlendState1** ppBlendState)
    {
        fixed (D3D11_BLEND_DESC1* _pBlendStateDesc_local = &pBlendStateDesc)
        {
            CreateBlendState1(_pBlendStateDesc_local, ppBlendState);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateBlendState1(
        ID3D11Device5* @this,
        D3D11_BLEND_DESC1* pBlendStateDesc,
        ID3D11BlendState1** ppBlendState)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateBlendState1(pBlendStateDesc, ppBlendState);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void CreateRasterizerState1(
        in D3D11_RASTERIZER_DESC1 pRasterizerDesc,
        ID3D11RasterizerState1** ppRasterizerState)
    {
        fixed (D3D11_RASTERIZER_DESC1* _pRasterizerDesc_local = &pRasterizerDesc)
        {
            CreateRasterizerState1(_pRasterizerDesc_local, ppRasterizerState);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateRasterizerState1(
        ID3D11Device5* @this,
        D3D11_RASTERIZER_DESC1* pRasterizerDesc,
        ID3D11RasterizerState1** ppRasterizerState)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateRasterizerState1(pRasterizerDesc, ppRasterizerState);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    internal void CreateDeviceContextState(
        uint Flags,
        scoped ReadOnlySpan<D3D_FEATURE_LEVEL> pFeatureLevels,
        uint SDKVersion,
        in Guid EmulatedInterface,
        D3D_FEATURE_LEVEL* pChosenFeatureLevel,
        ID3DDeviceContextState** ppContextState)
    {
        fixed (Guid* _EmulatedInterface_local = &EmulatedInterface)
        fixed (D3D_FEATURE_LEVEL* _pFeatureLevels_local = &pFeatureLevels.GetPinnableReference())
        {
            CreateDeviceContextState(Flags, _pFeatureLevels_local, (uint)pFeatureLevels.Length, SDKVersion, _EmulatedInterface_local, pChosenFeatureLevel, ppContextState);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateDeviceContextState(
        ID3D11Device5* @this,
        uint Flags,
        D3D_FEATURE_LEVEL* pFeatureLevels,
        uint FeatureLevels,
        uint SDKVersion,
        Guid* EmulatedInterface,
        D3D_FEATURE_LEVEL* pChosenFeatureLevel,
        ID3DDeviceContextState** ppContextState)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateDeviceContextState(Flags, pFeatureLevels, FeatureLevels, SDKVersion, EmulatedInterface, pChosenFeatureLevel, ppContextState);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void OpenSharedResource1(
        SafeHandle hResource,
        in Guid returnedInterface,
        out void* ppResource)
    {
        bool _hResource_gen_addRef_ = default;
        try
        {
            fixed (void** _ppResource_local = &ppResource)
            fixed (Guid* _returnedInterface_local = &returnedInterface)
            {
                HANDLE _hResource_local;
                if (hResource is not null)
                {
                    hResource.DangerousAddRef(ref _hResource_gen_addRef_);
                    _hResource_local = (HANDLE)hResource.DangerousGetHandle();
                }
                else
                    throw new ArgumentNullException(nameof(hResource));
                OpenSharedResource1(_hResource_local, _returnedInterface_local, _ppResource_local);
            }
            return;
        }
        finally
        {
            if (_hResource_gen_addRef_) { hResource.DangerousRelease(); }
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT OpenSharedResource1(
        ID3D11Device5* @this,
        HANDLE hResource,
        Guid* returnedInterface,
        void** ppResource)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.OpenSharedResource1(hResource, returnedInterface, ppResource);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void OpenSharedResourceByName(
        string lpName,
        uint dwDesiredAccess,
        in Guid returnedInterface,
        out void* ppResource)
    {
        fixed (void** _ppResource_local = &ppResource)
        fixed (Guid* _returnedInterface_local = &returnedInterface)
        fixed (char* _lpName_local = lpName)
        {
            OpenSharedResourceByName((PCWSTR)_lpName_local, dwDesiredAccess, _returnedInterface_local, _ppResource_local);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT OpenSharedResourceByName(
        ID3D11Device5* @this,
        PCWSTR lpName,
        uint dwDesiredAccess,
        Guid* returnedInterface,
        void** ppResource)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.OpenSharedResourceByName(lpName, dwDesiredAccess, returnedInterface, ppResource);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe void GetImmediateContext2(
        ID3D11Device5* @this,
        ID3D11DeviceContext2** ppImmediateContext)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            __result.ThrowOnFailure();

            __target.GetImmediateContext2(ppImmediateContext);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateDeferredContext2(
        ID3D11Device5* @this,
        uint ContextFlags,
        ID3D11DeviceContext2** ppDeferredContext)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateDeferredContext2(ContextFlags, ppDeferredContext);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe void GetResourceTiling(
        ID3D11Device5* @this,
        ID3D11Resource* pTiledResource,
        uint* pNumTilesForEntireResource,
        D3D11_PACKED_MIP_DESC* pPackedMipDesc,
        D3D11_TILE_SHAPE* pStandardTileShapeForNonPackedMips,
        uint* pNumSubresourceTilings,
        uint FirstSubresourceTilingToGet,
        D3D11_SUBRESOURCE_TILING* pSubresourceTilingsForNonPackedMips)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            __result.ThrowOnFailure();

            __target.GetResourceTiling(pTiledResource, pNumTilesForEntireResource, pPackedMipDesc, pStandardTileShapeForNonPackedMips, pNumSubresourceTilings, FirstSubresourceTilingToGet, pSubresourceTilingsForNonPackedMips);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void CheckMultisampleQualityLevels1(
        DXGI_FORMAT Format,
        uint SampleCount,
        uint Flags,
        out uint pNumQualityLevels)
    {
        fixed (uint* _pNumQualityLevels_local = &pNumQualityLevels)
        {
            CheckMultisampleQualityLevels1(Format, SampleCount, Flags, _pNumQualityLevels_local);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CheckMultisampleQualityLevels1(
        ID3D11Device5* @this,
        DXGI_FORMAT Format,
        uint SampleCount,
        uint Flags,
        uint* pNumQualityLevels)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CheckMultisampleQualityLevels1(Format, SampleCount, Flags, pNumQualityLevels);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateTexture2D1(
        ID3D11Device5* @this,
        D3D11_TEXTURE2D_DESC1* pDesc1,
        D3D11_SUBRESOURCE_DATA* pInitialData,
        ID3D11Texture2D1** ppTexture2D)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateTexture2D1(pDesc1, pInitialData, ppTexture2D);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateTexture3D1(
        ID3D11Device5* @this,
        D3D11_TEXTURE3D_DESC1* pDesc1,
        D3D11_SUBRESOURCE_DATA* pInitialData,
        ID3D11Texture3D1** ppTexture3D)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateTexture3D1(pDesc1, pInitialData, ppTexture3D);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void CreateRasterizerState2(
        in D3D11_RASTERIZER_DESC2 pRasterizerDesc,
        ID3D11RasterizerState2** ppRasterizerState)
    {
        fixed (D3D11_RASTERIZER_DESC2* _pRasterizerDesc_local = &pRasterizerDesc)
        {
            CreateRasterizerState2(_pRasterizerDesc_local, ppRasterizerState);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateRasterizerState2(
        ID3D11Device5* @this,
        D3D11_RASTERIZER_DESC2* pRasterizerDesc,
        ID3D11RasterizerState2** ppRasterizerState)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateRasterizerState2(pRasterizerDesc, ppRasterizerState);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateShaderResourceView1(
        ID3D11Device5* @this,
        ID3D11Resource* pResource,
        D3D11_SHADER_RESOURCE_VIEW_DESC1* pDesc1,
        ID3D11ShaderResourceView1** ppSRView1)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateShaderResourceView1(pResource, pDesc1, ppSRView1);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateUnorderedAccessView1(
        ID3D11Device5* @this,
        ID3D11Resource* pResource,
        D3D11_UNORDERED_ACCESS_VIEW_DESC1* pDesc1,
        ID3D11UnorderedAccessView1** ppUAView1)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateUnorderedAccessView1(pResource, pDesc1, ppUAView1);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateRenderTargetView1(
        ID3D11Device5* @this,
        ID3D11Resource* pResource,
        D3D11_RENDER_TARGET_VIEW_DESC1* pDesc1,
        ID3D11RenderTargetView1** ppRTView1)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateRenderTargetView1(pResource, pDesc1, ppRTView1);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void CreateQuery1(
        in D3D11_QUERY_DESC1 pQueryDesc1,
        ID3D11Query1** ppQuery1)
    {
        fixed (D3D11_QUERY_DESC1* _pQueryDesc1_local = &pQueryDesc1)
        {
            CreateQuery1(_pQueryDesc1_local, ppQuery1);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateQuery1(
        ID3D11Device5* @this,
        D3D11_QUERY_DESC1* pQueryDesc1,
        ID3D11Query1** ppQuery1)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateQuery1(pQueryDesc1, ppQuery1);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe void GetImmediateContext3(
        ID3D11Device5* @this,
        ID3D11DeviceContext3** ppImmediateContext)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            __result.ThrowOnFailure();

            __target.GetImmediateContext3(ppImmediateContext);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateDeferredContext3(
        ID3D11Device5* @this,
        uint ContextFlags,
        ID3D11DeviceContext3** ppDeferredContext)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateDeferredContext3(ContextFlags, ppDeferredContext);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe void WriteToSubresource(
        ID3D11Device5* @this,
        ID3D11Resource* pDstResource,
        uint DstSubresource,
        D3D11_BOX* pDstBox,
        void* pSrcData,
        uint SrcRowPitch,
        uint SrcDepthPitch)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            __result.ThrowOnFailure();

            __target.WriteToSubresource(pDstResource, DstSubresource, pDstBox, pSrcData, SrcRowPitch, SrcDepthPitch);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe void ReadFromSubresource(
        ID3D11Device5* @this,
        void* pDstData,
        uint DstRowPitch,
        uint DstDepthPitch,
        ID3D11Resource* pSrcResource,
        uint SrcSubresource,
        D3D11_BOX* pSrcBox)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            __result.ThrowOnFailure();

            __target.ReadFromSubresource(pDstData, DstRowPitch, DstDepthPitch, pSrcResource, SrcSubresource, pSrcBox);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void RegisterDeviceRemovedEvent(
        SafeHandle hEvent,
        out uint pdwCookie)
    {
        bool _hEvent_gen_addRef_ = default;
        try
        {
            fixed (uint* _pdwCookie_local = &pdwCookie)
            {
                HANDLE _hEvent_local;
                if (hEvent is not null)
                {
                    hEvent.DangerousAddRef(ref _hEvent_gen_addRef_);
                    _hEvent_local = (HANDLE)hEvent.DangerousGetHandle();
                }
                else
                    throw new ArgumentNullException(nameof(hEvent));
                RegisterDeviceRemovedEvent(_hEvent_local, _pdwCookie_local);
            }
            return;
        }
        finally
        {
            if (_hEvent_gen_addRef_) { hEvent.DangerousRelease(); }
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT RegisterDeviceRemovedEvent(
        ID3D11Device5* @this,
        HANDLE hEvent,
        uint* pdwCookie)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.RegisterDeviceRemovedEvent(hEvent, pdwCookie);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe void UnregisterDeviceRemoved(
        ID3D11Device5* @this,
        uint dwCookie)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            __result.ThrowOnFailure();

            __target.UnregisterDeviceRemoved(dwCookie);
        }
        catch (Exception __exception)
        {
            global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void OpenSharedFence(
        SafeHandle hFence,
        in Guid ReturnedInterface,
        void** ppFence)
    {
        bool _hFence_gen_addRef_ = default;
        try
        {
            fixed (Guid* _ReturnedInterface_local = &ReturnedInterface)
            {
                HANDLE _hFence_local;
                if (hFence is not null)
                {
                    hFence.DangerousAddRef(ref _hFence_gen_addRef_);
                    _hFence_local = (HANDLE)hFence.DangerousGetHandle();
                }
                else
                    throw new ArgumentNullException(nameof(hFence));
                OpenSharedFence(_hFence_local, _ReturnedInterface_local, ppFence);
            }
            return;
        }
        finally
        {
            if (_hFence_gen_addRef_) { hFence.DangerousRelease(); }
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT OpenSharedFence(
        ID3D11Device5* @this,
        HANDLE hFence,
        Guid* ReturnedInterface,
        void** ppFence)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.OpenSharedFence(hFence, ReturnedInterface, ppFence);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal void CreateFence(
        ulong InitialValue,
        D3D11_FENCE_FLAG Flags,
        in Guid ReturnedInterface,
        void** ppFence)
    {
        fixed (Guid* _ReturnedInterface_local = &ReturnedInterface)
        {
            CreateFence(InitialValue, Flags, _ReturnedInterface_local, ppFence);
        }
    }

    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static unsafe HRESULT CreateFence(
        ID3D11Device5* @this,
        ulong InitialValue,
        D3D11_FENCE_FLAG Flags,
        Guid* ReturnedInterface,
        void** ppFence)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device5, Interface>(@this, out Interface? __target);
            if (__result.Failed)
                return __result;

            return __target.CreateFence(InitialValue, Flags, ReturnedInterface, ppFence);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    internal unsafe HRESULT QueryInterface<T>(out T* ppv)
        where T : unmanaged
    {
        var __uuid = typeof(T).GUID;
        void* __ppv;
        var __result = QueryInterface(&__uuid, &__ppv);
        if (__result.Succeeded)
            ppv = (T*)__ppv;
        else
            ppv = null;
        return __result;
    }

    internal static readonly Guid IID_Guid = new Guid(0x8FFDE202, 0xA0E7, 0x45DF, 0x9E, 0x01, 0xE8, 0x37, 0x80, 0x1B, 0x5E, 0xA0);

    // IID_ID3D11Device5
    [ComImport]
    [Guid("8FFDE202-A0E7-45DF-9E01-E837801B5EA0")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface Interface : ID3D11Device.Interface, ID3D11Device1.Interface, ID3D11Device2.Interface, ID3D11Device3.Interface, ID3D11Device4.Interface
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateBuffer(D3D11_BUFFER_DESC* pDesc, [Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [Optional] ID3D11Buffer** ppBuffer);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateTexture1D(D3D11_TEXTURE1D_DESC* pDesc, [Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [Optional] ID3D11Texture1D** ppTexture1D);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateTexture2D(D3D11_TEXTURE2D_DESC* pDesc, [Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [Optional] ID3D11Texture2D** ppTexture2D);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateTexture3D(D3D11_TEXTURE3D_DESC* pDesc, [Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [Optional] ID3D11Texture3D** ppTexture3D);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateShaderResourceView(ID3D11Resource* pResource, [Optional] D3D11_SHADER_RESOURCE_VIEW_DESC* pDesc, [Optional] ID3D11ShaderResourceView** ppSRView);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateUnorderedAccessView(ID3D11Resource* pResource, [Optional] D3D11_UNORDERED_ACCESS_VIEW_DESC* pDesc, [Optional] ID3D11UnorderedAccessView** ppUAView);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateRenderTargetView(ID3D11Resource* pResource, [Optional] D3D11_RENDER_TARGET_VIEW_DESC* pDesc, [Optional] ID3D11RenderTargetView** ppRTView);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateDepthStencilView(ID3D11Resource* pResource, [Optional] D3D11_DEPTH_STENCIL_VIEW_DESC* pDesc, [Optional] ID3D11DepthStencilView** ppDepthStencilView);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateInputLayout(D3D11_INPUT_ELEMENT_DESC* pInputElementDescs, uint NumElements, void* pShaderBytecodeWithInputSignature, nuint BytecodeLength, [Optional] ID3D11InputLayout** ppInputLayout);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateVertexShader(void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11VertexShader** ppVertexShader);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateGeometryShader(void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11GeometryShader** ppGeometryShader);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateGeometryShaderWithStreamOutput(void* pShaderBytecode, nuint BytecodeLength, [Optional] D3D11_SO_DECLARATION_ENTRY* pSODeclaration, uint NumEntries, [Optional] uint* pBufferStrides, uint NumStrides, uint RasterizedStream, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11GeometryShader** ppGeometryShader);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreatePixelShader(void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11PixelShader** ppPixelShader);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateHullShader(void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11HullShader** ppHullShader);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateDomainShader(void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11DomainShader** ppDomainShader);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateComputeShader(void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11ComputeShader** ppComputeShader);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateClassLinkage(ID3D11ClassLinkage** ppLinkage);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateBlendState(D3D11_BLEND_DESC* pBlendStateDesc, [Optional] ID3D11BlendState** ppBlendState);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateDepthStencilState(D3D11_DEPTH_STENCIL_DESC* pDepthStencilDesc, [Optional] ID3D11DepthStencilState** ppDepthStencilState);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateRasterizerState(D3D11_RASTERIZER_DESC* pRasterizerDesc, [Optional] ID3D11RasterizerState** ppRasterizerState);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateSamplerState(D3D11_SAMPLER_DESC* pSamplerDesc, [Optional] ID3D11SamplerState** ppSamplerState);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateQuery(D3D11_QUERY_DESC* pQueryDesc, [Optional] ID3D11Query** ppQuery);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreatePredicate(D3D11_QUERY_DESC* pPredicateDesc, [Optional] ID3D11Predicate** ppPredicate);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateCounter(D3D11_COUNTER_DESC* pCounterDesc, [Optional] ID3D11Counter** ppCounter);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateDeferredContext(uint ContextFlags, [Optional] ID3D11DeviceContext** ppDeferredContext);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT OpenSharedResource(HANDLE hResource, Guid* ReturnedInterface, [Optional] void** ppResource);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CheckFormatSupport(DXGI_FORMAT Format, uint* pFormatSupport);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CheckMultisampleQualityLevels(DXGI_FORMAT Format, uint SampleCount, uint* pNumQualityLevels);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe void CheckCounterInfo(D3D11_COUNTER_INFO* pCounterInfo);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CheckCounter(D3D11_COUNTER_DESC* pDesc, D3D11_COUNTER_TYPE* pType, uint* pActiveCounters, PSTR szName, [Optional] uint* pNameLength, PSTR szUnits, [Optional] uint* pUnitsLength, PSTR szDescription, [Optional] uint* pDescriptionLength);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CheckFeatureSupport(D3D11_FEATURE Feature, void* pFeatureSupportData, uint FeatureSupportDataSize);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT GetPrivateData(Guid* guid, uint* pDataSize, [Optional] void* pData);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT SetPrivateData(Guid* guid, uint DataSize, [Optional] void* pData);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT SetPrivateDataInterface(Guid* guid, [Optional] IUnknown* pData);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        D3D_FEATURE_LEVEL GetFeatureLevel();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetCreationFlags();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetDeviceRemovedReason();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe void GetImmediateContext(ID3D11DeviceContext** ppImmediateContext);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetExceptionMode(uint RaiseFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetExceptionMode();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe void GetImmediateContext1(ID3D11DeviceContext1** ppImmediateContext);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateDeferredContext1(uint ContextFlags, [Optional] ID3D11DeviceContext1** ppDeferredContext);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateBlendState1(D3D11_BLEND_DESC1* pBlendStateDesc, [Optional] ID3D11BlendState1** ppBlendState);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateRasterizerState1(D3D11_RASTERIZER_DESC1* pRasterizerDesc, [Optional] ID3D11RasterizerState1** ppRasterizerState);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateDeviceContextState(uint Flags, D3D_FEATURE_LEVEL* pFeatureLevels, uint FeatureLevels, uint SDKVersion, Guid* EmulatedInterface, [Optional] D3D_FEATURE_LEVEL* pChosenFeatureLevel, [Optional] ID3DDeviceContextState** ppContextState);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT OpenSharedResource1(HANDLE hResource, Guid* returnedInterface, void** ppResource);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT OpenSharedResourceByName(PCWSTR lpName, uint dwDesiredAccess, Guid* returnedInterface, void** ppResource);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe void GetImmediateContext2(ID3D11DeviceContext2** ppImmediateContext);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateDeferredContext2(uint ContextFlags, [Optional] ID3D11DeviceContext2** ppDeferredContext);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe void GetResourceTiling(ID3D11Resource* pTiledResource, [Optional] uint* pNumTilesForEntireResource, [Optional] D3D11_PACKED_MIP_DESC* pPackedMipDesc, [Optional] D3D11_TILE_SHAPE* pStandardTileShapeForNonPackedMips, [Optional] uint* pNumSubresourceTilings, uint FirstSubresourceTilingToGet, D3D11_SUBRESOURCE_TILING* pSubresourceTilingsForNonPackedMips);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CheckMultisampleQualityLevels1(DXGI_FORMAT Format, uint SampleCount, uint Flags, uint* pNumQualityLevels);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateTexture2D1(D3D11_TEXTURE2D_DESC1* pDesc1, [Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [Optional] ID3D11Texture2D1** ppTexture2D);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateTexture3D1(D3D11_TEXTURE3D_DESC1* pDesc1, [Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [Optional] ID3D11Texture3D1** ppTexture3D);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateRasterizerState2(D3D11_RASTERIZER_DESC2* pRasterizerDesc, [Optional] ID3D11RasterizerState2** ppRasterizerState);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateShaderResourceView1(ID3D11Resource* pResource, [Optional] D3D11_SHADER_RESOURCE_VIEW_DESC1* pDesc1, [Optional] ID3D11ShaderResourceView1** ppSRView1);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateUnorderedAccessView1(ID3D11Resource* pResource, [Optional] D3D11_UNORDERED_ACCESS_VIEW_DESC1* pDesc1, [Optional] ID3D11UnorderedAccessView1** ppUAView1);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateRenderTargetView1(ID3D11Resource* pResource, [Optional] D3D11_RENDER_TARGET_VIEW_DESC1* pDesc1, [Optional] ID3D11RenderTargetView1** ppRTView1);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateQuery1(D3D11_QUERY_DESC1* pQueryDesc1, [Optional] ID3D11Query1** ppQuery1);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe void GetImmediateContext3(ID3D11DeviceContext3** ppImmediateContext);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateDeferredContext3(uint ContextFlags, [Optional] ID3D11DeviceContext3** ppDeferredContext);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe void WriteToSubresource(ID3D11Resource* pDstResource, uint DstSubresource, [Optional] D3D11_BOX* pDstBox, void* pSrcData, uint SrcRowPitch, uint SrcDepthPitch);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe void ReadFromSubresource(void* pDstData, uint DstRowPitch, uint DstDepthPitch, ID3D11Resource* pSrcResource, uint SrcSubresource, [Optional] D3D11_BOX* pSrcBox);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT RegisterDeviceRemovedEvent(HANDLE hEvent, uint* pdwCookie);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        void UnregisterDeviceRemoved(uint dwCookie);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT OpenSharedFence(HANDLE hFence, Guid* ReturnedInterface, [Optional] void** ppFence);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        unsafe HRESULT CreateFence(ulong InitialValue, D3D11_FENCE_FLAG Flags, Guid* ReturnedInterface, [Optional] void** ppFence);
    }

    internal struct Vtbl
    {
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, Guid*, void**, HRESULT> QueryInterfaceSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, uint> AddRefSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, uint> ReleaseSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_BUFFER_DESC*, D3D11_SUBRESOURCE_DATA*, ID3D11Buffer**, HRESULT> CreateBufferSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_TEXTURE1D_DESC*, D3D11_SUBRESOURCE_DATA*, ID3D11Texture1D**, HRESULT> CreateTexture1D_5;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_TEXTURE2D_DESC*, D3D11_SUBRESOURCE_DATA*, ID3D11Texture2D**, HRESULT> CreateTexture2D_6;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_TEXTURE3D_DESC*, D3D11_SUBRESOURCE_DATA*, ID3D11Texture3D**, HRESULT> CreateTexture3D_7;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, ID3D11Resource*, D3D11_SHADER_RESOURCE_VIEW_DESC*, ID3D11ShaderResourceView**, HRESULT> CreateShaderResourceViewSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, ID3D11Resource*, D3D11_UNORDERED_ACCESS_VIEW_DESC*, ID3D11UnorderedAccessView**, HRESULT> CreateUnorderedAccessViewSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, ID3D11Resource*, D3D11_RENDER_TARGET_VIEW_DESC*, ID3D11RenderTargetView**, HRESULT> CreateRenderTargetViewSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, ID3D11Resource*, D3D11_DEPTH_STENCIL_VIEW_DESC*, ID3D11DepthStencilView**, HRESULT> CreateDepthStencilViewSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_INPUT_ELEMENT_DESC*, uint, void*, nuint, ID3D11InputLayout**, HRESULT> CreateInputLayoutSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, void*, nuint, ID3D11ClassLinkage*, ID3D11VertexShader**, HRESULT> CreateVertexShaderSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, void*, nuint, ID3D11ClassLinkage*, ID3D11GeometryShader**, HRESULT> CreateGeometryShaderSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, void*, nuint, D3D11_SO_DECLARATION_ENTRY*, uint, uint*, uint, uint, ID3D11ClassLinkage*, ID3D11GeometryShader**, HRESULT> CreateGeometryShaderWithStreamOutputSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, void*, nuint, ID3D11ClassLinkage*, ID3D11PixelShader**, HRESULT> CreatePixelShaderSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, void*, nuint, ID3D11ClassLinkage*, ID3D11HullShader**, HRESULT> CreateHullShaderSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, void*, nuint, ID3D11ClassLinkage*, ID3D11DomainShader**, HRESULT> CreateDomainShaderSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, void*, nuint, ID3D11ClassLinkage*, ID3D11ComputeShader**, HRESULT> CreateComputeShaderSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, ID3D11ClassLinkage**, HRESULT> CreateClassLinkageSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_BLEND_DESC*, ID3D11BlendState**, HRESULT> CreateBlendStateSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_DEPTH_STENCIL_DESC*, ID3D11DepthStencilState**, HRESULT> CreateDepthStencilStateSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_RASTERIZER_DESC*, ID3D11RasterizerState**, HRESULT> CreateRasterizerStateSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_SAMPLER_DESC*, ID3D11SamplerState**, HRESULT> CreateSamplerStateSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_QUERY_DESC*, ID3D11Query**, HRESULT> CreateQuerySlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_QUERY_DESC*, ID3D11Predicate**, HRESULT> CreatePredicateSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_COUNTER_DESC*, ID3D11Counter**, HRESULT> CreateCounterSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, uint, ID3D11DeviceContext**, HRESULT> CreateDeferredContextSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, HANDLE, Guid*, void**, HRESULT> OpenSharedResourceSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, DXGI_FORMAT, uint*, HRESULT> CheckFormatSupportSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, DXGI_FORMAT, uint, uint*, HRESULT> CheckMultisampleQualityLevelsSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_COUNTER_INFO*, void> CheckCounterInfoSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_COUNTER_DESC*, D3D11_COUNTER_TYPE*, uint*, PSTR, uint*, PSTR, uint*, PSTR, uint*, HRESULT> CheckCounterSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_FEATURE, void*, uint, HRESULT> CheckFeatureSupportSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, Guid*, uint*, void*, HRESULT> GetPrivateDataSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, Guid*, uint, void*, HRESULT> SetPrivateDataSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, Guid*, IUnknown*, HRESULT> SetPrivateDataInterfaceSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D_FEATURE_LEVEL> GetFeatureLevelSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, uint> GetCreationFlagsSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, HRESULT> GetDeviceRemovedReasonSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, ID3D11DeviceContext**, void> GetImmediateContextSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, uint, HRESULT> SetExceptionModeSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, uint> GetExceptionModeSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, ID3D11DeviceContext1**, void> GetImmediateContext1_44;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, uint, ID3D11DeviceContext1**, HRESULT> CreateDeferredContext1_45;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_BLEND_DESC1*, ID3D11BlendState1**, HRESULT> CreateBlendState1_46;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_RASTERIZER_DESC1*, ID3D11RasterizerState1**, HRESULT> CreateRasterizerState1_47;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, uint, D3D_FEATURE_LEVEL*, uint, uint, Guid*, D3D_FEATURE_LEVEL*, ID3DDeviceContextState**, HRESULT> CreateDeviceContextStateSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, HANDLE, Guid*, void**, HRESULT> OpenSharedResource1_49;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, PCWSTR, uint, Guid*, void**, HRESULT> OpenSharedResourceByNameSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, ID3D11DeviceContext2**, void> GetImmediateContext2_51;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, uint, ID3D11DeviceContext2**, HRESULT> CreateDeferredContext2_52;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, ID3D11Resource*, uint*, D3D11_PACKED_MIP_DESC*, D3D11_TILE_SHAPE*, uint*, uint, D3D11_SUBRESOURCE_TILING*, void> GetResourceTilingSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, DXGI_FORMAT, uint, uint, uint*, HRESULT> CheckMultisampleQualityLevels1_54;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_TEXTURE2D_DESC1*, D3D11_SUBRESOURCE_DATA*, ID3D11Texture2D1**, HRESULT> CreateTexture2D1_55;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_TEXTURE3D_DESC1*, D3D11_SUBRESOURCE_DATA*, ID3D11Texture3D1**, HRESULT> CreateTexture3D1_56;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_RASTERIZER_DESC2*, ID3D11RasterizerState2**, HRESULT> CreateRasterizerState2_57;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, ID3D11Resource*, D3D11_SHADER_RESOURCE_VIEW_DESC1*, ID3D11ShaderResourceView1**, HRESULT> CreateShaderResourceView1_58;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, ID3D11Resource*, D3D11_UNORDERED_ACCESS_VIEW_DESC1*, ID3D11UnorderedAccessView1**, HRESULT> CreateUnorderedAccessView1_59;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, ID3D11Resource*, D3D11_RENDER_TARGET_VIEW_DESC1*, ID3D11RenderTargetView1**, HRESULT> CreateRenderTargetView1_60;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, D3D11_QUERY_DESC1*, ID3D11Query1**, HRESULT> CreateQuery1_61;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, ID3D11DeviceContext3**, void> GetImmediateContext3_62;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, uint, ID3D11DeviceContext3**, HRESULT> CreateDeferredContext3_63;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, ID3D11Resource*, uint, D3D11_BOX*, void*, uint, uint, void> WriteToSubresourceSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, void*, uint, uint, ID3D11Resource*, uint, D3D11_BOX*, void> ReadFromSubresourceSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, HANDLE, uint*, HRESULT> RegisterDeviceRemovedEventSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, uint, void> UnregisterDeviceRemovedSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, HANDLE, Guid*, void**, HRESULT> OpenSharedFenceSlot;
        internal unsafe delegate* unmanaged[Stdcall]<ID3D11Device5*, ulong, D3D11_FENCE_FLAG, Guid*, void**, HRESULT> CreateFenceSlot;
    }
}
