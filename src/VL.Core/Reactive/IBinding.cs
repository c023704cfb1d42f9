namespace VL.Core.Reactive
{
    /// <summary>
    /// A binding of a channel to a module, as the editor hands it back to the module's view (to edit or remove it).
    /// </summary>
    public interface IBinding
    {
        /// <summary>The module's own description of the binding (e.g. OSC's ResolvedBindingModel).</summary>
        object ResolvedModel { get; }
    }
}
