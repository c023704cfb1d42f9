/*
 * Resolves the platform's well-known types to type symbols through the importer: primitives,
 * strings, collections, delegates and host-specific types. Each property fills its own backing
 * field on first read via InterlockedHelper.CacheNoLock and returns the cached symbol afterwards.
 * Primitive types come from the CCI platform type and host types from the HostEnvironment, while
 * the array type comes directly from the importer. GetFuncType and GetTupleType build references
 * on every call and do not cache.
 */
using System;
using System.Collections.Generic;
using Microsoft.Cci;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.CIL
{
    class PlatformTypes : IPlatformTypes
    {
        /// <summary>
        /// Supplies the references for the host-specific types and the core assembly used for
        /// delegate lookups.
        /// </summary>
        readonly HostEnvironment FHost;
        readonly Importer FImporter;

        /// <summary>
        /// Backing fields, one per property, each written through CacheNoLock.
        /// </summary>
        IConcreteTypeSymbol FObjectType;
        IConcreteTypeSymbol FFloat32;
        IConcreteTypeSymbol FFloat64;
        IConcreteTypeSymbol FInteger16;
        IConcreteTypeSymbol FUnsignedInteger16;
        IConcreteTypeSymbol FInteger32;
        IConcreteTypeSymbol FUnsignedInteger32;
        IConcreteTypeSymbol FInteger64;
        IConcreteTypeSymbol FUnsignedInteger64;
        IConcreteTypeSymbol FByte;
        IConcreteTypeSymbol FSignedByte;
        IConcreteTypeSymbol FBoolean;
        IConcreteTypeSymbol FChar;
        IConcreteTypeSymbol FVoid;
        IConcreteTypeSymbol FString;
        IConcreteTypeSymbol FSequence;
        IConcreteTypeSymbol FSpread;
        IConcreteTypeSymbol FIReadOnlyList;
        IConcreteTypeSymbol FImmutableLifetimeManager;
        IConcreteTypeSymbol FDisposable;
        IConcreteTypeSymbol FObservable;
        IConcreteTypeSymbol FNodeContext;
        IConcreteTypeSymbol FVLObject;
        IConcreteTypeSymbol FVLFactory;
        IConcreteTypeSymbol FVLType;
        IConcreteTypeSymbol FImmutableDictionary;
        IConcreteTypeSymbol FDictionary;
        IConcreteTypeSymbol FArray;
        IConcreteTypeSymbol FImmutableArray;

        public PlatformTypes(HostEnvironment host, Importer importer)
        {
            FHost = host;
            FImporter = importer;
        }

        public IScope Scope => Dummy.Scope;

        public IConcreteTypeSymbol Object => InterlockedHelper.CacheNoLock(ref FObjectType, () => GetTypeSymbol(CciPlatformType.SystemObject));

        public IConcreteTypeSymbol Float32 => InterlockedHelper.CacheNoLock(ref FFloat32, () => GetTypeSymbol(CciPlatformType.SystemFloat32));

        public IConcreteTypeSymbol Float64 => InterlockedHelper.CacheNoLock(ref FFloat64, () => GetTypeSymbol(CciPlatformType.SystemFloat64));

        public IConcreteTypeSymbol Integer16 => InterlockedHelper.CacheNoLock(ref FInteger16, () => GetTypeSymbol(CciPlatformType.SystemInt16));

        public IConcreteTypeSymbol UnsignedInteger16 => InterlockedHelper.CacheNoLock(ref FUnsignedInteger16, () => GetTypeSymbol(CciPlatformType.SystemUInt16));

        public IConcreteTypeSymbol Integer32 => InterlockedHelper.CacheNoLock(ref FInteger32, () => GetTypeSymbol(CciPlatformType.SystemInt32));

        public IConcreteTypeSymbol UnsignedInteger32 => InterlockedHelper.CacheNoLock(ref FUnsignedInteger32, () => GetTypeSymbol(CciPlatformType.SystemUInt32));

        public IConcreteTypeSymbol Integer64 => InterlockedHelper.CacheNoLock(ref FInteger64, () => GetTypeSymbol(CciPlatformType.SystemInt64));

        public IConcreteTypeSymbol UnsignedInteger64 => InterlockedHelper.CacheNoLock(ref FUnsignedInteger64, () => GetTypeSymbol(CciPlatformType.SystemUInt64));

        /// <summary>
        /// Byte maps to the unsigned 8-bit type and SignedByte to the signed one, following the
        /// .NET naming.
        /// </summary>
        public IConcreteTypeSymbol Byte => InterlockedHelper.CacheNoLock(ref FByte, () => GetTypeSymbol(CciPlatformType.SystemUInt8));

        public IConcreteTypeSymbol SignedByte => InterlockedHelper.CacheNoLock(ref FSignedByte, () => GetTypeSymbol(CciPlatformType.SystemInt8));

        public IConcreteTypeSymbol Boolean => InterlockedHelper.CacheNoLock(ref FBoolean, () => GetTypeSymbol(CciPlatformType.SystemBoolean));

        public IConcreteTypeSymbol Char => InterlockedHelper.CacheNoLock(ref FChar, () => GetTypeSymbol(CciPlatformType.SystemChar));

        public IConcreteTypeSymbol Void => InterlockedHelper.CacheNoLock(ref FVoid, () => GetTypeSymbol(CciPlatformType.SystemVoid));

        public IConcreteTypeSymbol String => InterlockedHelper.CacheNoLock(ref FString, () => GetTypeSymbol(CciPlatformType.SystemString));

        /// <summary>
        /// Unlike the other properties, this one is taken straight from the importer's imported
        /// array type rather than resolved from a type reference.
        /// </summary>
        public IConcreteTypeSymbol Array => InterlockedHelper.CacheNoLock(ref FArray, () => FImporter.ImportedArrayType);

        public IConcreteTypeSymbol ImmutableArray => InterlockedHelper.CacheNoLock(ref FImmutableArray, () => GetTypeSymbol(FHost.ImmutableArrayType));

        public IConcreteTypeSymbol Sequence => InterlockedHelper.CacheNoLock(ref FSequence, () => GetTypeSymbol(FHost.IEnumerableType));

        public IConcreteTypeSymbol Observable => InterlockedHelper.CacheNoLock(ref FObservable, () => GetTypeSymbol(FHost.IObservableType));

        public IConcreteTypeSymbol Spread => InterlockedHelper.CacheNoLock(ref FSpread, () => GetTypeSymbol(FHost.SpreadType));

        public IConcreteTypeSymbol IReadOnlyList => InterlockedHelper.CacheNoLock(ref FIReadOnlyList, () => GetTypeSymbol(FHost.ReadOnlyListInterfaceType));

        public IConcreteTypeSymbol ImmutableLifetimeManager => InterlockedHelper.CacheNoLock(ref FImmutableLifetimeManager, () => GetTypeSymbol(FHost.ImmutableLifetimeManagerType));

        public IConcreteTypeSymbol ImmutableDictionary => InterlockedHelper.CacheNoLock(ref FImmutableDictionary, () => GetTypeSymbol(FHost.ImmutableDictionaryType));

        public IConcreteTypeSymbol Dictionary => InterlockedHelper.CacheNoLock(ref FDictionary, () => GetTypeSymbol(FHost.DictionaryType));

        public IConcreteTypeSymbol Disposable => InterlockedHelper.CacheNoLock(ref FDisposable, () => GetTypeSymbol(FHost.DisposableInterfaceType));

        public IConcreteTypeSymbol NodeContext => InterlockedHelper.CacheNoLock(ref FNodeContext, () => GetTypeSymbol(FHost.NodeContextType));

        public IConcreteTypeSymbol VLObject => InterlockedHelper.CacheNoLock(ref FVLObject, () => GetTypeSymbol(FHost.VLObjectInterfaceType));

        public IConcreteTypeSymbol VLFactory => InterlockedHelper.CacheNoLock(ref FVLFactory, () => GetTypeSymbol(FHost.VLFactoryInterfaceType));

        public IConcreteTypeSymbol VLType => InterlockedHelper.CacheNoLock(ref FVLType, () => GetTypeSymbol(FHost.VLTypeInfoInterfaceType));

        IPlatformType CciPlatformType => FHost.PlatformType;

        /// <summary>
        /// The as cast yields null when the importer returns a symbol that is not a concrete type,
        /// so callers of these properties may receive null in that case.
        /// </summary>
        IConcreteTypeSymbol GetTypeSymbol(ITypeReference typeReference)
            => FImporter.GetTypeSymbol(typeReference) as IConcreteTypeSymbol;

        /// <summary>
        /// Only whether outputCount is zero matters. Zero gives System.Action with inputCount type
        /// parameters, and any other count gives System.Func with inputCount + 1, the extra one
        /// being the return type. For example, (2, 0) gives Action with 2 type parameters, and both
        /// (2, 1) and (2, 3) give Func with 3.
        /// </summary>
        public IConcreteTypeSymbol GetFuncType(int inputCount, int outputCount)
        {
            if (outputCount == 0)
            {
                // The reference names the generic type in the core assembly by namespace, name and
                // type parameter count.
                var closedActionTypeReference = FHost.PlatformType.CreateReference(FHost.CoreAssembly, (ushort)inputCount, "System", "Action");
                return GetTypeSymbol(closedActionTypeReference);
            }
            else
            {
                var closedFuncTypeReference = FHost.PlatformType.CreateReference(FHost.CoreAssembly, (ushort)(inputCount + 1), "System", "Func");
                return GetTypeSymbol(closedFuncTypeReference);
            }
        }

        public IConcreteTypeSymbol GetTupleType(int count)
        {
            // The host supplies the tuple type reference for the given element count, and it is
            // resolved here without caching.
            return GetTypeSymbol(FHost.GetTupleType(count));
        }
    }
}
