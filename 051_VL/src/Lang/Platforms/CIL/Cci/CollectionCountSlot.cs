/*
 * Exposes another slot's element count as a read-only Int32 that is rebuilt on each read. Read
 * chooses how to get the count from the collection's type, and every write path throws.
 */
using System;
using Microsoft.Cci;
using Microsoft.Cci.Immutable;
using Microsoft.Cci.MutableCodeModel;

namespace VL.Lang.Platforms.CIL.Cci
{
    class CollectionCountSlot : Slot
    {
        const string NOT_SUPPORTED_MSG = "count is read-only";

        public readonly Slot Collection;

        readonly INameTable NameTable;

        public CollectionCountSlot(HostEnvironment host, Slot collection)
            : base(host)
        {
            Collection = collection;
            // The host is cast to MetadataHostEnvironment to reach its name table, which Read uses
            // to build the getter method names.
            NameTable = ((MetadataHostEnvironment)host).NameTable;
            IsInitialized = true;
        }

        public override bool IsCached => true;

        public override bool IsReadOnly => true;

        public override ITypeReference Type => Collection.Type.PlatformType.SystemInt32;

        /// <summary>
        /// The address is only the count expression itself, so no storage location sits behind it.
        /// </summary>
        public override AddressableExpression GetAddress(Scope scope) => new AddressableExpression { Definition = Read(scope), Type = Type };

        /// <summary>
        /// Arrays give a VectorLength node, and ImmutableArray instances call get_Length. Other
        /// types try get_Count, then get_Length, because Call returns null when no method of that
        /// name exists. If neither getter is found, the count is the constant 0.
        /// </summary>
        public override Expression Read(Scope scope)            
        {
            //Get Length for arrays
            if (Collection.Type is IArrayTypeReference)
                return new VectorLength { Vector = Collection.Read(scope), Type = Type };

            // Get Length for ImmutableArray
            if (Collection.Type is IGenericTypeInstanceReference git && git.GenericType.IsSame(Host.ImmutableArrayType))
                return Collection.Call(scope, NameTable.GetNameFor("get_Length"));

            // Read the count - either from Count or from Length
            var expression = Collection.Call(scope, NameTable.GetNameFor("get_Count"))
                ?? Collection.Call(scope, NameTable.GetNameFor("get_Length"))
                ?? new CompileTimeConstant { Value = 0, Type = Type };

            return expression;
        }

        public override IStatement Write(Scope scope, IExpression value) => throw new NotSupportedException(NOT_SUPPORTED_MSG);

        public override TargetExpression IndirectWrite(Scope scope) => throw new NotSupportedException(NOT_SUPPORTED_MSG);
    }
}
