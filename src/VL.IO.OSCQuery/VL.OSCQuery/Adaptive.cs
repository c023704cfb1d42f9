using VL.Core.CompilerServices;

namespace VL.OSCQuery
{
    public delegate void ArgsToTypeTagsDelegate<T>(T Args_In, out string TypeTag_Out);

    public delegate void ArgsToValueDelegate<T>(T Args_In, out object[] Default_Out);

    public delegate void ToRangesDelegate<T>(int Count_In, T Channel_In, out VRC.OSCQuery.Range[] Ranges_Out);

    /// <summary>
    /// Calls the static members of the OSCQuery adaptive witness struct (IAdaptiveArgsToTypeTags,
    /// IAdaptiveArgsToValue, IAdaptiveToRanges are marks: net48 has no static abstract members).
    /// </summary>
    public static class Adaptive
    {
        public static string ArgsToTypeTags<AdM, T>(T args)
        {
            Witness.Get<ArgsToTypeTagsDelegate<T>>(typeof(AdM), "ArgsToTypeTags")(args, out var tags);
            return tags;
        }

        public static object[] ArgsToValue<AdM, T>(T args)
        {
            Witness.Get<ArgsToValueDelegate<T>>(typeof(AdM), "ArgsToValue")(args, out var value);
            return value;
        }

        public static VRC.OSCQuery.Range[] ToRanges<AdM, T>(int count, T channel)
        {
            Witness.Get<ToRangesDelegate<T>>(typeof(AdM), "ToRanges")(count, channel, out var ranges);
            return ranges;
        }
    }
}
