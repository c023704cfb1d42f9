/*
 * Provides per-channel arithmetic, distance, hex and HTML string conversion, and HSV/HSL blending
 * for Xenko Color4 values. Most methods split a color into R, G, B and A floats with
 * ColorNodes.Split, process each channel on its own, and rebuild the color with ColorNodes.Join.
 * Generic helpers such as Max, Min, Abs and LerpCyclic get their float arithmetic from the private
 * __WITNESS__ struct. FromHex parses text inside two nested if-regions whose state objects,
 * If_55_1 and If_55_2, are fetched from or created for ImmutableManager instances. On malformed
 * hex input FromHex returns CreateDefault, so the default color is also the parse-failure color.
 */
#pragma warning disable 108 // new keyword hiding
#pragma warning disable 114 // new keyword hiding
namespace _CoreLibBasics_.Color.RGBA
{
    [VL.Core.ElementAttribute(TracingId = 23860)]
    [System.SerializableAttribute()]
    public static class _Operations_
    {
        /// <summary>
        /// Inverts the color with Color4.Negate, which gives 1 minus each channel, alpha included.
        /// When Preserve_Alpha_In is set, the original alpha is written back. Example: (0.2, 0.5,
        /// 1, 0.8) becomes (0.8, 0.5, 0, 0.2), and with alpha preserved it becomes (0.8, 0.5, 0,
        /// 0.8).
        /// </summary>
        public static Xenko.Core.Mathematics.Color4 Complement(Xenko.Core.Mathematics.Color4 Input_In, bool Preserve_Alpha_In)
        {
            Xenko.Core.Mathematics.Color4 _structured_selection = default(Xenko.Core.Mathematics.Color4);
            Xenko.Core.Mathematics.Color4.Negate(ref Input_In, out _structured_selection);
            Xenko.Core.Mathematics.Color4 _block_scope_selection = default(Xenko.Core.Mathematics.Color4);
            if (Preserve_Alpha_In)
            {
                // The alpha is read from Input_In, not from the negated copy, so the result keeps
                // the caller's opacity and not 1 minus it.
                float alpha = Input_In.A;
                _block_scope_selection = VL.Lib.Color.ColorNodes.SetAlpha(ref _structured_selection, alpha);
            }
            else
            {
                // Without preservation the fully negated color is returned, so an opaque input (A
                // = 1) comes back with A = 0.
                _block_scope_selection = _structured_selection;
            }
            return _block_scope_selection;
        }
        
