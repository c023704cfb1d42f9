/*
 * Models enumeration types as immutable types whose single direct supertype is the base type given
 * to the constructor. Each entry pairs a name, an index and a primitive value. WrapSystemEnum
 * fills those entries from a CLR enum, storing each value as a 32-bit integer of the global host.
 */
using System;
using System.Collections.Generic;

namespace VL.Lang.Symbols
{
    public class EnumType : ConcreteType
    {
        public EnumType(ConcreteType baseType, Category parentCategory) : base(parentCategory)
        {
            this.BaseType = baseType;
            this.IsImmutableDefinition = true;
        }

        /// <summary>
        /// One named member: Index is its position in Entries, Value is its underlying value, and
        /// ToString shows them as Name = Value.
        /// </summary>
        public class EnumEntry
        {
            public readonly string Name;
            public readonly int Index;
            public readonly IPrimitiveValue Value;
            
            public EnumEntry(string name, int index, IPrimitiveValue value)
            {
                this.Name = name;
                this.Index = index;
                this.Value = value;
            }

            public override string ToString()
            {
                return string.Format("{0} = {1}", Name, Value);
            }
        }

        public IEnumerable<EnumEntry> Entries
        {
            get;
            set;
        }

        public ConcreteType BaseType
        {
            get;
            private set;
        }

        protected override ConcreteType CreateInstance(Category parentCategory)
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<ConcreteType> DirectSuperTypes
        {
            get
            {
                // Exactly one supertype is yielded, even when BaseType is null.
                yield return BaseType;
            }
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public void WrapSystemEnum(System.Type eno)
        {
            // Entries are indexed in the order of Enum.GetNames and carry the CLR enum's
            // underlying values; an enum with values 1 and 5 gets entries with values 1 and 5.
            var entries = new List<EnumEntry>();
            // GetNames and GetValues list constants in the same order, so names[i] and the value
            // at i describe the same member.
            var names = Enum.GetNames(eno);
            var values = Enum.GetValues(eno);
            for (int i = 0; i < names.Length; i++)
            {
                // Convert.ToInt64 accepts any underlying integer type, and the unchecked cast
                // keeps the low 32 bits, so a long value of 4294967297 becomes 1. UInt64 values
                // above Int64.MaxValue make Convert.ToInt64 throw.
                entries.Add(new EnumEntry(names[i], i, new PrimitiveValue(SymbolHost.GSymbolHost.Integer32, unchecked((int)Convert.ToInt64(values.GetValue(i))))));
            }
            Entries = entries;
        }
    }
}
