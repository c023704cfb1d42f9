/*
 * Resolves the compiler's symbols for a fixed set of runtime and library types on the active
 * platform and caches them. Each property asks the platform for its type once, on first read, and
 * stores the result in a backing field. Delegate, Tuple and ValueTuple symbols depend on an arity,
 * so they are cached per arity in immutable dictionaries that are swapped through
 * ImmutableInterlocked. Array symbols of any rank come straight from the platform. Any other Type
 * goes to the symbol source provider.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using VL.AppServices.CompilerServices.CustomRegion;
using VL.Lang.Symbols;
using VL.Core;
using Path = VL.Lib.IO.Path;
using Spread = VL.Lib.Collections.Spread;
using ObsoleteAttribute = System.ObsoleteAttribute;
using VL.Lib.Collections;

namespace VL.Lang.Platforms.Roslyn
{
    /// <summary>
    /// Implements IPlatformTypes over the platform that the given SymbolSourceProvider exposes when
    /// the instance is built through the internal constructor.
    /// </summary>
    public class PlatformTypes : IPlatformTypes
    {
        private readonly SymbolSourceProvider symbolSourceProvider;
        private readonly Platform platform;
        /// <summary>
        /// Backing fields for the lazy properties below. Each stays null until its property is
        /// first read and afterwards holds the resolved symbol, since nothing else in the class
        /// assigns them.
        /// </summary>
        private IConcreteTypeSymbol? @object;
        private IConcreteTypeSymbol? float32;
        private IConcreteTypeSymbol? float64;
        private IConcreteTypeSymbol? int16;
        private IConcreteTypeSymbol? uint16;
        private IConcreteTypeSymbol? int32;
        private IConcreteTypeSymbol? uint32;
        private IConcreteTypeSymbol? int64;
        private IConcreteTypeSymbol? uint64;
        private IConcreteTypeSymbol? @byte;
        private IConcreteTypeSymbol? @sbyte;
        private IConcreteTypeSymbol? @bool;
        private IConcreteTypeSymbol? @char;
        private IConcreteTypeSymbol? @void;
        private IConcreteTypeSymbol? @string;
        private IConcreteTypeSymbol? sequence;
        private IConcreteTypeSymbol? observable;
        private IConcreteTypeSymbol? ireadonlylist;
        private IConcreteTypeSymbol? ireadonlycollection;
        private IConcreteTypeSymbol? spread;
        private IConcreteTypeSymbol? disposable;
        private IConcreteTypeSymbol? nodecontext;
        private IConcreteTypeSymbol? vlobject;
        private IConcreteTypeSymbol? vlfactory;
        private IConcreteTypeSymbol? vltype;
        private IConcreteTypeSymbol? array;
        private IConcreteTypeSymbol? immutablearray;
        private IConcreteTypeSymbol? dictionary;
        private IConcreteTypeSymbol? immutabledict;
        private IConcreteTypeSymbol? equalityComparer;
        private IConcreteTypeSymbol? systemType;
        private IConcreteTypeSymbol? vlnode;
        private IConcreteTypeSymbol? customRegion;
        private IConcreteTypeSymbol? regionT;
        private IConcreteTypeSymbol? dynamicEnum;
        private IConcreteTypeSymbol? path;
        private IConcreteTypeSymbol? obsoleteAttribute;
        private IConcreteTypeSymbol? customRegionAttribute;
        private IConcreteTypeSymbol? iStartUp;
        private IConcreteTypeSymbol? iMonadicValue;
        private IConcreteTypeSymbol? iMonadicValueT;
        private IConcreteTypeSymbol? regionAttribute;
        /// <summary>
        /// Delegate symbols keyed by input and output count, starting empty. The dictionary is
        /// never mutated in place; GetOrAdd replaces the whole reference with a new dictionary that
        /// holds the added key.
        /// </summary>
        private ImmutableDictionary<(int InputCount, int OutputCount), IConcreteTypeSymbol> funcs = ImmutableDictionary<(int, int), IConcreteTypeSymbol>.Empty;
        /// <summary>
        /// Reference Tuple symbols keyed by element count. The valueTuples field below works the
        /// same way for ValueTuple.
        /// </summary>
        private ImmutableDictionary<int, IConcreteTypeSymbol> tuples = ImmutableDictionary<int, IConcreteTypeSymbol>.Empty;
        private ImmutableDictionary<int, IConcreteTypeSymbol> valueTuples = ImmutableDictionary<int, IConcreteTypeSymbol>.Empty;

        internal PlatformTypes(SymbolSourceProvider symbolSourceProvider)
        {
            // The provider is kept for GetTypeSymbol(Type), while the properties and arity lookups
            // resolve through the platform read here once.
            this.symbolSourceProvider = symbolSourceProvider;
            this.platform = symbolSourceProvider.Platform;
        }

        /// <summary>
        /// Each property uses the same pattern: ??= resolves the runtime type together with the
        /// assembly identity on first read, and later reads return the stored symbol. Two threads
        /// reading at once may both resolve, and the later write wins. The cast throws
        /// InvalidCastException if the platform returns a symbol that is not an
        /// IConcreteTypeSymbol.
        /// </summary>
        public IConcreteTypeSymbol Object => @object ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(object), platform.SystemRuntimeIdentity);

        public IConcreteTypeSymbol Float32 => float32 ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(float), platform.SystemRuntimeIdentity);

        public IConcreteTypeSymbol Float64 => float64 ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(double), platform.SystemRuntimeIdentity);

        public IConcreteTypeSymbol Integer16 => int16 ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(short), platform.SystemRuntimeIdentity);

        public IConcreteTypeSymbol UnsignedInteger16 => uint16 ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(ushort), platform.SystemRuntimeIdentity);

        public IConcreteTypeSymbol Integer32 => int32 ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(int), platform.SystemRuntimeIdentity);

        public IConcreteTypeSymbol UnsignedInteger32 => uint32 ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(uint), platform.SystemRuntimeIdentity);

        public IConcreteTypeSymbol Integer64 => int64 ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(long), platform.SystemRuntimeIdentity);

        public IConcreteTypeSymbol UnsignedInteger64 => uint64 ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(ulong), platform.SystemRuntimeIdentity);

        public IConcreteTypeSymbol Byte => @byte ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(byte), platform.SystemRuntimeIdentity);

        public IConcreteTypeSymbol SignedByte => @sbyte ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(sbyte), platform.SystemRuntimeIdentity);

        public IConcreteTypeSymbol Boolean => @bool ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(bool), platform.SystemRuntimeIdentity);

        public IConcreteTypeSymbol Char => @char ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(char), platform.SystemRuntimeIdentity);

        public IConcreteTypeSymbol Void => @void ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(void), platform.SystemRuntimeIdentity);

        public IConcreteTypeSymbol String => @string ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(string), platform.SystemRuntimeIdentity);

        public IConcreteTypeSymbol SystemType => systemType ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(Type), platform.SystemRuntimeIdentity);

        /// <summary>
        /// Path here is the VL.Lib.IO.Path alias from the usings, not System.IO.Path, and it is
        /// resolved with the VL core identity rather than the runtime one.
        /// </summary>
        public IConcreteTypeSymbol Path => path ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(Path), platform.VLCoreIdentity);

        /// <summary>
        /// Open generic definitions such as IEnumerable&lt;&gt; are passed, so this and the other
        /// generic properties hold the unconstructed definition symbol.
        /// </summary>
        public IConcreteTypeSymbol Sequence => sequence ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(IEnumerable<>), platform.SystemRuntimeIdentity);

        public IConcreteTypeSymbol Observable => observable ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(IObservable<>), platform.SystemRuntimeIdentity);

        public IConcreteTypeSymbol IReadOnlyList => ireadonlylist ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(IReadOnlyList<>), platform.SystemRuntimeIdentity);

        public IConcreteTypeSymbol IReadOnlyCollection => ireadonlycollection ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(IReadOnlyCollection<>), platform.SystemRuntimeIdentity);

        /// <summary>
        /// Written out in full because the Spread alias names the non-generic
        /// VL.Lib.Collections.Spread, and an alias can't take type arguments.
        /// </summary>
        public IConcreteTypeSymbol Spread => spread ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(VL.Lib.Collections.Spread<>), platform.VLCoreIdentity);

        public IConcreteTypeSymbol Disposable => disposable ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(IDisposable), platform.SystemRuntimeIdentity);

        public IConcreteTypeSymbol NodeContext => nodecontext ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(NodeContext), platform.VLCoreIdentity);

        public IConcreteTypeSymbol IVLObject => vlobject ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(IVLObject), platform.VLCoreIdentity);

        public IConcreteTypeSymbol IVLNode => vlnode ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(IVLNode), platform.VLCoreIdentity);

        public IConcreteTypeSymbol IVLFactory => vlfactory ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(IVLFactory), platform.VLCoreIdentity);

        public IConcreteTypeSymbol IVLTypeInfo => vltype ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(IVLTypeInfo), platform.VLCoreIdentity);

        public IConcreteTypeSymbol ImmutableDictionary => immutabledict ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(ImmutableDictionary<,>), platform.SystemCollectionsImmutableIdentity);

        public IConcreteTypeSymbol Dictionary => dictionary ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(Dictionary<,>), platform.SystemCollectionsIdentity);

        /// <summary>
        /// Caches the rank-1 array symbol, the symbol for T[]. GetArrayType already returns
        /// IConcreteTypeSymbol, so no cast is needed.
        /// </summary>
        public IConcreteTypeSymbol Array => array ??= GetArrayType(1);

        public IConcreteTypeSymbol ImmutableArray => immutablearray ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(ImmutableArray<>), platform.SystemCollectionsImmutableIdentity);

        public IConcreteTypeSymbol EqualityComparer => equalityComparer ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(EqualityComparer<>), platform.SystemCollectionsIdentity);

        public IConcreteTypeSymbol CustomRegion => customRegion ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(VL.AppServices.CompilerServices.CustomRegion.CustomRegion), platform.VLAppServicesIdentity);

        public IConcreteTypeSymbol IRegionT => regionT ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(VL.Core.PublicAPI.IRegion<>), platform.VLCoreIdentity);

        public IConcreteTypeSymbol DynamicEnum => dynamicEnum ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(IDynamicEnum), platform.VLCoreIdentity);

        public IConcreteTypeSymbol ObsoleteAttribute => obsoleteAttribute ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(ObsoleteAttribute), platform.SystemRuntimeIdentity);

        public IConcreteTypeSymbol CustomRegionAttribute => customRegionAttribute ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(VL.AppServices.CompilerServices.CustomRegion.CustomRegionAttribute), platform.VLAppServicesIdentity);

        public IConcreteTypeSymbol RegionAttribute => regionAttribute ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(VL.Core.PublicAPI.RegionAttribute), platform.VLCoreIdentity);

        public IConcreteTypeSymbol IStartup => iStartUp ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(IStartup), platform.VLCoreIdentity);

        public IConcreteTypeSymbol IMonadicValue => iMonadicValue ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(IMonadicValue), platform.VLCoreIdentity);

        public IConcreteTypeSymbol IMonadicValueOfT => iMonadicValueT ??= (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(IMonadicValue<>), platform.VLCoreIdentity);

        /// <summary>
        /// Asks the platform again on every call without caching here; only rank 1 is kept, through
        /// the Array property.
        /// </summary>
        public IConcreteTypeSymbol GetArrayType(uint rank)
        {
            return platform.GetArrayType(rank);
        }

        /// <summary>
        /// Maps an arity to a delegate definition, looked up by metadata name in the assembly that
        /// defines Action. With no outputs the result is Action or Action`n; with outputs it is
        /// Func, whose extra type parameter is the result. For example, (0, 0) gives System.Action,
        /// (2, 0) gives System.Action`2 and (1, 1) gives System.Func`2. Under contention the
        /// factory may run more than once, but GetOrAdd stores only one symbol per key.
        /// </summary>
        public IConcreteTypeSymbol GetFuncType(int inputCount, int outputCount)
        {
            return ImmutableInterlocked.GetOrAdd(ref funcs, (inputCount, outputCount), x =>
            {
                var (inputCount, outputCount) = x;
                if (outputCount == 0)
                {
                    // The non-generic Action has no backtick arity suffix, so the suffix is added
                    // only when there is at least one input.
                    var typeName = "System.Action";
                    if (inputCount > 0)
                        typeName += $"`{inputCount}";
                    var type = typeof(Action)
                        .Assembly
                        .GetType(typeName);
                    return (IConcreteTypeSymbol)platform.GetTypeSymbol(type, platform.SystemRuntimeIdentity);
                }
                else
                {
                    // The input count plus one accounts for Func's trailing result type parameter,
                    // so two inputs give System.Func`3.
                    var typeName = $"System.Func`{inputCount + 1}";
                    var type = typeof(Action)
                        .Assembly
                        .GetType(typeName);
                    return (IConcreteTypeSymbol)platform.GetTypeSymbol(type, platform.SystemRuntimeIdentity);
                }
            });
        }

        /// <summary>
        /// Builds the metadata name from the count, so 3 gives System.Tuple`3, and caches the
        /// symbol per count like the delegate symbols.
        /// </summary>
        public IConcreteTypeSymbol GetTupleType(int count)
        {
            return ImmutableInterlocked.GetOrAdd(ref tuples, count, c =>
            {
                var typeName = $"System.Tuple`{c}";
                var type = typeof(Tuple)
                    .Assembly
                    .GetType(typeName);
                return (IConcreteTypeSymbol)platform.GetTypeSymbol(type, platform.SystemRuntimeIdentity);
            });
        }

        /// <summary>
        /// Maps counts 0 to 8 to the matching ValueTuple definition, with 0 being the non-generic
        /// ValueTuple and 8 the form whose last parameter TRest holds further elements. Any other
        /// count, including negative ones, throws from the factory, so nothing is stored and every
        /// such call throws again.
        /// </summary>
        public IConcreteTypeSymbol GetValueTupleType(int count)
        {
            return ImmutableInterlocked.GetOrAdd(ref valueTuples, count, c =>
            {
                switch (c)
                {
                    case 0:
                        return (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(ValueTuple), platform.SystemRuntimeIdentity);
                    case 1:
                        return (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(ValueTuple<>), platform.SystemRuntimeIdentity);
                    case 2:
                        return (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(ValueTuple<,>), platform.SystemRuntimeIdentity);
                    case 3:
                        return (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(ValueTuple<,,>), platform.SystemRuntimeIdentity);
                    case 4:
                        return (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(ValueTuple<,,,>), platform.SystemRuntimeIdentity);
                    case 5:
                        return (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(ValueTuple<,,,,>), platform.SystemRuntimeIdentity);
                    case 6:
                        return (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(ValueTuple<,,,,,>), platform.SystemRuntimeIdentity);
                    case 7:
                        return (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(ValueTuple<,,,,,,>), platform.SystemRuntimeIdentity);
                    case 8:
                        return (IConcreteTypeSymbol)platform.GetTypeSymbol(typeof(ValueTuple<,,,,,,,>), platform.SystemRuntimeIdentity);
                    default: throw new ArgumentException($"A tuple can't have more than 8 parameters.");
                }
            });
        }

        /// <summary>
        /// Unlike the properties, this goes through the symbol source provider with null metadata
        /// and no assembly identity. It returns the general ITypeSymbol without a cast and is not
        /// cached here.
        /// </summary>
        public VL.Lang.Symbols.ITypeSymbol GetTypeSymbol(Type type) => symbolSourceProvider.GetTypeSymbol(type, metadata: null);
    }
}
