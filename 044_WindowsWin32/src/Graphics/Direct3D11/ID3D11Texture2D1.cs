/*
 * Lets managed code call a native Direct3D 11 two-dimensional texture through its function table,
 * and lets a managed implementation of the same interface be called by native code. The struct is
 * laid over the native object, and lpVtbl points at a table shaped like Vtbl. The instance
 * wrappers pin their in, ref and out arguments and pass raw pointers to the pointer-based
 * overloads. The static UnmanagedCallersOnly methods work the other way: they recover the managed
 * Interface from the native pointer, forward the call, and turn any failure into an HRESULT or a
 * process exit. Interface and Vtbl must keep the methods in the same slot order.
 */
namespace Windows.Win32.Graphics.Direct3D11
{
    [global::System.Runtime.Versioning.SupportedOSPlatform("windows10.0.10240")]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    [global::System.Runtime.InteropServices.Guid("51218251-1E33-4617-9CCB-4D3A4367E7BB")]
    internal unsafe partial struct ID3D11Texture2D1 : global::Windows.Win32.Interop.IVTable<ID3D11Texture2D1, ID3D11Texture2D1.Vtbl>, global::Windows.Win32.Interop.IComIID
    {
        /// <summary>
        /// The only field, so it sits at offset zero as a COM object's table pointer must. It holds
        /// the address of the native function table, whose entries follow the order declared in
        /// Vtbl.
        /// </summary>
        private void** lpVtbl;
        /// <summary>
        /// Priority 1 makes the compiler pick this by-reference form over the raw-pointer overload
        /// when a call could bind to either. Both arguments are pinned so the garbage collector
        /// cannot move them while native code reads riid and writes the interface pointer into
        /// ppvObject.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal global::Windows.Win32.Foundation.HRESULT QueryInterface(in global::System.Guid riid, out void* ppvObject)
        {
            fixed (void** pppvObject = &ppvObject)
            fixed (global::System.Guid* priid = &riid)
            {
                // The HRESULT is returned as is. Unlike QueryInterface<T>, this overload does not
                // reset ppvObject on failure, so callers should test the result before using the
                // pointer.
                global::Windows.Win32.Foundation.HRESULT __result = QueryInterface(priid, pppvObject);
                return __result;
            }
        }

