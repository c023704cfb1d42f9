/*
 * Wraps the Direct3D 11 unordered-access-view COM interface so it can be called from C# and
 * implemented in C#. Managed callers go through lpVtbl, which points at a table laid out like
 * Vtbl, using ref/in/out overloads that pin their arguments and forward to pointer-based forms.
 * Native callers of a managed implementation land on the static UnmanagedCallersOnly methods.
 * These recover the managed Interface object from the native this pointer with
 * ComHelpers.UnwrapCCW and forward the call to it. Entry points that return an HRESULT turn
 * exceptions into HRESULT values, while void ones end the process on any exception because they
 * cannot report failure.
 */
namespace Windows.Win32.Graphics.Direct3D11
{
    [global::System.Runtime.InteropServices.Guid("28ACF509-7F5C-48F6-8611-F316010A6380")]
    [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.1")]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal partial struct ID3D11UnorderedAccessView : IVTable<ID3D11UnorderedAccessView, ID3D11UnorderedAccessView.Vtbl>, IVTable, IComIID
    {
        /// <summary>
        /// The sole instance field. A native COM object begins with a pointer to its function
        /// table, so a pointer to this struct can stand in for the native interface pointer.
        /// </summary>
        private unsafe void** lpVtbl;

        /// <summary>
        /// Priority 1 makes the compiler choose this overload over the pointer form when both fit.
        /// The guid and the output slot are pinned so the pointers passed on stay valid for the
        /// whole call, and the HRESULT is returned rather than thrown.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe global::Windows.Win32.Foundation.HRESULT QueryInterface(in global::System.Guid riid, out void* ppvObject)
        {
            fixed (void** ppvObjectLocal = &ppvObject)
            {
                fixed (global::System.Guid* riidLocal = &riid)
                {
                    return this.QueryInterface(riidLocal, ppvObjectLocal);
                }
            }
        }

        /// <summary>
        /// Native entry point whose signature returns void. If the unwrap fails, ThrowOnFailure
        /// raises an exception and the catch ends the process. An exception must not cross into the
        /// native caller, and there is no return value to carry the error.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void GetDevice(ID3D11UnorderedAccessView* pThis, ID3D11Device** ppDevice)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11UnorderedAccessView, ID3D11UnorderedAccessView.Interface>(pThis, out ID3D11UnorderedAccessView.Interface managed);
                hr.ThrowOnFailure();
                managed.GetDevice(ppDevice);
            }
            catch (global::System.Exception ex)
            {
                // FailFast ends the process at once, recording the message and exception, so the
                // rethrow after it is never reached.
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// Throwing wrapper: a failing HRESULT from the pointer form becomes an exception.
        /// pDataSize is passed by reference, so the callee can read the size the caller supplies
        /// and overwrite it. pData is already a pointer and needs no pinning.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void GetPrivateData(in global::System.Guid guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                fixed (global::System.Guid* guidLocal = &guid)
                {
                    this.GetPrivateData(guidLocal, pDataSizeLocal, pData).ThrowOnFailure();
                }
            }
        }

        /// <summary>
        /// Native entry point that reports failure as an HRESULT. A failed unwrap is returned
        /// unchanged, and any exception from the managed implementation becomes its HResult value,
        /// so nothing is thrown back into native code.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe global::Windows.Win32.Foundation.HRESULT GetPrivateData(ID3D11UnorderedAccessView* pThis, global::System.Guid* guid, uint* pDataSize, [global::System.Runtime.InteropServices.Optional] void* pData)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11UnorderedAccessView, ID3D11UnorderedAccessView.Interface>(pThis, out ID3D11UnorderedAccessView.Interface managed);
                if (hr.Failed)
                {
                    return hr;
                }

