using System.Linq;
using System;

namespace VL.Lib.Collections
{
    /// <summary>
    /// A value of a dynamic enum: one of the entries its definition gives (IsValid tells whether it
    /// still is).
    /// </summary>
    [Serializable]
    public abstract class DynamicEnumBase<TEnum, TDefinition> : IDynamicEnum, IEquatable<TEnum>
        where TEnum : DynamicEnumBase<TEnum, TDefinition>
        where TDefinition : DynamicEnumDefinitionBase<TDefinition>, new()
    {
        protected DynamicEnumBase(string value)
        {
            Value = value ?? string.Empty;
        }

        public string Value { get; }

        public TDefinition Definition => DynamicEnumDefinitionBase<TDefinition>.Instance;

        IDynamicEnumDefinition IDynamicEnum.Definition => Definition;

        public bool IsValid() => Definition.IsValid(Value);

        /// <summary>
        /// The enum type's default: its static CreateDefault() where it has one (the convention of dynamic enums), else
        /// the empty entry.
        /// </summary>
        public IDynamicEnum Default
        {
            get
            {
                var createDefault = typeof(TEnum).GetMethod("CreateDefault", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static, null, Type.EmptyTypes, null);
                return createDefault != null && typeof(TEnum).IsAssignableFrom(createDefault.ReturnType)
                    ? (TEnum)createDefault.Invoke(null, null)
                    : CreateDefaultBase();
            }
        }

        public IDynamicEnum CreateValue(string value) => CreateDefaultBase(value);

        public virtual object Tag => null;

        /// <summary>
        /// The enum value of the given entry (made by the enum type's string constructor).
        /// </summary>
        protected static TEnum CreateDefaultBase(string defaultValue = "")
        {
            return (TEnum)Activator.CreateInstance(typeof(TEnum), defaultValue);
        }

        public bool Equals(TEnum other) => other is not null && Value == other.Value;

        public override bool Equals(object obj) => obj is TEnum other && Equals(other);

        public override int GetHashCode() => Value.GetHashCode();

        public override string ToString() => Value;
    }
}
