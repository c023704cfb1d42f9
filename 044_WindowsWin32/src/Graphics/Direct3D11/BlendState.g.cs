namespace Windows.Win32.Graphics.Direct3D11
{
	[global::System.Runtime.Versioning.SupportedOSPlatform("windows6.1")]
	[global::System.Runtime.InteropServices.Guid("75B68FAA-347D-4159-8F45-A0640F01CD9A")]
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
	internal unsafe partial struct ID3D11BlendState : IVTable<ID3D11BlendState, ID3D11BlendState.Vtbl>, IVTable, IComIID
	{
		[global::System.Runtime.InteropServices.ComImport]
		[global::System.Runtime.InteropServices.Guid("75B68FAA-347D-4159-8F45-A0640F01CD9A")]
		[global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
		[global::System.Runtime.Versioning.SupportedOSPlatform("windows6.1")]
		internal partial interface Interface : ID3D11DeviceChild.Interface
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
			void GetDevice(ID3D11Device** ppDevice);
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
			global::Windows.Win32.Foundation.HRESULT GetPrivateData(global::System.Guid* guid, uint* pDataSize, [global::System.Runtime.InteropServices.Optional] void* pData);
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
			global::Windows.Win32.Foundation.HRESULT SetPrivateData(global::System.Guid* guid, uint DataSize, [global::System.Runtime.InteropServices.Optional] void* pData);
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
			global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(global::System.Guid* guid, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.System.Com.IUnknown* pData);
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
			void GetDesc(D3D11_BLEND_DESC* pDesc);
		}

		private void** lpVtbl;

		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal global::Windows.Win32.Foundation.HRESULT QueryInterface(in global::System.Guid riid, out void* ppvObject)
		{
			fixed (global::System.Guid* _riid = &riid)
			fixed (void** _ppvObject = &ppvObject)
				return QueryInterface(_riid, _ppvObject);
		}

		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static void GetDevice(ID3D11BlendState* pThis, ID3D11Device** ppDevice)
		{
			try
			{
				var hr = ComHelpers.UnwrapCCW<ID3D11BlendState, ID3D11BlendState.Interface>(pThis, out var unwrappedThis);
				hr.ThrowOnFailure();
				unwrappedThis.GetDevice(ppDevice);
			}
			catch (global::System.Exception ex)
			{
				global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
				throw;
			}
		}

		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void GetPrivateData(in global::System.Guid guid, ref uint pDataSize, void* pData)
		{
			fixed (uint* _pDataSize = &pDataSize)
			fixed (global::System.Guid* _guid = &guid)
				GetPrivateData(_guid, _pDataSize, pData).ThrowOnFailure();
		}

		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT GetPrivateData(ID3D11BlendState* pThis, global::System.Guid* guid, uint* pDataSize, [global::System.Runtime.InteropServices.Optional] void* pData)
		{
			try
			{
				var hr = ComHelpers.UnwrapCCW<ID3D11BlendState, ID3D11BlendState.Interface>(pThis, out var unwrappedThis);
				if (hr.Failed)
					return hr;
				return unwrappedThis.GetPrivateData(guid, pDataSize, pData);
			}
			catch (global::System.Exception ex)
			{
				return (global::Windows.Win32.Foundation.HRESULT)ex.HResult;
			}
		}

		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void SetPrivateData(in global::System.Guid guid, uint DataSize, void* pData)
		{
			fixed (global::System.Guid* _guid = &guid)
				SetPrivateData(_guid, DataSize, pData);
		}

		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT SetPrivateData(ID3D11BlendState* pThis, global::System.Guid* guid, uint DataSize, [global::System.Runtime.InteropServices.Optional] void* pData)
		{
			try
			{
				var hr = ComHelpers.UnwrapCCW<ID3D11BlendState, ID3D11BlendState.Interface>(pThis, out var unwrappedThis);
				if (hr.Failed)
					return hr;
				return unwrappedThis.SetPrivateData(guid, DataSize, pData);
			}
			catch (global::System.Exception ex)
			{
				return (global::Windows.Win32.Foundation.HRESULT)ex.HResult;
			}
		}

		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void SetPrivateDataInterface(in global::System.Guid guid, global::Windows.Win32.System.Com.IUnknown* pData)
		{
			fixed (global::System.Guid* _guid = &guid)
				SetPrivateDataInterface(_guid, pData);
		}

		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(ID3D11BlendState* pThis, global::System.Guid* guid, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.System.Com.IUnknown* pData)
		{
			try
			{
				var hr = ComHelpers.UnwrapCCW<ID3D11BlendState, ID3D11BlendState.Interface>(pThis, out var unwrappedThis);
				if (hr.Failed)
					return hr;
				return unwrappedThis.SetPrivateDataInterface(guid, pData);
			}
			catch (global::System.Exception ex)
			{
				return (global::Windows.Win32.Foundation.HRESULT)ex.HResult;
			}
		}

		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void GetDesc(out D3D11_BLEND_DESC pDesc)
		{
			fixed (D3D11_BLEND_DESC* _pDesc = &pDesc)
				GetDesc(_pDesc);
		}

		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static void GetDesc(ID3D11BlendState* pThis, D3D11_BLEND_DESC* pDesc)
		{
			try
			{
				var hr = ComHelpers.UnwrapCCW<ID3D11BlendState, ID3D11BlendState.Interface>(pThis, out var unwrappedThis);
				hr.ThrowOnFailure();
				unwrappedThis.GetDesc(pDesc);
			}
			catch (global::System.Exception ex)
			{
				global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
				throw;
			}
		}

		internal global::Windows.Win32.Foundation.HRESULT QueryInterface<T>(out T* ppv) where T : unmanaged
		{
			var iid = typeof(T).GUID;
			void* _ppv;
			var result = QueryInterface(&iid, &_ppv);
			if (result.Succeeded)
				ppv = (T*)_ppv;
			else
				ppv = default;
			return result;
		}

		internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0x75B68FAA, 0x347D, 0x4159, 0x8F, 0x45, 0xA0, 0x64, 0x0F, 0x01, 0xCD, 0x9A);

		internal partial struct Vtbl
		{
			internal unsafe delegate* unmanaged[Stdcall]<ID3D11BlendState*, global::System.Guid*, void**, global::Windows.Win32.Foundation.HRESULT> QueryInterface_1;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11BlendState*, uint> AddRef_2;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11BlendState*, uint> Release_3;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11BlendState*, ID3D11Device**, void> GetDevice_4;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11BlendState*, global::System.Guid*, uint*, void*, global::Windows.Win32.Foundation.HRESULT> GetPrivateData_5;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11BlendState*, global::System.Guid*, uint, void*, global::Windows.Win32.Foundation.HRESULT> SetPrivateData_6;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11BlendState*, global::System.Guid*, global::Windows.Win32.System.Com.IUnknown*, global::Windows.Win32.Foundation.HRESULT> SetPrivateDataInterface_7;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11BlendState*, D3D11_BLEND_DESC*, void> GetDesc_8;
		}
	}
}
namespace Windows.Win32.Graphics.Direct3D11
{
	[global::System.Runtime.Versioning.SupportedOSPlatform("windows8.0")]
	[global::System.Runtime.InteropServices.Guid("CC86FABE-DA55-401D-85E7-E3C9DE2877E9")]
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
	internal unsafe partial struct ID3D11BlendState1 : IVTable<ID3D11BlendState1, ID3D11BlendState1.Vtbl>, IVTable, IComIID
	{
		[global::System.Runtime.InteropServices.ComImport]
		[global::System.Runtime.InteropServices.Guid("CC86FABE-DA55-401D-85E7-E3C9DE2877E9")]
		[global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
		[global::System.Runtime.Versioning.SupportedOSPlatform("windows8.0")]
		internal partial interface Interface : ID3D11DeviceChild.Interface, ID3D11BlendState.Interface
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
			void GetDevice(ID3D11Device** ppDevice);
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
			global::Windows.Win32.Foundation.HRESULT GetPrivateData(global::System.Guid* guid, uint* pDataSize, [global::System.Runtime.InteropServices.Optional] void* pData);
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
			global::Windows.Win32.Foundation.HRESULT SetPrivateData(global::System.Guid* guid, uint DataSize, [global::System.Runtime.InteropServices.Optional] void* pData);
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
			global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(global::System.Guid* guid, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.System.Com.IUnknown* pData);
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
			void GetDesc(D3D11_BLEND_DESC* pDesc);
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
			void GetDesc1(D3D11_BLEND_DESC1* pDesc);
		}