                return managed.GetPrivateData(guid, pDataSize, pData);
            }
            catch (global::System.Exception ex)
            {
                // Exception.HResult is an int, and the cast keeps its bits: for example,
                // -2147467259 becomes 0x80004005.
                return (global::Windows.Win32.Foundation.HRESULT)ex.HResult;
            }
        }

        /// <summary>
        /// Only the guid needs pinning here, because DataSize is passed by value and pData is
        /// already a pointer.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void SetPrivateData(in global::System.Guid guid, uint DataSize, void* pData)
        {
            fixed (global::System.Guid* guidLocal = &guid)
            {
                this.SetPrivateData(guidLocal, DataSize, pData);
            }
        }

        /// <summary>
        /// Follows the same unwrap-then-forward pattern as GetPrivateData, with DataSize passed by
        /// value.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateData(ID3D11UnorderedAccessView* pThis, global::System.Guid* guid, uint DataSize, [global::System.Runtime.InteropServices.Optional] void* pData)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11UnorderedAccessView, ID3D11UnorderedAccessView.Interface>(pThis, out ID3D11UnorderedAccessView.Interface managed);
                if (hr.Failed)
                {
                    return hr;
                }

                return managed.SetPrivateData(guid, DataSize, pData);
            }
            catch (global::System.Exception ex)
            {
                return (global::Windows.Win32.Foundation.HRESULT)ex.HResult;
            }
        }

        /// <summary>
        /// The IUnknown pointer is passed through unchanged, so only the guid is pinned.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void SetPrivateDataInterface(in global::System.Guid guid, global::Windows.Win32.System.Com.IUnknown* pData)
        {
            fixed (global::System.Guid* guidLocal = &guid)
            {
                this.SetPrivateDataInterface(guidLocal, pData);
            }
        }

        /// <summary>
        /// Hands the interface pointer to the managed implementation as it is, under the same
        /// failure rules as the other HRESULT entry points.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(ID3D11UnorderedAccessView* pThis, global::System.Guid* guid, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.System.Com.IUnknown* pData)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11UnorderedAccessView, ID3D11UnorderedAccessView.Interface>(pThis, out ID3D11UnorderedAccessView.Interface managed);
                if (hr.Failed)
                {
                    return hr;
                }

                return managed.SetPrivateDataInterface(guid, pData);
            }
            catch (global::System.Exception ex)
            {
                return (global::Windows.Win32.Foundation.HRESULT)ex.HResult;
            }
        }

        /// <summary>
        /// As with GetDevice, the native signature returns void, so any failure, including a failed
        /// unwrap, ends the process.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void GetResource(ID3D11UnorderedAccessView* pThis, ID3D11Resource** ppResource)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11UnorderedAccessView, ID3D11UnorderedAccessView.Interface>(pThis, out ID3D11UnorderedAccessView.Interface managed);
                hr.ThrowOnFailure();
                managed.GetResource(ppResource);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// Pins the caller's out variable so the pointer form writes the description straight into
        /// it.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void GetDesc(out D3D11_UNORDERED_ACCESS_VIEW_DESC pDesc)
        {
            fixed (D3D11_UNORDERED_ACCESS_VIEW_DESC* pDescLocal = &pDesc)
            {
                this.GetDesc(pDescLocal);
            }
        }

        /// <summary>
        /// A void-returning entry point, handled like GetResource: an unwrap failure or a thrown
        /// exception ends the process.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe void GetDesc(ID3D11UnorderedAccessView* pThis, D3D11_UNORDERED_ACCESS_VIEW_DESC* pDesc)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT hr = ComHelpers.UnwrapCCW<ID3D11UnorderedAccessView, ID3D11UnorderedAccessView.Interface>(pThis, out ID3D11UnorderedAccessView.Interface managed);
                hr.ThrowOnFailure();
                managed.GetDesc(pDesc);
            }
            catch (global::System.Exception ex)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
                throw;
            }
        }

        /// <summary>
        /// Generic query that takes its IID from typeof(T).GUID, so T should carry a Guid attribute
        /// like the one on this struct. For example,
        /// QueryInterface&lt;ID3D11UnorderedAccessView&gt;(out p) asks for
        /// 28ACF509-7F5C-48F6-8611-F316010A6380.
        /// </summary>
        internal unsafe global::Windows.Win32.Foundation.HRESULT QueryInterface<T>(out T* ppv)
            where T : unmanaged
        {
            global::System.Guid guid = typeof(T).GUID;
            void* pv;
            global::Windows.Win32.Foundation.HRESULT hr = this.QueryInterface(&guid, &pv);
            // On failure ppv is set to null, so the caller never holds whatever pv happened to
            // contain.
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
        /// Holds the same IID as the Guid attribute, built from its parts. 0x28ACF509, 0x7F5C and
        /// 0x48F6 are the first three groups, and the eight bytes give 8611 and F316010A6380.
        /// </summary>
        internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0x28ACF509, 0x7F5C, 0x48F6, 0x86, 0x11, 0xF3, 0x16, 0x01, 0x0A, 0x63, 0x80);

        /// <summary>
        /// Managed view of the COM interface, used as the implementation type when native code
        /// calls into a managed object. Every member inherited from the two base interfaces is
        /// redeclared with new, so the full slot set is listed here. GetDesc is the only member
        /// this interface adds.
        /// </summary>
        [global::System.Runtime.InteropServices.Guid("28ACF509-7F5C-48F6-8611-F316010A6380")]
        [global::System.Runtime.InteropServices.ComImport, global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.1")]
        internal interface Interface : ID3D11DeviceChild.Interface, ID3D11View.Interface
        {
            /// <summary>
            /// PreserveSig keeps each signature exactly as it is natively: HRESULTs come back as
            /// values and void methods return nothing, instead of failures being turned into
            /// exceptions.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            unsafe new void GetDevice(global::Windows.Win32.Graphics.Direct3D11.ID3D11Device** ppDevice);

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            unsafe new global::Windows.Win32.Foundation.HRESULT GetPrivateData(global::System.Guid* guid, uint* pDataSize, [global::System.Runtime.InteropServices.Optional] void* pData);

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            unsafe new global::Windows.Win32.Foundation.HRESULT SetPrivateData(global::System.Guid* guid, uint DataSize, [global::System.Runtime.InteropServices.Optional] void* pData);

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            unsafe new global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(global::System.Guid* guid, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.System.Com.IUnknown* pData);

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            unsafe new void GetResource(global::Windows.Win32.Graphics.Direct3D11.ID3D11Resource** ppResource);

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            unsafe void GetDesc(global::Windows.Win32.Graphics.Direct3D11.D3D11_UNORDERED_ACCESS_VIEW_DESC* pDesc);
        }

        /// <summary>
        /// Function-table layout with fields in native slot order: the three IUnknown slots, then
        /// the four device-child methods, GetResource, and GetDesc. Reordering, inserting or
        /// removing a field would shift every later slot, so calls would land on the wrong native
        /// method.
        /// </summary>
        internal struct Vtbl
        {
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11UnorderedAccessView*, global::System.Guid*, void**, global::Windows.Win32.Foundation.HRESULT> QueryInterfaceSlot;

            /// <summary>
            /// AddRef and Release return the object's new reference count.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11UnorderedAccessView*, uint> AddRefSlot;

            internal unsafe delegate* unmanaged[Stdcall]<ID3D11UnorderedAccessView*, uint> ReleaseSlot;

            /// <summary>
            /// This void slot matches the GetDevice entry point, which cannot report an error and
            /// so fails fast.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11UnorderedAccessView*, ID3D11Device**, void> GetDeviceSlot;

            internal unsafe delegate* unmanaged[Stdcall]<ID3D11UnorderedAccessView*, global::System.Guid*, uint*, void*, global::Windows.Win32.Foundation.HRESULT> GetPrivateDataSlot;

            internal unsafe delegate* unmanaged[Stdcall]<ID3D11UnorderedAccessView*, global::System.Guid*, uint, void*, global::Windows.Win32.Foundation.HRESULT> SetPrivateDataSlot;

            internal unsafe delegate* unmanaged[Stdcall]<ID3D11UnorderedAccessView*, global::System.Guid*, global::Windows.Win32.System.Com.IUnknown*, global::Windows.Win32.Foundation.HRESULT> SetPrivateDataInterfaceSlot;

            internal unsafe delegate* unmanaged[Stdcall]<ID3D11UnorderedAccessView*, ID3D11Resource**, void> GetResourceSlot;

            /// <summary>
            /// Last slot: the callee writes the view's description through the pointer the caller
            /// supplies.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11UnorderedAccessView*, D3D11_UNORDERED_ACCESS_VIEW_DESC*, void> GetDescSlot;
        }
    }
}
