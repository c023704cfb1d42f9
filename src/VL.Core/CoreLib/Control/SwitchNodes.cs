namespace VL.Lib.Control
{
    /// <summary>
    /// Switch: picks one of two inputs by a condition.
    /// </summary>
    public static class SwitchNodes
    {
        public static T Switch<T>(bool condition, T input, T input2) => condition ? input2 : input;
    }
}
