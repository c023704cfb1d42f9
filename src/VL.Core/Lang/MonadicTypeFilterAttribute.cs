using System;

namespace VL.Core
{
    /// <summary>
    /// Names the filter (a non-generic class implementing IMonadicTypeFilter with a parameterless
    /// constructor) that decides which types this monadic type may wrap.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    public sealed class MonadicTypeFilterAttribute : Attribute
    {
        public MonadicTypeFilterAttribute(Type filterType)
        {
            FilterType = filterType;
        }

        public Type FilterType { get; }
    }
}
