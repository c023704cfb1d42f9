/*
 * Defines the abstract base for type symbols and the type-parameter kind. Type carries clonable
 * and creatable flags, a super-type list that is empty by default, visitor dispatch, and an ==
 * that first checks for reference equality and nulls and then falls back to Equals. The
 * two-argument Substitute wraps the abstract three-argument form. TypeParameter records the symbol
 * that defines it, its variance and its kind constraints, and it replaces itself only when it is
 * the very instance being substituted. Its rendering picks a bare name, a one-constraint
 * abbreviation, a constraint list or the name followed by dots, depending on the constraint count,
 * self-dependency and the rendering flags.
 */
namespace VL.Lang.Symbols
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public abstract class Type : CategorizableSymbol
    {
        /// <summary>
        /// The out flag tells callers whether any replacement happened, so they can tell an
        /// unchanged result from a substituted one.
        /// </summary>
        public abstract VL.Lang.Symbols.Type Substitute(VL.Lang.Symbols.Type from, VL.Lang.Symbols.Type to, out bool wasSubstituted);
        
        public abstract T Dispatch<T>(ITypeVisitor<T> visitor);
        
        #region properties
        public bool IsClonable { get; set; }
        
        public bool IsCreatable { get; set; }
        #endregion
        
        #region ctor
        public Type(Category parentCategory)
        :
                base(parentCategory)
        {
            // New types start out clonable and creatable; Copy overwrites both flags from another
            // type.
            this.IsClonable = true;
            this.IsCreatable = true;
        }
        #endregion
        
        /// <summary>
        /// Virtual, so derived kinds may supply their own list; Interfaces follows whatever is
        /// returned here.
        /// </summary>
        public virtual System.Collections.Generic.IEnumerable<ConcreteType> DirectSuperTypes
        {
            get
            {
                return System.Linq.Enumerable.Empty<ConcreteType>();
            }
        }
        
        public System.Collections.Generic.IEnumerable<InterfaceType> Interfaces
        {
            get
            {
                // Filters DirectSuperTypes down to interface types, so it is empty whenever that
                // list is empty.
                return System.Linq.Enumerable.OfType<InterfaceType>(this.DirectSuperTypes);
            }
        }
        
        public void Copy(Type type)
        {
            // Copies the two flags first, then hands the inherited symbol data to the base Copy.
            this.IsClonable = type.IsClonable;
            this.IsCreatable = type.IsCreatable;
            base.Copy(type);
        }
        
        public override void Dispatch(ISymbolVisitor visitor)
        {
            visitor.Visit(this);
        }
        
        public override T Dispatch<T>(IPatchVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        #region type methods
        public static bool operator ==(Type lhs, Type rhs)
        {
            // Reference-equal operands, including two nulls, are equal; the object casts keep
            // these checks from recursing into this operator.
            if ((object)lhs == (object)rhs) { return true; }
            // Exactly one null operand means not equal, so Equals is never called on a null lhs.
            if ((((object)lhs == null) 
                        || ((object)rhs == null)))
            {
                return false;
            }
            // Otherwise the runtime type's Equals decides.
            return lhs.Equals(rhs);
        }
        
        public static bool operator !=(Type lhs, Type rhs)
        {
            return !(lhs == rhs);
        }
        
        public VL.Lang.Symbols.Type Substitute(VL.Lang.Symbols.Type from, VL.Lang.Symbols.Type to)
        {
            bool temp;
            // The wasSubstituted result is discarded.
            return this.Substitute(from, to, out temp);
        }
        #endregion
    }
    
    public class TypeParameter : Type
    {
        
        #region fields & properties
        /// <summary>
        /// Backing field shared by DefiningSymbol, ForceDefiningSymbol, DefiningType and
        /// DefiningOperation; each setter writes this same field.
        /// </summary>
        private NamedSymbol FDefiningSymbol;
        
        public VL.Lang.Symbols.NamedSymbol DefiningSymbol
        {
            get
            {
                return this.FDefiningSymbol;
            }
            set
            {
                this.FDefiningSymbol = value;
            }
        }
        
        public VL.Lang.Symbols.NamedSymbol ForceDefiningSymbol
        {
            set
            {
                this.FDefiningSymbol = value;
            }
        }
        
        /// <summary>
        /// Yields null when the defining symbol is not a ConcreteType, for example when an
        /// operation defines the parameter.
        /// </summary>
        public VL.Lang.Symbols.ConcreteType DefiningType
        {
            get
            {
                return (this.DefiningSymbol as VL.Lang.Symbols.ConcreteType);
            }
            set
            {
                this.DefiningSymbol = value;
            }
        }
        
        public VL.Lang.Symbols.OperationDefinition DefiningOperation
        {
            get
            {
                return (this.DefiningSymbol as VL.Lang.Symbols.OperationDefinition);
            }
            set
            {
                this.DefiningSymbol = value;
            }
        }
        
        public bool IsCoVariant { get; set; }
        
        public bool IsContraVariant { get; set; }
        
        public bool MustBeImmutable { get; set; }
        
        public bool MustBeValueType { get; set; }
        
        public bool MustBeReferenceType { get; set; }
        #endregion
        
        /// <summary>
        /// No initializer and no assignment in the constructor, so this starts as null; the
        /// rendering code runs it through SaveEnumerable before counting.
        /// </summary>
        public System.Collections.Generic.List<VL.Lang.Compiler.TypeConstraint> TypeConstraints { get; set; }
        
        #region ctor & Clone
        /// <summary>
        /// Type parameters have no parent category, so null is passed to the base.
        /// </summary>
        public TypeParameter()
        :
                base(null)
        {
        }
        
        internal TypeParameter Clone()
        {
            // Only the fields covered by Copy(TypeParameter) are carried over: DefiningSymbol and
            // TypeConstraints stay unset on the clone.
            TypeParameter result = new TypeParameter();
            result.Copy(this);
            // Appends _copy to whatever Name Copy carried over, so T becomes T_copy.
            result.Name = (result.Name + "_copy");
            return result;
        }
        #endregion
        
        /// <summary>
        /// TypeConstraints are not copied here.
        /// </summary>
        internal void Copy(TypeParameter typeParameter)
        {
            // Type.Copy runs first to carry the clonable and creatable flags and the inherited
            // symbol data.
            base.Copy(typeParameter);
            this.IsCoVariant = typeParameter.IsCoVariant;
            this.IsContraVariant = typeParameter.IsContraVariant;
            this.MustBeImmutable = typeParameter.MustBeImmutable;
            this.MustBeValueType = typeParameter.MustBeValueType;
            this.MustBeReferenceType = typeParameter.MustBeReferenceType;
        }
        
        public override VL.Lang.Symbols.Type Substitute(VL.Lang.Symbols.Type from, VL.Lang.Symbols.Type to, out bool wasSubstituted)
        {
            // Identity test only: another parameter with the same name and constraints is left as
            // it is.
            if (((object)this == (object)from))
            {
                wasSubstituted = true;
                return to;
            }
            else
            {
                wasSubstituted = false;
                return this;
            }
        }
        
        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
        private void RenderImmutability(StringBuilder b)
        {
            if (this.MustBeImmutable)
            {
                // Marks parameters that must be immutable with a snowflake after the name or
                // constraint text.
                b.Append("❆");
            }
        }
        
        internal override void AppendToRendering<T>(SymbolRendering r, StringBuilder b)
        {
            // A parameter that depends on itself never takes the abbreviated or the listed form
            // below.
            bool isDependentOnItself = VL.Lang.Compiler.UnificationHelpers.TypeParameterDependsOnItself(this, null);
            var typeConstraints = System.Linq.Enumerable.ToArray(System.Collections.Generic.EnumerableExtensions.SaveEnumerable(this.TypeConstraints));
            // With no constraints the output is just the name plus the marker, e.g. T, or T❆ when
            // MustBeImmutable is set.
            if ((typeConstraints.Length == 0))
            {
                b.Append(this.Name);
                this.RenderImmutability(b);
                return;
            }
            else
            {
                // A single constraint replaces the name entirely unless the rendering asks not to
                // abbreviate.
                if ((((typeConstraints.Length == 1) 
                            && (isDependentOnItself == false)) 
                            && (r.DoNotAbbreviateSingleConstraintTypeParams == false)))
                {
                    VL.Lang.Compiler.TypeConstraint constraint = System.Linq.Enumerable.First(typeConstraints);
                    // If this parameter is the constraint's source, the sink is shown as what it
                    // is; otherwise the source is shown as what it may be. For example, a
                    // constraint from this parameter to a sink type X renders as "a X".
                    if ((constraint.SourceType == this))
                    {
                        constraint.SinkType.AppendWithPreFix<Type>(r, b, "a ");
                    }
                    else
                    {
                        constraint.SourceType.AppendWithPreFix<Type>(r, b, "may be a ");
                    }
                    this.RenderImmutability(b);
                    return;
                }
                else
                {
                    // Several constraints, or a single constraint when abbreviation is off, are
                    // listed one per line after "which" when the rendering shows parameter
                    // constraints.
                    if ((r.ShowParameterConstraints 
                                && (isDependentOnItself == false)))
                    {
                        b.Append(this.Name);
                        this.RenderImmutability(b);
                        b.AppendLine(" which");
                        foreach (VL.Lang.Compiler.TypeConstraint c in typeConstraints)
                        {
                            b.Append("  ");
                            // The same source-or-sink test as the abbreviated form decides between
                            // "shall be a" and "may be a".
                            if ((c.SourceType == this))
                            {
                                c.SinkType.AppendWithPreFix<Type>(r, b, "shall be a ");
                            }
                            else
                            {
                                c.SourceType.AppendWithPreFix<Type>(r, b, "may be a ");
                            }
                            b.AppendLine();
                        }
                        return;
                    }
                    else
                    {
                        // Otherwise, when constraints exist but are not shown or the parameter
                        // depends on itself, the output is the name followed by "..".
                        b.Append(this.Name);
                        this.RenderImmutability(b);
                        b.Append("..");
                        return;
                    }
                }
            }
        }

        public override string GetInfoString(SymbolRendering? rendering = null)
        {
            StringBuilder b = new StringBuilder();
            // The rendering argument is not consulted; ParameterRendering always decides the form.
            this.AppendToRendering<Type>(SymbolRendering.ParameterRendering, b);
            return b.ToString();
        }
    }
}
