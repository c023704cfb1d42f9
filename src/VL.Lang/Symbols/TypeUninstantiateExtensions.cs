namespace VL.Lang.Symbols
{
    public static class TypeUninstantiateExtensions
    {
        /// <summary>
        /// The definition a type instance was made from (Spread for Spread&lt;Float32&gt;, also through nested
        /// instances); any other type is returned as it is.
        /// </summary>
        public static IConcreteTypeSymbol Uninstantiate(this IConcreteTypeSymbol type)
            => type is ConcreteTypeInstanceSymbol instance ? instance.Definition.Uninstantiate() : type;

        public static ITypeSymbol Uninstantiate(this ITypeSymbol type)
            => type is IConcreteTypeSymbol concrete ? concrete.Uninstantiate() : type;
    }
}
