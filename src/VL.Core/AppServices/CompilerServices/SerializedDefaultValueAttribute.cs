using System;

namespace VL.AppServices.CompilerServices
{
    /// <summary>
    /// The serialized default value of an input pin, as the patch holds it (text or XML); the form
    /// the current code generation writes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class SerializedDefaultValueAttribute : Attribute
    {
        public SerializedDefaultValueAttribute(string serializedValue, bool isXml = false)
        {
            SerializedValue = serializedValue;
            IsXml = isXml;
        }

        /// <summary>The form with named arguments (skipWhenSavingEmptyProjects: the editor's saving rule).</summary>
        public SerializedDefaultValueAttribute(string serializedDefaultValue, bool skipWhenSavingEmptyProjects, bool isXml = false)
            : this(serializedDefaultValue, isXml)
        {
        }

        public string SerializedValue { get; }

        public bool IsXml { get; }
    }
}
