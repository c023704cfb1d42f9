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

        /// <summary>
        /// The name, or while it is taken the next one: a trailing number counts up ("Input 2" -> "Input 3"),
        /// a name without one gets " 2".
        /// </summary>
        public static string GetNewName(string name, System.Func<string, bool> isTaken)
        {
            while (isTaken(name))
            {
                var number = System.Text.RegularExpressions.Regex.Match(name, @"\d+$").Value;
                name = string.IsNullOrEmpty(number)
                    ? name + " 2"
                    : name.Substring(0, name.Length - number.Length).TrimEnd() + " " + (long.Parse(number) + 1);
            }
            return name;
        }
    }
}