        /// <summary>
        /// Returns opaque white. FromHex also returns this value for input of the wrong length or
        /// input that won't parse, so changing it changes that fallback too.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static Xenko.Core.Mathematics.Color4 CreateDefault()
        {
            Xenko.Core.Mathematics.Color4 Default_Out = Xenko.Core.Mathematics.Color4.White;
            return Default_Out;
        }
        /// <summary>
        /// Takes the square root of DistanceSquared, so the result is in the same scaled 0–255
        /// integer units and not in 0–1 color units. Example: pure red against black gives
        /// sqrt(162308), about 402.9.
        /// </summary>
        public static float Distance(Xenko.Core.Mathematics.Color4 Input_In, Xenko.Core.Mathematics.Color4 Input_2_In)
        {
            float _local_distance = DistanceSquared(Input_In, Input_2_In);
            float _block_scope_distance = VL.Lib.Primitive.Float32Extensions.Sqrt(_local_distance);
            return _block_scope_distance;
        }
        /// <summary>
        /// Computes a perceptually weighted squared RGB distance in integer arithmetic. Red and
        /// blue differences are weighted by the mean red level, and green differences are
        /// multiplied by 4. Alpha takes no part. Swapping the two inputs gives the same result,
        /// because each difference is squared and the mean red does not depend on order.
        /// </summary>
        public static float DistanceSquared(Xenko.Core.Mathematics.Color4 Input_In, Xenko.Core.Mathematics.Color4 Input_2_In)
        {
            // The explicit cast to Vector3 keeps only R, G and B, so two colors that differ only
            // in alpha have distance 0.
            Xenko.Core.Mathematics.Vector3 _block_scope_rgb = (Xenko.Core.Mathematics.Vector3)(Input_In);
            // The scale factor 255 maps channels in 0–1 onto the 0–255 byte range that the integer
            // weights below are tuned for.
            float _local_fRGBmax = (1f * 255);
            Xenko.Core.Mathematics.Vector3 _block_scope_scale = default(Xenko.Core.Mathematics.Vector3);
            VL.Lib.Mathematics.Vector3Nodes.Scale(ref _block_scope_rgb, out _block_scope_scale, _local_fRGBmax);
            float _fR = default(float);
            float _fG = default(float);
            float _fB = default(float);
            VL.Lib.Mathematics.Vector3Nodes.Vector(ref _block_scope_scale, out _fR, out _fG, out _fB);
            // Each scaled channel is converted to an int before any arithmetic, so sub-step
            // differences smaller than one 255th of a channel can vanish.
            int _block_scope_fR = VL.Lib.Primitive.IntegerConversions.ToInt32(_fR);
            Xenko.Core.Mathematics.Vector3 _block_scope_rgb_2 = (Xenko.Core.Mathematics.Vector3)(Input_2_In);
            float _local_fRGBmax_2 = (1f * 255);
            Xenko.Core.Mathematics.Vector3 _block_scope_scale_2 = default(Xenko.Core.Mathematics.Vector3);
            VL.Lib.Mathematics.Vector3Nodes.Scale(ref _block_scope_rgb_2, out _block_scope_scale_2, _local_fRGBmax_2);
            float _fR_2 = default(float);
            float _fG_2 = default(float);
            float _fB_2 = default(float);
            VL.Lib.Mathematics.Vector3Nodes.Vector(ref _block_scope_scale_2, out _fR_2, out _fG_2, out _fB_2);
            int _local_iR_2 = VL.Lib.Primitive.IntegerConversions.ToInt32(_fR_2);
            int _local_iR = _block_scope_fR;
            int _local_iOutA = _local_iR + _local_iR_2;
            int v_const = 1;
            // Shifting right by 1 halves the sum of the two reds with integer truncation. For
            // example, 255 + 0 gives 127.
            int _local_rMean = _local_iOutA >> v_const;
            int _local_fR = _block_scope_fR;
            int _local_fR_2 = _local_iR_2;
            int _local_dR = _local_fR - _local_fR_2;
            int _local_dRSquared = _local_dR * _local_dR;
            int v_const_2 = 512;
            // The red weight is 512 plus the mean red. For channels in 0–1 it runs from 512 to
            // 767, so a difference in red counts for more when both colors are reddish.
            int _local_rWeight = v_const_2 + _local_rMean;
            int _local_rWeighted = _local_dRSquared * _local_rWeight;
            int v_const_3 = 8;
            // Shifting right by 8 divides by 256 and drops the remainder. Example: red against
            // black gives 65025 × 639 = 41550975, and 41550975 >> 8 = 162308.
            int _local_rTerm = _local_rWeighted >> v_const_3;
            int _block_scope_fG = VL.Lib.Primitive.IntegerConversions.ToInt32(_fG);
            int _local_iG_2 = VL.Lib.Primitive.IntegerConversions.ToInt32(_fG_2);
            int _local_fG = _block_scope_fG;
            int _local_fG_2 = _local_iG_2;
            int _local_dG = _local_fG - _local_fG_2;
            int _local_dGSquared = _local_dG * _local_dG;
            int v_const_4 = 2;
            // Shifting left by 2 multiplies the squared green difference by 4, which gives green
            // the largest fixed weight of the three channels.
            int _local_gTerm = _local_dGSquared << v_const_4;
            int _local_rgSum = _local_rTerm + _local_gTerm;
            int _block_scope_fB = VL.Lib.Primitive.IntegerConversions.ToInt32(_fB);
            int _local_iB_2 = VL.Lib.Primitive.IntegerConversions.ToInt32(_fB_2);
            int _local_fB = _block_scope_fB;
            int _local_fB_2 = _local_iB_2;
            int _local_dB = _local_fB - _local_fB_2;
            int _local_dBSquared = _local_dB * _local_dB;
            int v_const_5 = 767;
            // The blue weight mirrors the red one, 767 minus the mean red, so the red and blue
            // weights always add up to 1279. Blue differences count for less as the colors get
            // redder.
            int _local_bWeight = v_const_5 - _local_rMean;
            int _local_bWeighted = _local_dBSquared * _local_bWeight;
            int v_const_6 = 8;
            int _local_bTerm = _local_bWeighted >> v_const_6;
            // For channels in 0–1, the largest product here is about 65025 × 767, roughly 50
            // million, which stays inside int range.
            int _block_scope_value = _local_rgSum + _local_bTerm;
            // The integer sum is returned as a float. The message string is never used in the
            // calculation.
            float _block_scope_Convert_Int32_2_Float = VL.Lib.Primitive.IntegerConversions.ToFloat32(_block_scope_value);
            string _documentation_string_0 = @"human perception optimized color distance from: http://www.compuphase.com/cmetric.htm";
            return _block_scope_Convert_Int32_2_Float;
        }
        /// <summary>
        /// Builds an eight-digit uppercase hex string from the four bytes that ToBgra outputs, two
        /// digits per byte, in the order the out parameters are named: R, G, B, then A.
        /// </summary>
        public static string ToHex(Xenko.Core.Mathematics.Color4 Color_In)
        {
            byte _block_scope_R = default(byte);
            byte _block_scope_G = default(byte);
            byte _block_scope_B = default(byte);
            byte _block_scope_A = default(byte);
            // ToBgra turns the float channels into bytes. The exact rounding and clamping of
            // out-of-range floats depends on that Xenko method.
            Color_In.ToBgra(out _block_scope_R, out _block_scope_G, out _block_scope_B, out _block_scope_A);
            bool _local_upperCase = true;
            string _block_scope_R_2_Hex = VL.Lib.Primitive.ByteNodes.ToHexString(_block_scope_R, _local_upperCase);
            bool _local_upperCase_2 = true;
            string _block_scope_G_2_Hex = VL.Lib.Primitive.ByteNodes.ToHexString(_block_scope_G, _local_upperCase_2);
            // The pairs are joined step by step: R+G first, then B, then A. Reordering these calls
            // changes the channel order in the string.
            string _local_rg = VL.Lib.Primitive.StringExtensions.Plus(_block_scope_R_2_Hex, _block_scope_G_2_Hex);
            bool _local_upperCase_3 = true;
            string _block_scope_B_2_Hex = VL.Lib.Primitive.ByteNodes.ToHexString(_block_scope_B, _local_upperCase_3);
            bool _local_upperCase_4 = true;
            string _block_scope_A_2_Hex = VL.Lib.Primitive.ByteNodes.ToHexString(_block_scope_A, _local_upperCase_4);
            string _local_a = VL.Lib.Primitive.StringExtensions.Plus(_local_rg, _block_scope_B_2_Hex);
            string _block_scope_a = VL.Lib.Primitive.StringExtensions.Plus(_local_a, _block_scope_A_2_Hex);
            return _block_scope_a;
        }

