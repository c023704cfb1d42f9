namespace VL.Lib.Collections
{
    /// <summary>
    /// Array nodes the generated libraries call.
    /// </summary>
    public static class ArrayNodes
    {
        public static T[] Create<T>(int length) => new T[length];
    }
}
