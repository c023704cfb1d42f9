namespace _AppControl_.Application.ChannelHub.Modules.IBinding
{
    public static class _Operations_
    {
        /// <summary>The module's own model of the binding, if it is of that type (else the type's default).</summary>
        public static void GetResolvedModel<T>(global::VL.Core.Reactive.IBinding Input, out T Result)
        {
            Result = Input?.ResolvedModel is T model ? model : default;
        }
    }
}
