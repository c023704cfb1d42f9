/*
 * Declares COM interop views of native assembly-enumeration and assembly-name interfaces, plus a
 * small enum of member kinds. Both interfaces derive from IUnknown, so their methods must stay in
 * the declared order to line up with the native vtable slots; reordering or inserting members
 * would call the wrong native functions. An IAssemblyEnum hands out IAssemblyName instances
 * through GetNextAssembly and can be reset or cloned.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace VL.Lang.Platforms.CIL
{
     [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("21B8916C-F28E-11D2-A473-00C04F8EF448")]
    internal interface IAssemblyEnum
    {
        /// <summary>
        /// PreserveSig keeps the native HRESULT as the int return value instead of turning failure
        /// codes into exceptions, so callers must check it themselves.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetNextAssembly(out IApplicationContext ppAppCtx, out IAssemblyName ppName, uint dwFlags);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Reset();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Clone(out IAssemblyEnum ppEnum);
    }

    [ComImport, Guid("CD193BC0-B4BC-11D2-9833-00C04FC31D2E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IAssemblyName
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetProperty(ASM_NAME PropertyId, IntPtr pvProperty, uint cbProperty);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetProperty(ASM_NAME PropertyId, IntPtr pvProperty, ref uint pcbProperty);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Finalize();

        /// <summary>
        /// The length is passed by reference so the call can both read the supplied buffer capacity
        /// and write a length back.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetDisplayName(StringBuilder szDisplayName, ref uint pccDisplayName, uint dwDisplayFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int BindToObject(
            object refIID,
            object pAsmBindSink,
            IApplicationContext pApplicationContext,
            [MarshalAs(UnmanagedType.LPWStr)] string szCodeBase,
            long llFlags,
           Int32 pvReserved,
            uint cbReserved,
            out Int32 ppv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetName(
            out uint lpcwBuffer,
            [Out()] out Int32 pwzName);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetVersion(
            out uint pdwVersionHi,
            out uint pdwVersionLow);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int IsEqual(IAssemblyName pName, uint dwCmpFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Clone(out IAssemblyName pName);
    }

    enum MemberType { Field, Method, Property, PropertySetter, PropertyGetter }
}
