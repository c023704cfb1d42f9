/*
 * Extension methods on the ID3D11Device5 interface wrapper let callers pass spans,
 * `in`/`out`/`ref` values, strings and SafeHandles where the interface methods take raw pointers
 * and counts. Each method pins its managed arguments with `fixed`, turns span lengths into `uint`
 * counts, and forwards to the pointer-based method of the same name, returning its result
 * unchanged. The methods that take a handle hold a reference on the SafeHandle for the length of
 * the native call and release it in a `finally` block. The methods share no state, and each pin
 * lasts only until the forwarded call returns, so the native side must not keep the pinned
 * pointers.
 */
namespace Windows.Win32;

/// <summary>
/// A static class is needed for extension methods, and `unsafe` is needed because the parameters
/// and locals are raw pointers.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
internal static unsafe class Graphics_Direct3D11_ID3D11Device5_Extensions
{
    /// <summary>
    /// Raises this overload's priority, so a call that could bind to more than one
    /// CreateInputLayout overload binds to this span-based one.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static global::Windows.Win32.Foundation.HRESULT CreateInputLayout(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        global::System.ReadOnlySpan<global::Windows.Win32.Graphics.Direct3D11.D3D11_INPUT_ELEMENT_DESC> pInputElementDescs,
        void* pShaderBytecodeWithInputSignature,
        nuint BytecodeLength,
        global::Windows.Win32.Graphics.Direct3D11.ID3D11InputLayout** ppInputLayout)
    {
        // Pinning the span's first element gives a pointer that stays valid for the whole call;
        // for an empty span the pinned reference is null, so the native side receives a null
        // pointer with a count of 0.
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_INPUT_ELEMENT_DESC* pInputElementDescs2 = &pInputElementDescs.GetPinnableReference())
        {
            // The element count is the span length cast to `uint`; three descriptors give a count
            // of 3, and since a span length is never negative the cast cannot wrap.
            return @this.CreateInputLayout(
                pInputElementDescs2,
                (uint)pInputElementDescs.Length,
                pShaderBytecodeWithInputSignature,
                BytecodeLength,
                ppInputLayout);
        }
    }

    /// <summary>
    /// Takes the stream-output declaration and the buffer strides as two separate spans, each
    /// pinned on its own and each passed with its own count.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT CreateGeometryShaderWithStreamOutput(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        void* pShaderBytecode,
        nuint BytecodeLength,
        global::System.ReadOnlySpan<global::Windows.Win32.Graphics.Direct3D11.D3D11_SO_DECLARATION_ENTRY> pSODeclaration,
        global::System.ReadOnlySpan<uint> pBufferStrides,
        uint RasterizedStream,
        global::Windows.Win32.Graphics.Direct3D11.ID3D11ClassLinkage* pClassLinkage,
        global::Windows.Win32.Graphics.Direct3D11.ID3D11GeometryShader** ppGeometryShader)
    {
        // Both pins stay in force until the block exits, so the order of these two `fixed`
        // statements does not affect the native call.
        fixed (uint* pBufferStrides2 = &pBufferStrides.GetPinnableReference())
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_SO_DECLARATION_ENTRY* pSODeclaration2 = &pSODeclaration.GetPinnableReference())
        {
            // Counts come from each span independently: two declaration entries and one stride
            // become 2 and 1, and RasterizedStream, pClassLinkage and the output pointer pass
            // through as given.
            return @this.CreateGeometryShaderWithStreamOutput(
                pShaderBytecode,
                BytecodeLength,
                pSODeclaration2,
                (uint)pSODeclaration.Length,
                pBufferStrides2,
                (uint)pBufferStrides.Length,
                RasterizedStream,
                pClassLinkage,
                ppGeometryShader);
        }
    }

    /// <summary>
    /// The blend descriptor arrives as a read-only reference and is pinned so its address can be
    /// passed as the pointer the interface expects.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT CreateBlendState(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        in global::Windows.Win32.Graphics.Direct3D11.D3D11_BLEND_DESC pBlendStateDesc,
        global::Windows.Win32.Graphics.Direct3D11.ID3D11BlendState** ppBlendState)
    {
        // The pin ends when the block exits, so the native call must read the descriptor before
        // returning.
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_BLEND_DESC* pBlendStateDesc2 = &pBlendStateDesc)
        {
            return @this.CreateBlendState(
                pBlendStateDesc2,
                ppBlendState);
        }
    }

    /// <summary>
    /// Same pin-and-forward shape as CreateBlendState, here for a depth-stencil descriptor.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT CreateDepthStencilState(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        in global::Windows.Win32.Graphics.Direct3D11.D3D11_DEPTH_STENCIL_DESC pDepthStencilDesc,
        global::Windows.Win32.Graphics.Direct3D11.ID3D11DepthStencilState** ppDepthStencilState)
    {
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_DEPTH_STENCIL_DESC* pDepthStencilDesc2 = &pDepthStencilDesc)
        {
            return @this.CreateDepthStencilState(
                pDepthStencilDesc2,
                ppDepthStencilState);
        }
    }

    /// <summary>
    /// Pins the rasterizer descriptor and forwards it, and the output pointer is passed through
    /// untouched.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT CreateRasterizerState(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        in global::Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC pRasterizerDesc,
        global::Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState** ppRasterizerState)
    {
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC* pRasterizerDesc2 = &pRasterizerDesc)
        {
            return @this.CreateRasterizerState(
                pRasterizerDesc2,
                ppRasterizerState);
        }
    }

    /// <summary>
    /// Pins the sampler descriptor for the call and returns the native HRESULT without inspecting
    /// it.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT CreateSamplerState(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        in global::Windows.Win32.Graphics.Direct3D11.D3D11_SAMPLER_DESC pSamplerDesc,
        global::Windows.Win32.Graphics.Direct3D11.ID3D11SamplerState** ppSamplerState)
    {
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_SAMPLER_DESC* pSamplerDesc2 = &pSamplerDesc)
        {
            return @this.CreateSamplerState(
                pSamplerDesc2,
                ppSamplerState);
        }
    }

    /// <summary>
    /// Pins the query descriptor and forwards it with the caller's output pointer.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT CreateQuery(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        in global::Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC pQueryDesc,
        global::Windows.Win32.Graphics.Direct3D11.ID3D11Query** ppQuery)
    {
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC* pQueryDesc2 = &pQueryDesc)
        {
            return @this.CreateQuery(
                pQueryDesc2,
                ppQuery);
        }
    }

    /// <summary>
    /// Takes the same D3D11_QUERY_DESC type as CreateQuery, but the result is written as an
    /// ID3D11Predicate pointer.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT CreatePredicate(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        in global::Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC pPredicateDesc,
        global::Windows.Win32.Graphics.Direct3D11.ID3D11Predicate** ppPredicate)
    {
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC* pPredicateDesc2 = &pPredicateDesc)
        {
            return @this.CreatePredicate(
                pPredicateDesc2,
                ppPredicate);
        }
    }

    /// <summary>
    /// Pins the counter descriptor and forwards it to the native counter-creation method.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT CreateCounter(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        in global::Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_DESC pCounterDesc,
        global::Windows.Win32.Graphics.Direct3D11.ID3D11Counter** ppCounter)
    {
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_DESC* pCounterDesc2 = &pCounterDesc)
        {
            return @this.CreateCounter(
                pCounterDesc2,
                ppCounter);
        }
    }

    /// <summary>
    /// Turns a SafeHandle into the raw HANDLE the interface takes, keeping the handle alive while
    /// the native call runs.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT OpenSharedResource(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        global::System.Runtime.InteropServices.SafeHandle hResource,
        in global::System.Guid ReturnedInterface,
        void** ppResource)
    {
        // Records whether DangerousAddRef succeeded, so the `finally` block releases only a
        // reference that was actually taken.
        bool hResourceLockTaken = false;
        // The try/finally releases the handle reference even if the native call or the null check
        // throws.
        try
        {
            fixed (global::System.Guid* ReturnedInterface2 = &ReturnedInterface)
            {
                global::Windows.Win32.Foundation.HANDLE __hResource_native;
                // A null handle throws ArgumentNullException before any native call; the flag is
                // still false then, so nothing is released.
                if (hResource is not null)
                {
                    // Raises the handle's reference count so it cannot be released while the raw
                    // value is in use, and sets the flag once the count is raised.
                    hResource.DangerousAddRef(ref hResourceLockTaken);
                    // The raw value is read only after the reference is held, so it stays valid
                    // until the matching release.
                    __hResource_native = (global::Windows.Win32.Foundation.HANDLE)hResource.DangerousGetHandle();
                }
                else
                {
                    throw new global::System.ArgumentNullException(nameof(hResource));
                }

                // The raw output pointer ppResource is forwarded as given; only the interface ID
                // is pinned here.
                return @this.OpenSharedResource(
                    __hResource_native,
                    ReturnedInterface2,
                    ppResource);
            }
        }
        finally
        {
            // Releasing only when the flag is set keeps the reference count balanced with the
            // single DangerousAddRef.
            if (hResourceLockTaken)
            {
                hResource.DangerousRelease();
            }
        }
    }

    /// <summary>
    /// Pins the `out` integer so the native method can write the format-support value straight into
    /// the caller's variable.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT CheckFormatSupport(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format,
        out uint pFormatSupport)
    {
        // The HRESULT is returned without being checked, so callers should test it before trusting
        // pFormatSupport.
        fixed (uint* pFormatSupport2 = &pFormatSupport)
        {
            return @this.CheckFormatSupport(
                Format,
                pFormatSupport2);
        }
    }

    /// <summary>
    /// Pins the `out` count of quality levels for the given format and sample count and forwards
    /// all three arguments.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT CheckMultisampleQualityLevels(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format,
        uint SampleCount,
        out uint pNumQualityLevels)
    {
        fixed (uint* pNumQualityLevels2 = &pNumQualityLevels)
        {
            return @this.CheckMultisampleQualityLevels(
                Format,
                SampleCount,
                pNumQualityLevels2);
        }
    }

    /// <summary>
    /// Unlike its neighbours this returns nothing, because the forwarded call gives back no
    /// HRESULT; its only result is the filled-in counter info.
    /// </summary>
    internal static void CheckCounterInfo(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        out global::Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_INFO pCounterInfo)
    {
        // Pinning the `out` struct lets the native method fill the caller's variable directly.
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_INFO* pCounterInfo2 = &pCounterInfo)
        {
            @this.CheckCounterInfo(
                pCounterInfo2);
        }
    }

    /// <summary>
    /// Three by-reference values are pinned, while the three text buffers and their length pointers
    /// pass through raw, so the caller owns those buffers and their sizes.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT CheckCounter(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        in global::Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_DESC pDesc,
        out global::Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_TYPE pType,
        out uint pActiveCounters,
        global::Windows.Win32.Foundation.PSTR szName,
        uint* pNameLength,
        global::Windows.Win32.Foundation.PSTR szUnits,
        uint* pUnitsLength,
        global::Windows.Win32.Foundation.PSTR szDescription,
        uint* pDescriptionLength)
    {
        // The three pins are nested and all last until the block exits, so every pointer stays
        // valid for the whole call.
        fixed (uint* pActiveCounters2 = &pActiveCounters)
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_TYPE* pType2 = &pType)
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_DESC* pDesc2 = &pDesc)
        {
            return @this.CheckCounter(
                pDesc2,
                pType2,
                pActiveCounters2,
                szName,
                pNameLength,
                szUnits,
                pUnitsLength,
                szDescription,
                pDescriptionLength);
        }
    }

    /// <summary>
    /// pDataSize is `ref` because it carries the buffer size in and the size the native side
    /// reports back out.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT GetPrivateData(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        in global::System.Guid guid,
        ref uint pDataSize,
        void* pData)
    {
        // Both the size and the GUID are pinned for the call, while the data buffer pointer is
        // passed unchanged.
        fixed (uint* pDataSize2 = &pDataSize)
        fixed (global::System.Guid* guid2 = &guid)
        {
            return @this.GetPrivateData(
                guid2,
                pDataSize2,
                pData);
        }
    }

    /// <summary>
    /// Pins only the GUID, because the size goes by value and pData is already a raw pointer.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT SetPrivateData(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        in global::System.Guid guid,
        uint DataSize,
        void* pData)
    {
        fixed (global::System.Guid* guid2 = &guid)
        {
            return @this.SetPrivateData(
                guid2,
                DataSize,
                pData);
        }
    }

    /// <summary>
    /// Pins the GUID and forwards the caller's IUnknown pointer as given.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        in global::System.Guid guid,
        global::Windows.Win32.System.Com.IUnknown* pData)
    {
        fixed (global::System.Guid* guid2 = &guid)
        {
            return @this.SetPrivateDataInterface(
                guid2,
                pData);
        }
    }

    /// <summary>
    /// Pins the extended blend descriptor and forwards it to CreateBlendState1.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT CreateBlendState1(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        in global::Windows.Win32.Graphics.Direct3D11.D3D11_BLEND_DESC1 pBlendStateDesc,
        global::Windows.Win32.Graphics.Direct3D11.ID3D11BlendState1** ppBlendState)
    {
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_BLEND_DESC1* pBlendStateDesc2 = &pBlendStateDesc)
        {
            return @this.CreateBlendState1(
                pBlendStateDesc2,
                ppBlendState);
        }
    }

    /// <summary>
    /// Pins the extended rasterizer descriptor for the forwarded call.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT CreateRasterizerState1(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        in global::Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC1 pRasterizerDesc,
        global::Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState1** ppRasterizerState)
    {
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC1* pRasterizerDesc2 = &pRasterizerDesc)
        {
            return @this.CreateRasterizerState1(
                pRasterizerDesc2,
                ppRasterizerState);
        }
    }

    /// <summary>
    /// As for CreateInputLayout, raises priority so calls bind to this span-based overload when
    /// more than one overload could apply.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static global::Windows.Win32.Foundation.HRESULT CreateDeviceContextState(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        uint Flags,
        global::System.ReadOnlySpan<global::Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL> pFeatureLevels,
        uint SDKVersion,
        in global::System.Guid EmulatedInterface,
        global::Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL* pChosenFeatureLevel,
        global::Windows.Win32.Graphics.Direct3D11.ID3DDeviceContextState** ppContextState)
    {
        // The GUID and the feature-level span are pinned together; an empty span pins to a null
        // pointer with a count of 0.
        fixed (global::System.Guid* EmulatedInterface2 = &EmulatedInterface)
        fixed (global::Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL* pFeatureLevels2 = &pFeatureLevels.GetPinnableReference())
        {
            // The feature-level count is the span length, so passing two levels sends 2;
            // pChosenFeatureLevel and ppContextState pass through as raw pointers.
            return @this.CreateDeviceContextState(
                Flags,
                pFeatureLevels2,
                (uint)pFeatureLevels.Length,
                SDKVersion,
                EmulatedInterface2,
                pChosenFeatureLevel,
                ppContextState);
        }
    }

    /// <summary>
    /// Follows the same SafeHandle pattern as OpenSharedResource, but hands the opened object back
    /// through an `out` pointer instead of a caller-supplied double pointer.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT OpenSharedResource1(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        global::System.Runtime.InteropServices.SafeHandle hResource,
        in global::System.Guid returnedInterface,
        out void* ppResource)
    {
        bool hResourceLockTaken = false;
        try
        {
            // Pinning the `out` pointer variable gives the void** the native method writes the
            // result into.
            fixed (void** ppResource2 = &ppResource)
            fixed (global::System.Guid* returnedInterface2 = &returnedInterface)
            {
                global::Windows.Win32.Foundation.HANDLE __hResource_native;
                // A null handle throws ArgumentNullException here before any native call.
                if (hResource is not null)
                {
                    hResource.DangerousAddRef(ref hResourceLockTaken);
                    __hResource_native = (global::Windows.Win32.Foundation.HANDLE)hResource.DangerousGetHandle();
                }
                else
                {
                    throw new global::System.ArgumentNullException(nameof(hResource));
                }

                return @this.OpenSharedResource1(
                    __hResource_native,
                    returnedInterface2,
                    ppResource2);
            }
        }
        finally
        {
            // Releases the reference taken by DangerousAddRef, and only when one was taken.
            if (hResourceLockTaken)
            {
                hResource.DangerousRelease();
            }
        }
    }

    /// <summary>
    /// Opens a shared resource by name, so it needs no handle reference counting; only the name,
    /// the interface ID and the output slot are pinned.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT OpenSharedResourceByName(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        string lpName,
        uint dwDesiredAccess,
        in global::System.Guid returnedInterface,
        out void* ppResource)
    {
        fixed (void** ppResource2 = &ppResource)
        fixed (global::System.Guid* returnedInterface2 = &returnedInterface)
        fixed (char* lpName2 = lpName)
        {
            // The char pointer is cast to PCWSTR to match the interface's wide-string parameter.
            return @this.OpenSharedResourceByName(
                (global::Windows.Win32.Foundation.PCWSTR)lpName2,
                dwDesiredAccess,
                returnedInterface2,
                ppResource2);
        }
    }

    /// <summary>
    /// Like CheckMultisampleQualityLevels, but forwards an extra Flags argument, and pins the `out`
    /// count the same way.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT CheckMultisampleQualityLevels1(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format,
        uint SampleCount,
        uint Flags,
        out uint pNumQualityLevels)
    {
        fixed (uint* pNumQualityLevels2 = &pNumQualityLevels)
        {
            return @this.CheckMultisampleQualityLevels1(
                Format,
                SampleCount,
                Flags,
                pNumQualityLevels2);
        }
    }

    /// <summary>
    /// Pins the third-generation rasterizer descriptor and forwards it to CreateRasterizerState2.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT CreateRasterizerState2(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        in global::Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC2 pRasterizerDesc,
        global::Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState2** ppRasterizerState)
    {
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC2* pRasterizerDesc2 = &pRasterizerDesc)
        {
            return @this.CreateRasterizerState2(
                pRasterizerDesc2,
                ppRasterizerState);
        }
    }

    /// <summary>
    /// Pins the extended query descriptor and forwards it with the caller's output pointer.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT CreateQuery1(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        in global::Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC1 pQueryDesc1,
        global::Windows.Win32.Graphics.Direct3D11.ID3D11Query1** ppQuery1)
    {
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC1* pQueryDesc3 = &pQueryDesc1)
        {
            return @this.CreateQuery1(
                pQueryDesc3,
                ppQuery1);
        }
    }

    /// <summary>
    /// Registers the caller's event handle through the same reference-counted SafeHandle pattern
    /// and pins the `out` cookie for the native side to fill.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT RegisterDeviceRemovedEvent(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        global::System.Runtime.InteropServices.SafeHandle hEvent,
        out uint pdwCookie)
    {
        // Lets the `finally` block release the event handle only if its reference was taken.
        bool hEventLockTaken = false;
        try
        {
            fixed (uint* pdwCookie2 = &pdwCookie)
            {
                global::Windows.Win32.Foundation.HANDLE __hEvent_native;
                // A null event handle throws ArgumentNullException before the cookie can be
                // written.
                if (hEvent is not null)
                {
                    hEvent.DangerousAddRef(ref hEventLockTaken);
                    __hEvent_native = (global::Windows.Win32.Foundation.HANDLE)hEvent.DangerousGetHandle();
                }
                else
                {
                    throw new global::System.ArgumentNullException(nameof(hEvent));
                }

                return @this.RegisterDeviceRemovedEvent(
                    __hEvent_native,
                    pdwCookie2);
            }
        }
        finally
        {
            // Balances the DangerousAddRef once the native call returns or throws.
            if (hEventLockTaken)
            {
                hEvent.DangerousRelease();
            }
        }
    }

    /// <summary>
    /// Opens a shared fence from a SafeHandle, holding a reference on the handle during the call
    /// and forwarding the caller's raw output pointer.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT OpenSharedFence(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        global::System.Runtime.InteropServices.SafeHandle hFence,
        in global::System.Guid ReturnedInterface,
        void** ppFence)
    {
        // Flag consulted in `finally` so only an acquired reference is released.
        bool hFenceLockTaken = false;
        try
        {
            fixed (global::System.Guid* ReturnedInterface2 = &ReturnedInterface)
            {
                global::Windows.Win32.Foundation.HANDLE __hFence_native;
                // A null fence handle throws ArgumentNullException here.
                if (hFence is not null)
                {
                    hFence.DangerousAddRef(ref hFenceLockTaken);
                    __hFence_native = (global::Windows.Win32.Foundation.HANDLE)hFence.DangerousGetHandle();
                }
                else
                {
                    throw new global::System.ArgumentNullException(nameof(hFence));
                }

                return @this.OpenSharedFence(
                    __hFence_native,
                    ReturnedInterface2,
                    ppFence);
            }
        }
        finally
        {
            // Releases the fence handle reference taken before the native call.
            if (hFenceLockTaken)
            {
                hFence.DangerousRelease();
            }
        }
    }

    /// <summary>
    /// Needs no handle, so only the interface ID is pinned; the initial value, flags and output
    /// pointer pass through unchanged.
    /// </summary>
    internal static global::Windows.Win32.Foundation.HRESULT CreateFence(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11Device5.Interface @this,
        ulong InitialValue,
        global::Windows.Win32.Graphics.Direct3D11.D3D11_FENCE_FLAG Flags,
        in global::System.Guid ReturnedInterface,
        void** ppFence)
    {
        fixed (global::System.Guid* ReturnedInterface2 = &ReturnedInterface)
        {
            return @this.CreateFence(
                InitialValue,
                Flags,
                ReturnedInterface2,
                ppFence);
        }
    }

}