        /// <summary>
        /// Produces a "#RRGGBB" string with no alpha. The color is premultiplied first, so
        /// transparency darkens the emitted RGB. For example, half-transparent white comes out as a
        /// mid grey and not as white.
        /// </summary>
        public static string ToHTML(Xenko.Core.Mathematics.Color4 Color_In)
        {
            Xenko.Core.Mathematics.Color4 _block_scope_Color_2_PMAColor = default(Xenko.Core.Mathematics.Color4);
            // Premultiply multiplies R, G and B by alpha. A fully transparent color therefore
            // always gives black digits, whatever its RGB.
            VL.Lib.Color.ColorNodes.Premultiply(ref Color_In, out _block_scope_Color_2_PMAColor);
            byte _block_scope_Color_2_PMAColor_2_RGBA_R = default(byte);
            byte _block_scope_Color_2_PMAColor_2_RGBA_G = default(byte);
            byte _block_scope_Color_2_PMAColor_2_RGBA_B = default(byte);
            byte _block_scope_Color_2_PMAColor_2_RGBA_A = default(byte);
            // The alpha byte is produced here but is never added to the string, because HTML color
            // notation has only three pairs.
            _block_scope_Color_2_PMAColor.ToBgra(out _block_scope_Color_2_PMAColor_2_RGBA_R, out _block_scope_Color_2_PMAColor_2_RGBA_G, out _block_scope_Color_2_PMAColor_2_RGBA_B, out _block_scope_Color_2_PMAColor_2_RGBA_A);
            bool _local_upperCase = true;
            string _block_scope_Color_2_PMAColor_2_RGBA_G_2_Hex = VL.Lib.Primitive.ByteNodes.ToHexString(_block_scope_Color_2_PMAColor_2_RGBA_G, _local_upperCase);
            bool _local_upperCase_2 = true;
            string _block_scope_Color_2_PMAColor_2_RGBA_B_2_Hex = VL.Lib.Primitive.ByteNodes.ToHexString(_block_scope_Color_2_PMAColor_2_RGBA_B, _local_upperCase_2);
            // The string starts with "#" and then takes the red, green and blue hex pairs in that
            // order.
            string _local_hash = "#";
            bool _local_upperCase_3 = true;
            string _local_rHex = VL.Lib.Primitive.ByteNodes.ToHexString(_block_scope_Color_2_PMAColor_2_RGBA_R, _local_upperCase_3);
            string _local_hashR = VL.Lib.Primitive.StringExtensions.Plus(_local_hash, _local_rHex);
            string _local_hashRG = VL.Lib.Primitive.StringExtensions.Plus(_local_hashR, _block_scope_Color_2_PMAColor_2_RGBA_G_2_Hex);
            string _block_scope_html = VL.Lib.Primitive.StringExtensions.Plus(_local_hashRG, _block_scope_Color_2_PMAColor_2_RGBA_B_2_Hex);
            return _block_scope_html;
        }
        /// <summary>
        /// Converts both colors to HSV and interpolates from Input_In at Scalar 0 toward Input_2_In
        /// at Scalar 1. Hue goes through the cyclic lerp helper, and saturation, value and alpha
        /// use plain linear Lerp. The result is converted back to RGBA.
        /// </summary>
        public static Xenko.Core.Mathematics.Color4 LerpHSVA(Xenko.Core.Mathematics.Color4 Input_In, Xenko.Core.Mathematics.Color4 Input_2_In, float Scalar_In)
        {
            float _block_scope_Input_2_H = default(float);
            float _block_scope_Input_2_S = default(float);
            float _block_scope_Input_2_V = default(float);
            float _block_scope_Input_2_A = default(float);
            // The second input is converted first, but its hue is passed as the target of the lerp
            // below, so the call order does not change the direction.
            VL.Lib.ColorMath.ColorConversions.ToHSV(Input_2_In, out _block_scope_Input_2_H, out _block_scope_Input_2_S, out _block_scope_Input_2_V, out _block_scope_Input_2_A);
            float _block_scope_Input_2_H_2 = default(float);
            float _block_scope_Input_2_S_2 = default(float);
            float _block_scope_Input_2_V_2 = default(float);
            float _block_scope_Input_2_A_2 = default(float);
            VL.Lib.ColorMath.ColorConversions.ToHSV(Input_In, out _block_scope_Input_2_H_2, out _block_scope_Input_2_S_2, out _block_scope_Input_2_V_2, out _block_scope_Input_2_A_2);
            // Hue uses LerpCyclic with this class's witness and not plain Lerp, so its wrap-around
            // handling comes from that generic helper.
            float _block_scope_hue_noCyclic = _CoreLibBasics_.Math.Generic.Advanced._Operations_.LerpCyclic<__WITNESS__, float>(_block_scope_Input_2_H_2, _block_scope_Input_2_H, Scalar_In);
            float _block_scope_Input_2_S_3_Lerp = VL.Lib.Primitive.Float32Extensions.Lerp(_block_scope_Input_2_V_2, _block_scope_Input_2_V, Scalar_In);
            float _block_scope_Input_2_S_2_Lerp = VL.Lib.Primitive.Float32Extensions.Lerp(_block_scope_Input_2_S_2, _block_scope_Input_2_S, Scalar_In);
            float _block_scope_Input_2_A_Lerp = VL.Lib.Primitive.Float32Extensions.Lerp(_block_scope_Input_2_A_2, _block_scope_Input_2_A, Scalar_In);
            // FromHSV takes hue, saturation, value, alpha. The variable named S_3 holds the
            // interpolated value (V), and S_2 holds the saturation, so keep that mapping if you
            // rename them.
            Xenko.Core.Mathematics.Color4 _block_scope_rgba = VL.Lib.ColorMath.ColorConversions.FromHSV(_block_scope_hue_noCyclic, _block_scope_Input_2_S_2_Lerp, _block_scope_Input_2_S_3_Lerp, _block_scope_Input_2_A_Lerp);
            string _local_hueIsCyclic = "hue: cyclic";
            return _block_scope_rgba;
        }
        /// <summary>
        /// This is the HSL counterpart of LerpHSVA: interpolating from Input_In at Scalar 0 to
        /// Input_2_In at Scalar 1, with cyclic hue, linear saturation, lightness and alpha, and a
        /// conversion back through FromHSL.
        /// </summary>
        public static Xenko.Core.Mathematics.Color4 LerpHSLA(Xenko.Core.Mathematics.Color4 Input_In, Xenko.Core.Mathematics.Color4 Input_2_In, float Scalar_In)
        {
            float _block_scope_Input_2_H_2 = default(float);
            float _block_scope_Input_2_S = default(float);
            float _block_scope_Input_2_L = default(float);
            float _block_scope_Input_2_A = default(float);
            VL.Lib.ColorMath.ColorConversions.ToHSL(Input_In, out _block_scope_Input_2_H_2, out _block_scope_Input_2_S, out _block_scope_Input_2_L, out _block_scope_Input_2_A);
            float _block_scope_Input_2_H = default(float);
            float _block_scope_Input_2_S_2 = default(float);
            float _block_scope_Input_2_L_2 = default(float);
            float _block_scope_Input_2_A_2 = default(float);
            VL.Lib.ColorMath.ColorConversions.ToHSL(Input_2_In, out _block_scope_Input_2_H, out _block_scope_Input_2_S_2, out _block_scope_Input_2_L_2, out _block_scope_Input_2_A_2);
            // The first input's hue is the start value and the second input's hue is the end
            // value, the same direction as the other three channels below.
            float _block_scope_hue_noCyclic = _CoreLibBasics_.Math.Generic.Advanced._Operations_.LerpCyclic<__WITNESS__, float>(_block_scope_Input_2_H_2, _block_scope_Input_2_H, Scalar_In);
            float _block_scope_Input_2_S_Lerp = VL.Lib.Primitive.Float32Extensions.Lerp(_block_scope_Input_2_S, _block_scope_Input_2_S_2, Scalar_In);
            float _block_scope_Input_2_L_2_Lerp = VL.Lib.Primitive.Float32Extensions.Lerp(_block_scope_Input_2_L, _block_scope_Input_2_L_2, Scalar_In);
            float _block_scope_Input_2_A_Lerp = VL.Lib.Primitive.Float32Extensions.Lerp(_block_scope_Input_2_A, _block_scope_Input_2_A_2, Scalar_In);
            Xenko.Core.Mathematics.Color4 _block_scope_rgba = VL.Lib.ColorMath.ColorConversions.FromHSL(_block_scope_hue_noCyclic, _block_scope_Input_2_S_Lerp, _block_scope_Input_2_L_2_Lerp, _block_scope_Input_2_A_Lerp);
            string _local_hueIsCyclic = "hue: cyclic";
            return _block_scope_rgba;
        }
        /// <summary>
        /// Rounds every channel, alpha included, to a whole number. For colors in 0–1, each channel
        /// therefore becomes 0 or 1, for example (0.3, 0.7, 0.2, 0.9) becomes (0, 1, 0, 1). Values
        /// outside that range round to larger integers.
        /// </summary>
        public static Xenko.Core.Mathematics.Color4 Round(Xenko.Core.Mathematics.Color4 Input_In)
        {
            float _block_scope_R = default(float);
            float _block_scope_G = default(float);
            float _block_scope_B = default(float);
            float _block_scope_A = default(float);
            VL.Lib.Color.ColorNodes.Split(ref Input_In, out _block_scope_R, out _block_scope_G, out _block_scope_B, out _block_scope_A);
            int _block_scope_G_2 = VL.Lib.Primitive.Float32Extensions.Round(_block_scope_G);
            // The int produced by Round is widened back to float here before the channels are
            // rejoined.
            float _block_scope_Convert_Int32_2_Float = _block_scope_G_2;
            int _block_scope_R_2 = VL.Lib.Primitive.Float32Extensions.Round(_block_scope_R);
            float _block_scope_Convert_Int32_2_Float_2 = _block_scope_R_2;
            int _block_scope_B_2 = VL.Lib.Primitive.Float32Extensions.Round(_block_scope_B);
            float _block_scope_Convert_Int32_2_Float_2_2 = _block_scope_B_2;
            int _block_scope_A_2 = VL.Lib.Primitive.Float32Extensions.Round(_block_scope_A);
            float _block_scope_Convert_Int32_2_Float_2_2_2 = _block_scope_A_2;
            // Join receives R, G, B, A in that order, even though the rounding above ran in a
            // different order.
            Xenko.Core.Mathematics.Color4 _block_scope_structured_selection = VL.Lib.Color.ColorNodes.Join(_block_scope_Convert_Int32_2_Float_2, _block_scope_Convert_Int32_2_Float, _block_scope_Convert_Int32_2_Float_2_2, _block_scope_Convert_Int32_2_Float_2_2_2);
            return _block_scope_structured_selection;
        }
        /// <summary>
        /// Builds a color from the larger of each pair of channels, alpha included, using the
        /// generic range Max with the float witness.
        /// </summary>
        public static Xenko.Core.Mathematics.Color4 Max(Xenko.Core.Mathematics.Color4 Input_In, Xenko.Core.Mathematics.Color4 Input_2_In)
        {
            float _block_scope_Input_2_R = default(float);
            float _block_scope_Input_2_G = default(float);
            float _block_scope_Input_2_B = default(float);
            float _block_scope_Input_2_A = default(float);
            VL.Lib.Color.ColorNodes.Split(ref Input_2_In, out _block_scope_Input_2_R, out _block_scope_Input_2_G, out _block_scope_Input_2_B, out _block_scope_Input_2_A);
            float _block_scope_Input_R = default(float);
            float _block_scope_Input_G = default(float);
            float _block_scope_Input_B = default(float);
            float _block_scope_Input_A = default(float);
            VL.Lib.Color.ColorNodes.Split(ref Input_In, out _block_scope_Input_R, out _block_scope_Input_G, out _block_scope_Input_B, out _block_scope_Input_A);
            // The local names do not match their channels: _block_scope_B_2 holds the G maximum
            // and _block_scope_G holds the B maximum. The Join call below still passes them in R,
            // G, B, A order.
            float _block_scope_R = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Max<__WITNESS__, float>(_block_scope_Input_R, _block_scope_Input_2_R);
            float _block_scope_Range_3_Max = _block_scope_R;
            float _block_scope_B_2 = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Max<__WITNESS__, float>(_block_scope_Input_G, _block_scope_Input_2_G);
            float _block_scope_Range_3_Max_2 = _block_scope_B_2;
            float _block_scope_G = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Max<__WITNESS__, float>(_block_scope_Input_B, _block_scope_Input_2_B);
            float _block_scope_Range_3_Max_2_2 = _block_scope_G;
            float _block_scope_structured_selection_2 = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Max<__WITNESS__, float>(_block_scope_Input_A, _block_scope_Input_2_A);
            float _block_scope_Range_3_Max_A = _block_scope_structured_selection_2;
            Xenko.Core.Mathematics.Color4 _block_scope_structured_selection = VL.Lib.Color.ColorNodes.Join(_block_scope_Range_3_Max, _block_scope_Range_3_Max_2, _block_scope_Range_3_Max_2_2, _block_scope_Range_3_Max_A);
            return _block_scope_structured_selection;
        }
        /// <summary>
        /// Builds a color from the smaller of each pair of channels, alpha included, using the
        /// generic range Min with the float witness.
        /// </summary>
        public static Xenko.Core.Mathematics.Color4 Min(Xenko.Core.Mathematics.Color4 Input_In, Xenko.Core.Mathematics.Color4 Input_2_In)
        {
            float _block_scope_Input_2_R = default(float);
            float _block_scope_Input_2_G = default(float);
            float _block_scope_Input_2_B = default(float);
            float _block_scope_Input_2_A = default(float);
            VL.Lib.Color.ColorNodes.Split(ref Input_2_In, out _block_scope_Input_2_R, out _block_scope_Input_2_G, out _block_scope_Input_2_B, out _block_scope_Input_2_A);
            float _block_scope_Input_R = default(float);
            float _block_scope_Input_G = default(float);
            float _block_scope_Input_B = default(float);
            float _block_scope_Input_A = default(float);
            VL.Lib.Color.ColorNodes.Split(ref Input_In, out _block_scope_Input_R, out _block_scope_Input_G, out _block_scope_Input_B, out _block_scope_Input_A);
            // The minimums are computed in A, B, G, R order. The Join call below reorders them to
            // R, G, B, A.
            float _block_scope_A = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Min<__WITNESS__, float>(_block_scope_Input_A, _block_scope_Input_2_A);
            float _block_scope_Range_3_Min = _block_scope_A;
            float _block_scope_B_2 = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Min<__WITNESS__, float>(_block_scope_Input_B, _block_scope_Input_2_B);
            float _block_scope_Range_3_Min_2 = _block_scope_B_2;
            float _block_scope_G = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Min<__WITNESS__, float>(_block_scope_Input_G, _block_scope_Input_2_G);
            float _block_scope_Range_3_Min_2_2 = _block_scope_G;
            float _block_scope_structured_selection_2 = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Min<__WITNESS__, float>(_block_scope_Input_R, _block_scope_Input_2_R);
            float _block_scope_Range_3_Min_R = _block_scope_structured_selection_2;
            Xenko.Core.Mathematics.Color4 _block_scope_structured_selection = VL.Lib.Color.ColorNodes.Join(_block_scope_Range_3_Min_R, _block_scope_Range_3_Min_2_2, _block_scope_Range_3_Min_2, _block_scope_Range_3_Min);
            return _block_scope_structured_selection;
        }
        /// <summary>
        /// Takes the absolute value of each channel through the generic Abs helper. For example,
        /// (-0.5, 0.2, -1, 1) becomes (0.5, 0.2, 1, 1).
        /// </summary>
        public static Xenko.Core.Mathematics.Color4 Abs(Xenko.Core.Mathematics.Color4 Input_In)
        {
            float _block_scope_R = default(float);
            float _block_scope_G = default(float);
            float _block_scope_B = default(float);
            float _block_scope_A = default(float);
            VL.Lib.Color.ColorNodes.Split(ref Input_In, out _block_scope_R, out _block_scope_G, out _block_scope_B, out _block_scope_A);
            float _block_scope_R_2_Abs = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Abs<__WITNESS__, float>(_block_scope_R);
            float _local_absR = _block_scope_R_2_Abs;
            float _block_scope_G_2_Abs = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Abs<__WITNESS__, float>(_block_scope_G);
            float _local_absG = _block_scope_G_2_Abs;
            float _block_scope_B_2_Abs = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Abs<__WITNESS__, float>(_block_scope_B);
            float _local_absB = _block_scope_B_2_Abs;
            float _block_scope_A_2_Abs = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Abs<__WITNESS__, float>(_block_scope_A);
            float _local_absA = _block_scope_A_2_Abs;
            Xenko.Core.Mathematics.Color4 _block_scope_structured_selection = VL.Lib.Color.ColorNodes.Join(_local_absR, _local_absG, _local_absB, _local_absA);
            return _block_scope_structured_selection;
        }
        /// <summary>
        /// Divides the first color by the second one channel at a time, alpha included. Under IEEE
        /// float rules, a zero channel in the divisor gives positive or negative infinity, or NaN
        /// when the dividend is also 0. Nothing guards against that.
        /// </summary>
        public static Xenko.Core.Mathematics.Color4 OperatorDivide(Xenko.Core.Mathematics.Color4 Input_In, Xenko.Core.Mathematics.Color4 Input_2_In)
        {
            float _block_scope_Input_R = default(float);
            float _block_scope_Input_G = default(float);
            float _block_scope_Input_B = default(float);
            float _block_scope_Input_A = default(float);
            VL.Lib.Color.ColorNodes.Split(ref Input_In, out _block_scope_Input_R, out _block_scope_Input_G, out _block_scope_Input_B, out _block_scope_Input_A);
            float _block_scope_Input_2_R = default(float);
            float _block_scope_Input_2_G = default(float);
            float _block_scope_Input_2_B = default(float);
            float _block_scope_Input_2_A = default(float);
            VL.Lib.Color.ColorNodes.Split(ref Input_2_In, out _block_scope_Input_2_R, out _block_scope_Input_2_G, out _block_scope_Input_2_B, out _block_scope_Input_2_A);
            // G is computed first, then R, B and A. Join below restores R, G, B, A order.
            float _block_scope_b = (float)(_block_scope_Input_G) / _block_scope_Input_2_G;
            float _local_G = _block_scope_b;
            float _block_scope_r = (float)(_block_scope_Input_R) / _block_scope_Input_2_R;
            float _local_R = _block_scope_r;
            float _block_scope_R_2 = (float)(_block_scope_Input_B) / _block_scope_Input_2_B;
            float _local_B = _block_scope_R_2;
            float _block_scope_R_3 = (float)(_block_scope_Input_A) / _block_scope_Input_2_A;
            float _local_A = _block_scope_R_3;
            Xenko.Core.Mathematics.Color4 _block_scope_structured_selection = VL.Lib.Color.ColorNodes.Join(_local_R, _local_G, _local_B, _local_A);
            return _block_scope_structured_selection;
        }
        
