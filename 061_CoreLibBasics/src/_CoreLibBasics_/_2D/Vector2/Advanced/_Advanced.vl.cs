/*
 * Maps a Vector2 from a source range into a target range, with the result clamped per axis. Each
 * range is split into its two end vectors. The input becomes a per-axis fraction of the source
 * span, and that fraction goes through the Vector2 Clamp_UnitRange. The clamped fraction is then
 * scaled by the target span and offset by the target's first end.
 */
namespace _CoreLibBasics_._2D.Vector2.Advanced
{
    using _CoreLibBasics_.Math.Generic.Advanced;

    using _CoreLibBasics_.Math.Ranges.Generic.Advanced;

    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860)]
    public static class _Operations_
    {
        public static global::Xenko.Core.Mathematics.Vector2 MapClamp_Range(global::Xenko.Core.Mathematics.Vector2 Input_In, global::VL.Lib.Mathematics.Range<global::Xenko.Core.Mathematics.Vector2> From_In, global::VL.Lib.Mathematics.Range<global::Xenko.Core.Mathematics.Vector2> To_In)
        {
            global::Xenko.Core.Mathematics.Vector2 c;
            global::Xenko.Core.Mathematics.Vector2 s;
            From_In.Split(out c, out s);
            global::Xenko.Core.Mathematics.Vector2 x;
            global::Xenko.Core.Mathematics.Vector2.Subtract(ref s, ref c, out x);
            global::Xenko.Core.Mathematics.Vector2 y;
            global::Xenko.Core.Mathematics.Vector2 @as;
            To_In.Split(out y, out @as);
            global::Xenko.Core.Mathematics.Vector2 by;
            global::Xenko.Core.Mathematics.Vector2.Subtract(ref Input_In, ref c, out by);
            // Xenko's Vector2 division works per component. For example, input (5,10) against a
            // source range of (0,0)..(10,20) gives by (5,10) and x (10,20), so the fraction is
            // (0.5,0.5). If a source axis has zero span, float division gives infinity, or NaN
            // when that axis's offset is also 0, and that value goes into the clamp.
            global::Xenko.Core.Mathematics.Vector2 @do = by / x;
            global::Xenko.Core.Mathematics.Vector2 @if = _CoreLibBasics_._2D.Vector2._Operations_.Clamp_UnitRange(@do);
            global::Xenko.Core.Mathematics.Vector2 @in;
            global::Xenko.Core.Mathematics.Vector2.Subtract(ref @as, ref y, out @in);
            global::Xenko.Core.Mathematics.Vector2 @is;
            global::VL.Lib.Mathematics.Vector2Nodes.Multiply(ref @if, ref @in, out @is);
            global::Xenko.Core.Mathematics.Vector2 nx;
            global::Xenko.Core.Mathematics.Vector2.Add(ref y, ref @is, out nx);
            return nx;
        }
    }
}
