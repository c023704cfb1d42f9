/*
 * Native-callable entry points that let unmanaged Direct3D 11 code call a managed implementation
 * of ID3D11DeviceContext4. Each static method marked UnmanagedCallersOnly with stdcall receives
 * the native object pointer, resolves it to the managed Interface object through
 * ComHelpers.UnwrapCCW, and forwards its arguments unchanged. Methods with no HRESULT to return
 * cannot report a managed exception, so any exception ends the process through
 * Environment.FailFast; this includes a failed unwrap that ThrowOnFailure turns into an exception.
 * FinishCommandList returns an HRESULT, so it hands back the failure code instead. A few instance
 * helpers pin ref arguments or spans and pass the resulting pointers to the pointer-taking
 * overloads of the same name.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Direct3D11;

namespace Windows.Win32.Graphics.Direct3D11
{
    internal unsafe partial struct ID3D11DeviceContext4
    {
        /// <summary>
        /// Both out pointers are optional, so a native caller may pass null for either. They reach
        /// the managed implementation exactly as received, with no null check at this layer.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void OMGetDepthStencilState(ID3D11DeviceContext4* pThis, [Optional] ID3D11DepthStencilState** ppDepthStencilState, [Optional] uint* pStencilRef)
        {
            // The try covers both the unwrap and the forwarded call, so a failure in either one
            // lands in the catch below.
            try
            {
                // UnwrapCCW yields an HRESULT rather than throwing. ThrowOnFailure converts a
                // failed one into an exception, and because this void method has no error code to
                // return, the catch turns that into process termination.
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.OMGetDepthStencilState(ppDepthStencilState, pStencilRef);
            }
            catch (Exception e)
            {
                // An exception must not escape an UnmanagedCallersOnly method into its native
                // caller. FailFast therefore ends the process immediately, without running finally
                // blocks, and attaches the exception to the failure report.
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                // FailFast never returns, so this rethrow is never reached. It only keeps the
                // catch block ending in a jump.
                throw;
            }
        }

        /// <summary>
        /// NumBuffers tells how many entries the native array at ppSOTargets holds. The count and
        /// the pointer are forwarded as they are, with no bounds check here.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void SOGetTargets(ID3D11DeviceContext4* pThis, uint NumBuffers, [Optional] ID3D11Buffer** ppSOTargets)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.SOGetTargets(NumBuffers, ppSOTargets);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Unlike most getters in this set, ppRasterizerState carries no Optional marker. It is
        /// still forwarded without any null check.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void RSGetState(ID3D11DeviceContext4* pThis, ID3D11RasterizerState** ppRasterizerState)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.RSGetState(ppRasterizerState);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// OverloadResolutionPriority(1) makes the compiler prefer this overload over an otherwise
        /// applicable pointer overload. Callers can then pass a uint variable by ref instead of
        /// taking its address themselves.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void RSGetViewports(ref uint pNumViewports, D3D11_VIEWPORT* pViewports)
        {
            // Pinning the ref argument gives it a fixed address for the duration of the call, so
            // the callee may read and write the count through the pointer. The pointer must not be
            // kept once the fixed block ends.
            fixed (uint* pNumViewports_ = &pNumViewports)
            {
                // This binds to the pointer-taking instance overload, not the static entry point
                // below, because the static one takes the native this pointer as its first
                // parameter.
                RSGetViewports(pNumViewports_, pViewports);
            }
        }

        /// <summary>
        /// pNumViewports is required while pViewports is optional. Both pointers reach the managed
        /// implementation exactly as the native caller supplied them.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void RSGetViewports(ID3D11DeviceContext4* pThis, uint* pNumViewports, [Optional] D3D11_VIEWPORT* pViewports)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.RSGetViewports(pNumViewports, pViewports);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Scissor-rectangle counterpart of the ref helper for viewports. The priority attribute
        /// has the same purpose: a ref uint argument is chosen over the raw pointer form.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal void RSGetScissorRects(ref uint pNumRects, RECT* pRects)
        {
            // The count variable stays pinned only inside this block. Any writes the callee makes
            // through the pointer land directly in the caller's variable.
            fixed (uint* pNumRects_ = &pNumRects)
            {
                // This forwards to the instance pointer overload. RECT entries are neither copied
                // nor inspected here.
                RSGetScissorRects(pNumRects_, pRects);
            }
        }

        /// <summary>
        /// Only pRects is optional. Passing a null pRects with a valid count pointer is left
        /// entirely to the implementation's handling.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void RSGetScissorRects(ID3D11DeviceContext4* pThis, uint* pNumRects, [Optional] RECT* pRects)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.RSGetScissorRects(pNumRects, pRects);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// StartSlot and NumViews select a run of consecutive slots. For example, StartSlot 2 with
        /// NumViews 3 covers slots 2, 3 and 4. No range check is done here, so slot limits are
        /// enforced, if at all, by the managed implementation.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void HSGetShaderResources(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.HSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// The hull shader out pointer is required, while the class-instance array and its count
        /// pointer are optional. All three are passed through in their original order.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void HSGetShader(ID3D11DeviceContext4* pThis, ID3D11HullShader** ppHullShader, [Optional] ID3D11ClassInstance** ppClassInstances, [Optional] uint* pNumClassInstances)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.HSGetShader(ppHullShader, ppClassInstances, pNumClassInstances);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Same slot-range shape as the hull-stage resource getter, with NumSamplers counting the
        /// entries at ppSamplers.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void HSGetSamplers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.HSGetSamplers(StartSlot, NumSamplers, ppSamplers);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// With a nonzero count, the queried slots run from StartSlot to StartSlot + NumBuffers -
        /// 1. For example, StartSlot 0 and NumBuffers 4 cover slots 0 to 3.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void HSGetConstantBuffers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.HSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Domain-stage shader-resource getter, built the same way as its hull-stage twin: unwrap,
        /// forward, or end the process.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void DSGetShaderResources(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.DSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// The domain shader out pointer is required, and the class-instance pair is optional. The
        /// pointers pass through untouched.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void DSGetShader(ID3D11DeviceContext4* pThis, ID3D11DomainShader** ppDomainShader, [Optional] ID3D11ClassInstance** ppClassInstances, [Optional] uint* pNumClassInstances)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.DSGetShader(ppDomainShader, ppClassInstances, pNumClassInstances);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Domain-stage sampler query. The slot range and array pointer go to the implementation
        /// unchanged.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void DSGetSamplers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.DSGetSamplers(StartSlot, NumSamplers, ppSamplers);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Domain-stage constant-buffer query. NumBuffers must match the capacity of
        /// ppConstantBuffers, but nothing here checks that.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void DSGetConstantBuffers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.DSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Compute-stage shader-resource query. Apart from the callee, it is identical to the other
        /// stages' resource getters.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void CSGetShaderResources(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.CSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// NumUAVs counts the entries at ppUnorderedAccessViews starting from StartSlot. The array
        /// itself is optional and forwarded as given.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void CSGetUnorderedAccessViews(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumUAVs, [Optional] ID3D11UnorderedAccessView** ppUnorderedAccessViews)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.CSGetUnorderedAccessViews(StartSlot, NumUAVs, ppUnorderedAccessViews);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// The compute shader out pointer is required, while the class-instance array and its count
        /// are optional.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void CSGetShader(ID3D11DeviceContext4* pThis, ID3D11ComputeShader** ppComputeShader, [Optional] ID3D11ClassInstance** ppClassInstances, [Optional] uint* pNumClassInstances)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.CSGetShader(ppComputeShader, ppClassInstances, pNumClassInstances);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Compute-stage sampler query. It has the same shape and failure handling as the other
        /// sampler getters.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void CSGetSamplers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.CSGetSamplers(StartSlot, NumSamplers, ppSamplers);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Compute-stage constant-buffer query. It is the last of the per-stage getters in this
        /// set.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void CSGetConstantBuffers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.CSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Takes no arguments beyond the native this pointer. The only work is resolving the
        /// managed object and calling its ClearState.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void ClearState(ID3D11DeviceContext4* pThis)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.ClearState();
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Like ClearState, this only resolves the managed object and calls its Flush, and any
        /// failure ends the process.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void Flush(ID3D11DeviceContext4* pThis)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.Flush();
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// The value returned must be a D3D11_DEVICE_CONTEXT_TYPE, so the call below binds to the
        /// Interface member rather than object.GetType.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static D3D11_DEVICE_CONTEXT_TYPE GetType(ID3D11DeviceContext4* pThis)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                return _this.GetType();
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                // In a value-returning method, this throw is also what lets the catch block
                // compile, since every path must either return a value or throw.
                throw;
            }
        }

        /// <summary>
        /// Returns the implementation's flags unchanged. A failed unwrap or an exception ends the
        /// process instead of yielding a default of zero.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static uint GetContextFlags(ID3D11DeviceContext4* pThis)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                return _this.GetContextFlags();
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// The only HRESULT-returning entry point in this set, so its failures become return codes
        /// instead of process termination.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static HRESULT FinishCommandList(ID3D11DeviceContext4* pThis, BOOL RestoreDeferredContextState, [Optional] ID3D11CommandList** ppCommandList)
        {
            try
            {
                // The unwrap result is checked directly instead of through ThrowOnFailure. A
                // native pointer that cannot be resolved therefore returns its failure code
                // without raising an exception.
                var hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this);
                if (hr.Failed)
                    return hr;

                // The implementation's own HRESULT passes straight back to native code, whether it
                // signals success or failure.
                return _this.FinishCommandList(RestoreDeferredContextState, ppCommandList);
            }
            catch (Exception e)
            {
                // Any exception is reduced to its HResult property, so native code receives a
                // status code and never sees a managed exception unwind.
                return (HRESULT)e.HResult;
            }
        }

        /// <summary>
        /// All ten native arguments map one to one onto the managed call, in the same order.
        /// pSrcBox is optional, and CopyFlags is passed as a raw uint without validation.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void CopySubresourceRegion1(ID3D11DeviceContext4* pThis, ID3D11Resource* pDstResource, uint DstSubresource, uint DstX, uint DstY, uint DstZ, ID3D11Resource* pSrcResource, uint SrcSubresource, [Optional] D3D11_BOX* pSrcBox, uint CopyFlags)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.CopySubresourceRegion1(pDstResource, DstSubresource, DstX, DstY, DstZ, pSrcResource, SrcSubresource, pSrcBox, CopyFlags);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// pSrcData is an untyped pointer whose layout SrcRowPitch and SrcDepthPitch describe. This
        /// layer reads none of it and leaves its interpretation to the implementation.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void UpdateSubresource1(ID3D11DeviceContext4* pThis, ID3D11Resource* pDstResource, uint DstSubresource, [Optional] D3D11_BOX* pDstBox, void* pSrcData, uint SrcRowPitch, uint SrcDepthPitch, uint CopyFlags)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.UpdateSubresource1(pDstResource, DstSubresource, pDstBox, pSrcData, SrcRowPitch, SrcDepthPitch, CopyFlags);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Forwards the resource pointer as given, with no null check or reference counting at this
        /// layer.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void DiscardResource(ID3D11DeviceContext4* pThis, ID3D11Resource* pResource)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.DiscardResource(pResource);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Same pattern as DiscardResource, but for a view pointer.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void DiscardView(ID3D11DeviceContext4* pThis, ID3D11View* pResourceView)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.DiscardView(pResourceView);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Accepts the first-constant and constant-count arrays as spans and derives NumBuffers
        /// from their shared length. ppConstantBuffers stays a raw pointer, so the caller must make
        /// sure it holds at least that many entries.
        /// </summary>
        internal void VSSetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
        {
            // Both spans are pinned before the length check. For an empty span,
            // GetPinnableReference returns a null reference, so the matching pointer is null.
            fixed (uint* pNumConstants_ = &pNumConstants.GetPinnableReference(), pFirstConstant_ = &pFirstConstant.GetPinnableReference())
            {
                // One NumBuffers value describes both arrays, so lengths must agree. For example,
                // lengths 3 and 2 throw, while 3 and 3 pass.
                if (pFirstConstant.Length != pNumConstants.Length)
                    throw new ArgumentException();

                // The count is taken from pNumConstants.Length, which equals pFirstConstant.Length
                // after the check. For example, two-element spans send NumBuffers = 2, and empty
                // spans send 0 with null array pointers.
                VSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant_, pNumConstants_);
            }
        }

        /// <summary>
        /// Receives a count and three parallel arrays from native code. All three array pointers
        /// are optional and are forwarded without checks.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void VSSetConstantBuffers1(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.VSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Hull-stage version of the span helper above, with the same pinning, the same length rule
        /// and the same count derivation.
        /// </summary>
        internal void HSSetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
        {
            // Empty spans again produce null pointers here, which the native side sees together
            // with a count of zero.
            fixed (uint* pNumConstants_ = &pNumConstants.GetPinnableReference(), pFirstConstant_ = &pFirstConstant.GetPinnableReference())
            {
                // Rejects spans of unequal length before any call is made. For example, lengths 1
                // and 4 throw an ArgumentException.
                if (pFirstConstant.Length != pNumConstants.Length)
                    throw new ArgumentException();

                // This forwards to the instance pointer overload, using the shared span length as
                // NumBuffers.
                HSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant_, pNumConstants_);
            }
        }

        /// <summary>
        /// Native entry for the hull-stage call. Like the other void entry points, a failure here
        /// ends the process.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void HSSetConstantBuffers1(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.HSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }

        /// <summary>
        /// Domain-stage version of the span helper. Only the forwarded method name differs from the
        /// vertex and hull versions.
        /// </summary>
        internal void DSSetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
        {
            // The same pinning applies: each pointer stays valid only inside this block.
            fixed (uint* pNumConstants_ = &pNumConstants.GetPinnableReference(), pFirstConstant_ = &pFirstConstant.GetPinnableReference())
            {
                // The length rule is identical: a mismatch throws before anything is forwarded.
                if (pFirstConstant.Length != pNumConstants.Length)
                    throw new ArgumentException();

                // NumBuffers comes from the span length. For example, three entries per span yield
                // a count of 3.
                DSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant_, pNumConstants_);
            }
        }

        /// <summary>
        /// Native entry for domain-stage constant buffers. It is the final forwarding method in
        /// this set and fails the same way as the other void entry points.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
        static void DSSetConstantBuffers1(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
        {
            try
            {
                ComHelpers.UnwrapCCW<ID3D11DeviceContext4, Interface>(pThis, out var _this).ThrowOnFailure();
                _this.DSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
            }
            catch (Exception e)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
                throw;
            }
        }
    }
}
