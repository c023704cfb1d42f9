/*
 * Resamples an input spread onto a power-curved index axis and reports a frequency for each output
 * slice. On each Update the node reads the current sample rate from an audio driver status node.
 * When the input count, the Pow exponent or that sample rate has changed, it rebuilds four cached
 * tables: lower index, upper index, blend fraction and frequency for every output slice. Every
 * call then linearly interpolates the input between each lower/upper index pair to produce Output,
 * while Frequencies comes straight from the cache. In an immutable context changed state yields a
 * new instance through the copy constructor; otherwise fields are overwritten in place.
 */
namespace _VL_Audio_HDE_.Audio.HDE
{
	/// <summary>
	/// Interpolates input slice, logarithmically spaced output
	/// </summary>
	[VL.Core.CompilerServices.Name("LinearToLogarithmic")]
	[VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
	[VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "VYQguPWvNV9RBuLgBQ6lA1")]
	[System.SerializableAttribute]
	public sealed class LinearToLogarithmic_P : VL.Core.PatchedObject<global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P>, System.IDisposable
	{

		/// <summary>
		/// Per-thread marker of the instance CreateDefault is currently building; a non-null value
		/// on entry means CreateDefault was reached again during construction, and the recursion is
		/// reported instead of looping.
		/// </summary>
		[System.ThreadStaticAttribute]
		static global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P __instanceBeingConstructed__;

