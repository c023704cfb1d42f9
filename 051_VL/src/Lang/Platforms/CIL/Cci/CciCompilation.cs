/*
 * Wraps one CCI compilation: the host, assembly, post-compilation and mapper are fixed at
 * construction, and a list of namespace type definitions sits alongside them. Two nested providers
 * answer debug-information queries by downcasting to the mutable model's SourceMethodBody,
 * ILGeneratorScope and Location types, and are created lazily through properties. Source text for
 * a VL type is produced by mapping it through CciMapper and passing the resolved CCI type, with
 * Host, to Helpers.EmitSource; the patch overload first looks up the compiled type built from that
 * patch.
 */
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using System;
using System.Collections.Generic;
using System.Linq;
using TypeCode = System.TypeCode;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.CIL.Cci
{
    /// <summary>
    /// CCI-based representation of a type catalog.
    /// </summary>
    public class CciCompilation
    {
        public readonly PostCompilation Compilation;

        public readonly HostEnvironment Host;

        public readonly IAssembly Assembly;

        public readonly CciMapper CciMapper;

        /// <summary>
        /// Starts empty; nothing in this class adds to it.
        /// </summary>
        public readonly List<INamespaceTypeDefinition> Types = new List<INamespaceTypeDefinition>();

        public CciCompilation(HostEnvironment host, IAssembly assembly, PostCompilation compilation, CciMapper cciMapper)
		{
            Host = host;
            Assembly = assembly;
            Compilation = compilation;
            CciMapper = cciMapper;
		}

        /// <summary>
        /// Gets each answer by downcasting: a body that is not a SourceMethodBody, or a scope that
        /// is not an ILGeneratorScope, yields an empty sequence or false instead of throwing.
        /// </summary>
        private class CciLocalScopeProvider : ILocalScopeProvider
        {
            public IEnumerable<ILocalDefinition> GetConstantsInScope(ILocalScope scope)
            {
                var lgScope = scope as ILGeneratorScope;
                if (lgScope == null)
                {
                    return Enumerable.Empty<ILocalDefinition>();
                }
                return lgScope.Constants;
            }

            public IEnumerable<ILocalScope> GetIteratorScopes(IMethodBody methodBody)
            {
                var sMethodBody = methodBody as SourceMethodBody;
                if (sMethodBody == null)
                {
                    return Enumerable.Empty<ILocalScope>();
                }
                return sMethodBody.IteratorScopes;
            }

            public IEnumerable<ILocalScope> GetLocalScopes(IMethodBody methodBody)
            {
                var sMethodBody = methodBody as SourceMethodBody;
                if (sMethodBody == null)
                {
                    return Enumerable.Empty<ILocalScope>();
                }
                return sMethodBody.LocalScopes;
            }

            public IEnumerable<INamespaceScope> GetNamespaceScopes(IMethodBody methodBody)
            {
                var sMethodBody = methodBody as SourceMethodBody;
                if (sMethodBody == null)
                {
                    return Enumerable.Empty<INamespaceScope>();
                }
                return sMethodBody.NamespaceScopes;
            }

            public ISynchronizationInformation GetSynchronizationInformation(IMethodBody methodBody)
            {
                // Returns null for every body.
                return null;
            }

            public IEnumerable<ILocalDefinition> GetVariablesInScope(ILocalScope scope)
            {
                var lgScope = scope as ILGeneratorScope;
                if (lgScope == null)
                {
                    return Enumerable.Empty<ILocalDefinition>();
                }
                return lgScope.Locals;
            }

            public bool IsIterator(IMethodBody methodBody)
            {
                var sMethodBody = methodBody as SourceMethodBody;
                if (sMethodBody == null)
                {
                    return false;
                }
                return sMethodBody.IsIterator;
            }
        }

        private class CciSourceLocationProvider : ISourceLocationProvider
        {
            public IEnumerable<IPrimarySourceLocation> GetPrimarySourceLocationsFor(ILocation location)
            {
                // A Location is returned as its own primary location.
                var loc = location as Location;
                if (loc != null)
                {
                    yield return loc;
                }
                else
                {
                    // An expression location yields its PrimarySourceLocation; any other kind of
                    // location yields nothing.
                    var eloc = location as IExpressionSourceLocation;
                    if (eloc != null)
                    {
                        yield return eloc.PrimarySourceLocation;
                    }
                }
            }

            public IEnumerable<IPrimarySourceLocation> GetPrimarySourceLocationsFor(IEnumerable<ILocation> locations)
            {
                // Flattens the per-location results, so three inputs where one is neither kind
                // give two results.
                return locations.SelectMany(l => GetPrimarySourceLocationsFor(l));
            }

            public IEnumerable<IPrimarySourceLocation> GetPrimarySourceLocationsForDefinitionOf(ILocalDefinition localDefinition)
            {
                // No definition location is reported for any local.
                yield break;
            }

            public string GetSourceNameFor(ILocalDefinition localDefinition, out bool isCompilerGenerated)
            {
                // Dummy locals are marked as compiler-generated, but the name is still read from
                // localDefinition.Name in every case.
                isCompilerGenerated = localDefinition is Dummy;
                return localDefinition.Name.Value;
            }
        }

        public ILocalScopeProvider LocalScopeProvider
        {
            get
            {
                // Created on first read and the same instance is returned afterwards.
                if (localScopeProvider == null)
                {
                    localScopeProvider = new CciLocalScopeProvider();
                }
                return localScopeProvider;
            }
        }

        public ISourceLocationProvider SourceLocationProvider
        {
            get
            {
                // Created on first read and reused, as with LocalScopeProvider.
                if (sourceLocationProvider == null)
                {
                    sourceLocationProvider = new CciSourceLocationProvider();
                }
                return sourceLocationProvider;
            }
        }

        /// <summary>
        /// Backing fields for the two lazy properties; null until first access.
        /// </summary>
        private ILocalScopeProvider localScopeProvider;
        private ISourceLocationProvider sourceLocationProvider;

        public string EmitSource(VL.Lang.Symbols.Type type)
        {
            // Maps the VL type to a CCI type reference; ResolvedType then supplies the definition
            // handed to Helpers.EmitSource.
            var cciType = CciMapper.GetType(type);
            return Helpers.EmitSource(Host, cciType.ResolvedType);
		}

        public string EmitSource(VL.Lang.Model.VLPatch vlType)
        {
            // Takes the first compiled type whose Source equals the patch; the Type overload of
            // EmitSource then does the rendering.
            var concreteType = Compilation.Types.FirstOrDefault(t => t.Source == vlType);
            if (concreteType != null) 
            {
                return EmitSource(concreteType);
            }
            // A patch with no compiled type gets this fixed placeholder text instead of emitted
            // source.
            return "// Not in use";
        }
	}
}
