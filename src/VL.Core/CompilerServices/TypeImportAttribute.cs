using System;
using VL.Model;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// Written into a compiled patch assembly for each type it defines or forwards (the target compilation emits it;
    /// the compiled symbol source reads it back): identity, name, category, smell, structure, the CLR type and its
    /// support type, immutability, and whether all its operations are forwarded (except the hidden ones).
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class TypeImportAttribute : Attribute
    {
        public TypeImportAttribute(string documentId, string elementId, string name, string category, SymbolSmell smell,
            KnownTypeStructure typeStructure, Type type, Type supportType, bool isImmutable, bool forwardAll, params string[] operationsToHide)
        {
            DocumentId = documentId;
            ElementId = elementId;
            Name = name;
            Category = category;
            Smell = smell;
            TypeStructure = typeStructure;
            Type = type;
            SupportType = supportType;
            IsImmutable = isImmutable;
            ForwardAll = forwardAll;
            OperationsToHide = operationsToHide ?? Array.Empty<string>();
        }

        public string DocumentId { get; }
        public string ElementId { get; }
        public string Name { get; }
        public string Category { get; }
        public SymbolSmell Smell { get; }
        public KnownTypeStructure TypeStructure { get; }
        public Type Type { get; }
        public Type SupportType { get; }
        public bool IsImmutable { get; }
        public bool ForwardAll { get; }
        public string[] OperationsToHide { get; }
    }
}