        /// <summary>
        /// Parses "RRGGBB" or "RRGGBBAA" text, with or without a "#", into a Color4 with channels
        /// in 0–1. Six-digit input gets alpha 255 (opaque). Any other length, or any pair that
        /// fails to parse, returns CreateDefault.
        /// </summary>
        public static Xenko.Core.Mathematics.Color4 FromHex(string Hex_In)
        {
            string _local_soup = "#";
            string _local_soup_2 = "";
            // The "#" is removed before the length check, so "#FF8000" counts as 6 characters.
            string _local_text_without_Hashtag = _CoreLibBasics_.Primitive.String._Operations_.Replace(Hex_In, _local_soup, _local_soup_2);
            // The text is uppercased with the invariant culture before the pairs are parsed.
            string _local_string = _local_text_without_Hashtag.ToUpperInvariant();
            int _block_scope_Length = _local_string.Length;
            int _local_v6 = 8;
            bool _block_scope_Length_2_8_EQ_ = _block_scope_Length == _local_v6;
            int _local_v6_2 = 6;
            bool _block_scope_Length_2_6_EQ_ = _block_scope_Length == _local_v6_2;
            // Only lengths 8 and 6 are accepted. For example, a 3-digit shorthand such as "F80"
            // goes straight to the default color.
            bool _local_OR = _block_scope_Length_2_8_EQ_ || _block_scope_Length_2_6_EQ_;
            // The if-region state comes from the default ImmutableManager. The updated managers
            // are assigned only to locals in this method.
            VL.Lib.Primitive.IfRegion.ImmutableManager<If_55_1> _shared_manager = VL.Lib.Primitive.IfRegion.ImmutableManager<If_55_1>.Default;
            VL.Lib.Primitive.IfRegion.ImmutableManager<If_55_1> _shared_manager_2 = _shared_manager;
            Xenko.Core.Mathematics.Color4 _block_scope_if = default(Xenko.Core.Mathematics.Color4);
            if (_local_OR)
            {
                If_55_1 @if = null;
                // When the manager has no stored state, a new If_55_1 is created that carries the
                // default manager for the inner region.
                if (!_shared_manager_2.GetState(out @if))
                {
                    @if = new If_55_1(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), VL.Lib.Primitive.IfRegion.ImmutableManager<If_55_2>.Default);
                }
                int v2 = 2;
                int _local_0 = 0;
                // Pairs are taken at offsets 0, 2 and 4 for R, G and B. Both accepted lengths are
                // at least 6, so these Substring calls stay in range.
                string _block_scope_Hex_2_ByteHexPair = _local_string.Substring(_local_0, v2);
                byte _block_scope_Byte_3_Out;
                bool _block_scope_Try_Parse_Hex = _CoreLibBasics_.Primitive.Byte.Advanced._Operations_.TryParse_Hex(_block_scope_Hex_2_ByteHexPair, out _block_scope_Byte_3_Out);
                bool _local_ok_1 = _block_scope_Try_Parse_Hex;
                byte _local_Byte_3_Out_r = _block_scope_Byte_3_Out;
                int _local_4 = 4;
                string _block_scope_Hex_2_ByteHexPair2 = _local_string.Substring(_local_4, v2);
                int _local_2 = 2;
                string _block_scope_Hex_2_ByteHexPairG = _local_string.Substring(_local_2, v2);
                byte _byte_Out = default(byte);
                bool _block_scope_Try_Parse_Hex_G = _CoreLibBasics_.Primitive.Byte.Advanced._Operations_.TryParse_Hex(_block_scope_Hex_2_ByteHexPairG, out _byte_Out);
                bool _local_Success_G = _block_scope_Try_Parse_Hex_G;
                // The success flags are chained with &&, so a failure in any one pair makes
                // _local_ok false and the color falls back to the default.
                bool _local_ok_2 = _local_ok_1 && _local_Success_G;
                byte _local_Byte_3_Out_2_g = _byte_Out;
                byte _byte_Out_2 = default(byte);
                bool _block_scope_Try_Parse_Hex_B = _CoreLibBasics_.Primitive.Byte.Advanced._Operations_.TryParse_Hex(_block_scope_Hex_2_ByteHexPair2, out _byte_Out_2);
                bool _local_Success_B = _block_scope_Try_Parse_Hex_B;
                bool _local_ok_2_2 = _local_ok_2 && _local_Success_B;
                byte _local_Byte_3_Out_2_b = _byte_Out_2;
                VL.Lib.Primitive.IfRegion.ImmutableManager<If_55_2> _shared_manager_3 = @if.@__slot_SnGQDMhj2mHM7OZtZrI415;
                int v6 = 6;
                bool _local_v6_5 = true;
                byte _local_v6_6 = 255;
                bool _local_ok_3 = default(bool);
                byte _local_ok_3_Default_1 = default(byte);
                // Only 8-character input has an alpha pair at offset 6. Otherwise alpha is treated
                // as parsed and set to 255, which is opaque.
                if (_block_scope_Length_2_8_EQ_)
                {
                    string _block_scope_Hex_2_ByteHexPairA = _local_string.Substring(v6, v2);
                    byte _byte_Out_3 = default(byte);
                    bool _block_scope_Try_Parse_Hex_A = _CoreLibBasics_.Primitive.Byte.Advanced._Operations_.TryParse_Hex(_block_scope_Hex_2_ByteHexPairA, out _byte_Out_3);
                    _local_ok_3 = _block_scope_Try_Parse_Hex_A;
                    _local_ok_3_Default_1 = _byte_Out_3;
                }
                else
                {
                    _local_ok_3 = _local_v6_5;
                    _local_ok_3_Default_1 = _local_v6_6;
                }
                // ok needs all three RGB pairs plus the alpha step to succeed.
                bool _local_ok = _local_ok_2_2 && _local_ok_3;
                float _local_r = (float)(_local_Byte_3_Out_r);
                float _local_g = (float)(_local_Byte_3_Out_2_g);
                float _local_b = (float)(_local_Byte_3_Out_2_b);
                float _local_a = (float)(_local_ok_3_Default_1);
                VL.Lib.Primitive.IfRegion.ImmutableManager<If_55_2> _shared_manager_4 = _shared_manager_3;
                Xenko.Core.Mathematics.Color4 _block_scope_if_2 = default(Xenko.Core.Mathematics.Color4);
                if (_local_ok)
                {
                    If_55_2 @if_2 = null;
                    if (!_shared_manager_4.GetState(out @if_2))
                    {
                        @if_2 = new If_55_2(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity());
                    }
                    Xenko.Core.Mathematics.Vector4 _local_rgba = new Xenko.Core.Mathematics.Vector4(_local_r, _local_g, _local_b, _local_a);
                    float _local_t = 255f;
                    Xenko.Core.Mathematics.Vector4 _block_scope_Vector_Divide_Scalar = default(Xenko.Core.Mathematics.Vector4);
                    // Dividing the byte values by 255 maps them into 0–1. Example: "FF8000" gives
                    // (255, 128, 0, 255) and then (1, about 0.502, 0, 1).
                    VL.Lib.Mathematics.Vector4Nodes.DivScale(ref _local_rgba, out _block_scope_Vector_Divide_Scalar, _local_t);
                    Xenko.Core.Mathematics.Color4 _block_scope_structured_selection = new Xenko.Core.Mathematics.Color4(_block_scope_Vector_Divide_Scalar);
                    _block_scope_if_2 = _block_scope_structured_selection;
                    // The inner manager is updated with the inner state object, which is then
                    // passed into the outer state through __With__ below.
                    _shared_manager_4 = _shared_manager_4.Update(@if_2);
                }
                else
                {
                    // A parse failure on any pair returns white (CreateDefault), not a partly
                    // parsed color.
                    _block_scope_if_2 = CreateDefault();
                }
                _block_scope_if = _block_scope_if_2;
                // __With__ returns a changed If_55_1 only when the inner manager instance differs,
                // and the outer manager is then updated with it.
                _shared_manager_2 = _shared_manager_2.Update(@if.__With__(_shared_manager_4));
            }
            else
            {
                // Input of the wrong length skips all parsing and returns the default color.
                _block_scope_if = CreateDefault();
            }
            return _block_scope_if;
        }
        
