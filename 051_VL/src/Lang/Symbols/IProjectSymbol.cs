using System.Collections.Concurrent;
using System.Collections.Immutable;
using VL.Core;
using VL.Lang.PublicAPI;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// A project in a compilation; Age lets two snapshots of the same Id be told apart.
    /// </summary>
    public interface IProjectSymbol
    {
        string Id { get; }
        int Age { get; }
        string Name { get; }

        PreCompilation Compilation { get; }

        ImmutableArray<IProjectSymbol> ProjectDependencies { get; }
        ImmutableArray<ISymbolSource> ReferencedAssemblies { get; }
        ImmutableArray<DocSymbols> Documents { get; }
        DocSymbols ProjectDocument { get; }

        /// <summary>
        /// Not null in case the project doesn't produce types of its own - but only has patches with nodes.
        /// </summary>
        IConcreteTypeSymbol Initializer { get; }

        /// <summary>
        /// Output path, alias and build settings used when emitting the project.
        /// </summary>
        string OutputPath { get; }
        string Alias { get; }
        bool IsLibrary { get; }
        bool IsDebug { get; }
    }
}
