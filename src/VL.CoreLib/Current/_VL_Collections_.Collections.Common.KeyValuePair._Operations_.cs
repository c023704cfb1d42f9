/*
 * Splits a key-value pair into key and value; the pair is a struct, so it is never null.
 */
namespace _VL_Collections_.Collections.Common.KeyValuePair
{
    public static class _Operations_
    {
        public static void Split<TKey, TValue>(global::System.Collections.Generic.KeyValuePair<TKey, TValue> Input, out TKey Key, out TValue Value)
        {
            Key = Input.Key;
            Value = Input.Value;
        }
    }
}
