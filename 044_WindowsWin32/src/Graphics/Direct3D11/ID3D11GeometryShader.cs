using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;
using Windows.Win32.System.Com;

namespace Windows.Win32.Graphics.Direct3D11
{
	[Guid("38325B96-EFFB-4022-BA02-2E795B70275C")]
	[SupportedOSPlatform("windows6.1")]
	[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
	internal partial struct ID3D11GeometryShader : IVTable<ID3D11GeometryShader, ID3D11GeometryShader.Vtbl>, IVTable, IComIID
	{
		private unsafe void** lpVtbl;

		[OverloadResolutionPriority(1)]
		internal unsafe HRESULT QueryInterface(in Guid riid, out void* ppvObject)
		{
			HRESULT result;
			fixed (void** ptr = &ppvObject)
			{
				fixed (Guid* ptr2 = &riid)
				{
					result = this.QueryInterface(ptr2, ptr);
				}
			}
			return result;
		}

		[UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
		private unsafe static void GetDevice(ID3D11GeometryShader* pThis, ID3D11Device** ppDevice)
		{
			try
			{
				HRESULT hresult;
				ID3D11GeometryShader.Interface instance;
				hresult = ComHelpers.UnwrapCCW<ID3D11GeometryShader, ID3D11GeometryShader.Interface>(pThis, out instance);
				hresult.ThrowOnFailure();
				instance.GetDevice(ppDevice);
			}
			catch (Exception exception)
			{
				Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", exception);
				throw;
			}
		}

		[OverloadResolutionPriority(1)]
		internal unsafe void GetPrivateData(in Guid guid, ref uint pDataSize, void* pData)
		{
			fixed (uint* ptr = &pDataSize)
			{
				fixed (Guid* ptr2 = &guid)
				{
					this.GetPrivateData(ptr2, ptr, pData).ThrowOnFailure();
				}
			}
		}

		[UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
		private unsafe static HRESULT GetPrivateData(ID3D11GeometryShader* pThis, Guid* guid, uint* pDataSize, [Optional] void* pData)
		{
			try
			{
				HRESULT hresult;
				ID3D11GeometryShader.Interface instance;
				hresult = ComHelpers.UnwrapCCW<ID3D11GeometryShader, ID3D11GeometryShader.Interface>(pThis, out instance);
				if (hresult.Failed)
				{
					return hresult;
				}
				return instance.GetPrivateData(guid, pDataSize, pData);
			}
			catch (Exception ex)
			{
				return (HRESULT)ex.HResult;
			}
		}

		[OverloadResolutionPriority(1)]
		internal unsafe void SetPrivateData(in Guid guid, uint DataSize, void* pData)
		{
			fixed (Guid* ptr = &guid)
			{
				this.SetPrivateData(ptr, DataSize, pData);
			}
		}

		[UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
		private unsafe static HRESULT SetPrivateData(ID3D11GeometryShader* pThis, Guid* guid, uint DataSize, [Optional] void* pData)
		{
			try
			{
				HRESULT hresult;
				ID3D11GeometryShader.Interface instance;
				hresult = ComHelpers.UnwrapCCW<ID3D11GeometryShader, ID3D11GeometryShader.Interface>(pThis, out instance);
				if (hresult.Failed)
				{
					return hresult;
				}
				return instance.SetPrivateData(guid, DataSize, pData);
			}
			catch (Exception ex)
			{
				return (HRESULT)ex.HResult;
			}
		}

		[OverloadResolutionPriority(1)]
		internal unsafe void SetPrivateDataInterface(in Guid guid, IUnknown* pData)
		{
			fixed (Guid* ptr = &guid)
			{
				this.SetPrivateDataInterface(ptr, pData);
			}
		}

		[UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
		private unsafe static HRESULT SetPrivateDataInterface(ID3D11GeometryShader* pThis, Guid* guid, [Optional] IUnknown* pData)
		{
			try
			{
				HRESULT hresult;
				ID3D11GeometryShader.Interface instance;
				hresult = ComHelpers.UnwrapCCW<ID3D11GeometryShader, ID3D11GeometryShader.Interface>(pThis, out instance);
				if (hresult.Failed)
				{
					return hresult;
				}
				return instance.SetPrivateDataInterface(guid, pData);
			}
			catch (Exception ex)
			{
				return (HRESULT)ex.HResult;
			}
		}

		internal unsafe HRESULT QueryInterface<T>(out T* ppv) where T : unmanaged
		{
			Guid guid = typeof(T).GUID;
			void* ptr;
			HRESULT result = this.QueryInterface(&guid, &ptr);
			if (result.Succeeded)
			{
				ppv = (T*)ptr;
			}
			else
			{
				ppv = null;
			}
			return result;
		}

		internal static readonly Guid IID_Guid = new Guid(942824342U, 61435, 16418, 186, 2, 46, 121, 91, 112, 39, 92);

		internal struct Vtbl
		{
			internal unsafe delegate* unmanaged[Stdcall]<ID3D11GeometryShader*, Guid*, void**, HRESULT> QueryInterface_1;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11GeometryShader*, uint> AddRef_2;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11GeometryShader*, uint> Release_3;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11GeometryShader*, ID3D11Device**, void> GetDevice_4;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11GeometryShader*, Guid*, uint*, void*, HRESULT> GetPrivateData_5;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11GeometryShader*, Guid*, uint, void*, HRESULT> SetPrivateData_6;

			internal unsafe delegate* unmanaged[Stdcall]<ID3D11GeometryShader*, Guid*, IUnknown*, HRESULT> SetPrivateDataInterface_7;
		}

		[ComImport]
		[Guid("38325B96-EFFB-4022-BA02-2E795B70275C")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[SupportedOSPlatform("windows6.1")]
		internal interface Interface : ID3D11DeviceChild.Interface
		{
			[MethodImpl(MethodImplOptions.PreserveSig)]
			unsafe void GetDevice(ID3D11Device** ppDevice);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			unsafe HRESULT GetPrivateData(Guid* guid, uint* pDataSize, [Optional] void* pData);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			unsafe HRESULT SetPrivateData(Guid* guid, uint DataSize, [Optional] void* pData);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			unsafe HRESULT SetPrivateDataInterface(Guid* guid, [Optional] IUnknown* pData);
		}
	}
}
