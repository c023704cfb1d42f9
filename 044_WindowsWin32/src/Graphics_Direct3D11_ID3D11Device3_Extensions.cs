/*
 * Lets callers use spans, `in`/`out`/`ref` references, strings and SafeHandles, instead of raw
 * pointers, when calling methods on an ID3D11Device3 interface, including the members it inherits
 * from ID3D11Device, ID3D11Device1 and ID3D11Device2. Each method pins its managed arguments with
 * `fixed`, turns each span's length into a uint count, and forwards to the pointer-based method of
 * the same name on `@this`, returning its result unchanged. The methods share no state and need no
 * call order. Pinned addresses are valid only until the forwarded call returns, because the
 * `fixed` scope ends with the method.
 */
using System.Runtime.InteropServices;

namespace Windows.Win32;

/// <summary>
/// Provides extension methods for the <see cref="ID3D11Device3"/> interface.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
internal static class Graphics_Direct3D11_ID3D11Device3_Extensions
{
	/// <inheritdoc cref="ID3D11Device.CreateInputLayout(D3D11_INPUT_ELEMENT_DESC*, uint, void*, nuint, ID3D11InputLayout**)"/>
	[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
	internal static unsafe Windows.Win32.Foundation.HRESULT CreateInputLayout(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, global::System.ReadOnlySpan<Windows.Win32.Graphics.Direct3D11.D3D11_INPUT_ELEMENT_DESC> pInputElementDescs, void* pShaderBytecodeWithInputSignature, nuint BytecodeLength, Windows.Win32.Graphics.Direct3D11.ID3D11InputLayout** ppInputLayout)
	{
		// Pinning the span gives the element pointer, and its length becomes the element count, so
		// the two can never disagree. An empty span pins to a null pointer with count 0. A span of
		// 3 descriptors passes its first element's address and count 3.
		fixed (Windows.Win32.Graphics.Direct3D11.D3D11_INPUT_ELEMENT_DESC* pInputElementDescs_1 = &pInputElementDescs.GetPinnableReference())
			return @this.CreateInputLayout(pInputElementDescs_1, unchecked((uint)pInputElementDescs.Length), pShaderBytecodeWithInputSignature, BytecodeLength, ppInputLayout);
	}

	/// <inheritdoc cref="ID3D11Device.CreateGeometryShaderWithStreamOutput(void*, nuint, D3D11_SO_DECLARATION_ENTRY*, uint, uint*, uint, uint, ID3D11ClassLinkage*, ID3D11GeometryShader**)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT CreateGeometryShaderWithStreamOutput(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, void* pShaderBytecode, nuint BytecodeLength, global::System.ReadOnlySpan<Windows.Win32.Graphics.Direct3D11.D3D11_SO_DECLARATION_ENTRY> pSODeclaration, global::System.ReadOnlySpan<uint> pBufferStrides, uint RasterizedStream, Windows.Win32.Graphics.Direct3D11.ID3D11ClassLinkage* pClassLinkage, Windows.Win32.Graphics.Direct3D11.ID3D11GeometryShader** ppGeometryShader)
	{
		// The two spans are pinned separately and each has its own count, so the stream-output
		// declaration count and the buffer-stride count can differ. For example, 4 declaration
		// entries and 2 strides pass 4 and 2. The `unchecked` casts cannot lose value, since a
		// span length is never negative.
		fixed (uint* pBufferStrides_1 = &pBufferStrides.GetPinnableReference())
			fixed (Windows.Win32.Graphics.Direct3D11.D3D11_SO_DECLARATION_ENTRY* pSODeclaration_1 = &pSODeclaration.GetPinnableReference())
				return @this.CreateGeometryShaderWithStreamOutput(pShaderBytecode, BytecodeLength, pSODeclaration_1, unchecked((uint)pSODeclaration.Length), pBufferStrides_1, unchecked((uint)pBufferStrides.Length), RasterizedStream, pClassLinkage, ppGeometryShader);
	}

	/// <inheritdoc cref="ID3D11Device.CreateBlendState(D3D11_BLEND_DESC*, ID3D11BlendState**)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT CreateBlendState(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, in Windows.Win32.Graphics.Direct3D11.D3D11_BLEND_DESC pBlendStateDesc, Windows.Win32.Graphics.Direct3D11.ID3D11BlendState** ppBlendState)
	{
		// The `in` argument is pinned so its address can be passed where the native method expects
		// a descriptor pointer. The pointer lives only for this call, and the new blend state
		// comes back through `ppBlendState`.
		fixed (Windows.Win32.Graphics.Direct3D11.D3D11_BLEND_DESC* pBlendStateDesc_1 = &pBlendStateDesc)
			return @this.CreateBlendState(pBlendStateDesc_1, ppBlendState);
	}

	/// <inheritdoc cref="ID3D11Device.CreateDepthStencilState(D3D11_DEPTH_STENCIL_DESC*, ID3D11DepthStencilState**)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT CreateDepthStencilState(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, in Windows.Win32.Graphics.Direct3D11.D3D11_DEPTH_STENCIL_DESC pDepthStencilDesc, Windows.Win32.Graphics.Direct3D11.ID3D11DepthStencilState** ppDepthStencilState)
	{
		// Same pinning as the blend-state wrapper, applied to a depth-stencil descriptor.
		fixed (Windows.Win32.Graphics.Direct3D11.D3D11_DEPTH_STENCIL_DESC* pDepthStencilDesc_1 = &pDepthStencilDesc)
			return @this.CreateDepthStencilState(pDepthStencilDesc_1, ppDepthStencilState);
	}

	/// <inheritdoc cref="ID3D11Device.CreateRasterizerState(D3D11_RASTERIZER_DESC*, ID3D11RasterizerState**)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT CreateRasterizerState(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, in Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC pRasterizerDesc, Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState** ppRasterizerState)
	{
		// Pins the rasterizer descriptor for the duration of the forwarded call only.
		fixed (Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC* pRasterizerDesc_1 = &pRasterizerDesc)
			return @this.CreateRasterizerState(pRasterizerDesc_1, ppRasterizerState);
	}

	/// <inheritdoc cref="ID3D11Device.CreateSamplerState(D3D11_SAMPLER_DESC*, ID3D11SamplerState**)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT CreateSamplerState(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, in Windows.Win32.Graphics.Direct3D11.D3D11_SAMPLER_DESC pSamplerDesc, Windows.Win32.Graphics.Direct3D11.ID3D11SamplerState** ppSamplerState)
	{
		// Pins the sampler descriptor. The created sampler is written through `ppSamplerState`,
		// not returned.
		fixed (Windows.Win32.Graphics.Direct3D11.D3D11_SAMPLER_DESC* pSamplerDesc_1 = &pSamplerDesc)
			return @this.CreateSamplerState(pSamplerDesc_1, ppSamplerState);
	}

	/// <inheritdoc cref="ID3D11Device.CreateQuery(D3D11_QUERY_DESC*, ID3D11Query**)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT CreateQuery(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, in Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC pQueryDesc, Windows.Win32.Graphics.Direct3D11.ID3D11Query** ppQuery)
	{
		// Pins the query descriptor and forwards it. The HRESULT is the caller's only sign of
		// failure, since nothing here throws.
		fixed (Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC* pQueryDesc_1 = &pQueryDesc)
			return @this.CreateQuery(pQueryDesc_1, ppQuery);
	}

	/// <inheritdoc cref="ID3D11Device.CreatePredicate(D3D11_QUERY_DESC*, ID3D11Predicate**)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT CreatePredicate(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, in Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC pPredicateDesc, Windows.Win32.Graphics.Direct3D11.ID3D11Predicate** ppPredicate)
	{
		// Takes the same descriptor type as CreateQuery and pins it the same way, but forwards to
		// CreatePredicate.
		fixed (Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC* pPredicateDesc_1 = &pPredicateDesc)
			return @this.CreatePredicate(pPredicateDesc_1, ppPredicate);
	}

	/// <inheritdoc cref="ID3D11Device.CreateCounter(D3D11_COUNTER_DESC*, ID3D11Counter**)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT CreateCounter(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, in Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_DESC pCounterDesc, Windows.Win32.Graphics.Direct3D11.ID3D11Counter** ppCounter)
	{
		// Pins the counter descriptor for the forwarded call.
		fixed (Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_DESC* pCounterDesc_1 = &pCounterDesc)
			return @this.CreateCounter(pCounterDesc_1, ppCounter);
	}

	/// <inheritdoc cref="ID3D11Device.OpenSharedResource(HANDLE, Guid*, void**)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT OpenSharedResource(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, global::System.Runtime.InteropServices.SafeHandle hResource, in global::System.Guid ReturnedInterface, void** ppResource)
	{
		// Records whether DangerousAddRef took a reference, so the finally block releases only a
		// reference that was actually taken. If the argument is null, or DangerousAddRef throws,
		// this stays false and nothing is released.
		bool hResource_gen_addRef = false;
		try
		{
			fixed (global::System.Guid* ReturnedInterface_1 = &ReturnedInterface)
			{
				Windows.Win32.Foundation.HANDLE hResource_gen;
				// A null SafeHandle is rejected with ArgumentNullException before any native call.
				// Because the flag is still false, the finally block does nothing.
				if (hResource is not null)
				{
					hResource.DangerousAddRef(ref hResource_gen_addRef);
					// The raw handle is read only after the reference count is raised, so the
					// SafeHandle cannot be released underneath the native call while it uses the
					// value.
					hResource_gen = (Windows.Win32.Foundation.HANDLE)hResource.DangerousGetHandle();
				}
				else
					throw new global::System.ArgumentNullException(nameof(hResource));
				// Returning from inside the try still runs the finally block after the native
				// call, so the added reference lasts exactly as long as the call.
				return @this.OpenSharedResource(hResource_gen, ReturnedInterface_1, ppResource);
			}
		}
		finally
		{
			// Balances the earlier DangerousAddRef, even when the native call throws.
			if (hResource_gen_addRef)
				hResource.DangerousRelease();
		}
	}

	/// <inheritdoc cref="ID3D11Device.CheckFormatSupport(DXGI_FORMAT, uint*)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT CheckFormatSupport(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format, out uint pFormatSupport)
	{
		// The `out` variable is pinned and its address handed over, so the native method writes
		// the support flags straight into the caller's variable.
		fixed (uint* pFormatSupport_1 = &pFormatSupport)
			return @this.CheckFormatSupport(Format, pFormatSupport_1);
	}

	/// <inheritdoc cref="ID3D11Device.CheckMultisampleQualityLevels(DXGI_FORMAT, uint, uint*)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT CheckMultisampleQualityLevels(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format, uint SampleCount, out uint pNumQualityLevels)
	{
		// The quality-level count is written through the pinned address of the caller's `out`
		// variable.
		fixed (uint* pNumQualityLevels_1 = &pNumQualityLevels)
			return @this.CheckMultisampleQualityLevels(Format, SampleCount, pNumQualityLevels_1);
	}

	/// <inheritdoc cref="ID3D11Device.CheckCounterInfo(D3D11_COUNTER_INFO*)"/>
	internal static unsafe void CheckCounterInfo(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, out Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_INFO pCounterInfo)
	{
		// The forwarded method returns nothing, so this wrapper has no HRESULT to pass back. The
		// counter information arrives only through the pinned `out` struct.
		fixed (Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_INFO* pCounterInfo_1 = &pCounterInfo)
			@this.CheckCounterInfo(pCounterInfo_1);
	}

	/// <inheritdoc cref="ID3D11Device.CheckCounter(D3D11_COUNTER_DESC*, D3D11_COUNTER_TYPE*, uint*, PSTR, uint*, PSTR, uint*, PSTR, uint*)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT CheckCounter(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, in Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_DESC pDesc, out Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_TYPE pType, out uint pActiveCounters, Windows.Win32.Foundation.PSTR szName, uint* pNameLength, Windows.Win32.Foundation.PSTR szUnits, uint* pUnitsLength, Windows.Win32.Foundation.PSTR szDescription, uint* pDescriptionLength)
	{
		// Only the descriptor, type and active-count arguments are pinned. The three string
		// buffers and their length pointers go through as given, so the caller owns those buffers
		// and must keep them valid and sized to match their lengths.
		fixed (uint* pActiveCounters_1 = &pActiveCounters)
			fixed (Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_TYPE* pType_1 = &pType)
				fixed (Windows.Win32.Graphics.Direct3D11.D3D11_COUNTER_DESC* pDesc_1 = &pDesc)
					return @this.CheckCounter(pDesc_1, pType_1, pActiveCounters_1, szName, pNameLength, szUnits, pUnitsLength, szDescription, pDescriptionLength);
	}

	/// <inheritdoc cref="ID3D11Device.GetPrivateData(Guid*, uint*, void*)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT GetPrivateData(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, in global::System.Guid guid, ref uint pDataSize, void* pData)
	{
		// `pDataSize` is `ref` because the caller supplies the buffer size and the native method
		// can write a size back into the same variable. `pData` is passed through unpinned.
		fixed (uint* pDataSize_1 = &pDataSize)
			fixed (global::System.Guid* guid_1 = &guid)
				return @this.GetPrivateData(guid_1, pDataSize_1, pData);
	}

	/// <inheritdoc cref="ID3D11Device.SetPrivateData(Guid*, uint, void*)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT SetPrivateData(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, in global::System.Guid guid, uint DataSize, void* pData)
	{
		// Only the GUID is pinned. `DataSize` and `pData` pass through as given, so the caller
		// must make `DataSize` match the memory at `pData`.
		fixed (global::System.Guid* guid_1 = &guid)
			return @this.SetPrivateData(guid_1, DataSize, pData);
	}

	/// <inheritdoc cref="ID3D11Device.SetPrivateDataInterface(Guid*, IUnknown*)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, in global::System.Guid guid, Windows.Win32.System.Com.IUnknown* pData)
	{
		// Pins the GUID key and forwards the interface pointer unchanged.
		fixed (global::System.Guid* guid_1 = &guid)
			return @this.SetPrivateDataInterface(guid_1, pData);
	}

	/// <inheritdoc cref="ID3D11Device1.CreateBlendState1(D3D11_BLEND_DESC1*, ID3D11BlendState1**)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT CreateBlendState1(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, in Windows.Win32.Graphics.Direct3D11.D3D11_BLEND_DESC1 pBlendStateDesc, Windows.Win32.Graphics.Direct3D11.ID3D11BlendState1** ppBlendState)
	{
		// Pins the extended blend descriptor the same way the original CreateBlendState wrapper
		// does.
		fixed (Windows.Win32.Graphics.Direct3D11.D3D11_BLEND_DESC1* pBlendStateDesc_1 = &pBlendStateDesc)
			return @this.CreateBlendState1(pBlendStateDesc_1, ppBlendState);
	}

	/// <inheritdoc cref="ID3D11Device1.CreateRasterizerState1(D3D11_RASTERIZER_DESC1*, ID3D11RasterizerState1**)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT CreateRasterizerState1(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, in Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC1 pRasterizerDesc, Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState1** ppRasterizerState)
	{
		// Pins the extended rasterizer descriptor for the forwarded call.
		fixed (Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC1* pRasterizerDesc_1 = &pRasterizerDesc)
			return @this.CreateRasterizerState1(pRasterizerDesc_1, ppRasterizerState);
	}

	/// <inheritdoc cref="ID3D11Device1.CreateDeviceContextState(uint, D3D_FEATURE_LEVEL*, uint, uint, Guid*, D3D_FEATURE_LEVEL*, ID3DDeviceContextState**)"/>
	[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
	internal static unsafe Windows.Win32.Foundation.HRESULT CreateDeviceContextState(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, uint Flags, global::System.ReadOnlySpan<Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL> pFeatureLevels, uint SDKVersion, in global::System.Guid EmulatedInterface, Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL* pChosenFeatureLevel, Windows.Win32.Graphics.Direct3D11.ID3DDeviceContextState** ppContextState)
	{
		// Pins the GUID and the feature-level span. The span's length becomes the level count, so
		// 2 levels pass count 2, and an empty span passes a null pointer with count 0. The chosen
		// level is written through `pChosenFeatureLevel`, which the caller supplies.
		fixed (global::System.Guid* EmulatedInterface_1 = &EmulatedInterface)
			fixed (Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL* pFeatureLevels_1 = &pFeatureLevels.GetPinnableReference())
				return @this.CreateDeviceContextState(Flags, pFeatureLevels_1, unchecked((uint)pFeatureLevels.Length), SDKVersion, EmulatedInterface_1, pChosenFeatureLevel, ppContextState);
	}

	/// <inheritdoc cref="ID3D11Device1.OpenSharedResource1(HANDLE, Guid*, void**)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT OpenSharedResource1(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, global::System.Runtime.InteropServices.SafeHandle hResource, in global::System.Guid returnedInterface, out void* ppResource)
	{
		// Uses the same add-reference and release pattern as OpenSharedResource, but exposes the
		// result as an `out void*` instead of a raw `void**`.
		bool hResource_gen_addRef = false;
		try
		{
			// Pinning the `out` pointer variable gives the `void**` the native method writes the
			// opened resource into.
			fixed (void** ppResource_1 = &ppResource)
				fixed (global::System.Guid* returnedInterface_1 = &returnedInterface)
				{
					Windows.Win32.Foundation.HANDLE hResource_gen;
					// Null is rejected before any pinning is used, and no reference is taken in
					// that case.
					if (hResource is not null)
					{
						hResource.DangerousAddRef(ref hResource_gen_addRef);
						// Reads the raw handle only once the added reference keeps the SafeHandle
						// open.
						hResource_gen = (Windows.Win32.Foundation.HANDLE)hResource.DangerousGetHandle();
					}
					else
						throw new global::System.ArgumentNullException(nameof(hResource));
					// The returned HRESULT passes through. The finally block then drops the
					// reference taken above.
					return @this.OpenSharedResource1(hResource_gen, returnedInterface_1, ppResource_1);
				}
		}
		finally
		{
			// Releases only if DangerousAddRef set the flag.
			if (hResource_gen_addRef)
				hResource.DangerousRelease();
		}
	}

	/// <inheritdoc cref="ID3D11Device1.OpenSharedResourceByName(PCWSTR, uint, Guid*, void**)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT OpenSharedResourceByName(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, string lpName, uint dwDesiredAccess, in global::System.Guid returnedInterface, out void* ppResource)
	{
		// Pinning a string yields a pointer to its first character, and a .NET string is
		// null-terminated, so it can be passed as a PCWSTR. A null `lpName` pins to a null pointer
		// and is forwarded as null rather than rejected.
		fixed (void** ppResource_1 = &ppResource)
			fixed (global::System.Guid* returnedInterface_1 = &returnedInterface)
				fixed (char* lpName_1 = lpName)
					return @this.OpenSharedResourceByName((Windows.Win32.Foundation.PCWSTR)lpName_1, dwDesiredAccess, returnedInterface_1, ppResource_1);
	}

	/// <inheritdoc cref="ID3D11Device2.CheckMultisampleQualityLevels1(DXGI_FORMAT, uint, uint, uint*)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT CheckMultisampleQualityLevels1(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format, uint SampleCount, uint Flags, out uint pNumQualityLevels)
	{
		// Like CheckMultisampleQualityLevels, but it also forwards a `Flags` value. The count is
		// written into the caller's `out` variable.
		fixed (uint* pNumQualityLevels_1 = &pNumQualityLevels)
			return @this.CheckMultisampleQualityLevels1(Format, SampleCount, Flags, pNumQualityLevels_1);
	}

	/// <inheritdoc cref="ID3D11Device3.CreateRasterizerState2(D3D11_RASTERIZER_DESC2*, ID3D11RasterizerState2**)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT CreateRasterizerState2(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, in Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC2 pRasterizerDesc, Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState2** ppRasterizerState)
	{
		// Pins the second-generation rasterizer descriptor for the forwarded call.
		fixed (Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC2* pRasterizerDesc_1 = &pRasterizerDesc)
			return @this.CreateRasterizerState2(pRasterizerDesc_1, ppRasterizerState);
	}

	/// <inheritdoc cref="ID3D11Device3.CreateQuery1(D3D11_QUERY_DESC1*, ID3D11Query1**)"/>
	internal static unsafe Windows.Win32.Foundation.HRESULT CreateQuery1(this Windows.Win32.Graphics.Direct3D11.ID3D11Device3.Interface @this, in Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC1 pQueryDesc1, Windows.Win32.Graphics.Direct3D11.ID3D11Query1** ppQuery1)
	{
		// Pins the extended query descriptor. The new query is written through `ppQuery1`.
		fixed (Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC1* pQueryDesc1_1 = &pQueryDesc1)
			return @this.CreateQuery1(pQueryDesc1_1, ppQuery1);
	}
}
