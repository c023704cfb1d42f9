using System;

namespace VL.Lang.Symbols.Mutable
{
    // Markers on the members of the editable symbol builders (they tell which members are child
    // collections, which don't take part in equality and which interface a member stands for).
    // Nothing reads them at runtime.

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    sealed class ChildrenCollectionAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    sealed class IgnoreForEqualityAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    sealed class ForeignInterfaceAttribute : Attribute
    {
        public ForeignInterfaceAttribute(Type interfaceType)
        {
            InterfaceType = interfaceType;
        }

        public Type InterfaceType { get; }
    }
}
