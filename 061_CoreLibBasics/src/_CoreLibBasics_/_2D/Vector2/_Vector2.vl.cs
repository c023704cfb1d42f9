/*
 * Per-axis operations on Xenko Vector2 values. Most methods split their inputs into X and Y floats
 * with Vector2Nodes.Vector, work on each axis separately, and build a new Vector2, a Vector3 or a
 * single bool. The comparison methods give 1 or 0 per axis instead of a bool, while All, Any and
 * IsNaN reduce both axes to one bool. Per-axis math that is not written inline goes to generic
 * float helpers in Math.Generic.Advanced and Math.Ranges.Generic.Advanced, which take the nested
 * __WITNESS__ struct as their first type argument. No method keeps state, so they can be called in
 * any order.
 */
namespace _CoreLibBasics_._2D.Vector2
{


    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860)]
    public static partial class _Operations_
    {
        /// <summary>
        /// Returns 1 on each axis where the two inputs differ and 0 where they match. The test is
        /// !(a == b), so a NaN on either side counts as different: (NaN,2) against (NaN,2) gives
        /// (1,0).
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector2 NE_Component(global::Xenko.Core.Mathematics.Vector2 Input_In, global::Xenko.Core.Mathematics.Vector2 Input_2_In)
        {
            float c;
            float s;

            // Vector2Nodes.Vector splits a Vector2 into its X and Y floats, in that order.
            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            float x;
            float y;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_2_In, out x, out y);
            global::System.Boolean @as = ! (c == x);
            // Convert.ToSingle turns true into 1 and false into 0.
            float by = global::System.Convert.ToSingle(@as);
            global::System.Boolean @do = ! (s == y);
            float @if = global::System.Convert.ToSingle(@do);
            global::Xenko.Core.Mathematics.Vector2 @in = new global::Xenko.Core.Mathematics.Vector2(by, @if);
            return @in;
        }

        /// <summary>
        /// Gives 1 on each axis where Input_In is strictly less than Input_2_In, else 0. Input_2_In
        /// is split first into c and s, so the tests read x &lt; c and y &lt; s. For example, (1,5)
        /// against (3,5) gives (1,0). A NaN on either side gives 0 for that axis.
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector2 OperatorLess_Component(global::Xenko.Core.Mathematics.Vector2 Input_In, global::Xenko.Core.Mathematics.Vector2 Input_2_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_2_In, out c, out s);
            float x;
            float y;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out x, out y);
            global::System.Boolean @as = x < c;
            float by = global::System.Convert.ToSingle(@as);
            global::System.Boolean @do = y < s;
            float @if = global::System.Convert.ToSingle(@do);
            global::Xenko.Core.Mathematics.Vector2 @in = new global::Xenko.Core.Mathematics.Vector2(by, @if);
            return @in;
        }

        /// <summary>
        /// Despite the name, this tests less-than-or-equal on each axis, so (1,5) against (3,5)
        /// gives (1,1). A NaN on either side gives 0 for that axis.
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector2 OperatorLessThan_Component(global::Xenko.Core.Mathematics.Vector2 Input_In, global::Xenko.Core.Mathematics.Vector2 Input_2_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            float x;
            float y;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_2_In, out x, out y);
            global::System.Boolean @as = c <= x;
            float by = global::System.Convert.ToSingle(@as);
            global::System.Boolean @do = s <= y;
            float @if = global::System.Convert.ToSingle(@do);
            global::Xenko.Core.Mathematics.Vector2 @in = new global::Xenko.Core.Mathematics.Vector2(by, @if);
            return @in;
        }

        /// <summary>
        /// Gives 1 per axis on exact float equality, else 0. NaN never equals itself, so a NaN axis
        /// always gives 0.
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector2 OperatorEquals_Component(global::Xenko.Core.Mathematics.Vector2 Input_In, global::Xenko.Core.Mathematics.Vector2 Input_2_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            float x;
            float y;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_2_In, out x, out y);
            global::System.Boolean @as = s == y;
            float by = global::System.Convert.ToSingle(@as);
            global::System.Boolean @do = c == x;
            float @if = global::System.Convert.ToSingle(@do);
            // The Y test is computed first, so the constructor takes @if before by to keep the X
            // result in X.
            global::Xenko.Core.Mathematics.Vector2 @in = new global::Xenko.Core.Mathematics.Vector2(@if, by);
            return @in;
        }

        /// <summary>
        /// Gives 1 per axis where Input_In is strictly greater than Input_2_In, else 0. For
        /// example, (3,5) against (1,5) gives (1,0).
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector2 OperatorGreater_Component(global::Xenko.Core.Mathematics.Vector2 Input_In, global::Xenko.Core.Mathematics.Vector2 Input_2_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            float x;
            float y;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_2_In, out x, out y);
            global::System.Boolean @as = c > x;
            float by = global::System.Convert.ToSingle(@as);
            global::System.Boolean @do = s > y;
            float @if = global::System.Convert.ToSingle(@do);
            global::Xenko.Core.Mathematics.Vector2 @in = new global::Xenko.Core.Mathematics.Vector2(by, @if);
            return @in;
        }

        /// <summary>
        /// Tests greater-than-or-equal per axis, so (3,5) against (1,5) gives (1,1). A NaN on
        /// either side gives 0.
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector2 OperatorGreaterThan_Component(global::Xenko.Core.Mathematics.Vector2 Input_In, global::Xenko.Core.Mathematics.Vector2 Input_2_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            float x;
            float y;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_2_In, out x, out y);
            global::System.Boolean @as = s >= y;
            float by = global::System.Convert.ToSingle(@as);
            global::System.Boolean @do = c >= x;
            float @if = global::System.Convert.ToSingle(@do);
            // As in OperatorEquals_Component, Y is tested first, so @if (the X test) is passed
            // first to keep the axes in place.
            global::Xenko.Core.Mathematics.Vector2 @in = new global::Xenko.Core.Mathematics.Vector2(@if, by);
            return @in;
        }

        /// <summary>
        /// Takes the absolute value of each axis through the generic Abs, with __WITNESS__
        /// supplying the float operations.
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector2 Abs(global::Xenko.Core.Mathematics.Vector2 Input_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            float x;
            x = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Abs<
            _Operations_.__WITNESS__,
            global::System.Single>(c)
            ;
            float y;
            y = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Abs<
            _Operations_.__WITNESS__,
            global::System.Single>(s)
            ;
            global::Xenko.Core.Mathematics.Vector2 @as = new global::Xenko.Core.Mathematics.Vector2(x, y);
            return @as;
        }

        /// <summary>
        /// True only when both axes are nonzero. NaN is not equal to 0, so it counts as nonzero,
        /// while -0.0 equals 0 and counts as zero.
        /// </summary>
        public static global::System.Boolean All(global::Xenko.Core.Mathematics.Vector2 Input_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            float x = 0f;
            global::System.Boolean y = ! (c == x);
            float @as = 0f;
            global::System.Boolean by = ! (s == @as);
            global::System.Boolean @do = y & by;
            return @do;
        }

        /// <summary>
        /// True when at least one axis is nonzero, handling NaN and -0.0 the same way as All, so
        /// (0,NaN) gives true.
        /// </summary>
        public static global::System.Boolean Any(global::Xenko.Core.Mathematics.Vector2 Input_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            float x = 0f;
            global::System.Boolean y = ! (c == x);
            float @as = 0f;
            global::System.Boolean by = ! (s == @as);
            global::System.Boolean @do = y | by;
            return @do;
        }

        /// <summary>
        /// Passes each input axis, together with the matching Default_In axis, to the generic
        /// AvoidNaN. Default_In is split first, so c and s are the defaults and x and y are the
        /// inputs.
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector2 AvoidNaN(global::Xenko.Core.Mathematics.Vector2 Input_In, global::Xenko.Core.Mathematics.Vector2 Default_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Default_In, out c, out s);
            float x;
            float y;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out x, out y);
            float @as;
            @as = _CoreLibBasics_.Math.Generic.Advanced._Operations_.AvoidNaN<
            _Operations_.__WITNESS__,
            global::System.Single>(y, s)
            ;
            float by;
            by = _CoreLibBasics_.Math.Generic.Advanced._Operations_.AvoidNaN<
            _Operations_.__WITNESS__,
            global::System.Single>(x, c)
            ;
            // Y was computed first into @as, so by goes first to keep the X result in X.
            global::Xenko.Core.Mathematics.Vector2 @do = new global::Xenko.Core.Mathematics.Vector2(by, @as);
            return @do;
        }

        /// <summary>
        /// Each axis goes through Float32Extensions.Ceil, which returns Int32, and is then widened
        /// back to float. The result on each axis is therefore a whole number.
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector2 Ceil_Float(global::Xenko.Core.Mathematics.Vector2 Input_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            global::System.Int32 x = global::VL.Lib.Primitive.Float32Extensions.Ceil(c);
            float y = x;
            global::System.Int32 @as = global::VL.Lib.Primitive.Float32Extensions.Ceil(s);
            float by = @as;
            global::Xenko.Core.Mathematics.Vector2 @do = new global::Xenko.Core.Mathematics.Vector2(y, by);
            return @do;
        }

        /// <summary>
        /// Clamps each axis with the generic Clamp, called as (value, minimum, maximum). Maximum_In
        /// is split before Minimum_In, but this only changes the order of the splits, not the order
        /// of the arguments.
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector2 Clamp(global::Xenko.Core.Mathematics.Vector2 Input_In, global::Xenko.Core.Mathematics.Vector2 Minimum_In, global::Xenko.Core.Mathematics.Vector2 Maximum_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            float x;
            float y;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Maximum_In, out x, out y);
            float @as;
            float by;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Minimum_In, out @as, out by);
            float @do;
            @do = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp<
            _Operations_.__WITNESS__,
            global::System.Single>(c, @as, x)
            ;
            float @if;
            @if = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp<
            _Operations_.__WITNESS__,
            global::System.Single>(s, by, y)
            ;
            global::Xenko.Core.Mathematics.Vector2 @in = new global::Xenko.Core.Mathematics.Vector2(@do, @if);
            return @in;
        }

        /// <summary>
        /// Works like Clamp, but the bounds come from Range_In.Split. Its first output gives the
        /// lower-bound argument and its second gives the upper, and each is split into X and Y.
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector2 Clamp_Range(global::Xenko.Core.Mathematics.Vector2 Input_In, global::VL.Lib.Mathematics.Range<global::Xenko.Core.Mathematics.Vector2> Range_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            global::Xenko.Core.Mathematics.Vector2 x;
            global::Xenko.Core.Mathematics.Vector2 y;
            Range_In.Split(out x, out y);
            float @as;
            float by;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref x, out @as, out by);
            float @do;
            float @if;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref y, out @do, out @if);
            float @in;
            @in = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp<
            _Operations_.__WITNESS__,
            global::System.Single>(c, @as, @do)
            ;
            float @is;
            @is = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp<
            _Operations_.__WITNESS__,
            global::System.Single>(s, by, @if)
            ;
            global::Xenko.Core.Mathematics.Vector2 nx = new global::Xenko.Core.Mathematics.Vector2(@in, @is);
            return nx;
        }

        /// <summary>
        /// Applies the generic Clamp_UnitRange to each axis on its own. MapClamp and the
        /// range-based MapClamp_Range use it to limit their normalized fraction.
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector2 Clamp_UnitRange(global::Xenko.Core.Mathematics.Vector2 Input_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            float x;
            x = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp_UnitRange<
            _Operations_.__WITNESS__,
            global::System.Single>(c)
            ;
            float y;
            y = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp_UnitRange<
            _Operations_.__WITNESS__,
            global::System.Single>(s)
            ;
            global::Xenko.Core.Mathematics.Vector2 @as = new global::Xenko.Core.Mathematics.Vector2(x, y);
            return @as;
        }

        /// <summary>
        /// Returns default(Vector2), which has X and Y both set to 0.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::Xenko.Core.Mathematics.Vector2 CreateDefault()
        {
            global::Xenko.Core.Mathematics.Vector2 c = default(global::Xenko.Core.Mathematics.Vector2);
            return c;
        }

        /// <summary>
        /// Works like Ceil_Float but uses Floor. The round trip through Int32 again gives
        /// whole-numbered axes.
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector2 Floor_Float(global::Xenko.Core.Mathematics.Vector2 Input_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            global::System.Int32 x = global::VL.Lib.Primitive.Float32Extensions.Floor(c);
            float y = x;
            global::System.Int32 @as = global::VL.Lib.Primitive.Float32Extensions.Floor(s);
            float by = @as;
            global::Xenko.Core.Mathematics.Vector2 @do = new global::Xenko.Core.Mathematics.Vector2(y, by);
            return @do;
        }

        /// <summary>
        /// FracFloat gives two floats per axis. The first outputs of both axes form the returned
        /// vector, and the second outputs form Fractional_Part_Out.
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector2 Frac_Float(global::Xenko.Core.Mathematics.Vector2 Input_In, out global::Xenko.Core.Mathematics.Vector2 Fractional_Part_Out)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            float x;
            float y;

            global::VL.Lib.Primitive.Float32Extensions.FracFloat(c, out x, out y);
            float @as;
            float by;

            global::VL.Lib.Primitive.Float32Extensions.FracFloat(s, out @as, out by);
            // @do takes the second outputs (y, by) and @if takes the first (x, @as). Keep this
            // pairing when editing, or the return value and the out value swap.
            global::Xenko.Core.Mathematics.Vector2 @do = new global::Xenko.Core.Mathematics.Vector2(y, by);
            global::Xenko.Core.Mathematics.Vector2 @if = new global::Xenko.Core.Mathematics.Vector2(x, @as);
            Fractional_Part_Out = @do;
            return @if;
        }

        public static global::Xenko.Core.Mathematics.Vector2 FracSawtooth_Float(global::Xenko.Core.Mathematics.Vector2 Input_In, out global::Xenko.Core.Mathematics.Vector2 Fractional_Part_Out)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            float x;
            float y;

            global::VL.Lib.Primitive.Float32Extensions.FracFloatSawtooth(c, out x, out y);
            float @as;
            float by;

            global::VL.Lib.Primitive.Float32Extensions.FracFloatSawtooth(s, out @as, out by);
            global::Xenko.Core.Mathematics.Vector2 @do = new global::Xenko.Core.Mathematics.Vector2(x, @as);
            global::Xenko.Core.Mathematics.Vector2 @if = new global::Xenko.Core.Mathematics.Vector2(y, by);
            Fractional_Part_Out = @if;
            return @do;
        }

        /// <summary>
        /// NaN is the only float that is not equal to itself, so !(v == v) detects it. Returns true
        /// when either axis is NaN. Infinity is not NaN, so it gives false.
        /// </summary>
        public static global::System.Boolean IsNaN(global::Xenko.Core.Mathematics.Vector2 Input_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            global::System.Boolean x = ! (c == c);
            global::System.Boolean y = ! (s == s);
            global::System.Boolean @as = x | y;
            return @as;
        }

        /// <summary>
        /// The per-axis form of IsNaN: 1 for a NaN axis and 0 otherwise, so (NaN,3) gives (1,0).
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector2 IsNaN_Component(global::Xenko.Core.Mathematics.Vector2 Input_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            global::System.Boolean x = ! (c == c);
            float y = global::System.Convert.ToSingle(x);
            global::System.Boolean @as = ! (s == s);
            float by = global::System.Convert.ToSingle(@as);
            global::Xenko.Core.Mathematics.Vector2 @do = new global::Xenko.Core.Mathematics.Vector2(y, by);
            return @do;
        }

        /// <summary>
        /// Turns Input_In into a fraction of the input span, clamps it through Clamp_UnitRange,
        /// scales it by the output span with Vector2Nodes.Multiply, and adds Output_Minimum_In. For
        /// example, input (5,10) with input bounds (0,0) and (10,20) gives the fraction (0.5,0.5).
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector2 MapClamp(global::Xenko.Core.Mathematics.Vector2 Input_In, global::Xenko.Core.Mathematics.Vector2 Input_Minimum_In, global::Xenko.Core.Mathematics.Vector2 Input_Maximum_In, global::Xenko.Core.Mathematics.Vector2 Output_Minimum_In, global::Xenko.Core.Mathematics.Vector2 Output_Maximum_In)
        {
            global::Xenko.Core.Mathematics.Vector2 c;
            global::Xenko.Core.Mathematics.Vector2.Subtract(ref Input_In, ref Input_Minimum_In, out c);
            global::Xenko.Core.Mathematics.Vector2 s;
            global::Xenko.Core.Mathematics.Vector2.Subtract(ref Input_Maximum_In, ref Input_Minimum_In, out s);
            // This division is per component. If the input minimum and maximum are equal on an
            // axis, the division by zero gives infinity, or NaN when Input_In also equals them,
            // and that value goes into the clamp.
            global::Xenko.Core.Mathematics.Vector2 x = c / s;
            global::Xenko.Core.Mathematics.Vector2 y = Clamp_UnitRange(x);
            global::Xenko.Core.Mathematics.Vector2 @as;
            global::Xenko.Core.Mathematics.Vector2.Subtract(ref Output_Maximum_In, ref Output_Minimum_In, out @as);
            global::Xenko.Core.Mathematics.Vector2 by;
            global::VL.Lib.Mathematics.Vector2Nodes.Multiply(ref y, ref @as, out by);
            global::Xenko.Core.Mathematics.Vector2 @do;
            global::Xenko.Core.Mathematics.Vector2.Add(ref Output_Minimum_In, ref by, out @do);
            return @do;
        }

        /// <summary>
        /// Takes the maximum per axis with the generic Max, pairing X with X and Y with Y.
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector2 Max(global::Xenko.Core.Mathematics.Vector2 Input_In, global::Xenko.Core.Mathematics.Vector2 Input_2_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            float x;
            float y;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_2_In, out x, out y);
            float @as;
            @as = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Max<
            _Operations_.__WITNESS__,
            global::System.Single>(c, x)
            ;
            float by;
            by = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Max<
            _Operations_.__WITNESS__,
            global::System.Single>(s, y)
            ;
            global::Xenko.Core.Mathematics.Vector2 @do = new global::Xenko.Core.Mathematics.Vector2(@as, by);
            return @do;
        }

        /// <summary>
        /// Takes the minimum per axis with the generic Min, pairing X with X and Y with Y.
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector2 Min(global::Xenko.Core.Mathematics.Vector2 Input_In, global::Xenko.Core.Mathematics.Vector2 Input_2_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            float x;
            float y;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_2_In, out x, out y);
            float @as;
            @as = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Min<
            _Operations_.__WITNESS__,
            global::System.Single>(c, x)
            ;
            float by;
            by = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Min<
            _Operations_.__WITNESS__,
            global::System.Single>(s, y)
            ;
            global::Xenko.Core.Mathematics.Vector2 @do = new global::Xenko.Core.Mathematics.Vector2(@as, by);
            return @do;
        }

        public static global::Xenko.Core.Mathematics.Vector2 Quantize(global::Xenko.Core.Mathematics.Vector2 Input_In, global::Xenko.Core.Mathematics.Vector2 Step_Size_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            float x;
            float y;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Step_Size_In, out x, out y);
            float @as;
            @as = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Quantize<
            _Operations_.__WITNESS__,
            global::System.Single>(s, y)
            ;
            float by;
            by = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Quantize<
            _Operations_.__WITNESS__,
            global::System.Single>(c, x)
            ;
            global::Xenko.Core.Mathematics.Vector2 @do = new global::Xenko.Core.Mathematics.Vector2(by, @as);
            return @do;
        }

        /// <summary>
        /// Rounds each axis with Float32Extensions.Round, which returns Int32, then widens it back
        /// to float, so each axis comes back as a whole number.
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector2 Round_Float(global::Xenko.Core.Mathematics.Vector2 Input_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            global::System.Int32 x = global::VL.Lib.Primitive.Float32Extensions.Round(c);
            float y = x;
            global::System.Int32 @as = global::VL.Lib.Primitive.Float32Extensions.Round(s);
            float by = @as;
            global::Xenko.Core.Mathematics.Vector2 @do = new global::Xenko.Core.Mathematics.Vector2(y, by);
            return @do;
        }

        /// <summary>
        /// Applies ZMOD per axis, with the Input_In axis as the first argument and the Input_2_In
        /// axis as the second. Input_2_In is split first into c and s, and Y is computed before X,
        /// so by goes first.
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector2 ZMOD(global::Xenko.Core.Mathematics.Vector2 Input_In, global::Xenko.Core.Mathematics.Vector2 Input_2_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_2_In, out c, out s);
            float x;
            float y;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out x, out y);
            float @as = global::VL.Lib.Primitive.Float32Extensions.ZMOD(y, s);
            float by = global::VL.Lib.Primitive.Float32Extensions.ZMOD(x, c);
            global::Xenko.Core.Mathematics.Vector2 @do = new global::Xenko.Core.Mathematics.Vector2(by, @as);
            return @do;
        }

        /// <summary>
        /// Builds a Vector3 that keeps X and Y and takes Z from Z_In: (1,2) with 5 gives (1,2,5).
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector3 XYz(global::Xenko.Core.Mathematics.Vector2 Input_In, global::System.Single Z_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            global::Xenko.Core.Mathematics.Vector3 x = new global::Xenko.Core.Mathematics.Vector3(c, s, Z_In);
            return x;
        }

        /// <summary>
        /// Moves the input's Y into the Vector3's Z slot and puts Y_In in Y: (1,2) with 5 gives
        /// (1,5,2).
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector3 XyZ(global::Xenko.Core.Mathematics.Vector2 Input_In, global::System.Single Y_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            global::Xenko.Core.Mathematics.Vector3 x = new global::Xenko.Core.Mathematics.Vector3(c, Y_In, s);
            return x;
        }

        /// <summary>
        /// Puts X_In first and moves the input into Y and Z: 5 with (1,2) gives (5,1,2).
        /// </summary>
        public static global::Xenko.Core.Mathematics.Vector3 xYZ(global::System.Single X_In, global::Xenko.Core.Mathematics.Vector2 Input_In)
        {
            float c;
            float s;

            global::VL.Lib.Mathematics.Vector2Nodes.Vector(ref Input_In, out c, out s);
            global::Xenko.Core.Mathematics.Vector3 x = new global::Xenko.Core.Mathematics.Vector3(X_In, c, s);
            return x;
        }

        /// <summary>
        /// A private value type that carries the Single implementations of the listed adaptive
        /// interfaces. It is the first type argument of every generic helper called in this class.
        /// </summary>
        private struct __WITNESS__ : _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::System.Single>
        , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus<global::System.Single>
        , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorLess<global::System.Single>
        , _CoreLibBasics_.Math.Adaptive.IAdaptiveIsNaN<global::System.Single>
        , _CoreLibBasics_.Math.Adaptive.IAdaptiveNE<global::System.Single>
        , _CoreLibBasics_.Math.Adaptive.IAdaptiveMax<global::System.Single>
        , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorGreater<global::System.Single>
        , _CoreLibBasics_.Math.Adaptive.IAdaptiveMin<global::System.Single>
        , _CoreLibBasics_.Math.Adaptive.IAdaptiveZero<global::System.Single>
        , _CoreLibBasics_.Math.Adaptive.IAdaptiveOne<global::System.Single>
        , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMulitply<global::System.Single>
        , _CoreLibBasics_.Math.Adaptive.IAdaptiveFloor_Float<global::System.Single>
        , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorDivide<global::System.Single>
        {
            public void CreateDefault(out global::System.Single Output)
            {
                global::System.Single c = VL.Core.CompilationHelper.DEFAULT<global::System.Single>();
                Output = c;
            }

            public global::System.Single OperatorMinus(global::System.Single Input, global::System.Single Input_2)
            {
                global::System.Single c = Input - Input_2;
                return c;
            }

            public global::System.Boolean OperatorLess(global::System.Single Input, global::System.Single Input_2)
            {
                global::System.Boolean c = Input < Input_2;
                return c;
            }

            public global::System.Boolean IsNaN(global::System.Single Input)
            {
                // The same self-inequality test for NaN that the vector IsNaN uses.
                global::System.Boolean c = ! (Input == Input);
                return c;
            }

            public global::System.Boolean NE(global::System.Single Input, global::System.Single Input_2)
            {
                // Written as !(a == b), so a NaN compared with anything, itself included, counts
                // as unequal.
                global::System.Boolean c = ! (Input == Input_2);
                return c;
            }

            public global::System.Single Max(global::System.Single Input, global::System.Single Input_2)
            {
                global::System.Single c;
                c = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Max<
                _Operations_.__WITNESS__,
                global::System.Single>(Input, Input_2)
                ;
                return c;
            }

            public global::System.Boolean OperatorGreater(global::System.Single Input, global::System.Single Input_2)
            {
                global::System.Boolean c = Input > Input_2;
                return c;
            }

            public global::System.Single Min(global::System.Single Input, global::System.Single Input_2)
            {
                global::System.Single c;
                c = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Min<
                _Operations_.__WITNESS__,
                global::System.Single>(Input, Input_2)
                ;
                return c;
            }

            public void Zero(out global::System.Single Zero)
            {
                global::System.Single c;
                // The zero value comes from the Float32Extensions Zero constant.
                c = VL.Lib.Primitive.Float32Extensions.Zero;
                Zero = c;
            }

            public void One(out global::System.Single One)
            {
                global::System.Single c;
                // The one value comes from the Float32Extensions One constant.
                c = VL.Lib.Primitive.Float32Extensions.One;
                One = c;
            }

            public global::System.Single OperatorMulitply(global::System.Single Input, global::System.Single Input_2)
            {
                global::System.Single c = Input * Input_2;
                return c;
            }

            public global::System.Single Floor_Float(global::System.Single Input)
            {
                // FloorFloat keeps the result as a float, unlike the Int32-returning Floor that
                // Floor_Float uses.
                global::System.Single c = VL.Lib.Primitive.Float32Extensions.FloorFloat(Input);
                return c;
            }

            public global::System.Single OperatorDivide(global::System.Single Input, global::System.Single Input_2)
            {
                // Float division does not throw on a zero divisor; it gives positive or negative
                // infinity, or NaN for 0/0.
                global::System.Single c = (float) Input / Input_2;
                return c;
            }
        }
    }
}
