/*
 * Turns nine booleans into one System.Text.RegularExpressions.RegexOptions value for building a
 * Regex. Each flag lives in a static field that is filled once, when the class is first
 * initialized, by deserializing the flag's name. RegexOptions switches each input between None and
 * its flag and ORs the results together. No state changes between calls, so the same inputs always
 * give the same result and calls may come in any order.
 */
#pragma warning disable 109
using _VL_Regex_.Text.RegularExpressions;

namespace _VL_Regex_.Text.RegularExpressions;

[global::System.Serializable]
[VL.Core.ElementAttribute(TracingId = 47236u)]
public static class _Operations_
{
    /// <summary>
    /// Each field holds the single flag named by its string, so each string must match a
    /// RegexOptions member name. Only the RegexOptions method below reads these private fields.
    /// </summary>
    private static global::System.Text.RegularExpressions.RegexOptions ____slot_QUl9WykPAkBMMn1vJl05jO0 = global::VL.Core.CompilationHelper.Deserialize<global::System.Text.RegularExpressions.RegexOptions>("CultureInvariant");
    private static global::System.Text.RegularExpressions.RegexOptions ____slot_O2hsX6RRXosNUVB7LM5E5Y1 = global::VL.Core.CompilationHelper.Deserialize<global::System.Text.RegularExpressions.RegexOptions>("Compiled");
    private static global::System.Text.RegularExpressions.RegexOptions ____slot_AbueszNjvqGM1CtSs9Wyo62 = global::VL.Core.CompilationHelper.Deserialize<global::System.Text.RegularExpressions.RegexOptions>("RightToLeft");
    private static global::System.Text.RegularExpressions.RegexOptions ____slot_DfjVudRNFNHNx3UBgOhMVB3 = global::VL.Core.CompilationHelper.Deserialize<global::System.Text.RegularExpressions.RegexOptions>("IgnoreCase");
    private static global::System.Text.RegularExpressions.RegexOptions ____slot_SeN0JqdMxpkN7Cmrv6NjLf4 = global::VL.Core.CompilationHelper.Deserialize<global::System.Text.RegularExpressions.RegexOptions>("Singleline");
    private static global::System.Text.RegularExpressions.RegexOptions ____slot_KSk64nuhgPxLOuCNQXAaaR5 = global::VL.Core.CompilationHelper.Deserialize<global::System.Text.RegularExpressions.RegexOptions>("Multiline");
    private static global::System.Text.RegularExpressions.RegexOptions ____slot_Lf1xyI4ylsiOoYVqkkLAkD6 = global::VL.Core.CompilationHelper.Deserialize<global::System.Text.RegularExpressions.RegexOptions>("IgnorePatternWhitespace");
    private static global::System.Text.RegularExpressions.RegexOptions ____slot_KCNE8ydJfSkPVUwPnJtkyu7 = global::VL.Core.CompilationHelper.Deserialize<global::System.Text.RegularExpressions.RegexOptions>("ExplicitCapture");
    private static global::System.Text.RegularExpressions.RegexOptions ____slot_QztiMZp4PeeMuO17StxvJE8 = global::VL.Core.CompilationHelper.Deserialize<global::System.Text.RegularExpressions.RegexOptions>("ECMAScript");
    