		private void** lpVtbl;

		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal global::Windows.Win32.Foundation.HRESULT QueryInterface(in global::System.Guid riid, out void* ppvObject)
		{
			fixed (global::System.Guid* _riid = &riid)
			fixed (void** _ppvObject = &ppvObject)
				return QueryInterface(_riid, _ppvObject);
		}

		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static void GetDevice(ID3D11BlendState1* pThis, ID3D11Device** ppDevice)
		{
			try
			{
				var hr = ComHelpers.UnwrapCCW<ID3D11BlendState1, ID3D11BlendState1.Interface>(pThis, out var unwrappedThis);
				hr.ThrowOnFailure();
				unwrappedThis.GetDevice(ppDevice);
			}
			catch (global::System.Exception ex)
			{
				global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
				throw;
			}
		}

		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void GetPrivateData(in global::System.Guid guid, ref uint pDataSize, void* pData)
		{
			fixed (uint* _pDataSize = &pDataSize)
			fixed (global::System.Guid* _guid = &guid)
				GetPrivateData(_guid, _pDataSize, pData).ThrowOnFailure();
		}

		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT GetPrivateData(ID3D11BlendState1* pThis, global::System.Guid* guid, uint* pDataSize, [global::System.Runtime.InteropServices.Optional] void* pData)
		{
			try
			{
				var hr = ComHelpers.UnwrapCCW<ID3D11BlendState1, ID3D11BlendState1.Interface>(pThis, out var unwrappedThis);
				if (hr.Failed)
					return hr;
				return unwrappedThis.GetPrivateData(guid, pDataSize, pData);
			}
			catch (global::System.Exception ex)
			{
				return (global::Windows.Win32.Foundation.HRESULT)ex.HResult;
			}
		}

		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void SetPrivateData(in global::System.Guid guid, uint DataSize, void* pData)
		{
			fixed (global::System.Guid* _guid = &guid)
				SetPrivateData(_guid, DataSize, pData);
		}

		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT SetPrivateData(ID3D11BlendState1* pThis, global::System.Guid* guid, uint DataSize, [global::System.Runtime.InteropServices.Optional] void* pData)
		{
			try
			{
				var hr = ComHelpers.UnwrapCCW<ID3D11BlendState1, ID3D11BlendState1.Interface>(pThis, out var unwrappedThis);
				if (hr.Failed)
					return hr;
				return unwrappedThis.SetPrivateData(guid, DataSize, pData);
			}
			catch (global::System.Exception ex)
			{
				return (global::Windows.Win32.Foundation.HRESULT)ex.HResult;
			}
		}

		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void SetPrivateDataInterface(in global::System.Guid guid, global::Windows.Win32.System.Com.IUnknown* pData)
		{
			fixed (global::System.Guid* _guid = &guid)
				SetPrivateDataInterface(_guid, pData);
		}

		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static global::Windows.Win32.Foundation.HRESULT SetPrivateDataInterface(ID3D11BlendState1* pThis, global::System.Guid* guid, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.System.Com.IUnknown* pData)
		{
			try
			{
				var hr = ComHelpers.UnwrapCCW<ID3D11BlendState1, ID3D11BlendState1.Interface>(pThis, out var unwrappedThis);
				if (hr.Failed)
					return hr;
				return unwrappedThis.SetPrivateDataInterface(guid, pData);
			}
			catch (global::System.Exception ex)
			{
				return (global::Windows.Win32.Foundation.HRESULT)ex.HResult;
			}
		}

		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void GetDesc(out D3D11_BLEND_DESC pDesc)
		{
			fixed (D3D11_BLEND_DESC* _pDesc = &pDesc)
				GetDesc(_pDesc);
		}

		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static void GetDesc(ID3D11BlendState1* pThis, D3D11_BLEND_DESC* pDesc)
		{
			try
			{
				var hr = ComHelpers.UnwrapCCW<ID3D11BlendState1, ID3D11BlendState1.Interface>(pThis, out var unwrappedThis);
				hr.ThrowOnFailure();
				unwrappedThis.GetDesc(pDesc);
			}
			catch (global::System.Exception ex)
			{
				global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
				throw;
			}
		}

