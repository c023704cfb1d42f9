/*
 * Adds extension methods to Direct3D 11 COM interface types so callers can pass managed references
 * (an in Guid, a ref uint or an out descriptor struct) instead of raw pointers. The interfaces
 * covered are queries, rasterizer states, render target and shader resource views, resources,
 * sampler states, and 1D and 2D textures. Each method pins its reference arguments with fixed,
 * hands the pointers to the matching pointer-based method on the interface's nested Interface
 * type, and returns that call's HRESULT or nothing. The classes share no state and need no call
 * order. Void-pointer buffers and IUnknown pointers pass through unpinned, so callers must keep
 * those valid themselves.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;

using FILETIME = Windows.Win32.System.Com.FILETIME;
using HANDLE = Windows.Win32.Foundation.HANDLE;
using IUnknown = Windows.Win32.System.Com.IUnknown;
using LUID = Windows.Win32.Foundation.LUID;

#pragma warning disable CS0169, CS1734
#pragma warning disable IDE0079, IDE0008, IDE0044, IDE0055, IDE1006

namespace Windows.Win32
{
    /// <summary>
    /// By-reference overloads for ID3D11Query1. Besides the private-data methods, this class
    /// exposes both the original and the extended query description, because the interface answers
    /// GetDesc as well as GetDesc1.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal static class Graphics_Direct3D11_ID3D11Query1_Extensions
    {
        /// <summary>
        /// Reads the data stored under guid. pDataSize is both input and output: the caller sets it
        /// to the byte capacity of pData, and the native method writes back through the pinned
        /// address, so the caller's variable holds the updated count when this returns. pData is
        /// not pinned here, so it must already point at fixed or native memory of at least that
        /// size. A failing HRESULT is returned as is and is never turned into an exception.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT GetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Query1.Interface @this, in global::System.Guid guid, ref uint pDataSize, void* pData)
        {
            // The two fixed statements are nested so both pins hold for the whole call. Once the
            // statement ends, the size variable and the Guid may move again, so neither pointer
            // may be used after the call returns.
            fixed (uint* pDataSize2 = &pDataSize)
            fixed (global::System.Guid* _guid = &guid)
                return @this.GetPrivateData(_guid, pDataSize2, pData);
        }

        /// <summary>
        /// Stores DataSize bytes from pData under guid. Only the Guid is pinned, because DataSize
        /// travels by value and pData is already a raw pointer. A caller with a managed buffer has
        /// to pin it across this call.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Query1.Interface @this, in global::System.Guid guid, uint DataSize, void* pData)
        {
            // The in parameter refers to the caller's Guid without copying it, and fixed turns
            // that read-only reference into the Guid pointer the interface method expects.
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateData(_guid, DataSize, pData);
        }

        /// <summary>
        /// Stores a COM object pointer under guid instead of a byte block. pData is forwarded
        /// exactly as given; this wrapper neither AddRefs nor Releases it, and it does not check it
        /// for null.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Query1.Interface @this, in global::System.Guid guid, global::Windows.Win32.System.Com.IUnknown* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateDataInterface(_guid, pData);
        }

        /// <summary>
        /// Fills a D3D11_QUERY_DESC: the native GetDesc writes through the address of the caller's
        /// out variable. Taking that address counts as definite assignment in C#, so the variable
        /// holds whatever the native call wrote. The method returns void, so there is no HRESULT to
        /// check.
        /// </summary>
        internal static unsafe void GetDesc(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Query1.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC pDesc)
        {
            // The out variable may be a local or a field of a heap object. fixed covers both,
            // keeping the target in place while the native side writes to it.
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC* pDesc2 = &pDesc)
                @this.GetDesc(pDesc2);
        }

        /// <summary>
        /// Follows the same pattern as GetDesc but pins the wider D3D11_QUERY_DESC1 layout. The
        /// local pDesc2 is simply the pinned address of the caller's pDesc1.
        /// </summary>
        internal static unsafe void GetDesc1(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Query1.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC1 pDesc1)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC1* pDesc2 = &pDesc1)
                @this.GetDesc1(pDesc2);
        }
    }
}

namespace Windows.Win32
{
    /// <summary>
    /// Overloads for the base ID3D11Query interface. Only the original description is reachable
    /// through this class; GetDesc1 is not offered.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal static class Graphics_Direct3D11_ID3D11Query_Extensions
    {
        /// <summary>
        /// Worked case: with a 16-byte buffer, the caller sets size to 16 and passes the buffer
        /// pointer. Whatever count the native method writes back replaces the 16 in the caller's
        /// variable.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT GetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Query.Interface @this, in global::System.Guid guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSize2 = &pDataSize)
            fixed (global::System.Guid* _guid = &guid)
                return @this.GetPrivateData(_guid, pDataSize2, pData);
        }

        /// <summary>
        /// DataSize is copied into the call and never read back, unlike the size argument of
        /// GetPrivateData.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Query.Interface @this, in global::System.Guid guid, uint DataSize, void* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateData(_guid, DataSize, pData);
        }

        /// <summary>
        /// The IUnknown pointer is not wrapped or pinned; its lifetime is the caller's
        /// responsibility before and after the call.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Query.Interface @this, in global::System.Guid guid, global::Windows.Win32.System.Com.IUnknown* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateDataInterface(_guid, pData);
        }

        /// <summary>
        /// The wrapper does not inspect or validate the D3D11_QUERY_DESC. The only write into the
        /// caller's variable is the native call's write through the pinned pointer.
        /// </summary>
        internal static unsafe void GetDesc(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Query.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC pDesc)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC* pDesc2 = &pDesc)
                @this.GetDesc(pDesc2);
        }
    }
}

namespace Windows.Win32
{
    /// <summary>
    /// Overloads for ID3D11RasterizerState1. GetDesc and GetDesc1 each pin a different struct type,
    /// D3D11_RASTERIZER_DESC and D3D11_RASTERIZER_DESC1, so the caller picks the layout by choosing
    /// the method.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal static class Graphics_Direct3D11_ID3D11RasterizerState1_Extensions
    {
        /// <summary>
        /// Same contract as the query versions: the caller's size variable is pinned and updated in
        /// place, and pData must already be stable memory.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT GetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState1.Interface @this, in global::System.Guid guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSize2 = &pDataSize)
            fixed (global::System.Guid* _guid = &guid)
                return @this.GetPrivateData(_guid, pDataSize2, pData);
        }

        /// <summary>
        /// Only the Guid needs pinning; the byte count and the source pointer are passed by value.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState1.Interface @this, in global::System.Guid guid, uint DataSize, void* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateData(_guid, DataSize, pData);
        }

        /// <summary>
        /// The object pointer reaches the native method untouched, with no reference-count change
        /// in this wrapper.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState1.Interface @this, in global::System.Guid guid, global::Windows.Win32.System.Com.IUnknown* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateDataInterface(_guid, pData);
        }

        /// <summary>
        /// Returns the original rasterizer description. The struct is filled solely by the native
        /// write through the pinned out variable.
        /// </summary>
        internal static unsafe void GetDesc(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState1.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC pDesc)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC* pDesc2 = &pDesc)
                @this.GetDesc(pDesc2);
        }

        /// <summary>
        /// Pins a D3D11_RASTERIZER_DESC1 instead. Passing a variable of the other description type
        /// would not compile, because each overload is bound to one exact struct.
        /// </summary>
        internal static unsafe void GetDesc1(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState1.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC1 pDesc)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC1* pDesc2 = &pDesc)
                @this.GetDesc1(pDesc2);
        }
    }
}

namespace Windows.Win32
{
    /// <summary>
    /// Overloads for ID3D11RasterizerState2. This is the only rasterizer class here with three
    /// description getters: GetDesc, GetDesc1 and GetDesc2.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal static class Graphics_Direct3D11_ID3D11RasterizerState2_Extensions
    {
        /// <summary>
        /// The ref uint is pinned before the Guid. Both stay fixed until the forwarded call
        /// returns, and then both are released together.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT GetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState2.Interface @this, in global::System.Guid guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSize2 = &pDataSize)
            fixed (global::System.Guid* _guid = &guid)
                return @this.GetPrivateData(_guid, pDataSize2, pData);
        }

        /// <summary>
        /// Nothing here checks DataSize against the buffer; the byte count is passed to the native
        /// method as given.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState2.Interface @this, in global::System.Guid guid, uint DataSize, void* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateData(_guid, DataSize, pData);
        }

        /// <summary>
        /// Forwards the Guid pointer and the unchanged IUnknown pointer; the returned HRESULT is
        /// the only result.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState2.Interface @this, in global::System.Guid guid, global::Windows.Win32.System.Com.IUnknown* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateDataInterface(_guid, pData);
        }

        /// <summary>
        /// The oldest of the three description layouts, pinned and filled in place.
        /// </summary>
        internal static unsafe void GetDesc(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState2.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC pDesc)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC* pDesc2 = &pDesc)
                @this.GetDesc(pDesc2);
        }

        /// <summary>
        /// The middle description layout, D3D11_RASTERIZER_DESC1.
        /// </summary>
        internal static unsafe void GetDesc1(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState2.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC1 pDesc)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC1* pDesc2 = &pDesc)
                @this.GetDesc1(pDesc2);
        }

        /// <summary>
        /// The newest layout, D3D11_RASTERIZER_DESC2. The parameter is named pDesc but its pinned
        /// local is pDesc2; the name matches the struct and the method only by coincidence of
        /// numbering.
        /// </summary>
        internal static unsafe void GetDesc2(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState2.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC2 pDesc)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC2* pDesc2 = &pDesc)
                @this.GetDesc2(pDesc2);
        }
    }
}

namespace Windows.Win32
{
    /// <summary>
    /// Overloads for the base ID3D11RasterizerState, limited to the private-data methods and the
    /// original GetDesc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal static class Graphics_Direct3D11_ID3D11RasterizerState_Extensions
    {
        /// <summary>
        /// The caller's uint is both the capacity given to the native method and where it reports
        /// back, so it must be set before the call and read after it.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT GetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState.Interface @this, in global::System.Guid guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSize2 = &pDataSize)
            fixed (global::System.Guid* _guid = &guid)
                return @this.GetPrivateData(_guid, pDataSize2, pData);
        }

        /// <summary>
        /// The Guid pin ends as soon as the call returns; no pointer to the caller's Guid outlives
        /// this method.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState.Interface @this, in global::System.Guid guid, uint DataSize, void* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateData(_guid, DataSize, pData);
        }

        /// <summary>
        /// The HRESULT is the only failure signal. The wrapper adds no checks of its own.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState.Interface @this, in global::System.Guid guid, global::Windows.Win32.System.Com.IUnknown* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateDataInterface(_guid, pData);
        }

        /// <summary>
        /// Fills D3D11_RASTERIZER_DESC through the pinned out variable.
        /// </summary>
        internal static unsafe void GetDesc(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RasterizerState.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC pDesc)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_RASTERIZER_DESC* pDesc2 = &pDesc)
                @this.GetDesc(pDesc2);
        }
    }
}

namespace Windows.Win32
{
    /// <summary>
    /// Overloads for ID3D11RenderTargetView1, offering the original and the version-1 render target
    /// view descriptions.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal static class Graphics_Direct3D11_ID3D11RenderTargetView1_Extensions
    {
        /// <summary>
        /// The size argument flows in and out through a single pinned address; pData is forwarded
        /// unpinned.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT GetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RenderTargetView1.Interface @this, in global::System.Guid guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSize2 = &pDataSize)
            fixed (global::System.Guid* _guid = &guid)
                return @this.GetPrivateData(_guid, pDataSize2, pData);
        }

        /// <summary>
        /// A caller holding a managed byte array would pin it with its own fixed block and pass the
        /// resulting pointer here.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RenderTargetView1.Interface @this, in global::System.Guid guid, uint DataSize, void* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateData(_guid, DataSize, pData);
        }

        /// <summary>
        /// The IUnknown pointer goes to the native method unchanged.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RenderTargetView1.Interface @this, in global::System.Guid guid, global::Windows.Win32.System.Com.IUnknown* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateDataInterface(_guid, pData);
        }

        /// <summary>
        /// Reads the original D3D11_RENDER_TARGET_VIEW_DESC into the caller's variable.
        /// </summary>
        internal static unsafe void GetDesc(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RenderTargetView1.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_RENDER_TARGET_VIEW_DESC pDesc)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_RENDER_TARGET_VIEW_DESC* pDesc2 = &pDesc)
                @this.GetDesc(pDesc2);
        }

        /// <summary>
        /// Reads D3D11_RENDER_TARGET_VIEW_DESC1. pDesc2 is just the pinned address of the caller's
        /// pDesc1.
        /// </summary>
        internal static unsafe void GetDesc1(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RenderTargetView1.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_RENDER_TARGET_VIEW_DESC1 pDesc1)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_RENDER_TARGET_VIEW_DESC1* pDesc2 = &pDesc1)
                @this.GetDesc1(pDesc2);
        }
    }
}

namespace Windows.Win32
{
    /// <summary>
    /// Overloads for the base ID3D11RenderTargetView, covering private data and the original view
    /// description.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal static class Graphics_Direct3D11_ID3D11RenderTargetView_Extensions
    {
        /// <summary>
        /// Pins the size variable and the Guid for the duration of one native call, then returns
        /// its HRESULT.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT GetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RenderTargetView.Interface @this, in global::System.Guid guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSize2 = &pDataSize)
            fixed (global::System.Guid* _guid = &guid)
                return @this.GetPrivateData(_guid, pDataSize2, pData);
        }

        /// <summary>
        /// Only the Guid is pinned; the rest goes through by value.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RenderTargetView.Interface @this, in global::System.Guid guid, uint DataSize, void* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateData(_guid, DataSize, pData);
        }

        /// <summary>
        /// No reference counting happens in this wrapper.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RenderTargetView.Interface @this, in global::System.Guid guid, global::Windows.Win32.System.Com.IUnknown* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateDataInterface(_guid, pData);
        }

        /// <summary>
        /// The native call writes D3D11_RENDER_TARGET_VIEW_DESC through the pinned out variable.
        /// </summary>
        internal static unsafe void GetDesc(this global::Windows.Win32.Graphics.Direct3D11.ID3D11RenderTargetView.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_RENDER_TARGET_VIEW_DESC pDesc)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_RENDER_TARGET_VIEW_DESC* pDesc2 = &pDesc)
                @this.GetDesc(pDesc2);
        }
    }
}

namespace Windows.Win32
{
    /// <summary>
    /// Overloads for ID3D11Resource. In place of a description getter, this class has GetType,
    /// which reports the resource dimension.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal static class Graphics_Direct3D11_ID3D11Resource_Extensions
    {
        /// <summary>
        /// The updated byte count lands back in the caller's variable; pData must already be stable
        /// memory.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT GetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Resource.Interface @this, in global::System.Guid guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSize2 = &pDataSize)
            fixed (global::System.Guid* _guid = &guid)
                return @this.GetPrivateData(_guid, pDataSize2, pData);
        }

        /// <summary>
        /// DataSize and pData are passed through unchanged, and only the Guid is pinned.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Resource.Interface @this, in global::System.Guid guid, uint DataSize, void* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateData(_guid, DataSize, pData);
        }

        /// <summary>
        /// The object pointer reaches the native method without any reference-count change here.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Resource.Interface @this, in global::System.Guid guid, global::Windows.Win32.System.Com.IUnknown* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateDataInterface(_guid, pData);
        }

        /// <summary>
        /// Named GetType, yet it never clashes with object.GetType(): that method takes no
        /// arguments. Extension methods are considered only when no instance method fits, so this
        /// one is chosen only when an out D3D11_RESOURCE_DIMENSION argument is supplied.
        /// </summary>
        internal static unsafe void GetType(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Resource.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_RESOURCE_DIMENSION pResourceDimension)
        {
            // The dimension enum is written directly into the caller's variable through the pinned
            // address.
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_RESOURCE_DIMENSION* pResourceDimension2 = &pResourceDimension)
                @this.GetType(pResourceDimension2);
        }
    }
}

namespace Windows.Win32
{
    /// <summary>
    /// Overloads for ID3D11SamplerState, with private data plus the single sampler description
    /// getter.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal static class Graphics_Direct3D11_ID3D11SamplerState_Extensions
    {
        /// <summary>
        /// The size is read and written through the same pinned pointer within one call.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT GetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11SamplerState.Interface @this, in global::System.Guid guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSize2 = &pDataSize)
            fixed (global::System.Guid* _guid = &guid)
                return @this.GetPrivateData(_guid, pDataSize2, pData);
        }

        /// <summary>
        /// Only the Guid is pinned; the caller remains responsible for pData.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11SamplerState.Interface @this, in global::System.Guid guid, uint DataSize, void* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateData(_guid, DataSize, pData);
        }

        /// <summary>
        /// The IUnknown pointer is passed unchanged.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(this global::Windows.Win32.Graphics.Direct3D11.ID3D11SamplerState.Interface @this, in global::System.Guid guid, global::Windows.Win32.System.Com.IUnknown* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateDataInterface(_guid, pData);
        }

        /// <summary>
        /// Fills D3D11_SAMPLER_DESC; the method returns void, so there is no status to check
        /// afterwards.
        /// </summary>
        internal static unsafe void GetDesc(this global::Windows.Win32.Graphics.Direct3D11.ID3D11SamplerState.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_SAMPLER_DESC pDesc)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_SAMPLER_DESC* pDesc2 = &pDesc)
                @this.GetDesc(pDesc2);
        }
    }
}

namespace Windows.Win32
{
    /// <summary>
    /// Overloads for ID3D11ShaderResourceView1, offering the original and the version-1 shader
    /// resource view descriptions.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal static class Graphics_Direct3D11_ID3D11ShaderResourceView1_Extensions
    {
        /// <summary>
        /// This follows the same pin-and-forward sequence as the other classes; only the interface
        /// type differs.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT GetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView1.Interface @this, in global::System.Guid guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSize2 = &pDataSize)
            fixed (global::System.Guid* _guid = &guid)
                return @this.GetPrivateData(_guid, pDataSize2, pData);
        }

        /// <summary>
        /// The byte count is passed by value and never updated.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView1.Interface @this, in global::System.Guid guid, uint DataSize, void* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateData(_guid, DataSize, pData);
        }

        /// <summary>
        /// The object pointer is forwarded unchanged, without AddRef or Release.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(this global::Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView1.Interface @this, in global::System.Guid guid, global::Windows.Win32.System.Com.IUnknown* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateDataInterface(_guid, pData);
        }

        /// <summary>
        /// Reads the original D3D11_SHADER_RESOURCE_VIEW_DESC.
        /// </summary>
        internal static unsafe void GetDesc(this global::Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView1.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_SHADER_RESOURCE_VIEW_DESC pDesc)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_SHADER_RESOURCE_VIEW_DESC* pDesc2 = &pDesc)
                @this.GetDesc(pDesc2);
        }

        /// <summary>
        /// Reads D3D11_SHADER_RESOURCE_VIEW_DESC1 through the pinned address of pDesc1.
        /// </summary>
        internal static unsafe void GetDesc1(this global::Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView1.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_SHADER_RESOURCE_VIEW_DESC1 pDesc1)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_SHADER_RESOURCE_VIEW_DESC1* pDesc2 = &pDesc1)
                @this.GetDesc1(pDesc2);
        }
    }
}

namespace Windows.Win32
{
    /// <summary>
    /// Overloads for the base ID3D11ShaderResourceView, limited to the original description.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal static class Graphics_Direct3D11_ID3D11ShaderResourceView_Extensions
    {
        /// <summary>
        /// Both pins, for the size and the Guid, are released once the native call returns.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT GetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView.Interface @this, in global::System.Guid guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSize2 = &pDataSize)
            fixed (global::System.Guid* _guid = &guid)
                return @this.GetPrivateData(_guid, pDataSize2, pData);
        }

        /// <summary>
        /// Only the Guid needs a stable address for this call.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView.Interface @this, in global::System.Guid guid, uint DataSize, void* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateData(_guid, DataSize, pData);
        }

        /// <summary>
        /// The IUnknown pointer is forwarded as is.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(this global::Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView.Interface @this, in global::System.Guid guid, global::Windows.Win32.System.Com.IUnknown* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateDataInterface(_guid, pData);
        }

        /// <summary>
        /// Fills D3D11_SHADER_RESOURCE_VIEW_DESC in the caller's variable.
        /// </summary>
        internal static unsafe void GetDesc(this global::Windows.Win32.Graphics.Direct3D11.ID3D11ShaderResourceView.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_SHADER_RESOURCE_VIEW_DESC pDesc)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_SHADER_RESOURCE_VIEW_DESC* pDesc2 = &pDesc)
                @this.GetDesc(pDesc2);
        }
    }
}

namespace Windows.Win32
{
    /// <summary>
    /// Overloads for ID3D11Texture1D. This class combines the resource-level GetType with the
    /// texture-specific GetDesc, so one interface value can answer both its dimension and its 1D
    /// description.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal static class Graphics_Direct3D11_ID3D11Texture1D_Extensions
    {
        /// <summary>
        /// The updated size is written back into the caller's variable; pData is forwarded
        /// unpinned.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT GetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture1D.Interface @this, in global::System.Guid guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSize2 = &pDataSize)
            fixed (global::System.Guid* _guid = &guid)
                return @this.GetPrivateData(_guid, pDataSize2, pData);
        }

        /// <summary>
        /// Only the Guid is pinned.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture1D.Interface @this, in global::System.Guid guid, uint DataSize, void* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateData(_guid, DataSize, pData);
        }

        /// <summary>
        /// The object pointer passes straight through.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture1D.Interface @this, in global::System.Guid guid, global::Windows.Win32.System.Com.IUnknown* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateDataInterface(_guid, pData);
        }

        /// <summary>
        /// GetType reports the dimension, and GetDesc below reports the layout; the two are
        /// independent calls that can be made in either order.
        /// </summary>
        internal static unsafe void GetType(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture1D.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_RESOURCE_DIMENSION pResourceDimension)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_RESOURCE_DIMENSION* pResourceDimension2 = &pResourceDimension)
                @this.GetType(pResourceDimension2);
        }

        /// <summary>
        /// Fills D3D11_TEXTURE1D_DESC through the pinned out variable.
        /// </summary>
        internal static unsafe void GetDesc(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture1D.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE1D_DESC pDesc)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE1D_DESC* pDesc2 = &pDesc)
                @this.GetDesc(pDesc2);
        }
    }
}

namespace Windows.Win32
{
    /// <summary>
    /// Overloads for ID3D11Texture2D1, with the resource dimension, the original 2D texture
    /// description and the version-1 description.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal static class Graphics_Direct3D11_ID3D11Texture2D1_Extensions
    {
        /// <summary>
        /// The caller sets the size beforehand and reads the value written back into it afterwards.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT GetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture2D1.Interface @this, in global::System.Guid guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSize2 = &pDataSize)
            fixed (global::System.Guid* _guid = &guid)
                return @this.GetPrivateData(_guid, pDataSize2, pData);
        }

        /// <summary>
        /// Only the Guid is pinned; DataSize and pData go through by value.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture2D1.Interface @this, in global::System.Guid guid, uint DataSize, void* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateData(_guid, DataSize, pData);
        }

        /// <summary>
        /// No reference counting happens in this wrapper.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture2D1.Interface @this, in global::System.Guid guid, global::Windows.Win32.System.Com.IUnknown* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateDataInterface(_guid, pData);
        }

        /// <summary>
        /// Even with an out argument this overload is picked over object.GetType(), because the
        /// instance method takes no parameters.
        /// </summary>
        internal static unsafe void GetType(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture2D1.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_RESOURCE_DIMENSION pResourceDimension)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_RESOURCE_DIMENSION* pResourceDimension2 = &pResourceDimension)
                @this.GetType(pResourceDimension2);
        }

        /// <summary>
        /// Reads the original D3D11_TEXTURE2D_DESC layout.
        /// </summary>
        internal static unsafe void GetDesc(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture2D1.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE2D_DESC pDesc)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE2D_DESC* pDesc2 = &pDesc)
                @this.GetDesc(pDesc2);
        }

        /// <summary>
        /// Reads D3D11_TEXTURE2D_DESC1. The parameter is named pDesc, and pDesc2 is only its pinned
        /// address.
        /// </summary>
        internal static unsafe void GetDesc1(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture2D1.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE2D_DESC1 pDesc)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE2D_DESC1* pDesc2 = &pDesc)
                @this.GetDesc1(pDesc2);
        }
    }
}

namespace Windows.Win32
{
    /// <summary>
    /// Overloads for the base ID3D11Texture2D: the resource dimension plus the original 2D
    /// description.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal static class Graphics_Direct3D11_ID3D11Texture2D_Extensions
    {
        /// <summary>
        /// Pins the size and the Guid, forwards the call, and returns its HRESULT unchanged.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT GetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture2D.Interface @this, in global::System.Guid guid, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSize2 = &pDataSize)
            fixed (global::System.Guid* _guid = &guid)
                return @this.GetPrivateData(_guid, pDataSize2, pData);
        }

        /// <summary>
        /// Only the Guid pin is needed for this call.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateData(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture2D.Interface @this, in global::System.Guid guid, uint DataSize, void* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateData(_guid, DataSize, pData);
        }

        /// <summary>
        /// The IUnknown pointer is forwarded unchanged.
        /// </summary>
        internal static unsafe global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture2D.Interface @this, in global::System.Guid guid, global::Windows.Win32.System.Com.IUnknown* pData)
        {
            fixed (global::System.Guid* _guid = &guid)
                return @this.SetPrivateDataInterface(_guid, pData);
        }

        /// <summary>
        /// Writes the resource dimension into the caller's variable.
        /// </summary>
        internal static unsafe void GetType(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture2D.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_RESOURCE_DIMENSION pResourceDimension)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_RESOURCE_DIMENSION* pResourceDimension2 = &pResourceDimension)
                @this.GetType(pResourceDimension2);
        }

        /// <summary>
        /// Fills D3D11_TEXTURE2D_DESC; this is the only description getter available through this
        /// class.
        /// </summary>
        internal static unsafe void GetDesc(this global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture2D.Interface @this, out global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE2D_DESC pDesc)
        {
            fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_TEXTURE2D_DESC* pDesc2 = &pDesc)
                @this.GetDesc(pDesc2);
        }
    }
}