        /// <summary>
        /// Holds the state of FromHex's outer if-region. Its only per-instance data is the manager
        /// for the inner region. The static fields hold the same constants that FromHex uses
        /// inline.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 59165, IsImmutable = true)]
        [System.SerializableAttribute()]
        public class If_55_1 : VL.Core.VLObject, System.IDisposable
        {
            [VL.Core.ElementAttribute(TracingId = 59170, PersistentId = "L2BClk2NKSRP9fgP7psh7Z")]
            public static int __slot_L2BClk2NKSRP9fgP7psh7Z = 2;
            
            [VL.Core.ElementAttribute(TracingId = 59171, PersistentId = "K32y5w8hORBLHHpvalA8Y9")]
            public static int __slot_K32y5w8hORBLHHpvalA8Y9 = 2;
            
            [VL.Core.ElementAttribute(TracingId = 59172, PersistentId = "K8rDQmjk2KzQL5nwZUd0HF")]
            public static int __slot_K8rDQmjk2KzQL5nwZUd0HF = 4;
            
            [VL.Core.ElementAttribute(TracingId = 59173, PersistentId = "AqHakYGlsWLLHs0jyyARvM")]
            public static int __slot_AqHakYGlsWLLHs0jyyARvM = 6;
            
            [VL.Core.ElementAttribute(TracingId = 59248, PersistentId = "H4Jl5SsOEJ7MM9AbhROTNC")]
            public static bool __slot_H4Jl5SsOEJ7MM9AbhROTNC = true;
            