    /// <summary>
    /// Each option starts from None and has its bit set only when the matching input is true.
    /// Bitwise OR is commutative, so the order of the ORs doesn't change the result. For example,
    /// Ignore_Case_In and Multiline_In true with all others false give IgnoreCase | Multiline, and
    /// all inputs false give None. The method doesn't check combinations: the Regex constructor
    /// rejects some of them, such as ECMAScript with Singleline.
    /// </summary>
    public static global::System.Text.RegularExpressions.RegexOptions RegexOptions(bool Ignore_Case_In, bool Culture_Invariant_In, bool Singleline_In, bool Multiline_In, bool Ignore_Pattern_Whitespace_In, bool Compiled_In, bool Explicit_Capture_In, bool Right_To_Left_In, bool ECMAScript_In)
    {
        var ____RegexOptions_CultureInvariant__Out = ____slot_QUl9WykPAkBMMn1vJl05jO0;
        var ____RegexOptions_None__Out = global::System.Text.RegularExpressions.RegexOptions.None;
        // Culture_Invariant_In selects between None and CultureInvariant. None is 0, so an unset
        // input adds no bits to the ORs below.
        var Switch_Out = global::VL.Lib.Control.SwitchNodes.Switch<global::System.Text.RegularExpressions.RegexOptions>(Culture_Invariant_In, ____RegexOptions_None__Out, ____RegexOptions_CultureInvariant__Out);
        var ____RegexOptions_Compiled__Out = ____slot_O2hsX6RRXosNUVB7LM5E5Y1;
        var ____RegexOptions_None__Out1 = global::System.Text.RegularExpressions.RegexOptions.None;
        var Switch_Out1 = global::VL.Lib.Control.SwitchNodes.Switch<global::System.Text.RegularExpressions.RegexOptions>(Compiled_In, ____RegexOptions_None__Out1, ____RegexOptions_Compiled__Out);
        // RightToLeft is fetched here but only switched in near the end, after ExplicitCapture.
        var ____RegexOptions_RightToLeft__Out = ____slot_AbueszNjvqGM1CtSs9Wyo62;
        var ____RegexOptions_IgnoreCase__Out = ____slot_DfjVudRNFNHNx3UBgOhMVB3;
        var ____RegexOptions_None__Out2 = global::System.Text.RegularExpressions.RegexOptions.None;
        var Switch_Out2 = global::VL.Lib.Control.SwitchNodes.Switch<global::System.Text.RegularExpressions.RegexOptions>(Ignore_Case_In, ____RegexOptions_None__Out2, ____RegexOptions_IgnoreCase__Out);
        // The chain of ORs starts with IgnoreCase and CultureInvariant and adds one option per
        // step. Each Or_Op_Out holds every option chosen so far.
        var Or_Op_Out = Switch_Out2 | Switch_Out;
        var ____RegexOptions_Singleline__Out = ____slot_SeN0JqdMxpkN7Cmrv6NjLf4;
        var ____RegexOptions_None__Out3 = global::System.Text.RegularExpressions.RegexOptions.None;
        var Switch_Out4 = global::VL.Lib.Control.SwitchNodes.Switch<global::System.Text.RegularExpressions.RegexOptions>(Singleline_In, ____RegexOptions_None__Out3, ____RegexOptions_Singleline__Out);
        var Or_Op_Out1 = Or_Op_Out | Switch_Out4;
        var ____RegexOptions_Multiline__Out = ____slot_KSk64nuhgPxLOuCNQXAaaR5;
        var ____RegexOptions_None__Out4 = global::System.Text.RegularExpressions.RegexOptions.None;
        var Switch_Out3 = global::VL.Lib.Control.SwitchNodes.Switch<global::System.Text.RegularExpressions.RegexOptions>(Multiline_In, ____RegexOptions_None__Out4, ____RegexOptions_Multiline__Out);
        var Or_Op_Out2 = Or_Op_Out1 | Switch_Out3;
        var ____RegexOptions_IgnorePatternWhitespace__Out = ____slot_Lf1xyI4ylsiOoYVqkkLAkD6;
        var ____RegexOptions_None__Out5 = global::System.Text.RegularExpressions.RegexOptions.None;
        var Switch_Out5 = global::VL.Lib.Control.SwitchNodes.Switch<global::System.Text.RegularExpressions.RegexOptions>(Ignore_Pattern_Whitespace_In, ____RegexOptions_None__Out5, ____RegexOptions_IgnorePatternWhitespace__Out);
        var Or_Op_Out3 = Or_Op_Out2 | Switch_Out5;
        // Compiled is switched near the top but joins the result only here.
        var Or_Op_Out4 = Or_Op_Out3 | Switch_Out1;
        var ____RegexOptions_ExplicitCapture__Out = ____slot_KCNE8ydJfSkPVUwPnJtkyu7;
        var ____RegexOptions_None__Out6 = global::System.Text.RegularExpressions.RegexOptions.None;
        var Switch_Out6 = global::VL.Lib.Control.SwitchNodes.Switch<global::System.Text.RegularExpressions.RegexOptions>(Explicit_Capture_In, ____RegexOptions_None__Out6, ____RegexOptions_ExplicitCapture__Out);
        var Or_Op_Out5 = Or_Op_Out4 | Switch_Out6;
        var ____RegexOptions_None__Out7 = global::System.Text.RegularExpressions.RegexOptions.None;
        // Right_To_Left_In makes matching scan the input from its end toward its start.
        var Switch_Out7 = global::VL.Lib.Control.SwitchNodes.Switch<global::System.Text.RegularExpressions.RegexOptions>(Right_To_Left_In, ____RegexOptions_None__Out7, ____RegexOptions_RightToLeft__Out);
        var Or_Op_Out6 = Or_Op_Out5 | Switch_Out7;
        var ____RegexOptions_ECMAScript__Out = ____slot_QztiMZp4PeeMuO17StxvJE8;
        var ____RegexOptions_None__Out8 = global::System.Text.RegularExpressions.RegexOptions.None;
        var Switch_Out8 = global::VL.Lib.Control.SwitchNodes.Switch<global::System.Text.RegularExpressions.RegexOptions>(ECMAScript_In, ____RegexOptions_None__Out8, ____RegexOptions_ECMAScript__Out);
        // ECMAScript is the last flag added, so this value holds every option whose input was
        // true.
        var Or_Op_Out7 = Or_Op_Out6 | Switch_Out8;
        
        return Or_Op_Out7;
    }
}
