/*
 * Describes a one-dimensional array type for the CCI metadata model, built on CCI's vector type,
 * and adds extra surface to it. The interface list is extended with the host's read-only
 * collection and read-only list interface types, each instantiated with the element type. The
 * members are replaced by a Length property and an Item indexer made from built-in method
 * definitions, and they are created on first use and cached.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.Cci;
using Microsoft.Cci.Immutable;
using Microsoft.Cci.MutableCodeModel;
using VL.Model;

namespace VL.Lang.Platforms.CIL
{
    public class Vector45 : Microsoft.Cci.Immutable.Vector
    {
        private readonly HostEnvironment Host;

        /// <summary>
        /// Cache behind Members, filled on first access.
        /// </summary>
        private ImmutableArray<ITypeDefinitionMember> FMembers;

        public Vector45(ITypeReference elementType, HostEnvironment host) : base(elementType, host.InternFactory)
        {
            Host = host;
        }

        protected override IEnumerable<ITypeReference> GetInterfaceList()
        {
            // Keeps every interface the base type reports and appends the two generic ones after
            // them.
            var interfaces = base.GetInterfaceList().ToList();

            var elementType = IteratorHelper.GetSingletonEnumerable(ElementType);
            interfaces.Add(new Microsoft.Cci.Immutable.GenericTypeInstanceReference(Host.ReadOnlyCollectionInterfaceType, elementType, InternFactory));
            interfaces.Add(new Microsoft.Cci.Immutable.GenericTypeInstanceReference(Host.ReadOnlyListInterfaceType, elementType, InternFactory));

            return interfaces.AsReadOnly();
        }

        public override IEnumerable<ITypeDefinitionMember> Members => InterlockedHelper.CacheNoLock<ITypeDefinitionMember>(ref FMembers, CreateMembers);

        /// <summary>
        /// Yields each property followed by its accessors, with Length first and the indexer
        /// second.
        /// </summary>
        private IEnumerable<ITypeDefinitionMember> CreateMembers()
        {
            var lengthProperty = CreateLengthProperty();
            yield return lengthProperty;
            foreach (var method in lengthProperty.Accessors)
                yield return (ITypeDefinitionMember)method;

            var indexerProperty = CreateIndexerProperty();
            yield return indexerProperty;
            foreach (var method in indexerProperty.Accessors)
                yield return (ITypeDefinitionMember)method;
        }

        private BuiltInPropertyDefinition CreateLengthProperty()
        {
            var nameTable = Host.NameTable;
            // Length is read-only: its getter returns Int32 and no setter is passed.
            var getterMethod = new BuiltInMethodDefinition(Host, this, nameTable.GetNameFor("get_Length"), Host.PlatformType.SystemInt32, null);
            return new BuiltInPropertyDefinition(this, nameTable.GetNameFor("Length"), getterMethod.Type, getterMethod, null);
        }

        private BuiltInPropertyDefinition CreateIndexerProperty()
        {
            // The getter takes an Int32 index and returns the element type; the setter takes the
            // index at position 0 and the value at position 1 and returns void, following the
            // usual get_Item and set_Item shapes.
            var getterMethod = new BuiltInMethodDefinition(Host, this, Host.NameTable.GetNameFor("get_Item"), ElementType, null);
            getterMethod.AddParameter(new ParameterDefinition() { ContainingSignature = getterMethod, Index = 0, Name = Host.NameTable.GetNameFor("index"), Type = Host.PlatformType.SystemInt32 });
            var setterMethod = new BuiltInMethodDefinition(Host, this, Host.NameTable.GetNameFor("set_Item"), Host.PlatformType.SystemVoid, null);
            setterMethod.AddParameter(new ParameterDefinition() { ContainingSignature = setterMethod, Index = 0, Name = Host.NameTable.GetNameFor("index"), Type = Host.PlatformType.SystemInt32 });
            setterMethod.AddParameter(new ParameterDefinition() { ContainingSignature = setterMethod, Index = 1, Name = Host.NameTable.value, Type = ElementType });
            return new BuiltInPropertyDefinition(this, Host.NameTable.GetNameFor("Item"), getterMethod.Type, getterMethod, setterMethod);
        }
    }
}