            [VL.Core.ElementAttribute(TracingId = 59249, PersistentId = "DS15fLXTBSpOSLiEAbnncp")]
            public static byte __slot_DS15fLXTBSpOSLiEAbnncp = 255;
            
            /// <summary>
            /// Manager for the inner region's If_55_2 state. FromHex reads it, updates it and
            /// writes it back through __With__, and Dispose releases it.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 59207, PersistentId = "SnGQDMhj2mHM7OZtZrI415", IsManaged = true, IsAutoGenerated = true)]
            public VL.Lib.Primitive.IfRegion.ImmutableManager<_CoreLibBasics_.Color.RGBA._Operations_.If_55_2> __slot_SnGQDMhj2mHM7OZtZrI415;
            
            /// <summary>
            /// The context is forced to immutable, so __With__ on instances built here takes the
            /// copy-on-change branch.
            /// </summary>
            public If_55_1(VL.Core.NodeContext context, uint identity, VL.Lib.Primitive.IfRegion.ImmutableManager<_CoreLibBasics_.Color.RGBA._Operations_.If_55_2> __slot_SnGQDMhj2mHM7OZtZrI415) : 
                    base(context.WithIsImmutable(true), identity)
            {
                this.__slot_SnGQDMhj2mHM7OZtZrI415 = __slot_SnGQDMhj2mHM7OZtZrI415;
            }
            
