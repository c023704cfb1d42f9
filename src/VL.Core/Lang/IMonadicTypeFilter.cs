namespace VL.Core
{
    /// <summary>
    /// Decides which types a monadic value type (e.g. Optional) may wrap when the compiler lifts a
    /// pin into it; named by MonadicTypeFilterAttribute on the monadic type.
    /// </summary>
    public interface IMonadicTypeFilter
    {
        bool Accepts(TypeDescriptor typeDescriptor);
    }
}
