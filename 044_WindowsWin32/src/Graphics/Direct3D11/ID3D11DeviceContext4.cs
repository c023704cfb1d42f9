using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Direct3D;
using Windows.Win32.Graphics.Dxgi.Common;
using Windows.Win32.System.Com;

namespace Windows.Win32.Graphics.Direct3D11;

#pragma warning disable CS8500 // takes address of managed type
#pragma warning disable CA1416 // 'SupportedOSPlatform' guards for Windows are unnecessary here as it is implied by target framework
#pragma warning disable CA1419 // cannot have platform constraint analysis for a class that does not have a corresponding attribute on its constructors

[Guid("917600DA-F58C-4C33-98D8-3E15B390FA24")]
[GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
internal unsafe partial struct ID3D11DeviceContext4 : IVTable<ID3D11DeviceContext4, ID3D11DeviceContext4.Vtbl>, IVTable, IComIID
{
	private void** lpVtbl;

	[OverloadResolutionPriority(1)]
	internal HRESULT QueryInterface(in Guid riid, out void* ppvObject)
	{
		fixed (void** pppvObject = &ppvObject)
		fixed (Guid* priid = &riid)
		{
			return QueryInterface(priid, pppvObject);
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void GetDevice(ID3D11DeviceContext4* pThis, ID3D11Device** ppDevice)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.GetDevice(ppDevice);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[OverloadResolutionPriority(1)]
	internal void GetPrivateData(in Guid guid, ref uint pDataSize, void* pData)
	{
		fixed (Guid* pguid = &guid)
		fixed (uint* ppDataSize = &pDataSize)
		{
			GetPrivateData(pguid, ppDataSize, pData).ThrowOnFailure();
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static HRESULT GetPrivateData(ID3D11DeviceContext4* pThis, Guid* guid, uint* pDataSize, [Optional] void* pData)
	{
		try
		{
			var __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			if (__result.Failed)
				return __result;
			return ____object.GetPrivateData(guid, pDataSize, pData);
		}
		catch (Exception e)
		{
			return (HRESULT)e.HResult;
		}
	}

	[OverloadResolutionPriority(1)]
	internal void SetPrivateData(in Guid guid, uint DataSize, void* pData)
	{
		fixed (Guid* pguid = &guid)
		{
			SetPrivateData(pguid, DataSize, pData);
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static HRESULT SetPrivateData(ID3D11DeviceContext4* pThis, Guid* guid, uint DataSize, [Optional] void* pData)
	{
		try
		{
			var __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			if (__result.Failed)
				return __result;
			return ____object.SetPrivateData(guid, DataSize, pData);
		}
		catch (Exception e)
		{
			return (HRESULT)e.HResult;
		}
	}

	[OverloadResolutionPriority(1)]
	internal void SetPrivateDataInterface(in Guid guid, IUnknown* pData)
	{
		fixed (Guid* pguid = &guid)
		{
			SetPrivateDataInterface(pguid, pData);
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static HRESULT SetPrivateDataInterface(ID3D11DeviceContext4* pThis, Guid* guid, [Optional] IUnknown* pData)
	{
		try
		{
			var __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			if (__result.Failed)
				return __result;
			return ____object.SetPrivateDataInterface(guid, pData);
		}
		catch (Exception e)
		{
			return (HRESULT)e.HResult;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void VSSetConstantBuffers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.VSSetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void PSSetShaderResources(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.PSSetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void PSSetShader(ID3D11DeviceContext4* pThis, [Optional] ID3D11PixelShader* pPixelShader, [Optional] ID3D11ClassInstance** ppClassInstances, uint NumClassInstances)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.PSSetShader(pPixelShader, ppClassInstances, NumClassInstances);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void PSSetSamplers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.PSSetSamplers(StartSlot, NumSamplers, ppSamplers);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void VSSetShader(ID3D11DeviceContext4* pThis, [Optional] ID3D11VertexShader* pVertexShader, [Optional] ID3D11ClassInstance** ppClassInstances, uint NumClassInstances)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.VSSetShader(pVertexShader, ppClassInstances, NumClassInstances);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void DrawIndexed(ID3D11DeviceContext4* pThis, uint IndexCount, uint StartIndexLocation, int BaseVertexLocation)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.DrawIndexed(IndexCount, StartIndexLocation, BaseVertexLocation);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void Draw(ID3D11DeviceContext4* pThis, uint VertexCount, uint StartVertexLocation)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.Draw(VertexCount, StartVertexLocation);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static HRESULT Map(ID3D11DeviceContext4* pThis, ID3D11Resource* pResource, uint Subresource, D3D11_MAP MapType, uint MapFlags, [Optional] D3D11_MAPPED_SUBRESOURCE* pMappedResource)
	{
		try
		{
			var __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			if (__result.Failed)
				return __result;
			return ____object.Map(pResource, Subresource, MapType, MapFlags, pMappedResource);
		}
		catch (Exception e)
		{
			return (HRESULT)e.HResult;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void Unmap(ID3D11DeviceContext4* pThis, ID3D11Resource* pResource, uint Subresource)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.Unmap(pResource, Subresource);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void PSSetConstantBuffers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.PSSetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void IASetInputLayout(ID3D11DeviceContext4* pThis, [Optional] ID3D11InputLayout* pInputLayout)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.IASetInputLayout(pInputLayout);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	internal void IASetVertexBuffers(uint StartSlot, ID3D11Buffer** ppVertexBuffers, ReadOnlySpan<uint> pStrides, ReadOnlySpan<uint> pOffsets)
	{
		fixed (uint* ppStrides = &pStrides.GetPinnableReference())
		fixed (uint* ppOffsets = &pOffsets.GetPinnableReference())
		{
			if (pStrides.Length != pOffsets.Length)
				throw new ArgumentException();
			IASetVertexBuffers(StartSlot, (uint)pOffsets.Length, ppVertexBuffers, ppStrides, ppOffsets);
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void IASetVertexBuffers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppVertexBuffers, [Optional] uint* pStrides, [Optional] uint* pOffsets)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.IASetVertexBuffers(StartSlot, NumBuffers, ppVertexBuffers, pStrides, pOffsets);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void IASetIndexBuffer(ID3D11DeviceContext4* pThis, [Optional] ID3D11Buffer* pIndexBuffer, DXGI_FORMAT Format, uint Offset)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.IASetIndexBuffer(pIndexBuffer, Format, Offset);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void DrawIndexedInstanced(ID3D11DeviceContext4* pThis, uint IndexCountPerInstance, uint InstanceCount, uint StartIndexLocation, int BaseVertexLocation, uint StartInstanceLocation)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.DrawIndexedInstanced(IndexCountPerInstance, InstanceCount, StartIndexLocation, BaseVertexLocation, StartInstanceLocation);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void DrawInstanced(ID3D11DeviceContext4* pThis, uint VertexCountPerInstance, uint InstanceCount, uint StartVertexLocation, uint StartInstanceLocation)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.DrawInstanced(VertexCountPerInstance, InstanceCount, StartVertexLocation, StartInstanceLocation);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void GSSetConstantBuffers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.GSSetConstantBuffers(StartSlot, NumBuffers, ppConstantBuffers);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void GSSetShader(ID3D11DeviceContext4* pThis, [Optional] ID3D11GeometryShader* pShader, [Optional] ID3D11ClassInstance** ppClassInstances, uint NumClassInstances)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.GSSetShader(pShader, ppClassInstances, NumClassInstances);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void IASetPrimitiveTopology(ID3D11DeviceContext4* pThis, D3D_PRIMITIVE_TOPOLOGY Topology)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.IASetPrimitiveTopology(Topology);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void VSSetShaderResources(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.VSSetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void VSSetSamplers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.VSSetSamplers(StartSlot, NumSamplers, ppSamplers);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void Begin(ID3D11DeviceContext4* pThis, ID3D11Asynchronous* pAsync)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.Begin(pAsync);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void End(ID3D11DeviceContext4* pThis, ID3D11Asynchronous* pAsync)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.End(pAsync);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static HRESULT GetData(ID3D11DeviceContext4* pThis, ID3D11Asynchronous* pAsync, [Optional] void* pData, uint DataSize, uint GetDataFlags)
	{
		try
		{
			var __result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			if (__result.Failed)
				return __result;
			return ____object.GetData(pAsync, pData, DataSize, GetDataFlags);
		}
		catch (Exception e)
		{
			return (HRESULT)e.HResult;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void SetPredication(ID3D11DeviceContext4* pThis, [Optional] ID3D11Predicate* pPredicate, BOOL PredicateValue)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.SetPredication(pPredicate, PredicateValue);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void GSSetShaderResources(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumViews, [Optional] ID3D11ShaderResourceView** ppShaderResourceViews)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.GSSetShaderResources(StartSlot, NumViews, ppShaderResourceViews);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void GSSetSamplers(ID3D11DeviceContext4* pThis, uint StartSlot, uint NumSamplers, [Optional] ID3D11SamplerState** ppSamplers)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.GSSetSamplers(StartSlot, NumSamplers, ppSamplers);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
	private static void OMSetRenderTargets(ID3D11DeviceContext4* pThis, uint NumViews, [Optional] ID3D11RenderTargetView** ppRenderTargetViews, [Optional] ID3D11DepthStencilView* pDepthStencilView)
	{
		HRESULT __result;
		try
		{
			__result = ComHelpers.UnwrapCCW<ID3D11DeviceContext4, ID3D11DeviceContext4.Interface>(pThis, out var ____object);
			__result.ThrowOnFailure();
			____object.OMSetRenderTargets(NumViews, ppRenderTargetViews, pDepthStencilView);
		}
		catch(Exception e)
		{
			global ::System.Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", e);
			throw;
		}
	}
}