            /// <summary>
            /// Replaces the inner-region manager. In an immutable context it returns this when the
            /// same manager instance is passed in, and a new If_55_1 with the same context and
            /// identity otherwise. In a mutable context it assigns the field in place.
            /// </summary>
            public _CoreLibBasics_.Color.RGBA._Operations_.If_55_1 __With__(VL.Lib.Primitive.IfRegion.ImmutableManager<_CoreLibBasics_.Color.RGBA._Operations_.If_55_2> __slot_SnGQDMhj2mHM7OZtZrI415)
            {
                if (this.Context.IsImmutable)
                {
                    // The comparison casts both sides to object, so it checks reference identity
                    // and not value equality. An equal but separate manager still produces a new
                    // instance.
                    return ((object)__slot_SnGQDMhj2mHM7OZtZrI415 != (object)this.__slot_SnGQDMhj2mHM7OZtZrI415) ? new _CoreLibBasics_.Color.RGBA._Operations_.If_55_1(Context, Identity, __slot_SnGQDMhj2mHM7OZtZrI415) : this;
                }
                else
                {
                    this.__slot_SnGQDMhj2mHM7OZtZrI415 = __slot_SnGQDMhj2mHM7OZtZrI415;
                    return this;
                }
            }
            
            /// <summary>
            /// Disposing the outer state forwards disposal to its inner-region manager through
            /// SafeDispose.
            /// </summary>
            void System.IDisposable.Dispose()
            {
                VL.Core.CompilationHelper.SafeDispose((System.IDisposable)this.__slot_SnGQDMhj2mHM7OZtZrI415);
            }
        }
        
