using System;

namespace VL.Core
{
    /// <summary>
    /// What a monadic type filter gets to see of a type that may be lifted into a monadic value
    /// (its VL name and category, how it behaves, and its .NET type if known at compile time).
    /// </summary>
    public sealed class TypeDescriptor
    {
        public TypeDescriptor(string name, string category, bool isImmutable, bool isValueType, bool isUnmanagedType, Type clrType)
        {
            Name = name;
            Category = category;
            IsImmutable = isImmutable;
            IsValueType = isValueType;
            IsUnmanagedType = isUnmanagedType;
            ClrType = clrType;
        }

        public string Name { get; }

        public string Category { get; }

        public bool IsImmutable { get; }

        public bool IsValueType { get; }

        public bool IsUnmanagedType { get; }

        /// <summary>
        /// Null if the type is only known once the program is compiled.
        /// </summary>
        public Type ClrType { get; }
    }
}
