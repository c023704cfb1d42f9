/*
 * Provides the stdcall entry points that native code calls on a Direct3D 11 device-context
 * interface, along with a few managed convenience overloads. Each static UnmanagedCallersOnly
 * method gets the raw interface pointer pThis and asks ComHelpers.UnwrapCCW for the managed object
 * behind it. It then passes every other argument through unchanged, so all reading and writing of
 * caller buffers happens in that unwrapped object. Methods that return void or a plain value have
 * no error code to report with, so any exception in them, including a failed unwrap, ends the
 * process through Environment.FailFast. FinishCommandList returns an HRESULT and instead turns
 * failures into a return code. The internal overloads pin managed refs or spans, derive pointer
 * and count arguments, and then call the pointer-based overloads of the same name.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Windows.Win32.Graphics.Direct3D11;

internal unsafe partial struct ID3D11DeviceContext3 : IVTable<ID3D11DeviceContext3, ID3D11DeviceContext3.Vtbl>, IVTable, IComIID
{
    /// <summary>
    /// Native callers reach this through a function pointer, and managed code cannot call an
    /// UnmanagedCallersOnly method directly. Every void method below follows the same steps: unwrap
    /// pThis, stop if the unwrap failed, then forward the pointers as given. Null handling for
    /// ppDepthStencilState or pStencilRef is therefore left to the unwrapped object.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void OMGetDepthStencilState( ID3D11DeviceContext3* pThis, ID3D11DepthStencilState** ppDepthStencilState, uint* pStencilRef ) {
        try {
            // UnwrapCCW returns a status and, through the out parameter, the managed
            // implementation behind pThis. Use unwrapped only after that status has been checked.
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            // A failed unwrap becomes an exception here, and the catch below turns it into process
            // termination instead of a call on an unusable object.
            comWrappers.ThrowOnFailure();
            unwrapped.OMGetDepthStencilState(ppDepthStencilState, pStencilRef);
        }
        catch(System.Exception e) {
            // An exception must not cross back into native code, and a void method has no return
            // code to carry it. The process is therefore ended, with the exception attached for
            // diagnostics.
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// NumBuffers is forwarded as given and is never compared with the length of ppSOTargets, so
    /// the native caller must size that array for NumBuffers entries.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void SOGetTargets( ID3D11DeviceContext3* pThis, uint NumBuffers, ID3D11Buffer** ppSOTargets ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.SOGetTargets(NumBuffers, ppSOTargets);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// This getter has a single output pointer and takes the same unwrap-then-forward path as the
    /// one above, with any failure ending the process.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void RSGetState( ID3D11DeviceContext3* pThis, ID3D11RasterizerState** ppRasterizerState ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.RSGetState(ppRasterizerState);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// OverloadResolutionPriority(1) makes the C# compiler prefer this ref-based overload when a
    /// call could bind to more than one RSGetViewports overload. Managed callers can then pass a
    /// uint variable instead of taking its address.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal void RSGetViewports( ref uint pNumViewports, D3D11_VIEWPORT* pViewports ) {
        // Pinning holds the caller's uint at a fixed address while its pointer is handed on, so
        // any value written through that pointer lands in the caller's variable. pViewports passes
        // through untouched, so its size must match the count the caller supplies.
        fixed (uint* pNumViewports_local = &pNumViewports) {
            // With two arguments this call binds to the instance overload that takes a uint
            // pointer, not to the three-argument static entry point below.
            RSGetViewports(pNumViewports_local, pViewports);
        }
    }

    /// <summary>
    /// pNumViewports is passed as a pointer, so the implementation can both read the count and
    /// write one back through the same memory. Nothing here copies it.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void RSGetViewports( ID3D11DeviceContext3* pThis, uint* pNumViewports, D3D11_VIEWPORT* pViewports ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.RSGetViewports(pNumViewports, pViewports);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Offers the same ref-to-pointer convenience as RSGetViewports and is preferred over the other
    /// RSGetScissorRects overloads.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal void RSGetScissorRects( ref uint pNumRects, Windows.Win32.Foundation.RECT* pRects ) {
        // The fixed block ends when the call returns, so the pinned pointer is valid only for the
        // duration of that call and must not be stored.
        fixed (uint* pNumRects_local = &pNumRects) {
            RSGetScissorRects(pNumRects_local, pRects);
        }
    }

    /// <summary>
    /// This is the scissor-rectangle counterpart of the static RSGetViewports entry point. pRects
    /// is a Win32 RECT array whose length the caller governs through pNumRects.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void RSGetScissorRects( ID3D11DeviceContext3* pThis, uint* pNumRects, Windows.Win32.Foundation.RECT* pRects ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.RSGetScissorRects(pNumRects, pRects);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// The slot range is not validated here. For example, StartSlot 2 with NumViews 3 asks for
    /// slots 2, 3 and 4, and any range checking is left to the unwrapped object.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void HSGetShaderResources( ID3D11DeviceContext3* pThis, uint StartSlot, uint NumViews, ID3D11ShaderResourceView** ppShaderResourceViews ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.HSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// One call carries three outputs: the shader pointer, the class-instance array and the count
    /// pointer. All are forwarded, so the implementation decides how ppClassInstances relates to
    /// pNumClassInstances.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void HSGetShader( ID3D11DeviceContext3* pThis, ID3D11HullShader** ppHullShader, ID3D11ClassInstance** ppClassInstances, uint* pNumClassInstances ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.HSGetShader(ppHullShader, ppClassInstances, pNumClassInstances);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Sampler slots follow the same StartSlot-plus-count rule as the shader-resource getter above,
    /// and the count is not checked against ppSamplers.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void HSGetSamplers( ID3D11DeviceContext3* pThis, uint StartSlot, uint NumSamplers, ID3D11SamplerState** ppSamplers ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.HSGetSamplers(StartSlot, NumSamplers, ppSamplers);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Arguments are forwarded unchanged. An exception from the implementation itself is handled
    /// the same way as a failed unwrap: the process ends and nothing is returned.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void HSGetConstantBuffers( ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, ID3D11Buffer** ppConstantBuffers ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.HSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// The domain-shader getters from here on mirror the hull-shader ones above argument for
    /// argument and differ only in the forwarded method.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void DSGetShaderResources( ID3D11DeviceContext3* pThis, uint StartSlot, uint NumViews, ID3D11ShaderResourceView** ppShaderResourceViews ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.DSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Like HSGetShader, this forwards the class-instance array and its count pointer together,
    /// leaving their pairing to the implementation.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void DSGetShader( ID3D11DeviceContext3* pThis, ID3D11DomainShader** ppDomainShader, ID3D11ClassInstance** ppClassInstances, uint* pNumClassInstances ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.DSGetShader(ppDomainShader, ppClassInstances, pNumClassInstances);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// The same StartSlot-plus-count convention applies; for example, StartSlot 0 with NumSamplers
    /// 4 covers slots 0 to 3.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void DSGetSamplers( ID3D11DeviceContext3* pThis, uint StartSlot, uint NumSamplers, ID3D11SamplerState** ppSamplers ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.DSGetSamplers(StartSlot, NumSamplers, ppSamplers);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// NumBuffers is not checked against ppConstantBuffers here, so the caller must supply at least
    /// that many entries.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void DSGetConstantBuffers( ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, ID3D11Buffer** ppConstantBuffers ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.DSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// The compute-shader getters follow the same slot conventions and add a getter for
    /// unordered-access views.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void CSGetShaderResources( ID3D11DeviceContext3* pThis, uint StartSlot, uint NumViews, ID3D11ShaderResourceView** ppShaderResourceViews ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.CSGetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// NumUAVs counts the views starting at StartSlot. ppUnorderedAccessViews must hold at least
    /// that many entries because the count is not checked against it here.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void CSGetUnorderedAccessViews( ID3D11DeviceContext3* pThis, uint StartSlot, uint NumUAVs, ID3D11UnorderedAccessView** ppUnorderedAccessViews ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.CSGetUnorderedAccessViews(StartSlot, NumUAVs, ppUnorderedAccessViews);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// The shader, class-instance array and count pointers are forwarded together, exactly as in
    /// the hull and domain versions.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void CSGetShader( ID3D11DeviceContext3* pThis, ID3D11ComputeShader** ppComputeShader, ID3D11ClassInstance** ppClassInstances, uint* pNumClassInstances ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.CSGetShader(ppComputeShader, ppClassInstances, pNumClassInstances);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Sampler slots are forwarded as given, with no range or null checks at this level.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void CSGetSamplers( ID3D11DeviceContext3* pThis, uint StartSlot, uint NumSamplers, ID3D11SamplerState** ppSamplers ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.CSGetSamplers(StartSlot, NumSamplers, ppSamplers);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// This is the last of the compute-shader getters, and it has the same forward-or-terminate
    /// behaviour as the others.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void CSGetConstantBuffers( ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, ID3D11Buffer** ppConstantBuffers ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.CSGetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// pThis is the only argument, so the only ways this can fail are an unwrap failure or an
    /// exception from the implementation, and both end the process.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void ClearState( ID3D11DeviceContext3* pThis ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.ClearState();
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Flush has the same shape as ClearState. If the implementation throws, the error is not
    /// reported to the native caller; the process terminates instead.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void Flush( ID3D11DeviceContext3* pThis ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.Flush();
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Hands the implementation's context type straight back to the native caller as the return
    /// value, with no status alongside it.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static D3D11_DEVICE_CONTEXT_TYPE GetType( ID3D11DeviceContext3* pThis ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            return unwrapped.GetType();
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            // FailFast never returns, but the compiler cannot see that. This rethrow gives the
            // value-returning method a path that does not fall off the end.
            throw;
        }
    }

    /// <summary>
    /// The flags value is passed back unchanged. As with GetType, there is no error code, so a
    /// failure cannot be told apart from a normal result and ends the process instead.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static uint GetContextFlags( ID3D11DeviceContext3* pThis ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            return unwrapped.GetContextFlags();
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// This is the one entry point here that returns an HRESULT, so it reports failures as codes
    /// instead of ending the process.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static global::Windows.Win32.Foundation.HRESULT FinishCommandList( ID3D11DeviceContext3* pThis, Windows.Win32.Foundation.BOOL RestoreDeferredContextState, ID3D11CommandList** ppCommandList ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            // A failed unwrap is returned as-is, so the native caller sees that exact code. On
            // this path nothing here writes to ppCommandList.
            if(comWrappers.Failed) {
                return comWrappers;
            }
            // RestoreDeferredContextState stays a Win32 BOOL and is forwarded without conversion
            // to a C# bool. The implementation's HRESULT is returned directly.
            return unwrapped.FinishCommandList(RestoreDeferredContextState, ppCommandList);
        }
        catch(System.Exception e) {
            // The exception's own HResult integer is reinterpreted as an HRESULT, so the native
            // caller gets an error code instead of an exception crossing into native code.
            return (global::Windows.Win32.Foundation.HRESULT)e.HResult;
        }
    }

    /// <summary>
    /// All the copy arguments, including the pSrcBox pointer and CopyFlags, pass through untouched.
    /// pSrcBox is never dereferenced in this method.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void CopySubresourceRegion1( ID3D11DeviceContext3* pThis, ID3D11Resource* pDstResource, uint DstSubresource, uint DstX, uint DstY, uint DstZ, ID3D11Resource* pSrcResource, uint SrcSubresource, D3D11_BOX* pSrcBox, uint CopyFlags ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.CopySubresourceRegion1(pDstResource, DstSubresource, DstX, DstY, DstZ, pSrcResource, SrcSubresource, pSrcBox, CopyFlags);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// pSrcData is an untyped pointer whose layout is described only by SrcRowPitch and
    /// SrcDepthPitch. This method reads none of it and leaves its interpretation to the
    /// implementation.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void UpdateSubresource1( ID3D11DeviceContext3* pThis, ID3D11Resource* pDstResource, uint DstSubresource, D3D11_BOX* pDstBox, void* pSrcData, uint SrcRowPitch, uint SrcDepthPitch, uint CopyFlags ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.UpdateSubresource1(pDstResource, DstSubresource, pDstBox, pSrcData, SrcRowPitch, SrcDepthPitch, CopyFlags);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Takes a single resource pointer and forwards it without inspection. A throwing
    /// implementation ends the process.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void DiscardResource( ID3D11DeviceContext3* pThis, ID3D11Resource* pResource ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.DiscardResource(pResource);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// The view arrives as the base ID3D11View pointer and is forwarded without any check of its
    /// concrete view type.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void DiscardView( ID3D11DeviceContext3* pThis, ID3D11View* pResourceView ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.DiscardView(pResourceView);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// This managed overload takes the per-buffer first-constant and constant-count arrays as
    /// spans. It derives the buffer count from their length, so callers do not pass NumBuffers
    /// themselves.
    /// </summary>
    internal void VSSetConstantBuffers1( uint StartSlot, ID3D11Buffer** ppConstantBuffers, System.ReadOnlySpan<uint> pFirstConstant, System.ReadOnlySpan<uint> pNumConstants ) {
        // An empty span pins to a null pointer, so two empty spans send null arrays with a count
        // of zero.
        fixed (uint* pNumConstants_local = &pNumConstants.GetPinnableReference()) {
            fixed (uint* pFirstConstant_local = &pFirstConstant.GetPinnableReference()) {
                // The length check runs after pinning but before any call. Lengths 2 and 3 throw
                // ArgumentException, while lengths 3 and 3 go on with NumBuffers 3.
                if(pFirstConstant.Length != pNumConstants.Length) {
                    throw new System.ArgumentException();
                }
                // NumBuffers comes only from the span length. Nothing checks ppConstantBuffers
                // against it, so the caller must size that array to match.
                VSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant_local, pNumConstants_local);
            }
        }
    }

    /// <summary>
    /// This static entry point receives the already-pinned arrays and count, forwards them, and
    /// treats any exception as fatal like the getters.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void VSSetConstantBuffers1( ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, ID3D11Buffer** ppConstantBuffers, uint* pFirstConstant, uint* pNumConstants ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.VSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Gives the hull-shader stage the same span-based convenience as VSSetConstantBuffers1, with
    /// the same rule that both spans have the same length.
    /// </summary>
    internal void HSSetConstantBuffers1( uint StartSlot, ID3D11Buffer** ppConstantBuffers, System.ReadOnlySpan<uint> pFirstConstant, System.ReadOnlySpan<uint> pNumConstants ) {
        fixed (uint* pNumConstants_local = &pNumConstants.GetPinnableReference()) {
            fixed (uint* pFirstConstant_local = &pFirstConstant.GetPinnableReference()) {
                // Mismatched span lengths throw before any pointer reaches the implementation, and
                // the fixed blocks release their pins as the exception leaves.
                if(pFirstConstant.Length != pNumConstants.Length) {
                    throw new System.ArgumentException();
                }
                // Five arguments bind this call to the pointer-taking instance overload, not to
                // the static entry point that also takes pThis.
                HSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant_local, pNumConstants_local);
            }
        }
    }

    /// <summary>
    /// Forwards the hull-shader constant-buffer arguments unchanged, and a failed unwrap or thrown
    /// exception ends the process.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void HSSetConstantBuffers1( ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, ID3D11Buffer** ppConstantBuffers, uint* pFirstConstant, uint* pNumConstants ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.HSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

    /// <summary>
    /// Provides the domain-shader version of the span-based constant-buffer setter, built the same
    /// way as the vertex and hull versions.
    /// </summary>
    internal void DSSetConstantBuffers1( uint StartSlot, ID3D11Buffer** ppConstantBuffers, System.ReadOnlySpan<uint> pFirstConstant, System.ReadOnlySpan<uint> pNumConstants ) {
        fixed (uint* pNumConstants_local = &pNumConstants.GetPinnableReference()) {
            fixed (uint* pFirstConstant_local = &pFirstConstant.GetPinnableReference()) {
                // This has the same equal-length rule as the other setters. For example,
                // first-constant and constant-count spans of lengths 1 and 2 throw.
                if(pFirstConstant.Length != pNumConstants.Length) {
                    throw new System.ArgumentException();
                }
                // The count passed on is the constant-count span's length, which the check above
                // has already made equal to the first-constant span's length.
                DSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, pFirstConstant_local, pNumConstants_local);
            }
        }
    }

    /// <summary>
    /// This is the final native entry point here, and it forwards the domain-shader constant-buffer
    /// arguments with the same fatal handling of exceptions.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
    private static void DSSetConstantBuffers1( ID3D11DeviceContext3* pThis, uint StartSlot, uint NumBuffers, ID3D11Buffer** ppConstantBuffers, uint* pFirstConstant, uint* pNumConstants ) {
        try {
            var comWrappers = ComHelpers.UnwrapCCW<ID3D11DeviceContext3, ID3D11DeviceContext3.Interface>(pThis, out var unwrapped);
            comWrappers.ThrowOnFailure();
            unwrapped.DSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
        }
        catch(System.Exception e) {
            Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
            throw;
        }
    }

}
