/*
 * An immutable model element that holds a patch id, an enabled flag and a default flag, and can be
 * read from and written to the serializer by property name. Every change goes through With or a
 * With* helper, then WithCore, then WithFactory. WithFactory returns the same instance when no
 * supplied value differs from the current one, and otherwise builds a new Fragment that keeps the
 * identity unless another is given. Create and CreateWithIdentity start from a static
 * DefaultInstance that has identity 0 and empty attributes. DiffProperties adds flags for the
 * three own properties to the flags the base class reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using ImmutableObjectGraph;
using VL.Model;
using VL.Model.Serialization;

namespace VL.Model.Internal
{
    internal class Fragment : Element, IFragment
    {
        /// <summary>
        /// Kept as an ElementId in memory but written and read as a raw uint id property.
        /// </summary>
        private readonly ElementId patch;
        private readonly bool enabled;
        private readonly bool isDefault;
        
        /// <summary>
        /// Deserializing constructor. A missing Enabled or IsDefault property reads as false.
        /// Unlike the primary constructor, this one does not call Validate itself.
        /// </summary>
        public Fragment(ObjectReader reader) : base(reader)
        {
            this.patch = (ElementId)reader.ReadIdProperty("Patch");
            this.enabled = reader.ReadProperty<bool>("Enabled", false, null);
            this.isDefault = reader.ReadProperty<bool>("IsDefault", false, null);
        }

        /// <summary>
        /// Uses the same property names and false defaults as the reading constructor, so a written
        /// fragment reads back with the same Patch, Enabled and IsDefault values.
        /// </summary>
        public override void WriteTo(ObjectWriter writer)
        {
            base.WriteTo(writer);
            writer.WriteIdProperty("Patch", (uint)this.Patch);
            writer.WriteProperty<bool>("Enabled", this.Enabled, false, null, false);
            writer.WriteProperty<bool>("IsDefault", this.IsDefault, false, null, false);
        }

        /// <summary>
        /// Builds the public VL.Model.Fragment wrapper for this data node. The parent is cast
        /// through object to ProcessDefinition, so any other kind of compound throws
        /// InvalidCastException. A previous element that is not a Fragment is passed on as null.
        /// </summary>
        internal override VL.Model.Element CreateRed(VL.Model.Compound parent, VL.Model.Element previous = null, bool inBatchUpdate = false)
        {
            return new VL.Model.Fragment((VL.Model.ProcessDefinition)(object)parent, previous as VL.Model.Fragment, this, inBatchUpdate);
        }

        /// <summary>
        /// PatchId and the explicit IFragment.IsEnabled expose Patch and Enabled under the
        /// interface's names.
        /// </summary>
        public ElementId PatchId => Patch;
            bool IFragment.IsEnabled => Enabled;

        /// <summary>
        /// This constructor for use with deserializers only. Use the static Create factory method instead. 
        /// </summary>
        [Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
        public Fragment(string SerializedId, uint MergeId, uint TouchCount, ImmutableArray<AttributeData> Attributes, ElementId Patch, bool Enabled, bool IsDefault)
            : this(NewIdentity(), SerializedId, MergeId, TouchCount, Attributes, Patch, Enabled, IsDefault, false)
        {
        }
        
        /// <summary>
        /// Primary constructor. In the code shown, skipValidation is true only when
        /// GetDefaultTemplate builds DefaultInstance. Every instance made by WithFactory or by the
        /// deserializer constructor is validated.
        /// </summary>
        protected Fragment(uint identity, string serializedId, uint mergeId, uint touchCount, ImmutableArray<AttributeData> attributes, ElementId patch, bool enabled, bool isDefault, bool skipValidation)
            : base(identity, serializedId, mergeId, touchCount, attributes, skipValidation)
        {
            this.patch = patch;
            this.enabled = enabled;
            this.isDefault = isDefault;
            
            // Skipping this keeps the template usable while its SerializedId is still the zeroed
            // value.
            if (!skipValidation) {
                this.Validate();
            }
        }
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
        }
        public bool IsDefault
        {
            get
            {
                return this.isDefault;
            }
        }
        public ElementId Patch
        {
            get
            {
                return this.patch;
            }
        }
        
        /// <summary>
        /// Creates a new instance of this type with the specified property values.
        /// </summary>
        public static Fragment Create(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<ElementId> patch = default, Optional<bool> enabled = default, Optional<bool> isDefault = default)
        {
            // A new identity is drawn on every call, so two fragments created with equal values
            // still have different identities. WithFactory then gives the result that identity
            // instead of the template's 0.
            Optional<uint> identity = NewIdentity();
            return DefaultInstance.WithFactory(serializedId.GetValueOrDefault(DefaultInstance.SerializedId), mergeId.GetValueOrDefault(DefaultInstance.MergeId), touchCount.GetValueOrDefault(DefaultInstance.TouchCount), attributes.GetValueOrDefault(DefaultInstance.Attributes), patch.GetValueOrDefault(DefaultInstance.Patch), enabled.GetValueOrDefault(DefaultInstance.Enabled), isDefault.GetValueOrDefault(DefaultInstance.IsDefault), identity);
        }

        /// <summary>
        /// This and the other attribute helpers delegate to Element and cast the result back. The
        /// cast works because the base routes the change through the WithCore override below, which
        /// produces a Fragment.
        /// </summary>
        public Fragment AddAttribute(AttributeData value)
        {
            return (Fragment)base.AddAttribute(value);
        }

        public Fragment AddAttributes(IEnumerable<AttributeData> values)
        {
            return (Fragment)base.AddAttributes(values);
        }

        public Fragment AddAttributes(params AttributeData[] values)
        {
            return (Fragment)base.AddAttributes(values);
        }

        public Fragment RemoveAttribute(AttributeData value)
        {
            return (Fragment)base.RemoveAttribute(value);
        }

        public Fragment RemoveAttributes()
        {
            return (Fragment)base.RemoveAttributes();
        }

        public Fragment RemoveAttributes(IEnumerable<AttributeData> values)
        {
            return (Fragment)base.RemoveAttributes(values);
        }

        public Fragment RemoveAttributes(params AttributeData[] values)
        {
            return (Fragment)base.RemoveAttributes(values);
        }
        /// <summary>
        /// Creates a new instance of this immutable type with the specified properties replaced.
        /// </summary>
        public Fragment With(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<ElementId> patch = default, Optional<bool> enabled = default, Optional<bool> isDefault = default)
        {
            // Goes through the virtual WithCore so that a subclass can add its own properties to
            // the same replacement path.
            return this.WithCore(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, patch: patch, enabled: enabled, isDefault: isDefault);
        }
        public Fragment WithAttributes(params AttributeData[] values)
        {
            return (Fragment)base.WithAttributes(values);
        }

        public Fragment WithAttributes(ImmutableArray<AttributeData> value)
        {
            return (Fragment)base.WithAttributes(value);
        }

        public Fragment WithAttributes(IEnumerable<AttributeData> values)
        {
            return (Fragment)base.WithAttributes(values);
        }

        public Fragment WithEnabled(bool value)
        {
            // Returns the same instance when nothing changes, without building any Optional
            // arguments. WithIsDefault and WithPatch follow the same pattern.
            if (value == this.enabled) return this;
            var optionalValue = value;
            return this.With(enabled: optionalValue);
        }

        public Fragment WithIsDefault(bool value)
        {
            if (value == this.isDefault) return this;
            var optionalValue = value;
            return this.With(isDefault: optionalValue);
        }

        /// <summary>
        /// Base-property setters use Element's path, which ends in the four-argument WithCore
        /// override, so the fragment's own fields are carried over.
        /// </summary>
        public Fragment WithMergeId(uint value)
        {
            return (Fragment)base.WithMergeId(value);
        }

        public Fragment WithPatch(ElementId value)
        {
            // Compares with ElementId's equality operator; an equal id returns this instance
            // unchanged.
            if (value == this.patch) return this;
            var optionalValue = value;
            return this.With(patch: optionalValue);
        }

        public Fragment WithSerializedId(string value)
        {
            return (Fragment)base.WithSerializedId(value);
        }

        public Fragment WithTouchCount(uint value)
        {
            return (Fragment)base.WithTouchCount(value);
        }

        /// <summary>
        /// Creates a new instance of this immutable type with the specified properties replaced,
        /// and with the optional identity specified.
        /// </summary>
        internal static Fragment CreateWithIdentity(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<ElementId> patch = default, Optional<bool> enabled = default, Optional<bool> isDefault = default, Optional<uint> identity = default)
        {
            // A supplied identity is kept. For example, identity 7 gives a fragment whose Identity
            // is 7, so it can stand for an existing element. Leaving it out behaves like Create.
            if(!identity.IsDefined)
            identity = NewIdentity();
            return DefaultInstance.WithFactory(serializedId.GetValueOrDefault(DefaultInstance.SerializedId), mergeId.GetValueOrDefault(DefaultInstance.MergeId), touchCount.GetValueOrDefault(DefaultInstance.TouchCount), attributes.GetValueOrDefault(DefaultInstance.Attributes), patch.GetValueOrDefault(DefaultInstance.Patch), enabled.GetValueOrDefault(DefaultInstance.Enabled), isDefault.GetValueOrDefault(DefaultInstance.IsDefault), identity);
        }
        /// <summary>
        /// Causes a subclass to report the properties that differ about itself.
        /// </summary>
        protected override ElementChangedProperties DiffProperties(Element other)
        {
            // The base differences are computed first, then the fragment flags are OR-ed onto
            // them. If other is not a Fragment, or is this same reference, only the base flags
            // come back. Example: another fragment that differs only in Enabled gives the base
            // flags plus ElementChangedProperties.Enabled.
            var changedProperties = base.DiffProperties(other);
            var typedOther = other as Fragment;
            if (typedOther != null && other != this) {
                if (this.Patch != typedOther.Patch)
                    changedProperties |= ElementChangedProperties.Patch;
                if (this.Enabled != typedOther.Enabled)
                    changedProperties |= ElementChangedProperties.Enabled;
                if (this.IsDefault != typedOther.IsDefault)
                    changedProperties |= ElementChangedProperties.IsDefault;
            }
            return changedProperties;
        }
        
        /// <summary>
        /// Bridges Element's four-property updates into WithFactory. Identity is left undefined
        /// here, so WithFactory keeps this.Identity, and patch, enabled and isDefault are copied
        /// unchanged.
        /// </summary>
        protected override Element WithCore(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default)
        {
            return this.WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes);
        }
        
        /// <summary>
        /// Creates a new instance of this immutable type with the specified properties replaced.
        /// </summary>
        protected virtual Fragment WithCore(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<ElementId> patch = default, Optional<bool> enabled = default, Optional<bool> isDefault = default)
        {
            // Passing this.Identity explicitly means the identity test in WithFactory can never
            // force a copy, so a copied fragment keeps its identity.
            return this.WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, patch: patch, enabled: enabled, isDefault: isDefault, identity: this.Identity);
        }
        /// <summary>
        /// Shared template that supplies every value not given to Create or CreateWithIdentity.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly Fragment DefaultInstance = GetDefaultTemplate();
        /// <summary>
        /// A struct that mirrors this type with identically named fields and properties, but all of the property types are simple
        /// and have no default values specified. 
        /// </summary>
        struct Template
        {
            public string SerializedId;
            public uint MergeId;
            public uint TouchCount;
            public ImmutableArray<AttributeData> Attributes;
            public ElementId Patch;
            public bool Enabled;
            public bool IsDefault;
        }
        /// <summary>
        /// Only Attributes needs a non-zero start value. A default(ImmutableArray) is not
        /// initialized and throws on most operations, while the other fields can stay null, 0 or
        /// false.
        /// </summary>
        private static void CreateDefaultTemplate(ref Template template)
        {
            template.Attributes = ImmutableArray<AttributeData>.Empty;
        }
        private static Fragment GetDefaultTemplate()
        {
            Template template = default(Template);
            CreateDefaultTemplate(ref template);
            // Identity 0 and skipValidation true; this is the only construction shown that
            // bypasses Validate.
            return new Fragment(0u, template.SerializedId, template.MergeId, template.TouchCount, template.Attributes, template.Patch, template.Enabled, template.IsDefault, true);
        }
        
        /// <summary>
        /// Throws an exception if any property value is invalid. Called by constructor after all property values are set.
        /// </summary>
        /// <remarks>
        /// Implement this method to assert any conditions that must be true for this object to be in a valid state.
        /// This allows all <em>other</em> code in this library to assume valid state and not have to check for errors.
        /// Note this is only called by the primary constructor and not by any overloaded constructors, allowing them to shortcut the cost.
        /// </remarks>
        private void Validate()
        {
            // Validation here is only the serialized-id check; Patch, Enabled and IsDefault take
            // any value.
            this.EnsureSerializedId();
        }
        
        /// <summary>
        /// Creates a new instance of this immutable type with the specified properties replaced.
        /// </summary>
        private Fragment WithFactory(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<ElementId> patch = default, Optional<bool> enabled = default, Optional<bool> isDefault = default, Optional<uint> identity = default)
        {
            // A new instance is built only if at least one supplied value differs from the current
            // one. Attributes are compared with ImmutableArray's !=, which tests whether both wrap
            // the same array, not whether they hold the same items. Example: With(enabled: true)
            // on an enabled fragment returns this, while With(enabled: false) copies every other
            // field into a new fragment.
            if ((identity.IsDefined && identity.Value != this.Identity) || (serializedId.IsDefined && serializedId.Value != this.SerializedId) || (mergeId.IsDefined && mergeId.Value != this.MergeId) || (touchCount.IsDefined && touchCount.Value != this.TouchCount) || (attributes.IsDefined && attributes.Value != this.Attributes) || (patch.IsDefined && patch.Value != this.Patch) || (enabled.IsDefined && enabled.Value != this.Enabled) || (isDefault.IsDefined && isDefault.Value != this.IsDefault))
            {
                // Unsupplied values come from this instance, and the new instance is validated
                // because skipValidation is false.
                return new Fragment(identity.GetValueOrDefault(this.Identity), serializedId.GetValueOrDefault(this.SerializedId), mergeId.GetValueOrDefault(this.MergeId), touchCount.GetValueOrDefault(this.TouchCount), attributes.GetValueOrDefault(this.Attributes), patch.GetValueOrDefault(this.Patch), enabled.GetValueOrDefault(this.Enabled), isDefault.GetValueOrDefault(this.IsDefault), false);
            }
            return this;
        }
    }
}
