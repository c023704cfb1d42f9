using System;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// The version of the compiler that made a compiled patch assembly (the target compilation writes it; a
    /// precompiled package is only reused when it matches).
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class CompilerVersionAttribute : Attribute
    {
        public CompilerVersionAttribute(string version)
        {
            Version = version;
        }

        public string Version { get; }
    }
}
