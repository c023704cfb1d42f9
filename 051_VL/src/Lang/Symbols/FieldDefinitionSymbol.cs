/*
 * Field definition on a concrete type, created with the pad-or-field kind and the containing
 * type's default node category. The constant value and type setters call ThrowIfFrozen first,
 * while IsManaged, IsStatic and InitialValue have no such check. It is never a specialization:
 * IsSpecialized is false and the unspecialized version is null.
 */
using System;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    public class FieldDefinitionSymbol : DefinitionSymbol, IFieldDefinitionSymbol
    {
        public FieldDefinitionSymbol(ConcreteTypeSymbol containingType, string name)
            : base(ElementKind.PadOrFieldFlag, containingType, name, containingType.DefaultCategoryForNodes)
        {
        }

        object FConstantValue;
        public object ConstantValue
        {
            get { return FConstantValue; }
            set
            {
                ThrowIfFrozen();
                FConstantValue = value;
            }
        }

        public bool IsManaged { get; set; }

        ITypeSymbol FType;
        public ITypeSymbol Type
        {
            get { return FType; }
            set
            {
                ThrowIfFrozen();
                FType = value;
            }
        }

        public bool IsSpecialized => false;

        public bool IsStatic { get; internal set; }
        public object InitialValue { get; internal set; }

        public IConcreteTypeSymbol ContainingType => Parent;

        IFieldDefinitionSymbol IFieldDefinitionSymbol.UnspecializedVersion => null;

        /// <summary>
        /// Hides the base Parent with a cast to IConcreteTypeSymbol, and ContainingType reads
        /// through it. The constructor passes a ConcreteTypeSymbol as the parent.
        /// </summary>
        public new IConcreteTypeSymbol Parent => (IConcreteTypeSymbol)base.Parent;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);
    }
}
