/*
 * Collects the symbol sources visible to one VLDocument and builds a resolver over all of their
 * categorizable symbols. An instance is made first from referenced assemblies alone; the second
 * constructor derives a new instance from it, adding compiled types and referenced documents. The
 * resolver is built lazily and cached until Recache rebuilds the compiled symbols.
 */
using VL.Lang.Model;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace VL.Lang.Symbols
{
    public class DocumentSymbols
    {
        //// Public interface

        public ISymbolSource CompiledSymbols;
        public readonly IEnumerable<ISymbolSource> ReferencedDocumentSymbolSources;
        public readonly IEnumerable<ISymbolSource> ReferencedAssemblySymbolSources;
        public readonly IEnumerable<ConcreteType> Types;

        VLDocument Document;

        IResolver FResolver;

        /// <summary>
        /// Order: compiled symbols, referenced documents, referenced assemblies, then the global
        /// builtin source; Distinct drops sources reachable through more than one path.
        /// </summary>
        IEnumerable<ISymbolSource> AllSymbolSources
        {
            get 
            {
                return CompiledSymbols
                    .YieldReturnIfNotNull()
                    .SaveConcat(ReferencedDocumentSymbolSources)
                    .SaveConcat(ReferencedAssemblySymbolSources)
                    .SaveConcat(SymbolHost.GSymbolHost.BuiltinSymbolSource.YieldReturn())
                    .Distinct();
            }
        }

        public IResolver Resolver
        {
            get
            {
                // Built on first access and kept, so sources added later are invisible until
                // Recache clears FResolver.
                return FResolver ?? (FResolver = new SymbolCacheForTemporarySink(
                    from symbolSource in AllSymbolSources
                    from symbol in symbolSource.GetAllCategorizableSymbols()
                    select symbol,
                    AllSymbolSources));
            }
        }

        /// <summary>
        /// No compiled symbols and no referenced documents yet; Types starts empty.
        /// </summary>
        public DocumentSymbols(IEnumerable<ISymbolSource> referencedAssemblySymbolSources, VLDocument source)
        {
            this.Types = Enumerable.Empty<ConcreteType>();
            this.Document = source;
            this.ReferencedAssemblySymbolSources = referencedAssemblySymbolSources.Distinct();
        }

        /// <summary>
        /// Takes the assembly sources and document from the earlier instance but not its resolver,
        /// so the new instance builds its own.
        /// </summary>
        public DocumentSymbols(DocumentSymbols current, IEnumerable<ConcreteType> types, IEnumerable<ISymbolSource> referencedDocumentSymbolSources)
        {
            this.Types = types;
            ReferencedAssemblySymbolSources = current.ReferencedAssemblySymbolSources;
            ReferencedDocumentSymbolSources = referencedDocumentSymbolSources;
            this.Document = current.Document;
            this.CompiledSymbols = new CachedSymbolSourceExplosion(
                types,
                Document.Name
            );
        }

        public void Recache()
        {
            this.CompiledSymbols = new CachedSymbolSourceExplosion(
                this.Types,
                Document.Name
            );
            // Dropping the resolver forces the next Resolver access to rebuild it from the new
            // compiled symbols.
            FResolver = null;
        }
    }
}
