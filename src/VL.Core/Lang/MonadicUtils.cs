using System;

namespace VL.Core
{
    public static class MonadicUtils
    {
        /// <summary>
        /// The editor registered for the monadic type TMonad wrapping TValue; null when none.
        /// </summary>
        public static IMonadicValueEditor<TValue, TMonad> GetMonadicEditor<TValue, TMonad>()
        {
            return AppHost.CurrentOrGlobal?.Services.GetService(typeof(IMonadicValueEditor<TValue, TMonad>)) as IMonadicValueEditor<TValue, TMonad>;
        }

        /// <summary>
        /// Whether the type is a Nullable&lt;T&gt; (a value type that can hold no value).
        /// </summary>
        public static bool IsNullable(this Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);

        /// <summary>
        /// Whether an editor is registered for the monadic type, which wraps its first generic argument.
        /// </summary>
        public static bool HasMonadicValueEditor(this Type type)
        {
            if (!type.IsConstructedGenericType)
                return false;
            var editorType = typeof(IMonadicValueEditor<,>).MakeGenericType(type.GenericTypeArguments[0], type);
            return AppHost.CurrentOrGlobal?.Services.GetService(editorType) != null;
        }
    }
}
