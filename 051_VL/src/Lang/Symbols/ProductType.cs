/*
 * Models record-like types made of fields, both as definitions that collect fields through
 * AddField and as instances whose fields are specialized copies of the definition's. Field lists
 * are built lazily and dropped again when Substitute changes an instance's arguments. Each
 * specialized field works out its own type on first access by substituting the instance's type
 * mappings. Freezing freezes the fields and makes the supertype reference list read-only, and
 * dispatch picks the visitor's immutable or mutable entry point.
 */
using Fasterflect;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Symbols
{
    public class ProductType : ConcreteType
    {
        /// <summary>
        /// Null until Fields or AddField creates it; for instances, Substitute resets it to null.
        /// </summary>
        List<ProductTypeField> FFields;
        IList<TypeReference<ConcreteType>> FSupertypeReferences;

        public ProductType(Category parentCategory)
            : base(parentCategory)
        {
            FSupertypeReferences = new List<TypeReference<ConcreteType>>();
        }

        /// <summary>
        /// Hides the base property with a typed view; yields null when the stored definition is not
        /// a ProductType.
        /// </summary>
        public new ProductType Definition
        {
            get { return base.Definition as ProductType; }
            set { base.Definition = value; }
        }

        public IReadOnlyList<ProductTypeField> Fields
        {
            get
            {
                if (FFields == null)
                {
                    // Specializes each field of the definition against this instance's cached
                    // mappings, and keeps the list until Substitute clears it.
                    if (IsTypeInstance)
                    {
                        var mappings = GetCachedTypeMappings();
                        FFields = Definition.Fields.Select(f => f.Specialize(this, mappings)).ToList();
                    }
                    else
                    {
                        FFields = new List<ProductTypeField>();
                    }
                }
                return FFields;
            }
        }

        public void AddField(ProductTypeField field)
        {
            // On an instance, calling this before Fields is read creates the list, so Fields will
            // no longer fill in the definition's fields.
            if(FFields == null)
            {
                FFields = new List<ProductTypeField>();
            }
            FFields.Add(field);
            // Each added field is bound to this type as its owner.
            field.ContainingType = this;
        }

        internal bool IsPrivateHelper
        {
            get;
            set;
        }

        internal IList<TypeReference<ConcreteType>> SupertypeReferences
        {
            get { return FSupertypeReferences; }
        }

        protected override ConcreteType CreateInstance(Category parentCategory)
        {
            return new ProductType(parentCategory);
        }

        /// <summary>
        /// Hides ConcreteType.Copy and copies the helper flag before the shared copy.
        /// </summary>
        public new void Copy(ProductType type)
        {
            this.IsPrivateHelper = type.IsPrivateHelper;
            base.Copy(type);
        }

        public override void Freeze()
        {
            if(IsFrozen)
            {
                return;
            }

            if (FFields != null)
            {
                foreach (var field in FFields)
                {
                    field.Freeze();
                }
            }

            // Replacing the list with a read-only wrapper makes later Add calls on
            // SupertypeReferences throw.
            var fieldsList = FSupertypeReferences as List<TypeReference<ConcreteType>>;
            if(fieldsList != null)
            {
                FSupertypeReferences = fieldsList.AsReadOnly();
            }

            base.Freeze();
        }

        public override Type Substitute(Type from, Type to, out bool wasSubstituted)
        {
            var res = base.Substitute(from, to, out wasSubstituted);

            // Base Substitute has already cleared the type mappings, so dropping the fields makes
            // the next read re-specialize them from the new arguments.
            if(IsTypeInstance && wasSubstituted)
            {
                FFields = null;
            }

            return res;
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            if (HasImmutableDefinition)
            {
                return visitor.VisitImmutable(this);
            }
            else
            {
                return visitor.VisitMutable(this);
            }
        }
    }

    public class ProductTypeField : NamedSymbol
    {
        public bool IsStatic;

        private Type FType;
        public Func<Type> TypeGetter
        {
            get;
            set;
        }
        public Type Type
        {
            get
            {
                // Evaluated once; a field with neither a set Type nor a TypeGetter throws here.
                if (FType == null)
                {
                    FType = TypeGetter();
                }
                return FType;
            }
            set
            {
                FType = value;
            }
        }


        public object DefaultValue
        {
            get;
            set;
        }

        public ProductType ContainingType
        {
            get;
            set;
        }

        public ProductTypeField UnspecializedVersion
        {
            get;
            set;
        }

        internal Fasterflect.MemberGetter Getter;
        internal Fasterflect.MemberSetter Setter;

        public ProductTypeField Specialize(ProductType specializedOwner, IEnumerable<TypeMapping> typemapings)
        {
            // The new field's type is computed on first read by substituting the mappings into
            // this field's type; for example, a field of type T in an instance mapping T to
            // Float32 gets Float32. DefaultValue, Getter and Setter are not carried over.
            var res = new ProductTypeField()
            {
                TypeGetter = () => Type.CreateCloneBySubstitution(typemapings),
                Name = Name,
                ContainingType = specializedOwner,
                UnspecializedVersion = this,
                HiddenForGUI = this.HiddenForGUI,
                IsStatic = this.IsStatic
            };
            return res;
        }

        public ProductTypeField()
        {
        }

        public override void Dispatch(ISymbolVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override T Dispatch<T>(IPatchVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
