/*
 * Gives managed code typed access to a native Direct3D 11 three-dimensional texture, and exposes a
 * managed implementation of it to native callers. Outbound calls go through instance wrappers that
 * pin their by-reference arguments and call the pointer overloads reached through lpVtbl. Inbound
 * calls arrive at the static UnmanagedCallersOnly methods, which unwrap the managed Interface from
 * pThis and forward to it. Methods with an HRESULT slot report failures as codes, while void or
 * uint slots end the process on failure. Vtbl and Interface share one slot order of eleven
 * methods.
 */
namespace Windows.Win32.Graphics.Direct3D11
{
    [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.1")]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    [global::System.Runtime.InteropServices.Guid("037E866E-F56D-4357-A8AF-9DABBE6E250E")]
    internal unsafe partial struct ID3D11Texture3D : global::Windows.Win32.Interop.IVTable<ID3D11Texture3D, ID3D11Texture3D.Vtbl>, global::Windows.Win32.Interop.IComIID
    {
        /// <summary>
        /// Sits at offset zero like every COM object's table pointer. The eleven entries it points
        /// at are laid out as in Vtbl.
        /// </summary>
        private void** lpVtbl;
        /// <summary>
        /// The compiler prefers this overload to the pointer form because of its priority. It pins
        /// riid and the out slot so native code can read the one and write the other while the
        /// garbage collector is held off.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal global::Windows.Win32.Foundation.HRESULT QueryInterface(in global::System.Guid riid, out void* ppvObject)
        {
            fixed (void** pppvObject = &ppvObject)
            fixed (global::System.Guid* priid = &riid)
            {
                // The result is passed back untouched. This overload does not null ppvObject on
                // failure, so check the HRESULT first.
                global::Windows.Win32.Foundation.HRESULT __result = QueryInterface(priid, pppvObject);
                return __result;
            }
        }

        /// <summary>
        /// Native code reaches this method only when pThis wraps a managed object. The slot returns
        /// void, so an unwrap failure becomes an exception, and FailFast stops the process before
        /// any exception can unwind into the native caller.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void GetDevice(ID3D11Texture3D* pThis, ID3D11Device** ppDevice)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT result = ComHelpers.UnwrapCCW<ID3D11Texture3D, Interface>(pThis, out Interface @this);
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
        /// pDataSize is read as the buffer capacity and overwritten with the size returned. pData
        /// is forwarded unpinned, and a failing HRESULT is turned into an exception by
        /// ThrowOnFailure.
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
        /// Because this slot returns an HRESULT, errors stay as codes. A failed unwrap is returned
        /// at once, and the managed result is otherwise returned as is.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static global::Windows.Win32.Foundation.HRESULT GetPrivateData(ID3D11Texture3D* pThis, global::System.Guid* guid, uint* pDataSize, [global::System.Runtime.InteropServices.Optional] void* pData)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT unwrapResult = ComHelpers.UnwrapCCW<ID3D11Texture3D, Interface>(pThis, out Interface @this);
                if (unwrapResult.Failed) return unwrapResult;
                return @this.GetPrivateData(guid, pDataSize, pData);
            }
            catch (global::System.Exception ex)
            {
                // The exception is reduced to its HResult, so native code sees a status code
                // rather than an unwinding exception.
                return (global::Windows.Win32.Foundation.HRESULT)ex.HResult;
            }
        }

