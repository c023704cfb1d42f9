/*
 * Draws highlights over a piano keyboard for a set of sounding notes: each pitch whose volume
 * passes a small threshold and falls inside the layout's range gets a filled rectangle at its key
 * and an outline. The fill uses the input color with an alpha equal to the square root of the
 * volume. Update walks the pitch and volume spreads together and sorts each highlight and outline
 * into a white-key or black-key set using the layout's black-key flags. It then stacks those sets
 * between the layout's own white-key, black-key and foreground layers in one output group. Child
 * drawing nodes are built once by Create or CreateDefault and fed on every Update, while per-key
 * rectangle and color nodes live in slices that a lifetime manager keeps across calls. In an
 * immutable context, Update, __WITH__ and the slice code return changed copies instead of writing
 * fields in place, so callers must keep the returned instance.
 */
using System;
using System.Collections.Generic;
using VL.Core;
using VL.Lib.Collections;

namespace _VL_Audio_UI_.Audio.Utils
{
	/// <summary>
	/// Node state object: it holds the child drawing nodes, the three cached group-input spreads
	/// and the loop state. The static slot and default-value fields below are shared by every
	/// instance.
	/// </summary>
	[System.Serializable]
	[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "FT66U75IRnvLHWt0BsHM1b", Name = "PlayPianoKeys")]
	[VL.Core.CompilerServices.Name("PlayPianoKeys")]
	[VL.Core.Import.Smell(VL.Core.SymbolSmell.Internal)]
	public
	sealed 
	
	 class PlayPianoKeys_P
	: VL.Core.PatchedObject<PlayPianoKeys_P>, System.IDisposable
	{
		/// <summary>
		/// Entry point used when the node is created with a context. It builds a fresh instance
		/// with a new identity and returns what __Create__ returns, which is that same instance
		/// with every child node created.
		/// </summary>
		[VL.Core.CompilerServices.CreateNewAttribute]
		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", Name = "Create", PersistentId = "O33M5FRBygfM8rOWn0vaVt")]
		[VL.Core.CompilerServices.ShowCategory(true)]
		[VL.Core.Import.Smell(VL.Core.SymbolSmell.Internal | VL.Core.SymbolSmell.Hidden)]
		[return: VL.Core.Import.PinAttribute(IsState = true)]
		public static PlayPianoKeys_P Create([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.OnlyInspector)]VL.Core.NodeContext Node_Context)
		{
			// The tagged context is the one the new instance keeps, and __Create__ derives each
			// child node's sub-context from it.
			Node_Context = Node_Context.WithDefinitionId("FdvhOQsiIB4NKB1rujALP9", "FT66U75IRnvLHWt0BsHM1b");
			var instance = new PlayPianoKeys_P(Node_Context, VL.Core.PatchedObject.NewIdentity());
			return instance.__Create__(Node_Context);
		}

		/// <summary>
		/// Builds an instance under the current root context whose child nodes come from their own
		/// CreateDefault methods rather than from sub-contexts.
		/// </summary>
		[VL.Core.CompilerServices.CreateDefaultAttribute]
		[VL.AppServices.CompilerServices.Element(Name = "CreateDefault")]
		[VL.Core.CompilerServices.ShowCategory(true)]
		[VL.Core.Import.Smell(VL.Core.SymbolSmell.Internal | VL.Core.SymbolSmell.Hidden)]
		[return: VL.Core.Import.PinAttribute(IsState = true)]
		public static PlayPianoKeys_P CreateDefault()
		{
			// Re-entry guard for this thread: if a default instance of this type is already being
			// built, the half-built one goes to ReportRecursive instead of a nested construction
			// starting.
			if (__instanceBeingConstructed__ != null) return VL.AppServices.CompilationHelper.ReportRecursive(__instanceBeingConstructed__);
			try
			{
				// The field is assigned before __CreateDefault__ runs, so the guard holds for the
				// whole of child construction. The finally clears it even when construction
				// throws.
				return (__instanceBeingConstructed__ = new PlayPianoKeys_P(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("FdvhOQsiIB4NKB1rujALP9", "FT66U75IRnvLHWt0BsHM1b"),
					VL.Core.PatchedObject.NewIdentity())).__CreateDefault__();
			}
			finally { __instanceBeingConstructed__ = null; }
		}

		/// <summary>
		/// Runs on each call to turn the note spreads into highlight layers and update every child
		/// node, then returns the state to keep. Output is always assigned, even when no note is
		/// visible, because the layout's key and foreground layers are grouped either way.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", Name = "Update", PersistentId = "LAWVEaYvPgFLJCcVm8RMfB")]
		[VL.Core.CompilerServices.ShowCategory(true)]
		[VL.Core.Import.Smell(VL.Core.SymbolSmell.Internal | VL.Core.SymbolSmell.Hidden)]
		[return: VL.Core.Import.PinAttribute(Name = "State Output", IsState = true)]
		public PlayPianoKeys_P Update(
			[VL.Core.Import.PinAttribute(Name = "Pitch")]
			VL.Lib.Collections.Spread<System.Int32> Pitch_In,
			[VL.Core.Import.PinAttribute(Name = "Volume"), VL.AppServices.CompilerServices.SerializedDefaultValue("", false)]
			VL.Lib.Collections.Spread<System.Single> Volume_In,
			[VL.Core.Import.PinAttribute(Name = "MIDIPianoKeysLayout")]
			KeyboardLayout_C MIDIPianoKeysLayout_In,
			[VL.Core.Import.PinAttribute(Name = "Color"), VL.AppServices.CompilerServices.SerializedDefaultValue("1, 0.6, 0, 1", false)]
			Stride.Core.Mathematics.Color4 Color_In,
			[VL.Core.Import.PinAttribute(Name = "Output")]
			out VL.Skia.ILayer Output_Out)
		{
			VL.Core.NodeContext context = __GetContext__();
			// Stroke width for white-key outlines, read from the static slot (0.02 unless
			// changed). It also sets the inset applied to every outline rectangle, black keys
			// included.
			float _local_strokeWidth = __slot_EntDdXGHnG1M3xJcQAd91c;
			var _local_pitches = Pitch_In;
			_VL_Collections_.Collections.Spread._Operations_.Count<System.Int32>(Pitch_In, out int _local_pitchCount);
			_VL_Collections_.Collections.Spread._Operations_.Count<System.Single>(Volume_In, out int _local_volumeCount);
			// The loop runs max(pitch count, volume count) times: pitches [60, 64, 67] with
			// volumes [0.8] give three iterations. Two empty spreads give zero iterations and no
			// highlights.
			_CoreLibBasics_.Math.Ranges.Generic._Operations_.Max<System.Int32, __AdaptiveImplementations__FdvhOQsiIB4NKB1rujALP9>(_local_pitchCount, _local_volumeCount, out int _local_iterationCount);
			var _local_volumes = Volume_In;
			var _local_color = Color_In;
			// Reads the layout's two pitch figures once per call. The first turns pitches into key
			// indices, and the second bounds the pitch from above in the visibility test.
			MIDIPianoKeysLayout_In.GetPitchRange(out int _local_lowestPitch, out int _local_pitchRange);
			var _local_layout = MIDIPianoKeysLayout_In;
			// White and black highlight layers are collected separately and start empty on every
			// call, so nothing from the previous call carries over.
			VL.Lib.Collections.Spread<VL.Skia.ILayer> _local_whiteLayers = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<VL.Skia.ILayer>();
			VL.Lib.Collections.Spread<VL.Skia.ILayer> _local_blackLayers = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<VL.Skia.ILayer>();
			// Outline paths are also rebuilt from scratch each call, and each visible key adds one
			// rectangle to exactly one of them.
			SkiaSharp.SKPath _local_whitePath = _VL_Skia_.Graphics.Skia.SKPath._Operations_.CreateDefault();
			SkiaSharp.SKPath _local_blackPath = _VL_Skia_.Graphics.Skia.SKPath._Operations_.CreateDefault();
			// Before the first Update the loop field is default, so a new lifetime manager with an
			// empty slice list is made. Later calls reuse the stored one, so slices saved by
			// earlier calls are offered again through MoveNext.
			var _local_loop = __loop_HsdUGCgYbJ0O3reODvFBR9.IsDefault ? new VL.AppServices.CompilerServices.Intrinsics.LifetimeManager(new System.Collections.Generic.List<object>()) : __loop_HsdUGCgYbJ0O3reODvFBR9;
			var _local_iterator = _local_loop.GetIterator(context);
			_VL_Skia_.Graphics.Skia.SkiaPaint_R _local_keyPaint = default;
			try
			{
				int _local_pitchSpreadCount = _local_pitches.Count;
				bool _local_pitchesComplete = _local_pitchSpreadCount >= _local_iterationCount;
				int _local_volumeSpreadCount = _local_volumes.Count;
				// A spread with at least as many entries as iterations is indexed directly.
				// Otherwise the index wraps with modulo, so volumes [0.5, 1.0] across four pitches
				// give 0.5, 1.0, 0.5, 1.0.
				bool _local_volumesComplete = _local_volumeSpreadCount >= _local_iterationCount;
				for (int _local_index = 0; _local_index < _local_iterationCount; ++_local_index)
				{
					// An empty pitch spread yields pitch 0 for every iteration.
					int _local_pitch = _local_pitchesComplete ? _local_pitches[_local_index] : _local_pitchSpreadCount > 0 ? _local_pitches[_local_index % _local_pitchSpreadCount] : 0;
					// An empty volume spread yields 0, which never passes the audibility test, so
					// no key is drawn.
					float _local_volume = _local_volumesComplete ? _local_volumes[_local_index] : _local_volumeSpreadCount > 0 ? _local_volumes[_local_index % _local_volumeSpreadCount] : 0f;
					// Takes the next slice kept from earlier calls. When there is none (first
					// call, or more notes than before), a new empty slice is made and registered
					// with the iterator.
					if (!_local_iterator.MoveNext<__GngODuyMD72M94fIqamknT>(out var _local_slice))
					{
						_local_slice = new __GngODuyMD72M94fIqamknT();
						_local_iterator.Add((object)_local_slice);
					}
					float _local_threshold = __slot_GnhLVzDXTl0Oq37wHc9I6C;
					// A key is audible only when its volume is strictly above the threshold slot
					// (0.0001 by default): 0.0001 itself is dropped and 0.001 is kept.
					_CoreLibBasics_.Primitive.Float32._Operations_.OperatorGreater(_local_volume, _local_threshold, out bool _local_isAudible);
					// The key index is the pitch's offset from the layout's lowest pitch. With
					// lowest pitch 21, pitch 60 gives index 39 and pitch 20 gives -1.
					_CoreLibBasics_.Primitive.Integer32._Operations_.OperatorMinus(_local_pitch, _local_lowestPitch, out int _local_keyIndex);
					int _local_zero = 0;
					// The comparison is greater than or equal to zero, so a pitch equal to the lowest
					// pitch of the layout gets key index 0 and is highlighted; keys 0 to
					// pitchRange-1 can light up.
					bool _local_aboveLowest = _local_keyIndex >= _local_zero;
					// The pitch must be below the layout's last note pitch (its lowest pitch plus its
					// key count), so with lowest pitch 21 and 88 keys, pitches 21 to 108 pass both
					// checks and 109 does not.
					_CoreLibBasics_.Primitive.Integer32._Operations_.OperatorLessThan(_local_pitch, _local_pitchRange, out bool _local_belowHighest);
					// A key is drawn only when all three tests pass, so negative indices never
					// reach the GetSlice calls below.
					_CoreLibBasics_.Primitive.Boolean._Operations_.AND(_local_isAudible, _local_aboveLowest, out bool _local_isVisible);
					_CoreLibBasics_.Primitive.Boolean._Operations_.AND(_local_isVisible, _local_belowHighest, out _local_isVisible);
					// Fetches the key state saved in this slice, or null when the slice is new or
					// never became visible.
					var _local_keyState = VL.AppServices.CompilationHelper.Restore<__K33dYQciCQuPVP1DxS7D4d>(_local_slice.__if_DX5bMs54o5JPdi4CFug6Ac, context);
					if (_local_isVisible)
					{
						// Child nodes are made only the first time a slice becomes visible. Later
						// calls reuse them, even after invisible stretches, because the state is
						// written back to the slice on every iteration.
						if (_local_keyState == null)
						{
							_local_keyState = new __K33dYQciCQuPVP1DxS7D4d();
							_local_keyState.__p_MNRHMJMvtktO6FYCpRAaId = _VL_Skia_.Graphics.Skia.Layers.Rectangle_Bounds_C.Create(context.CreateSubContext("FdvhOQsiIB4NKB1rujALP9", "MNEFKCRzfdkK9CRLiDVmSu"));
							_local_keyState.__p_Ng2rXZRSE4CPkwWP50rm4N = _VL_Skia_.Graphics.Skia.Paint.SetColor_P.Create(context.CreateSubContext("FdvhOQsiIB4NKB1rujALP9", "Ng6cCYHLO9QIwyNR69kx2G"));
						}
						// The layout supplies a spread of rectangles and a spread of black-key
						// flags, and both are indexed by the key index computed above.
						_local_layout.GetRectangles(out VL.Lib.Collections.Spread<Stride.Core.Mathematics.RectangleF> _local_rectangles, out VL.Lib.Collections.Spread<bool> _local_blackKeyFlags);
						// Picks this key's rectangle, passing the static default rectangle as
						// GetSlice's default value.
						_VL_Collections_.Collections.Spread._Operations_.GetSlice<Stride.Core.Mathematics.RectangleF>(_local_rectangles, __v_QhF6rP6BSOiMrNv8BC2fcX, _local_keyIndex, out Stride.Core.Mathematics.RectangleF _local_keyRectangle);
						// Alpha is the square root of the volume, so quiet notes stay visible:
						// 0.25 gives 0.5, 0.01 gives 0.1, and 1.0 stays 1.0.
						_CoreLibBasics_.Primitive.Float32._Operations_.Pow(_local_volume, 0.5f, out float _local_alpha);
						// Only the alpha is replaced; red, green and blue come from the Color
						// input.
						_CoreLibBasics_.Color.RGBA._Operations_.SetAlpha(_local_color, _local_alpha, out Stride.Core.Mathematics.Color4 _local_keyColor);
						// SetColor starts from the static default paint and writes the tinted
						// paint into the local by reference. That paint is then used for the
						// filled rectangle.
						var _local_setColor = _local_keyState.__p_Ng2rXZRSE4CPkwWP50rm4N.Update(__v_Q8qBPZR4TGWMf6a3JNBZNf, _local_keyColor, ref _local_keyPaint);
						// Produces the filled key layer. The returned node is kept so the state
						// update below can detect whether it changed.
						var _local_rectangleNode = _local_keyState.__p_MNRHMJMvtktO6FYCpRAaId.Update(_local_keyRectangle, _local_keyPaint, true, out VL.Skia.ILayer _local_keyLayer);
						// False is passed as GetSlice's default value, and a key read as false
						// counts as white.
						_VL_Collections_.Collections.Spread._Operations_.GetSlice<bool>(_local_blackKeyFlags, false, _local_keyIndex, out bool _local_isBlack);
						_CoreLibBasics_.Primitive.Boolean._Operations_.NOT(_local_isBlack, out bool _local_isWhite);
						// The white and black tests are complements, so each visible key's layer
						// lands in exactly one list.
						if (_local_isWhite)
						{
							_VL_Collections_.Collections.Spread._Operations_.Add<VL.Skia.ILayer>(_local_whiteLayers, _local_keyLayer, out _local_whiteLayers);
						}
						if (_local_isBlack)
						{
							_VL_Collections_.Collections.Spread._Operations_.Add<VL.Skia.ILayer>(_local_blackLayers, _local_keyLayer, out _local_blackLayers);
						}
						// The inset is minus half the stroke width. With 0.02, the rectangle
						// shrinks by 0.01 on each side, so a 0.02 stroke centred on that outline
						// reaches the key's edge without crossing it.
						_CoreLibBasics_.Primitive.Float32._Operations_.OperatorMultiply_Scale(_local_strokeWidth, -0.5f, out float _local_inset);
						_CoreLibBasics_._2D.Rectangle._Operations_.Inflate_Uniform(_local_keyRectangle, _local_inset, out Stride.Core.Mathematics.RectangleF _local_outline);
						if (_local_isWhite)
						{
							// White and black outlines are both added clockwise, each to its own
							// path.
							_VL_Skia_.Graphics.Skia.Paths._Operations_.AddRect(_local_whitePath, _local_outline, __v_NbjyUyt85HEOEYHNVyuiRw, out _local_whitePath);
						}
						if (_local_isBlack)
						{
							_VL_Skia_.Graphics.Skia.Paths._Operations_.AddRect(_local_blackPath, _local_outline, __v_BLDjayM37fWPT2WHUTVAU4, out _local_blackPath);
						}
						// In an immutable context the key state is copied before its node fields
						// change, so a state object reachable from an earlier instance is not
						// modified. In a mutable context it is updated in place.
						if (__GetContext__().IsImmutable)
						{
							if (!object.Equals(_local_setColor, _local_keyState.__p_Ng2rXZRSE4CPkwWP50rm4N) || !object.Equals(_local_rectangleNode, _local_keyState.__p_MNRHMJMvtktO6FYCpRAaId))
							{
								_local_keyState = new __K33dYQciCQuPVP1DxS7D4d(_local_keyState);
								_local_keyState.__p_Ng2rXZRSE4CPkwWP50rm4N = _local_setColor;
								_local_keyState.__p_MNRHMJMvtktO6FYCpRAaId = _local_rectangleNode;
							}
						}
						else
						{
							_local_keyState.__p_Ng2rXZRSE4CPkwWP50rm4N = _local_setColor;
							_local_keyState.__p_MNRHMJMvtktO6FYCpRAaId = _local_rectangleNode;
						}
					}
					// Runs for visible and invisible slices alike, so an invisible slice keeps the
					// nodes made when it was last visible.
					if (__GetContext__().IsImmutable)
					{
						if (!object.Equals(_local_keyState, _local_slice.__if_DX5bMs54o5JPdi4CFug6Ac))
						{
							_local_slice = new __GngODuyMD72M94fIqamknT(_local_slice);
							_local_slice.__if_DX5bMs54o5JPdi4CFug6Ac = _local_keyState;
						}
					}
					else
					{
						_local_slice.__if_DX5bMs54o5JPdi4CFug6Ac = _local_keyState;
					}
					// Hands the slice, possibly a new copy, back to the iterator for this index.
					_local_iterator.Update((object)_local_slice);
				}
			}
			finally
			{
				// Commit runs in finally, so the iterator is closed on every exit. Its result is
				// stored into the loop field only when Update reaches its end.
				_local_loop = _local_iterator.Commit();
			}

			VL.Skia.ILayer _local_whiteHighlights = default;
			// Merges all white-key highlight layers into one layer, which is written through the
			// ref argument.
			var _local_whiteSpectral = __p_Pp8ZxxPaXyMN360zjyZJtu.Update(_local_whiteLayers, false, true, ref _local_whiteHighlights);
			_VL_Skia_.Graphics.Skia.SkiaPaint_R _local_whiteStrokePaint = default;
			// White outlines use the Color input at its own alpha, not the volume alpha, together
			// with the slot stroke width, miter joins and butt caps.
			var _local_whiteStroke = __p_DKHkrINk9DsMMfqX6iUU6N.Update(__v_JeXdnuak6R9QXfoRwMzrJo, Color_In, _local_strokeWidth, __v_CI2giuPvP9NLtq5vFgxxbU, __v_BhIAoK6zrsmObXs4Fvk0Nm, 0f, ref _local_whiteStrokePaint);
			var _local_whiteDrawPath = __p_Tpo4B6EP8fIM1glFVyvzF0.Update(_local_whitePath, _local_whiteStrokePaint, true, out _VL_Skia_.Graphics.Skia.Layers.PathLayer_C _local_whiteOutlines);
			// The builder starts from the spread stored by the previous call and has room for two
			// entries. The committed spread is stored back so the next call can compare against
			// it. Highlights go in before outlines.
			var _local_whiteBuilder = VL.Core.Utils.CollectionBuilders.GetBuilder<VL.Skia.ILayer>(__pin_group_Input_In_LK8Bfflpod3NkTlGy0ERyq, 2);
			_local_whiteBuilder.Add(_local_whiteHighlights);
			_local_whiteBuilder.Add(_local_whiteOutlines);
			var _local_whiteGroupInput = _local_whiteBuilder.Commit();
			VL.Skia.ILayer _local_whiteGroupLayer = default;
			// The white group's layer is written into the local through the ref argument and
			// becomes the second output entry.
			var _local_whiteGroup = __p_LK8Bfflpod3NkTlGy0ERyq.Update(_local_whiteGroupInput, false, true, ref _local_whiteGroupLayer);

			_VL_Skia_.Graphics.Skia.SkiaPaint_R _local_blackStrokePaint = default;
			// Black outlines use a fixed width of 0.01 instead of the slot, while their inset
			// still comes from the slot width. With defaults, the stroke's outer edge therefore
			// sits 0.005 inside each key edge.
			var _local_blackStroke = __p_UB2N5wNbgtrNXzHqo1uiED.Update(__v_FfedvBdoVyjOskXX6V73nX, Color_In, 0.01f, __v_OL319yMrmX5MKJc6EB1MFA, __v_PsN5tAEc7Z1NOroO4jVOjC, 0f, ref _local_blackStrokePaint);
			var _local_blackDrawPath = __p_Rht3FmK1W9xNrKlEZaBMyS.Update(_local_blackPath, _local_blackStrokePaint, true, out _VL_Skia_.Graphics.Skia.Layers.PathLayer_C _local_blackOutlines);
			VL.Skia.ILayer _local_blackHighlights = default;
			var _local_blackSpectral = __p_RIkXwdSFZY7PSleP1czH64.Update(_local_blackLayers, false, true, ref _local_blackHighlights);
			// Same two-entry pattern as the white group: highlights first, then outlines.
			var _local_blackBuilder = VL.Core.Utils.CollectionBuilders.GetBuilder<VL.Skia.ILayer>(__pin_group_Input_In_EnnPxhViJJSO4On7q3u8tb, 2);
			_local_blackBuilder.Add(_local_blackHighlights);
			_local_blackBuilder.Add(_local_blackOutlines);
			var _local_blackGroupInput = _local_blackBuilder.Commit();
			VL.Skia.ILayer _local_blackGroupLayer = default;
			var _local_blackGroup = __p_EnnPxhViJJSO4On7q3u8tb.Update(_local_blackGroupInput, false, true, ref _local_blackGroupLayer);

			// The base key art and the foreground path layer come from the layout and are fetched
			// fresh on every call.
			MIDIPianoKeysLayout_In.GetWhiteKeysLayer(out VL.Skia.ILayer _local_whiteKeysLayer);
			MIDIPianoKeysLayout_In.GetBlackKeysLayer(out VL.Skia.ILayer _local_blackKeysLayer);
			MIDIPianoKeysLayout_In.GetForegroundLayer(out _VL_Skia_.Graphics.Skia.Layers.PathLayer_C _local_foregroundLayer);
			// Five inputs in stacking order: white keys, white highlights and outlines, black
			// keys, black highlights and outlines, then foreground. The black keys come after the
			// white highlights, so those highlights do not cover them.
			var _local_outputBuilder = VL.Core.Utils.CollectionBuilders.GetBuilder<VL.Skia.ILayer>(__pin_group_Input_In_N9LN4SL65mJPT7umUR3l1L, 5);
			_local_outputBuilder.Add(_local_whiteKeysLayer);
			_local_outputBuilder.Add(_local_whiteGroupLayer);
			_local_outputBuilder.Add(_local_blackKeysLayer);
			_local_outputBuilder.Add(_local_blackGroupLayer);
			_local_outputBuilder.Add(_local_foregroundLayer);
			var _local_outputGroupInput = _local_outputBuilder.Commit();
			VL.Skia.ILayer _local_output = default;
			var _local_outputGroup = __p_N9LN4SL65mJPT7umUR3l1L.Update(_local_outputGroupInput, false, true, ref _local_output);
			// Output is the outer group's layer, written through the ref argument above.
			Output_Out = _local_output;

			var _local_result = this;
			// An immutable context gets a copy only when the loop, a child node or a cached group
			// input differs from the stored one. Otherwise this instance is returned unchanged.
			if (__GetContext__().IsImmutable)
			{
				if (_local_loop != __loop_HsdUGCgYbJ0O3reODvFBR9 ||
					!object.Equals(_local_whiteSpectral, __p_Pp8ZxxPaXyMN360zjyZJtu) ||
					!object.Equals(_local_whiteStroke, __p_DKHkrINk9DsMMfqX6iUU6N) ||
					!object.Equals(_local_whiteDrawPath, __p_Tpo4B6EP8fIM1glFVyvzF0) ||
					!object.Equals(_local_whiteGroupInput, __pin_group_Input_In_LK8Bfflpod3NkTlGy0ERyq) ||
					!object.Equals(_local_whiteGroup, __p_LK8Bfflpod3NkTlGy0ERyq) ||
					!object.Equals(_local_blackStroke, __p_UB2N5wNbgtrNXzHqo1uiED) ||
					!object.Equals(_local_blackDrawPath, __p_Rht3FmK1W9xNrKlEZaBMyS) ||
					!object.Equals(_local_blackSpectral, __p_RIkXwdSFZY7PSleP1czH64) ||
					!object.Equals(_local_blackGroupInput, __pin_group_Input_In_EnnPxhViJJSO4On7q3u8tb) ||
					!object.Equals(_local_blackGroup, __p_EnnPxhViJJSO4On7q3u8tb) ||
					!object.Equals(_local_outputGroupInput, __pin_group_Input_In_N9LN4SL65mJPT7umUR3l1L) ||
					!object.Equals(_local_outputGroup, __p_N9LN4SL65mJPT7umUR3l1L))
				{
					_local_result = new PlayPianoKeys_P(this);
					_local_result.__loop_HsdUGCgYbJ0O3reODvFBR9 = _local_loop;
					_local_result.__p_Pp8ZxxPaXyMN360zjyZJtu = _local_whiteSpectral;
					_local_result.__p_DKHkrINk9DsMMfqX6iUU6N = _local_whiteStroke;
					_local_result.__p_Tpo4B6EP8fIM1glFVyvzF0 = _local_whiteDrawPath;
					_local_result.__pin_group_Input_In_LK8Bfflpod3NkTlGy0ERyq = _local_whiteGroupInput;
					_local_result.__p_LK8Bfflpod3NkTlGy0ERyq = _local_whiteGroup;
					_local_result.__p_UB2N5wNbgtrNXzHqo1uiED = _local_blackStroke;
					_local_result.__p_Rht3FmK1W9xNrKlEZaBMyS = _local_blackDrawPath;
					_local_result.__p_RIkXwdSFZY7PSleP1czH64 = _local_blackSpectral;
					_local_result.__pin_group_Input_In_EnnPxhViJJSO4On7q3u8tb = _local_blackGroupInput;
					_local_result.__p_EnnPxhViJJSO4On7q3u8tb = _local_blackGroup;
					_local_result.__pin_group_Input_In_N9LN4SL65mJPT7umUR3l1L = _local_outputGroupInput;
					_local_result.__p_N9LN4SL65mJPT7umUR3l1L = _local_outputGroup;
				}
			}
			else
			{
				// A mutable context overwrites the fields and returns this same instance.
				__loop_HsdUGCgYbJ0O3reODvFBR9 = _local_loop;
				__p_Pp8ZxxPaXyMN360zjyZJtu = _local_whiteSpectral;
				__p_DKHkrINk9DsMMfqX6iUU6N = _local_whiteStroke;
				__p_Tpo4B6EP8fIM1glFVyvzF0 = _local_whiteDrawPath;
				__pin_group_Input_In_LK8Bfflpod3NkTlGy0ERyq = _local_whiteGroupInput;
				__p_LK8Bfflpod3NkTlGy0ERyq = _local_whiteGroup;
				__p_UB2N5wNbgtrNXzHqo1uiED = _local_blackStroke;
				__p_Rht3FmK1W9xNrKlEZaBMyS = _local_blackDrawPath;
				__p_RIkXwdSFZY7PSleP1czH64 = _local_blackSpectral;
				__pin_group_Input_In_EnnPxhViJJSO4On7q3u8tb = _local_blackGroupInput;
				__p_EnnPxhViJJSO4On7q3u8tb = _local_blackGroup;
				__pin_group_Input_In_N9LN4SL65mJPT7umUR3l1L = _local_outputGroupInput;
				__p_N9LN4SL65mJPT7umUR3l1L = _local_outputGroup;
			}
			return _local_result;
		}

		/// <summary>
		/// Creates every child drawing node under its own sub-context and resets the cached group
		/// inputs and the loop state. Update calls into these fields, so this must run first.
		/// </summary>
		[VL.Core.Import.Smell(VL.Core.SymbolSmell.Internal | VL.Core.SymbolSmell.Hidden)]
		[return: VL.Core.Import.PinAttribute(IsState = true)]
		public PlayPianoKeys_P __Create__([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.OnlyInspector)]VL.Core.NodeContext Node_Context)
		{
			// Throws InsufficientExecutionStackException when the stack is nearly exhausted, which
			// stops deeply nested node creation before a stack overflow.
			System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			var _local_context = Node_Context;
			var _local_outputGroup = __p_N9LN4SL65mJPT7umUR3l1L;
			_local_outputGroup = _VL_Skia_.Graphics.Skia.Group_P.Create(_local_context.CreateSubContext("FdvhOQsiIB4NKB1rujALP9", "N9WR0TK90pCHV4dfLG9x1I"));
			var _local_whiteGroup = __p_LK8Bfflpod3NkTlGy0ERyq;
			_local_whiteGroup = _VL_Skia_.Graphics.Skia.Group_P.Create(_local_context.CreateSubContext("FdvhOQsiIB4NKB1rujALP9", "LK5Hrlkflp5QrAxNt3FHgp"));
			var _local_whiteSpectral = __p_Pp8ZxxPaXyMN360zjyZJtu;
			_local_whiteSpectral = _VL_Skia_.Graphics.Skia.Group_Spectral_P.Create(_local_context.CreateSubContext("FdvhOQsiIB4NKB1rujALP9", "Pp3TipJrCdQE025ypnRRmx"));
			var _local_whiteDrawPath = __p_Tpo4B6EP8fIM1glFVyvzF0;
			_local_whiteDrawPath = _VL_Skia_.Graphics.Skia.Layers.DrawPath_P.Create(_local_context.CreateSubContext("FdvhOQsiIB4NKB1rujALP9", "Tpc8L3LD1qAV5bzRKovtN5"));
			var _local_whiteStroke = __p_DKHkrINk9DsMMfqX6iUU6N;
			_local_whiteStroke = _VL_Skia_.Graphics.Skia.Paint.Stroke_P.Create(_local_context.CreateSubContext("FdvhOQsiIB4NKB1rujALP9", "DKAmyTPm7QzATpzW5gNO5Q"));
			var _local_blackGroup = __p_EnnPxhViJJSO4On7q3u8tb;
			_local_blackGroup = _VL_Skia_.Graphics.Skia.Group_P.Create(_local_context.CreateSubContext("FdvhOQsiIB4NKB1rujALP9", "EntUylEnIYLM5Ut6v2k3eh"));
			var _local_blackSpectral = __p_RIkXwdSFZY7PSleP1czH64;
			_local_blackSpectral = _VL_Skia_.Graphics.Skia.Group_Spectral_P.Create(_local_context.CreateSubContext("FdvhOQsiIB4NKB1rujALP9", "RIbKaxXVVG3QHggL7kjT25"));
			var _local_blackDrawPath = __p_Rht3FmK1W9xNrKlEZaBMyS;
			_local_blackDrawPath = _VL_Skia_.Graphics.Skia.Layers.DrawPath_P.Create(_local_context.CreateSubContext("FdvhOQsiIB4NKB1rujALP9", "Rhg1IhH0E1uWxGhJJzQUwK"));
			var _local_blackStroke = __p_UB2N5wNbgtrNXzHqo1uiED;
			_local_blackStroke = _VL_Skia_.Graphics.Skia.Paint.Stroke_P.Create(_local_context.CreateSubContext("FdvhOQsiIB4NKB1rujALP9", "UB5E8sNgpaxHIxNca0jhJF"));
			var _local_self = this;
			// Cached group inputs start null and are filled by the first Update.
			__pin_group_Input_In_LK8Bfflpod3NkTlGy0ERyq = null;
			__pin_group_Input_In_EnnPxhViJJSO4On7q3u8tb = null;
			__pin_group_Input_In_N9LN4SL65mJPT7umUR3l1L = null;
			__p_N9LN4SL65mJPT7umUR3l1L = _local_outputGroup;
			__p_LK8Bfflpod3NkTlGy0ERyq = _local_whiteGroup;
			__p_Pp8ZxxPaXyMN360zjyZJtu = _local_whiteSpectral;
			__p_Tpo4B6EP8fIM1glFVyvzF0 = _local_whiteDrawPath;
			__p_DKHkrINk9DsMMfqX6iUU6N = _local_whiteStroke;
			__p_EnnPxhViJJSO4On7q3u8tb = _local_blackGroup;
			__p_RIkXwdSFZY7PSleP1czH64 = _local_blackSpectral;
			__p_Rht3FmK1W9xNrKlEZaBMyS = _local_blackDrawPath;
			__p_UB2N5wNbgtrNXzHqo1uiED = _local_blackStroke;
			// A default loop field makes the first Update create a fresh lifetime manager.
			__loop_HsdUGCgYbJ0O3reODvFBR9 = default(VL.AppServices.CompilerServices.Intrinsics.LifetimeManager);
			return _local_self;

		}

		/// <summary>
		/// Fills the same fields as __Create__, but takes each child node from its own
		/// CreateDefault, with no node context.
		/// </summary>
		[VL.Core.Import.Smell(VL.Core.SymbolSmell.Internal | VL.Core.SymbolSmell.Hidden)]
		[return: VL.Core.Import.PinAttribute(IsState = true)]
		public PlayPianoKeys_P __CreateDefault__()
		{
			var _local_self = this;
			__pin_group_Input_In_LK8Bfflpod3NkTlGy0ERyq = null;
			__pin_group_Input_In_EnnPxhViJJSO4On7q3u8tb = null;
			__pin_group_Input_In_N9LN4SL65mJPT7umUR3l1L = null;
			__loop_HsdUGCgYbJ0O3reODvFBR9 = default(VL.AppServices.CompilerServices.Intrinsics.LifetimeManager);
			__p_Pp8ZxxPaXyMN360zjyZJtu = _VL_Skia_.Graphics.Skia.Group_Spectral_P.CreateDefault();
			__p_DKHkrINk9DsMMfqX6iUU6N = _VL_Skia_.Graphics.Skia.Paint.Stroke_P.CreateDefault();
			__p_Tpo4B6EP8fIM1glFVyvzF0 = _VL_Skia_.Graphics.Skia.Layers.DrawPath_P.CreateDefault();
			__p_LK8Bfflpod3NkTlGy0ERyq = _VL_Skia_.Graphics.Skia.Group_P.CreateDefault();
			__p_UB2N5wNbgtrNXzHqo1uiED = _VL_Skia_.Graphics.Skia.Paint.Stroke_P.CreateDefault();
			__p_Rht3FmK1W9xNrKlEZaBMyS = _VL_Skia_.Graphics.Skia.Layers.DrawPath_P.CreateDefault();
			__p_RIkXwdSFZY7PSleP1czH64 = _VL_Skia_.Graphics.Skia.Group_Spectral_P.CreateDefault();
			__p_EnnPxhViJJSO4On7q3u8tb = _VL_Skia_.Graphics.Skia.Group_P.CreateDefault();
			__p_N9LN4SL65mJPT7umUR3l1L = _VL_Skia_.Graphics.Skia.Group_P.CreateDefault();
			return _local_self;
		}

		/// <summary>
		/// Holds the per-iteration slices between Update calls. It stays default until the first
		/// Update and is replaced by the committed manager at the end of each one.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(IsManaged = true, IsAutoGenerated = true)]
		public VL.AppServices.CompilerServices.Intrinsics.LifetimeManager __loop_HsdUGCgYbJ0O3reODvFBR9;

		/// <summary>
		/// Static slot shared by all instances: the white outline stroke width and the basis of
		/// every outline inset.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", IsAutoGenerated = true, PersistentId = "EntDdXGHnG1M3xJcQAd91c", Name = "__slot_EntDdXGHnG1M3xJcQAd91c")]
		public static float __slot_EntDdXGHnG1M3xJcQAd91c = 0.02f;

		/// <summary>
		/// Last committed input spread of the white group (highlights, outlines), kept for the
		/// builder and for change detection.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(IsAutoGenerated = true)]
		public VL.Lib.Collections.Spread<VL.Skia.ILayer> __pin_group_Input_In_LK8Bfflpod3NkTlGy0ERyq;

		/// <summary>
		/// Static slot shared by all instances: a volume must exceed this value for its key to be
		/// drawn.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", IsAutoGenerated = true, PersistentId = "GnhLVzDXTl0Oq37wHc9I6C", Name = "__slot_GnhLVzDXTl0Oq37wHc9I6C")]
		public static float __slot_GnhLVzDXTl0Oq37wHc9I6C = 0.0001f;

		/// <summary>
		/// Last committed input spread of the black group (highlights, outlines).
		/// </summary>
		[VL.AppServices.CompilerServices.Element(IsAutoGenerated = true)]
		public VL.Lib.Collections.Spread<VL.Skia.ILayer> __pin_group_Input_In_EnnPxhViJJSO4On7q3u8tb;

		/// <summary>
		/// Default rectangle passed to GetSlice when picking a key's rectangle.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", IsAutoGenerated = true, PersistentId = "QhF6rP6BSOiMrNv8BC2fcX", Name = "Default Value")]
		public static Stride.Core.Mathematics.RectangleF __v_QhF6rP6BSOiMrNv8BC2fcX = _CoreLibBasics_._2D.Rectangle._Operations_.CreateDefault();

		/// <summary>
		/// Base paint handed to SetColor for each key fill.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", IsAutoGenerated = true, PersistentId = "Q8qBPZR4TGWMf6a3JNBZNf", Name = "Input")]
		public static _VL_Skia_.Graphics.Skia.SkiaPaint_R __v_Q8qBPZR4TGWMf6a3JNBZNf = _VL_Skia_.Graphics.Skia.SkiaPaint_R.CreateDefault();

		/// <summary>
		/// Path direction for white outline rectangles.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", IsAutoGenerated = true, PersistentId = "NbjyUyt85HEOEYHNVyuiRw", Name = "Direction")]
		public static SkiaSharp.SKPathDirection __v_NbjyUyt85HEOEYHNVyuiRw = VL.AppServices.CompilationHelper.Deserialize<SkiaSharp.SKPathDirection>(@"Clockwise", false, "FdvhOQsiIB4NKB1rujALP9", "NbjyUyt85HEOEYHNVyuiRw");

		/// <summary>
		/// Group node combining white highlights and white outlines.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", Name = "Group", IsManaged = true, IsAutoGenerated = true, PersistentId = "LK5Hrlkflp5QrAxNt3FHgp")]
		public _VL_Skia_.Graphics.Skia.Group_P __p_LK8Bfflpod3NkTlGy0ERyq;

		/// <summary>
		/// Path direction for black outline rectangles.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", IsAutoGenerated = true, PersistentId = "BLDjayM37fWPT2WHUTVAU4", Name = "Direction")]
		public static SkiaSharp.SKPathDirection __v_BLDjayM37fWPT2WHUTVAU4 = VL.AppServices.CompilationHelper.Deserialize<SkiaSharp.SKPathDirection>(@"Clockwise", false, "FdvhOQsiIB4NKB1rujALP9", "BLDjayM37fWPT2WHUTVAU4");

		/// <summary>
		/// Base paint for the white outline Stroke node.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", IsAutoGenerated = true, PersistentId = "JeXdnuak6R9QXfoRwMzrJo", Name = "Input")]
		public static _VL_Skia_.Graphics.Skia.SkiaPaint_R __v_JeXdnuak6R9QXfoRwMzrJo = _VL_Skia_.Graphics.Skia.SkiaPaint_R.CreateDefault();

		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", Name = "Stroke", IsManaged = true, IsAutoGenerated = true, PersistentId = "DKAmyTPm7QzATpzW5gNO5Q")]
		public _VL_Skia_.Graphics.Skia.Paint.Stroke_P __p_DKHkrINk9DsMMfqX6iUU6N;

		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", IsAutoGenerated = true, PersistentId = "CI2giuPvP9NLtq5vFgxxbU", Name = "Join")]
		public static SkiaSharp.SKStrokeJoin __v_CI2giuPvP9NLtq5vFgxxbU = VL.AppServices.CompilationHelper.Deserialize<SkiaSharp.SKStrokeJoin>(@"Miter", false, "FdvhOQsiIB4NKB1rujALP9", "CI2giuPvP9NLtq5vFgxxbU");

		/// <summary>
		/// DrawPath node that renders the white outline path with the white stroke paint.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", Name = "DrawPath", IsManaged = true, IsAutoGenerated = true, PersistentId = "Tpc8L3LD1qAV5bzRKovtN5")]
		public _VL_Skia_.Graphics.Skia.Layers.DrawPath_P __p_Tpo4B6EP8fIM1glFVyvzF0;

		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", IsAutoGenerated = true, PersistentId = "BhIAoK6zrsmObXs4Fvk0Nm", Name = "Cap")]
		public static SkiaSharp.SKStrokeCap __v_BhIAoK6zrsmObXs4Fvk0Nm = VL.AppServices.CompilationHelper.Deserialize<SkiaSharp.SKStrokeCap>(@"Butt", false, "FdvhOQsiIB4NKB1rujALP9", "BhIAoK6zrsmObXs4Fvk0Nm");

		/// <summary>
		/// Group (Spectral) node merging the spread of white highlight layers.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", Name = "Group (Spectral)", IsManaged = true, IsAutoGenerated = true, PersistentId = "Pp3TipJrCdQE025ypnRRmx")]
		public _VL_Skia_.Graphics.Skia.Group_Spectral_P __p_Pp8ZxxPaXyMN360zjyZJtu;

		/// <summary>
		/// Base paint for the black outline Stroke node.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", IsAutoGenerated = true, PersistentId = "FfedvBdoVyjOskXX6V73nX", Name = "Input")]
		public static _VL_Skia_.Graphics.Skia.SkiaPaint_R __v_FfedvBdoVyjOskXX6V73nX = _VL_Skia_.Graphics.Skia.SkiaPaint_R.CreateDefault();

		/// <summary>
		/// Group node combining black highlights and black outlines.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", Name = "Group", IsManaged = true, IsAutoGenerated = true, PersistentId = "EntUylEnIYLM5Ut6v2k3eh")]
		public _VL_Skia_.Graphics.Skia.Group_P __p_EnnPxhViJJSO4On7q3u8tb;

		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", IsAutoGenerated = true, PersistentId = "OL319yMrmX5MKJc6EB1MFA", Name = "Join")]
		public static SkiaSharp.SKStrokeJoin __v_OL319yMrmX5MKJc6EB1MFA = VL.AppServices.CompilationHelper.Deserialize<SkiaSharp.SKStrokeJoin>(@"Miter", false, "FdvhOQsiIB4NKB1rujALP9", "OL319yMrmX5MKJc6EB1MFA");

		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", IsAutoGenerated = true, PersistentId = "PsN5tAEc7Z1NOroO4jVOjC", Name = "Cap")]
		public static SkiaSharp.SKStrokeCap __v_PsN5tAEc7Z1NOroO4jVOjC = VL.AppServices.CompilationHelper.Deserialize<SkiaSharp.SKStrokeCap>(@"Butt", false, "FdvhOQsiIB4NKB1rujALP9", "PsN5tAEc7Z1NOroO4jVOjC");

		/// <summary>
		/// Last committed input spread of the output group (five entries).
		/// </summary>
		[VL.AppServices.CompilerServices.Element(IsAutoGenerated = true)]
		public VL.Lib.Collections.Spread<VL.Skia.ILayer> __pin_group_Input_In_N9LN4SL65mJPT7umUR3l1L;

		/// <summary>
		/// Outer Group node whose layer becomes the Output pin.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", Name = "Group", IsManaged = true, IsAutoGenerated = true, PersistentId = "N9WR0TK90pCHV4dfLG9x1I")]
		public _VL_Skia_.Graphics.Skia.Group_P __p_N9LN4SL65mJPT7umUR3l1L;

		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", Name = "Stroke", IsManaged = true, IsAutoGenerated = true, PersistentId = "UB5E8sNgpaxHIxNca0jhJF")]
		public _VL_Skia_.Graphics.Skia.Paint.Stroke_P __p_UB2N5wNbgtrNXzHqo1uiED;

		/// <summary>
		/// DrawPath node that renders the black outline path with the black stroke paint.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", Name = "DrawPath", IsManaged = true, IsAutoGenerated = true, PersistentId = "Rhg1IhH0E1uWxGhJJzQUwK")]
		public _VL_Skia_.Graphics.Skia.Layers.DrawPath_P __p_Rht3FmK1W9xNrKlEZaBMyS;

		/// <summary>
		/// Group (Spectral) node merging the spread of black highlight layers.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", Name = "Group (Spectral)", IsManaged = true, IsAutoGenerated = true, PersistentId = "RIbKaxXVVG3QHggL7kjT25")]
		public _VL_Skia_.Graphics.Skia.Group_Spectral_P __p_RIkXwdSFZY7PSleP1czH64;

		/// <summary>
		/// Per-iteration slice held by the lifetime manager. Its single field carries the key state
		/// as an untyped object, which Update reads back with CompilationHelper.Restore.
		/// </summary>
		[System.Serializable]
		private sealed class __GngODuyMD72M94fIqamknT : System.IDisposable
		{
			[VL.AppServices.CompilerServices.Element(IsManaged = true, IsAutoGenerated = true)]
			public object __if_DX5bMs54o5JPdi4CFug6Ac;

			public __GngODuyMD72M94fIqamknT()
			{ }

			/// <summary>
			/// Copy constructor for immutable updates: it shares the stored key state rather than
			/// cloning it.
			/// </summary>
			public __GngODuyMD72M94fIqamknT(__GngODuyMD72M94fIqamknT other)
			{
				__if_DX5bMs54o5JPdi4CFug6Ac = other.__if_DX5bMs54o5JPdi4CFug6Ac;
			}

			/// <summary>
			/// Disposing a slice passes its key state to ShieldedDisposeForManagedFields.
			/// </summary>
			void System.IDisposable.Dispose()
			{
				VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__if_DX5bMs54o5JPdi4CFug6Ac);
			}
		}
		/// <summary>
		/// Per-key node pair, created on a slice's first visible call: a Rectangle (Bounds) node
		/// that draws the fill and a SetColor node that tints its paint.
		/// </summary>
		[System.Serializable]
		private sealed class __K33dYQciCQuPVP1DxS7D4d : System.IDisposable
		{
			[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", Name = "Rectangle (Bounds)", IsManaged = true, IsAutoGenerated = true, PersistentId = "MNEFKCRzfdkK9CRLiDVmSu")]
			public _VL_Skia_.Graphics.Skia.Layers.Rectangle_Bounds_C __p_MNRHMJMvtktO6FYCpRAaId;

			[VL.AppServices.CompilerServices.Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", Name = "SetColor", IsManaged = true, IsAutoGenerated = true, PersistentId = "Ng6cCYHLO9QIwyNR69kx2G")]
			public _VL_Skia_.Graphics.Skia.Paint.SetColor_P __p_Ng2rXZRSE4CPkwWP50rm4N;

			public __K33dYQciCQuPVP1DxS7D4d()
			{ }

			/// <summary>
			/// Shallow copy used before replacing node fields in an immutable context.
			/// </summary>
			public __K33dYQciCQuPVP1DxS7D4d(__K33dYQciCQuPVP1DxS7D4d other)
			{
				__p_MNRHMJMvtktO6FYCpRAaId = other.__p_MNRHMJMvtktO6FYCpRAaId;
				__p_Ng2rXZRSE4CPkwWP50rm4N = other.__p_Ng2rXZRSE4CPkwWP50rm4N;
			}

			/// <summary>
			/// Releases both nodes of this key.
			/// </summary>
			void System.IDisposable.Dispose()
			{
				VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_MNRHMJMvtktO6FYCpRAaId);
				VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_Ng2rXZRSE4CPkwWP50rm4N);
			}
		}
		/// <summary>
		/// Per-thread marker for the CreateDefault recursion guard. It is non-null only while
		/// CreateDefault is running on that thread.
		/// </summary>
		[ThreadStatic]
		static PlayPianoKeys_P __instanceBeingConstructed__;
		/// <summary>
		/// Releases the nine child nodes and then the loop state.
		/// </summary>
		public void Dispose()
		{
			try
			{
			}
			finally
			{
				VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_UB2N5wNbgtrNXzHqo1uiED);
				VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_Rht3FmK1W9xNrKlEZaBMyS);
				VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_RIkXwdSFZY7PSleP1czH64);
				VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_EnnPxhViJJSO4On7q3u8tb);
				VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_DKHkrINk9DsMMfqX6iUU6N);
				VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_Tpo4B6EP8fIM1glFVyvzF0);
				VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_Pp8ZxxPaXyMN360zjyZJtu);
				VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_LK8Bfflpod3NkTlGy0ERyq);
				VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_N9LN4SL65mJPT7umUR3l1L);
				VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__loop_HsdUGCgYbJ0O3reODvFBR9);
			}
		}

		/// <summary>
		/// Explicit interface path: if no app host is current, it makes this instance's host
		/// current for the duration, then runs the public Dispose.
		/// </summary>
		void System.IDisposable.Dispose()
		{
			using (var frame = __GetAppHost__().MakeCurrentIfNone())
			{
				Dispose();
			}
		}

		/// <summary>
		/// Leaves every field unset; Create or CreateDefault fills the child nodes before Update
		/// can use them.
		/// </summary>
		public PlayPianoKeys_P()
		{
		}

		/// <summary>
		/// Binds context and identity through the base class. Child nodes are added afterwards by
		/// __Create__ or __CreateDefault__.
		/// </summary>
		public PlayPianoKeys_P(VL.Core.NodeContext context, uint identity) : base(context, identity)
		{
		}

		/// <summary>
		/// Used for immutable updates: it copies every instance field by reference, so the copy
		/// shares child nodes with the original.
		/// </summary>
		public PlayPianoKeys_P(PlayPianoKeys_P other) : base(other)
		{
			__loop_HsdUGCgYbJ0O3reODvFBR9 = other.__loop_HsdUGCgYbJ0O3reODvFBR9;
			__p_Pp8ZxxPaXyMN360zjyZJtu = other.__p_Pp8ZxxPaXyMN360zjyZJtu;
			__p_DKHkrINk9DsMMfqX6iUU6N = other.__p_DKHkrINk9DsMMfqX6iUU6N;
			__p_Tpo4B6EP8fIM1glFVyvzF0 = other.__p_Tpo4B6EP8fIM1glFVyvzF0;
			__p_LK8Bfflpod3NkTlGy0ERyq = other.__p_LK8Bfflpod3NkTlGy0ERyq;
			__pin_group_Input_In_LK8Bfflpod3NkTlGy0ERyq = other.__pin_group_Input_In_LK8Bfflpod3NkTlGy0ERyq;
			__p_UB2N5wNbgtrNXzHqo1uiED = other.__p_UB2N5wNbgtrNXzHqo1uiED;
			__p_Rht3FmK1W9xNrKlEZaBMyS = other.__p_Rht3FmK1W9xNrKlEZaBMyS;
			__p_RIkXwdSFZY7PSleP1czH64 = other.__p_RIkXwdSFZY7PSleP1czH64;
			__p_EnnPxhViJJSO4On7q3u8tb = other.__p_EnnPxhViJJSO4On7q3u8tb;
			__pin_group_Input_In_EnnPxhViJJSO4On7q3u8tb = other.__pin_group_Input_In_EnnPxhViJJSO4On7q3u8tb;
			__p_N9LN4SL65mJPT7umUR3l1L = other.__p_N9LN4SL65mJPT7umUR3l1L;
			__pin_group_Input_In_N9LN4SL65mJPT7umUR3l1L = other.__pin_group_Input_In_N9LN4SL65mJPT7umUR3l1L;
		}

		/// <summary>
		/// Builds a variant from a dictionary of field values keyed by the same strings
		/// __ReadProperty__ uses. A key missing from the dictionary keeps the current value.
		/// </summary>
		protected override VL.Core.IVLObject __With__(IReadOnlyDictionary<string, object> values)
		{
			return __WITH__(
			VL.AppServices.CompilationHelper.GetValueOrExisting<VL.AppServices.CompilerServices.Intrinsics.LifetimeManager>
			(values, "__loop_HsdUGCgYbJ0O3reODvFBR9", ref __loop_HsdUGCgYbJ0O3reODvFBR9), 
			VL.AppServices.CompilationHelper.GetValueOrExisting<_VL_Skia_.Graphics.Skia.Group_Spectral_P>
			(values, "__p_Pp3TipJrCdQE025ypnRRmx", ref __p_Pp8ZxxPaXyMN360zjyZJtu), 
			VL.AppServices.CompilationHelper.GetValueOrExisting<_VL_Skia_.Graphics.Skia.Paint.Stroke_P>
			(values, "__p_DKAmyTPm7QzATpzW5gNO5Q", ref __p_DKHkrINk9DsMMfqX6iUU6N), 
			VL.AppServices.CompilationHelper.GetValueOrExisting<_VL_Skia_.Graphics.Skia.Layers.DrawPath_P>
			(values, "__p_Tpc8L3LD1qAV5bzRKovtN5", ref __p_Tpo4B6EP8fIM1glFVyvzF0), 
			VL.AppServices.CompilationHelper.GetValueOrExisting<_VL_Skia_.Graphics.Skia.Group_P>
			(values, "__p_LK5Hrlkflp5QrAxNt3FHgp", ref __p_LK8Bfflpod3NkTlGy0ERyq), 
			VL.AppServices.CompilationHelper.GetValueOrExisting<VL.Lib.Collections.Spread<VL.Skia.ILayer>>
			(values, "__pin_group_Input_In_LK5Hrlkflp5QrAxNt3FHgp", ref __pin_group_Input_In_LK8Bfflpod3NkTlGy0ERyq), 
			VL.AppServices.CompilationHelper.GetValueOrExisting<_VL_Skia_.Graphics.Skia.Paint.Stroke_P>
			(values, "__p_UB5E8sNgpaxHIxNca0jhJF", ref __p_UB2N5wNbgtrNXzHqo1uiED), 
			VL.AppServices.CompilationHelper.GetValueOrExisting<_VL_Skia_.Graphics.Skia.Layers.DrawPath_P>
			(values, "__p_Rhg1IhH0E1uWxGhJJzQUwK", ref __p_Rht3FmK1W9xNrKlEZaBMyS), 
			VL.AppServices.CompilationHelper.GetValueOrExisting<_VL_Skia_.Graphics.Skia.Group_Spectral_P>
			(values, "__p_RIbKaxXVVG3QHggL7kjT25", ref __p_RIkXwdSFZY7PSleP1czH64), 
			VL.AppServices.CompilationHelper.GetValueOrExisting<_VL_Skia_.Graphics.Skia.Group_P>
			(values, "__p_EntUylEnIYLM5Ut6v2k3eh", ref __p_EnnPxhViJJSO4On7q3u8tb), 
			VL.AppServices.CompilationHelper.GetValueOrExisting<VL.Lib.Collections.Spread<VL.Skia.ILayer>>
			(values, "__pin_group_Input_In_EntUylEnIYLM5Ut6v2k3eh", ref __pin_group_Input_In_EnnPxhViJJSO4On7q3u8tb), 
			VL.AppServices.CompilationHelper.GetValueOrExisting<_VL_Skia_.Graphics.Skia.Group_P>
			(values, "__p_N9WR0TK90pCHV4dfLG9x1I", ref __p_N9LN4SL65mJPT7umUR3l1L), 
			VL.AppServices.CompilationHelper.GetValueOrExisting<VL.Lib.Collections.Spread<VL.Skia.ILayer>>
			(values, "__pin_group_Input_In_N9WR0TK90pCHV4dfLG9x1I", ref __pin_group_Input_In_N9LN4SL65mJPT7umUR3l1L)
			);
		}

		/// <summary>
		/// Applies a full set of field values. In an immutable context it returns a copy only if
		/// some value differs and otherwise returns this; in a mutable context it overwrites the
		/// fields in place.
		/// </summary>
		internal PlayPianoKeys_P __WITH__(
			VL.AppServices.CompilerServices.Intrinsics.LifetimeManager __loop_HsdUGCgYbJ0O3reODvFBR9, 
			_VL_Skia_.Graphics.Skia.Group_Spectral_P __p_Pp8ZxxPaXyMN360zjyZJtu, 
			_VL_Skia_.Graphics.Skia.Paint.Stroke_P __p_DKHkrINk9DsMMfqX6iUU6N, 
			_VL_Skia_.Graphics.Skia.Layers.DrawPath_P __p_Tpo4B6EP8fIM1glFVyvzF0, 
			_VL_Skia_.Graphics.Skia.Group_P __p_LK8Bfflpod3NkTlGy0ERyq, 
			VL.Lib.Collections.Spread<VL.Skia.ILayer> __pin_group_Input_In_LK8Bfflpod3NkTlGy0ERyq, 
			_VL_Skia_.Graphics.Skia.Paint.Stroke_P __p_UB2N5wNbgtrNXzHqo1uiED, 
			_VL_Skia_.Graphics.Skia.Layers.DrawPath_P __p_Rht3FmK1W9xNrKlEZaBMyS, 
			_VL_Skia_.Graphics.Skia.Group_Spectral_P __p_RIkXwdSFZY7PSleP1czH64, 
			_VL_Skia_.Graphics.Skia.Group_P __p_EnnPxhViJJSO4On7q3u8tb, 
			VL.Lib.Collections.Spread<VL.Skia.ILayer> __pin_group_Input_In_EnnPxhViJJSO4On7q3u8tb, 
			_VL_Skia_.Graphics.Skia.Group_P __p_N9LN4SL65mJPT7umUR3l1L, 
			VL.Lib.Collections.Spread<VL.Skia.ILayer> __pin_group_Input_In_N9LN4SL65mJPT7umUR3l1L)
		{
			var _local_trampoline_context = this;
			if (__GetContext__().IsImmutable)
			{
				if (__loop_HsdUGCgYbJ0O3reODvFBR9 != this.__loop_HsdUGCgYbJ0O3reODvFBR9 || 
				!object.Equals(__p_Pp8ZxxPaXyMN360zjyZJtu, this.__p_Pp8ZxxPaXyMN360zjyZJtu) || 
				!object.Equals(__p_DKHkrINk9DsMMfqX6iUU6N, this.__p_DKHkrINk9DsMMfqX6iUU6N) || 
				!object.Equals(__p_Tpo4B6EP8fIM1glFVyvzF0, this.__p_Tpo4B6EP8fIM1glFVyvzF0) || 
				!object.Equals(__p_LK8Bfflpod3NkTlGy0ERyq, this.__p_LK8Bfflpod3NkTlGy0ERyq) ||
				 !object.Equals(__pin_group_Input_In_LK8Bfflpod3NkTlGy0ERyq, this.__pin_group_Input_In_LK8Bfflpod3NkTlGy0ERyq) || 
				!object.Equals(__p_UB2N5wNbgtrNXzHqo1uiED, this.__p_UB2N5wNbgtrNXzHqo1uiED) || 
				!object.Equals(__p_Rht3FmK1W9xNrKlEZaBMyS, this.__p_Rht3FmK1W9xNrKlEZaBMyS) || 
				!object.Equals(__p_RIkXwdSFZY7PSleP1czH64, this.__p_RIkXwdSFZY7PSleP1czH64) || 
				!object.Equals(__p_EnnPxhViJJSO4On7q3u8tb, this.__p_EnnPxhViJJSO4On7q3u8tb) || 
				!object.Equals(__pin_group_Input_In_EnnPxhViJJSO4On7q3u8tb, this.__pin_group_Input_In_EnnPxhViJJSO4On7q3u8tb) || 
				!object.Equals(__p_N9LN4SL65mJPT7umUR3l1L, this.__p_N9LN4SL65mJPT7umUR3l1L) || 
				!object.Equals(__pin_group_Input_In_N9LN4SL65mJPT7umUR3l1L, this.__pin_group_Input_In_N9LN4SL65mJPT7umUR3l1L))
				{
					var instance = new PlayPianoKeys_P(this);
					instance.__loop_HsdUGCgYbJ0O3reODvFBR9 = __loop_HsdUGCgYbJ0O3reODvFBR9;
					instance.__p_Pp8ZxxPaXyMN360zjyZJtu = __p_Pp8ZxxPaXyMN360zjyZJtu;
					instance.__p_DKHkrINk9DsMMfqX6iUU6N = __p_DKHkrINk9DsMMfqX6iUU6N;
					instance.__p_Tpo4B6EP8fIM1glFVyvzF0 = __p_Tpo4B6EP8fIM1glFVyvzF0;
					instance.__p_LK8Bfflpod3NkTlGy0ERyq = __p_LK8Bfflpod3NkTlGy0ERyq;
					instance.__pin_group_Input_In_LK8Bfflpod3NkTlGy0ERyq = __pin_group_Input_In_LK8Bfflpod3NkTlGy0ERyq;
					instance.__p_UB2N5wNbgtrNXzHqo1uiED = __p_UB2N5wNbgtrNXzHqo1uiED;
					instance.__p_Rht3FmK1W9xNrKlEZaBMyS = __p_Rht3FmK1W9xNrKlEZaBMyS;
					instance.__p_RIkXwdSFZY7PSleP1czH64 = __p_RIkXwdSFZY7PSleP1czH64;
					instance.__p_EnnPxhViJJSO4On7q3u8tb = __p_EnnPxhViJJSO4On7q3u8tb;
					instance.__pin_group_Input_In_EnnPxhViJJSO4On7q3u8tb = __pin_group_Input_In_EnnPxhViJJSO4On7q3u8tb;
					instance.__p_N9LN4SL65mJPT7umUR3l1L = __p_N9LN4SL65mJPT7umUR3l1L;
					instance.__pin_group_Input_In_N9LN4SL65mJPT7umUR3l1L = __pin_group_Input_In_N9LN4SL65mJPT7umUR3l1L;
					_local_trampoline_context = instance;
				}
			}
			else
			{
				this.__loop_HsdUGCgYbJ0O3reODvFBR9 = __loop_HsdUGCgYbJ0O3reODvFBR9;
				this.__p_Pp8ZxxPaXyMN360zjyZJtu = __p_Pp8ZxxPaXyMN360zjyZJtu;
				this.__p_DKHkrINk9DsMMfqX6iUU6N = __p_DKHkrINk9DsMMfqX6iUU6N;
				this.__p_Tpo4B6EP8fIM1glFVyvzF0 = __p_Tpo4B6EP8fIM1glFVyvzF0;
				this.__p_LK8Bfflpod3NkTlGy0ERyq = __p_LK8Bfflpod3NkTlGy0ERyq;
				this.__pin_group_Input_In_LK8Bfflpod3NkTlGy0ERyq = __pin_group_Input_In_LK8Bfflpod3NkTlGy0ERyq;
				this.__p_UB2N5wNbgtrNXzHqo1uiED = __p_UB2N5wNbgtrNXzHqo1uiED;
				this.__p_Rht3FmK1W9xNrKlEZaBMyS = __p_Rht3FmK1W9xNrKlEZaBMyS;
				this.__p_RIkXwdSFZY7PSleP1czH64 = __p_RIkXwdSFZY7PSleP1czH64;
				this.__p_EnnPxhViJJSO4On7q3u8tb = __p_EnnPxhViJJSO4On7q3u8tb;
				this.__pin_group_Input_In_EnnPxhViJJSO4On7q3u8tb = __pin_group_Input_In_EnnPxhViJJSO4On7q3u8tb;
				this.__p_N9LN4SL65mJPT7umUR3l1L = __p_N9LN4SL65mJPT7umUR3l1L;
				this.__pin_group_Input_In_N9LN4SL65mJPT7umUR3l1L = __pin_group_Input_In_N9LN4SL65mJPT7umUR3l1L;
			}
			return _local_trampoline_context;
		}

		/// <summary>
		/// Maps property keys to fields. Every key except the loop's uses the child node's
		/// persistent id rather than the field name, so these keys must match those in __With__.
		/// </summary>
		protected override object __ReadProperty__(string key)
		{
			if (key == "__loop_HsdUGCgYbJ0O3reODvFBR9") return __loop_HsdUGCgYbJ0O3reODvFBR9;
			if (key == "__p_Pp3TipJrCdQE025ypnRRmx") return __p_Pp8ZxxPaXyMN360zjyZJtu;
			if (key == "__p_DKAmyTPm7QzATpzW5gNO5Q") return __p_DKHkrINk9DsMMfqX6iUU6N;
			if (key == "__p_Tpc8L3LD1qAV5bzRKovtN5") return __p_Tpo4B6EP8fIM1glFVyvzF0;
			if (key == "__p_LK5Hrlkflp5QrAxNt3FHgp") return __p_LK8Bfflpod3NkTlGy0ERyq;
			if (key == "__pin_group_Input_In_LK5Hrlkflp5QrAxNt3FHgp") return __pin_group_Input_In_LK8Bfflpod3NkTlGy0ERyq;
			if (key == "__p_UB5E8sNgpaxHIxNca0jhJF") return __p_UB2N5wNbgtrNXzHqo1uiED;
			if (key == "__p_Rhg1IhH0E1uWxGhJJzQUwK") return __p_Rht3FmK1W9xNrKlEZaBMyS;
			if (key == "__p_RIbKaxXVVG3QHggL7kjT25") return __p_RIkXwdSFZY7PSleP1czH64;
			if (key == "__p_EntUylEnIYLM5Ut6v2k3eh") return __p_EnnPxhViJJSO4On7q3u8tb;
			if (key == "__pin_group_Input_In_EntUylEnIYLM5Ut6v2k3eh") return __pin_group_Input_In_EnnPxhViJJSO4On7q3u8tb;
			if (key == "__p_N9WR0TK90pCHV4dfLG9x1I") return __p_N9LN4SL65mJPT7umUR3l1L;
			if (key == "__pin_group_Input_In_N9WR0TK90pCHV4dfLG9x1I") return __pin_group_Input_In_N9LN4SL65mJPT7umUR3l1L;
			// An unknown key returns null.
			return null;
		}
	}
}
