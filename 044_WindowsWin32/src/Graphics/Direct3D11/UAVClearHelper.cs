/*
 * Declares the format, view-dimension and union fields of both unordered-access-view description
 * structs as internal, so code inside this assembly can fill them while other assemblies cannot
 * reach them.
 */
using VL.Lib.Basics.Video;
using VL.Lib.Collections;
using Windows.Win32.Graphics.Direct3D11;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Direct3D;
using Windows.Win32.Graphics.Direct3D11on12;
using static Windows.Win32.PInvoke;

namespace Windows.Win32.Graphics.Direct3D11
{
    // Make internal
    partial struct D3D11_UNORDERED_ACCESS_VIEW_DESC
    {
        internal Graphics.Dxgi.Common.DXGI_FORMAT Format;
        internal D3D11_UAV_DIMENSION ViewDimension;
        /// <summary>
        /// Which member of this union applies depends on ViewDimension.
        /// </summary>
        internal _Anonymous_e__Union Anonymous;
    }

    partial struct D3D11_UNORDERED_ACCESS_VIEW_DESC1
    {
        internal Graphics.Dxgi.Common.DXGI_FORMAT Format;
        internal D3D11_UAV_DIMENSION ViewDimension;
        internal _Anonymous_e__Union Anonymous;
    }
}
