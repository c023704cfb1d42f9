#nullable disable
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Direct3D11;
using Windows.Win32.System.Com;

namespace Windows.Win32
{
    /// <summary>
    /// Methods from ID3D11Device4.
    /// </summary>
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal static unsafe class Graphics_Direct3D11_ID3D11Device4_Extensions
    {
        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT CreateGeometryShaderWithStreamOutput(
            this ID3D11Device4.Interface @this,
            void* pShaderBytecode,
            nuint BytecodeLength,
            ReadOnlySpan<D3D11_SO_DECLARATION_ENTRY> pSODeclaration,
            ReadOnlySpan<uint> pBufferStrides,
            uint RasterizedStream,
            ID3D11ClassLinkage* pClassLinkage,
            ID3D11GeometryShader** ppGeometryShader)
        {
            fixed (uint* pBufferStridesLocal = &pBufferStrides.GetPinnableReference())
            fixed (D3D11_SO_DECLARATION_ENTRY* pSODeclarationLocal = &pSODeclaration.GetPinnableReference())
                return @this.CreateGeometryShaderWithStreamOutput(
                    pShaderBytecode,
                    BytecodeLength,
                    pSODeclarationLocal,
                    (uint)pSODeclaration.Length,
                    pBufferStridesLocal,
                    (uint)pBufferStrides.Length,
                    RasterizedStream,
                    pClassLinkage,
                    ppGeometryShader);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT CreateBlendState(this ID3D11Device4.Interface @this, in D3D11_BLEND_DESC pBlendStateDesc, ID3D11BlendState** ppBlendState)
        {
            fixed (D3D11_BLEND_DESC* pBlendStateDescLocal = &pBlendStateDesc)
                return @this.CreateBlendState(pBlendStateDescLocal, ppBlendState);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT CreateDepthStencilState(this ID3D11Device4.Interface @this, in D3D11_DEPTH_STENCIL_DESC pDepthStencilDesc, ID3D11DepthStencilState** ppDepthStencilState)
        {
            fixed (D3D11_DEPTH_STENCIL_DESC* pDepthStencilDescLocal = &pDepthStencilDesc)
                return @this.CreateDepthStencilState(pDepthStencilDescLocal, ppDepthStencilState);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT CreateRasterizerState(this ID3D11Device4.Interface @this, in D3D11_RASTERIZER_DESC pRasterizerDesc, ID3D11RasterizerState** ppRasterizerState)
        {
            fixed (D3D11_RASTERIZER_DESC* pRasterizerDescLocal = &pRasterizerDesc)
                return @this.CreateRasterizerState(pRasterizerDescLocal, ppRasterizerState);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT CreateSamplerState(this ID3D11Device4.Interface @this, in D3D11_SAMPLER_DESC pSamplerDesc, ID3D11SamplerState** ppSamplerState)
        {
            fixed (D3D11_SAMPLER_DESC* pSamplerDescLocal = &pSamplerDesc)
                return @this.CreateSamplerState(pSamplerDescLocal, ppSamplerState);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT CreateQuery(this ID3D11Device4.Interface @this, in D3D11_QUERY_DESC pQueryDesc, ID3D11Query** ppQuery)
        {
            fixed (D3D11_QUERY_DESC* pQueryDescLocal = &pQueryDesc)
                return @this.CreateQuery(pQueryDescLocal, ppQuery);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT CreatePredicate(this ID3D11Device4.Interface @this, in D3D11_QUERY_DESC pPredicateDesc, ID3D11Predicate** ppPredicate)
        {
            fixed (D3D11_QUERY_DESC* pPredicateDescLocal = &pPredicateDesc)
                return @this.CreatePredicate(pPredicateDescLocal, ppPredicate);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT CreateCounter(this ID3D11Device4.Interface @this, in D3D11_COUNTER_DESC pCounterDesc, ID3D11Counter** ppCounter)
        {
            fixed (D3D11_COUNTER_DESC* pCounterDescLocal = &pCounterDesc)
                return @this.CreateCounter(pCounterDescLocal, ppCounter);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT OpenSharedResource(this ID3D11Device4.Interface @this, SafeHandle hResource, in Guid ReturnedInterface, void** ppResource)
        {
            bool hResourceAddRef = false;
            try
            {
                fixed (Guid* ReturnedInterfaceLocal = &ReturnedInterface)
                {
                    HANDLE hResourceLocal;
                    if (hResource is not null)
                    {
                        hResource.DangerousAddRef(ref hResourceAddRef);
                        hResourceLocal = (HANDLE)hResource.DangerousGetHandle();
                    }
                    else
                        throw new ArgumentNullException(nameof(hResource));
                    return @this.OpenSharedResource(hResourceLocal, ReturnedInterfaceLocal, ppResource);
                }
            }
            finally
            {
                if (hResourceAddRef)
                    hResource.DangerousRelease();
            }
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT CheckFormatSupport(this ID3D11Device4.Interface @this, Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format, out uint pFormatSupport)
        {
            fixed (uint* pFormatSupportLocal = &pFormatSupport)
                return @this.CheckFormatSupport(Format, pFormatSupportLocal);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT CheckMultisampleQualityLevels(this ID3D11Device4.Interface @this, Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format, uint SampleCount, out uint pNumQualityLevels)
        {
            fixed (uint* pNumQualityLevelsLocal = &pNumQualityLevels)
                return @this.CheckMultisampleQualityLevels(Format, SampleCount, pNumQualityLevelsLocal);
        }

        internal static void CheckCounterInfo(this ID3D11Device4.Interface @this, out D3D11_COUNTER_INFO pCounterInfo)
        {
            fixed (D3D11_COUNTER_INFO* pCounterInfoLocal = &pCounterInfo)
                @this.CheckCounterInfo(pCounterInfoLocal);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT CheckCounter(this ID3D11Device4.Interface @this, in D3D11_COUNTER_DESC pDesc, out D3D11_COUNTER_TYPE pType, out uint pActiveCounters, PSTR szName, uint* pNameLength, PSTR szUnits, uint* pUnitsLength, PSTR szDescription, uint* pDescriptionLength)
        {
            fixed (D3D11_COUNTER_TYPE* pTypeLocal = &pType)
            fixed (uint* pActiveCountersLocal = &pActiveCounters)
            fixed (D3D11_COUNTER_DESC* pDescLocal = &pDesc)
                return @this.CheckCounter(pDescLocal, pTypeLocal, pActiveCountersLocal, szName, pNameLength, szUnits, pUnitsLength, szDescription, pDescriptionLength);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT GetPrivateData(this ID3D11Device4.Interface @this, in Guid guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            fixed (Guid* guidLocal = &guid)
                return @this.GetPrivateData(guidLocal, pDataSizeLocal, pData);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT SetPrivateData(this ID3D11Device4.Interface @this, in Guid guid, uint DataSize, void* pData)
        {
            fixed (Guid* guidLocal = &guid)
                return @this.SetPrivateData(guidLocal, DataSize, pData);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT SetPrivateDataInterface(this ID3D11Device4.Interface @this, in Guid guid, IUnknown* pData)
        {
            fixed (Guid* guidLocal = &guid)
                return @this.SetPrivateDataInterface(guidLocal, pData);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT CreateBlendState1(this ID3D11Device4.Interface @this, in D3D11_BLEND_DESC1 pBlendStateDesc, ID3D11BlendState1** ppBlendState)
        {
            fixed (D3D11_BLEND_DESC1* pBlendStateDescLocal = &pBlendStateDesc)
                return @this.CreateBlendState1(pBlendStateDescLocal, ppBlendState);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT CreateRasterizerState1(this ID3D11Device4.Interface @this, in D3D11_RASTERIZER_DESC1 pRasterizerDesc, ID3D11RasterizerState1** ppRasterizerState)
        {
            fixed (D3D11_RASTERIZER_DESC1* pRasterizerDescLocal = &pRasterizerDesc)
                return @this.CreateRasterizerState1(pRasterizerDescLocal, ppRasterizerState);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        [OverloadResolutionPriority(1)]
        internal static HRESULT CreateDeviceContextState(
            this ID3D11Device4.Interface @this,
            uint Flags,
            ReadOnlySpan<Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL> pFeatureLevels,
            uint SDKVersion,
            in Guid EmulatedInterface,
            Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL* pChosenFeatureLevel,
            ID3DDeviceContextState** ppContextState)
        {
            fixed (Guid* EmulatedInterfaceLocal = &EmulatedInterface)
            fixed (Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL* pFeatureLevelsLocal = &pFeatureLevels.GetPinnableReference())
                return @this.CreateDeviceContextState(
                    Flags,
                    pFeatureLevelsLocal,
                    (uint)pFeatureLevels.Length,
                    SDKVersion,
                    EmulatedInterfaceLocal,
                    pChosenFeatureLevel,
                    ppContextState);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT OpenSharedResource1(this ID3D11Device4.Interface @this, SafeHandle hResource, in Guid returnedInterface, out void* ppResource)
        {
            bool hResourceAddRef = false;
            try
            {
                fixed (void** ppResourceLocal = &ppResource)
                fixed (Guid* returnedInterfaceLocal = &returnedInterface)
                {
                    HANDLE hResourceLocal;
                    if (hResource is not null)
                    {
                        hResource.DangerousAddRef(ref hResourceAddRef);
                        hResourceLocal = (HANDLE)hResource.DangerousGetHandle();
                    }
                    else
                        throw new ArgumentNullException(nameof(hResource));
                    return @this.OpenSharedResource1(hResourceLocal, returnedInterfaceLocal, ppResourceLocal);
                }
            }
            finally
            {
                if (hResourceAddRef)
                    hResource.DangerousRelease();
            }
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT OpenSharedResourceByName(this ID3D11Device4.Interface @this, string lpName, uint dwDesiredAccess, in Guid returnedInterface, out void* ppResource)
        {
            fixed (void** ppResourceLocal = &ppResource)
            fixed (Guid* returnedInterfaceLocal = &returnedInterface)
            fixed (char* lpNameLocal = lpName)
                return @this.OpenSharedResourceByName((PCWSTR)lpNameLocal, dwDesiredAccess, returnedInterfaceLocal, ppResourceLocal);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT CheckMultisampleQualityLevels1(this ID3D11Device4.Interface @this, Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format, uint SampleCount, uint Flags, out uint pNumQualityLevels)
        {
            fixed (uint* pNumQualityLevelsLocal = &pNumQualityLevels)
                return @this.CheckMultisampleQualityLevels1(Format, SampleCount, Flags, pNumQualityLevelsLocal);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT CreateRasterizerState2(this ID3D11Device4.Interface @this, in D3D11_RASTERIZER_DESC2 pRasterizerDesc, ID3D11RasterizerState2** ppRasterizerState)
        {
            fixed (D3D11_RASTERIZER_DESC2* pRasterizerDescLocal = &pRasterizerDesc)
                return @this.CreateRasterizerState2(pRasterizerDescLocal, ppRasterizerState);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT CreateQuery1(this ID3D11Device4.Interface @this, in D3D11_QUERY_DESC1 pQueryDesc1, ID3D11Query1** ppQuery1)
        {
            fixed (D3D11_QUERY_DESC1* pQueryDesc1Local = &pQueryDesc1)
                return @this.CreateQuery1(pQueryDesc1Local, ppQuery1);
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        internal static HRESULT RegisterDeviceRemovedEvent(this ID3D11Device4.Interface @this, SafeHandle hEvent, out uint pdwCookie)
        {
            bool hEventAddRef = false;
            try
            {
                fixed (uint* pdwCookieLocal = &pdwCookie)
                {
                    HANDLE hEventLocal;
                    if (hEvent is not null)
                    {
                        hEvent.DangerousAddRef(ref hEventAddRef);
                        hEventLocal = (HANDLE)hEvent.DangerousGetHandle();
                    }
                    else
                        throw new ArgumentNullException(nameof(hEvent));
                    return @this.RegisterDeviceRemovedEvent(hEventLocal, pdwCookieLocal);
                }
            }
            finally
            {
                if (hEventAddRef)
                    hEvent.DangerousRelease();
            }
        }

        /// <returns>The HRESULT code returned from the underlying COM call.</returns>
        [OverloadResolutionPriority(1)]
        internal static HRESULT CreateInputLayout(this ID3D11Device4.Interface @this, ReadOnlySpan<D3D11_INPUT_ELEMENT_DESC> pInputElementDescs, void* pShaderBytecodeWithInputSignature, nuint BytecodeLength, ID3D11InputLayout** ppInputLayout)
        {
            fixed (D3D11_INPUT_ELEMENT_DESC* pInputElementDescsLocal = &pInputElementDescs.GetPinnableReference())
                return @this.CreateInputLayout(
                    pInputElementDescsLocal,
                    (uint)pInputElementDescs.Length,
                    pShaderBytecodeWithInputSignature,
                    BytecodeLength,
                    ppInputLayout);
        }
    }
}
