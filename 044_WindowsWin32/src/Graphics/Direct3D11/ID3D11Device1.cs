using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Direct3D;
using Windows.Win32.Graphics.Dxgi.Common;
using Windows.Win32.System.Com;

namespace Windows.Win32.Graphics.Direct3D11;

[Guid("A04BFB29-08EF-43D6-A49C-A9BDBDCBE686")]
[SupportedOSPlatform("windows8.0")]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
internal unsafe partial struct ID3D11Device1 : IVTable<ID3D11Device1, ID3D11Device1.Vtbl>, IVTable, IComIID
{
    private void** lpVtbl;

    [OverloadResolutionPriority(1)]
    internal unsafe HRESULT QueryInterface(in Guid riid, out void* ppvObject)
    {
        fixed (void** _ppvObject = &ppvObject)
        fixed (Guid* _riid = &riid)
        {
            return QueryInterface(_riid, _ppvObject);
        }
    }

    internal unsafe HRESULT QueryInterface<T>(out T* ppv)
        where T : unmanaged
    {
        var iid = typeof(T).GUID;
        void* p;
        var __result = QueryInterface(&iid, &p);
        if (__result.Succeeded)
        {
            ppv = (T*)p;
        }
        else
        {
            ppv = null;
        }
        return __result;
    }

    internal static readonly Guid IID_Guid = new Guid(0xA04BFB29, 0x08EF, 0x43D6, 0xA4, 0x9C, 0xA9, 0xBD, 0xBD, 0xCB, 0xE6, 0x86);

    internal struct Vtbl
    {
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, Guid*, void**, HRESULT> QueryInterface2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, uint> AddRef;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, uint> Release;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, D3D11_BUFFER_DESC*, D3D11_SUBRESOURCE_DATA*, ID3D11Buffer**, HRESULT> CreateBuffer2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, D3D11_TEXTURE1D_DESC*, D3D11_SUBRESOURCE_DATA*, ID3D11Texture1D**, HRESULT> CreateTexture1D_5;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, D3D11_TEXTURE2D_DESC*, D3D11_SUBRESOURCE_DATA*, ID3D11Texture2D**, HRESULT> CreateTexture2D_6;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, D3D11_TEXTURE3D_DESC*, D3D11_SUBRESOURCE_DATA*, ID3D11Texture3D**, HRESULT> CreateTexture3D_7;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, ID3D11Resource*, D3D11_SHADER_RESOURCE_VIEW_DESC*, ID3D11ShaderResourceView**, HRESULT> CreateShaderResourceView2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, ID3D11Resource*, D3D11_UNORDERED_ACCESS_VIEW_DESC*, ID3D11UnorderedAccessView**, HRESULT> CreateUnorderedAccessView2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, ID3D11Resource*, D3D11_RENDER_TARGET_VIEW_DESC*, ID3D11RenderTargetView**, HRESULT> CreateRenderTargetView2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, ID3D11Resource*, D3D11_DEPTH_STENCIL_VIEW_DESC*, ID3D11DepthStencilView**, HRESULT> CreateDepthStencilView2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, D3D11_INPUT_ELEMENT_DESC*, uint, void*, nuint, ID3D11InputLayout**, HRESULT> CreateInputLayout2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, void*, nuint, ID3D11ClassLinkage*, ID3D11VertexShader**, HRESULT> CreateVertexShader2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, void*, nuint, ID3D11ClassLinkage*, ID3D11GeometryShader**, HRESULT> CreateGeometryShader2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, void*, nuint, D3D11_SO_DECLARATION_ENTRY*, uint, uint*, uint, uint, ID3D11ClassLinkage*, ID3D11GeometryShader**, HRESULT> CreateGeometryShaderWithStreamOutput2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, void*, nuint, ID3D11ClassLinkage*, ID3D11PixelShader**, HRESULT> CreatePixelShader2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, void*, nuint, ID3D11ClassLinkage*, ID3D11HullShader**, HRESULT> CreateHullShader2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, void*, nuint, ID3D11ClassLinkage*, ID3D11DomainShader**, HRESULT> CreateDomainShader2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, void*, nuint, ID3D11ClassLinkage*, ID3D11ComputeShader**, HRESULT> CreateComputeShader2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, ID3D11ClassLinkage**, HRESULT> CreateClassLinkage2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, D3D11_BLEND_DESC*, ID3D11BlendState**, HRESULT> CreateBlendState2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, D3D11_DEPTH_STENCIL_DESC*, ID3D11DepthStencilState**, HRESULT> CreateDepthStencilState2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, D3D11_RASTERIZER_DESC*, ID3D11RasterizerState**, HRESULT> CreateRasterizerState2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, D3D11_SAMPLER_DESC*, ID3D11SamplerState**, HRESULT> CreateSamplerState2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, D3D11_QUERY_DESC*, ID3D11Query**, HRESULT> CreateQuery2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, D3D11_QUERY_DESC*, ID3D11Predicate**, HRESULT> CreatePredicate2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, D3D11_COUNTER_DESC*, ID3D11Counter**, HRESULT> CreateCounter2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, uint, ID3D11DeviceContext**, HRESULT> CreateDeferredContext2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, HANDLE, Guid*, void**, HRESULT> OpenSharedResource2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, DXGI_FORMAT, uint*, HRESULT> CheckFormatSupport2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, DXGI_FORMAT, uint, uint*, HRESULT> CheckMultisampleQualityLevels2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, D3D11_COUNTER_INFO*, void> CheckCounterInfo2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, D3D11_COUNTER_DESC*, D3D11_COUNTER_TYPE*, uint*, PSTR, uint*, PSTR, uint*, PSTR, uint*, HRESULT> CheckCounter2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, D3D11_FEATURE, void*, uint, HRESULT> CheckFeatureSupport2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, Guid*, uint*, void*, HRESULT> GetPrivateData2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, Guid*, uint, void*, HRESULT> SetPrivateData2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, Guid*, IUnknown*, HRESULT> SetPrivateDataInterface2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, D3D_FEATURE_LEVEL> GetFeatureLevel2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, uint> GetCreationFlags2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, HRESULT> GetDeviceRemovedReason2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, ID3D11DeviceContext**, void> GetImmediateContext2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, uint, HRESULT> SetExceptionMode2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, uint> GetExceptionMode2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, ID3D11DeviceContext1**, void> GetImmediateContext1_44;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, uint, ID3D11DeviceContext1**, HRESULT> CreateDeferredContext1_45;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, D3D11_BLEND_DESC1*, ID3D11BlendState1**, HRESULT> CreateBlendState1_46;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, D3D11_RASTERIZER_DESC1*, ID3D11RasterizerState1**, HRESULT> CreateRasterizerState1_47;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, uint, D3D_FEATURE_LEVEL*, uint, uint, Guid*, D3D_FEATURE_LEVEL*, ID3DDeviceContextState**, HRESULT> CreateDeviceContextState2;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, HANDLE, Guid*, void**, HRESULT> OpenSharedResource1_49;
        internal delegate* unmanaged[Stdcall]<ID3D11Device1*, PCWSTR, uint, Guid*, void**, HRESULT> OpenSharedResourceByName2;
    }

