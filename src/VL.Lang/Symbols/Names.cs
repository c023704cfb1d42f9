namespace VL.Lang.Symbols
{
    /// <summary>
    /// Pin names given by the importer.
    /// </summary>
    public static class Names
    {
        /// <summary>
        /// The name of the main input at the given position: "Input", then "Input 2", "Input 3", ... (the names the
        /// document converters rename operator pins to, e.g. Left/Right to Input/Input 2).
        /// </summary>
        public static string GetMainInputName(int index) => index == 0 ? "Input" : "Input " + (index + 1);
    }
}