        /// <summary>
        /// Pins only the GUID. The size and buffer pointer go through unchanged, so the buffer must
        /// not move during the call.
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
        /// Unwraps the managed object, returns early if that fails, and otherwise forwards the call
        /// and hands back its HRESULT.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static global::Windows.Win32.Foundation.HRESULT SetPrivateData(ID3D11Texture3D* pThis, global::System.Guid* guid, uint DataSize, [global::System.Runtime.InteropServices.Optional] void* pData)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT unwrapResult = ComHelpers.UnwrapCCW<ID3D11Texture3D, Interface>(pThis, out Interface @this);
                if (unwrapResult.Failed) return unwrapResult;
                return @this.SetPrivateData(guid, DataSize, pData);
            }
            catch (global::System.Exception ex)
            {
                return (global::Windows.Win32.Foundation.HRESULT)ex.HResult;
            }
        }

        /// <summary>
        /// Pins guid and forwards the interface pointer unchanged to the pointer overload.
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
        /// pData may be null here, as the Optional attribute allows. It reaches the implementation
        /// exactly as received.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(ID3D11Texture3D* pThis, global::System.Guid* guid, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.System.Com.IUnknown* pData)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT unwrapResult = ComHelpers.UnwrapCCW<ID3D11Texture3D, Interface>(pThis, out Interface @this);
                if (unwrapResult.Failed) return unwrapResult;
                return @this.SetPrivateDataInterface(guid, pData);
            }
            catch (global::System.Exception ex)
            {
                return (global::Windows.Win32.Foundation.HRESULT)ex.HResult;
            }
        }

        /// <summary>
        /// The resource dimension lands in the caller's out variable through a pinned pointer. The
        /// native method has no status to return.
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
        /// No HRESULT slot exists, so an unwrap failure or an implementation exception is routed to
        /// FailFast.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void GetType(ID3D11Texture3D* pThis, global::Windows.Win32.Graphics.Direct3D11.D3D11_RESOURCE_DIMENSION* pResourceDimension)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT result = ComHelpers.UnwrapCCW<ID3D11Texture3D, Interface>(pThis, out Interface @this);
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
        /// Takes the priority by value, so there is nothing to pin. Failures terminate the process
        /// for lack of a status return.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void SetEvictionPriority(ID3D11Texture3D* pThis, uint EvictionPriority)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT result = ComHelpers.UnwrapCCW<ID3D11Texture3D, Interface>(pThis, out Interface @this);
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
        /// A uint return leaves no room for an error code, so any failure here ends the process.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static uint GetEvictionPriority(ID3D11Texture3D* pThis)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT result = ComHelpers.UnwrapCCW<ID3D11Texture3D, Interface>(pThis, out Interface @this);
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
        /// Fills the caller's D3D11_TEXTURE3D_DESC through a pointer fixed for the duration of the
        /// native call.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal void GetDesc(out global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE3D_DESC pDesc)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE3D_DESC* ppDesc = &pDesc)
            {
                this.GetDesc(ppDesc);
            }
        }

        /// <summary>
        /// Forwards the descriptor pointer to the managed implementation, with the same FailFast
        /// handling as the other void slots.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static void GetDesc(ID3D11Texture3D* pThis, global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE3D_DESC* pDesc)
        {
            try
            {
                global::Windows.Win32.Foundation.HRESULT result = ComHelpers.UnwrapCCW<ID3D11Texture3D, Interface>(pThis, out Interface @this);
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
        /// Looks up the IID from T's Guid attribute through typeof(T).GUID and queries for it. On
        /// success the pointer is cast to T*. On failure ppv becomes null, so the caller is never
        /// handed a leftover value. The HRESULT is returned either way.
        /// </summary>
        internal global::Windows.Win32.Foundation.HRESULT QueryInterface<T>(out T* ppv) where T : unmanaged
        {
            global::System.Guid __guidOfT = typeof(T).GUID;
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
        /// Carries the same IID as the Guid attributes on the struct and on Interface, readable
        /// without reflection.
        /// </summary>
        internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0x037E866E, 0xF56D, 0x4357, 0xA8, 0xAF, 0x9D, 0xAB, 0xBE, 0x6E, 0x25, 0x0E);
        /// <summary>
        /// Managed counterpart for .NET objects that implement the texture for native callers. It
        /// inherits only the device-child and resource interfaces, redeclaring each member with new
        /// to fix the slot order. PreserveSig keeps return values raw.
        /// </summary>
        [global::System.Runtime.InteropServices.Guid("037E866E-F56D-4357-A8AF-9DABBE6E250E")]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.1")]
        [global::System.Runtime.InteropServices.ComImport]
        [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        internal interface Interface : global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceChild.Interface, global::Windows.Win32.Graphics.Direct3D11.ID3D11Resource.Interface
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

            /// <summary>
            /// GetDesc is the only method not inherited, so it carries no new modifier. It maps to
            /// slot 11.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            unsafe void GetDesc(global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE3D_DESC* pDesc);
        }

        /// <summary>
        /// Layout of the native function table, read by position, so field order and signatures
        /// must match it exactly. The suffix is the 1-based slot: GetDesc_11 is at index 10, which
        /// is byte offset 80 in a 64-bit process (10 × 8) or 40 in a 32-bit one (10 × 4).
        /// </summary>
        internal struct Vtbl
        {
            /// <summary>
            /// Slots 1 to 3 are IUnknown, 4 to 7 belong to ID3D11DeviceChild, 8 to 10 to
            /// ID3D11Resource, and 11 is this interface's own GetDesc.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture3D*, global::System.Guid*, void**, global::Windows.Win32.Foundation.HRESULT> QueryInterface_1;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture3D*, uint> AddRef_2;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture3D*, uint> Release_3;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture3D*, ID3D11Device**, void> GetDevice_4;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture3D*, global::System.Guid*, uint*, void*, global::Windows.Win32.Foundation.HRESULT> GetPrivateData_5;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture3D*, global::System.Guid*, uint, void*, global::Windows.Win32.Foundation.HRESULT> SetPrivateData_6;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture3D*, global::System.Guid*, global::Windows.Win32.System.Com.IUnknown*, global::Windows.Win32.Foundation.HRESULT> SetPrivateDataInterface_7;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture3D*, global::Windows.Win32.Graphics.Direct3D11.D3D11_RESOURCE_DIMENSION*, void> GetType_8;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture3D*, uint, void> SetEvictionPriority_9;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture3D*, uint> GetEvictionPriority_10;
            internal unsafe delegate* unmanaged[Stdcall]<ID3D11Texture3D*, global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE3D_DESC*, void> GetDesc_11;
        }
    }
}
