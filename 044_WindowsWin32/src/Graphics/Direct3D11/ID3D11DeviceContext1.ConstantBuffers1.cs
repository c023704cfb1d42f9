using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace Windows.Win32.Graphics.Direct3D11
{
    [Guid("BB2C6FAA-B5FB-4082-8E6B-388B8CFA90E1")]
    [SupportedOSPlatform("windows8.0")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal unsafe partial struct ID3D11DeviceContext1 : IVTable<ID3D11DeviceContext1, ID3D11DeviceContext1.Vtbl>, IVTable, IComIID
    {
        internal static readonly Guid IID_Guid = new Guid(0xBB2C6FAA, 0xB5FB, 0x4082, 0x8E, 0x6B, 0x38, 0x8B, 0x8C, 0xFA, 0x90, 0xE1);

        internal void GSSetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
        {
            fixed (uint* pNumConstantsLocal = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstantLocal = &pFirstConstant.GetPinnableReference())
                {
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new ArgumentException();
                    }

                    uint NumBuffers = (uint)pNumConstants.Length;
                    GSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstantLocal, pNumConstantsLocal);
                }
            }
        }

        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void GSSetConstantBuffers1(
            ID3D11DeviceContext1* @this, 
            uint StartSlot, 
            uint NumBuffers,
            [Optional] ID3D11Buffer** ppConstantBuffers, 
            [Optional] uint* pFirstConstant,
            [Optional] uint* pNumConstants)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT _result = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(@this, out var __target);
                _result.ThrowOnFailure();
                __target.GSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
            }
            catch (global::System.Exception __exception__)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
                throw;
            }
        }

        internal void PSSetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
        {
            fixed (uint* pNumConstantsLocal = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstantLocal = &pFirstConstant.GetPinnableReference())
                {
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new ArgumentException();
                    }

                    uint NumBuffers = (uint)pNumConstants.Length;
                    PSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstantLocal, pNumConstantsLocal);
                }
            }
        }

        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void PSSetConstantBuffers1(
            ID3D11DeviceContext1* @this,
            uint StartSlot,
            uint NumBuffers,
            [Optional] ID3D11Buffer** ppConstantBuffers,
            [Optional] uint* pFirstConstant,
            [Optional] uint* pNumConstants)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT _result = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(@this, out var __target);
                _result.ThrowOnFailure();
                __target.PSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
            }
            catch (global::System.Exception __exception__)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
                throw;
            }
        }

        internal void CSSetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
        {
            fixed (uint* pNumConstantsLocal = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstantLocal = &pFirstConstant.GetPinnableReference())
                {
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new ArgumentException();
                    }

                    uint NumBuffers = (uint)pNumConstants.Length;
                    CSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstantLocal, pNumConstantsLocal);
                }
            }
        }

        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void CSSetConstantBuffers1(
            ID3D11DeviceContext1* @this,
            uint StartSlot,
            uint NumBuffers,
            [Optional] ID3D11Buffer** ppConstantBuffers,
            [Optional] uint* pFirstConstant,
            [Optional] uint* pNumConstants)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT _result = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(@this, out var __target);
                _result.ThrowOnFailure();
                __target.CSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
            }
            catch (global::System.Exception __exception__)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
                throw;
            }
        }

        internal void VSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
        {
            fixed (uint* pNumConstantsLocal = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstantLocal = &pFirstConstant.GetPinnableReference())
                {
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new ArgumentException();
                    }

                    uint NumBuffers = (uint)pNumConstants.Length;
                    VSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstantLocal, pNumConstantsLocal);
                }
            }
        }

        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void VSGetConstantBuffers1(
            ID3D11DeviceContext1* @this,
            uint StartSlot,
            uint NumBuffers,
            [Optional] ID3D11Buffer** ppConstantBuffers,
            [Optional] uint* pFirstConstant,
            [Optional] uint* pNumConstants)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT _result = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(@this, out var __target);
                _result.ThrowOnFailure();
                __target.VSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
            }
            catch (global::System.Exception __exception__)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
                throw;
            }
        }

        internal void HSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
        {
            fixed (uint* pNumConstantsLocal = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstantLocal = &pFirstConstant.GetPinnableReference())
                {
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new ArgumentException();
                    }

                    uint NumBuffers = (uint)pNumConstants.Length;
                    HSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstantLocal, pNumConstantsLocal);
                }
            }
        }

        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void HSGetConstantBuffers1(
            ID3D11DeviceContext1* @this,
            uint StartSlot,
            uint NumBuffers,
            [Optional] ID3D11Buffer** ppConstantBuffers,
            [Optional] uint* pFirstConstant,
            [Optional] uint* pNumConstants)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT _result = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(@this, out var __target);
                _result.ThrowOnFailure();
                __target.HSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
            }
            catch (global::System.Exception __exception__)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
                throw;
            }
        }

        internal void DSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
        {
            fixed (uint* pNumConstantsLocal = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstantLocal = &pFirstConstant.GetPinnableReference())
                {
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new ArgumentException();
                    }

                    uint NumBuffers = (uint)pNumConstants.Length;
                    DSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstantLocal, pNumConstantsLocal);
                }
            }
        }

        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void DSGetConstantBuffers1(
            ID3D11DeviceContext1* @this,
            uint StartSlot,
            uint NumBuffers,
            [Optional] ID3D11Buffer** ppConstantBuffers,
            [Optional] uint* pFirstConstant,
            [Optional] uint* pNumConstants)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT _result = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(@this, out var __target);
                _result.ThrowOnFailure();
                __target.DSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
            }
            catch (global::System.Exception __exception__)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
                throw;
            }
        }

        internal void GSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
        {
            fixed (uint* pNumConstantsLocal = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstantLocal = &pFirstConstant.GetPinnableReference())
                {
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new ArgumentException();
                    }

                    uint NumBuffers = (uint)pNumConstants.Length;
                    GSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstantLocal, pNumConstantsLocal);
                }
            }
        }

        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void GSGetConstantBuffers1(
            ID3D11DeviceContext1* @this,
            uint StartSlot,
            uint NumBuffers,
            [Optional] ID3D11Buffer** ppConstantBuffers,
            [Optional] uint* pFirstConstant,
            [Optional] uint* pNumConstants)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT _result = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(@this, out var __target);
                _result.ThrowOnFailure();
                __target.GSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
            }
            catch (global::System.Exception __exception__)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
                throw;
            }
        }

        internal void PSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
        {
            fixed (uint* pNumConstantsLocal = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstantLocal = &pFirstConstant.GetPinnableReference())
                {
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new ArgumentException();
                    }

                    uint NumBuffers = (uint)pNumConstants.Length;
                    PSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstantLocal, pNumConstantsLocal);
                }
            }
        }

        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void PSGetConstantBuffers1(
            ID3D11DeviceContext1* @this,
            uint StartSlot,
            uint NumBuffers,
            [Optional] ID3D11Buffer** ppConstantBuffers,
            [Optional] uint* pFirstConstant,
            [Optional] uint* pNumConstants)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT _result = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(@this, out var __target);
                _result.ThrowOnFailure();
                __target.PSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
            }
            catch (global::System.Exception __exception__)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
                throw;
            }
        }

        internal void CSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
        {
            fixed (uint* pNumConstantsLocal = &pNumConstants.GetPinnableReference())
            {
                fixed (uint* pFirstConstantLocal = &pFirstConstant.GetPinnableReference())
                {
                    if (pFirstConstant.Length != pNumConstants.Length)
                    {
                        throw new ArgumentException();
                    }

                    uint NumBuffers = (uint)pNumConstants.Length;
                    CSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstantLocal, pNumConstantsLocal);
                }
            }
        }

        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void CSGetConstantBuffers1(
            ID3D11DeviceContext1* @this,
            uint StartSlot,
            uint NumBuffers,
            [Optional] ID3D11Buffer** ppConstantBuffers,
            [Optional] uint* pFirstConstant,
            [Optional] uint* pNumConstants)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT _result = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(@this, out var __target);
                _result.ThrowOnFailure();
                __target.CSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
            }
            catch (global::System.Exception __exception__)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
                throw;
            }
        }

        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void SwapDeviceContextState(
            ID3D11DeviceContext1* @this,
            ID3DDeviceContextState* pState,
            [Optional] ID3DDeviceContextState** ppPreviousState)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT _result = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(@this, out var __target);
                _result.ThrowOnFailure();
                __target.SwapDeviceContextState(pState, ppPreviousState);
            }
            catch (global::System.Exception __exception__)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
                throw;
            }
        }

        internal void ClearView(
            ID3D11View* pView,
            ReadOnlySpan<float> Color,
            ReadOnlySpan<Foundation.RECT> pRect)
        {
            fixed (Foundation.RECT* pRectLocal = &pRect.GetPinnableReference())
            {
                fixed (float* pColorLocal = &Color.GetPinnableReference()) {

                    if (Color.Length < 4) {
                        throw new ArgumentException();
                    }

                    uint NumRects = (uint)pRect.Length;
                    ClearView(pView, pColorLocal, pRectLocal, NumRects);
                }
            }
        }

        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void ClearView(
            ID3D11DeviceContext1* @this,
            ID3D11View* pView,
            float* Color,
            [Optional] Foundation.RECT* pRect,
            uint NumRects)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT _result = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(@this, out var __target);
                _result.ThrowOnFailure();
                __target.ClearView(pView, Color, pRect, NumRects);
            }
            catch (global::System.Exception __exception__)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
                throw;
            }
        }

        internal void DiscardView1(
            ID3D11View* pResourceView,
            ReadOnlySpan<Foundation.RECT> pRects)
        {
            fixed (Foundation.RECT* pRectsLocal = &pRects.GetPinnableReference())
            {
                uint NumRects = (uint)pRects.Length;
                DiscardView1(pResourceView, pRectsLocal, NumRects);
            }
        }

        [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void DiscardView1(
            ID3D11DeviceContext1* @this,
            ID3D11View* pResourceView,
            [Optional] Foundation.RECT* pRects,
            uint NumRects)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT _result = ComHelpers.UnwrapCCW<ID3D11DeviceContext1, ID3D11DeviceContext1.Interface>(@this, out var __target);
                _result.ThrowOnFailure();
                __target.DiscardView1(pResourceView, pRects, NumRects);
            }
            catch (global::System.Exception __exception__)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception__);
                throw;
            }
        }

        internal Foundation.HRESULT QueryInterface<T>(out T* ppv) where T : unmanaged
        {
            Guid riid = typeof(T).GUID;

            void* ppv_local;
            Foundation.HRESULT __result = this.QueryInterface(&riid, &ppv_local);

            ppv = __result.Succeeded ?  (T*)ppv_local : null;
            return __result;
        }
    }
}
