/*
 * Native-callable entry points for ID3D11DeviceContext1 methods, plus a few managed overloads that
 * pin their arguments and call pointer-based overloads. Each static entry point receives the
 * interface pointer pThis from native code and resolves it with ComHelpers.UnwrapCCW to an
 * ID3D11DeviceContext1.Interface implementation. It then forwards its remaining arguments
 * unchanged and returns whatever the implementation returns. Because these methods are marked
 * UnmanagedCallersOnly, no exception may propagate back to the native caller. The void and
 * value-returning entries therefore end the process with Environment.FailFast, while
 * FinishCommandList, the only HRESULT-returning entry here, turns a failure into a returned
 * HRESULT.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Direct3D11
{
    internal unsafe partial struct ID3D11DeviceContext1 : IVTable<ID3D11DeviceContext1, ID3D11DeviceContext1.Vtbl>, IVTable, IComIID
    {
        /// <summary>
        /// UnmanagedCallersOnly means this method is reached only through a function pointer from
        /// native code and cannot be called directly from C#; the out-pointers ppDepthStencilState
        /// and pStencilRef are filled by the managed implementation, not by this wrapper.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void OMGetDepthStencilState(ID3D11DeviceContext1* pThis, ID3D11DepthStencilState** ppDepthStencilState, uint* pStencilRef)
        {
            // The try also covers the unwrap, so a pThis that cannot be resolved ends in the
            // fail-fast path rather than unwinding an exception into native frames.
            try
            {
                // ThrowOnFailure is chained so that a failed unwrap is not silently ignored; this
                // void method has no return value that could carry the HRESULT back.
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                // unwrapResult is used only after the unwrap succeeded; the native pointers are
                // passed through untouched, so their validity rests with the native caller.
                unwrapResult.OMGetDepthStencilState(ppDepthStencilState, pStencilRef);
            }
            catch (Exception e)
            {
                // An exception must not cross into the native caller, and a void method has no
                // HRESULT to report it in, so the process is terminated with the exception
                // attached for diagnostics.
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                // Never reached because FailFast does not return; it gives the catch block an
                // ending that does not fall through.
                throw;
            }
        }

        /// <summary>
        /// Same unwrap-and-forward shape as the other entries; NumBuffers tells the implementation
        /// how many slots ppSOTargets can hold.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void SOGetTargets(ID3D11DeviceContext1* pThis, uint NumBuffers, ID3D11Buffer** ppSOTargets)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.SOGetTargets(NumBuffers, ppSOTargets);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Forwards the single out-pointer for the rasterizer state; nothing is read or released
        /// here.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void RSGetState(ID3D11DeviceContext1* pThis, ID3D11RasterizerState** ppRasterizerState)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.RSGetState(ppRasterizerState);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// OverloadResolutionPriority(1) raises this overload when C# chooses among applicable
        /// candidates, so callers can pass a uint variable instead of taking its address
        /// themselves.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void RSGetViewports(ref uint pNumViewports, D3D11_VIEWPORT* pViewports)
        {
            // The count is pinned for the whole forwarded call, so any value the implementation
            // writes back through the pointer lands directly in the caller's variable.
            fixed (uint* _pNumViewports = &pNumViewports)
            {
                // Calls the instance overload taking uint*, not the static entry point below,
                // whose first parameter is pThis.
                RSGetViewports(_pNumViewports, pViewports);
            }
        }

        /// <summary>
        /// Native entry for RSGetViewports; the count arrives as a raw uint* and is handed on
        /// without being read or checked.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void RSGetViewports(ID3D11DeviceContext1* pThis, uint* pNumViewports, D3D11_VIEWPORT* pViewports)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.RSGetViewports(pNumViewports, pViewports);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Same pinning pattern as the RSGetViewports ref overload, applied to the scissor
        /// rectangle count.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void RSGetScissorRects(ref uint pNumRects, RECT* pRects)
        {
            // fixed keeps pNumRects from moving while its address is in use, which matters when
            // the variable lives on the managed heap, for example as a field of a class.
            fixed (uint* _pNumRects = &pNumRects)
            {
                RSGetScissorRects(_pNumRects, pRects);
            }
        }

        /// <summary>
        /// Native entry for RSGetScissorRects; pNumRects and pRects go to the implementation
        /// exactly as received.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void RSGetScissorRects(ID3D11DeviceContext1* pThis, uint* pNumRects, RECT* pRects)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.RSGetScissorRects(pNumRects, pRects);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// StartSlot and NumViews select a contiguous slot range: StartSlot 2 with NumViews 3
        /// covers slots 2, 3 and 4, so ppShaderResourceViews must have room for three pointers.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void HSGetShaderResources(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumViews, ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.HSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// pNumClassInstances is passed as a pointer so the implementation can both read and update
        /// the count; ppClassInstances is forwarded as given.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void HSGetShader(ID3D11DeviceContext1* pThis, ID3D11HullShader** ppHullShader, ID3D11ClassInstance** ppClassInstances, uint* pNumClassInstances)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.HSGetShader(ppHullShader, ppClassInstances, pNumClassInstances);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// The StartSlot and NumSamplers pair describes a slot range in the same way as
        /// HSGetShaderResources, sized to ppSamplers.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void HSGetSamplers(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumSamplers, ID3D11SamplerState** ppSamplers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.HSGetSamplers(StartSlot, NumSamplers, ppSamplers);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Constant-buffer getter for the hull stage; ppConstantBuffers must hold NumBuffers
        /// entries starting at StartSlot.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void HSGetConstantBuffers(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumBuffers, ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.HSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Domain-stage counterpart of HSGetShaderResources with the same slot-range arguments.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void DSGetShaderResources(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumViews, ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.DSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Same three-pointer layout as HSGetShader, for the domain shader and its class instances.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void DSGetShader(ID3D11DeviceContext1* pThis, ID3D11DomainShader** ppDomainShader, ID3D11ClassInstance** ppClassInstances, uint* pNumClassInstances)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.DSGetShader(ppDomainShader, ppClassInstances, pNumClassInstances);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Domain-stage sampler getter; arguments pass through unchanged.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void DSGetSamplers(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumSamplers, ID3D11SamplerState** ppSamplers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.DSGetSamplers(StartSlot, NumSamplers, ppSamplers);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Domain-stage constant-buffer getter, following the same slot-range pattern.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void DSGetConstantBuffers(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumBuffers, ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.DSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Compute-stage shader resource getter, mirroring the hull and domain versions.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void CSGetShaderResources(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumViews, ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.CSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// NumUAVs is the count of unordered access view slots read from StartSlot onward into
        /// ppUnorderedAccessViews.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void CSGetUnorderedAccessViews(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumUAVs, ID3D11UnorderedAccessView** ppUnorderedAccessViews)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.CSGetUnorderedAccessViews(StartSlot, NumUAVs, ppUnorderedAccessViews);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Compute-stage shader getter with the same shader, class-instance and count pointers as
        /// HSGetShader.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void CSGetShader(ID3D11DeviceContext1* pThis, ID3D11ComputeShader** ppComputeShader, ID3D11ClassInstance** ppClassInstances, uint* pNumClassInstances)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.CSGetShader(ppComputeShader, ppClassInstances, pNumClassInstances);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Compute-stage sampler getter; the slot range is forwarded as given.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void CSGetSamplers(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumSamplers, ID3D11SamplerState** ppSamplers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.CSGetSamplers(StartSlot, NumSamplers, ppSamplers);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Compute-stage constant-buffer getter; like the other getters it returns nothing to
        /// report a failure.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void CSGetConstantBuffers(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumBuffers, ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.CSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Takes only pThis, so a failed unwrap or a throwing implementation still ends the
        /// process, since there is no return value to carry the error.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void ClearState(ID3D11DeviceContext1* pThis)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.ClearState();
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Forwards Flush with no arguments; failures take the same fail-fast route as every other
        /// void entry.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void Flush(ID3D11DeviceContext1* pThis)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.Flush();
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// A failure cannot be reported through this return type, so instead of returning some
        /// default value the catch terminates the process.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static D3D11_DEVICE_CONTEXT_TYPE GetType(ID3D11DeviceContext1* pThis)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                // The value comes straight from the implementation; this wrapper does not validate
                // or map it.
                return unwrapResult.GetType();
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                // Unreachable after FailFast, but in a value-returning method it also lets the
                // catch block end without a return statement.
                throw;
            }
        }

        /// <summary>
        /// Returns the implementation's flags as a raw uint with no masking applied.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static uint GetContextFlags(ID3D11DeviceContext1* pThis)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                return unwrapResult.GetContextFlags();
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Unlike the other entries, failures become the return value here instead of ending the
        /// process, because the HRESULT return gives native callers a way to see them.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static HRESULT FinishCommandList(ID3D11DeviceContext1* pThis, BOOL RestoreDeferredContextState, ID3D11CommandList** ppCommandList)
        {
            try
            {
                // The unwrap result is kept instead of passed to ThrowOnFailure, so a failed
                // unwrap is returned as-is without raising an exception.
                HRESULT unwrapHr = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult);
                if (unwrapHr.Failed)
                {
                    return unwrapHr;
                }

                // On success the implementation's HRESULT is returned unchanged, including any
                // failure code that it reports itself.
                return unwrapResult.FinishCommandList(RestoreDeferredContextState, ppCommandList);
            }
            catch (Exception e)
            {
                // Any exception from the implementation is reduced to its HResult; the exception
                // object itself is dropped, so only that code reaches the native caller.
                return (HRESULT)e.HResult;
            }
        }

        /// <summary>
        /// All nine arguments after pThis are forwarded in the same order, so this parameter list
        /// must stay aligned with the implementation's signature.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void CopySubresourceRegion1(ID3D11DeviceContext1* pThis, ID3D11Resource* pDstResource, uint DstSubresource, uint DstX, uint DstY, uint DstZ, ID3D11Resource* pSrcResource, uint SrcSubresource, D3D11_BOX* pSrcBox, uint CopyFlags)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.CopySubresourceRegion1(pDstResource, DstSubresource, DstX, DstY, DstZ, pSrcResource, SrcSubresource, pSrcBox, CopyFlags);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// pSrcData is an untyped pointer that the implementation interprets using SrcRowPitch and
        /// SrcDepthPitch; this wrapper copies nothing itself.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void UpdateSubresource1(ID3D11DeviceContext1* pThis, ID3D11Resource* pDstResource, uint DstSubresource, D3D11_BOX* pDstBox, void* pSrcData, uint SrcRowPitch, uint SrcDepthPitch, uint CopyFlags)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.UpdateSubresource1(pDstResource, DstSubresource, pDstBox, pSrcData, SrcRowPitch, SrcDepthPitch, CopyFlags);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Forwards the resource pointer without touching its reference count.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void DiscardResource(ID3D11DeviceContext1* pThis, ID3D11Resource* pResource)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.DiscardResource(pResource);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// View counterpart of DiscardResource; pResourceView is passed through as received.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void DiscardView(ID3D11DeviceContext1* pThis, ID3D11View* pResourceView)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.DiscardView(pResourceView);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Derives NumBuffers from the span lengths instead of taking it separately: with
        /// pFirstConstant {0, 16} and pNumConstants {16, 32}, NumBuffers is 2, and
        /// ppConstantBuffers must point at two buffer pointers because its length is not checked
        /// here.
        /// </summary>
        internal void VSSetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
        {
            // Pinning an empty span yields a null pointer, so two empty spans forward null arrays
            // with a NumBuffers of 0.
            fixed (uint* _pNumConstants = pNumConstants)
            {
                fixed (uint* _pFirstConstant = pFirstConstant)
                {
                    // The lengths must match because only one count is forwarded for both arrays;
                    // the check runs inside the fixed blocks but before any call is made.
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new ArgumentException();
                    }

                    // Calls the pointer-based instance overload, which is a different method from
                    // the static entry point below.
                    VSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, _pFirstConstant, _pNumConstants);
                }
            }
        }

        /// <summary>
        /// Native entry for the vertex stage; the counts and offsets arrive as raw pointers and are
        /// not checked against NumBuffers.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void VSSetConstantBuffers1(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumBuffers, ID3D11Buffer** ppConstantBuffers, uint* pFirstConstant, uint* pNumConstants)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.VSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Same span-to-pointer pattern as VSSetConstantBuffers1, applied to the hull shader stage.
        /// </summary>
        internal void HSSetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
        {
            fixed (uint* _pNumConstants = pNumConstants)
            {
                fixed (uint* _pFirstConstant = pFirstConstant)
                {
                    // For example, spans of lengths 3 and 2 throw ArgumentException before
                    // anything is forwarded.
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new ArgumentException();
                    }

                    // The uint cast of the span length is the only count passed on, so it doubles
                    // as the number of entries read from ppConstantBuffers.
                    HSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, _pFirstConstant, _pNumConstants);
                }
            }
        }

        /// <summary>
        /// Native entry for the hull stage; the pointer arguments are forwarded without inspection.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void HSSetConstantBuffers1(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumBuffers, ID3D11Buffer** ppConstantBuffers, uint* pFirstConstant, uint* pNumConstants)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.HSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Domain-stage copy of the span overload; both spans stay pinned until the forwarded call
        /// returns.
        /// </summary>
        internal void DSSetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
        {
            fixed (uint* _pNumConstants = pNumConstants)
            {
                fixed (uint* _pFirstConstant = pFirstConstant)
                {
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new ArgumentException();
                    }

                    // Both pinned pointers stay valid only inside these fixed blocks, so the
                    // forwarded call must not keep them after it returns.
                    DSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, _pFirstConstant, _pNumConstants);
                }
            }
        }

        /// <summary>
        /// Native entry for the domain stage, with the same fail-fast handling as the other void
        /// entries.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        static void DSSetConstantBuffers1(ID3D11DeviceContext1* pThis, uint StartSlot, uint NumBuffers, ID3D11Buffer** ppConstantBuffers, uint* pFirstConstant, uint* pNumConstants)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(pThis, out var unwrapResult)
                    .ThrowOnFailure();
                unwrapResult.DSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }
    }

}
