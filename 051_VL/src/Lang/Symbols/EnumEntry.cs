/*
 * Holds one enum member's name, its position and its underlying value, with ToString giving "Name
 * = Value".
 */
using VL.Core;
using System;

namespace VL.Lang.Symbols
{
    public class EnumEntry
    {
        public readonly string Name;
        public readonly int Index;
        public readonly object Value;

        public EnumEntry(string name, int index, object value)
        {
            Name = name;
            Index = index;
            Value = value;
        }

        public override string ToString()
        {
            return string.Format("{0} = {1}", Name, Value);
        }
    }
}
