namespace _CoreLibBasics_.Primitive.Char
{
    public static class _Operations_
    {
        public static char CreateDefault() => default;
    }
}