		[global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		internal void GetDesc1(out D3D11_BLEND_DESC1 pDesc)
		{
			fixed (D3D11_BLEND_DESC1* _pDesc = &pDesc)
				GetDesc1(_pDesc);
		}

		[global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
		private static void GetDesc1(ID3D11BlendState1* pThis, D3D11_BLEND_DESC1* pDesc)
		{
			try
			{
				var hr = ComHelpers.UnwrapCCW<ID3D11BlendState1, ID3D11BlendState1.Interface>(pThis, out var unwrappedThis);
				hr.ThrowOnFailure();
				unwrappedThis.GetDesc1(pDesc);
			}
			catch (global::System.Exception ex)
			{
				global::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", ex);
				throw;
			}
		}

		internal global::Windows.Win32.Foundation.HRESULT QueryInterface<T>(out T* ppv) where T : unmanaged
		{
			var iid = typeof(T).GUID;
			void* _ppv;
			var result = QueryInterface(&iid, &_ppv);
			if (result.Succeeded)
				ppv = (T*)_ppv;
			else
				ppv = default;
			return result;
		}

		internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0xCC86FABE, 0xDA55, 0x401D, 0x85, 0xE7, 0xE3, 0xC9, 0xDE, 0x28, 0x77, 0xE9);

		internal partial struct Vtbl
		{
			internal unsafe delegate* unmanaged[Stdcall]<ID3D11BlendState1*, global::System.Guid*, void**, global::Windows.Win32.Foundation.HRESULT> QueryInterface_1;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11BlendState1*, uint> AddRef_2;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11BlendState1*, uint> Release_3;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11BlendState1*, ID3D11Device**, void> GetDevice_4;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11BlendState1*, global::System.Guid*, uint*, void*, global::Windows.Win32.Foundation.HRESULT> GetPrivateData_5;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11BlendState1*, global::System.Guid*, uint, void*, global::Windows.Win32.Foundation.HRESULT> SetPrivateData_6;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11BlendState1*, global::System.Guid*, global::Windows.Win32.System.Com.IUnknown*, global::Windows.Win32.Foundation.HRESULT> SetPrivateDataInterface_7;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11BlendState1*, D3D11_BLEND_DESC*, void> GetDesc_8;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11BlendState1*, D3D11_BLEND_DESC1*, void> GetDesc1_9;
		}
	}
}