        /// <summary>
        /// Holds the state of FromHex's inner if-region. It has no per-instance fields, only a
        /// static copy of the 255 divisor.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 59207, IsImmutable = true)]
        [System.SerializableAttribute()]
        public class If_55_2 : VL.Core.VLObject
        {
            [VL.Core.ElementAttribute(TracingId = 59212, PersistentId = "MQDrmX6CRFaPQRwsLFIFrS")]
            public static float __slot_MQDrmX6CRFaPQRwsLFIFrS = 255f;
            
            public If_55_2(VL.Core.NodeContext context, uint identity) : 
                    base(context.WithIsImmutable(true), identity)
            {
            }
            
            /// <summary>
            /// Both branches return the same instance, since there is no slot to replace.
            /// </summary>
            public _CoreLibBasics_.Color.RGBA._Operations_.If_55_2 __With__()
            {
                return this.Context.IsImmutable ? this : this;
            }
        }
        
        /// <summary>
        /// Supplies float arithmetic for the generic helpers this class calls with it: LerpCyclic,
        /// Abs, Max and Min. Each member forwards to plain float operators or to VL.Lib
        /// Float32Extensions.
        /// </summary>
        private struct __WITNESS__ : _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorPlus<float>, _CoreLibBasics_.Math.Adaptive.IAdaptiveLerp<float>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<float>, _CoreLibBasics_.Math.Adaptive.IAdaptiveFracSawtooth<float>, _CoreLibBasics_.Math.Adaptive.IAdaptiveSubtractCyclic<float>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOne<float>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMulitply_Scale<float>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus<float>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorGreater<float>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorLess<float>
        {
            public float OperatorPlus(float Input, float Input_2)
            {
                float _block_scope_sum = Input + Input_2;
                return _block_scope_sum;
            }
            /// <summary>
            /// Linear interpolation through Float32Extensions.Lerp. The same call is used directly
            /// for the non-hue channels in LerpHSVA and LerpHSLA.
            /// </summary>
            public float Lerp(float Input, float Input_2, float Scalar)
            {
                float _block_scope_lerp = VL.Lib.Primitive.Float32Extensions.Lerp(Input, Input_2, Scalar);
                return _block_scope_lerp;
            }
            public void CreateDefault(out float Output)
            {
                // DEFAULT for float gives the language default, 0.
                float _block_scope_default = VL.Core.CompilationHelper.DEFAULT<float>();
                Output = _block_scope_default;
            }
            /// <summary>
            /// Returns the whole part as the int result and the fractional part through the out
            /// parameter, both computed by Float32Extensions.FracSawtooth.
            /// </summary>
            public int FracSawtooth(float Input, out float Fractional_Part)
            {
                int _block_scope_whole = default(int);
                float _block_scope_fraction = default(float);
                VL.Lib.Primitive.Float32Extensions.FracSawtooth(Input, out _block_scope_whole, out _block_scope_fraction);
                Fractional_Part = _block_scope_fraction;
                return _block_scope_whole;
            }
            /// <summary>
            /// Calls the generic SubtractCyclic with this same witness type, so its cyclic
            /// difference is built from the other float members here.
            /// </summary>
            public float SubtractCyclic(float Input, float Input_2)
            {
                float _block_scope_difference = _CoreLibBasics_.Math.Generic.Advanced._Operations_.SubtractCyclic<__WITNESS__, float>(Input, Input_2);
                return _block_scope_difference;
            }
            public void One(out float One)
            {
                // One reads the Float32Extensions.One constant.
                float _block_scope_one = VL.Lib.Primitive.Float32Extensions.One;
                One = _block_scope_one;
            }
            public float OperatorMulitply_Scale(float Input, float Scalar)
            {
                // Scaling is done by Float32Extensions.Scale, taking the input and the scalar.
                float _block_scope_scaled = VL.Lib.Primitive.Float32Extensions.Scale(Input, Scalar);
                return _block_scope_scaled;
            }
            public float OperatorMinus(float Input, float Input_2)
            {
                float _block_scope_difference = Input - Input_2;
                return _block_scope_difference;
            }
            public bool OperatorGreater(float Input, float Input_2)
            {
                // Greater and Less are plain float comparisons. Any comparison with NaN returns
                // false, which the generic Max, Min and Abs inherit.
                bool _block_scope_greater = Input > Input_2;
                return _block_scope_greater;
            }
            public bool OperatorLess(float Input, float Input_2)
            {
                bool _block_scope_less = Input < Input_2;
                return _block_scope_less;
            }
        }
    }
}
