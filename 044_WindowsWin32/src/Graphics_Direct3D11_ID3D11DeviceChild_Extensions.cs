/*
 * Extension methods on the ID3D11DeviceChild interface wrapper for getting and setting private
 * data by GUID. Each one pins the GUID, and for GetPrivateData the `ref` size, then forwards to
 * the pointer-based method and returns its HRESULT unchanged.
 */
namespace Windows.Win32;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
internal static unsafe class Graphics_Direct3D11_ID3D11DeviceChild_Extensions
{
    internal static global::Windows.Win32.Foundation.HRESULT GetPrivateData(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceChild.Interface @this,
        in global::System.Guid guid,
        ref uint pDataSize,
        void* pData)
    {
        // The size is pinned as `ref` because the caller's buffer size goes in and the native side
        // writes a size back into the same variable.
        fixed (uint* pDataSize2 = &pDataSize)
        fixed (global::System.Guid* guid2 = &guid)
        {
            return @this.GetPrivateData(
                guid2,
                pDataSize2,
                pData);
        }
    }

    internal static global::Windows.Win32.Foundation.HRESULT SetPrivateData(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceChild.Interface @this,
        in global::System.Guid guid,
        uint DataSize,
        void* pData)
    {
        // Only the GUID needs pinning, because DataSize goes by value and pData is already a
        // pointer.
        fixed (global::System.Guid* guid2 = &guid)
        {
            return @this.SetPrivateData(
                guid2,
                DataSize,
                pData);
        }
    }

    internal static global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(
        this global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceChild.Interface @this,
        in global::System.Guid guid,
        global::Windows.Win32.System.Com.IUnknown* pData)
    {
        // Pins the GUID for the call and forwards the caller's IUnknown pointer as given.
        fixed (global::System.Guid* guid2 = &guid)
        {
            return @this.SetPrivateDataInterface(
                guid2,
                pData);
        }
    }

}