		#region Constructors
		/// <summary>
		/// Creates a new instance of this type.
		/// </summary>
		/// <param name="Node_Context" pintype="VL.Core.NodeContext" visibility="DefaultValueOrConnectionOrInspector">Node Context</param>
		/// <returns>
		/// A new instance of the type.
		/// </returns>
		[VL.Core.CompilerServices.CreateNew]
		[VL.Core.Import.Smell((VL.Core.SymbolSmell)8)]
		[VL.Core.CompilerServices.ShowCategory(true)]
		[VL.AppServices.CompilerServices.Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "GDxBCU2h6zwLGEgRksvIGl")]
		[return: VL.Core.Import.Pin(IsState = true)]
		public static global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P Create([VL.Core.Import.Pin(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
		{
			// Tags the context with this type's definition ids before the instance is built, so
			// the sub-context created in __Create__ derives from it.
			Node_Context = Node_Context.WithDefinitionId("RSFE1WvlyuUNvRZSB4UdJS", "VYQguPWvNV9RBuLgBQ6lA1");
			var @this = new global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P(Node_Context, VL.Core.PatchedObject.NewIdentity());
			// __Create__ fills the fields; the constructor alone leaves the driver status, cache
			// and output spread unset.
			return @this.__Create__(Node_Context);
		}
		
		/// <summary>
		/// Creates a new instance of this type with default values applied to all fields
		/// </summary>
		/// <returns>
		/// A new instance of the type with default values applied to all fields
		/// </returns>
		[VL.Core.CompilerServices.CreateDefault]
		[VL.Core.CompilerServices.ShowCategory(true)]
		[VL.Core.Import.Smell((VL.Core.SymbolSmell)8)]
		[VL.AppServices.CompilerServices.Element]
		[return: VL.Core.Import.Pin(IsState = true)]
		public static global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P CreateDefault()
		{
			if (__instanceBeingConstructed__ != null)
				return VL.AppServices.CompilationHelper.ReportRecursive<global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P>(__instanceBeingConstructed__);
			
			try
			{
				// The field is set before __CreateDefault__ runs, so any nested CreateDefault call
				// on this thread sees it and takes the recursion branch above.
				return (__instanceBeingConstructed__ = new global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("RSFE1WvlyuUNvRZSB4UdJS", "VYQguPWvNV9RBuLgBQ6lA1"), VL.Core.PatchedObject.NewIdentity())).__CreateDefault__();
			}
			finally
			{
				// Cleared even when construction throws, so a later call on this thread is not
				// mistaken for recursion.
				__instanceBeingConstructed__ = (default);
			}
		}
		#endregion

		#region Update
		/// <summary>
		/// Interpolates input slice, logarithmically spaced output
		/// </summary>
		/// <param name="Input_In">
		/// A spread of float (Spread (Float32))
		/// </param>
		/// <param name="Pow_In" default="4" visibility="DefaultValueOrConnectionOrInspector">
		/// A float (Float32)
		/// </param>
		/// <param name="Output_Out">
		/// A spread of float (Spread (Float32))
		/// </param>
		/// <param name="Frequencies_Out">
		/// A spread of float (Spread (Float32))
		/// </param>
		/// <returns>
		/// A new instance of the type with the node state applied
		/// </returns>
		[VL.Core.Import.Smell((VL.Core.SymbolSmell)8)]
		[VL.Core.CompilerServices.ShowCategory(true)]
		[VL.AppServices.CompilerServices.Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "K8pzv3Uhx5aL8tfQnKwAfD")]
		[return: VL.Core.Import.Pin(Name = "State Output", IsState = true)]
		public global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P Update([VL.Core.Import.Pin(Name="Input")]global::System.Collections.Generic.IReadOnlyList<float> Input_In, [VL.Core.Import.Pin(Name="Pow")][VL.AppServices.CompilerServices.SerializedDefaultValue("4", false)]float Pow_In, [VL.Core.Import.Pin(Name="Output")]out VL.Lib.Collections.Spread<float> Output_Out, [VL.Core.Import.Pin(Name="Frequencies")]out VL.Lib.Collections.Spread<float> Frequencies_Out)
		{
			// The context tells whether this instance may be mutated (IsImmutable) and is used to
			// restore the cached per-key state below.
			var __state__ = __GetContext__();
			global::System.Collections.Generic.IReadOnlyList<float> __input__;
			int __count;
			// Count passes the list through and yields its length; only the length, not the
			// values, drives the index tables.
			_VL_Collections_.Collections.Interfaces.IReadOnlyList._Operations_.Count<float>(Input_In, out __input__, out __count);
			float __pow = Pow_In;
			// Works on a local copy of the driver status node, so the field is written back only
			// at the end, either in place or on a new instance.
			var __p_Mm4BZ2sglIHPP3oFNw4QGE = this.__p_Mm4BZ2sglIHPP3oFNw4QGE;
			global::System.Boolean __isRunning;
			global::System.String __address;
			global::System.Boolean __connected;
			global::System.Boolean __enabled;
			global::System.Int32 __sampleRate;
			global::System.Int32 __bufferSize;
			global::System.String __host;
			global::System.Boolean __inputActive;
			global::System.Int32 __InputChannels;
			global::System.Int32 __InputBuffersize;
			global::System.Int32 __OutputChannels;
			global::System.Int32 __OutputBuffersize;
			global::System.Int32 __inputCount;
			global::System.Int32 __outputCount;
			global::System.String __msg;
			// Polls the audio driver; the sample rate it reports sets the bin width used for the
			// frequencies.
			__p_Mm4BZ2sglIHPP3oFNw4QGE = __p_Mm4BZ2sglIHPP3oFNw4QGE.Update(out __isRunning, out __address, out __connected, out __enabled, out __sampleRate, out __bufferSize, out __host, out __inputActive, out __InputChannels, out __InputBuffersize, out __OutputChannels, out __OutputBuffersize, out __inputCount, out __outputCount, out __msg);
			float __sampleRateFloat;
			_CoreLibBasics_.Primitive.Integer32._Operations_.ToFloat32(__sampleRate, out __sampleRateFloat);
			var _tuple_election = false;
			// The cache is null after __Create__ and __CreateDefault__, so the first Update builds
			// it with four empty spreads as its initial outputs.
			var __cache__ = __cache_Qymgri4XX8WOAhgmBKfyjn;
			if (__cache__ is null)
				__cache__ = new VL.AppServices.CompilerServices.Intrinsics.CacheManager<(int, float, float), (VL.Lib.Collections.Spread<int>, VL.Lib.Collections.Spread<int>, VL.Lib.Collections.Spread<float>, VL.Lib.Collections.Spread<float>)>((_VL_Collections_.Collections.Spread._Operations_.CreateDefault<int>(), _VL_Collections_.Collections.Spread._Operations_.CreateDefault<int>(), _VL_Collections_.Collections.Spread._Operations_.CreateDefault<float>(), _VL_Collections_.Collections.Spread._Operations_.CreateDefault<float>()));
			// Cache key: the tables depend only on input count, Pow and sample rate, so a change
			// in input values alone reuses the previous tables.
			var _tuple_input = (__count, __pow, __sampleRateFloat);
			var _tuple_state = __cache__.Outputs;
			if (__cache__.InputsChanged(_tuple_input))
			{
				// Fetches the state object kept by the cache; it is null on the first computation
				// and is then created with empty spreads.
				var __state__cache__ = VL.AppServices.CompilationHelper.Restore<global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P.__Fsgi1fqWd3xMvDn1On4XhM>(__cache__.State, __state__);
				if (__state__cache__ is null)
				{
					__state__cache__ = new global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P.__Fsgi1fqWd3xMvDn1On4XhM
					{
						__cp_Sz4X3meKZw4PuX6EbEf6sZ = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<int>()
						, __cp_QmntdHpPwbDPWAqBLMe87m = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<int>()
						, __cp_J8C4lFh3MZOO8oX0WjwT7b = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<float>()
						, __cp_O1Oqo0FG5wpQaCrDyu4RXN = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<float>()
					};
				}
				
				int __n = __count;
				float __countFloat = __count;
				float __binWidth;
				// Bin width is sample rate over input count, e.g. 48000 / 8 = 6000. With a count
				// of 0 the loop below never runs and all tables come out empty.
				_CoreLibBasics_.Primitive.Float32._Operations_.OperatorDivide(__sampleRateFloat, __countFloat, out __binWidth);
				// Each builder starts from the spread last stored in the cache state, with a
				// capacity hint of 16.
				VL.Core.Utils.CollectionBuilders.SpreadBuilder<int> lowerIndices_Builder = VL.Core.Utils.CollectionBuilders.GetBuilder<int>(__state__cache__.__cp_Sz4X3meKZw4PuX6EbEf6sZ, 16);
				VL.Lib.Collections.Spread<int> lowerIndices_Result = default;
				VL.Core.Utils.CollectionBuilders.SpreadBuilder<int> upperIndices_Builder = VL.Core.Utils.CollectionBuilders.GetBuilder<int>(__state__cache__.__cp_QmntdHpPwbDPWAqBLMe87m, 16);
				VL.Lib.Collections.Spread<int> upperIndices_Result = default;
				VL.Core.Utils.CollectionBuilders.SpreadBuilder<float> fractions_Builder = VL.Core.Utils.CollectionBuilders.GetBuilder<float>(__state__cache__.__cp_J8C4lFh3MZOO8oX0WjwT7b, 16);
				VL.Lib.Collections.Spread<float> fractions_Result = default;
				VL.Core.Utils.CollectionBuilders.SpreadBuilder<float> frequencies_Builder = VL.Core.Utils.CollectionBuilders.GetBuilder<float>(__state__cache__.__cp_O1Oqo0FG5wpQaCrDyu4RXN, 16);
				VL.Lib.Collections.Spread<float> frequencies_Result = default;
				try
				{
					// One output slice per input slice: n positions from 0 to (n-1)/n are bent by
					// the Pow curve.
					for (int __i__ = 0; __i__ < __n; __i__++)
					{
						// The three slots are static, so a change to them is shared by all
						// instances. Yet it only takes effect when the cache key changes and the
						// tables are rebuilt.
						float __inputMaximum = __slot_F0q5LfEVWIFMZ4KwLgmxwm;
						float __outputMinimum = __slot_JmSwNVy1GEfPlQSJM5iCYe;
						float __scale = __slot_TsLwaT7P2hULNu7GqT4pjt;
						float __index;
						_CoreLibBasics_.Primitive.Integer32._Operations_.ToFloat32(__i__, out __index);
						float __position;
						// Position is i / count, which lies in [0, 1) for every i below count.
						_CoreLibBasics_.Primitive.Float32._Operations_.OperatorDivide(__index, __countFloat, out __position);
						float __curved;
						// With Pow above 1 the curve pushes early positions toward low values, so
						// low input indices are sampled densely and high ones sparsely.
						_CoreLibBasics_.Primitive.Float32._Operations_.Pow(__position, __pow, out __curved);
						int __last;
						_CoreLibBasics_.Primitive.Integer32._Operations_.Dec(__n, out __last);
						float __outputMaximum = __last;
						float __inputMinimum = 0f;
						float __mapped;
						// Maps the curved value from [0, 1] onto [1, n-1] and clamps it. With the
						// slot defaults, count 8 and Pow 4, i = 4 gives 0.5^4 = 0.0625 and 1 +
						// 0.0625 * 6 = 1.375.
						_CoreLibBasics_.Math.Ranges.Generic._Operations_.MapClamp<float, __AdaptiveImplementations__RSFE1WvlyuUNvRZSB4UdJS>(__curved, __inputMinimum, __inputMaximum, __outputMinimum, __outputMaximum, out __mapped);
						int __lower;
						float __fraction;
						// Splits the mapped index into whole and fractional parts: 1.375 gives
						// lower 1 and fraction 0.375.
						_CoreLibBasics_.Primitive.Float32._Operations_.Frac(__mapped, out __lower, out __fraction);
						int __upper;
						// The upper neighbour is lower + 1; the Output loop reads both from the
						// input and blends them by the fraction.
						_CoreLibBasics_.Primitive.Integer32._Operations_.Inc(__lower, out __upper);
						float __frequency;
						// Frequency is bin width times mapped index times the scale slot: 6000 *
						// 1.375 * 0.5 = 4125 for the example above.
						_CoreLibBasics_.Primitive.Float32._Operations_.OperatorMultiply(__binWidth, __mapped, out __frequency);
						_CoreLibBasics_.Primitive.Float32._Operations_.OperatorMultiply(__frequency, __scale, out __frequency);
						lowerIndices_Builder.Add(__lower);
						upperIndices_Builder.Add(__upper);
						fractions_Builder.Add(__fraction);
						frequencies_Builder.Add(__frequency);
					}
				}
				finally
				{
					// Committing in finally leaves the result spreads assigned even if the loop
					// throws.
					lowerIndices_Result = lowerIndices_Builder.Commit();
					upperIndices_Result = upperIndices_Builder.Commit();
					fractions_Result = fractions_Builder.Commit();
					frequencies_Result = frequencies_Builder.Commit();
				}
				// In an immutable context the state object may be shared, so changed results go
				// into a copy instead of being written in place.
				if (__state__.IsImmutable)
				{
					global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P.__Fsgi1fqWd3xMvDn1On4XhM __cache_update__;
					// If every rebuilt spread equals the stored one, the existing state object is
					// kept.
					if (object.Equals(lowerIndices_Result, __state__cache__.__cp_Sz4X3meKZw4PuX6EbEf6sZ) && object.Equals(upperIndices_Result, __state__cache__.__cp_QmntdHpPwbDPWAqBLMe87m) && object.Equals(fractions_Result, __state__cache__.__cp_J8C4lFh3MZOO8oX0WjwT7b) && object.Equals(frequencies_Result, __state__cache__.__cp_O1Oqo0FG5wpQaCrDyu4RXN))
					{
						__cache_update__ = __state__cache__;
					}
					else
					{
						__cache_update__ = new global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P.__Fsgi1fqWd3xMvDn1On4XhM(__state__cache__);
						__cache_update__.__cp_Sz4X3meKZw4PuX6EbEf6sZ = lowerIndices_Result;
						__cache_update__.__cp_QmntdHpPwbDPWAqBLMe87m = upperIndices_Result;
						__cache_update__.__cp_J8C4lFh3MZOO8oX0WjwT7b = fractions_Result;
						__cache_update__.__cp_O1Oqo0FG5wpQaCrDyu4RXN = frequencies_Result;
					}
					__state__cache__ = __cache_update__;
				}
				else
				{
					__state__cache__.__cp_Sz4X3meKZw4PuX6EbEf6sZ = lowerIndices_Result;
					__state__cache__.__cp_QmntdHpPwbDPWAqBLMe87m = upperIndices_Result;
					__state__cache__.__cp_J8C4lFh3MZOO8oX0WjwT7b = fractions_Result;
					__state__cache__.__cp_O1Oqo0FG5wpQaCrDyu4RXN = frequencies_Result;
				}
				_tuple_state = (lowerIndices_Result, upperIndices_Result, fractions_Result, frequencies_Result);
				// Stores the new key, state and tables; the returned manager replaces the local
				// for the write-back at the end.
				__cache__ = __cache__.Update(_tuple_input, __state__.IsImmutable, _tuple_election, __state__cache__, _tuple_state);
			}
			else
				__cache__.Update(_tuple_input, __state__.IsImmutable, _tuple_election);
			// Fresh and reused tables both arrive here in the same tuple.
			var (lowerIndices, upperIndices, fractions, frequencies) = _tuple_state;
			// The tables are enumerated as spans for the interpolation, which runs on every call
			// even when the tables were reused.
			var __lowerSlices__ = VL.Core.CompilerServices.CollectionExtensions.AsSpan<int>(lowerIndices).GetEnumerator();
			var __upperSlices__ = VL.Core.CompilerServices.CollectionExtensions.AsSpan<int>(upperIndices).GetEnumerator();
			var __Fractions__ = VL.Core.CompilerServices.CollectionExtensions.AsSpan<float>(fractions).GetEnumerator();
			// The output builder starts from the previous call's Output spread.
			var __builder = VL.Core.Utils.CollectionBuilders.GetBuilder<float>(__cp_QViEAB5fsVJPPOdkil3i2h, 16);
			VL.Lib.Collections.Spread<float> __output;
			
			try
			{
				// Stops at the shortest of the three tables. They are built together, so they
				// share one length: the input count at the time they were built.
				while (__lowerSlices__.MoveNext() && __upperSlices__.MoveNext() && __Fractions__.MoveNext())
				{
					int __lowerIndex = __lowerSlices__.Current;
					int __upperIndex = __upperSlices__.Current;
					float __fraction = __Fractions__.Current;
					float __lowerValue;
					// Reads the input at the table indices with 0 as the default value; Input_In
					// is read directly, so values always come from the current call.
					_VL_Collections_.Collections.Interfaces.IReadOnlyList._Operations_.GetSlice<float>(Input_In, 0f, __lowerIndex, out __lowerValue);
					float __upperValue;
					_VL_Collections_.Collections.Interfaces.IReadOnlyList._Operations_.GetSlice<float>(Input_In, 0f, __upperIndex, out __upperValue);
					float __value;
					// Linear blend: with neighbours 2.0 and 4.0 and fraction 0.375, the output
					// slice is 2.0 + 0.375 * 2.0 = 2.75.
					_CoreLibBasics_.Primitive.Float32._Operations_.Lerp(__lowerValue, __upperValue, __fraction, out __value);
					__builder.Add(__value);
				}
			}
			finally
			{
				__output = __builder.Commit();
			}
			Output_Out = __output;
			// Frequencies come straight from the cache and change only when the key does.
			Frequencies_Out = frequencies;
			global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P __output0__ = this;
			if (__state__.IsImmutable)
			{
				global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P __output0___update__;
				// Keeps this instance when driver status, cache and output are unchanged;
				// otherwise a copy carries the new values.
				if (object.Equals(__p_Mm4BZ2sglIHPP3oFNw4QGE, this.__p_Mm4BZ2sglIHPP3oFNw4QGE) && object.Equals(__cache__, this.__cache_Qymgri4XX8WOAhgmBKfyjn) && object.Equals(__output, this.__cp_QViEAB5fsVJPPOdkil3i2h))
				{
					__output0___update__ = __output0__;
				}
				else
				{
					__output0___update__ = new global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P(this);
					__output0___update__.__p_Mm4BZ2sglIHPP3oFNw4QGE = __p_Mm4BZ2sglIHPP3oFNw4QGE;
					__output0___update__.__cache_Qymgri4XX8WOAhgmBKfyjn = __cache__;
					__output0___update__.__cp_QViEAB5fsVJPPOdkil3i2h = __output;
				}
				__output0__ = __output0___update__;
			}
			else
			{
				// Mutable context: overwrite the fields and return this instance.
				this.__p_Mm4BZ2sglIHPP3oFNw4QGE = __p_Mm4BZ2sglIHPP3oFNw4QGE;
				__cache_Qymgri4XX8WOAhgmBKfyjn = __cache__;
				__cp_QViEAB5fsVJPPOdkil3i2h = __output;
			}
			return __output0__;
		}
		#endregion
		/// <summary>
		/// see <see cref="VL.Core.IVLObject.__Create__"/>
		/// </summary>
		/// <param name="Node_Context" pintype="VL.Core.NodeContext" visibility="DefaultValueOrConnectionOrInspector">Node Context</param>
		/// <returns>A new instance of the type with the node state applied</returns>
		[VL.Core.Import.Smell((VL.Core.SymbolSmell)8)]
		[return: VL.Core.Import.Pin(IsState = true)]
		public global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P __Create__([VL.Core.Import.Pin(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
		{
			// Guards against stack overflow when nested node creation runs deep.
			System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			var _context = Node_Context;
			var __p_Mm4BZ2sglIHPP3oFNw4QGE = this.__p_Mm4BZ2sglIHPP3oFNw4QGE;
			// The driver status node gets its own sub-context, keyed by its persistent id.
			__p_Mm4BZ2sglIHPP3oFNw4QGE = global::_VL_Audio_.Audio.DriverStatus_P.Create(_context.CreateSubContext("RSFE1WvlyuUNvRZSB4UdJS", "Mm3ON3uipFMWT6yAGq6CKV"));
			var __p_ = this;
			this.__p_Mm4BZ2sglIHPP3oFNw4QGE = __p_Mm4BZ2sglIHPP3oFNw4QGE;
			// A null cache makes the next Update compute the tables from scratch.
			__cache_Qymgri4XX8WOAhgmBKfyjn = null;
			__cp_QViEAB5fsVJPPOdkil3i2h = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<float>();
			return __p_;
		}
		
		/// <summary>
		/// see <see cref="VL.Core.ICreatable.__CreateDefault__"/>
		/// </summary>
		/// <returns>A new instance of the type with the node state applied</returns>
		[VL.Core.Import.Smell((VL.Core.SymbolSmell)8)]
		[return: VL.Core.Import.Pin(IsState = true)]
		public global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P __CreateDefault__()
		{
			var __p_ = this;
			// Same reset as __Create__, but the driver status comes from its own CreateDefault
			// instead of a context.
			__p_Mm4BZ2sglIHPP3oFNw4QGE = global::_VL_Audio_.Audio.DriverStatus_P.CreateDefault();
			__cache_Qymgri4XX8WOAhgmBKfyjn = null;
			__cp_QViEAB5fsVJPPOdkil3i2h = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<float>();
			return __p_;
		}

		
		#region IDisposable Support
		/// <summary>
		/// Disposes the driver status node and the cache manager through the shielded helper; the
		/// Output spread and the static slots are not touched here.
		/// </summary>
		public void Dispose()
		{
			try
			{
			}
			finally
			{
				VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_Mm4BZ2sglIHPP3oFNw4QGE);
				VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__cache_Qymgri4XX8WOAhgmBKfyjn);
			}
		}
		
		void System.IDisposable.Dispose()
		{
			// Makes this instance's app host current, if none is, for the duration of Dispose.
			using (var __AppHostFrame__ = __GetAppHost__().MakeCurrentIfNone())
			{
				Dispose();
			}
		}
		#endregion
		
		#region Constructors
		/// <summary>
		/// Leaves every field unset until __Create__ or __CreateDefault__ runs.
		/// </summary>
		public LinearToLogarithmic_P()
		{
		}
		
		/// <summary>
		/// Binds the node context and identity in the base class; fields stay unset until
		/// __Create__ or __CreateDefault__.
		/// </summary>
		public LinearToLogarithmic_P(VL.Core.NodeContext context, uint identity) : base(context, identity)
		{
		}
		
		/// <summary>
		/// Copies the three field references from other; the immutable paths use this to make a
		/// modified copy.
		/// </summary>
		public LinearToLogarithmic_P(global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P other) : base(other)
		{
			this.__p_Mm4BZ2sglIHPP3oFNw4QGE = other.__p_Mm4BZ2sglIHPP3oFNw4QGE;
			this.__cache_Qymgri4XX8WOAhgmBKfyjn = other.__cache_Qymgri4XX8WOAhgmBKfyjn;
			this.__cp_QViEAB5fsVJPPOdkil3i2h = other.__cp_QViEAB5fsVJPPOdkil3i2h;
		}
		
		/// <summary>
		/// Builds an instance from a name/value map, keeping the current field value for any
		/// missing key. The driver status key is its persistent id, matching __ReadProperty__.
		/// </summary>
		protected override VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values) => __WITH__(VL.AppServices.CompilationHelper.GetValueOrExisting<global::_VL_Audio_.Audio.DriverStatus_P>(values, "__p_Mm3ON3uipFMWT6yAGq6CKV", ref __p_Mm4BZ2sglIHPP3oFNw4QGE), VL.AppServices.CompilationHelper.GetValueOrExisting<VL.AppServices.CompilerServices.Intrinsics.CacheManager<(int, float, float), (VL.Lib.Collections.Spread<int>, VL.Lib.Collections.Spread<int>, VL.Lib.Collections.Spread<float>, VL.Lib.Collections.Spread<float>)>>(values, "__cache_Qymgri4XX8WOAhgmBKfyjn", ref __cache_Qymgri4XX8WOAhgmBKfyjn), VL.AppServices.CompilationHelper.GetValueOrExisting<VL.Lib.Collections.Spread<float>>(values, "__cp_QViEAB5fsVJPPOdkil3i2h", ref __cp_QViEAB5fsVJPPOdkil3i2h));
		
		/// <summary>
		/// In an immutable context, returns this if all three values equal the current fields, else
		/// a copy holding them. In a mutable context, writes them in place and returns this.
		/// </summary>
		internal global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P __WITH__(global::_VL_Audio_.Audio.DriverStatus_P __p_Mm4BZ2sglIHPP3oFNw4QGE, VL.AppServices.CompilerServices.Intrinsics.CacheManager<(int, float, float), (VL.Lib.Collections.Spread<int>, VL.Lib.Collections.Spread<int>, VL.Lib.Collections.Spread<float>, VL.Lib.Collections.Spread<float>)> __cache_Qymgri4XX8WOAhgmBKfyjn, VL.Lib.Collections.Spread<float> __cp_QViEAB5fsVJPPOdkil3i2h)
		{
			global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P @this = this;
			if (__GetContext__().IsImmutable)
			{
				global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P @__this__update__;
				if (object.Equals(__p_Mm4BZ2sglIHPP3oFNw4QGE, this.__p_Mm4BZ2sglIHPP3oFNw4QGE) && object.Equals(__cache_Qymgri4XX8WOAhgmBKfyjn, this.__cache_Qymgri4XX8WOAhgmBKfyjn) && object.Equals(__cp_QViEAB5fsVJPPOdkil3i2h, this.__cp_QViEAB5fsVJPPOdkil3i2h))
				{
					@__this__update__ = @this;
				}
				else
				{
					@__this__update__ = new global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P(this);
					@__this__update__.__p_Mm4BZ2sglIHPP3oFNw4QGE = __p_Mm4BZ2sglIHPP3oFNw4QGE;
					@__this__update__.__cache_Qymgri4XX8WOAhgmBKfyjn = __cache_Qymgri4XX8WOAhgmBKfyjn;
					@__this__update__.__cp_QViEAB5fsVJPPOdkil3i2h = __cp_QViEAB5fsVJPPOdkil3i2h;
				}
				@this = @__this__update__;
			}
			else
			{
				this.__p_Mm4BZ2sglIHPP3oFNw4QGE = __p_Mm4BZ2sglIHPP3oFNw4QGE;
				this.__cache_Qymgri4XX8WOAhgmBKfyjn = __cache_Qymgri4XX8WOAhgmBKfyjn;
				this.__cp_QViEAB5fsVJPPOdkil3i2h = __cp_QViEAB5fsVJPPOdkil3i2h;
			}
			
			return @this;
		}
		
		/// <summary>
		/// Returns a field by the same keys __With__ accepts, or null for any other key.
		/// </summary>
		protected override global::System.Object __ReadProperty__(global::System.String key)
		{
			if (key == "__p_Mm3ON3uipFMWT6yAGq6CKV")
				return __p_Mm4BZ2sglIHPP3oFNw4QGE;
			if (key == "__cache_Qymgri4XX8WOAhgmBKfyjn")
				return __cache_Qymgri4XX8WOAhgmBKfyjn;
			if (key == "__cp_QViEAB5fsVJPPOdkil3i2h")
				return __cp_QViEAB5fsVJPPOdkil3i2h;
			
			return null;
		}
		
		#endregion
		
		#region Fields
		/// <summary>
		/// Driver status node polled on each Update for the sample rate; it is managed, so Dispose
		/// releases it.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "Mm3ON3uipFMWT6yAGq6CKV", IsManaged = true, IsAutoGenerated = true)]
		public _VL_Audio_.Audio.DriverStatus_P __p_Mm4BZ2sglIHPP3oFNw4QGE;
		
		/// <summary>
		/// Upper end (1) of the MapClamp input range; curved positions above it are clamped.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "F0q5LfEVWIFMZ4KwLgmxwm", IsAutoGenerated = true)]
		public static System.Single __slot_F0q5LfEVWIFMZ4KwLgmxwm = 1;
		
		/// <summary>
		/// Lower end (1) of the index range that curved positions map onto, so for counts of 2 or
		/// more the lower index is never below 1.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "JmSwNVy1GEfPlQSJM5iCYe", IsAutoGenerated = true)]
		public static System.Single __slot_JmSwNVy1GEfPlQSJM5iCYe = 1;
		
		/// <summary>
		/// Factor (0.5) applied to each frequency after bin width times mapped index.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "TsLwaT7P2hULNu7GqT4pjt", IsAutoGenerated = true)]
		public static System.Single __slot_TsLwaT7P2hULNu7GqT4pjt = 0.5f;
		
		/// <summary>
		/// Keyed on (count, Pow, sample rate); holds the four tables and the state object whose
		/// spreads seed the builders.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "Qymgri4XX8WOAhgmBKfyjn", IsManaged = true, IsAutoGenerated = true)]
		public VL.AppServices.CompilerServices.Intrinsics.CacheManager<(int, float, float), (VL.Lib.Collections.Spread<int>, VL.Lib.Collections.Spread<int>, VL.Lib.Collections.Spread<float>, VL.Lib.Collections.Spread<float>)> __cache_Qymgri4XX8WOAhgmBKfyjn;
		
		/// <summary>
		/// Last committed Output spread, handed back to the output builder on the next Update.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(IsAutoGenerated = true)]
		public VL.Lib.Collections.Spread<float> __cp_QViEAB5fsVJPPOdkil3i2h;
		
		/// <summary>
		/// Cache state: the last committed lower-index, upper-index, fraction and frequency
		/// spreads, used to seed the builders and to detect an unchanged rebuild.
		/// </summary>
		[System.SerializableAttribute]
		sealed class __Fsgi1fqWd3xMvDn1On4XhM : global::System.IDisposable
		{
			/// <summary>
			/// Lower input index for each output slice.
			/// </summary>
			[VL.AppServices.CompilerServices.Element(IsAutoGenerated=true)]
			public VL.Lib.Collections.Spread<int> __cp_Sz4X3meKZw4PuX6EbEf6sZ;
			
			/// <summary>
			/// Upper input index for each output slice, always lower + 1.
			/// </summary>
			[VL.AppServices.CompilerServices.Element(IsAutoGenerated=true)]
			public VL.Lib.Collections.Spread<int> __cp_QmntdHpPwbDPWAqBLMe87m;
			
			/// <summary>
			/// Blend fraction for each output slice.
			/// </summary>
			[VL.AppServices.CompilerServices.Element(IsAutoGenerated=true)]
			public VL.Lib.Collections.Spread<float> __cp_J8C4lFh3MZOO8oX0WjwT7b;
			
			/// <summary>
			/// Frequency for each output slice.
			/// </summary>
			[VL.AppServices.CompilerServices.Element(IsAutoGenerated=true)]
			public VL.Lib.Collections.Spread<float> __cp_O1Oqo0FG5wpQaCrDyu4RXN;
			
			public __Fsgi1fqWd3xMvDn1On4XhM()
			{
			}
			
			/// <summary>
			/// Copies all four spread references; the immutable branch of Update then replaces them
			/// with the rebuilt ones.
			/// </summary>
			public __Fsgi1fqWd3xMvDn1On4XhM(global::_VL_Audio_HDE_.Audio.HDE.LinearToLogarithmic_P.__Fsgi1fqWd3xMvDn1On4XhM other)
			{
				__cp_Sz4X3meKZw4PuX6EbEf6sZ = other.__cp_Sz4X3meKZw4PuX6EbEf6sZ;
				__cp_QmntdHpPwbDPWAqBLMe87m = other.__cp_QmntdHpPwbDPWAqBLMe87m;
				__cp_J8C4lFh3MZOO8oX0WjwT7b = other.__cp_J8C4lFh3MZOO8oX0WjwT7b;
				__cp_O1Oqo0FG5wpQaCrDyu4RXN = other.__cp_O1Oqo0FG5wpQaCrDyu4RXN;
			}
			
			/// <summary>
			/// Empty: the state holds only spreads and releases nothing.
			/// </summary>
			void System.IDisposable.Dispose()
			{
			}
		}
		#endregion
	}
}
