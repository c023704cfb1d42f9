/*
 * Supplies the platform types and the instance type to builders such as GetConstraints.
 */
using System.Collections.Immutable;

namespace VL.Lang.Symbols
{
    public interface IBuildContext
    {
        IPlatformTypes PlatformTypes { get; }
        IConcreteTypeSymbol InstanceType { get; }
    }
}
