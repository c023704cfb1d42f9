/*
 * Bridges one COM interface between native and managed code in both directions. The lpVtbl field
 * lets a pointer to this struct stand for a native object whose leading word addresses a table
 * laid out like Vtbl, which has 67 stdcall function-pointer slots numbered by suffix. Interface is
 * the managed contract whose PreserveSig members match those slots. Each private static
 * UnmanagedCallersOnly method has the signature of one slot: it resolves pThis to an Interface
 * instance through ComHelpers.UnwrapCCW and forwards its arguments. The internal instance methods
 * accept in, out, span, string and SafeHandle arguments, pin or lease them, and hand raw pointers
 * to pointer-taking overloads of the same name.
 */
using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Direct3D11
{
	[global::System.Runtime.InteropServices.Guid("8992AB71-02E6-4B8D-BA48-B056DCDA42C4")]
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
	internal unsafe partial struct ID3D11Device4 : IVTable<ID3D11Device4, ID3D11Device4.Vtbl>, IVTable, IComIID
	{
		/// <summary>
		/// The object's leading pointer, which addresses a function-pointer table laid out like
		/// Vtbl. An ID3D11Device4* is read as a pointer to memory that starts with this value, so
		/// the table it addresses has to follow Vtbl's slot order.
		/// </summary>
		private void** lpVtbl;

		/// <summary>
		/// Lets a caller name the requested interface by readonly reference and get the result in
		/// an out variable, with no raw pointers to handle. OverloadResolutionPriority(1) makes
		/// overload resolution pick this form whenever an argument list could also bind to a
		/// raw-pointer overload.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal global::Windows.Win32.Foundation.HRESULT QueryInterface(in global::System.Guid riid, out void* ppvObject)
		{
			// Pinning the out variable gives the callee an address to write the interface pointer
			// into. The address is valid only until this block ends, so it must not be kept.
			fixed (void** ppvObject2 = &ppvObject)
			{
				// The requested IID is pinned too, because the pointer overload reads it by
				// address. A GUID held in a temporary works, since the call finishes inside the
				// block.
				fixed (global::System.Guid* riid2 = &riid)
				{
					// The HRESULT comes back unchanged, so checking it is left to the caller.
					return QueryInterface((global::System.Guid*)riid2, ppvObject2);
				}
			}
		}

		/// <summary>
		/// Has the signature of Vtbl slot CreateBuffer_4 and can be called only from unmanaged
		/// code, through a function pointer. The description, the optional initial data and the
		/// optional output pointer go to the managed implementation exactly as received; any null
		/// or range checking on them is that implementation's job.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateBuffer(ID3D11Device4* pThis, D3D11_BUFFER_DESC* pDesc, [global::System.Runtime.InteropServices.Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppBuffer)
		{
			// Everything from resolving pThis to the implementation's own work runs inside this
			// try, so no managed exception can escape into the native caller's frames.
			try
			{
				// UnwrapCCW resolves the native this pointer to the managed object implementing
				// Interface and reports through its HRESULT whether that worked. __pComInstance is
				// used only after a success.
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				// On failure the unwrap's own code goes back to the native caller and the
				// implementation is never touched, so an unresolvable pThis costs one returned
				// HRESULT rather than a call on a missing object.
				if (__hr.Failed)
				{
					return __hr;
				}
				// The implementation's HRESULT, success or failure, becomes this slot's return
				// value with no mapping in between.
				return __pComInstance.CreateBuffer(pDesc, pInitialData, ppBuffer);
			}
			// A thrown exception can't cross the unmanaged boundary; translate it back to an HRESULT.
			catch (global::System.Exception __ex)
			{
				// HResult is the code each exception type sets, so an exception from the
				// implementation reaches the native caller as an ordinary failing HRESULT. For
				// example, an ArgumentNullException thrown for a rejected pointer arrives as that
				// exception's code.
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Fills Vtbl slot CreateTexture1D_5 with the same resolve, forward and translate sequence
		/// as the buffer slot. Only the descriptor type D3D11_TEXTURE1D_DESC and the output type
		/// ID3D11Texture1D differ, and pInitialData may be null.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateTexture1D(ID3D11Device4* pThis, D3D11_TEXTURE1D_DESC* pDesc, [global::System.Runtime.InteropServices.Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [global::System.Runtime.InteropServices.Optional] ID3D11Texture1D** ppTexture1D)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateTexture1D(pDesc, pInitialData, ppTexture1D);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot CreateTexture2D_6. A D3D11_TEXTURE2D_DESC pointer, optional initial data and an
		/// optional ID3D11Texture2D** output are forwarded as they arrive; a failed unwrap or a
		/// thrown exception becomes the returned HRESULT.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateTexture2D(ID3D11Device4* pThis, D3D11_TEXTURE2D_DESC* pDesc, [global::System.Runtime.InteropServices.Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [global::System.Runtime.InteropServices.Optional] ID3D11Texture2D** ppTexture2D)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateTexture2D(pDesc, pInitialData, ppTexture2D);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot CreateTexture3D_7, the last of three texture creators in slots 5, 6 and 7. They
		/// differ only in their descriptor and output types, so the slot index alone decides which
		/// descriptor shape the implementation receives.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateTexture3D(ID3D11Device4* pThis, D3D11_TEXTURE3D_DESC* pDesc, [global::System.Runtime.InteropServices.Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [global::System.Runtime.InteropServices.Optional] ID3D11Texture3D** ppTexture3D)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateTexture3D(pDesc, pInitialData, ppTexture3D);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot CreateShaderResourceView_8. The view is built over pResource; pDesc is optional,
		/// and a null descriptor is passed on unchanged, which leaves the implementation to decide
		/// what a missing description means.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateShaderResourceView(ID3D11Device4* pThis, ID3D11Resource* pResource, [global::System.Runtime.InteropServices.Optional] D3D11_SHADER_RESOURCE_VIEW_DESC* pDesc, [global::System.Runtime.InteropServices.Optional] ID3D11ShaderResourceView** ppSRView)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateShaderResourceView(pResource, pDesc, ppSRView);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot CreateUnorderedAccessView_9, shaped like the shader-resource slot: the resource,
		/// the optional D3D11_UNORDERED_ACCESS_VIEW_DESC and the optional output are forwarded
		/// without inspection.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateUnorderedAccessView(ID3D11Device4* pThis, ID3D11Resource* pResource, [global::System.Runtime.InteropServices.Optional] D3D11_UNORDERED_ACCESS_VIEW_DESC* pDesc, [global::System.Runtime.InteropServices.Optional] ID3D11UnorderedAccessView** ppUAView)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateUnorderedAccessView(pResource, pDesc, ppUAView);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot CreateRenderTargetView_10. It uses the argument order shared by all the view
		/// creators (resource first, description second, output third), and the forwarding call
		/// keeps that order.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateRenderTargetView(ID3D11Device4* pThis, ID3D11Resource* pResource, [global::System.Runtime.InteropServices.Optional] D3D11_RENDER_TARGET_VIEW_DESC* pDesc, [global::System.Runtime.InteropServices.Optional] ID3D11RenderTargetView** ppRTView)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateRenderTargetView(pResource, pDesc, ppRTView);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot CreateDepthStencilView_11, the last of the four view creators that take a resource
		/// plus an optional description and output pointer.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateDepthStencilView(ID3D11Device4* pThis, ID3D11Resource* pResource, [global::System.Runtime.InteropServices.Optional] D3D11_DEPTH_STENCIL_VIEW_DESC* pDesc, [global::System.Runtime.InteropServices.Optional] ID3D11DepthStencilView** ppDepthStencilView)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateDepthStencilView(pResource, pDesc, ppDepthStencilView);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Turns a span of element descriptions into the pointer-and-count pair the native call
		/// expects, so the count cannot drift from the data. For example, a span of 3 descriptions
		/// passes the address of the first one and NumElements 3. The shader bytecode pointer and
		/// BytecodeLength are passed through untouched as a pair.
		/// </summary>
		internal void CreateInputLayout(global::System.ReadOnlySpan<D3D11_INPUT_ELEMENT_DESC> pInputElementDescs, void* pShaderBytecodeWithInputSignature, nuint BytecodeLength, ID3D11InputLayout** ppInputLayout)
		{
			// GetPinnableReference pins the span's first element so its memory can't move while
			// the native side reads it. For an empty span it yields a null reference, which
			// becomes a null pointer beside a count of 0.
			fixed (D3D11_INPUT_ELEMENT_DESC* pInputElementDescs2 = &pInputElementDescs.GetPinnableReference())
			{
				// Span lengths are never negative, so the cast to uint keeps the value exactly.
				CreateInputLayout((D3D11_INPUT_ELEMENT_DESC*)pInputElementDescs2, (uint)pInputElementDescs.Length, pShaderBytecodeWithInputSignature, BytecodeLength, ppInputLayout);
			}
		}

		/// <summary>
		/// Slot CreateInputLayout_12. The element pointer and NumElements arrive as separate
		/// arguments and are forwarded together in the same order, along with the bytecode blob and
		/// its length.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateInputLayout(ID3D11Device4* pThis, D3D11_INPUT_ELEMENT_DESC* pInputElementDescs, uint NumElements, void* pShaderBytecodeWithInputSignature, nuint BytecodeLength, [global::System.Runtime.InteropServices.Optional] ID3D11InputLayout** ppInputLayout)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateInputLayout(pInputElementDescs, NumElements, pShaderBytecodeWithInputSignature, BytecodeLength, ppInputLayout);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot CreateVertexShader_13. BytecodeLength is a pointer-sized nuint, so it matches the
		/// native size type in both 32-bit and 64-bit processes. The bytecode pointer, length,
		/// optional class linkage and optional output pointer are forwarded unchanged.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateVertexShader(ID3D11Device4* pThis, void* pShaderBytecode, nuint BytecodeLength, [global::System.Runtime.InteropServices.Optional] ID3D11ClassLinkage* pClassLinkage, [global::System.Runtime.InteropServices.Optional] ID3D11VertexShader** ppVertexShader)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateVertexShader(pShaderBytecode, BytecodeLength, pClassLinkage, ppVertexShader);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot CreateGeometryShader_14, identical in shape to the vertex-shader slot except for
		/// the output type ID3D11GeometryShader.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateGeometryShader(ID3D11Device4* pThis, void* pShaderBytecode, nuint BytecodeLength, [global::System.Runtime.InteropServices.Optional] ID3D11ClassLinkage* pClassLinkage, [global::System.Runtime.InteropServices.Optional] ID3D11GeometryShader** ppGeometryShader)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateGeometryShader(pShaderBytecode, BytecodeLength, pClassLinkage, ppGeometryShader);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Converts both spans to pointer-and-count pairs: the declaration span gives
		/// pSODeclaration and NumEntries, and the strides span gives pBufferStrides and NumStrides.
		/// With 4 declaration entries and 2 strides, the pointer overload receives counts 4 and 2.
		/// Bytecode, RasterizedStream, the class linkage and the output pass through unchanged.
		/// </summary>
		internal void CreateGeometryShaderWithStreamOutput(void* pShaderBytecode, nuint BytecodeLength, global::System.ReadOnlySpan<D3D11_SO_DECLARATION_ENTRY> pSODeclaration, global::System.ReadOnlySpan<uint> pBufferStrides, uint RasterizedStream, ID3D11ClassLinkage* pClassLinkage, ID3D11GeometryShader** ppGeometryShader)
		{
			// Strides are pinned first, then declarations. Both stay pinned until the inner call
			// returns, and an empty span on either side becomes a null pointer with a count of 0.
			fixed (uint* pBufferStrides2 = &pBufferStrides.GetPinnableReference())
			{
				fixed (D3D11_SO_DECLARATION_ENTRY* pSODeclaration2 = &pSODeclaration.GetPinnableReference())
				{
					// Each pointer is followed directly by its own count, and the argument order
					// here follows the pointer overload's parameter order.
					CreateGeometryShaderWithStreamOutput(pShaderBytecode, BytecodeLength, (D3D11_SO_DECLARATION_ENTRY*)pSODeclaration2, (uint)pSODeclaration.Length, pBufferStrides2, (uint)pBufferStrides.Length, RasterizedStream, pClassLinkage, ppGeometryShader);
				}
			}
		}

		/// <summary>
		/// Slot CreateGeometryShaderWithStreamOutput_15, which takes nine arguments after pThis.
		/// They are forwarded in the order received, keeping each pointer beside its count so the
		/// implementation sees the same pairs the caller built.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateGeometryShaderWithStreamOutput(ID3D11Device4* pThis, void* pShaderBytecode, nuint BytecodeLength, [global::System.Runtime.InteropServices.Optional] D3D11_SO_DECLARATION_ENTRY* pSODeclaration, uint NumEntries, [global::System.Runtime.InteropServices.Optional] uint* pBufferStrides, uint NumStrides, uint RasterizedStream, [global::System.Runtime.InteropServices.Optional] ID3D11ClassLinkage* pClassLinkage, [global::System.Runtime.InteropServices.Optional] ID3D11GeometryShader** ppGeometryShader)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateGeometryShaderWithStreamOutput(pShaderBytecode, BytecodeLength, pSODeclaration, NumEntries, pBufferStrides, NumStrides, RasterizedStream, pClassLinkage, ppGeometryShader);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot CreatePixelShader_16. It comes after the stream-output slot, so the pixel, hull,
		/// domain and compute shader creators occupy slots 16 through 19.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreatePixelShader(ID3D11Device4* pThis, void* pShaderBytecode, nuint BytecodeLength, [global::System.Runtime.InteropServices.Optional] ID3D11ClassLinkage* pClassLinkage, [global::System.Runtime.InteropServices.Optional] ID3D11PixelShader** ppPixelShader)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreatePixelShader(pShaderBytecode, BytecodeLength, pClassLinkage, ppPixelShader);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot CreateHullShader_17. It forwards the same four arguments as the other shader
		/// creators, with ID3D11HullShader** as the output.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateHullShader(ID3D11Device4* pThis, void* pShaderBytecode, nuint BytecodeLength, [global::System.Runtime.InteropServices.Optional] ID3D11ClassLinkage* pClassLinkage, [global::System.Runtime.InteropServices.Optional] ID3D11HullShader** ppHullShader)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateHullShader(pShaderBytecode, BytecodeLength, pClassLinkage, ppHullShader);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot CreateDomainShader_18. A failed unwrap returns before the bytecode pointer is ever
		/// handed to the implementation.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateDomainShader(ID3D11Device4* pThis, void* pShaderBytecode, nuint BytecodeLength, [global::System.Runtime.InteropServices.Optional] ID3D11ClassLinkage* pClassLinkage, [global::System.Runtime.InteropServices.Optional] ID3D11DomainShader** ppDomainShader)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateDomainShader(pShaderBytecode, BytecodeLength, pClassLinkage, ppDomainShader);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot CreateComputeShader_19, the last of the shader creators that take bytecode, its
		/// length, an optional class linkage and an optional output.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateComputeShader(ID3D11Device4* pThis, void* pShaderBytecode, nuint BytecodeLength, [global::System.Runtime.InteropServices.Optional] ID3D11ClassLinkage* pClassLinkage, [global::System.Runtime.InteropServices.Optional] ID3D11ComputeShader** ppComputeShader)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateComputeShader(pShaderBytecode, BytecodeLength, pClassLinkage, ppComputeShader);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot CreateClassLinkage_20, the only create slot with no input besides its output
		/// pointer. ppLinkage is forwarded so the implementation can write the new linkage object
		/// into it.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateClassLinkage(ID3D11Device4* pThis, ID3D11ClassLinkage** ppLinkage)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateClassLinkage(ppLinkage);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Accepts the blend description by readonly reference so a caller can pass a local struct
		/// directly. Priority 1 makes this overload win when a call also fits the raw-pointer form.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void CreateBlendState(in D3D11_BLEND_DESC pBlendStateDesc, ID3D11BlendState** ppBlendState)
		{
			// Pinning yields the address of the caller's struct for the duration of the call; the
			// cast that follows only restates the pointer's type.
			fixed (D3D11_BLEND_DESC* pBlendStateDesc2 = &pBlendStateDesc)
			{
				CreateBlendState((D3D11_BLEND_DESC*)pBlendStateDesc2, ppBlendState);
			}
		}

		/// <summary>
		/// Slot CreateBlendState_21. The description pointer and the optional output pointer go to
		/// the implementation as received.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateBlendState(ID3D11Device4* pThis, D3D11_BLEND_DESC* pBlendStateDesc, [global::System.Runtime.InteropServices.Optional] ID3D11BlendState** ppBlendState)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateBlendState(pBlendStateDesc, ppBlendState);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Uses the same readonly-reference-to-pointer pinning as CreateBlendState, here for a
		/// D3D11_DEPTH_STENCIL_DESC. The pointer lives only inside the fixed block.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void CreateDepthStencilState(in D3D11_DEPTH_STENCIL_DESC pDepthStencilDesc, ID3D11DepthStencilState** ppDepthStencilState)
		{
			fixed (D3D11_DEPTH_STENCIL_DESC* pDepthStencilDesc2 = &pDepthStencilDesc)
			{
				CreateDepthStencilState((D3D11_DEPTH_STENCIL_DESC*)pDepthStencilDesc2, ppDepthStencilState);
			}
		}

		/// <summary>
		/// Slot CreateDepthStencilState_22. It returns one of three results: the unwrap failure,
		/// the implementation's result, or a thrown exception's HResult.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateDepthStencilState(ID3D11Device4* pThis, D3D11_DEPTH_STENCIL_DESC* pDepthStencilDesc, [global::System.Runtime.InteropServices.Optional] ID3D11DepthStencilState** ppDepthStencilState)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateDepthStencilState(pDepthStencilDesc, ppDepthStencilState);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Pins a D3D11_RASTERIZER_DESC held by readonly reference and hands its address to the
		/// pointer overload.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void CreateRasterizerState(in D3D11_RASTERIZER_DESC pRasterizerDesc, ID3D11RasterizerState** ppRasterizerState)
		{
			fixed (D3D11_RASTERIZER_DESC* pRasterizerDesc2 = &pRasterizerDesc)
			{
				CreateRasterizerState((D3D11_RASTERIZER_DESC*)pRasterizerDesc2, ppRasterizerState);
			}
		}

		/// <summary>
		/// Slot CreateRasterizerState_23. The later CreateRasterizerState1 and
		/// CreateRasterizerState2 slots follow the same pattern with newer description types.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateRasterizerState(ID3D11Device4* pThis, D3D11_RASTERIZER_DESC* pRasterizerDesc, [global::System.Runtime.InteropServices.Optional] ID3D11RasterizerState** ppRasterizerState)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateRasterizerState(pRasterizerDesc, ppRasterizerState);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Pins the sampler description for the length of the call and forwards the output pointer
		/// untouched.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void CreateSamplerState(in D3D11_SAMPLER_DESC pSamplerDesc, ID3D11SamplerState** ppSamplerState)
		{
			fixed (D3D11_SAMPLER_DESC* pSamplerDesc2 = &pSamplerDesc)
			{
				CreateSamplerState((D3D11_SAMPLER_DESC*)pSamplerDesc2, ppSamplerState);
			}
		}

		/// <summary>
		/// Slot CreateSamplerState_24, which forwards the description and the optional output
		/// pointer.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateSamplerState(ID3D11Device4* pThis, D3D11_SAMPLER_DESC* pSamplerDesc, [global::System.Runtime.InteropServices.Optional] ID3D11SamplerState** ppSamplerState)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateSamplerState(pSamplerDesc, ppSamplerState);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Pins a D3D11_QUERY_DESC passed by readonly reference; CreatePredicate below takes the
		/// same description type.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void CreateQuery(in D3D11_QUERY_DESC pQueryDesc, ID3D11Query** ppQuery)
		{
			fixed (D3D11_QUERY_DESC* pQueryDesc2 = &pQueryDesc)
			{
				CreateQuery((D3D11_QUERY_DESC*)pQueryDesc2, ppQuery);
			}
		}

		/// <summary>
		/// Slot CreateQuery_25. The query description and the optional output pointer are forwarded
		/// as received.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateQuery(ID3D11Device4* pThis, D3D11_QUERY_DESC* pQueryDesc, [global::System.Runtime.InteropServices.Optional] ID3D11Query** ppQuery)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateQuery(pQueryDesc, ppQuery);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Takes the same D3D11_QUERY_DESC as CreateQuery but asks for an ID3D11Predicate, so the
		/// description type alone does not tell which creator was called.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void CreatePredicate(in D3D11_QUERY_DESC pPredicateDesc, ID3D11Predicate** ppPredicate)
		{
			fixed (D3D11_QUERY_DESC* pPredicateDesc2 = &pPredicateDesc)
			{
				CreatePredicate((D3D11_QUERY_DESC*)pPredicateDesc2, ppPredicate);
			}
		}

		/// <summary>
		/// Slot CreatePredicate_26, directly after the query slot and with the same description
		/// type.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreatePredicate(ID3D11Device4* pThis, D3D11_QUERY_DESC* pPredicateDesc, [global::System.Runtime.InteropServices.Optional] ID3D11Predicate** ppPredicate)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreatePredicate(pPredicateDesc, ppPredicate);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Pins a D3D11_COUNTER_DESC for the pointer overload; CheckCounter further down takes the
		/// same description type as input.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void CreateCounter(in D3D11_COUNTER_DESC pCounterDesc, ID3D11Counter** ppCounter)
		{
			fixed (D3D11_COUNTER_DESC* pCounterDesc2 = &pCounterDesc)
			{
				CreateCounter((D3D11_COUNTER_DESC*)pCounterDesc2, ppCounter);
			}
		}

		/// <summary>
		/// Slot CreateCounter_27, which forwards the counter description and the optional output.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateCounter(ID3D11Device4* pThis, D3D11_COUNTER_DESC* pCounterDesc, [global::System.Runtime.InteropServices.Optional] ID3D11Counter** ppCounter)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateCounter(pCounterDesc, ppCounter);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot CreateDeferredContext_28. ContextFlags is a uint that this code never examines; the
		/// implementation writes the new context through ppDeferredContext.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateDeferredContext(ID3D11Device4* pThis, uint ContextFlags, [global::System.Runtime.InteropServices.Optional] ID3D11DeviceContext** ppDeferredContext)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateDeferredContext(ContextFlags, ppDeferredContext);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Leases a SafeHandle for exactly the duration of the native call. The handle's reference
		/// count is raised, its raw value is passed, and the count is lowered again in finally even
		/// if the call throws. ppResource stays a raw void** and is passed through.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void OpenSharedResource(global::System.Runtime.InteropServices.SafeHandle hResource, in global::System.Guid ReturnedInterface, void** ppResource)
		{
			// Tracks whether the reference was actually taken, so finally releases only what
			// DangerousAddRef added. It stays false on the null path.
			bool hResource_gotRef = false;
			try
			{
				fixed (global::System.Guid* ReturnedInterface2 = &ReturnedInterface)
				{
					global::Windows.Win32.Foundation.HANDLE __hResource_local;
					if (hResource is object)
					{
						// DangerousAddRef sets the flag to true only after the count is raised, so
						// the handle can't be closed while its raw value is in use here.
						hResource.DangerousAddRef(ref hResource_gotRef);
						// The raw value is read only after the reference is held, which keeps it
						// valid until the matching release.
						__hResource_local = (global::Windows.Win32.Foundation.HANDLE)hResource.DangerousGetHandle();
					}
					else
					{
						// A null SafeHandle fails before any native call, and with the flag still
						// false the finally block releases nothing. For example, passing null
						// throws ArgumentNullException naming hResource.
						throw new global::System.ArgumentNullException(nameof(hResource));
					}
					// The return sits inside fixed so the GUID stays pinned for the whole call,
					// and finally still runs afterwards.
					OpenSharedResource(__hResource_local, (global::System.Guid*)ReturnedInterface2, ppResource);
					return;
				}
			}
			finally
			{
				// Balances the earlier DangerousAddRef on both normal return and exception; a
				// skipped release would leave the handle's count raised.
				if (hResource_gotRef)
					hResource.DangerousRelease();
			}
		}

		/// <summary>
		/// Slot OpenSharedResource_29. Here the handle arrives as a raw HANDLE value with no
		/// SafeHandle around it, so keeping it open during the call is up to the native caller.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT OpenSharedResource(ID3D11Device4* pThis, global::Windows.Win32.Foundation.HANDLE hResource, global::System.Guid* ReturnedInterface, [global::System.Runtime.InteropServices.Optional] void** ppResource)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.OpenSharedResource(hResource, ReturnedInterface, ppResource);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Exposes the format-support flags as an out uint. Pinning the out variable lets the
		/// native side write straight into the caller's storage.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void CheckFormatSupport(global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format, out uint pFormatSupport)
		{
			fixed (uint* pFormatSupport2 = &pFormatSupport)
			{
				CheckFormatSupport(Format, pFormatSupport2);
			}
		}

		/// <summary>
		/// Slot CheckFormatSupport_30. Format and the output pointer go to the implementation
		/// unchanged, and its HRESULT is returned as is.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CheckFormatSupport(ID3D11Device4* pThis, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format, uint* pFormatSupport)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CheckFormatSupport(Format, pFormatSupport);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Uses the same out-pinning as CheckFormatSupport for the quality-level count; Format and
		/// SampleCount pass through as values.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void CheckMultisampleQualityLevels(global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format, uint SampleCount, out uint pNumQualityLevels)
		{
			fixed (uint* pNumQualityLevels2 = &pNumQualityLevels)
			{
				CheckMultisampleQualityLevels(Format, SampleCount, pNumQualityLevels2);
			}
		}

		/// <summary>
		/// Slot CheckMultisampleQualityLevels_31. The variant that also takes Flags sits much
		/// later, at slot 54.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CheckMultisampleQualityLevels(ID3D11Device4* pThis, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format, uint SampleCount, uint* pNumQualityLevels)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CheckMultisampleQualityLevels(Format, SampleCount, pNumQualityLevels);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Pins a caller-owned D3D11_COUNTER_INFO so the pointer overload can fill it in place.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void CheckCounterInfo(out D3D11_COUNTER_INFO pCounterInfo)
		{
			fixed (D3D11_COUNTER_INFO* pCounterInfo2 = &pCounterInfo)
			{
				CheckCounterInfo(pCounterInfo2);
			}
		}

		/// <summary>
		/// Slot CheckCounterInfo_32 returns nothing, so this entry point has no channel for errors.
		/// A failed unwrap and any exception from the implementation both end in
		/// Environment.FailFast, which terminates the process rather than returning to the native
		/// caller.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static void CheckCounterInfo(ID3D11Device4* pThis, D3D11_COUNTER_INFO* pCounterInfo)
		{
			// A thrown exception can't cross the unmanaged boundary; failfast instead.
			try
			{
				// ThrowOnFailure turns a failed unwrap into an exception, which the catch then
				// turns into termination, so the implementation is never called on an unresolved
				// pThis.
				ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance).ThrowOnFailure();
				__pComInstance.CheckCounterInfo(pCounterInfo);
			}
			catch (global::System.Exception __ex)
			{
				// FailFast ends the process at once, logging this message with the exception,
				// without running pending finally blocks or finalizers.
				global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex);
				// Never reached, because FailFast does not return.
				throw;
			}
		}

		/// <summary>
		/// Pins the description and the two values it outputs, the counter type and the
		/// active-counter count. The three string buffers and their length pointers pass through
		/// untouched as raw pointers, in name, units, description order.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void CheckCounter(in D3D11_COUNTER_DESC pDesc, out D3D11_COUNTER_TYPE pType, out uint pActiveCounters, global::Windows.Win32.Foundation.PSTR szName, uint* pNameLength, global::Windows.Win32.Foundation.PSTR szUnits, uint* pUnitsLength, global::Windows.Win32.Foundation.PSTR szDescription, uint* pDescriptionLength)
		{
			// The pins nest so that all three addresses stay valid until the innermost call
			// returns; their order does not affect the call.
			fixed (uint* pActiveCounters2 = &pActiveCounters)
			{
				fixed (D3D11_COUNTER_TYPE* pType2 = &pType)
				{
					fixed (D3D11_COUNTER_DESC* pDesc2 = &pDesc)
					{
						CheckCounter((D3D11_COUNTER_DESC*)pDesc2, pType2, pActiveCounters2, szName, pNameLength, szUnits, pUnitsLength, szDescription, pDescriptionLength);
					}
				}
			}
		}

		/// <summary>
		/// Slot CheckCounter_33, which forwards nine arguments after pThis in order. The length
		/// pointers are optional, and this code never reads the PSTR buffers.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CheckCounter(ID3D11Device4* pThis, D3D11_COUNTER_DESC* pDesc, D3D11_COUNTER_TYPE* pType, uint* pActiveCounters, global::Windows.Win32.Foundation.PSTR szName, [global::System.Runtime.InteropServices.Optional] uint* pNameLength, global::Windows.Win32.Foundation.PSTR szUnits, [global::System.Runtime.InteropServices.Optional] uint* pUnitsLength, global::Windows.Win32.Foundation.PSTR szDescription, [global::System.Runtime.InteropServices.Optional] uint* pDescriptionLength)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CheckCounter(pDesc, pType, pActiveCounters, szName, pNameLength, szUnits, pUnitsLength, szDescription, pDescriptionLength);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot CheckFeatureSupport_34. Feature, the untyped buffer and its byte size are forwarded
		/// together without being examined here, so the implementation receives the size alongside
		/// the buffer it describes.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CheckFeatureSupport(ID3D11Device4* pThis, D3D11_FEATURE Feature, void* pFeatureSupportData, uint FeatureSupportDataSize)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CheckFeatureSupport(Feature, pFeatureSupportData, FeatureSupportDataSize);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Reads private data stored under a GUID key. The size is passed by reference so the
		/// callee can read it and write back a new value. ThrowOnFailure turns a failing HRESULT
		/// into an exception, so the caller gets an exception instead of a code.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void GetPrivateData(in global::System.Guid guid, ref uint pDataSize, void* pData)
		{
			fixed (uint* pDataSize2 = &pDataSize)
			{
				fixed (global::System.Guid* guid2 = &guid)
				{
					GetPrivateData((global::System.Guid*)guid2, pDataSize2, pData).ThrowOnFailure();
				}
			}
		}

		/// <summary>
		/// Slot GetPrivateData_35. The GUID, the size pointer and the optional data pointer go to
		/// the implementation as received.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT GetPrivateData(ID3D11Device4* pThis, global::System.Guid* guid, uint* pDataSize, [global::System.Runtime.InteropServices.Optional] void* pData)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.GetPrivateData(guid, pDataSize, pData);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Stores bytes under a GUID key. The key is pinned, while DataSize and pData travel
		/// together as a value and a raw pointer.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void SetPrivateData(in global::System.Guid guid, uint DataSize, void* pData)
		{
			fixed (global::System.Guid* guid2 = &guid)
			{
				SetPrivateData((global::System.Guid*)guid2, DataSize, pData);
			}
		}

		/// <summary>
		/// Slot SetPrivateData_36. pData is optional, so a null pointer reaches the implementation
		/// unchanged together with DataSize.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT SetPrivateData(ID3D11Device4* pThis, global::System.Guid* guid, uint DataSize, [global::System.Runtime.InteropServices.Optional] void* pData)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.SetPrivateData(guid, DataSize, pData);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Stores a COM interface pointer under a GUID key instead of raw bytes. Only the key needs
		/// pinning, because pData is already a pointer.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void SetPrivateDataInterface(in global::System.Guid guid, global::Windows.Win32.System.Com.IUnknown* pData)
		{
			fixed (global::System.Guid* guid2 = &guid)
			{
				SetPrivateDataInterface((global::System.Guid*)guid2, pData);
			}
		}

		/// <summary>
		/// Slot SetPrivateDataInterface_37, which forwards the key and the optional IUnknown
		/// pointer.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(ID3D11Device4* pThis, global::System.Guid* guid, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.System.Com.IUnknown* pData)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.SetPrivateDataInterface(guid, pData);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot GetFeatureLevel_38 returns a D3D_FEATURE_LEVEL rather than an HRESULT, so no value
		/// could signal an error. A failed unwrap or an exception ends in FailFast instead.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL GetFeatureLevel(ID3D11Device4* pThis)
		{
			try
			{
				ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance).ThrowOnFailure();
				return __pComInstance.GetFeatureLevel();
			}
			catch (global::System.Exception __ex)
			{
				global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex);
				// FailFast never returns; the rethrow gives this value-returning catch block the
				// ending the language requires, since every path must return or throw.
				throw;
			}
		}

		/// <summary>
		/// Slot GetCreationFlags_39 returns the flags as a plain uint. With no error value
		/// available, failures take the same FailFast path as GetFeatureLevel.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static uint GetCreationFlags(ID3D11Device4* pThis)
		{
			try
			{
				ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance).ThrowOnFailure();
				return __pComInstance.GetCreationFlags();
			}
			catch (global::System.Exception __ex)
			{
				global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex);
				throw;
			}
		}

		/// <summary>
		/// Slot GetDeviceRemovedReason_40. Here the HRESULT is the result itself, so an unwrap
		/// failure or a thrown exception's HResult reaches the caller on the same channel as the
		/// implementation's answer.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT GetDeviceRemovedReason(ID3D11Device4* pThis)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.GetDeviceRemovedReason();
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot GetImmediateContext_41 returns nothing. The implementation writes the context
		/// through ppImmediateContext, and every failure ends the process through FailFast.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static void GetImmediateContext(ID3D11Device4* pThis, ID3D11DeviceContext** ppImmediateContext)
		{
			// A thrown exception can't cross the unmanaged boundary; failfast instead.
			try
			{
				ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance).ThrowOnFailure();
				__pComInstance.GetImmediateContext(ppImmediateContext);
			}
			catch (global::System.Exception __ex)
			{
				global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex);
				throw;
			}
		}

		/// <summary>
		/// Slot SetExceptionMode_42. It forwards RaiseFlags as an uninterpreted uint and returns
		/// the implementation's HRESULT.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT SetExceptionMode(ID3D11Device4* pThis, uint RaiseFlags)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.SetExceptionMode(RaiseFlags);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot GetExceptionMode_43. Like GetCreationFlags it returns a bare uint, so errors can
		/// only end in FailFast.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static uint GetExceptionMode(ID3D11Device4* pThis)
		{
			try
			{
				ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance).ThrowOnFailure();
				return __pComInstance.GetExceptionMode();
			}
			catch (global::System.Exception __ex)
			{
				global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex);
				throw;
			}
		}

		/// <summary>
		/// Slot GetImmediateContext1_44. Slots 41, 44, 51 and 62 hand out the immediate context as
		/// successively newer interfaces, each through a void slot that fails fast.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static void GetImmediateContext1(ID3D11Device4* pThis, ID3D11DeviceContext1** ppImmediateContext)
		{
			// A thrown exception can't cross the unmanaged boundary; failfast instead.
			try
			{
				ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance).ThrowOnFailure();
				__pComInstance.GetImmediateContext1(ppImmediateContext);
			}
			catch (global::System.Exception __ex)
			{
				global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex);
				throw;
			}
		}

		/// <summary>
		/// Slot CreateDeferredContext1_45, identical to CreateDeferredContext except that the
		/// output is an ID3D11DeviceContext1**. The later 2 and 3 variants follow the same pattern.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateDeferredContext1(ID3D11Device4* pThis, uint ContextFlags, [global::System.Runtime.InteropServices.Optional] ID3D11DeviceContext1** ppDeferredContext)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateDeferredContext1(ContextFlags, ppDeferredContext);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Pins a D3D11_BLEND_DESC1 passed by readonly reference; this variant creates an
		/// ID3D11BlendState1.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void CreateBlendState1(in D3D11_BLEND_DESC1 pBlendStateDesc, ID3D11BlendState1** ppBlendState)
		{
			fixed (D3D11_BLEND_DESC1* pBlendStateDesc2 = &pBlendStateDesc)
			{
				CreateBlendState1((D3D11_BLEND_DESC1*)pBlendStateDesc2, ppBlendState);
			}
		}

		/// <summary>
		/// Slot CreateBlendState1_46. The description and the optional output go to the
		/// implementation as received.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateBlendState1(ID3D11Device4* pThis, D3D11_BLEND_DESC1* pBlendStateDesc, [global::System.Runtime.InteropServices.Optional] ID3D11BlendState1** ppBlendState)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateBlendState1(pBlendStateDesc, ppBlendState);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Pins a D3D11_RASTERIZER_DESC1 for the pointer overload that creates an
		/// ID3D11RasterizerState1.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void CreateRasterizerState1(in D3D11_RASTERIZER_DESC1 pRasterizerDesc, ID3D11RasterizerState1** ppRasterizerState)
		{
			fixed (D3D11_RASTERIZER_DESC1* pRasterizerDesc2 = &pRasterizerDesc)
			{
				CreateRasterizerState1((D3D11_RASTERIZER_DESC1*)pRasterizerDesc2, ppRasterizerState);
			}
		}

		/// <summary>
		/// Slot CreateRasterizerState1_47, with the same forwarding as the earlier rasterizer slot
		/// but a newer description type.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateRasterizerState1(ID3D11Device4* pThis, D3D11_RASTERIZER_DESC1* pRasterizerDesc, [global::System.Runtime.InteropServices.Optional] ID3D11RasterizerState1** ppRasterizerState)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateRasterizerState1(pRasterizerDesc, ppRasterizerState);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Turns the feature-level span into a pointer plus a FeatureLevels count (2 levels give
		/// the address of the first and a count of 2) and pins EmulatedInterface. Flags and
		/// SDKVersion pass as values. pChosenFeatureLevel and ppContextState stay raw pointers that
		/// the callee can write through.
		/// </summary>
		internal void CreateDeviceContextState(uint Flags, global::System.ReadOnlySpan<global::Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL> pFeatureLevels, uint SDKVersion, in global::System.Guid EmulatedInterface, global::Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL* pChosenFeatureLevel, ID3DDeviceContextState** ppContextState)
		{
			// The GUID is pinned in the outer block and the feature levels in the inner one, so
			// both addresses remain valid for the whole inner call. An empty span pins to null
			// with a count of 0.
			fixed (global::System.Guid* EmulatedInterface2 = &EmulatedInterface)
			{
				fixed (global::Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL* pFeatureLevels2 = &pFeatureLevels.GetPinnableReference())
				{
					CreateDeviceContextState(Flags, (global::Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL*)pFeatureLevels2, (uint)pFeatureLevels.Length, SDKVersion, (global::System.Guid*)EmulatedInterface2, pChosenFeatureLevel, ppContextState);
				}
			}
		}

		/// <summary>
		/// Slot CreateDeviceContextState_48, which forwards seven arguments after pThis in order.
		/// The last two, both outputs, are optional and may be null.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateDeviceContextState(ID3D11Device4* pThis, uint Flags, global::Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL* pFeatureLevels, uint FeatureLevels, uint SDKVersion, global::System.Guid* EmulatedInterface, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL* pChosenFeatureLevel, [global::System.Runtime.InteropServices.Optional] ID3DDeviceContextState** ppContextState)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateDeviceContextState(Flags, pFeatureLevels, FeatureLevels, SDKVersion, EmulatedInterface, pChosenFeatureLevel, ppContextState);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Uses the same SafeHandle lease as OpenSharedResource, with one extra step: the out
		/// variable is pinned so the opened interface pointer lands directly in the caller's
		/// ppResource.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void OpenSharedResource1(global::System.Runtime.InteropServices.SafeHandle hResource, in global::System.Guid returnedInterface, out void* ppResource)
		{
			bool hResource_gotRef = false;
			try
			{
				// Pins the out pointer first. The two later pins and the lease all complete inside
				// it, so the write-back target stays fixed through the call.
				fixed (void** ppResource2 = &ppResource)
				{
					fixed (global::System.Guid* returnedInterface2 = &returnedInterface)
					{
						global::Windows.Win32.Foundation.HANDLE __hResource_local;
						if (hResource is object)
						{
							// The count is raised before the raw value is read, so a concurrent
							// close cannot invalidate the HANDLE passed below.
							hResource.DangerousAddRef(ref hResource_gotRef);
							__hResource_local = (global::Windows.Win32.Foundation.HANDLE)hResource.DangerousGetHandle();
						}
						else
						{
							// A null handle throws ArgumentNullException before any native code
							// runs, and finally then finds nothing to release.
							throw new global::System.ArgumentNullException(nameof(hResource));
						}
						OpenSharedResource1(__hResource_local, (global::System.Guid*)returnedInterface2, ppResource2);
						return;
					}
				}
			}
			finally
			{
				// Runs on every exit, normal or thrown, releasing the reference once
				// DangerousAddRef has succeeded.
				if (hResource_gotRef)
					hResource.DangerousRelease();
			}
		}

		/// <summary>
		/// Slot OpenSharedResource1_49. Unlike slot 29, its output pointer carries no Optional
		/// attribute. All three arguments are forwarded as received.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT OpenSharedResource1(ID3D11Device4* pThis, global::Windows.Win32.Foundation.HANDLE hResource, global::System.Guid* returnedInterface, void** ppResource)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.OpenSharedResource1(hResource, returnedInterface, ppResource);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Opens a shared resource by name. The string, the requested interface GUID and the out
		/// pointer are pinned, and dwDesiredAccess passes as a value. Because .NET strings are
		/// stored with a trailing null character, the pinned pointer is a valid zero-terminated
		/// wide string for PCWSTR.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void OpenSharedResourceByName(string? lpName, uint dwDesiredAccess, in global::System.Guid returnedInterface, out void* ppResource)
		{
			fixed (void** ppResource2 = &ppResource)
			{
				fixed (global::System.Guid* returnedInterface2 = &returnedInterface)
				{
					// Pinning a null string gives a null pointer, so a null lpName reaches the
					// native call as a null PCWSTR instead of throwing.
					fixed (char* lpName3 = lpName)
					{
						OpenSharedResourceByName((global::Windows.Win32.Foundation.PCWSTR)lpName3, dwDesiredAccess, (global::System.Guid*)returnedInterface2, ppResource2);
					}
				}
			}
		}

		/// <summary>
		/// Slot OpenSharedResourceByName_50. The name arrives as a raw wide-string pointer and,
		/// like the other arguments, goes to the implementation without inspection.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT OpenSharedResourceByName(ID3D11Device4* pThis, global::Windows.Win32.Foundation.PCWSTR lpName, uint dwDesiredAccess, global::System.Guid* returnedInterface, void** ppResource)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.OpenSharedResourceByName(lpName, dwDesiredAccess, returnedInterface, ppResource);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot GetImmediateContext2_51, a void slot that hands out an ID3D11DeviceContext2;
		/// failures end in FailFast.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static void GetImmediateContext2(ID3D11Device4* pThis, ID3D11DeviceContext2** ppImmediateContext)
		{
			// A thrown exception can't cross the unmanaged boundary; failfast instead.
			try
			{
				ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance).ThrowOnFailure();
				__pComInstance.GetImmediateContext2(ppImmediateContext);
			}
			catch (global::System.Exception __ex)
			{
				global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex);
				throw;
			}
		}

		/// <summary>
		/// Slot CreateDeferredContext2_52, which forwards ContextFlags and the optional
		/// ID3D11DeviceContext2** output.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateDeferredContext2(ID3D11Device4* pThis, uint ContextFlags, [global::System.Runtime.InteropServices.Optional] ID3D11DeviceContext2** ppDeferredContext)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateDeferredContext2(ContextFlags, ppDeferredContext);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot GetResourceTiling_53 returns nothing, so all results come back through its pointer
		/// arguments. These are the optional counts and descriptions, plus the tiling array
		/// starting at index FirstSubresourceTilingToGet. Any failure ends in FailFast.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static void GetResourceTiling(ID3D11Device4* pThis, ID3D11Resource* pTiledResource, [global::System.Runtime.InteropServices.Optional] uint* pNumTilesForEntireResource, [global::System.Runtime.InteropServices.Optional] D3D11_PACKED_MIP_DESC* pPackedMipDesc, [global::System.Runtime.InteropServices.Optional] D3D11_TILE_SHAPE* pStandardTileShapeForNonPackedMips, [global::System.Runtime.InteropServices.Optional] uint* pNumSubresourceTilings, uint FirstSubresourceTilingToGet, D3D11_SUBRESOURCE_TILING* pSubresourceTilingsForNonPackedMips)
		{
			// A thrown exception can't cross the unmanaged boundary; failfast instead.
			try
			{
				ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance).ThrowOnFailure();
				__pComInstance.GetResourceTiling(pTiledResource, pNumTilesForEntireResource, pPackedMipDesc, pStandardTileShapeForNonPackedMips, pNumSubresourceTilings, FirstSubresourceTilingToGet, pSubresourceTilingsForNonPackedMips);
			}
			catch (global::System.Exception __ex)
			{
				global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex);
				throw;
			}
		}

		/// <summary>
		/// Adds a Flags argument to CheckMultisampleQualityLevels; the count is still returned by
		/// pinning the caller's out variable.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void CheckMultisampleQualityLevels1(global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format, uint SampleCount, uint Flags, out uint pNumQualityLevels)
		{
			fixed (uint* pNumQualityLevels2 = &pNumQualityLevels)
			{
				CheckMultisampleQualityLevels1(Format, SampleCount, Flags, pNumQualityLevels2);
			}
		}

		/// <summary>
		/// Slot CheckMultisampleQualityLevels1_54, which forwards Format, SampleCount, Flags and
		/// the output pointer.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CheckMultisampleQualityLevels1(ID3D11Device4* pThis, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format, uint SampleCount, uint Flags, uint* pNumQualityLevels)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CheckMultisampleQualityLevels1(Format, SampleCount, Flags, pNumQualityLevels);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot CreateTexture2D1_55. It has the same shape as CreateTexture2D but takes a
		/// D3D11_TEXTURE2D_DESC1 input and produces an ID3D11Texture2D1 output.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateTexture2D1(ID3D11Device4* pThis, D3D11_TEXTURE2D_DESC1* pDesc1, [global::System.Runtime.InteropServices.Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [global::System.Runtime.InteropServices.Optional] ID3D11Texture2D1** ppTexture2D)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateTexture2D1(pDesc1, pInitialData, ppTexture2D);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot CreateTexture3D1_56, the three-dimensional counterpart using D3D11_TEXTURE3D_DESC1
		/// and ID3D11Texture3D1.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateTexture3D1(ID3D11Device4* pThis, D3D11_TEXTURE3D_DESC1* pDesc1, [global::System.Runtime.InteropServices.Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [global::System.Runtime.InteropServices.Optional] ID3D11Texture3D1** ppTexture3D)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateTexture3D1(pDesc1, pInitialData, ppTexture3D);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Pins a D3D11_RASTERIZER_DESC2 for the pointer overload that yields an
		/// ID3D11RasterizerState2, the third rasterizer-state variant.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void CreateRasterizerState2(in D3D11_RASTERIZER_DESC2 pRasterizerDesc, ID3D11RasterizerState2** ppRasterizerState)
		{
			fixed (D3D11_RASTERIZER_DESC2* pRasterizerDesc2 = &pRasterizerDesc)
			{
				CreateRasterizerState2((D3D11_RASTERIZER_DESC2*)pRasterizerDesc2, ppRasterizerState);
			}
		}

		/// <summary>
		/// Slot CreateRasterizerState2_57, which forwards the newest rasterizer description and the
		/// optional output pointer.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateRasterizerState2(ID3D11Device4* pThis, D3D11_RASTERIZER_DESC2* pRasterizerDesc, [global::System.Runtime.InteropServices.Optional] ID3D11RasterizerState2** ppRasterizerState)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateRasterizerState2(pRasterizerDesc, ppRasterizerState);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot CreateShaderResourceView1_58. It takes a newer description type,
		/// D3D11_SHADER_RESOURCE_VIEW_DESC1, which is still optional, and produces a newer view
		/// type.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateShaderResourceView1(ID3D11Device4* pThis, ID3D11Resource* pResource, [global::System.Runtime.InteropServices.Optional] D3D11_SHADER_RESOURCE_VIEW_DESC1* pDesc1, [global::System.Runtime.InteropServices.Optional] ID3D11ShaderResourceView1** ppSRView1)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateShaderResourceView1(pResource, pDesc1, ppSRView1);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot CreateUnorderedAccessView1_59. pDesc1 remains optional and is forwarded even when
		/// null.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateUnorderedAccessView1(ID3D11Device4* pThis, ID3D11Resource* pResource, [global::System.Runtime.InteropServices.Optional] D3D11_UNORDERED_ACCESS_VIEW_DESC1* pDesc1, [global::System.Runtime.InteropServices.Optional] ID3D11UnorderedAccessView1** ppUAView1)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateUnorderedAccessView1(pResource, pDesc1, ppUAView1);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot CreateRenderTargetView1_60, which forwards the resource, the optional
		/// D3D11_RENDER_TARGET_VIEW_DESC1 and the optional output.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateRenderTargetView1(ID3D11Device4* pThis, ID3D11Resource* pResource, [global::System.Runtime.InteropServices.Optional] D3D11_RENDER_TARGET_VIEW_DESC1* pDesc1, [global::System.Runtime.InteropServices.Optional] ID3D11RenderTargetView1** ppRTView1)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateRenderTargetView1(pResource, pDesc1, ppRTView1);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Pins a D3D11_QUERY_DESC1. The local is named pQueryDesc1Local because the parameter
		/// already uses the name pQueryDesc1.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void CreateQuery1(in D3D11_QUERY_DESC1 pQueryDesc1, ID3D11Query1** ppQuery1)
		{
			fixed (D3D11_QUERY_DESC1* pQueryDesc1Local = &pQueryDesc1)
			{
				CreateQuery1((D3D11_QUERY_DESC1*)pQueryDesc1Local, ppQuery1);
			}
		}

		/// <summary>
		/// Slot CreateQuery1_61, which forwards the description and the optional ID3D11Query1**
		/// output.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateQuery1(ID3D11Device4* pThis, D3D11_QUERY_DESC1* pQueryDesc1, [global::System.Runtime.InteropServices.Optional] ID3D11Query1** ppQuery1)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateQuery1(pQueryDesc1, ppQuery1);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot GetImmediateContext3_62, the newest of the four immediate-context getters. It
		/// returns nothing and fails fast on any error.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static void GetImmediateContext3(ID3D11Device4* pThis, ID3D11DeviceContext3** ppImmediateContext)
		{
			// A thrown exception can't cross the unmanaged boundary; failfast instead.
			try
			{
				ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance).ThrowOnFailure();
				__pComInstance.GetImmediateContext3(ppImmediateContext);
			}
			catch (global::System.Exception __ex)
			{
				global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex);
				throw;
			}
		}

		/// <summary>
		/// Slot CreateDeferredContext3_63, the last deferred-context creator, with the same
		/// forwarding as the earlier three.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT CreateDeferredContext3(ID3D11Device4* pThis, uint ContextFlags, [global::System.Runtime.InteropServices.Optional] ID3D11DeviceContext3** ppDeferredContext)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.CreateDeferredContext3(ContextFlags, ppDeferredContext);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot WriteToSubresource_64 returns nothing, so the implementation cannot report an error
		/// here. The destination resource and subresource index, an optional box, the source
		/// pointer and its row and depth pitches go through in order. Any exception ends the
		/// process through FailFast.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static void WriteToSubresource(ID3D11Device4* pThis, ID3D11Resource* pDstResource, uint DstSubresource, [global::System.Runtime.InteropServices.Optional] D3D11_BOX* pDstBox, void* pSrcData, uint SrcRowPitch, uint SrcDepthPitch)
		{
			// A thrown exception can't cross the unmanaged boundary; failfast instead.
			try
			{
				ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance).ThrowOnFailure();
				__pComInstance.WriteToSubresource(pDstResource, DstSubresource, pDstBox, pSrcData, SrcRowPitch, SrcDepthPitch);
			}
			catch (global::System.Exception __ex)
			{
				global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex);
				throw;
			}
		}

		/// <summary>
		/// Slot ReadFromSubresource_65 mirrors the write slot with destination and source swapped.
		/// The memory buffer and its pitches come first, then the resource, the subresource index
		/// and the optional box.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static void ReadFromSubresource(ID3D11Device4* pThis, void* pDstData, uint DstRowPitch, uint DstDepthPitch, ID3D11Resource* pSrcResource, uint SrcSubresource, [global::System.Runtime.InteropServices.Optional] D3D11_BOX* pSrcBox)
		{
			// A thrown exception can't cross the unmanaged boundary; failfast instead.
			try
			{
				ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance).ThrowOnFailure();
				__pComInstance.ReadFromSubresource(pDstData, DstRowPitch, DstDepthPitch, pSrcResource, SrcSubresource, pSrcBox);
			}
			catch (global::System.Exception __ex)
			{
				global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex);
				throw;
			}
		}

		/// <summary>
		/// Registers an event handle using the same SafeHandle lease as OpenSharedResource. The
		/// handle is held open only while the call runs, and the cookie is written into the
		/// caller's out variable through a pinned address.
		/// </summary>
		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void RegisterDeviceRemovedEvent(global::System.Runtime.InteropServices.SafeHandle hEvent, out uint pdwCookie)
		{
			// False until DangerousAddRef succeeds, so a null hEvent leaves nothing for finally to
			// release.
			bool hEvent_gotRef = false;
			try
			{
				fixed (uint* pdwCookie2 = &pdwCookie)
				{
					global::Windows.Win32.Foundation.HANDLE __hEvent_local;
					if (hEvent is object)
					{
						// Raising the count first stops another thread from closing the event
						// while its raw value is passed below.
						hEvent.DangerousAddRef(ref hEvent_gotRef);
						__hEvent_local = (global::Windows.Win32.Foundation.HANDLE)hEvent.DangerousGetHandle();
					}
					else
					{
						// Rejects a null SafeHandle with ArgumentNullException before any native
						// call.
						throw new global::System.ArgumentNullException(nameof(hEvent));
					}
					RegisterDeviceRemovedEvent(__hEvent_local, pdwCookie2);
					return;
				}
			}
			finally
			{
				// Lowers the count again on every exit once it was raised; after this, the event's
				// lifetime is no longer tied to this call.
				if (hEvent_gotRef)
					hEvent.DangerousRelease();
			}
		}

		/// <summary>
		/// Slot RegisterDeviceRemovedEvent_66. The raw event handle and the cookie pointer are
		/// forwarded, and the HRESULT is returned unchanged.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT RegisterDeviceRemovedEvent(ID3D11Device4* pThis, global::Windows.Win32.Foundation.HANDLE hEvent, uint* pdwCookie)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance);
				if (__hr.Failed)
				{
					return __hr;
				}
				return __pComInstance.RegisterDeviceRemovedEvent(hEvent, pdwCookie);
			}
			catch (global::System.Exception __ex)
			{
				return (HRESULT)__ex.HResult;
			}
		}

		/// <summary>
		/// Slot UnregisterDeviceRemoved_67, the last slot. It takes the cookie by value, returns
		/// nothing, and fails fast on any error.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static void UnregisterDeviceRemoved(ID3D11Device4* pThis, uint dwCookie)
		{
			// A thrown exception can't cross the unmanaged boundary; failfast instead.
			try
			{
				ComHelpers.UnwrapCCW<ID3D11Device4, ID3D11Device4.Interface>(pThis, out var __pComInstance).ThrowOnFailure();
				__pComInstance.UnregisterDeviceRemoved(dwCookie);
			}
			catch (global::System.Exception __ex)
			{
				global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex);
				throw;
			}
		}

		/// <summary>
		/// Asks for interface T by the GUID attached to T's type and returns the result as a typed
		/// pointer. On success ppv gets the returned pointer cast to T*; on failure it is set to
		/// null so the caller never holds a stale value. hr is returned either way.
		/// </summary>
		internal global::Windows.Win32.Foundation.HRESULT QueryInterface<T>(out T* ppv)
			where T : unmanaged
		{
			// Type.GUID reads T's Guid attribute, so T has to carry the interface's IID.
			// ID3D11Device4 itself carries the value that IID_Guid also stores.
			var guid = typeof(T).GUID;
			void* pv;
			// guid and pv are stack locals, so their addresses can be taken without fixed.
			var hr = this.QueryInterface(&guid, &pv);
			// Only a success code lets the pointer through: a failing hr leaves ppv null even if
			// pv was written.
			if (hr.Succeeded)
			{
				ppv = (T*)pv;
			}
			else
			{
				ppv = null;
			}

			return hr;
		}

		/// <summary>
		/// Holds the same IID as the Guid attribute on this struct, written as numeric parts; the
		/// two spellings have to stay equal.
		/// </summary>
		internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0x8992AB71, 0x02E6, 0x4B8D, 0xBA, 0x48, 0xB0, 0x56, 0xDC, 0xDA, 0x42, 0xC4);

		/// <summary>
		/// Managed form of the interface. ComImport and InterfaceIsIUnknown describe a COM
		/// interface whose methods follow the three IUnknown slots. It extends the ID3D11Device
		/// through ID3D11Device3 interfaces, so one implementation satisfies all five contracts.
		/// Members appear in the same order as Vtbl slots 4 to 67.
		/// </summary>
		[global::System.Runtime.InteropServices.ComImport]
		[global::System.Runtime.InteropServices.Guid("8992AB71-02E6-4B8D-BA48-B056DCDA42C4")]
		[global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
		internal interface Interface : ID3D11Device.Interface, ID3D11Device1.Interface, ID3D11Device2.Interface, ID3D11Device3.Interface
		{
			/// <summary>
			/// PreserveSig keeps the HRESULT as an ordinary return value instead of turning
			/// failures into exceptions; new hides the same-signature member inherited from a base
			/// interface.
			/// </summary>
			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateBuffer(D3D11_BUFFER_DESC* pDesc, [global::System.Runtime.InteropServices.Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [global::System.Runtime.InteropServices.Optional] ID3D11Buffer** ppBuffer);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateTexture1D(D3D11_TEXTURE1D_DESC* pDesc, [global::System.Runtime.InteropServices.Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [global::System.Runtime.InteropServices.Optional] ID3D11Texture1D** ppTexture1D);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateTexture2D(D3D11_TEXTURE2D_DESC* pDesc, [global::System.Runtime.InteropServices.Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [global::System.Runtime.InteropServices.Optional] ID3D11Texture2D** ppTexture2D);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateTexture3D(D3D11_TEXTURE3D_DESC* pDesc, [global::System.Runtime.InteropServices.Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [global::System.Runtime.InteropServices.Optional] ID3D11Texture3D** ppTexture3D);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateShaderResourceView(ID3D11Resource* pResource, [global::System.Runtime.InteropServices.Optional] D3D11_SHADER_RESOURCE_VIEW_DESC* pDesc, [global::System.Runtime.InteropServices.Optional] ID3D11ShaderResourceView** ppSRView);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateUnorderedAccessView(ID3D11Resource* pResource, [global::System.Runtime.InteropServices.Optional] D3D11_UNORDERED_ACCESS_VIEW_DESC* pDesc, [global::System.Runtime.InteropServices.Optional] ID3D11UnorderedAccessView** ppUAView);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateRenderTargetView(ID3D11Resource* pResource, [global::System.Runtime.InteropServices.Optional] D3D11_RENDER_TARGET_VIEW_DESC* pDesc, [global::System.Runtime.InteropServices.Optional] ID3D11RenderTargetView** ppRTView);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateDepthStencilView(ID3D11Resource* pResource, [global::System.Runtime.InteropServices.Optional] D3D11_DEPTH_STENCIL_VIEW_DESC* pDesc, [global::System.Runtime.InteropServices.Optional] ID3D11DepthStencilView** ppDepthStencilView);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateInputLayout(D3D11_INPUT_ELEMENT_DESC* pInputElementDescs, uint NumElements, void* pShaderBytecodeWithInputSignature, nuint BytecodeLength, [global::System.Runtime.InteropServices.Optional] ID3D11InputLayout** ppInputLayout);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateVertexShader(void* pShaderBytecode, nuint BytecodeLength, [global::System.Runtime.InteropServices.Optional] ID3D11ClassLinkage* pClassLinkage, [global::System.Runtime.InteropServices.Optional] ID3D11VertexShader** ppVertexShader);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateGeometryShader(void* pShaderBytecode, nuint BytecodeLength, [global::System.Runtime.InteropServices.Optional] ID3D11ClassLinkage* pClassLinkage, [global::System.Runtime.InteropServices.Optional] ID3D11GeometryShader** ppGeometryShader);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateGeometryShaderWithStreamOutput(void* pShaderBytecode, nuint BytecodeLength, [global::System.Runtime.InteropServices.Optional] D3D11_SO_DECLARATION_ENTRY* pSODeclaration, uint NumEntries, [global::System.Runtime.InteropServices.Optional] uint* pBufferStrides, uint NumStrides, uint RasterizedStream, [global::System.Runtime.InteropServices.Optional] ID3D11ClassLinkage* pClassLinkage, [global::System.Runtime.InteropServices.Optional] ID3D11GeometryShader** ppGeometryShader);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreatePixelShader(void* pShaderBytecode, nuint BytecodeLength, [global::System.Runtime.InteropServices.Optional] ID3D11ClassLinkage* pClassLinkage, [global::System.Runtime.InteropServices.Optional] ID3D11PixelShader** ppPixelShader);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateHullShader(void* pShaderBytecode, nuint BytecodeLength, [global::System.Runtime.InteropServices.Optional] ID3D11ClassLinkage* pClassLinkage, [global::System.Runtime.InteropServices.Optional] ID3D11HullShader** ppHullShader);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateDomainShader(void* pShaderBytecode, nuint BytecodeLength, [global::System.Runtime.InteropServices.Optional] ID3D11ClassLinkage* pClassLinkage, [global::System.Runtime.InteropServices.Optional] ID3D11DomainShader** ppDomainShader);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateComputeShader(void* pShaderBytecode, nuint BytecodeLength, [global::System.Runtime.InteropServices.Optional] ID3D11ClassLinkage* pClassLinkage, [global::System.Runtime.InteropServices.Optional] ID3D11ComputeShader** ppComputeShader);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateClassLinkage(ID3D11ClassLinkage** ppLinkage);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateBlendState(D3D11_BLEND_DESC* pBlendStateDesc, [global::System.Runtime.InteropServices.Optional] ID3D11BlendState** ppBlendState);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateDepthStencilState(D3D11_DEPTH_STENCIL_DESC* pDepthStencilDesc, [global::System.Runtime.InteropServices.Optional] ID3D11DepthStencilState** ppDepthStencilState);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateRasterizerState(D3D11_RASTERIZER_DESC* pRasterizerDesc, [global::System.Runtime.InteropServices.Optional] ID3D11RasterizerState** ppRasterizerState);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateSamplerState(D3D11_SAMPLER_DESC* pSamplerDesc, [global::System.Runtime.InteropServices.Optional] ID3D11SamplerState** ppSamplerState);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateQuery(D3D11_QUERY_DESC* pQueryDesc, [global::System.Runtime.InteropServices.Optional] ID3D11Query** ppQuery);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreatePredicate(D3D11_QUERY_DESC* pPredicateDesc, [global::System.Runtime.InteropServices.Optional] ID3D11Predicate** ppPredicate);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateCounter(D3D11_COUNTER_DESC* pCounterDesc, [global::System.Runtime.InteropServices.Optional] ID3D11Counter** ppCounter);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateDeferredContext(uint ContextFlags, [global::System.Runtime.InteropServices.Optional] ID3D11DeviceContext** ppDeferredContext);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT OpenSharedResource(global::Windows.Win32.Foundation.HANDLE hResource, global::System.Guid* ReturnedInterface, [global::System.Runtime.InteropServices.Optional] void** ppResource);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CheckFormatSupport(global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format, uint* pFormatSupport);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CheckMultisampleQualityLevels(global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format, uint SampleCount, uint* pNumQualityLevels);

			/// <summary>
			/// One of the void members. With nothing returned, its entry point above can only fail
			/// fast on errors.
			/// </summary>
			[global::System.Runtime.InteropServices.PreserveSig()]
			new void CheckCounterInfo(D3D11_COUNTER_INFO* pCounterInfo);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CheckCounter(D3D11_COUNTER_DESC* pDesc, D3D11_COUNTER_TYPE* pType, uint* pActiveCounters, global::Windows.Win32.Foundation.PSTR szName, [global::System.Runtime.InteropServices.Optional] uint* pNameLength, global::Windows.Win32.Foundation.PSTR szUnits, [global::System.Runtime.InteropServices.Optional] uint* pUnitsLength, global::Windows.Win32.Foundation.PSTR szDescription, [global::System.Runtime.InteropServices.Optional] uint* pDescriptionLength);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CheckFeatureSupport(D3D11_FEATURE Feature, void* pFeatureSupportData, uint FeatureSupportDataSize);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT GetPrivateData(global::System.Guid* guid, uint* pDataSize, [global::System.Runtime.InteropServices.Optional] void* pData);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT SetPrivateData(global::System.Guid* guid, uint DataSize, [global::System.Runtime.InteropServices.Optional] void* pData);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(global::System.Guid* guid, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.System.Com.IUnknown* pData);

			/// <summary>
			/// Returns a D3D_FEATURE_LEVEL directly, not an HRESULT, so PreserveSig has no status
			/// to preserve here.
			/// </summary>
			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL GetFeatureLevel();

			[global::System.Runtime.InteropServices.PreserveSig()]
			new uint GetCreationFlags();

			/// <summary>
			/// Takes no arguments; the returned HRESULT is the member's entire result.
			/// </summary>
			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT GetDeviceRemovedReason();

			[global::System.Runtime.InteropServices.PreserveSig()]
			new void GetImmediateContext(ID3D11DeviceContext** ppImmediateContext);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT SetExceptionMode(uint RaiseFlags);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new uint GetExceptionMode();

			[global::System.Runtime.InteropServices.PreserveSig()]
			new void GetImmediateContext1(ID3D11DeviceContext1** ppImmediateContext);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateDeferredContext1(uint ContextFlags, [global::System.Runtime.InteropServices.Optional] ID3D11DeviceContext1** ppDeferredContext);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateBlendState1(D3D11_BLEND_DESC1* pBlendStateDesc, [global::System.Runtime.InteropServices.Optional] ID3D11BlendState1** ppBlendState);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateRasterizerState1(D3D11_RASTERIZER_DESC1* pRasterizerDesc, [global::System.Runtime.InteropServices.Optional] ID3D11RasterizerState1** ppRasterizerState);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateDeviceContextState(uint Flags, global::Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL* pFeatureLevels, uint FeatureLevels, uint SDKVersion, global::System.Guid* EmulatedInterface, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL* pChosenFeatureLevel, [global::System.Runtime.InteropServices.Optional] ID3DDeviceContextState** ppContextState);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT OpenSharedResource1(global::Windows.Win32.Foundation.HANDLE hResource, global::System.Guid* returnedInterface, void** ppResource);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT OpenSharedResourceByName(global::Windows.Win32.Foundation.PCWSTR lpName, uint dwDesiredAccess, global::System.Guid* returnedInterface, void** ppResource);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new void GetImmediateContext2(ID3D11DeviceContext2** ppImmediateContext);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateDeferredContext2(uint ContextFlags, [global::System.Runtime.InteropServices.Optional] ID3D11DeviceContext2** ppDeferredContext);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new void GetResourceTiling(ID3D11Resource* pTiledResource, [global::System.Runtime.InteropServices.Optional] uint* pNumTilesForEntireResource, [global::System.Runtime.InteropServices.Optional] D3D11_PACKED_MIP_DESC* pPackedMipDesc, [global::System.Runtime.InteropServices.Optional] D3D11_TILE_SHAPE* pStandardTileShapeForNonPackedMips, [global::System.Runtime.InteropServices.Optional] uint* pNumSubresourceTilings, uint FirstSubresourceTilingToGet, D3D11_SUBRESOURCE_TILING* pSubresourceTilingsForNonPackedMips);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CheckMultisampleQualityLevels1(global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format, uint SampleCount, uint Flags, uint* pNumQualityLevels);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateTexture2D1(D3D11_TEXTURE2D_DESC1* pDesc1, [global::System.Runtime.InteropServices.Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [global::System.Runtime.InteropServices.Optional] ID3D11Texture2D1** ppTexture2D);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateTexture3D1(D3D11_TEXTURE3D_DESC1* pDesc1, [global::System.Runtime.InteropServices.Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [global::System.Runtime.InteropServices.Optional] ID3D11Texture3D1** ppTexture3D);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateRasterizerState2(D3D11_RASTERIZER_DESC2* pRasterizerDesc, [global::System.Runtime.InteropServices.Optional] ID3D11RasterizerState2** ppRasterizerState);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateShaderResourceView1(ID3D11Resource* pResource, [global::System.Runtime.InteropServices.Optional] D3D11_SHADER_RESOURCE_VIEW_DESC1* pDesc1, [global::System.Runtime.InteropServices.Optional] ID3D11ShaderResourceView1** ppSRView1);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateUnorderedAccessView1(ID3D11Resource* pResource, [global::System.Runtime.InteropServices.Optional] D3D11_UNORDERED_ACCESS_VIEW_DESC1* pDesc1, [global::System.Runtime.InteropServices.Optional] ID3D11UnorderedAccessView1** ppUAView1);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateRenderTargetView1(ID3D11Resource* pResource, [global::System.Runtime.InteropServices.Optional] D3D11_RENDER_TARGET_VIEW_DESC1* pDesc1, [global::System.Runtime.InteropServices.Optional] ID3D11RenderTargetView1** ppRTView1);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateQuery1(D3D11_QUERY_DESC1* pQueryDesc1, [global::System.Runtime.InteropServices.Optional] ID3D11Query1** ppQuery1);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new void GetImmediateContext3(ID3D11DeviceContext3** ppImmediateContext);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new global::Windows.Win32.Foundation.HRESULT CreateDeferredContext3(uint ContextFlags, [global::System.Runtime.InteropServices.Optional] ID3D11DeviceContext3** ppDeferredContext);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new void WriteToSubresource(ID3D11Resource* pDstResource, uint DstSubresource, [global::System.Runtime.InteropServices.Optional] D3D11_BOX* pDstBox, void* pSrcData, uint SrcRowPitch, uint SrcDepthPitch);

			[global::System.Runtime.InteropServices.PreserveSig()]
			new void ReadFromSubresource(void* pDstData, uint DstRowPitch, uint DstDepthPitch, ID3D11Resource* pSrcResource, uint SrcSubresource, [global::System.Runtime.InteropServices.Optional] D3D11_BOX* pSrcBox);

			/// <summary>
			/// Declared without new, unlike the members above, so this member and
			/// UnregisterDeviceRemoved are the ones this interface adds to its bases.
			/// </summary>
			[global::System.Runtime.InteropServices.PreserveSig()]
			global::Windows.Win32.Foundation.HRESULT RegisterDeviceRemovedEvent(global::Windows.Win32.Foundation.HANDLE hEvent, uint* pdwCookie);

			/// <summary>
			/// The final member, matching the last Vtbl slot, UnregisterDeviceRemoved_67.
			/// </summary>
			[global::System.Runtime.InteropServices.PreserveSig()]
			void UnregisterDeviceRemoved(uint dwCookie);
		}

		/// <summary>
		/// The table layout a native object points to: one unmanaged stdcall function pointer per
		/// slot, each taking the object pointer first. Field order is slot order, with the numeric
		/// suffix giving the slot, so inserting, removing or reordering a field would send every
		/// later call to the wrong function.
		/// </summary>
		internal struct Vtbl
		{
			/// <summary>
			/// Slots 1 to 3 are the IUnknown methods shared by every COM interface: interface
			/// lookup, then reference counting up and down.
			/// </summary>
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, global::System.Guid*, void**, global::Windows.Win32.Foundation.HRESULT> QueryInterface_1;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, uint> AddRef_2;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, uint> Release_3;
			/// <summary>
			/// From slot 4 onward, each field's signature matches one static entry point above,
			/// with ID3D11Device4* as the first parameter.
			/// </summary>
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_BUFFER_DESC*, D3D11_SUBRESOURCE_DATA*, ID3D11Buffer**, global::Windows.Win32.Foundation.HRESULT> CreateBuffer_4;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_TEXTURE1D_DESC*, D3D11_SUBRESOURCE_DATA*, ID3D11Texture1D**, global::Windows.Win32.Foundation.HRESULT> CreateTexture1D_5;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_TEXTURE2D_DESC*, D3D11_SUBRESOURCE_DATA*, ID3D11Texture2D**, global::Windows.Win32.Foundation.HRESULT> CreateTexture2D_6;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_TEXTURE3D_DESC*, D3D11_SUBRESOURCE_DATA*, ID3D11Texture3D**, global::Windows.Win32.Foundation.HRESULT> CreateTexture3D_7;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, ID3D11Resource*, D3D11_SHADER_RESOURCE_VIEW_DESC*, ID3D11ShaderResourceView**, global::Windows.Win32.Foundation.HRESULT> CreateShaderResourceView_8;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, ID3D11Resource*, D3D11_UNORDERED_ACCESS_VIEW_DESC*, ID3D11UnorderedAccessView**, global::Windows.Win32.Foundation.HRESULT> CreateUnorderedAccessView_9;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, ID3D11Resource*, D3D11_RENDER_TARGET_VIEW_DESC*, ID3D11RenderTargetView**, global::Windows.Win32.Foundation.HRESULT> CreateRenderTargetView_10;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, ID3D11Resource*, D3D11_DEPTH_STENCIL_VIEW_DESC*, ID3D11DepthStencilView**, global::Windows.Win32.Foundation.HRESULT> CreateDepthStencilView_11;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_INPUT_ELEMENT_DESC*, uint, void*, nuint, ID3D11InputLayout**, global::Windows.Win32.Foundation.HRESULT> CreateInputLayout_12;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, void*, nuint, ID3D11ClassLinkage*, ID3D11VertexShader**, global::Windows.Win32.Foundation.HRESULT> CreateVertexShader_13;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, void*, nuint, ID3D11ClassLinkage*, ID3D11GeometryShader**, global::Windows.Win32.Foundation.HRESULT> CreateGeometryShader_14;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, void*, nuint, D3D11_SO_DECLARATION_ENTRY*, uint, uint*, uint, uint, ID3D11ClassLinkage*, ID3D11GeometryShader**, global::Windows.Win32.Foundation.HRESULT> CreateGeometryShaderWithStreamOutput_15;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, void*, nuint, ID3D11ClassLinkage*, ID3D11PixelShader**, global::Windows.Win32.Foundation.HRESULT> CreatePixelShader_16;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, void*, nuint, ID3D11ClassLinkage*, ID3D11HullShader**, global::Windows.Win32.Foundation.HRESULT> CreateHullShader_17;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, void*, nuint, ID3D11ClassLinkage*, ID3D11DomainShader**, global::Windows.Win32.Foundation.HRESULT> CreateDomainShader_18;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, void*, nuint, ID3D11ClassLinkage*, ID3D11ComputeShader**, global::Windows.Win32.Foundation.HRESULT> CreateComputeShader_19;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, ID3D11ClassLinkage**, global::Windows.Win32.Foundation.HRESULT> CreateClassLinkage_20;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_BLEND_DESC*, ID3D11BlendState**, global::Windows.Win32.Foundation.HRESULT> CreateBlendState_21;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_DEPTH_STENCIL_DESC*, ID3D11DepthStencilState**, global::Windows.Win32.Foundation.HRESULT> CreateDepthStencilState_22;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_RASTERIZER_DESC*, ID3D11RasterizerState**, global::Windows.Win32.Foundation.HRESULT> CreateRasterizerState_23;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_SAMPLER_DESC*, ID3D11SamplerState**, global::Windows.Win32.Foundation.HRESULT> CreateSamplerState_24;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_QUERY_DESC*, ID3D11Query**, global::Windows.Win32.Foundation.HRESULT> CreateQuery_25;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_QUERY_DESC*, ID3D11Predicate**, global::Windows.Win32.Foundation.HRESULT> CreatePredicate_26;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_COUNTER_DESC*, ID3D11Counter**, global::Windows.Win32.Foundation.HRESULT> CreateCounter_27;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, uint, ID3D11DeviceContext**, global::Windows.Win32.Foundation.HRESULT> CreateDeferredContext_28;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, global::Windows.Win32.Foundation.HANDLE, global::System.Guid*, void**, global::Windows.Win32.Foundation.HRESULT> OpenSharedResource_29;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT, uint*, global::Windows.Win32.Foundation.HRESULT> CheckFormatSupport_30;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT, uint, uint*, global::Windows.Win32.Foundation.HRESULT> CheckMultisampleQualityLevels_31;
			/// <summary>
			/// The void return means the matching entry point cannot report failure and fails fast
			/// instead.
			/// </summary>
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_COUNTER_INFO*, void> CheckCounterInfo_32;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_COUNTER_DESC*, D3D11_COUNTER_TYPE*, uint*, global::Windows.Win32.Foundation.PSTR, uint*, global::Windows.Win32.Foundation.PSTR, uint*, global::Windows.Win32.Foundation.PSTR, uint*, global::Windows.Win32.Foundation.HRESULT> CheckCounter_33;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_FEATURE, void*, uint, global::Windows.Win32.Foundation.HRESULT> CheckFeatureSupport_34;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, global::System.Guid*, uint*, void*, global::Windows.Win32.Foundation.HRESULT> GetPrivateData_35;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, global::System.Guid*, uint, void*, global::Windows.Win32.Foundation.HRESULT> SetPrivateData_36;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, global::System.Guid*, global::Windows.Win32.System.Com.IUnknown*, global::Windows.Win32.Foundation.HRESULT> SetPrivateDataInterface_37;
			/// <summary>
			/// Returns D3D_FEATURE_LEVEL by value, so this slot has no error result.
			/// </summary>
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, global::Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL> GetFeatureLevel_38;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, uint> GetCreationFlags_39;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, global::Windows.Win32.Foundation.HRESULT> GetDeviceRemovedReason_40;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, ID3D11DeviceContext**, void> GetImmediateContext_41;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, uint, global::Windows.Win32.Foundation.HRESULT> SetExceptionMode_42;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, uint> GetExceptionMode_43;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, ID3D11DeviceContext1**, void> GetImmediateContext1_44;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, uint, ID3D11DeviceContext1**, global::Windows.Win32.Foundation.HRESULT> CreateDeferredContext1_45;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_BLEND_DESC1*, ID3D11BlendState1**, global::Windows.Win32.Foundation.HRESULT> CreateBlendState1_46;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_RASTERIZER_DESC1*, ID3D11RasterizerState1**, global::Windows.Win32.Foundation.HRESULT> CreateRasterizerState1_47;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, uint, global::Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL*, uint, uint, global::System.Guid*, global::Windows.Win32.Graphics.Direct3D.D3D_FEATURE_LEVEL*, ID3DDeviceContextState**, global::Windows.Win32.Foundation.HRESULT> CreateDeviceContextState_48;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, global::Windows.Win32.Foundation.HANDLE, global::System.Guid*, void**, global::Windows.Win32.Foundation.HRESULT> OpenSharedResource1_49;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, global::Windows.Win32.Foundation.PCWSTR, uint, global::System.Guid*, void**, global::Windows.Win32.Foundation.HRESULT> OpenSharedResourceByName_50;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, ID3D11DeviceContext2**, void> GetImmediateContext2_51;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, uint, ID3D11DeviceContext2**, global::Windows.Win32.Foundation.HRESULT> CreateDeferredContext2_52;
			/// <summary>
			/// GetResourceTiling's slot has seven parameters after the object pointer and a void
			/// result; all its output comes back through pointers.
			/// </summary>
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, ID3D11Resource*, uint*, D3D11_PACKED_MIP_DESC*, D3D11_TILE_SHAPE*, uint*, uint, D3D11_SUBRESOURCE_TILING*, void> GetResourceTiling_53;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT, uint, uint, uint*, global::Windows.Win32.Foundation.HRESULT> CheckMultisampleQualityLevels1_54;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_TEXTURE2D_DESC1*, D3D11_SUBRESOURCE_DATA*, ID3D11Texture2D1**, global::Windows.Win32.Foundation.HRESULT> CreateTexture2D1_55;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_TEXTURE3D_DESC1*, D3D11_SUBRESOURCE_DATA*, ID3D11Texture3D1**, global::Windows.Win32.Foundation.HRESULT> CreateTexture3D1_56;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_RASTERIZER_DESC2*, ID3D11RasterizerState2**, global::Windows.Win32.Foundation.HRESULT> CreateRasterizerState2_57;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, ID3D11Resource*, D3D11_SHADER_RESOURCE_VIEW_DESC1*, ID3D11ShaderResourceView1**, global::Windows.Win32.Foundation.HRESULT> CreateShaderResourceView1_58;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, ID3D11Resource*, D3D11_UNORDERED_ACCESS_VIEW_DESC1*, ID3D11UnorderedAccessView1**, global::Windows.Win32.Foundation.HRESULT> CreateUnorderedAccessView1_59;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, ID3D11Resource*, D3D11_RENDER_TARGET_VIEW_DESC1*, ID3D11RenderTargetView1**, global::Windows.Win32.Foundation.HRESULT> CreateRenderTargetView1_60;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, D3D11_QUERY_DESC1*, ID3D11Query1**, global::Windows.Win32.Foundation.HRESULT> CreateQuery1_61;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, ID3D11DeviceContext3**, void> GetImmediateContext3_62;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, uint, ID3D11DeviceContext3**, global::Windows.Win32.Foundation.HRESULT> CreateDeferredContext3_63;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, ID3D11Resource*, uint, D3D11_BOX*, void*, uint, uint, void> WriteToSubresource_64;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, void*, uint, uint, ID3D11Resource*, uint, D3D11_BOX*, void> ReadFromSubresource_65;
			/// <summary>
			/// The two slots that follow the members redeclared from the base interfaces; their
			/// entry points are RegisterDeviceRemovedEvent and UnregisterDeviceRemoved above.
			/// </summary>
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, global::Windows.Win32.Foundation.HANDLE, uint*, global::Windows.Win32.Foundation.HRESULT> RegisterDeviceRemovedEvent_66;
			internal delegate *unmanaged [Stdcall]<ID3D11Device4*, uint, void> UnregisterDeviceRemoved_67;
		}
	}
}
