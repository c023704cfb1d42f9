/*
 * Turns a CCI compilation into loaded, pre-jitted runtime types and wraps them in a
 * DynamicReflectionCompilation. Each call reuses the System types of the previous completed call
 * for types that call's mapper already knows, so only new types are loaded into the fresh assembly
 * builder. After loading, TypeMapBuilder walks the symbol types and their patches to map each
 * loaded System.Type back to its symbol type. Cancellation between steps returns the previous
 * result and leaves it as the base for the next call.
 */
using System;
using System.Collections.Generic;

using VL.Lang.Symbols;

using VL.Lang.Model;
using VL.Lang.Patching;
using VL.Lang.Platforms.CIL.Cci;
using VL.Lang.Symbols.Generic;
using VL.Lang.Platforms.CIL.CodeGen;
using VL.Lang.Symbols.Backend;
using System.Threading;
using System.Reflection;
using Microsoft.Cci;
using Microsoft.Cci.ReflectionEmitter;
using Microsoft.Cci.MetadataReader.PEFileFacade;

namespace VL.Lang.Platforms.CIL
{
    class ReflectionEmitter
    {
        readonly Platform FPlatform;
        private readonly ReflectionMapper FParentMapper;
        /// <summary>
        /// Result of the last call that ran to the end, or null until then; its mapper decides
        /// which types need no reload.
        /// </summary>
        private DynamicReflectionCompilation FPreviousCompilation;

        public ReflectionEmitter(Platform platform)
        {
            FPlatform = platform;
            FParentMapper = platform.ReflectionMapper;
        }
                
        /// <summary>
        /// A new loader and assembly builder are made on every call, and the CCI assembly identity
        /// is mapped to that builder so the compilation's own assembly resolves to it.
        /// </summary>
        public DynamicReflectionCompilation EmitCompilation(CciCompilation cciCompilation, CancellationToken ct)
        {
            var loader = new DynamicLoader(cciCompilation.SourceLocationProvider, cciCompilation.LocalScopeProvider, FParentMapper);
            var reflectionMapper = loader.Mapper;

            reflectionMapper.DefineMapping(cciCompilation.Assembly.AssemblyIdentity, loader.AssemblyBuilder);

            var namespaceTypes = new List<INamespaceTypeDefinition>();

            // With a previous result, a type its mapper already resolves is mapped to the existing
            // System.Type instead of being emitted again; e.g. with types A and B where only A was
            // loaded before, only B is passed to Load.
            if (FPreviousCompilation != null)
            {
                var previousMapper = FPreviousCompilation.ReflectionMapper;
                foreach (var type in cciCompilation.Types)
                {
                    var alreadyLoadedType = previousMapper.GetType(type);
                    if (alreadyLoadedType != null)
                    {
                        reflectionMapper.DefineMapping(type, alreadyLoadedType);
                    }
                    else
                    {
                        namespaceTypes.Add(type);
                    }
                }
            }
            else
            {
                // On the first call every type is new, so the whole list is used.
                namespaceTypes = cciCompilation.Types;
            }

            // On cancellation the previous result is returned, which is null on a first call, and
            // FPreviousCompilation is not replaced.
            if (ct.IsCancellationRequested)
                return FPreviousCompilation;

            // Load all definitions
            loader.Load(namespaceTypes);

            if (ct.IsCancellationRequested)
                return FPreviousCompilation;
            
            // JIT all methods
            var loadedTypes = loader.AssemblyBuilder.GetTypes();
            // Forces JIT compilation of every declared method of the loaded types up front;
            // abstract methods have no body and open generic methods can't be prepared without
            // type arguments, so both are skipped.
            foreach (var t in loadedTypes)
            {                
                foreach (var m in t.GetMethods(BindingFlags.Public
                                                | BindingFlags.NonPublic
                                                | BindingFlags.Static
                                                | BindingFlags.Instance
                                                | BindingFlags.DeclaredOnly))
                {
                    if (!m.IsAbstract && !m.ContainsGenericParameters)
                        System.Runtime.CompilerServices.RuntimeHelpers.PrepareMethod(m.MethodHandle);
                }
            }

            if (ct.IsCancellationRequested)
                return FPreviousCompilation;

            var mapper = cciCompilation.CciMapper;
                        
            // The map starts from what the two mappers know, and TypeMapBuilder then extends it.
            var typeMap = ReflectionCompilation.BuildTypeMap(mapper, reflectionMapper);
                        
            var typeMapBuilder = new TypeMapBuilder(typeMap, mapper, reflectionMapper);
            foreach (var type in cciCompilation.Compilation.Types)
            {
                type.Dispatch(typeMapBuilder);
            }

            var result = new DynamicReflectionCompilation(FPlatform, cciCompilation, loader, typeMap);
            // Only a completed compilation becomes the base for the next call.
            this.FPreviousCompilation = result;
            return result;
        }

        /// <summary>
        /// For each symbol type it meets, adds an entry from the loaded System.Type to the symbol
        /// type; the first symbol type mapped to a given System.Type keeps the entry.
        /// </summary>
        class TypeMapBuilder : TypeVisitor<bool>
        {
            private readonly Dictionary<System.Type, VL.Lang.Symbols.Type> typeMap;
            private readonly CciMapper mapper;
            private readonly ReflectionMapper reflectionMapper;
            readonly Traverser traverser;

            public TypeMapBuilder(Dictionary<System.Type, VL.Lang.Symbols.Type> typeMap, CciMapper mapper, ReflectionMapper reflectionMapper)
            {
                this.typeMap = typeMap;
                this.mapper = mapper;
                this.reflectionMapper = reflectionMapper;
                this.traverser = new Traverser(this);
            }

            public override bool Visit(VL.Lang.Symbols.ConcreteType type)
            {                
                TryAddType(type);

                foreach (var operation in type.OperationDefinitions)
                {
                    var patch = operation.Patch;
                    if (patch != null)
                        traverser.Traverse(patch);
                }

                return base.Visit(type);
            }

            /// <summary>
            /// Goes from symbol type to CCI type to System.Type; a key already in the map, such as
            /// one added by BuildTypeMap, is left untouched.
            /// </summary>
            private void TryAddType(VL.Lang.Symbols.Type type)
            {
                var cciType = mapper.GetType(type);
                var type2 = reflectionMapper.GetType(cciType);
                if (!typeMap.ContainsKey(type2))
                {
                    typeMap.Add(type2, type);
                }
            }

            /// <summary>
            /// Walks operation patches, including regions and pins, and adds the type of every data
            /// hub it reaches.
            /// </summary>
            class Traverser : PatchTraverser
            {                
                readonly TypeMapBuilder typeMapBuilder;                

                public Traverser(TypeMapBuilder typeMapBuilder)
                {
                    this.typeMapBuilder = typeMapBuilder;
                    TraverseIntoRegions = true;
                    TraversePins = true;
                }

                public override void TraverseChildren(VL.Lang.Symbols.Backend.DataHub dataHub)
                {
                    typeMapBuilder.TryAddType(dataHub.Type);
                }
            }
        }
    }
}