        /// <summary>
        /// Native code calls this entry point when the object behind pThis is a managed
        /// implementation of Interface. GetDevice returns nothing, so a failure cannot be reported
        /// back. An unwrap failure is raised as an exception, and that exception, or any from the
        /// managed call, ends the process through FailFast instead of crossing into native code.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void GetDevice(ID3D11Texture2D1* pThis, ID3D11Device** ppDevice)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT result = ComHelpers.UnwrapCCW<ID3D11Texture2D1, Interface>(pThis, out Interface @this);
                result.ThrowOnFailure();
                @this.GetDevice(ppDevice);
            }
            catch (global::System.Exception __exception)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// pDataSize goes both ways: it carries the capacity of pData in and the size reported back
        /// out. pData itself is not pinned here, so the caller keeps that buffer in place. The
        /// HRESULT goes through ThrowOnFailure, so a failure reaches the caller as an exception.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal void GetPrivateData(in global::System.Guid guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* ppDataSize = &pDataSize)
            fixed (global::System.Guid* pguid = &guid)
            {
                this.GetPrivateData(pguid, ppDataSize, pData).ThrowOnFailure();
            }
        }

        /// <summary>
        /// This native-callable form returns an HRESULT, so errors travel back as codes. An unwrap
        /// failure returns its own code before the managed object is touched, and otherwise the
        /// implementation's HRESULT is passed straight through.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static global::Windows.Win32.Foundation.HRESULT GetPrivateData(ID3D11Texture2D1* pThis, global::System.Guid* guid, uint* pDataSize, [global::System.Runtime.InteropServices.Optional] void* pData)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT unwrapResult = ComHelpers.UnwrapCCW<ID3D11Texture2D1, Interface>(pThis, out Interface @this);
                if (unwrapResult.Failed) return unwrapResult;
                return @this.GetPrivateData(guid, pDataSize, pData);
            }
            catch (global::System.Exception ex)
            {
                // No managed exception may cross into native code, so the exception's HResult
                // value becomes the return code unchanged.
                return (global::Windows.Win32.Foundation.HRESULT)ex.HResult;
            }
        }

        /// <summary>
        /// Only guid is pinned. DataSize and pData are forwarded as given, so the caller must keep
        /// the pData buffer fixed for the duration of the call.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal void SetPrivateData(in global::System.Guid guid, uint DataSize, void* pData)
        {
            fixed (global::System.Guid* pguid = &guid)
            {
                this.SetPrivateData(pguid, DataSize, pData);
            }
        }

        /// <summary>
        /// Follows the same pattern as GetPrivateData: unwrap the managed object, return early if
        /// that fails, then forward the call and return its HRESULT.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static global::Windows.Win32.Foundation.HRESULT SetPrivateData(ID3D11Texture2D1* pThis, global::System.Guid* guid, uint DataSize, [global::System.Runtime.InteropServices.Optional] void* pData)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT unwrapResult = ComHelpers.UnwrapCCW<ID3D11Texture2D1, Interface>(pThis, out Interface @this);
                if (unwrapResult.Failed) return unwrapResult;
                return @this.SetPrivateData(guid, DataSize, pData);
            }
            catch (global::System.Exception ex)
            {
                return (global::Windows.Win32.Foundation.HRESULT)ex.HResult;
            }
        }

        /// <summary>
        /// Pins guid and hands the IUnknown pointer to the pointer overload as it stands.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal void SetPrivateDataInterface(in global::System.Guid guid, global::Windows.Win32.System.Com.IUnknown* pData)
        {
            fixed (global::System.Guid* pguid = &guid)
            {
                this.SetPrivateDataInterface(pguid, pData);
            }
        }

        /// <summary>
        /// Optional marks pData as nullable at the native boundary. The value, null or not, reaches
        /// the managed implementation unchanged.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(ID3D11Texture2D1* pThis, global::System.Guid* guid, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.System.Com.IUnknown* pData)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT unwrapResult = ComHelpers.UnwrapCCW<ID3D11Texture2D1, Interface>(pThis, out Interface @this);
                if (unwrapResult.Failed) return unwrapResult;
                return @this.SetPrivateDataInterface(guid, pData);
            }
            catch (global::System.Exception ex)
            {
                return (global::Windows.Win32.Foundation.HRESULT)ex.HResult;
            }
        }

        /// <summary>
        /// The dimension is written through a pinned pointer to the caller's out variable. The
        /// native method returns void, so there is no status to check.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal void GetType(out global::Windows.Win32.Graphics.Direct3D11.D3D11_RESOURCE_DIMENSION pResourceDimension)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_RESOURCE_DIMENSION* ppResourceDimension = &pResourceDimension)
            {
                this.GetType(ppResourceDimension);
            }
        }

        /// <summary>
        /// Void return again, so an unwrap failure or an exception from the implementation goes to
        /// FailFast rather than back to the native caller.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void GetType(ID3D11Texture2D1* pThis, global::Windows.Win32.Graphics.Direct3D11.D3D11_RESOURCE_DIMENSION* pResourceDimension)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT result = ComHelpers.UnwrapCCW<ID3D11Texture2D1, Interface>(pThis, out Interface @this);
                result.ThrowOnFailure();
                @this.GetType(pResourceDimension);
            }
            catch (global::System.Exception __exception)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// The priority is passed by value, so nothing needs pinning. Errors still end the process,
        /// because the slot has no HRESULT to carry them.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void SetEvictionPriority(ID3D11Texture2D1* pThis, uint EvictionPriority)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT result = ComHelpers.UnwrapCCW<ID3D11Texture2D1, Interface>(pThis, out Interface @this);
                result.ThrowOnFailure();
                @this.SetEvictionPriority(EvictionPriority);
            }
            catch (global::System.Exception __exception)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// Returns the priority as a plain uint. Since there is no error channel, a failed unwrap
        /// or a thrown exception terminates the process instead of producing a substitute value.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static uint GetEvictionPriority(ID3D11Texture2D1* pThis)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT result = ComHelpers.UnwrapCCW<ID3D11Texture2D1, Interface>(pThis, out Interface @this);
                result.ThrowOnFailure();
                return @this.GetEvictionPriority();
            }
            catch (global::System.Exception __exception)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// The native method fills the whole D3D11_TEXTURE2D_DESC through the pinned out parameter.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal void GetDesc(out global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE2D_DESC pDesc)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE2D_DESC* ppDesc = &pDesc)
            {
                this.GetDesc(ppDesc);
            }
        }

        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void GetDesc(ID3D11Texture2D1* pThis, global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE2D_DESC* pDesc)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT result = ComHelpers.UnwrapCCW<ID3D11Texture2D1, Interface>(pThis, out Interface @this);
                result.ThrowOnFailure();
                @this.GetDesc(pDesc);
            }
            catch (global::System.Exception __exception)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// GetDesc1 is the one method this interface adds beyond ID3D11Texture2D. It fills the
        /// extended D3D11_TEXTURE2D_DESC1 the same way GetDesc fills the base description.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal void GetDesc1(out global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE2D_DESC1 pDesc)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE2D_DESC1* ppDesc = &pDesc)
            {
                this.GetDesc1(ppDesc);
            }
        }

        /// <summary>
        /// Unwraps the managed implementation and forwards the descriptor pointer. As with the
        /// other void slots, failures end in FailFast.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void GetDesc1(ID3D11Texture2D1* pThis, global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE2D_DESC1* pDesc)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT result = ComHelpers.UnwrapCCW<ID3D11Texture2D1, Interface>(pThis, out Interface @this);
                result.ThrowOnFailure();
                @this.GetDesc1(pDesc);
            }
            catch (global::System.Exception __exception)
            {
                global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __exception);
                throw;
            }
        }

        /// <summary>
        /// Asks for the interface named by T's Guid attribute, read through typeof(T).GUID, so T
        /// should carry the IID as this struct does. On success the raw pointer is cast to T*. On
        /// failure ppv is set to null, so a failed query never leaves a stale pointer. The HRESULT
        /// is returned either way.
        /// </summary>
        internal global::Windows.Win32.Foundation.HRESULT QueryInterface<T>(out T* ppv) where T : unmanaged
        {
            global::System.Guid __guidOfT = typeof(T).GUID;
            // A local target keeps the out parameter unassigned until the outcome is known.
            void* __ppvLocal;
            global::Windows.Win32.Foundation.HRESULT __result = this.QueryInterface(&__guidOfT, &__ppvLocal);
            if (__result.Succeeded)
            {
                ppv = (T*)__ppvLocal;
            }
            else
            {
                ppv = null;
            }
            return __result;
        }
        /// <summary>
        /// Holds the same identifier as the Guid attributes on this struct and on Interface,
        /// available as a field without reflection.
        /// </summary>
        internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0x51218251, 0x1E33, 0x4617, 0x9C, 0xCB, 0x4D, 0x3A, 0x43, 0x67, 0xE7, 0xBB);
        /// <summary>
        /// Managed view of the interface, used when a .NET object implements it for native callers.
        /// Every inherited method is redeclared with new so the interface lists its members in
        /// native slot order. PreserveSig keeps HRESULTs as return values instead of converting
        /// failures into exceptions.
        /// </summary>
        [global::System.Runtime.InteropServices.Guid("51218251-1E33-4617-9CCB-4D3A4367E7BB")]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows10.0.10240")]
        [global::System.Runtime.InteropServices.ComImport]
        [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        internal interface Interface : global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceChild.Interface, global::Windows.Win32.Graphics.Direct3D11.ID3D11Resource.Interface, global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture2D.Interface
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new unsafe void GetDevice(global::Windows.Win32.Graphics.Direct3D11.ID3D11Device** ppDevice);

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new unsafe global::Windows.Win32.Foundation.HRESULT GetPrivateData(global::System.Guid* guid, uint* pDataSize, [global::System.Runtime.InteropServices.Optional] void* pData);

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateData(global::System.Guid* guid, uint DataSize, [global::System.Runtime.InteropServices.Optional] void* pData);

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(global::System.Guid* guid, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.System.Com.IUnknown* pData);

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new unsafe void GetType(global::Windows.Win32.Graphics.Direct3D11.D3D11_RESOURCE_DIMENSION* pResourceDimension);

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new void SetEvictionPriority(uint EvictionPriority);

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new uint GetEvictionPriority();

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new unsafe void GetDesc(global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE2D_DESC* pDesc);

            /// <summary>
            /// This is the only member declared without new, since none of the base interfaces has
            /// it. It maps to slot 12 in Vtbl.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            unsafe void GetDesc1(global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE2D_DESC1* pDesc);
        }

        /// <summary>
        /// Mirrors the native function table. Fields are read by position, so their order and
        /// signatures must match the native layout exactly. Each suffix is the 1-based slot:
        /// GetDesc1_12 sits at index 11, which is byte offset 88 in a 64-bit process (11 × 8).
        /// </summary>
        internal struct Vtbl
        {
            /// <summary>
            /// Slots 1 to 3 are the IUnknown methods that open every COM table. Slots 4 to 7 come
            /// from ID3D11DeviceChild, 8 to 10 from ID3D11Resource, and 11 from ID3D11Texture2D.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture2D1*, global::System.Guid*, void**, global::Windows.Win32.Foundation.HRESULT> QueryInterface_1;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture2D1*, uint> AddRef_2;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture2D1*, uint> Release_3;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture2D1*, ID3D11Device**, void> GetDevice_4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture2D1*, global::System.Guid*, uint*, void*, global::Windows.Win32.Foundation.HRESULT> GetPrivateData_5;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture2D1*, global::System.Guid*, uint, void*, global::Windows.Win32.Foundation.HRESULT> SetPrivateData_6;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture2D1*, global::System.Guid*, global::Windows.Win32.System.Com.IUnknown*, global::Windows.Win32.Foundation.HRESULT> SetPrivateDataInterface_7;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture2D1*, global::Windows.Win32.Graphics.Direct3D11.D3D11_RESOURCE_DIMENSION*, void> GetType_8;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture2D1*, uint, void> SetEvictionPriority_9;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture2D1*, uint> GetEvictionPriority_10;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture2D1*, global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE2D_DESC*, void> GetDesc_11;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture2D1*, global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE2D_DESC1*, void> GetDesc1_12;
        }
    }
}
