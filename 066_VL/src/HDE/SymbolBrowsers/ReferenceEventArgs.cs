using System;
using VL.Model;

namespace VL.HDE.SymbolBrowsers
{
    /// <summary>
    /// Allow to wrap around a struct, making it like a reference type
    /// </summary>
    /// <typeparam name="T"> A struct probably, or it makes little sense</typeparam>
    public sealed class Ref<T>
    {
        /// <summary>
        /// Mutable field, so every holder of the same Ref sees an update made through any of them.
        /// </summary>
        public T Value;

        public Ref(T value)
        {
            Value = value;
        }
    }

    public class ReferenceEventArgs : EventArgs
    {
        public readonly ISymbolReference Reference;
        public readonly Patch Patch;
        public readonly string Name;

        /// <summary>
        /// Name is optional and stays null when omitted.
        /// </summary>
        public ReferenceEventArgs(ISymbolReference reference, Patch patch, string name = null)
        {
            Reference = reference;
            Patch = patch;
            Name = name;
        }

        /// <summary>
        /// Null when the reference is not a ChoiceBasedNodeReference, so callers check this and
        /// TypeReference to tell the kind.
        /// </summary>
        public ChoiceBasedNodeReference NodeReference =>
            Reference as ChoiceBasedNodeReference;

        public TypeReference TypeReference =>
            Reference as TypeReference;
    }
}
