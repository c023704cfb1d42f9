/*
 * Describes a built-in multi-dimensional array type whose members are a Length property and an
 * Item indexer. Each property is yielded together with its accessor methods. The indexer's getter
 * and setter take one Int32 index per rank, and the setter adds a trailing parameter of the
 * element type.
 */
using System;
using Microsoft.Cci.Immutable;
using Microsoft.Cci;
using MC = Microsoft.Cci.MutableCodeModel;
using System.Collections.Immutable;
using System.Collections.Generic;
using VL.Model;

namespace VL.Lang.Platforms.CIL
{
    public class Matrix45 : Matrix
    {
        readonly HostEnvironment Host;

        public Matrix45(ITypeReference elementType, uint rank, HostEnvironment host)
            : base(elementType, rank, null, null, host.InternFactory)
        {
            Host = host;
        }

        /// <summary>
        /// Backing slot that CacheNoLock fills using CreateMembers as the factory.
        /// </summary>
        ImmutableArray<ITypeDefinitionMember> FMembers;
        public override IEnumerable<ITypeDefinitionMember> Members => this.CacheNoLock(ref FMembers, CreateMembers);

        IEnumerable<ITypeDefinitionMember> CreateMembers()
        {
            var lengthProperty = CreateLengthProperty();
            yield return lengthProperty;

            // Accessors are yielded as members of the type in their own right, after the property
            // that owns them.
            foreach (var accessor in lengthProperty.Accessors)
                yield return (ITypeDefinitionMember)accessor;

            var indexerProperty = CreateIndexerProperty();
            yield return indexerProperty;

            foreach (var accessor in indexerProperty.Accessors)
                yield return (ITypeDefinitionMember)accessor;
        }

        BuiltInPropertyDefinition CreateLengthProperty()
        {
            var nameTable = Host.NameTable;
            var getter = new BuiltInMethodDefinition(Host, this, nameTable.GetNameFor("get_Length"), Host.PlatformType.SystemInt32, null);
            // Null is passed for the setter, and the property's type is taken from the getter's
            // Int32 return type.
            return new BuiltInPropertyDefinition(this, nameTable.GetNameFor("Length"), getter.Type, getter, null);
        }

        BuiltInPropertyDefinition CreateIndexerProperty()
        {
            var getter = new BuiltInMethodDefinition(Host, this, Host.NameTable.GetNameFor("get_Item"), ElementType, null);
            // Parameter names are 1-based while Index is 0-based, so a rank of 2 gives index1 at 0
            // and index2 at 1.
            for (int i = 0; i < Rank; i++)
                getter.AddParameter(new MC.ParameterDefinition() { ContainingSignature = getter, Index = (ushort)i, Name = Host.NameTable.GetNameFor(string.Format("index{0}", i+1)), Type = Host.PlatformType.SystemInt32 });

            var setter = new BuiltInMethodDefinition(Host, this, Host.NameTable.GetNameFor("set_Item"), Host.PlatformType.SystemVoid, null);
            for (int i = 0; i < Rank; i++)
                setter.AddParameter(new MC.ParameterDefinition() { ContainingSignature = setter, Index = (ushort)i, Name = Host.NameTable.GetNameFor(string.Format("index{0}", i+1)), Type = Host.PlatformType.SystemInt32 });

            // Index is the setter's current ParameterCount, so for rank 2 the value parameter
            // lands at 2, after all the indices.
            setter.AddParameter(new MC.ParameterDefinition() { ContainingSignature = setter, Index = setter.ParameterCount, Name = Host.NameTable.value, Type = ElementType });

            // The indexer's type comes from the getter, which is the element type.
            return new BuiltInPropertyDefinition(this, Host.NameTable.GetNameFor("Item"), getter.Type, getter, setter);
        }
    }
}
