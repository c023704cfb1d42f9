using System;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Lang.Packages;

namespace VL.Lang.Symbols
{
    public interface ISymbolSource
    {
        ILookup<string, ICategorizableSymbol> DefinedSymbols { get; }

        /// <summary>
        /// Defaults to the file name with extension, so two sources whose files share a name share
        /// an identifier unless one overrides it.
        /// </summary>
        public string Identifier { get; }

        ISymbolSource? Parent { get; }

        /// <summary>
        /// Returns an <see cref="ISymbolSource"/> given its <paramref name="path"/> if that symbol source contains it (or itself).
        /// Otherwise, returns null
        /// </summary>
        ISymbolSource? SymbolSourceForPath(string path);

        string FileNameWithExtension { get; }

        string FilePath { get; }

        string Description { get; }

        SymbolSourceKind Kind { get; }

        PackageInfo? Package { get; }

        ISymbolSourceProvider SymbolSourceProvider { get; }

        bool IsForeign { get; }

        System.Reflection.Assembly? InitializerAssembly { get; }

        /// <summary>
        /// Listen to this if you want to be notified if a symbol got invalidated within this symbol source.
        /// </summary>
        IObservable<ICategorizableSymbol> SymbolInvalidated { get; }

        /// <summary>
        /// Listen to this if you want to be notified if a symbol source got invalidated within this symbol source (one file changed).
        /// </summary>
        IObservable<ISymbolSource> SymbolSourceInvalidated { get; }

        ImmutableArray<SymbolSourceReference> References { get; }

        /// <summary>
        /// Defaults to the direct references only; sources that gather transitive references
        /// override this.
        /// </summary>
        ImmutableArray<SymbolSourceReference> AllReferences { get; }

        void Export(ExportContext exportContext);

        /// <summary>
        /// Defaults to empty for sources that report no messages of their own.
        /// </summary>
        ImmutableArray<Message> Messages { get; }
    }

    /// <summary>
    /// The default bodies of ISymbolSource's members (net48 has no default interface members: implementers that
    /// had no own member forward to these).
    /// </summary>
    public static class ISymbolSourceDefaults
    {
        public static string Identifier(ISymbolSource self) => self.FileNameWithExtension;
        public static ISymbolSource? Parent(ISymbolSource self) => null;
        public static System.Reflection.Assembly? InitializerAssembly(ISymbolSource self) => null;
        public static ImmutableArray<SymbolSourceReference> AllReferences(ISymbolSource self) => self.References;
        public static ImmutableArray<Message> Messages(ISymbolSource self) => ImmutableArray<Message>.Empty;
    }
}
