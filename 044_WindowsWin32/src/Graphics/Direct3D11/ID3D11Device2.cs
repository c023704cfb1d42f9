/*
 * Lets managed code use a native Direct3D 11 device through its COM function table, and lets a
 * managed object stand in as that device for native callers. The struct copies the native object
 * layout: its only field points at a table of stdcall function pointers, laid out as Vtbl in slot
 * order, starting with QueryInterface, AddRef and Release. For managed callers, the instance
 * wrappers pin spans, in, out and ref arguments, strings and SafeHandles, then pass raw pointers
 * to the pointer-based overloads. For native callers, each static UnmanagedCallersOnly method
 * matches one Vtbl slot, gets the managed Interface object behind pThis through
 * ComHelpers.UnwrapCCW and calls its method of the same name. Failures come back as an HRESULT,
 * or, where the method has none, end the process. The Interface member order and the Vtbl field
 * order both follow the native slot order and must change together.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Direct3D;
using Windows.Win32.Graphics.Dxgi.Common;
using Windows.Win32.System.Com;

namespace Windows.Win32.Graphics.Direct3D11
{
    [Guid("9D06DFFA-D1E5-4D07-83A8-1BB123F2F841")]
    [SupportedOSPlatform("windows8.1")]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal unsafe partial struct ID3D11Device2 : IVTable<ID3D11Device2, ID3D11Device2.Vtbl>, IVTable, IComIID
    {
        /// <summary>
        /// Holds the same identifier as the Guid attribute above, split into its integer and byte
        /// parts. The two must stay identical, since both name the interface this struct stands
        /// for.
        /// </summary>
        internal static readonly Guid IID_Guid = new Guid(0x9D06DFFA, 0xD1E5, 0x4D07, 0x83, 0xA8, 0x1B, 0xB1, 0x23, 0xF2, 0xF8, 0x41);

        /// <summary>
        /// This is the struct's only field, so an ID3D11Device2* points straight at the table
        /// pointer, just as a native COM object does. The table it refers to holds function
        /// pointers in the order Vtbl declares.
        /// </summary>
        private void** lpVtbl;

        /// <summary>
        /// Asks for the interface whose identifier is T's GUID and returns it typed as T*. The
        /// HRESULT comes back unchanged, and on failure ppv is null rather than left holding
        /// whatever the native side wrote. Under COM rules, a successful result carries a reference
        /// that the caller must later Release.
        /// </summary>
        internal HRESULT QueryInterface<T>(out T* ppv)
            where T : unmanaged
        {
            // Type.GUID reads the Guid attribute on T. For example, T = ID3D11Device2 gives the
            // value in IID_Guid, so T should be one of these attributed interface structs.
            Guid riid = typeof(T).GUID;
            void* ppvObject;
            // Both locals are stack variables of unmanaged types, so taking their addresses needs
            // no fixed statement.
            HRESULT hr = QueryInterface(&riid, &ppvObject);
            if (hr.Succeeded)
            {
                ppv = (T*)ppvObject;
            }
            else
            {
                // The failure path clears the output on purpose, so callers can test the pointer
                // as well as the HRESULT.
                ppv = null;
            }
            return hr;
        }

        /// <summary>
        /// Priority 1 makes overload resolution pick this by-reference form when another
        /// QueryInterface overload would also fit the same arguments.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal HRESULT QueryInterface(in Guid riid, out void* ppvObject)
        {
            // Pins the caller's out variable and the in Guid, because either could sit in a
            // movable heap object. The native result is then written straight into the caller's
            // variable through ppvObject2.
            fixed (void** ppvObject2 = &ppvObject)
            fixed (Guid* riid2 = &riid)
            {
                return QueryInterface(riid2, ppvObject2);
            }
        }

        /// <summary>
        /// Native entry point for slot CreateBuffer_4. UnmanagedCallersOnly with stdcall lets a
        /// pointer to this method sit in that slot and be called from native code, but managed code
        /// cannot call it directly. pThis is the native interface pointer. pDesc, pInitialData and
        /// ppBuffer are passed on untouched, including null for the optional ones. Every static
        /// method below follows this unwrap-then-forward shape.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateBuffer(ID3D11Device2* pThis, D3D11_BUFFER_DESC* pDesc, [Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [Optional] ID3D11Buffer** ppBuffer)
        {
            try
            {
                // UnwrapCCW gets the managed Interface object behind pThis. If it fails, its
                // HRESULT is returned and the implementation is never called.
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateBuffer(pDesc, pInitialData, ppBuffer);
            }
            catch (global::System.Exception esException)
            {
                // An exception must not travel into the native caller, so its HResult is returned
                // instead. To native code, a thrown managed exception therefore looks the same as
                // a failure code returned by the implementation.
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot CreateTexture1D_5. The 1D description and the optional initial data
        /// reach the implementation exactly as native code supplied them.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateTexture1D(ID3D11Device2* pThis, D3D11_TEXTURE1D_DESC* pDesc, [Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [Optional] ID3D11Texture1D** ppTexture1D)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateTexture1D(pDesc, pInitialData, ppTexture1D);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot CreateTexture2D_6. Only the description type and the output type
        /// differ from the 1D case. ppTexture2D is written by the implementation, never by this
        /// method.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateTexture2D(ID3D11Device2* pThis, D3D11_TEXTURE2D_DESC* pDesc, [Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [Optional] ID3D11Texture2D** ppTexture2D)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateTexture2D(pDesc, pInitialData, ppTexture2D);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot CreateTexture3D_7, forwarding the 3D description, initial data and
        /// output pointer in their native order.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateTexture3D(ID3D11Device2* pThis, D3D11_TEXTURE3D_DESC* pDesc, [Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [Optional] ID3D11Texture3D** ppTexture3D)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateTexture3D(pDesc, pInitialData, ppTexture3D);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot CreateShaderResourceView_8. pResource is the existing resource the
        /// view is built over. A null pDesc is forwarded as null, so the implementation decides
        /// what a missing description means.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateShaderResourceView(ID3D11Device2* pThis, ID3D11Resource* pResource, [Optional] D3D11_SHADER_RESOURCE_VIEW_DESC* pDesc, [Optional] ID3D11ShaderResourceView** ppSRView)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateShaderResourceView(pResource, pDesc, ppSRView);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot CreateUnorderedAccessView_9, with the same resource, optional
        /// description and output triple as the shader resource view case.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateUnorderedAccessView(ID3D11Device2* pThis, ID3D11Resource* pResource, [Optional] D3D11_UNORDERED_ACCESS_VIEW_DESC* pDesc, [Optional] ID3D11UnorderedAccessView** ppUAView)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateUnorderedAccessView(pResource, pDesc, ppUAView);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot CreateRenderTargetView_10. The resource pointer and optional
        /// description pass through unchanged.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateRenderTargetView(ID3D11Device2* pThis, ID3D11Resource* pResource, [Optional] D3D11_RENDER_TARGET_VIEW_DESC* pDesc, [Optional] ID3D11RenderTargetView** ppRTView)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateRenderTargetView(pResource, pDesc, ppRTView);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot CreateDepthStencilView_11, the last of the four view creators. They
        /// share one parameter shape.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateDepthStencilView(ID3D11Device2* pThis, ID3D11Resource* pResource, [Optional] D3D11_DEPTH_STENCIL_VIEW_DESC* pDesc, [Optional] ID3D11DepthStencilView** ppDepthStencilView)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateDepthStencilView(pResource, pDesc, ppDepthStencilView);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Managed form of CreateInputLayout that takes the element descriptions as a span. The
        /// span's length becomes NumElements, so a span of 3 descriptions sends a count of 3. The
        /// bytecode pointer and BytecodeLength are forwarded unchanged, and the caller keeps them
        /// consistent with each other.
        /// </summary>
        internal void CreateInputLayout(ReadOnlySpan<D3D11_INPUT_ELEMENT_DESC> pInputElementDescs, void* pShaderBytecodeWithInputSignature, nuint BytecodeLength, ID3D11InputLayout** ppInputLayout)
        {
            // For an empty span GetPinnableReference yields a null reference, so the pinned
            // pointer is null and the count sent is 0.
            fixed (D3D11_INPUT_ELEMENT_DESC* _pInputElementDescs_native = &pInputElementDescs.GetPinnableReference())
            {
                // Span lengths are never negative, so the cast to uint keeps the value.
                this.CreateInputLayout(_pInputElementDescs_native, (uint)pInputElementDescs.Length, pShaderBytecodeWithInputSignature, BytecodeLength, ppInputLayout);
            }
        }

        /// <summary>
        /// Entry point for slot CreateInputLayout_12. The element array arrives as a pointer plus
        /// NumElements, in the order the span wrapper produces them.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateInputLayout(ID3D11Device2* pThis, D3D11_INPUT_ELEMENT_DESC* pInputElementDescs, uint NumElements, void* pShaderBytecodeWithInputSignature, nuint BytecodeLength, [Optional] ID3D11InputLayout** ppInputLayout)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateInputLayout(pInputElementDescs, NumElements, pShaderBytecodeWithInputSignature, BytecodeLength, ppInputLayout);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot CreateVertexShader_13. The bytecode buffer is a raw pointer and
        /// byte length, and pClassLinkage may be null. All of them are forwarded without
        /// inspection.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateVertexShader(ID3D11Device2* pThis, void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11VertexShader** ppVertexShader)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateVertexShader(pShaderBytecode, BytecodeLength, pClassLinkage, ppVertexShader);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot CreateGeometryShader_14, with the same bytecode, linkage and output
        /// shape as the vertex shader slot.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateGeometryShader(ID3D11Device2* pThis, void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11GeometryShader** ppGeometryShader)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateGeometryShader(pShaderBytecode, BytecodeLength, pClassLinkage, ppGeometryShader);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Managed form that takes the stream-output declaration and the buffer strides as spans
        /// and sends each as a pointer and count pair. For example, 4 declaration entries and 2
        /// strides become NumEntries 4 and NumStrides 2. RasterizedStream, the class linkage and
        /// the output pointer pass through unchanged.
        /// </summary>
        internal void CreateGeometryShaderWithStreamOutput(void* pShaderBytecode, nuint BytecodeLength, ReadOnlySpan<D3D11_SO_DECLARATION_ENTRY> pSODeclaration, ReadOnlySpan<uint> pBufferStrides, uint RasterizedStream, ID3D11ClassLinkage* pClassLinkage, ID3D11GeometryShader** ppGeometryShader)
        {
            // Either span may be empty, which pins to a null pointer with count 0. Both pins last
            // until the nested call returns, so the native side may read both arrays for the whole
            // call.
            fixed (uint* _pBufferStrides_native = &pBufferStrides.GetPinnableReference())
            fixed (D3D11_SO_DECLARATION_ENTRY* _pSODeclaration_native = &pSODeclaration.GetPinnableReference())
            {
                // Length is already an int, so the inner cast changes nothing. The outer cast to
                // uint keeps the value because lengths are never negative.
                this.CreateGeometryShaderWithStreamOutput(pShaderBytecode, BytecodeLength, _pSODeclaration_native, (uint)((int)pSODeclaration.Length), _pBufferStrides_native, (uint)pBufferStrides.Length, RasterizedStream, pClassLinkage, ppGeometryShader);
            }
        }

        /// <summary>
        /// Entry point for slot CreateGeometryShaderWithStreamOutput_15, which has the longest
        /// parameter list of the device methods. The two array and count pairs reach the
        /// implementation in the same order as in the native slot.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateGeometryShaderWithStreamOutput(ID3D11Device2* pThis, void* pShaderBytecode, nuint BytecodeLength, [Optional] D3D11_SO_DECLARATION_ENTRY* pSODeclaration, uint NumEntries, [Optional] uint* pBufferStrides, uint NumStrides, uint RasterizedStream, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11GeometryShader** ppGeometryShader)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateGeometryShaderWithStreamOutput(pShaderBytecode, BytecodeLength, pSODeclaration, NumEntries, pBufferStrides, NumStrides, RasterizedStream, pClassLinkage, ppGeometryShader);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot CreatePixelShader_16, with the same bytecode, length, optional
        /// linkage and output parameters as the other shader creators.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreatePixelShader(ID3D11Device2* pThis, void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11PixelShader** ppPixelShader)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreatePixelShader(pShaderBytecode, BytecodeLength, pClassLinkage, ppPixelShader);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot CreateHullShader_17. Nothing here checks the bytecode or its
        /// length.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateHullShader(ID3D11Device2* pThis, void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11HullShader** ppHullShader)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateHullShader(pShaderBytecode, BytecodeLength, pClassLinkage, ppHullShader);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot CreateDomainShader_18, forwarding bytecode, length, linkage and
        /// output in native order.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateDomainShader(ID3D11Device2* pThis, void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11DomainShader** ppDomainShader)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateDomainShader(pShaderBytecode, BytecodeLength, pClassLinkage, ppDomainShader);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot CreateComputeShader_19, the last shader creator in the table.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateComputeShader(ID3D11Device2* pThis, void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11ComputeShader** ppComputeShader)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateComputeShader(pShaderBytecode, BytecodeLength, pClassLinkage, ppComputeShader);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot CreateClassLinkage_20. It takes only the output pointer, which the
        /// implementation fills.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateClassLinkage(ID3D11Device2* pThis, ID3D11ClassLinkage** ppLinkage)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateClassLinkage(ppLinkage);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// The in parameter passes the caller's description by reference without copying it, and
        /// fixed pins that storage so its address stays valid while native code reads it. Priority
        /// 1 makes this form win over other CreateBlendState overloads that also fit.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void CreateBlendState(in D3D11_BLEND_DESC pBlendStateDesc, ID3D11BlendState** ppBlendState)
        {
            fixed (D3D11_BLEND_DESC* _pBlendStateDesc_native = &pBlendStateDesc)
            {
                this.CreateBlendState(_pBlendStateDesc_native, ppBlendState);
            }
        }

        /// <summary>
        /// Entry point for slot CreateBlendState_21. The description pointer and optional output
        /// are forwarded as given.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateBlendState(ID3D11Device2* pThis, D3D11_BLEND_DESC* pBlendStateDesc, [Optional] ID3D11BlendState** ppBlendState)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateBlendState(pBlendStateDesc, ppBlendState);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Pins the caller's depth-stencil description in place and passes its address. The
        /// by-reference in parameter means no copy is made.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void CreateDepthStencilState(in D3D11_DEPTH_STENCIL_DESC pDepthStencilDesc, ID3D11DepthStencilState** ppDepthStencilState)
        {
            fixed (D3D11_DEPTH_STENCIL_DESC* _pDepthStencilDesc_native = &pDepthStencilDesc)
            {
                this.CreateDepthStencilState(_pDepthStencilDesc_native, ppDepthStencilState);
            }
        }

        /// <summary>
        /// Entry point for slot CreateDepthStencilState_22.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateDepthStencilState(ID3D11Device2* pThis, D3D11_DEPTH_STENCIL_DESC* pDepthStencilDesc, [Optional] ID3D11DepthStencilState** ppDepthStencilState)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateDepthStencilState(pDepthStencilDesc, ppDepthStencilState);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Pins the rasterizer description held by the caller and forwards its address with the
        /// output pointer.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void CreateRasterizerState(in D3D11_RASTERIZER_DESC pRasterizerDesc, ID3D11RasterizerState** ppRasterizerState)
        {
            fixed (D3D11_RASTERIZER_DESC* _pRasterizerDesc_native = &pRasterizerDesc)
            {
                this.CreateRasterizerState(_pRasterizerDesc_native, ppRasterizerState);
            }
        }

        /// <summary>
        /// Entry point for slot CreateRasterizerState_23.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateRasterizerState(ID3D11Device2* pThis, D3D11_RASTERIZER_DESC* pRasterizerDesc, [Optional] ID3D11RasterizerState** ppRasterizerState)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateRasterizerState(pRasterizerDesc, ppRasterizerState);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Pins the sampler description by reference for the length of the native call.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void CreateSamplerState(in D3D11_SAMPLER_DESC pSamplerDesc, ID3D11SamplerState** ppSamplerState)
        {
            fixed (D3D11_SAMPLER_DESC* _pSamplerDesc_native = &pSamplerDesc)
            {
                this.CreateSamplerState(_pSamplerDesc_native, ppSamplerState);
            }
        }

        /// <summary>
        /// Entry point for slot CreateSamplerState_24.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateSamplerState(ID3D11Device2* pThis, D3D11_SAMPLER_DESC* pSamplerDesc, [Optional] ID3D11SamplerState** ppSamplerState)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateSamplerState(pSamplerDesc, ppSamplerState);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Pins the query description and forwards its address. The output pointer stays raw, so
        /// the caller provides its storage.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void CreateQuery(in D3D11_QUERY_DESC pQueryDesc, ID3D11Query** ppQuery)
        {
            fixed (D3D11_QUERY_DESC* _pQueryDesc_native = &pQueryDesc)
            {
                this.CreateQuery(_pQueryDesc_native, ppQuery);
            }
        }

        /// <summary>
        /// Entry point for slot CreateQuery_25.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateQuery(ID3D11Device2* pThis, D3D11_QUERY_DESC* pQueryDesc, [Optional] ID3D11Query** ppQuery)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateQuery(pQueryDesc, ppQuery);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// CreatePredicate uses the same D3D11_QUERY_DESC type as CreateQuery. Only the output
        /// interface type differs.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void CreatePredicate(in D3D11_QUERY_DESC pPredicateDesc, ID3D11Predicate** ppPredicate)
        {
            fixed (D3D11_QUERY_DESC* _pPredicateDesc_native = &pPredicateDesc)
            {
                this.CreatePredicate(_pPredicateDesc_native, ppPredicate);
            }
        }

        /// <summary>
        /// Entry point for slot CreatePredicate_26.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreatePredicate(ID3D11Device2* pThis, D3D11_QUERY_DESC* pPredicateDesc, [Optional] ID3D11Predicate** ppPredicate)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreatePredicate(pPredicateDesc, ppPredicate);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Pins the counter description and forwards its address with the raw output pointer.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void CreateCounter(in D3D11_COUNTER_DESC pCounterDesc, ID3D11Counter** ppCounter)
        {
            fixed (D3D11_COUNTER_DESC* _pCounterDesc_native = &pCounterDesc)
            {
                this.CreateCounter(_pCounterDesc_native, ppCounter);
            }
        }

        /// <summary>
        /// Entry point for slot CreateCounter_27.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateCounter(ID3D11Device2* pThis, D3D11_COUNTER_DESC* pCounterDesc, [Optional] ID3D11Counter** ppCounter)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateCounter(pCounterDesc, ppCounter);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot CreateDeferredContext_28. ContextFlags is a plain uint handed on
        /// without any check.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateDeferredContext(ID3D11Device2* pThis, uint ContextFlags, [Optional] ID3D11DeviceContext** ppDeferredContext)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateDeferredContext(ContextFlags, ppDeferredContext);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Opens a shared resource from a SafeHandle. The handle's reference count is raised for
        /// the whole native call, so another thread cannot close it and let the raw value be reused
        /// while native code holds it. The interface Guid is pinned, and ppResource stays a raw
        /// pointer that the caller supplies.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void OpenSharedResource(SafeHandle hResource, in Guid ReturnedInterface, void** ppResource)
        {
            // DangerousAddRef sets this to true only once the count has actually been raised. The
            // finally block depends on that, so a null handle or a failed AddRef never leads to a
            // Release.
            bool hrAddRefOrThrow = false;
            try
            {
                fixed (Guid* ReturnedInterface2 = &ReturnedInterface)
                {
                    HANDLE hrLocal;
                    // A null SafeHandle is rejected before anything is counted. The flag is still
                    // false then, so the finally block does nothing.
                    if (hResource is not null)
                    {
                        hResource.DangerousAddRef(ref hrAddRefOrThrow);
                        // The raw value is read only after AddRef has succeeded, so it stays valid
                        // until the matching release.
                        hrLocal = (HANDLE)hResource.DangerousGetHandle();
                    }
                    else throw new ArgumentNullException("hResource");
                    this.OpenSharedResource(hrLocal, ReturnedInterface2, ppResource);
                    return;
                }
            }
            finally
            {
                // Balances the AddRef exactly once, whether the native call returned normally or
                // threw.
                if (hrAddRefOrThrow) hResource.DangerousRelease();
            }
        }

        /// <summary>
        /// Entry point for slot OpenSharedResource_29. The HANDLE arrives as a plain value, so no
        /// reference counting happens on this side.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT OpenSharedResource(ID3D11Device2* pThis, HANDLE hResource, Guid* ReturnedInterface, [Optional] void** ppResource)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.OpenSharedResource(hResource, ReturnedInterface, ppResource);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Pins the caller's out variable, so the native side writes the format support bits
        /// straight into it.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void CheckFormatSupport(DXGI_FORMAT Format, out uint pFormatSupport)
        {
            fixed (uint* _pFormatSupport_local = &pFormatSupport)
            {
                this.CheckFormatSupport(Format, _pFormatSupport_local);
            }
        }

        /// <summary>
        /// Entry point for slot CheckFormatSupport_30. pFormatSupport is required, not optional,
        /// and is passed on as is.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CheckFormatSupport(ID3D11Device2* pThis, DXGI_FORMAT Format, uint* pFormatSupport)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CheckFormatSupport(Format, pFormatSupport);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Pins the out count of quality levels for the given format and sample count, so the
        /// result lands directly in the caller's variable.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void CheckMultisampleQualityLevels(DXGI_FORMAT Format, uint SampleCount, out uint pNumQualityLevels)
        {
            fixed (uint* _pNumQualityLevels_local = &pNumQualityLevels)
            {
                this.CheckMultisampleQualityLevels(Format, SampleCount, _pNumQualityLevels_local);
            }
        }

        /// <summary>
        /// Entry point for slot CheckMultisampleQualityLevels_31.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CheckMultisampleQualityLevels(ID3D11Device2* pThis, DXGI_FORMAT Format, uint SampleCount, uint* pNumQualityLevels)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CheckMultisampleQualityLevels(Format, SampleCount, pNumQualityLevels);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Pins the out structure, so the native call fills the caller's D3D11_COUNTER_INFO in
        /// place.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void CheckCounterInfo(out D3D11_COUNTER_INFO pCounterInfo)
        {
            fixed (D3D11_COUNTER_INFO* _pCounterInfo_local = &pCounterInfo)
            {
                this.CheckCounterInfo(_pCounterInfo_local);
            }
        }

        /// <summary>
        /// Entry point for slot CheckCounterInfo_32, which returns nothing and so has no way to
        /// report failure. A failed unwrap is turned into an exception by ThrowOnFailure and caught
        /// below. The other void and value-returning entry points use the same pattern.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void CheckCounterInfo(ID3D11Device2* pThis, D3D11_COUNTER_INFO* pCounterInfo)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                hr.ThrowOnFailure();
                inst.CheckCounterInfo(pCounterInfo);
            }
            catch (global::System.Exception e)
            {
                // FailFast ends the process at once with this message and the exception. Throwing
                // into the native caller is not allowed, and no return value exists to carry an
                // error.
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                // Never reached at run time. The catch block must still end by returning or
                // throwing, and the language does not treat a FailFast call as the end of the
                // block.
                throw;
            }
        }

        /// <summary>
        /// Pins the in description and the two out values, but passes the three PSTR buffers and
        /// their length pointers on untouched. The caller owns those buffers and must size them and
        /// set their lengths itself.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void CheckCounter(in D3D11_COUNTER_DESC pDesc, out D3D11_COUNTER_TYPE pType, out uint pActiveCounters, PSTR szName, uint* pNameLength, PSTR szUnits, uint* pUnitsLength, PSTR szDescription, uint* pDescriptionLength)
        {
            fixed (uint* _pActiveCounters_local = &pActiveCounters)
            fixed (D3D11_COUNTER_TYPE* _pType_local = &pType)
            fixed (D3D11_COUNTER_DESC* _pDesc_native = &pDesc)
            {
                this.CheckCounter(_pDesc_native, _pType_local, _pActiveCounters_local, szName, pNameLength, szUnits, pUnitsLength, szDescription, pDescriptionLength);
            }
        }

        /// <summary>
        /// Entry point for slot CheckCounter_33. Three string buffers, each followed by its
        /// optional length pointer, go to the implementation in native order.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CheckCounter(ID3D11Device2* pThis, D3D11_COUNTER_DESC* pDesc, D3D11_COUNTER_TYPE* pType, uint* pActiveCounters, PSTR szName, [Optional] uint* pNameLength, PSTR szUnits, [Optional] uint* pUnitsLength, PSTR szDescription, [Optional] uint* pDescriptionLength)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CheckCounter(pDesc, pType, pActiveCounters, szName, pNameLength, szUnits, pUnitsLength, szDescription, pDescriptionLength);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot CheckFeatureSupport_34. pFeatureSupportData is an untyped buffer
        /// whose byte size comes in FeatureSupportDataSize. This method checks neither the feature
        /// value nor the size.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CheckFeatureSupport(ID3D11Device2* pThis, D3D11_FEATURE Feature, void* pFeatureSupportData, uint FeatureSupportDataSize)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CheckFeatureSupport(Feature, pFeatureSupportData, FeatureSupportDataSize);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// pDataSize is ref because it carries the buffer size in and the stored data size out.
        /// Unlike the wrappers around it, this one calls ThrowOnFailure, so a failing HRESULT
        /// becomes an exception here.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void GetPrivateData(in Guid guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSize2 = &pDataSize)
            fixed (Guid* guid2 = &guid)
            {
                this.GetPrivateData(guid2, pDataSize2, pData).ThrowOnFailure();
            }
        }

        /// <summary>
        /// Entry point for slot GetPrivateData_35. pData may be null, and the size pointer passes
        /// through unchanged.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT GetPrivateData(ID3D11Device2* pThis, Guid* guid, uint* pDataSize, [Optional] void* pData)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.GetPrivateData(guid, pDataSize, pData);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Pins only the Guid key. DataSize and pData are forwarded raw, and the caller keeps them
        /// consistent with each other.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void SetPrivateData(in Guid guid, uint DataSize, void* pData)
        {
            fixed (Guid* guid2 = &guid)
            {
                this.SetPrivateData(guid2, DataSize, pData);
            }
        }

        /// <summary>
        /// Entry point for slot SetPrivateData_36.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT SetPrivateData(ID3D11Device2* pThis, Guid* guid, uint DataSize, [Optional] void* pData)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.SetPrivateData(guid, DataSize, pData);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Pins the Guid key and forwards the IUnknown pointer unchanged. Reference counting of
        /// that object is left to the callee.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void SetPrivateDataInterface(in Guid guid, IUnknown* pData)
        {
            fixed (Guid* guid2 = &guid)
            {
                this.SetPrivateDataInterface(guid2, pData);
            }
        }

        /// <summary>
        /// Entry point for slot SetPrivateDataInterface_37. A null pData is forwarded as null.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT SetPrivateDataInterface(ID3D11Device2* pThis, Guid* guid, [Optional] IUnknown* pData)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.SetPrivateDataInterface(guid, pData);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot GetFeatureLevel_38. The return value is the level itself, not an
        /// HRESULT, so failures take the FailFast path.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static D3D_FEATURE_LEVEL GetFeatureLevel(ID3D11Device2* pThis)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                hr.ThrowOnFailure();
                return inst.GetFeatureLevel();
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Entry point for slot GetCreationFlags_39. The flags are returned as a plain uint, so
        /// errors cannot be reported and instead end the process.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static uint GetCreationFlags(ID3D11Device2* pThis)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                hr.ThrowOnFailure();
                return inst.GetCreationFlags();
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Entry point for slot GetDeviceRemovedReason_40. Its result is already an HRESULT, so a
        /// failed unwrap returns its own code through the same value a removal reason would use.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT GetDeviceRemovedReason(ID3D11Device2* pThis)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.GetDeviceRemovedReason();
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot GetImmediateContext_41. The output is written through
        /// ppImmediateContext, and a failure ends the process because the slot returns void.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void GetImmediateContext(ID3D11Device2* pThis, ID3D11DeviceContext** ppImmediateContext)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                hr.ThrowOnFailure();
                inst.GetImmediateContext(ppImmediateContext);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Entry point for slot SetExceptionMode_42. RaiseFlags is forwarded unchecked.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT SetExceptionMode(ID3D11Device2* pThis, uint RaiseFlags)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.SetExceptionMode(RaiseFlags);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot GetExceptionMode_43, which returns the flags as a uint and so falls
        /// back on FailFast.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static uint GetExceptionMode(ID3D11Device2* pThis)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                hr.ThrowOnFailure();
                return inst.GetExceptionMode();
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Entry point for slot GetImmediateContext1_44, the void slot that yields the
        /// ID3D11DeviceContext1 form of the immediate context.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void GetImmediateContext1(ID3D11Device2* pThis, ID3D11DeviceContext1** ppImmediateContext)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                hr.ThrowOnFailure();
                inst.GetImmediateContext1(ppImmediateContext);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Entry point for slot CreateDeferredContext1_45. Apart from the output type, it works
        /// exactly like slot 28.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateDeferredContext1(ID3D11Device2* pThis, uint ContextFlags, [Optional] ID3D11DeviceContext1** ppDeferredContext)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateDeferredContext1(ContextFlags, ppDeferredContext);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Pins the extended blend description for the duration of the call. Priority 1 prefers
        /// this form over other CreateBlendState1 overloads that also fit.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void CreateBlendState1(in D3D11_BLEND_DESC1 pBlendStateDesc, ID3D11BlendState1** ppBlendState)
        {
            fixed (D3D11_BLEND_DESC1* _pBlendStateDesc_native = &pBlendStateDesc)
            {
                this.CreateBlendState1(_pBlendStateDesc_native, ppBlendState);
            }
        }

        /// <summary>
        /// Entry point for slot CreateBlendState1_46.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateBlendState1(ID3D11Device2* pThis, D3D11_BLEND_DESC1* pBlendStateDesc, [Optional] ID3D11BlendState1** ppBlendState)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateBlendState1(pBlendStateDesc, ppBlendState);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Pins the extended rasterizer description by reference and forwards its address.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void CreateRasterizerState1(in D3D11_RASTERIZER_DESC1 pRasterizerDesc, ID3D11RasterizerState1** ppRasterizerState)
        {
            fixed (D3D11_RASTERIZER_DESC1* _pRasterizerDesc_native = &pRasterizerDesc)
            {
                this.CreateRasterizerState1(_pRasterizerDesc_native, ppRasterizerState);
            }
        }

        /// <summary>
        /// Entry point for slot CreateRasterizerState1_47.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateRasterizerState1(ID3D11Device2* pThis, D3D11_RASTERIZER_DESC1* pRasterizerDesc, [Optional] ID3D11RasterizerState1** ppRasterizerState)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateRasterizerState1(pRasterizerDesc, ppRasterizerState);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Pins the feature-level span and the EmulatedInterface Guid. The span length becomes
        /// FeatureLevels, so two levels send a count of 2, and an empty span sends null with 0.
        /// pChosenFeatureLevel and ppContextState stay raw pointers whose storage the caller
        /// supplies.
        /// </summary>
        internal void CreateDeviceContextState(uint Flags, ReadOnlySpan<D3D_FEATURE_LEVEL> pFeatureLevels, uint SDKVersion, in Guid EmulatedInterface, D3D_FEATURE_LEVEL* pChosenFeatureLevel, ID3DDeviceContextState** ppContextState)
        {
            fixed (Guid* EmulatedInterface2 = &EmulatedInterface)
            fixed (D3D_FEATURE_LEVEL* _pFeatureLevels_native = &pFeatureLevels.GetPinnableReference())
            {
                this.CreateDeviceContextState(Flags, _pFeatureLevels_native, (uint)pFeatureLevels.Length, SDKVersion, EmulatedInterface2, pChosenFeatureLevel, ppContextState);
            }
        }

        /// <summary>
        /// Entry point for slot CreateDeviceContextState_48. It forwards all seven arguments in
        /// native order, including SDKVersion, without checking any of them.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateDeviceContextState(ID3D11Device2* pThis, uint Flags, D3D_FEATURE_LEVEL* pFeatureLevels, uint FeatureLevels, uint SDKVersion, Guid* EmulatedInterface, [Optional] D3D_FEATURE_LEVEL* pChosenFeatureLevel, [Optional] ID3DDeviceContextState** ppContextState)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateDeviceContextState(Flags, pFeatureLevels, FeatureLevels, SDKVersion, EmulatedInterface, pChosenFeatureLevel, ppContextState);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Follows the same SafeHandle discipline as OpenSharedResource. The one difference is that
        /// the result pointer is an out parameter, pinned here so the native side writes straight
        /// into the caller's variable.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void OpenSharedResource1(SafeHandle hResource, in Guid returnedInterface, out void* ppResource)
        {
            // Becomes true only after a successful AddRef, so the finally block releases only what
            // was actually acquired.
            bool hrAddRefOrThrow = false;
            try
            {
                fixed (void** ppResource2 = &ppResource)
                fixed (Guid* returnedInterface2 = &returnedInterface)
                {
                    HANDLE hrLocal;
                    if (hResource is not null)
                    {
                        hResource.DangerousAddRef(ref hrAddRefOrThrow);
                        hrLocal = (HANDLE)hResource.DangerousGetHandle();
                    }
                    else throw new ArgumentNullException("hResource");
                    this.OpenSharedResource1(hrLocal, returnedInterface2, ppResource2);
                    return;
                }
            }
            finally
            {
                // Runs on every exit, including the ArgumentNullException path, where the flag is
                // still false.
                if (hrAddRefOrThrow) hResource.DangerousRelease();
            }
        }

        /// <summary>
        /// Entry point for slot OpenSharedResource1_49. Here ppResource is required rather than
        /// optional.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT OpenSharedResource1(ID3D11Device2* pThis, HANDLE hResource, Guid* returnedInterface, void** ppResource)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.OpenSharedResource1(hResource, returnedInterface, ppResource);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// A fixed string pointer points at the first character, and .NET strings are
        /// null-terminated in memory, so it can be passed as a PCWSTR. A null lpName gives a null
        /// pointer. dwDesiredAccess is forwarded unchanged.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void OpenSharedResourceByName(string lpName, uint dwDesiredAccess, in Guid returnedInterface, out void* ppResource)
        {
            fixed (void** ppResource2 = &ppResource)
            fixed (Guid* returnedInterface2 = &returnedInterface)
            fixed (char* _lpName_native = lpName)
            {
                this.OpenSharedResourceByName((PCWSTR)_lpName_native, dwDesiredAccess, returnedInterface2, ppResource2);
            }
        }

        /// <summary>
        /// Entry point for slot OpenSharedResourceByName_50. The name pointer is only forwarded and
        /// never read here.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT OpenSharedResourceByName(ID3D11Device2* pThis, PCWSTR lpName, uint dwDesiredAccess, Guid* returnedInterface, void** ppResource)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.OpenSharedResourceByName(lpName, dwDesiredAccess, returnedInterface, ppResource);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot GetImmediateContext2_51, the void slot that yields the
        /// ID3D11DeviceContext2 form of the context.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void GetImmediateContext2(ID3D11Device2* pThis, ID3D11DeviceContext2** ppImmediateContext)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                hr.ThrowOnFailure();
                inst.GetImmediateContext2(ppImmediateContext);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Entry point for slot CreateDeferredContext2_52, forwarding the flags and the optional
        /// output.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CreateDeferredContext2(ID3D11Device2* pThis, uint ContextFlags, [Optional] ID3D11DeviceContext2** ppDeferredContext)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CreateDeferredContext2(ContextFlags, ppDeferredContext);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Entry point for slot GetResourceTiling_53. It returns void, so failures end the process.
        /// Every out pointer except the last may be null, as its Optional mark allows, and all are
        /// forwarded as given along with FirstSubresourceTilingToGet.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void GetResourceTiling(ID3D11Device2* pThis, ID3D11Resource* pTiledResource, [Optional] uint* pNumTilesForEntireResource, [Optional] D3D11_PACKED_MIP_DESC* pPackedMipDesc, [Optional] D3D11_TILE_SHAPE* pStandardTileShapeForNonPackedMips, [Optional] uint* pNumSubresourceTilings, uint FirstSubresourceTilingToGet, D3D11_SUBRESOURCE_TILING* pSubresourceTilingsForNonPackedMips)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                hr.ThrowOnFailure();
                inst.GetResourceTiling(pTiledResource, pNumTilesForEntireResource, pPackedMipDesc, pStandardTileShapeForNonPackedMips, pNumSubresourceTilings, FirstSubresourceTilingToGet, pSubresourceTilingsForNonPackedMips);
            }
            catch (global::System.Exception e)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Pins the out quality-level count. Flags is added next to the format and sample count of
        /// the older check and forwarded unchanged.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void CheckMultisampleQualityLevels1(DXGI_FORMAT Format, uint SampleCount, uint Flags, out uint pNumQualityLevels)
        {
            fixed (uint* _pNumQualityLevels_local = &pNumQualityLevels)
            {
                this.CheckMultisampleQualityLevels1(Format, SampleCount, Flags, _pNumQualityLevels_local);
            }
        }

        /// <summary>
        /// Entry point for slot CheckMultisampleQualityLevels1_54, the last slot in the table.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT CheckMultisampleQualityLevels1(ID3D11Device2* pThis, DXGI_FORMAT Format, uint SampleCount, uint Flags, uint* pNumQualityLevels)
        {
            try
            {
                HRESULT hr = ComHelpers.UnwrapCCW(pThis, out Interface inst);
                return hr.Failed ? hr : inst.CheckMultisampleQualityLevels1(Format, SampleCount, Flags, pNumQualityLevels);
            }
            catch (global::System.Exception esException)
            {
                return (HRESULT)esException.HResult;
            }
        }

        /// <summary>
        /// Managed view of the same interface, for objects that implement it or for runtime COM
        /// interop. It inherits the ID3D11Device and ID3D11Device1 interfaces and restates their
        /// members. In an IUnknown-based ComImport interface the member order fixes the slot order
        /// after the three IUnknown slots, so these declarations must stay in the same order as the
        /// Vtbl fields from slot 4 onward.
        /// </summary>
        [ComImport]
        [Guid("9D06DFFA-D1E5-4D07-83A8-1BB123F2F841")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [SupportedOSPlatform("windows8.1")]
        internal interface Interface : ID3D11Device.Interface, ID3D11Device1.Interface
        {
            /// <summary>
            /// PreserveSig returns the HRESULT as a value instead of turning failures into
            /// exceptions. The static entry points above rely on this to hand codes back to native
            /// callers unchanged.
            /// </summary>
            [PreserveSig]
            HRESULT CreateBuffer(D3D11_BUFFER_DESC* pDesc, [Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [Optional] ID3D11Buffer** ppBuffer);

            [PreserveSig]
            HRESULT CreateTexture1D(D3D11_TEXTURE1D_DESC* pDesc, [Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [Optional] ID3D11Texture1D** ppTexture1D);

            [PreserveSig]
            HRESULT CreateTexture2D(D3D11_TEXTURE2D_DESC* pDesc, [Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [Optional] ID3D11Texture2D** ppTexture2D);

            [PreserveSig]
            HRESULT CreateTexture3D(D3D11_TEXTURE3D_DESC* pDesc, [Optional] D3D11_SUBRESOURCE_DATA* pInitialData, [Optional] ID3D11Texture3D** ppTexture3D);

            [PreserveSig]
            HRESULT CreateShaderResourceView(ID3D11Resource* pResource, [Optional] D3D11_SHADER_RESOURCE_VIEW_DESC* pDesc, [Optional] ID3D11ShaderResourceView** ppSRView);

            [PreserveSig]
            HRESULT CreateUnorderedAccessView(ID3D11Resource* pResource, [Optional] D3D11_UNORDERED_ACCESS_VIEW_DESC* pDesc, [Optional] ID3D11UnorderedAccessView** ppUAView);

            [PreserveSig]
            HRESULT CreateRenderTargetView(ID3D11Resource* pResource, [Optional] D3D11_RENDER_TARGET_VIEW_DESC* pDesc, [Optional] ID3D11RenderTargetView** ppRTView);

            [PreserveSig]
            HRESULT CreateDepthStencilView(ID3D11Resource* pResource, [Optional] D3D11_DEPTH_STENCIL_VIEW_DESC* pDesc, [Optional] ID3D11DepthStencilView** ppDepthStencilView);

            [PreserveSig]
            HRESULT CreateInputLayout(D3D11_INPUT_ELEMENT_DESC* pInputElementDescs, uint NumElements, void* pShaderBytecodeWithInputSignature, nuint BytecodeLength, [Optional] ID3D11InputLayout** ppInputLayout);

            [PreserveSig]
            HRESULT CreateVertexShader(void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11VertexShader** ppVertexShader);

            [PreserveSig]
            HRESULT CreateGeometryShader(void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11GeometryShader** ppGeometryShader);

            [PreserveSig]
            HRESULT CreateGeometryShaderWithStreamOutput(void* pShaderBytecode, nuint BytecodeLength, [Optional] D3D11_SO_DECLARATION_ENTRY* pSODeclaration, uint NumEntries, [Optional] uint* pBufferStrides, uint NumStrides, uint RasterizedStream, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11GeometryShader** ppGeometryShader);

            [PreserveSig]
            HRESULT CreatePixelShader(void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11PixelShader** ppPixelShader);

            [PreserveSig]
            HRESULT CreateHullShader(void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11HullShader** ppHullShader);

            [PreserveSig]
            HRESULT CreateDomainShader(void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11DomainShader** ppDomainShader);

            [PreserveSig]
            HRESULT CreateComputeShader(void* pShaderBytecode, nuint BytecodeLength, [Optional] ID3D11ClassLinkage* pClassLinkage, [Optional] ID3D11ComputeShader** ppComputeShader);

            [PreserveSig]
            HRESULT CreateClassLinkage(ID3D11ClassLinkage** ppLinkage);

            [PreserveSig]
            HRESULT CreateBlendState(D3D11_BLEND_DESC* pBlendStateDesc, [Optional] ID3D11BlendState** ppBlendState);

            [PreserveSig]
            HRESULT CreateDepthStencilState(D3D11_DEPTH_STENCIL_DESC* pDepthStencilDesc, [Optional] ID3D11DepthStencilState** ppDepthStencilState);

            [PreserveSig]
            HRESULT CreateRasterizerState(D3D11_RASTERIZER_DESC* pRasterizerDesc, [Optional] ID3D11RasterizerState** ppRasterizerState);

            [PreserveSig]
            HRESULT CreateSamplerState(D3D11_SAMPLER_DESC* pSamplerDesc, [Optional] ID3D11SamplerState** ppSamplerState);

            [PreserveSig]
            HRESULT CreateQuery(D3D11_QUERY_DESC* pQueryDesc, [Optional] ID3D11Query** ppQuery);

            [PreserveSig]
            HRESULT CreatePredicate(D3D11_QUERY_DESC* pPredicateDesc, [Optional] ID3D11Predicate** ppPredicate);

            [PreserveSig]
            HRESULT CreateCounter(D3D11_COUNTER_DESC* pCounterDesc, [Optional] ID3D11Counter** ppCounter);

            [PreserveSig]
            HRESULT CreateDeferredContext(uint ContextFlags, [Optional] ID3D11DeviceContext** ppDeferredContext);

            /// <summary>
            /// Takes a plain HANDLE, so an implementation gets no SafeHandle protection. Handle
            /// lifetime is the caller's concern.
            /// </summary>
            [PreserveSig]
            HRESULT OpenSharedResource(HANDLE hResource, Guid* ReturnedInterface, [Optional] void** ppResource);

            [PreserveSig]
            HRESULT CheckFormatSupport(DXGI_FORMAT Format, uint* pFormatSupport);

            [PreserveSig]
            HRESULT CheckMultisampleQualityLevels(DXGI_FORMAT Format, uint SampleCount, uint* pNumQualityLevels);

            /// <summary>
            /// Returns void, so a failure inside an implementation cannot be reported. That is why
            /// its entry point ends the process instead.
            /// </summary>
            [PreserveSig]
            void CheckCounterInfo(D3D11_COUNTER_INFO* pCounterInfo);

            [PreserveSig]
            HRESULT CheckCounter(D3D11_COUNTER_DESC* pDesc, D3D11_COUNTER_TYPE* pType, uint* pActiveCounters, PSTR szName, [Optional] uint* pNameLength, PSTR szUnits, [Optional] uint* pUnitsLength, PSTR szDescription, [Optional] uint* pDescriptionLength);

            [PreserveSig]
            HRESULT CheckFeatureSupport(D3D11_FEATURE Feature, void* pFeatureSupportData, uint FeatureSupportDataSize);

            [PreserveSig]
            HRESULT GetPrivateData(Guid* guid, uint* pDataSize, [Optional] void* pData);

            [PreserveSig]
            HRESULT SetPrivateData(Guid* guid, uint DataSize, [Optional] void* pData);

            [PreserveSig]
            HRESULT SetPrivateDataInterface(Guid* guid, [Optional] IUnknown* pData);

            /// <summary>
            /// One of the members with a non-HRESULT result. Its entry point falls back on FailFast
            /// for the same reason.
            /// </summary>
            [PreserveSig]
            D3D_FEATURE_LEVEL GetFeatureLevel();

            [PreserveSig]
            uint GetCreationFlags();

            /// <summary>
            /// Returns an HRESULT as its data, which is why its entry point can use the normal
            /// return path.
            /// </summary>
            [PreserveSig]
            HRESULT GetDeviceRemovedReason();

            [PreserveSig]
            void GetImmediateContext(ID3D11DeviceContext** ppImmediateContext);

            [PreserveSig]
            HRESULT SetExceptionMode(uint RaiseFlags);

            [PreserveSig]
            uint GetExceptionMode();

            [PreserveSig]
            void GetImmediateContext1(ID3D11DeviceContext1** ppImmediateContext);

            [PreserveSig]
            HRESULT CreateDeferredContext1(uint ContextFlags, [Optional] ID3D11DeviceContext1** ppDeferredContext);

            [PreserveSig]
            HRESULT CreateBlendState1(D3D11_BLEND_DESC1* pBlendStateDesc, [Optional] ID3D11BlendState1** ppBlendState);

            [PreserveSig]
            HRESULT CreateRasterizerState1(D3D11_RASTERIZER_DESC1* pRasterizerDesc, [Optional] ID3D11RasterizerState1** ppRasterizerState);

            [PreserveSig]
            HRESULT CreateDeviceContextState(uint Flags, D3D_FEATURE_LEVEL* pFeatureLevels, uint FeatureLevels, uint SDKVersion, Guid* EmulatedInterface, [Optional] D3D_FEATURE_LEVEL* pChosenFeatureLevel, [Optional] ID3DDeviceContextState** ppContextState);

            [PreserveSig]
            HRESULT OpenSharedResource1(HANDLE hResource, Guid* returnedInterface, void** ppResource);

            [PreserveSig]
            HRESULT OpenSharedResourceByName(PCWSTR lpName, uint dwDesiredAccess, Guid* returnedInterface, void** ppResource);

            [PreserveSig]
            void GetImmediateContext2(ID3D11DeviceContext2** ppImmediateContext);

            [PreserveSig]
            HRESULT CreateDeferredContext2(uint ContextFlags, [Optional] ID3D11DeviceContext2** ppDeferredContext);

            /// <summary>
            /// The last void member. Its slot number, 53, is one below the final slot.
            /// </summary>
            [PreserveSig]
            void GetResourceTiling(ID3D11Resource* pTiledResource, [Optional] uint* pNumTilesForEntireResource, [Optional] D3D11_PACKED_MIP_DESC* pPackedMipDesc, [Optional] D3D11_TILE_SHAPE* pStandardTileShapeForNonPackedMips, [Optional] uint* pNumSubresourceTilings, uint FirstSubresourceTilingToGet, D3D11_SUBRESOURCE_TILING* pSubresourceTilingsForNonPackedMips);

            [PreserveSig]
            HRESULT CheckMultisampleQualityLevels1(DXGI_FORMAT Format, uint SampleCount, uint Flags, uint* pNumQualityLevels);
        }

        /// <summary>
        /// Lays out the function table as consecutive pointer-sized fields, and the number in each
        /// name is the 1-based slot. For example, CreateBuffer_4 sits at index 3, which is byte
        /// offset 24 in a 64-bit process and 12 in a 32-bit one. Fields must not be reordered, and
        /// nothing may be added or removed in between, or each later slot points at the wrong
        /// function.
        /// </summary>
        internal struct Vtbl
        {
            /// <summary>
            /// Slots 1 to 3 are the IUnknown methods every COM table starts with. AddRef and
            /// Release return the new reference count as a uint.
            /// </summary>
            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, Guid*, void**, HRESULT> QueryInterface_1;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, uint> AddRef_2;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, uint> Release_3;

            /// <summary>
            /// From slot 4 on, each entry takes the object pointer first, then the same parameters
            /// as the matching Interface member and static entry point.
            /// </summary>
            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, D3D11_BUFFER_DESC*, D3D11_SUBRESOURCE_DATA*, ID3D11Buffer**, HRESULT> CreateBuffer_4;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, D3D11_TEXTURE1D_DESC*, D3D11_SUBRESOURCE_DATA*, ID3D11Texture1D**, HRESULT> CreateTexture1D_5;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, D3D11_TEXTURE2D_DESC*, D3D11_SUBRESOURCE_DATA*, ID3D11Texture2D**, HRESULT> CreateTexture2D_6;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, D3D11_TEXTURE3D_DESC*, D3D11_SUBRESOURCE_DATA*, ID3D11Texture3D**, HRESULT> CreateTexture3D_7;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, ID3D11Resource*, D3D11_SHADER_RESOURCE_VIEW_DESC*, ID3D11ShaderResourceView**, HRESULT> CreateShaderResourceView_8;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, ID3D11Resource*, D3D11_UNORDERED_ACCESS_VIEW_DESC*, ID3D11UnorderedAccessView**, HRESULT> CreateUnorderedAccessView_9;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, ID3D11Resource*, D3D11_RENDER_TARGET_VIEW_DESC*, ID3D11RenderTargetView**, HRESULT> CreateRenderTargetView_10;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, ID3D11Resource*, D3D11_DEPTH_STENCIL_VIEW_DESC*, ID3D11DepthStencilView**, HRESULT> CreateDepthStencilView_11;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, D3D11_INPUT_ELEMENT_DESC*, uint, void*, nuint, ID3D11InputLayout**, HRESULT> CreateInputLayout_12;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, void*, nuint, ID3D11ClassLinkage*, ID3D11VertexShader**, HRESULT> CreateVertexShader_13;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, void*, nuint, ID3D11ClassLinkage*, ID3D11GeometryShader**, HRESULT> CreateGeometryShader_14;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, void*, nuint, D3D11_SO_DECLARATION_ENTRY*, uint, uint*, uint, uint, ID3D11ClassLinkage*, ID3D11GeometryShader**, HRESULT> CreateGeometryShaderWithStreamOutput_15;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, void*, nuint, ID3D11ClassLinkage*, ID3D11PixelShader**, HRESULT> CreatePixelShader_16;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, void*, nuint, ID3D11ClassLinkage*, ID3D11HullShader**, HRESULT> CreateHullShader_17;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, void*, nuint, ID3D11ClassLinkage*, ID3D11DomainShader**, HRESULT> CreateDomainShader_18;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, void*, nuint, ID3D11ClassLinkage*, ID3D11ComputeShader**, HRESULT> CreateComputeShader_19;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, ID3D11ClassLinkage**, HRESULT> CreateClassLinkage_20;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, D3D11_BLEND_DESC*, ID3D11BlendState**, HRESULT> CreateBlendState_21;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, D3D11_DEPTH_STENCIL_DESC*, ID3D11DepthStencilState**, HRESULT> CreateDepthStencilState_22;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, D3D11_RASTERIZER_DESC*, ID3D11RasterizerState**, HRESULT> CreateRasterizerState_23;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, D3D11_SAMPLER_DESC*, ID3D11SamplerState**, HRESULT> CreateSamplerState_24;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, D3D11_QUERY_DESC*, ID3D11Query**, HRESULT> CreateQuery_25;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, D3D11_QUERY_DESC*, ID3D11Predicate**, HRESULT> CreatePredicate_26;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, D3D11_COUNTER_DESC*, ID3D11Counter**, HRESULT> CreateCounter_27;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, uint, ID3D11DeviceContext**, HRESULT> CreateDeferredContext_28;

            /// <summary>
            /// Slot 29 has the same signature as OpenSharedResource1_49. Only their positions tell
            /// them apart.
            /// </summary>
            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, HANDLE, Guid*, void**, HRESULT> OpenSharedResource_29;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, DXGI_FORMAT, uint*, HRESULT> CheckFormatSupport_30;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, DXGI_FORMAT, uint, uint*, HRESULT> CheckMultisampleQualityLevels_31;

            /// <summary>
            /// One of the void slots, so its managed entry point cannot return an error.
            /// </summary>
            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, D3D11_COUNTER_INFO*, void> CheckCounterInfo_32;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, D3D11_COUNTER_DESC*, D3D11_COUNTER_TYPE*, uint*, PSTR, uint*, PSTR, uint*, PSTR, uint*, HRESULT> CheckCounter_33;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, D3D11_FEATURE, void*, uint, HRESULT> CheckFeatureSupport_34;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, Guid*, uint*, void*, HRESULT> GetPrivateData_35;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, Guid*, uint, void*, HRESULT> SetPrivateData_36;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, Guid*, IUnknown*, HRESULT> SetPrivateDataInterface_37;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, D3D_FEATURE_LEVEL> GetFeatureLevel_38;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, uint> GetCreationFlags_39;

            /// <summary>
            /// Takes nothing but the object pointer and returns an HRESULT that is itself the
            /// answer.
            /// </summary>
            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, HRESULT> GetDeviceRemovedReason_40;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, ID3D11DeviceContext**, void> GetImmediateContext_41;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, uint, HRESULT> SetExceptionMode_42;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, uint> GetExceptionMode_43;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, ID3D11DeviceContext1**, void> GetImmediateContext1_44;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, uint, ID3D11DeviceContext1**, HRESULT> CreateDeferredContext1_45;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, D3D11_BLEND_DESC1*, ID3D11BlendState1**, HRESULT> CreateBlendState1_46;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, D3D11_RASTERIZER_DESC1*, ID3D11RasterizerState1**, HRESULT> CreateRasterizerState1_47;

            /// <summary>
            /// Has the longest signature among the table's later slots. Its argument order matches
            /// the static entry point for slot 48 exactly.
            /// </summary>
            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, uint, D3D_FEATURE_LEVEL*, uint, uint, Guid*, D3D_FEATURE_LEVEL*, ID3DDeviceContextState**, HRESULT> CreateDeviceContextState_48;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, HANDLE, Guid*, void**, HRESULT> OpenSharedResource1_49;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, PCWSTR, uint, Guid*, void**, HRESULT> OpenSharedResourceByName_50;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, ID3D11DeviceContext2**, void> GetImmediateContext2_51;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, uint, ID3D11DeviceContext2**, HRESULT> CreateDeferredContext2_52;

            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, ID3D11Resource*, uint*, D3D11_PACKED_MIP_DESC*, D3D11_TILE_SHAPE*, uint*, uint, D3D11_SUBRESOURCE_TILING*, void> GetResourceTiling_53;

            /// <summary>
            /// This is slot 54, the last one, so on a 64-bit process the whole table takes 54 × 8 =
            /// 432 bytes.
            /// </summary>
            internal delegate *unmanaged [Stdcall]<ID3D11Device2*, DXGI_FORMAT, uint, uint, uint*, HRESULT> CheckMultisampleQualityLevels1_54;
        }
    }
}
