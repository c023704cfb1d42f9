/*
 * Exposes the Direct3D 11 device-context methods of ID3D11DeviceContext3 in two directions.
 * Span-taking instance helpers pin managed buffers with fixed and take element counts from span
 * lengths. Where an array has a fixed size, they check it holds at least four elements, then pass
 * raw pointers to the pointer-taking overloads. The private static stdcall methods marked
 * UnmanagedCallersOnly are entry points for native callers: each resolves pThis through
 * ComHelpers.UnwrapCCW to the managed ID3D11DeviceContext3.Interface implementation, passes its
 * arguments on unchanged, and returns any result. These methods return no HRESULT, so any
 * exception, including a failed unwrap, ends the process through Environment.FailFast rather than
 * crossing back into native code.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Dxgi.Common;

namespace Windows.Win32.Graphics.Direct3D11
{
    internal partial struct ID3D11DeviceContext3 : IVTable<ID3D11DeviceContext3, ID3D11DeviceContext3.Vtbl>, IVTable, IComIID
    {
        /// <summary>
        /// Uses the length of pUAVInitialCounts as the UAV count, so ppUnorderedAccessViews must
        /// point at no fewer view pointers than that span holds. For example, three initial counts
        /// make NumUAVs 3, and three UAV entries starting at UAVStartSlot are described to the
        /// callee. NumRTVs is taken as given and is not compared with ppRenderTargetViews.
        /// </summary>
        internal unsafe void OMSetRenderTargetsAndUnorderedAccessViews(uint NumRTVs, ID3D11RenderTargetView** ppRenderTargetViews, ID3D11DepthStencilView* pDepthStencilView, uint UAVStartSlot, ID3D11UnorderedAccessView** ppUnorderedAccessViews, ReadOnlySpan<uint> pUAVInitialCounts)
        {
            // Pinning stops the span's memory from moving while the raw pointer is in use. An
            // empty span pins to a null pointer here, so the call goes out with a UAV count of
            // zero and a null counts array.
            fixed (uint* pUAVInitialCounts2 = &pUAVInitialCounts.GetPinnableReference())
            {
                // The int-to-uint cast cannot produce a huge count from a negative length, because
                // a span's length is never below zero.
                OMSetRenderTargetsAndUnorderedAccessViews(NumRTVs, ppRenderTargetViews, pDepthStencilView, UAVStartSlot, (uint)pUAVInitialCounts.Length, ppUnorderedAccessViews, pUAVInitialCounts2);
            }
        }

        /// <summary>
        /// An UnmanagedCallersOnly method cannot be called directly from managed code. Its address
        /// is meant to be taken as an unmanaged function pointer, and CallConvStdcall sets the
        /// calling convention that native callers use to reach it.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void OMSetRenderTargetsAndUnorderedAccessViews(ID3D11DeviceContext3* pThis, uint NumRTVs, [Optional] ID3D11RenderTargetView** ppRenderTargetViews, [Optional] ID3D11DepthStencilView* pDepthStencilView, uint UAVStartSlot, uint NumUAVs, [Optional] ID3D11UnorderedAccessView** ppUnorderedAccessViews, [Optional] uint* pUAVInitialCounts)
        {
            // __result only ever holds the HRESULT of the unwrap step, not of the forwarded call,
            // because the forwarded method returns void.
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                // UnwrapCCW turns the native pointer pThis back into the managed object behind the
                // COM callable wrapper and returns it through Interface. This must happen before
                // forwarding, because pThis is a native pointer and not the managed
                // implementation.
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                // A failed unwrap becomes an exception here. The catch below turns that exception
                // into a process exit, so Interface is never used after a failed lookup.
                __result.ThrowOnFailure();
                // Every argument, including null optional pointers and raw counts, is passed
                // through exactly as received. This layer checks no count against its array and no
                // pointer for null.
                Interface.OMSetRenderTargetsAndUnorderedAccessViews(NumRTVs, ppRenderTargetViews, pDepthStencilView, UAVStartSlot, NumUAVs, ppUnorderedAccessViews, pUAVInitialCounts);
            }
            catch (Exception __exception)
            {
                // An exception must not unwind into the native caller. A void method has no
                // HRESULT through which to report it, so the process is ended with the exception
                // attached as the cause.
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                // FailFast does not return, but the compiler's flow analysis does not treat it
                // that way. The rethrow gives the catch block a defined end, which the compiler
                // requires wherever a value must be returned.
                throw;
            }
        }

        /// <summary>
        /// Raises this span overload above the other applicable overloads, so a call that could
        /// bind to either one binds here and goes through the length check.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal unsafe void OMSetBlendState(ID3D11BlendState* pBlendState, ReadOnlySpan<float> BlendFactor, uint SampleMask)
        {
            // The span is pinned before its length is checked, so a too-short span is pinned and
            // released without any native call being made.
            fixed (float* blendFactor = &BlendFactor.GetPinnableReference())
            {
                // The blend factor is treated as four floats. A span of 4 or more elements passes,
                // while a span of 3 throws ArgumentException before forwarding, so the pointer
                // handed on always covers at least four floats.
                if (BlendFactor.Length < 4)
                {
                    throw new ArgumentException();
                }

                // Only the start of the buffer is passed on, never its length, so elements past
                // the fourth travel along but the callee is not told about them.
                OMSetBlendState(pBlendState, blendFactor, SampleMask);
            }
        }

        /// <summary>
        /// Native entry point for blend state. pBlendState and BlendFactor may be null, as their
        /// Optional markings allow, and are passed on as received along with SampleMask.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void OMSetBlendState(ID3D11DeviceContext3* pThis, [Optional] ID3D11BlendState* pBlendState, [Optional] float* BlendFactor, uint SampleMask)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.OMSetBlendState(pBlendState, BlendFactor, SampleMask);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// Follows the same unwrap, forward and fail-fast steps as the other entry points. A null
        /// pDepthStencilState is allowed, and StencilRef passes through unchanged as a uint.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void OMSetDepthStencilState(ID3D11DeviceContext3* pThis, [Optional] ID3D11DepthStencilState* pDepthStencilState, uint StencilRef)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.OMSetDepthStencilState(pDepthStencilState, StencilRef);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// Takes NumBuffers from the offsets span, so ppSOTargets must hold at least as many buffer
        /// pointers as pOffsets has entries. For example, two offsets make NumBuffers 2, and that
        /// one count covers both arrays.
        /// </summary>
        internal unsafe void SOSetTargets(ID3D11Buffer** ppSOTargets, ReadOnlySpan<uint> pOffsets)
        {
            // An empty pOffsets pins to a null pointer, and the call goes out with NumBuffers set
            // to zero.
            fixed (uint* pOffsets2 = &pOffsets.GetPinnableReference())
            {
                SOSetTargets((uint)pOffsets.Length, ppSOTargets, pOffsets2);
            }
        }

        /// <summary>
        /// Stream-output entry point. NumBuffers arrives from the native caller and is not compared
        /// with either array before it is forwarded.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void SOSetTargets(ID3D11DeviceContext3* pThis, uint NumBuffers, [Optional] ID3D11Buffer** ppSOTargets, [Optional] uint* pOffsets)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.SOSetTargets(NumBuffers, ppSOTargets, pOffsets);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// DrawAuto takes nothing beyond pThis. The only failures it can meet here are a failed
        /// unwrap or an exception from the implementation, and either one ends the process.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void DrawAuto(ID3D11DeviceContext3* pThis)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.DrawAuto();
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// Unlike many parameters here, pBufferForArgs has no Optional marking.
        /// AlignedByteOffsetForArgs is forwarded without any alignment or range check in this
        /// method.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void DrawIndexedInstancedIndirect(ID3D11DeviceContext3* pThis, ID3D11Buffer* pBufferForArgs, uint AlignedByteOffsetForArgs)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.DrawIndexedInstancedIndirect(pBufferForArgs, AlignedByteOffsetForArgs);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// Has the same signature as DrawIndexedInstancedIndirect and differs only in which
        /// Interface method it forwards to.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void DrawInstancedIndirect(ID3D11DeviceContext3* pThis, ID3D11Buffer* pBufferForArgs, uint AlignedByteOffsetForArgs)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.DrawInstancedIndirect(pBufferForArgs, AlignedByteOffsetForArgs);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// The three thread-group counts are forwarded as given. Zero or very large values are not
        /// filtered at this level.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void Dispatch(ID3D11DeviceContext3* pThis, uint ThreadGroupCountX, uint ThreadGroupCountY, uint ThreadGroupCountZ)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.Dispatch(ThreadGroupCountX, ThreadGroupCountY, ThreadGroupCountZ);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// Like the indirect draws, takes an argument buffer and a byte offset and passes both on
        /// unchanged.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void DispatchIndirect(ID3D11DeviceContext3* pThis, ID3D11Buffer* pBufferForArgs, uint AlignedByteOffsetForArgs)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.DispatchIndirect(pBufferForArgs, AlignedByteOffsetForArgs);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// A null pRasterizerState is allowed by the Optional marking and is forwarded as null.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void RSSetState(ID3D11DeviceContext3* pThis, [Optional] ID3D11RasterizerState* pRasterizerState)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.RSSetState(pRasterizerState);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// Takes NumViewports from pViewports.Length, so for calls made through this overload the
        /// count and the array cannot disagree. An empty span sends a count of zero with a null
        /// pointer.
        /// </summary>
        internal unsafe void RSSetViewports(ReadOnlySpan<D3D11_VIEWPORT> pViewports)
        {
            // The viewport structs are pinned where they lie, and the callee reads them through
            // this pointer for the length of the fixed block.
            fixed (D3D11_VIEWPORT* pViewports2 = &pViewports.GetPinnableReference())
            {
                RSSetViewports((uint)pViewports.Length, pViewports2);
            }
        }

        /// <summary>
        /// Native entry point for viewports. The count and the pointer are forwarded together,
        /// exactly as received, with no check that they match.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void RSSetViewports(ID3D11DeviceContext3* pThis, uint NumViewports, [Optional] D3D11_VIEWPORT* pViewports)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.RSSetViewports(NumViewports, pViewports);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// Has the same shape as RSSetViewports: the count comes from the span length. Three RECTs
        /// give NumRects 3 and a pointer to the first one.
        /// </summary>
        internal unsafe void RSSetScissorRects(ReadOnlySpan<RECT> pRects)
        {
            fixed (RECT* pRects2 = &pRects.GetPinnableReference())
            {
                // Casting the length to uint keeps the count in step with the pinned RECT buffer
                // passed alongside it.
                RSSetScissorRects((uint)pRects.Length, pRects2);
            }
        }

        /// <summary>
        /// Native entry point for scissor rectangles. A null pRects is permitted by its marking,
        /// and NumRects is forwarded whether or not it agrees with the pointer.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void RSSetScissorRects(ID3D11DeviceContext3* pThis, uint NumRects, [Optional] RECT* pRects)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.RSSetScissorRects(NumRects, pRects);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// pSrcBox is optional and is passed on even when it is null. The destination coordinates
        /// and both subresource indices are not range-checked here.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void CopySubresourceRegion(ID3D11DeviceContext3* pThis, ID3D11Resource* pDstResource, uint DstSubresource, uint DstX, uint DstY, uint DstZ, ID3D11Resource* pSrcResource, uint SrcSubresource, [Optional] D3D11_BOX* pSrcBox)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.CopySubresourceRegion(pDstResource, DstSubresource, DstX, DstY, DstZ, pSrcResource, SrcSubresource, pSrcBox);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// Both resource pointers are required by the signature. They are forwarded in
        /// destination-then-source order, the same order the native caller supplied them.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void CopyResource(ID3D11DeviceContext3* pThis, ID3D11Resource* pDstResource, ID3D11Resource* pSrcResource)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.CopyResource(pDstResource, pSrcResource);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// pSrcData is an untyped pointer. SrcRowPitch and SrcDepthPitch travel with it unchanged,
        /// so only the implementation decides how many bytes it reads.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void UpdateSubresource(ID3D11DeviceContext3* pThis, ID3D11Resource* pDstResource, uint DstSubresource, [Optional] D3D11_BOX* pDstBox, void* pSrcData, uint SrcRowPitch, uint SrcDepthPitch)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.UpdateSubresource(pDstResource, DstSubresource, pDstBox, pSrcData, SrcRowPitch, SrcDepthPitch);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// The destination buffer and its offset come before the source view, matching the
        /// parameter order received from native code.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void CopyStructureCount(ID3D11DeviceContext3* pThis, ID3D11Buffer* pDstBuffer, uint DstAlignedByteOffset, ID3D11UnorderedAccessView* pSrcView)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.CopyStructureCount(pDstBuffer, DstAlignedByteOffset, pSrcView);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// Follows the same priority and four-element rule as OMSetBlendState. A span of four
        /// floats passes, and a shorter one throws ArgumentException before any pointer is
        /// forwarded.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal unsafe void ClearRenderTargetView(ID3D11RenderTargetView* pRenderTargetView, ReadOnlySpan<float> ColorRGBA)
        {
            fixed (float* colorRGBA = &ColorRGBA.GetPinnableReference())
            {
                // The check sits inside the fixed block, so the span is already pinned when a
                // short input is rejected.
                if (ColorRGBA.Length < 4)
                {
                    throw new ArgumentException();
                }

                ClearRenderTargetView(pRenderTargetView, colorRGBA);
            }
        }

        /// <summary>
        /// Receives the color as a bare float pointer. No length check happens on this path, so the
        /// four-element rule holds only for calls made through the span overload.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void ClearRenderTargetView(ID3D11DeviceContext3* pThis, ID3D11RenderTargetView* pRenderTargetView, float* ColorRGBA)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.ClearRenderTargetView(pRenderTargetView, ColorRGBA);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// Applies the same four-element rule to uint clear values. Four or more pass, and fewer
        /// throw before the native call.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal unsafe void ClearUnorderedAccessViewUint(ID3D11UnorderedAccessView* pUnorderedAccessView, ReadOnlySpan<uint> Values)
        {
            fixed (uint* values = &Values.GetPinnableReference())
            {
                if (Values.Length < 4)
                {
                    throw new ArgumentException();
                }

                ClearUnorderedAccessViewUint(pUnorderedAccessView, values);
            }
        }

        /// <summary>
        /// The native path takes the values pointer as received, so a native caller is not held to
        /// the four-element minimum here.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void ClearUnorderedAccessViewUint(ID3D11DeviceContext3* pThis, ID3D11UnorderedAccessView* pUnorderedAccessView, uint* Values)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.ClearUnorderedAccessViewUint(pUnorderedAccessView, Values);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// This is the float version of the unordered-access-view clear. It has the same priority
        /// attribute and the same length check as the uint version above.
        /// </summary>
        [OverloadResolutionPriority(1)]
        internal unsafe void ClearUnorderedAccessViewFloat(ID3D11UnorderedAccessView* pUnorderedAccessView, ReadOnlySpan<float> Values)
        {
            fixed (float* values = &Values.GetPinnableReference())
            {
                // Checking for fewer than 4 means an empty span, which pins to a null pointer, is
                // rejected before that null pointer could be forwarded.
                if (Values.Length < 4)
                {
                    throw new ArgumentException();
                }

                ClearUnorderedAccessViewFloat(pUnorderedAccessView, values);
            }
        }

        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void ClearUnorderedAccessViewFloat(ID3D11DeviceContext3* pThis, ID3D11UnorderedAccessView* pUnorderedAccessView, float* Values)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.ClearUnorderedAccessViewFloat(pUnorderedAccessView, Values);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// ClearFlags is forwarded as a raw uint rather than an enum, and Stencil as a single byte,
        /// so both values are passed on bit for bit.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void ClearDepthStencilView(ID3D11DeviceContext3* pThis, ID3D11DepthStencilView* pDepthStencilView, uint ClearFlags, float Depth, byte Stencil)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.ClearDepthStencilView(pDepthStencilView, ClearFlags, Depth, Stencil);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// Passes the shader resource view straight through. A null view is not ruled out by any
        /// check in this method.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void GenerateMips(ID3D11DeviceContext3* pThis, ID3D11ShaderResourceView* pShaderResourceView)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.GenerateMips(pShaderResourceView);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// Pairs with GetResourceMinLOD. MinLOD is forwarded as a float with no clamping at this
        /// level.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void SetResourceMinLOD(ID3D11DeviceContext3* pThis, ID3D11Resource* pResource, float MinLOD)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.SetResourceMinLOD(pResource, MinLOD);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// Unlike the other entry points here, this one returns a value: the float from the
        /// implementation is handed back to the native caller as is.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe float GetResourceMinLOD(ID3D11DeviceContext3* pThis, ID3D11Resource* pResource)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                // The return sits inside the try block. If the implementation throws, the catch
                // ends the process, so no default float is ever returned.
                return Interface.GetResourceMinLOD(pResource);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// Format is a DXGI_FORMAT value and is passed on unchanged alongside the two resource and
        /// subresource pairs.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void ResolveSubresource(ID3D11DeviceContext3* pThis, ID3D11Resource* pDstResource, uint DstSubresource, ID3D11Resource* pSrcResource, uint SrcSubresource, DXGI_FORMAT Format)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.ResolveSubresource(pDstResource, DstSubresource, pSrcResource, SrcSubresource, Format);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// BOOL is the Win32 four-byte boolean. It is forwarded as the same struct, with no
        /// conversion to a .NET bool.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void ExecuteCommandList(ID3D11DeviceContext3* pThis, ID3D11CommandList* pCommandList, BOOL RestoreContextState)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.ExecuteCommandList(pCommandList, RestoreContextState);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// A start slot and count pair describes the hull-shader resource views. The array pointer
        /// may be null and is forwarded as received.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void HSSetShaderResources(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.HSSetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// Here the class-instance count comes after its array, the reverse of HSSetSamplers and
        /// HSSetConstantBuffers, where the count comes before the array. Callers of this method
        /// must follow this order.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void HSSetShader(ID3D11DeviceContext3* pThis, [Optional] ID3D11HullShader* pHullShader, [Optional] ID3D11ClassInstance** ppClassInstances, uint NumClassInstances)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.HSSetShader(pHullShader, ppClassInstances, NumClassInstances);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// Sampler binding for the hull stage. StartSlot and NumSamplers are forwarded without
        /// being checked against any slot limit.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void HSSetSamplers(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.HSSetSamplers(StartSlot, NumSamplers, ppSamplers);
            }
            catch (Exception __exception)
            {
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// Constant-buffer binding for the hull stage. It has the same slot-and-count shape as the
        /// sampler and shader-resource entry points above it.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
        private static unsafe void HSSetConstantBuffers(ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers)
        {
            Windows.Win32.Foundation.HRESULT __result;
            ID3D11DeviceContext3.Interface Interface;
            try
            {
                __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out Interface);
                __result.ThrowOnFailure();
                Interface.HSSetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
            }
            catch (Exception __exception)
            {
                // As in every void entry point here, an exception ends the process instead of
                // reaching the native caller.
                Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }
    }
}
