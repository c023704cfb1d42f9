using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;

#pragma warning disable 649

namespace Windows.Win32.Graphics.Direct3D11
{
	#region ID3D11DeviceContext2

	internal unsafe partial struct ID3D11DeviceContext2
	{	
		/// <summary>
		/// Binds a range of geometry-shader constant buffers to the pipeline by using an offset and count.
		/// </summary>
		/// <param name="StartSlot"> Index into the device's zero-based array to begin setting constant buffers to. </param>
		/// <param name="ppConstantBuffers"> Array of constant buffers being given to the device. </param>
		/// <param name="pFirstConstant"> Array of offsets (in shader constants) to the first constants to use in each constant buffer (<c>ppConstantBuffers</c>). </param>
		/// <param name="pNumConstants"> Array of the number of constants in each constant buffer (<c>ppConstantBuffers</c>) that the shader can access. </param>
		internal void GSSetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
		{
			// Both spans are pinned before their lengths are compared, so a mismatch still throws
			// while the memory is fixed. An empty span pins to a null pointer, and the native call
			// then gets a count of zero.
			fixed (uint* __pNumConstants = &pNumConstants.GetPinnableReference())
			{
				fixed (uint* __pFirstConstant = &pFirstConstant.GetPinnableReference())
				{
					// Both spans describe the same buffers, so their lengths must match. The count
					// sent to the native side is taken from pNumConstants alone, which is why a
					// mismatch is rejected here rather than letting the other array be read past
					// its end.
					if (pFirstConstant.Length != pNumConstants.Length) throw new ArgumentException();
					// The number of buffers is not passed in. It is the span length, so
					// ppConstantBuffers must point to at least that many entries; nothing in this
					// method can check that.
					GSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, __pFirstConstant, __pNumConstants);
				}
			}
		}

		/// <summary>
		/// Native callers enter here through the stdcall vtable slot. Managed exceptions must not
		/// cross that boundary, so every path either completes or ends the process.
		/// </summary>
		[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
		private static unsafe void GSSetConstantBuffers1(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
		{
			try
			{
				// pThis is the native pointer to the wrapper. Unwrapping it yields the managed
				// Interface implementation that actually does the work.
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out Interface __object);
				// A failed unwrap is turned into an exception so that it reaches the FailFast
				// below. A void method has no HRESULT to report the failure through.
				__hr.ThrowOnFailure();
				__object.GSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
			}
			catch (Exception __ex__)
			{
				// The native signature returns nothing, so an error cannot be reported to the
				// caller. The process is ended instead of unwinding into native frames.
				Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex__);
				// This line is never reached, because FailFast does not return. It is there only
				// to satisfy the compiler's flow analysis.
				throw;
			}
		}

