using System;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// Written into a compiled patch assembly for each process it defines (the target compilation emits it; the
    /// compiled symbol source reads it back): name, category, smell, the type it runs on, whether it has a state
    /// output, its operations (fragments) and which of them are default fragments.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ProcessAttribute : Attribute
    {
        public ProcessAttribute(string name, string category, SymbolSmell smell, Type type, bool hasStateOutput, string[] fragments, string[] defaultFragments)
        {
            Name = name;
            Category = category;
            Smell = smell;
            Type = type;
            HasStateOutput = hasStateOutput;
            Fragments = fragments ?? Array.Empty<string>();
            DefaultFragments = defaultFragments ?? Array.Empty<string>();
        }

        public string Name { get; }
        public string Category { get; }
        public SymbolSmell Smell { get; }
        public Type Type { get; }
        public bool HasStateOutput { get; }
        public string[] Fragments { get; }
        public string[] DefaultFragments { get; }
    }
}
