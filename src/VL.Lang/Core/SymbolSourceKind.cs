namespace VL.Core
{
    /// <summary>
    /// What a symbol source is made from.
    /// </summary>
    public enum SymbolSourceKind
    {
        None,
        /// <summary>A .NET assembly of the platform (imported).</summary>
        Platform,
        /// <summary>An assembly compiled from .vl documents.</summary>
        Assembly,
        /// <summary>A C# project.</summary>
        HighLevel,
        CSharpText,
        FSharp,
        /// <summary>A node factory.</summary>
        NodeFactory,
        NodeFactoryForPath,
        /// <summary>A .vl document.</summary>
        DocumentRoot,
        VisualLispCode,
        /// <summary>A .NET assembly as a compiled package's references name it (read back through the symbol source provider).</summary>
        Game = Platform,
    }
}