		/// <summary>
		/// Binds a range of pixel-shader constant buffers to the pipeline by using an offset and count.
		/// </summary>
		/// <param name="StartSlot"> Index into the device's zero-based array to begin setting constant buffers to. </param>
		/// <param name="ppConstantBuffers"> Array of constant buffers being given to the device. </param>
		/// <param name="pFirstConstant"> Array of offsets (in shader constants) to the first constants to use in each constant buffer (<c>ppConstantBuffers</c>). </param>
		/// <param name="pNumConstants"> Array of the number of constants in each constant buffer (<c>ppConstantBuffers</c>) that the shader can access. </param>
		internal void PSSetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
		{
			fixed (uint* __pNumConstants = &pNumConstants.GetPinnableReference())
			{
				fixed (uint* __pFirstConstant = &pFirstConstant.GetPinnableReference())
				{
					// The same rule holds as for the geometry-shader overload: the offset and
					// count arrays must have equal length, and that shared length becomes
					// NumBuffers.
					if (pFirstConstant.Length != pNumConstants.Length) throw new ArgumentException();
					PSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, __pFirstConstant, __pNumConstants);
				}
			}
		}

		[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
		private static unsafe void PSSetConstantBuffers1(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out Interface __object);
				__hr.ThrowOnFailure();
				__object.PSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
			}
			catch (Exception __ex__)
			{
				Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex__);
				throw;
			}
		}

		/// <summary>
		/// Binds a range of compute-shader constant buffers to the pipeline by using an offset and count.
		/// </summary>
		/// <param name="StartSlot"> Index into the device's zero-based array to begin setting constant buffers to. </param>
		/// <param name="ppConstantBuffers"> Array of constant buffers being given to the device. </param>
		/// <param name="pFirstConstant"> Array of offsets (in shader constants) to the first constants to use in each constant buffer (<c>ppConstantBuffers</c>). </param>
		/// <param name="pNumConstants"> Array of the number of constants in each constant buffer (<c>ppConstantBuffers</c>) that the shader can access. </param>
		internal void CSSetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, ReadOnlySpan<uint> pFirstConstant, ReadOnlySpan<uint> pNumConstants)
		{
			fixed (uint* __pNumConstants = &pNumConstants.GetPinnableReference())
			{
				fixed (uint* __pFirstConstant = &pFirstConstant.GetPinnableReference())
				{
					// The same rule holds: the offset and count arrays must have equal length, and
					// that length is the buffer count passed on.
					if (pFirstConstant.Length != pNumConstants.Length) throw new ArgumentException();
					CSSetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, __pFirstConstant, __pNumConstants);
				}
			}
		}

		[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
		private static unsafe void CSSetConstantBuffers1(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out Interface __object);
				__hr.ThrowOnFailure();
				__object.CSSetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
			}
			catch (Exception __ex__)
			{
				Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex__);
				throw;
			}
		}

		/// <summary>
		/// Gets the vertex-shader constant buffers.
		/// </summary>
		/// <param name="StartSlot"> Index into the device's zero-based array to begin retrieving constant buffers from. </param>
		/// <param name="ppConstantBuffers"> Array of <c>ID3D11Buffer</c> constant buffers to the given device's context. </param>
		/// <param name="pFirstConstant"> Array of offsets (in shader constants) to the first constants that the shader is using in each constant buffer (<paramref name="ppConstantBuffers"/>). </param>
		/// <param name="pNumConstants"> Array of the number of constants in each constant buffer (<paramref name="ppConstantBuffers"/>) that the shader can access. </param>
		internal void VSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
		{
			// In the getters the spans are output buffers. Their length decides how many slots are
			// read back, starting at StartSlot.
			fixed (uint* __pNumConstants = &pNumConstants.GetPinnableReference())
			{
				fixed (uint* __pFirstConstant = &pFirstConstant.GetPinnableReference())
				{
					// Both output arrays receive one value per slot, so they must have the same
					// length. For example, spans of length 3 read slots StartSlot through
					// StartSlot+2, and ppConstantBuffers needs room for 3 pointers.
					if (pFirstConstant.Length != pNumConstants.Length) throw new ArgumentException();
					VSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, __pFirstConstant, __pNumConstants);
				}
			}
		}

		[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
		private static unsafe void VSGetConstantBuffers1(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out Interface __object);
				__hr.ThrowOnFailure();
				__object.VSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
			}
			catch (Exception __ex__)
			{
				Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex__);
				throw;
			}
		}

		/// <summary>
		/// Gets the hull-shader constant buffers.
		/// </summary>
		/// <param name="StartSlot"> Index into the device's zero-based array to begin retrieving constant buffers from. </param>
		/// <param name="ppConstantBuffers"> Array of <c>ID3D11Buffer</c> constant buffers to the given device's context. </param>
		/// <param name="pFirstConstant"> Array of offsets (in shader constants) to the first constants that the shader is using in each constant buffer (<paramref name="ppConstantBuffers"/>). </param>
		/// <param name="pNumConstants"> Array of the number of constants in each constant buffer (<paramref name="ppConstantBuffers"/>) that the shader can access. </param>
		internal void HSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
		{
			fixed (uint* __pNumConstants = &pNumConstants.GetPinnableReference())
			{
				fixed (uint* __pFirstConstant = &pFirstConstant.GetPinnableReference())
				{
					// The same length rule applies as for the other getters: one offset and one
					// count per returned buffer.
					if (pFirstConstant.Length != pNumConstants.Length) throw new ArgumentException();
					HSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, __pFirstConstant, __pNumConstants);
				}
			}
		}

		[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
		private static unsafe void HSGetConstantBuffers1(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out Interface __object);
				__hr.ThrowOnFailure();
				__object.HSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
			}
			catch (Exception __ex__)
			{
				Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex__);
				throw;
			}
		}

		/// <summary>
		/// Gets the domain-shader constant buffers.
		/// </summary>
		/// <param name="StartSlot"> Index into the device's zero-based array to begin retrieving constant buffers from. </param>
		/// <param name="ppConstantBuffers"> Array of <c>ID3D11Buffer</c> constant buffers to the given device's context. </param>
		/// <param name="pFirstConstant"> Array of offsets (in shader constants) to the first constants that the shader is using in each constant buffer (<paramref name="ppConstantBuffers"/>). </param>
		/// <param name="pNumConstants"> Array of the number of constants in each constant buffer (<paramref name="ppConstantBuffers"/>) that the shader can access. </param>
		internal void DSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
		{
			fixed (uint* __pNumConstants = &pNumConstants.GetPinnableReference())
			{
				fixed (uint* __pFirstConstant = &pFirstConstant.GetPinnableReference())
				{
					// The same length rule applies: one offset and one count per returned buffer.
					if (pFirstConstant.Length != pNumConstants.Length) throw new ArgumentException();
					DSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, __pFirstConstant, __pNumConstants);
				}
			}
		}

		[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
		private static unsafe void DSGetConstantBuffers1(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out Interface __object);
				__hr.ThrowOnFailure();
				__object.DSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
			}
			catch (Exception __ex__)
			{
				Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex__);
				throw;
			}
		}

		/// <summary>
		/// Gets the geometry-shader constant buffers.
		/// </summary>
		/// <param name="StartSlot"> Index into the device's zero-based array to begin retrieving constant buffers from. </param>
		/// <param name="ppConstantBuffers"> Array of <c>ID3D11Buffer</c> constant buffers to the given device's context. </param>
		/// <param name="pFirstConstant"> Array of offsets (in shader constants) to the first constants that the shader is using in each constant buffer (<paramref name="ppConstantBuffers"/>). </param>
		/// <param name="pNumConstants"> Array of the number of constants in each constant buffer (<paramref name="ppConstantBuffers"/>) that the shader can access. </param>
		internal void GSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
		{
			fixed (uint* __pNumConstants = &pNumConstants.GetPinnableReference())
			{
				fixed (uint* __pFirstConstant = &pFirstConstant.GetPinnableReference())
				{
					// The same length rule applies: one offset and one count per returned buffer.
					if (pFirstConstant.Length != pNumConstants.Length) throw new ArgumentException();
					GSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, __pFirstConstant, __pNumConstants);
				}
			}
		}

		[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
		private static unsafe void GSGetConstantBuffers1(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out Interface __object);
				__hr.ThrowOnFailure();
				__object.GSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
			}
			catch (Exception __ex__)
			{
				Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex__);
				throw;
			}
		}

		/// <summary>
		/// Gets the pixel-shader constant buffers.
		/// </summary>
		/// <param name="StartSlot"> Index into the device's zero-based array to begin retrieving constant buffers from. </param>
		/// <param name="ppConstantBuffers"> Array of <c>ID3D11Buffer</c> constant buffers to the given device's context. </param>
		/// <param name="pFirstConstant"> Array of offsets (in shader constants) to the first constants that the shader is using in each constant buffer (<paramref name="ppConstantBuffers"/>). </param>
		/// <param name="pNumConstants"> Array of the number of constants in each constant buffer (<paramref name="ppConstantBuffers"/>) that the shader can access. </param>
		internal void PSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
		{
			fixed (uint* __pNumConstants = &pNumConstants.GetPinnableReference())
			{
				fixed (uint* __pFirstConstant = &pFirstConstant.GetPinnableReference())
				{
					// The same length rule applies: one offset and one count per returned buffer.
					if (pFirstConstant.Length != pNumConstants.Length) throw new ArgumentException();
					PSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, __pFirstConstant, __pNumConstants);
				}
			}
		}

		[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
		private static unsafe void PSGetConstantBuffers1(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out Interface __object);
				__hr.ThrowOnFailure();
				__object.PSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
			}
			catch (Exception __ex__)
			{
				Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex__);
				throw;
			}
		}

		/// <summary>
		/// Gets the compute-shader constant buffers.
		/// </summary>
		/// <param name="StartSlot"> Index into the device's zero-based array to begin retrieving constant buffers from. </param>
		/// <param name="ppConstantBuffers"> Array of <c>ID3D11Buffer</c> constant buffers to the given device's context. </param>
		/// <param name="pFirstConstant"> Array of offsets (in shader constants) to the first constants that the shader is using in each constant buffer (<paramref name="ppConstantBuffers"/>). </param>
		/// <param name="pNumConstants"> Array of the number of constants in each constant buffer (<paramref name="ppConstantBuffers"/>) that the shader can access. </param>
		internal void CSGetConstantBuffers1(uint StartSlot, ID3D11Buffer** ppConstantBuffers, Span<uint> pFirstConstant, Span<uint> pNumConstants)
		{
			fixed (uint* __pNumConstants = &pNumConstants.GetPinnableReference())
			{
				fixed (uint* __pFirstConstant = &pFirstConstant.GetPinnableReference())
				{
					// The same length rule applies: one offset and one count per returned buffer.
					if (pFirstConstant.Length != pNumConstants.Length) throw new ArgumentException();
					CSGetConstantBuffers1(StartSlot, (uint)pNumConstants.Length, ppConstantBuffers, __pFirstConstant, __pNumConstants);
				}
			}
		}

		[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
		private static unsafe void CSGetConstantBuffers1(ID3D11DeviceContext2* pThis, uint StartSlot, uint NumBuffers, [Optional] ID3D11Buffer** ppConstantBuffers, [Optional] uint* pFirstConstant, [Optional] uint* pNumConstants)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out Interface __object);
				__hr.ThrowOnFailure();
				__object.CSGetConstantBuffers1(StartSlot, NumBuffers, ppConstantBuffers, pFirstConstant, pNumConstants);
			}
			catch (Exception __ex__)
			{
				Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex__);
				throw;
			}
		}

		/// <summary>
		/// Activates the given context state object and returns the previously active one.
		/// </summary>
		/// <param name="pState"> A pointer to an <c>ID3DDeviceContextState</c> object to activate. </param>
		/// <param name="ppPreviousState"> An optional pointer to a variable that receives a pointer to the previously active <c>ID3DDeviceContextState</c> object. </param>
		[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
		private static unsafe void SwapDeviceContextState(ID3D11DeviceContext2* pThis, ID3DDeviceContextState* pState, [Optional] ID3DDeviceContextState** ppPreviousState)
		{
			// This method has no managed overload here and is reached only from native callers
			// through this entry point.
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out Interface __object);
				__hr.ThrowOnFailure();
				// ppPreviousState is optional and is passed through unchanged, so a null pointer
				// reaches the implementation as-is.
				__object.SwapDeviceContextState(pState, ppPreviousState);
			}
			catch (Exception __ex__)
			{
				Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex__);
				throw;
			}
		}

		/// <summary>
		/// Clears a resource view. (ID3D11DeviceContext2.ClearView)
		/// </summary>
		internal void ClearView(ID3D11View* pView, ReadOnlySpan<float> Color, ReadOnlySpan<RECT> pRect)
		{
			fixed (RECT* __pRect = &pRect.GetPinnableReference())
			{
				fixed (float* __Color = &Color.GetPinnableReference())
				{
					// The clear color is read as four floats through the raw pointer, so a shorter
					// span would be over-read. A longer span is accepted, and only its first four
					// values are read.
					if (Color.Length < 4) throw new ArgumentException();
					// An empty rect span pins to null with a count of zero. The implementation
					// receives that pair unchanged.
					ClearView(pView, __Color, __pRect, (uint)pRect.Length);
				}
			}
		}
		
		[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
		private static unsafe void ClearView(ID3D11DeviceContext2* pThis, ID3D11View* pView, float* Color, [Optional] RECT* pRect, uint NumRects)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out Interface __object);
				__hr.ThrowOnFailure();
				__object.ClearView(pView, Color, pRect, NumRects);
			}
			catch (Exception __ex__)
			{
				Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex__);
				throw;
			}
		}

		/// <summary>
		/// Discards view data at a specified rect.
		/// </summary>
		/// <param name="pResourceView"> The resource view to discard. </param>
		/// <param name="pRects"> The rects to discard. </param>
		internal void DiscardView1(ID3D11View* pResourceView, ReadOnlySpan<RECT> pRects)
		{
			fixed (RECT* __pRects = &pRects.GetPinnableReference())
			{
				// The rect count comes from the span length. An empty span yields a null pointer
				// and a count of zero.
				DiscardView1(pResourceView, __pRects, (uint)pRects.Length);
			}
		}

		[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
		private static unsafe void DiscardView1(ID3D11DeviceContext2* pThis, ID3D11View* pResourceView, [Optional] RECT* pRects, uint NumRects)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out Interface __object);
				__hr.ThrowOnFailure();
				__object.DiscardView1(pResourceView, pRects, NumRects);
			}
			catch (Exception __ex__)
			{
				Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex__);
				throw;
			}
		}

		/// <summary>
		/// Update mappings of tile in a tiled resource.
		/// </summary>
		/// <param name="pTiledResource"> A pointer to an <c>ID3D11Resource</c> interface that represents a tiled resource. </param>
		/// <param name="pTiledResourceRegionStartCoordinates"> An array of D3D11_TILED_RESOURCE_COORDINATE structures that describe the starting coordinates of the tiled resource regions. </param>
		/// <param name="pTiledResourceRegionSizes"> An array of D3D11_TILE_REGION_SIZE structures that describe the sizes of the tiled resource regions. </param>
		/// <param name="pTilePool"> A pointer to an <c>ID3D11Buffer</c> that represents the memory from which the physical tiles are located. </param>
		/// <param name="pRangeFlags"> An array of D3D11_TILE_RANGE_FLAG values that describe each tile range. </param>
		/// <param name="pTilePoolStartOffsets"> An array of offsets into the tile pool. </param>
		/// <param name="pRangeTileCounts"> An array of the number of tiles in each tile range. </param>
		/// <param name="Flags"> One or more flags from the <c>D3D11_TILE_MAPPING_FLAG</c> enumeration. </param>
		internal void UpdateTileMappings(ID3D11Resource* pTiledResource, ReadOnlySpan<D3D11_TILED_RESOURCE_COORDINATE> pTiledResourceRegionStartCoordinates, ReadOnlySpan<D3D11_TILE_REGION_SIZE> pTiledResourceRegionSizes, ID3D11Buffer* pTilePool, ReadOnlySpan<uint> pRangeFlags, ReadOnlySpan<uint> pTilePoolStartOffsets, ReadOnlySpan<uint> pRangeTileCounts, uint Flags)
		{
			fixed (uint* __pRangeTileCounts = &pRangeTileCounts.GetPinnableReference())
			{
				fixed (uint* __pTilePoolStartOffsets = &pTilePoolStartOffsets.GetPinnableReference())
				{
					fixed (uint* __pRangeFlags = &pRangeFlags.GetPinnableReference())
					{
						fixed (D3D11_TILE_REGION_SIZE* __pTiledResourceRegionSizes = &pTiledResourceRegionSizes.GetPinnableReference())
						{
							fixed (D3D11_TILED_RESOURCE_COORDINATE* __pTiledResourceRegionStartCoordinates = &pTiledResourceRegionStartCoordinates.GetPinnableReference())
							{
								// Each region needs both a start coordinate and a size, so these
								// two arrays are paired and their shared length is the region
								// count.
								if (pTiledResourceRegionStartCoordinates.Length != pTiledResourceRegionSizes.Length) throw new ArgumentException();
								// The three range arrays are parallel, one entry per tile range.
								// Their shared length becomes NumRanges.
								if (pRangeFlags.Length != pTilePoolStartOffsets.Length) throw new ArgumentException();
								if (pRangeFlags.Length != pRangeTileCounts.Length) throw new ArgumentException();
								// Two separate counts are sent: regions come from the size span
								// and ranges come from the tile-count span. The checks above
								// guarantee that each count also matches its paired arrays.
								UpdateTileMappings(pTiledResource, (uint)pTiledResourceRegionSizes.Length, __pTiledResourceRegionStartCoordinates, __pTiledResourceRegionSizes, pTilePool, (uint)pRangeTileCounts.Length, __pRangeFlags, __pTilePoolStartOffsets, __pRangeTileCounts, Flags);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// This method returns an HRESULT, so failures are reported to the native caller instead of
		/// ending the process.
		/// </summary>
		[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
		private static unsafe HRESULT UpdateTileMappings(ID3D11DeviceContext2* pThis, ID3D11Resource* pTiledResource, uint NumTiledResourceRegions, [Optional] D3D11_TILED_RESOURCE_COORDINATE* pTiledResourceRegionStartCoordinates, [Optional] D3D11_TILE_REGION_SIZE* pTiledResourceRegionSizes, [Optional] ID3D11Buffer* pTilePool, uint NumRanges, [Optional] uint* pRangeFlags, [Optional] uint* pTilePoolStartOffsets, [Optional] uint* pRangeTileCounts, uint Flags)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out Interface __object);
				// A failed unwrap is returned directly, and the implementation is never called.
				if (__hr.Failed) return __hr;
				return __object.UpdateTileMappings(pTiledResource, NumTiledResourceRegions, pTiledResourceRegionStartCoordinates, pTiledResourceRegionSizes, pTilePool, NumRanges, pRangeFlags, pTilePoolStartOffsets, pRangeTileCounts, Flags);
			}
			catch (Exception __ex__)
			{
				// Any managed exception is converted into its HResult, so the native caller sees a
				// failure code and no exception crosses the boundary.
				return new HRESULT((int)__ex__.HResult);
			}
		}

		/// <summary>
		/// Copy tile mappings from a source tiled resource to a destination tiled resource.
		/// </summary>
		[OverloadResolutionPriority(1)]
		internal unsafe void CopyTileMappings(ID3D11Resource* pDestTiledResource, in D3D11_TILED_RESOURCE_COORDINATE pDestRegionStartCoordinate, ID3D11Resource* pSourceTiledResource, in D3D11_TILED_RESOURCE_COORDINATE pSourceRegionStartCoordinate, in D3D11_TILE_REGION_SIZE pTileRegionSize, uint Flags)
		{
			// The in-parameters are pinned so their addresses can be handed on as pointers. They
			// stay fixed only for the duration of the nested call.
			fixed (D3D11_TILED_RESOURCE_COORDINATE* __local_pDestRegionStartCoordinate = &pDestRegionStartCoordinate)
			{
				fixed (D3D11_TILED_RESOURCE_COORDINATE* __local_pSourceRegionStartCoordinate = &pSourceRegionStartCoordinate)
				{
					fixed (D3D11_TILE_REGION_SIZE* __local_pTileRegionSize = &pTileRegionSize)
					{
						this.CopyTileMappings(pDestTiledResource, __local_pDestRegionStartCoordinate, pSourceTiledResource, __local_pSourceRegionStartCoordinate, __local_pTileRegionSize, Flags);
					}
				}
			}
		}

		[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
		private static unsafe HRESULT CopyTileMappings(ID3D11DeviceContext2* pThis, ID3D11Resource* pDestTiledResource, D3D11_TILED_RESOURCE_COORDINATE* pDestRegionStartCoordinate, ID3D11Resource* pSourceTiledResource, D3D11_TILED_RESOURCE_COORDINATE* pSourceRegionStartCoordinate, D3D11_TILE_REGION_SIZE* pTileRegionSize, uint Flags)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out Interface __object);
				// This uses the same HRESULT-returning pattern as UpdateTileMappings: an unwrap
				// failure is reported rather than thrown.
				if (__hr.Failed) return __hr;
				return __object.CopyTileMappings(pDestTiledResource, pDestRegionStartCoordinate, pSourceTiledResource, pSourceRegionStartCoordinate, pTileRegionSize, Flags);
			}
			catch (Exception __ex__)
			{
				// The exception's HResult becomes the return value, so no exception escapes to
				// native code.
				return new HRESULT((int)__ex__.HResult);
			}
		}

		/// <summary>
		/// Copy tiles from tiled resource to buffer or buffer to tiled resource.
		/// </summary>
		[OverloadResolutionPriority(1)]
		internal unsafe void CopyTiles(ID3D11Resource* pTiledResource, in D3D11_TILED_RESOURCE_COORDINATE pTileRegionStartCoordinate, in D3D11_TILE_REGION_SIZE pTileRegionSize, ID3D11Buffer* pBuffer, ulong BufferStartOffsetInBytes, uint Flags)
		{
			// Both structs are pinned for the duration of the call. BufferStartOffsetInBytes and
			// Flags are passed on unchanged.
			fixed (D3D11_TILED_RESOURCE_COORDINATE* __local_pTileRegionStartCoordinate = &pTileRegionStartCoordinate)
			{
				fixed (D3D11_TILE_REGION_SIZE* __local_pTileRegionSize = &pTileRegionSize)
				{
					this.CopyTiles(pTiledResource, __local_pTileRegionStartCoordinate, __local_pTileRegionSize, pBuffer, BufferStartOffsetInBytes, Flags);
				}
			}
		}

		[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
		private static unsafe void CopyTiles(ID3D11DeviceContext2* pThis, ID3D11Resource* pTiledResource, D3D11_TILED_RESOURCE_COORDINATE* pTileRegionStartCoordinate, D3D11_TILE_REGION_SIZE* pTileRegionSize, ID3D11Buffer* pBuffer, ulong BufferStartOffsetInBytes, uint Flags)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out Interface __object);
				__hr.ThrowOnFailure();
				// CopyTiles returns void, so a failure here ends the process through FailFast
				// rather than producing an error code.
				__object.CopyTiles(pTiledResource, pTileRegionStartCoordinate, pTileRegionSize, pBuffer, BufferStartOffsetInBytes, Flags);
			}
			catch (Exception __ex__)
			{
				Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex__);
				throw;
			}
		}

		/// <summary>
		/// Copy data to a tiled resource.
		/// </summary>
		[OverloadResolutionPriority(1)]
		internal unsafe void UpdateTiles(ID3D11Resource* pDestTiledResource, in D3D11_TILED_RESOURCE_COORDINATE pDestTileRegionStartCoordinate, in D3D11_TILE_REGION_SIZE pDestTileRegionSize, void* pSourceTileData, uint Flags)
		{
			// pSourceTileData is an unmanaged pointer and is not pinned here. The caller must keep
			// it valid for the whole call.
			fixed (D3D11_TILED_RESOURCE_COORDINATE* __local_pDestTileRegionStartCoordinate = &pDestTileRegionStartCoordinate)
			{
				fixed (D3D11_TILE_REGION_SIZE* __local_pDestTileRegionSize = &pDestTileRegionSize)
				{
					this.UpdateTiles(pDestTiledResource, __local_pDestTileRegionStartCoordinate, __local_pDestTileRegionSize, pSourceTileData, Flags);
				}
			}
		}

		[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
		private static unsafe void UpdateTiles(ID3D11DeviceContext2* pThis, ID3D11Resource* pDestTiledResource, D3D11_TILED_RESOURCE_COORDINATE* pDestTileRegionStartCoordinate, D3D11_TILE_REGION_SIZE* pDestTileRegionSize, void* pSourceTileData, uint Flags)
		{
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out Interface __object);
				__hr.ThrowOnFailure();
				// The same void-method rule applies: any exception from the implementation ends
				// the process.
				__object.UpdateTiles(pDestTiledResource, pDestTileRegionStartCoordinate, pDestTileRegionSize, pSourceTileData, Flags);
			}
			catch (Exception __ex__)
			{
				Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex__);
				throw;
			}
		}

		/// <summary>
		/// Change the size of the physical memory from which tiles are mapped.
		/// </summary>
		[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
		private static unsafe HRESULT ResizeTilePool(ID3D11DeviceContext2* pThis, ID3D11Buffer* pTilePool, ulong NewSizeInBytes)
		{
			// The tile pool is resized through the HRESULT path, so errors are returned to the
			// native caller.
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out Interface __object);
				if (__hr.Failed) return __hr;
				return __object.ResizeTilePool(pTilePool, NewSizeInBytes);
			}
			catch (Exception __ex__)
			{
				// The exception's HResult is what the native caller receives.
				return new HRESULT((int)__ex__.HResult);
			}
		}

		/// <summary>
		/// Generate a barrier among tiled resources or access types.
		/// </summary>
		[UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
		private static unsafe void TiledResourceBarrier(ID3D11DeviceContext2* pThis, [Optional] ID3D11DeviceChild* pTiledResourceOrViewAccessBeforeBarrier, [Optional] ID3D11DeviceChild* pTiledResourceOrViewAccessAfterBarrier)
		{
			// Both barrier arguments are optional, and null values are forwarded to the
			// implementation unchanged.
			try
			{
				HRESULT __hr = ComHelpers.UnwrapCCW<ID3D11DeviceContext2, Interface>(pThis, out Interface __object);
				__hr.ThrowOnFailure();
				__object.TiledResourceBarrier(pTiledResourceOrViewAccessBeforeBarrier, pTiledResourceOrViewAccessAfterBarrier);
			}
			catch (Exception __ex__)
			{
				// This method has no return code, so an exception here ends the process.
				Environment.FailFast("COM object threw an exception from a non-HRESULT returning method.", __ex__);
				throw;
			}
		}
	}

	#endregion
}
