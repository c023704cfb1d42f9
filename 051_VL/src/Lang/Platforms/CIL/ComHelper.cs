/*
 * Declares COM interop definitions: an enum of assembly-name property identifiers, and a ComImport
 * interface, identified by its GUID and based on IUnknown, through which an application context's
 * name object and named values are set and read.
 */
using System;
using System.Runtime.InteropServices;

namespace VL.Lang.Platforms.CIL
{
    //http://pinvoke.net/default.aspx/Enums/ASM_NAME.html
    // Source: http://msdn.microsoft.com/en-us/library/15w4btd5(VS.80).aspx
    enum ASM_NAME : uint
    {
        /// <summary>
        /// PUBLIC_KEY is fixed at 0 and each later member takes the next value, so inserting or
        /// reordering members shifts every identifier after it.
        /// </summary>
        PUBLIC_KEY = 0,
        PUBLIC_KEY_TOKEN,
        HASH_VALUE,
        NAME,
        MAJOR_VERSION,
        MINOR_VERSION,
        BUILD_NUMBER,
        REVISION_NUMBER,
        CULTURE,
        PROCESSOR_ID_ARRAY,
        OSINFO_ARRAY,
        HASH_ALGID,
        ALIAS,
        CODEBASE_URL,
        CODEBASE_LASTMOD,
        NULL_PUBLIC_KEY,
        NULL_PUBLIC_KEY_TOKEN,
        CUSTOM,
        NULL_CUSTOM,
        MVID,
        FILE_MAJOR_VERSION,
        FILE_MINOR_VERSION,
        FILE_BUILD_NUMBER,
        FILE_REVISION_NUMBER,
        RETARGET,
        SIGNATURE_BLOB,
        CONFIG_MASK,
        ARCHITECTURE,
        MAX_PARAMS
    }

    // http://pinvoke.net/default.aspx/Interfaces/GAC.html
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("7C23FF90-33AF-11D3-95DA-00A024A85B51")]
    interface IApplicationContext
    {
        /// <summary>
        /// With ComImport, calls map to vtable slots in declaration order, so these methods must
        /// stay in this order.
        /// </summary>
        void SetContextNameObject(IAssemblyName pName);
        void GetContextNameObject(out IAssemblyName ppName);
        void Set([MarshalAs(UnmanagedType.LPWStr)] string szName, int pvValue, uint cbValue, uint dwFlags);
        void Get([MarshalAs(UnmanagedType.LPWStr)] string szName, out int pvValue, ref uint pcbValue, uint dwFlags);
        void GetDynamicDirectory(out int wzDynamicDir, ref uint pdwSize);
    }
}
