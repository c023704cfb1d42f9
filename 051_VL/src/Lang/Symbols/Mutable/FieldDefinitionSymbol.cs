/*
 * Mutable field symbol under a concrete type, with its kind fixed to PadOrFieldFlag; it is never a
 * compile-time constant and never specialized.
 */
using VL.Core;
using ImmutableObjectGraph;
using VL.Model;

namespace VL.Lang.Symbols.Mutable
{
    public sealed class FieldDefinitionSymbol : NamedSymbol, IFieldDefinitionSymbol
    {
        public FieldDefinitionSymbol(IConcreteTypeSymbol parent, string name)
            : base(ElementKind.PadOrFieldFlag, parent, name)
        {
        }

        public ITypeSymbol Type { get; set; }

        public bool IsStatic { get; set; }

        /// <summary>
        /// Null when Parent is not an IConcreteTypeSymbol.
        /// </summary>
        public IConcreteTypeSymbol ContainingType => Parent as IConcreteTypeSymbol;

        /// <summary>
        /// Stays false even when CompileTimeValue has been assigned.
        /// </summary>
        public bool IsCompileTimeConstant => false;

        public object CompileTimeValue { get; set; }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this as IFieldDefinitionSymbol);
        }

        bool IFieldDefinitionSymbol.IsSpecialized => false;

        IFieldDefinitionSymbol IFieldDefinitionSymbol.UnspecializedVersion => null;
    }
}