    internal unsafe void CreateInputLayout(
        ReadOnlySpan<D3D11_INPUT_ELEMENT_DESC> pInputElementDescs,
        void* pShaderBytecodeWithInputSignature,
        nuint BytecodeLength,
        ID3D11InputLayout** ppInputLayout)
    {
        fixed (D3D11_INPUT_ELEMENT_DESC* _pInputElementDescs = pInputElementDescs)
        {
            CreateInputLayout(_pInputElementDescs, (uint)pInputElementDescs.Length, pShaderBytecodeWithInputSignature, BytecodeLength, ppInputLayout);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateBuffer(
        ID3D11Device1* pThis,
        D3D11_BUFFER_DESC* pDesc,
        [Optional] D3D11_SUBRESOURCE_DATA* pInitialData,
        [Optional] ID3D11Buffer** ppBuffer)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateBuffer(
                pDesc,
                pInitialData,
                ppBuffer);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateTexture1D(
        ID3D11Device1* pThis,
        D3D11_TEXTURE1D_DESC* pDesc,
        [Optional] D3D11_SUBRESOURCE_DATA* pInitialData,
        [Optional] ID3D11Texture1D** ppTexture1D)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateTexture1D(
                pDesc,
                pInitialData,
                ppTexture1D);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateTexture2D(
        ID3D11Device1* pThis,
        D3D11_TEXTURE2D_DESC* pDesc,
        [Optional] D3D11_SUBRESOURCE_DATA* pInitialData,
        [Optional] ID3D11Texture2D** ppTexture2D)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateTexture2D(
                pDesc,
                pInitialData,
                ppTexture2D);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateTexture3D(
        ID3D11Device1* pThis,
        D3D11_TEXTURE3D_DESC* pDesc,
        [Optional] D3D11_SUBRESOURCE_DATA* pInitialData,
        [Optional] ID3D11Texture3D** ppTexture3D)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateTexture3D(
                pDesc,
                pInitialData,
                ppTexture3D);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateShaderResourceView(
        ID3D11Device1* pThis,
        ID3D11Resource* pResource,
        [Optional] D3D11_SHADER_RESOURCE_VIEW_DESC* pDesc,
        [Optional] ID3D11ShaderResourceView** ppSRView)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateShaderResourceView(
                pResource,
                pDesc,
                ppSRView);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateUnorderedAccessView(
        ID3D11Device1* pThis,
        ID3D11Resource* pResource,
        [Optional] D3D11_UNORDERED_ACCESS_VIEW_DESC* pDesc,
        [Optional] ID3D11UnorderedAccessView** ppUAView)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateUnorderedAccessView(
                pResource,
                pDesc,
                ppUAView);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateRenderTargetView(
        ID3D11Device1* pThis,
        ID3D11Resource* pResource,
        [Optional] D3D11_RENDER_TARGET_VIEW_DESC* pDesc,
        [Optional] ID3D11RenderTargetView** ppRTView)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateRenderTargetView(
                pResource,
                pDesc,
                ppRTView);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateDepthStencilView(
        ID3D11Device1* pThis,
        ID3D11Resource* pResource,
        [Optional] D3D11_DEPTH_STENCIL_VIEW_DESC* pDesc,
        [Optional] ID3D11DepthStencilView** ppDepthStencilView)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateDepthStencilView(
                pResource,
                pDesc,
                ppDepthStencilView);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateInputLayout(
        ID3D11Device1* pThis,
        D3D11_INPUT_ELEMENT_DESC* pInputElementDescs,
        uint NumElements,
        void* pShaderBytecodeWithInputSignature,
        nuint BytecodeLength,
        [Optional] ID3D11InputLayout** ppInputLayout)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateInputLayout(
                pInputElementDescs,
                NumElements,
                pShaderBytecodeWithInputSignature,
                BytecodeLength,
                ppInputLayout);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateVertexShader(
        ID3D11Device1* pThis,
        void* pShaderBytecode,
        nuint BytecodeLength,
        [Optional] ID3D11ClassLinkage* pClassLinkage,
        [Optional] ID3D11VertexShader** ppVertexShader)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateVertexShader(
                pShaderBytecode,
                BytecodeLength,
                pClassLinkage,
                ppVertexShader);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateGeometryShader(
        ID3D11Device1* pThis,
        void* pShaderBytecode,
        nuint BytecodeLength,
        [Optional] ID3D11ClassLinkage* pClassLinkage,
        [Optional] ID3D11GeometryShader** ppGeometryShader)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateGeometryShader(
                pShaderBytecode,
                BytecodeLength,
                pClassLinkage,
                ppGeometryShader);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    internal unsafe void CreateGeometryShaderWithStreamOutput(
        void* pShaderBytecode,
        nuint BytecodeLength,
        ReadOnlySpan<D3D11_SO_DECLARATION_ENTRY> pSODeclaration,
        ReadOnlySpan<uint> pBufferStrides,
        uint RasterizedStream,
        ID3D11ClassLinkage* pClassLinkage,
        ID3D11GeometryShader** ppGeometryShader)
    {
        fixed (uint* _pBufferStrides = pBufferStrides)
        fixed (D3D11_SO_DECLARATION_ENTRY* _pSODeclaration = pSODeclaration)
        {
            CreateGeometryShaderWithStreamOutput(pShaderBytecode, BytecodeLength, _pSODeclaration, (uint)pSODeclaration.Length, _pBufferStrides, (uint)pBufferStrides.Length, RasterizedStream, pClassLinkage, ppGeometryShader);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateGeometryShaderWithStreamOutput(
        ID3D11Device1* pThis,
        void* pShaderBytecode,
        nuint BytecodeLength,
        [Optional] D3D11_SO_DECLARATION_ENTRY* pSODeclaration,
        uint NumEntries,
        [Optional] uint* pBufferStrides,
        uint NumStrides,
        uint RasterizedStream,
        [Optional] ID3D11ClassLinkage* pClassLinkage,
        [Optional] ID3D11GeometryShader** ppGeometryShader)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateGeometryShaderWithStreamOutput(
                pShaderBytecode,
                BytecodeLength,
                pSODeclaration,
                NumEntries,
                pBufferStrides,
                NumStrides,
                RasterizedStream,
                pClassLinkage,
                ppGeometryShader);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreatePixelShader(
        ID3D11Device1* pThis,
        void* pShaderBytecode,
        nuint BytecodeLength,
        [Optional] ID3D11ClassLinkage* pClassLinkage,
        [Optional] ID3D11PixelShader** ppPixelShader)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreatePixelShader(
                pShaderBytecode,
                BytecodeLength,
                pClassLinkage,
                ppPixelShader);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateHullShader(
        ID3D11Device1* pThis,
        void* pShaderBytecode,
        nuint BytecodeLength,
        [Optional] ID3D11ClassLinkage* pClassLinkage,
        [Optional] ID3D11HullShader** ppHullShader)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateHullShader(
                pShaderBytecode,
                BytecodeLength,
                pClassLinkage,
                ppHullShader);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateDomainShader(
        ID3D11Device1* pThis,
        void* pShaderBytecode,
        nuint BytecodeLength,
        [Optional] ID3D11ClassLinkage* pClassLinkage,
        [Optional] ID3D11DomainShader** ppDomainShader)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateDomainShader(
                pShaderBytecode,
                BytecodeLength,
                pClassLinkage,
                ppDomainShader);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateComputeShader(
        ID3D11Device1* pThis,
        void* pShaderBytecode,
        nuint BytecodeLength,
        [Optional] ID3D11ClassLinkage* pClassLinkage,
        [Optional] ID3D11ComputeShader** ppComputeShader)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateComputeShader(
                pShaderBytecode,
                BytecodeLength,
                pClassLinkage,
                ppComputeShader);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateClassLinkage(
        ID3D11Device1* pThis,
        ID3D11ClassLinkage** ppLinkage)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateClassLinkage(
                ppLinkage);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void CreateBlendState(
        in D3D11_BLEND_DESC pBlendStateDesc,
        ID3D11BlendState** ppBlendState)
    {
        fixed (D3D11_BLEND_DESC* _pBlendStateDesc = &pBlendStateDesc)
        {
            CreateBlendState(_pBlendStateDesc, ppBlendState);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateBlendState(
        ID3D11Device1* pThis,
        D3D11_BLEND_DESC* pBlendStateDesc,
        [Optional] ID3D11BlendState** ppBlendState)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateBlendState(
                pBlendStateDesc,
                ppBlendState);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void CreateDepthStencilState(
        in D3D11_DEPTH_STENCIL_DESC pDepthStencilDesc,
        ID3D11DepthStencilState** ppDepthStencilState)
    {
        fixed (D3D11_DEPTH_STENCIL_DESC* _pDepthStencilDesc = &pDepthStencilDesc)
        {
            CreateDepthStencilState(_pDepthStencilDesc, ppDepthStencilState);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateDepthStencilState(
        ID3D11Device1* pThis,
        D3D11_DEPTH_STENCIL_DESC* pDepthStencilDesc,
        [Optional] ID3D11DepthStencilState** ppDepthStencilState)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateDepthStencilState(
                pDepthStencilDesc,
                ppDepthStencilState);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void CreateRasterizerState(
        in D3D11_RASTERIZER_DESC pRasterizerDesc,
        ID3D11RasterizerState** ppRasterizerState)
    {
        fixed (D3D11_RASTERIZER_DESC* _pRasterizerDesc = &pRasterizerDesc)
        {
            CreateRasterizerState(_pRasterizerDesc, ppRasterizerState);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateRasterizerState(
        ID3D11Device1* pThis,
        D3D11_RASTERIZER_DESC* pRasterizerDesc,
        [Optional] ID3D11RasterizerState** ppRasterizerState)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateRasterizerState(
                pRasterizerDesc,
                ppRasterizerState);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void CreateSamplerState(
        in D3D11_SAMPLER_DESC pSamplerDesc,
        ID3D11SamplerState** ppSamplerState)
    {
        fixed (D3D11_SAMPLER_DESC* _pSamplerDesc = &pSamplerDesc)
        {
            CreateSamplerState(_pSamplerDesc, ppSamplerState);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateSamplerState(
        ID3D11Device1* pThis,
        D3D11_SAMPLER_DESC* pSamplerDesc,
        [Optional] ID3D11SamplerState** ppSamplerState)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateSamplerState(
                pSamplerDesc,
                ppSamplerState);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void CreateQuery(
        in D3D11_QUERY_DESC pQueryDesc,
        ID3D11Query** ppQuery)
    {
        fixed (D3D11_QUERY_DESC* _pQueryDesc = &pQueryDesc)
        {
            CreateQuery(_pQueryDesc, ppQuery);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateQuery(
        ID3D11Device1* pThis,
        D3D11_QUERY_DESC* pQueryDesc,
        [Optional] ID3D11Query** ppQuery)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateQuery(
                pQueryDesc,
                ppQuery);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void CreatePredicate(
        in D3D11_QUERY_DESC pPredicateDesc,
        ID3D11Predicate** ppPredicate)
    {
        fixed (D3D11_QUERY_DESC* _pPredicateDesc = &pPredicateDesc)
        {
            CreatePredicate(_pPredicateDesc, ppPredicate);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreatePredicate(
        ID3D11Device1* pThis,
        D3D11_QUERY_DESC* pPredicateDesc,
        [Optional] ID3D11Predicate** ppPredicate)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreatePredicate(
                pPredicateDesc,
                ppPredicate);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void CreateCounter(
        in D3D11_COUNTER_DESC pCounterDesc,
        ID3D11Counter** ppCounter)
    {
        fixed (D3D11_COUNTER_DESC* _pCounterDesc = &pCounterDesc)
        {
            CreateCounter(_pCounterDesc, ppCounter);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateCounter(
        ID3D11Device1* pThis,
        D3D11_COUNTER_DESC* pCounterDesc,
        [Optional] ID3D11Counter** ppCounter)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateCounter(
                pCounterDesc,
                ppCounter);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateDeferredContext(
        ID3D11Device1* pThis,
        uint ContextFlags,
        [Optional] ID3D11DeviceContext** ppDeferredContext)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateDeferredContext(
                ContextFlags,
                ppDeferredContext);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void OpenSharedResource(
        SafeHandle hResource,
        in Guid ReturnedInterface,
        void** ppResource)
    {
        bool __hResourceAddRef = false;
        try
        {
            fixed (Guid* _ReturnedInterface = &ReturnedInterface)
            {
                HANDLE __hResource;
                if (hResource is not null)
                {
                    hResource.DangerousAddRef(ref __hResourceAddRef);
                    __hResource = (HANDLE)hResource.DangerousGetHandle();
                }
                else
                {
                    throw new ArgumentNullException(nameof(hResource));
                }
                OpenSharedResource(__hResource, _ReturnedInterface, ppResource);
            }
        }
        finally
        {
            if (__hResourceAddRef)
            {
                hResource.DangerousRelease();
            }
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT OpenSharedResource(
        ID3D11Device1* pThis,
        HANDLE hResource,
        Guid* ReturnedInterface,
        [Optional] void** ppResource)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.OpenSharedResource(
                hResource,
                ReturnedInterface,
                ppResource);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void CheckFormatSupport(DXGI_FORMAT Format, out uint pFormatSupport)
    {
        fixed (uint* _pFormatSupport = &pFormatSupport)
        {
            CheckFormatSupport(Format, _pFormatSupport);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CheckFormatSupport(
        ID3D11Device1* pThis,
        DXGI_FORMAT Format,
        uint* pFormatSupport)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CheckFormatSupport(
                Format,
                pFormatSupport);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void CheckMultisampleQualityLevels(
        DXGI_FORMAT Format,
        uint SampleCount,
        out uint pNumQualityLevels)
    {
        fixed (uint* _pNumQualityLevels = &pNumQualityLevels)
        {
            CheckMultisampleQualityLevels(Format, SampleCount, _pNumQualityLevels);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CheckMultisampleQualityLevels(
        ID3D11Device1* pThis,
        DXGI_FORMAT Format,
        uint SampleCount,
        uint* pNumQualityLevels)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CheckMultisampleQualityLevels(
                Format,
                SampleCount,
                pNumQualityLevels);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void CheckCounterInfo(out D3D11_COUNTER_INFO pCounterInfo)
    {
        fixed (D3D11_COUNTER_INFO* _pCounterInfo = &pCounterInfo)
        {
            CheckCounterInfo(_pCounterInfo);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe void CheckCounterInfo(
        ID3D11Device1* pThis,
        D3D11_COUNTER_INFO* pCounterInfo)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            __result.ThrowOnFailure();
            __unwrappedObj.CheckCounterInfo(
                pCounterInfo);
        }
        catch (Exception __exception)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void CheckCounter(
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
        fixed (uint* _pActiveCounters = &pActiveCounters)
        fixed (D3D11_COUNTER_TYPE* _pType = &pType)
        fixed (D3D11_COUNTER_DESC* _pDesc = &pDesc)
        {
            CheckCounter(_pDesc, _pType, _pActiveCounters, szName, pNameLength, szUnits, pUnitsLength, szDescription, pDescriptionLength);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CheckCounter(
        ID3D11Device1* pThis,
        D3D11_COUNTER_DESC* pDesc,
        D3D11_COUNTER_TYPE* pType,
        uint* pActiveCounters,
        PSTR szName,
        [Optional] uint* pNameLength,
        PSTR szUnits,
        [Optional] uint* pUnitsLength,
        PSTR szDescription,
        [Optional] uint* pDescriptionLength)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CheckCounter(
                pDesc,
                pType,
                pActiveCounters,
                szName,
                pNameLength,
                szUnits,
                pUnitsLength,
                szDescription,
                pDescriptionLength);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CheckFeatureSupport(
        ID3D11Device1* pThis,
        D3D11_FEATURE Feature,
        void* pFeatureSupportData,
        uint FeatureSupportDataSize)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CheckFeatureSupport(
                Feature,
                pFeatureSupportData,
                FeatureSupportDataSize);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void GetPrivateData(
        in Guid guid,
        ref uint pDataSize,
        void* pData)
    {
        fixed (uint* _pDataSize = &pDataSize)
        fixed (Guid* _guid = &guid)
        {
            GetPrivateData(_guid, _pDataSize, pData).ThrowOnFailure();
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT GetPrivateData(
        ID3D11Device1* pThis,
        Guid* guid,
        uint* pDataSize,
        [Optional] void* pData)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.GetPrivateData(
                guid,
                pDataSize,
                pData);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void SetPrivateData(
        in Guid guid,
        uint DataSize,
        void* pData)
    {
        fixed (Guid* _guid = &guid)
        {
            SetPrivateData(_guid, DataSize, pData);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT SetPrivateData(
        ID3D11Device1* pThis,
        Guid* guid,
        uint DataSize,
        [Optional] void* pData)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.SetPrivateData(
                guid,
                DataSize,
                pData);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void SetPrivateDataInterface(
        in Guid guid,
        IUnknown* pData)
    {
        fixed (Guid* _guid = &guid)
        {
            SetPrivateDataInterface(_guid, pData);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT SetPrivateDataInterface(
        ID3D11Device1* pThis,
        Guid* guid,
        [Optional] IUnknown* pData)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.SetPrivateDataInterface(
                guid,
                pData);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe D3D_FEATURE_LEVEL GetFeatureLevel(
        ID3D11Device1* pThis)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            __result.ThrowOnFailure();
            return __unwrappedObj.GetFeatureLevel(
                );
        }
        catch (Exception __exception)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe uint GetCreationFlags(
        ID3D11Device1* pThis)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            __result.ThrowOnFailure();
            return __unwrappedObj.GetCreationFlags(
                );
        }
        catch (Exception __exception)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT GetDeviceRemovedReason(
        ID3D11Device1* pThis)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.GetDeviceRemovedReason(
                );
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe void GetImmediateContext(
        ID3D11Device1* pThis,
        ID3D11DeviceContext** ppImmediateContext)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            __result.ThrowOnFailure();
            __unwrappedObj.GetImmediateContext(
                ppImmediateContext);
        }
        catch (Exception __exception)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT SetExceptionMode(
        ID3D11Device1* pThis,
        uint RaiseFlags)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.SetExceptionMode(
                RaiseFlags);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe uint GetExceptionMode(
        ID3D11Device1* pThis)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            __result.ThrowOnFailure();
            return __unwrappedObj.GetExceptionMode(
                );
        }
        catch (Exception __exception)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe void GetImmediateContext1(
        ID3D11Device1* pThis,
        ID3D11DeviceContext1** ppImmediateContext)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            __result.ThrowOnFailure();
            __unwrappedObj.GetImmediateContext1(
                ppImmediateContext);
        }
        catch (Exception __exception)
        {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
            throw;
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateDeferredContext1(
        ID3D11Device1* pThis,
        uint ContextFlags,
        [Optional] ID3D11DeviceContext1** ppDeferredContext)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateDeferredContext1(
                ContextFlags,
                ppDeferredContext);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void CreateBlendState1(
        in D3D11_BLEND_DESC1 pBlendStateDesc,
        ID3D11BlendState1** ppBlendState)
    {
        fixed (D3D11_BLEND_DESC1* _pBlendStateDesc = &pBlendStateDesc)
        {
            CreateBlendState1(_pBlendStateDesc, ppBlendState);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateBlendState1(
        ID3D11Device1* pThis,
        D3D11_BLEND_DESC1* pBlendStateDesc,
        [Optional] ID3D11BlendState1** ppBlendState)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateBlendState1(
                pBlendStateDesc,
                ppBlendState);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void CreateRasterizerState1(
        in D3D11_RASTERIZER_DESC1 pRasterizerDesc,
        ID3D11RasterizerState1** ppRasterizerState)
    {
        fixed (D3D11_RASTERIZER_DESC1* _pRasterizerDesc = &pRasterizerDesc)
        {
            CreateRasterizerState1(_pRasterizerDesc, ppRasterizerState);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateRasterizerState1(
        ID3D11Device1* pThis,
        D3D11_RASTERIZER_DESC1* pRasterizerDesc,
        [Optional] ID3D11RasterizerState1** ppRasterizerState)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateRasterizerState1(
                pRasterizerDesc,
                ppRasterizerState);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    internal unsafe void CreateDeviceContextState(
        uint Flags,
        ReadOnlySpan<D3D_FEATURE_LEVEL> pFeatureLevels,
        uint SDKVersion,
        in Guid EmulatedInterface,
        D3D_FEATURE_LEVEL* pChosenFeatureLevel,
        ID3DDeviceContextState** ppContextState)
    {
        fixed (Guid* _EmulatedInterface = &EmulatedInterface)
        fixed (D3D_FEATURE_LEVEL* _pFeatureLevels = pFeatureLevels)
        {
            CreateDeviceContextState(Flags, _pFeatureLevels, (uint)pFeatureLevels.Length, SDKVersion, _EmulatedInterface, pChosenFeatureLevel, ppContextState);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT CreateDeviceContextState(
        ID3D11Device1* pThis,
        uint Flags,
        D3D_FEATURE_LEVEL* pFeatureLevels,
        uint FeatureLevels,
        uint SDKVersion,
        Guid* EmulatedInterface,
        [Optional] D3D_FEATURE_LEVEL* pChosenFeatureLevel,
        [Optional] ID3DDeviceContextState** ppContextState)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.CreateDeviceContextState(
                Flags,
                pFeatureLevels,
                FeatureLevels,
                SDKVersion,
                EmulatedInterface,
                pChosenFeatureLevel,
                ppContextState);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void OpenSharedResource1(
        SafeHandle hResource,
        in Guid returnedInterface,
        out void* ppResource)
    {
        bool __hResourceAddRef = false;
        try
        {
            fixed (void** _ppResource = &ppResource)
            fixed (Guid* _returnedInterface = &returnedInterface)
            {
                HANDLE __hResource;
                if (hResource is not null)
                {
                    hResource.DangerousAddRef(ref __hResourceAddRef);
                    __hResource = (HANDLE)hResource.DangerousGetHandle();
                }
                else
                {
                    throw new ArgumentNullException(nameof(hResource));
                }
                OpenSharedResource1(__hResource, _returnedInterface, _ppResource);
            }
        }
        finally
        {
            if (__hResourceAddRef)
            {
                hResource.DangerousRelease();
            }
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT OpenSharedResource1(
        ID3D11Device1* pThis,
        HANDLE hResource,
        Guid* returnedInterface,
        void** ppResource)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.OpenSharedResource1(
                hResource,
                returnedInterface,
                ppResource);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [OverloadResolutionPriority(1)]
    internal unsafe void OpenSharedResourceByName(
        string lpName,
        uint dwDesiredAccess,
        in Guid returnedInterface,
        out void* ppResource)
    {
        fixed (void** _ppResource = &ppResource)
        fixed (Guid* _returnedInterface = &returnedInterface)
        fixed (char* _lpName = lpName)
        {
            OpenSharedResourceByName((PCWSTR)_lpName, dwDesiredAccess, _returnedInterface, _ppResource);
        }
    }

    [UnmanagedCallersOnly(CallConvs = new Type[]{typeof(CallConvStdcall)})]
    private static unsafe HRESULT OpenSharedResourceByName(
        ID3D11Device1* pThis,
        PCWSTR lpName,
        uint dwDesiredAccess,
        Guid* returnedInterface,
        void** ppResource)
    {
        try
        {
            HRESULT __result = ComHelpers.UnwrapCCW<ID3D11Device1, ID3D11Device1.Interface>(pThis, out var __unwrappedObj);
            if (__result.Failed)
            {
                return __result;
            }
            return __unwrappedObj.OpenSharedResourceByName(
                lpName,
                dwDesiredAccess,
                returnedInterface,
                ppResource);
        }
        catch (Exception __exception)
        {
            return (HRESULT)__exception.HResult;
        }
    }

    [ComImport]
    [Guid("A04BFB29-08EF-43D6-A49C-A9BDBDCBE686")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [SupportedOSPlatform("windows8.0")]
    internal interface Interface : ID3D11Device.Interface
    {
        [PreserveSig]
        unsafe HRESULT CreateBuffer(
            D3D11_BUFFER_DESC* pDesc,
            [Optional] D3D11_SUBRESOURCE_DATA* pInitialData,
            [Optional] ID3D11Buffer** ppBuffer);

        [PreserveSig]
        unsafe HRESULT CreateTexture1D(
            D3D11_TEXTURE1D_DESC* pDesc,
            [Optional] D3D11_SUBRESOURCE_DATA* pInitialData,
            [Optional] ID3D11Texture1D** ppTexture1D);

        [PreserveSig]
        unsafe HRESULT CreateTexture2D(
            D3D11_TEXTURE2D_DESC* pDesc,
            [Optional] D3D11_SUBRESOURCE_DATA* pInitialData,
            [Optional] ID3D11Texture2D** ppTexture2D);

        [PreserveSig]
        unsafe HRESULT CreateTexture3D(
            D3D11_TEXTURE3D_DESC* pDesc,
            [Optional] D3D11_SUBRESOURCE_DATA* pInitialData,
            [Optional] ID3D11Texture3D** ppTexture3D);

        [PreserveSig]
        unsafe HRESULT CreateShaderResourceView(
            ID3D11Resource* pResource,
            [Optional] D3D11_SHADER_RESOURCE_VIEW_DESC* pDesc,
            [Optional] ID3D11ShaderResourceView** ppSRView);

        [PreserveSig]
        unsafe HRESULT CreateUnorderedAccessView(
            ID3D11Resource* pResource,
            [Optional] D3D11_UNORDERED_ACCESS_VIEW_DESC* pDesc,
            [Optional] ID3D11UnorderedAccessView** ppUAView);

        [PreserveSig]
        unsafe HRESULT CreateRenderTargetView(
            ID3D11Resource* pResource,
            [Optional] D3D11_RENDER_TARGET_VIEW_DESC* pDesc,
            [Optional] ID3D11RenderTargetView** ppRTView);

        [PreserveSig]
        unsafe HRESULT CreateDepthStencilView(
            ID3D11Resource* pResource,
            [Optional] D3D11_DEPTH_STENCIL_VIEW_DESC* pDesc,
            [Optional] ID3D11DepthStencilView** ppDepthStencilView);

        [PreserveSig]
        unsafe HRESULT CreateInputLayout(
            D3D11_INPUT_ELEMENT_DESC* pInputElementDescs,
            uint NumElements,
            void* pShaderBytecodeWithInputSignature,
            nuint BytecodeLength,
            [Optional] ID3D11InputLayout** ppInputLayout);

        [PreserveSig]
        unsafe HRESULT CreateVertexShader(
            void* pShaderBytecode,
            nuint BytecodeLength,
            [Optional] ID3D11ClassLinkage* pClassLinkage,
            [Optional] ID3D11VertexShader** ppVertexShader);

        [PreserveSig]
        unsafe HRESULT CreateGeometryShader(
            void* pShaderBytecode,
            nuint BytecodeLength,
            [Optional] ID3D11ClassLinkage* pClassLinkage,
            [Optional] ID3D11GeometryShader** ppGeometryShader);

        [PreserveSig]
        unsafe HRESULT CreateGeometryShaderWithStreamOutput(
            void* pShaderBytecode,
            nuint BytecodeLength,
            [Optional] D3D11_SO_DECLARATION_ENTRY* pSODeclaration,
            uint NumEntries,
            [Optional] uint* pBufferStrides,
            uint NumStrides,
            uint RasterizedStream,
            [Optional] ID3D11ClassLinkage* pClassLinkage,
            [Optional] ID3D11GeometryShader** ppGeometryShader);

        [PreserveSig]
        unsafe HRESULT CreatePixelShader(
            void* pShaderBytecode,
            nuint BytecodeLength,
            [Optional] ID3D11ClassLinkage* pClassLinkage,
            [Optional] ID3D11PixelShader** ppPixelShader);

        [PreserveSig]
        unsafe HRESULT CreateHullShader(
            void* pShaderBytecode,
            nuint BytecodeLength,
            [Optional] ID3D11ClassLinkage* pClassLinkage,
            [Optional] ID3D11HullShader** ppHullShader);

        [PreserveSig]
        unsafe HRESULT CreateDomainShader(
            void* pShaderBytecode,
            nuint BytecodeLength,
            [Optional] ID3D11ClassLinkage* pClassLinkage,
            [Optional] ID3D11DomainShader** ppDomainShader);

        [PreserveSig]
        unsafe HRESULT CreateComputeShader(
            void* pShaderBytecode,
            nuint BytecodeLength,
            [Optional] ID3D11ClassLinkage* pClassLinkage,
            [Optional] ID3D11ComputeShader** ppComputeShader);

        [PreserveSig]
        unsafe HRESULT CreateClassLinkage(
            ID3D11ClassLinkage** ppLinkage);

        [PreserveSig]
        unsafe HRESULT CreateBlendState(
            D3D11_BLEND_DESC* pBlendStateDesc,
            [Optional] ID3D11BlendState** ppBlendState);

        [PreserveSig]
        unsafe HRESULT CreateDepthStencilState(
            D3D11_DEPTH_STENCIL_DESC* pDepthStencilDesc,
            [Optional] ID3D11DepthStencilState** ppDepthStencilState);

        [PreserveSig]
        unsafe HRESULT CreateRasterizerState(
            D3D11_RASTERIZER_DESC* pRasterizerDesc,
            [Optional] ID3D11RasterizerState** ppRasterizerState);

        [PreserveSig]
        unsafe HRESULT CreateSamplerState(
            D3D11_SAMPLER_DESC* pSamplerDesc,
            [Optional] ID3D11SamplerState** ppSamplerState);

        [PreserveSig]
        unsafe HRESULT CreateQuery(
            D3D11_QUERY_DESC* pQueryDesc,
            [Optional] ID3D11Query** ppQuery);

        [PreserveSig]
        unsafe HRESULT CreatePredicate(
            D3D11_QUERY_DESC* pPredicateDesc,
            [Optional] ID3D11Predicate** ppPredicate);

        [PreserveSig]
        unsafe HRESULT CreateCounter(
            D3D11_COUNTER_DESC* pCounterDesc,
            [Optional] ID3D11Counter** ppCounter);

        [PreserveSig]
        unsafe HRESULT CreateDeferredContext(
            uint ContextFlags,
            [Optional] ID3D11DeviceContext** ppDeferredContext);

        [PreserveSig]
        unsafe HRESULT OpenSharedResource(
            HANDLE hResource,
            Guid* ReturnedInterface,
            [Optional] void** ppResource);

        [PreserveSig]
        unsafe HRESULT CheckFormatSupport(
            DXGI_FORMAT Format,
            uint* pFormatSupport);

        [PreserveSig]
        unsafe HRESULT CheckMultisampleQualityLevels(
            DXGI_FORMAT Format,
            uint SampleCount,
            uint* pNumQualityLevels);

        [PreserveSig]
        unsafe void CheckCounterInfo(
            D3D11_COUNTER_INFO* pCounterInfo);

        [PreserveSig]
        unsafe HRESULT CheckCounter(
            D3D11_COUNTER_DESC* pDesc,
            D3D11_COUNTER_TYPE* pType,
            uint* pActiveCounters,
            PSTR szName,
            [Optional] uint* pNameLength,
            PSTR szUnits,
            [Optional] uint* pUnitsLength,
            PSTR szDescription,
            [Optional] uint* pDescriptionLength);

        [PreserveSig]
        unsafe HRESULT CheckFeatureSupport(
            D3D11_FEATURE Feature,
            void* pFeatureSupportData,
            uint FeatureSupportDataSize);

        [PreserveSig]
        unsafe HRESULT GetPrivateData(
            Guid* guid,
            uint* pDataSize,
            [Optional] void* pData);

        [PreserveSig]
        unsafe HRESULT SetPrivateData(
            Guid* guid,
            uint DataSize,
            [Optional] void* pData);

        [PreserveSig]
        unsafe HRESULT SetPrivateDataInterface(
            Guid* guid,
            [Optional] IUnknown* pData);

        [PreserveSig]
        D3D_FEATURE_LEVEL GetFeatureLevel();

        [PreserveSig]
        uint GetCreationFlags();

        [PreserveSig]
        HRESULT GetDeviceRemovedReason();

        [PreserveSig]
        unsafe void GetImmediateContext(
            ID3D11DeviceContext** ppImmediateContext);

        [PreserveSig]
        HRESULT SetExceptionMode(uint RaiseFlags);

        [PreserveSig]
        uint GetExceptionMode();

        [PreserveSig]
        unsafe void GetImmediateContext1(
            ID3D11DeviceContext1** ppImmediateContext);

        [PreserveSig]
        unsafe HRESULT CreateDeferredContext1(
            uint ContextFlags,
            [Optional] ID3D11DeviceContext1** ppDeferredContext);

        [PreserveSig]
        unsafe HRESULT CreateBlendState1(
            D3D11_BLEND_DESC1* pBlendStateDesc,
            [Optional] ID3D11BlendState1** ppBlendState);

        [PreserveSig]
        unsafe HRESULT CreateRasterizerState1(
            D3D11_RASTERIZER_DESC1* pRasterizerDesc,
            [Optional] ID3D11RasterizerState1** ppRasterizerState);

        [PreserveSig]
        unsafe HRESULT CreateDeviceContextState(
            uint Flags,
            D3D_FEATURE_LEVEL* pFeatureLevels,
            uint FeatureLevels,
            uint SDKVersion,
            Guid* EmulatedInterface,
            [Optional] D3D_FEATURE_LEVEL* pChosenFeatureLevel,
            [Optional] ID3DDeviceContextState** ppContextState);

        [PreserveSig]
        unsafe HRESULT OpenSharedResource1(
            HANDLE hResource,
            Guid* returnedInterface,
            void** ppResource);

        [PreserveSig]
        unsafe HRESULT OpenSharedResourceByName(
            PCWSTR lpName,
            uint dwDesiredAccess,
            Guid* returnedInterface,
            void** ppResource);
    }
}
