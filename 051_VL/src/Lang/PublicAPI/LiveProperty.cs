/*
 * Exposes one slot of a type definition as an editable live property. Reads come from the compiled
 * symbol's property info, and writes go back to the slot's attribute list in the model. Every
 * access to Slot follows the stored slot to its newest counterpart in the current solution, so
 * edits that create a new solution through MakeCurrent are picked up on the next read. Getters
 * call Update, which resolves the parent type info and then the property by slot name; when that
 * property info object changes, all attribute-derived fields are re-read from it at once. Setters
 * compare with those cached fields, store the new value, then add, replace or remove attributes on
 * the slot and make the resulting solution current.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using VL.AppServices;
using VL.Core;
using VL.Core.EditorAttributes;
using VL.Lang.Symbols;
using VL.Model;
using VL.Model.Internal;
using VL.Lib.Collections;
using System.Collections.Immutable;
using VL.Lib.IO;
using DescriptionAttribute = VL.Core.EditorAttributes.DescriptionAttribute;
using ReadOnlyAttribute = VL.Core.EditorAttributes.ReadOnlyAttribute;
using AttributeArgument = VL.Model.Internal.AttributeArgument;
using AttributeData = VL.Model.Internal.AttributeData;

namespace VL.Lang.PublicAPI
{
    class LiveProperty : ILiveProperty
    {
        /// <summary>
        /// Reported as writable in every case; the read-only flag is a separate attribute exposed
        /// through IsReadOnly.
        /// </summary>
        public bool IsWritable => true;

        /// <summary>
        /// The given slot is only a starting point; the Slot property later swaps it for its newest
        /// version.
        /// </summary>
        public LiveProperty(VL.Model.Slot slot)
        {
            this.slot = slot;
        }

        private VL.Model.Slot slot;
        private VL.Model.Slot Slot 
        { 
            get 
            {
                // A null slot is returned unchanged. Otherwise GetNewElement maps the stored slot
                // to its counterpart in the current solution, and the stored slot is kept when
                // that lookup yields null; storing the result means later lookups start from the
                // newest known version.
                if (this.slot is not null)
                    Slot = VL.Model.VLSession.Instance.CurrentSolution.GetNewElement(this.slot) ?? this.slot;
                return this.slot;
            }
            set
            {
                if (this.slot != value)
                    this.slot = value;
            }
        }

        private ISlotSymbol? slotSymbol;
        private ISlotSymbol? SlotSymbol 
        { 
            get 
            {
                // Recomputed from the refreshed slot on every read rather than cached across
                // calls.
                SlotSymbol = Slot.GetSymbol() as ISlotSymbol;
                return slotSymbol;
            }
            set
            {
                if (value != this.slotSymbol)
                    this.slotSymbol = value;
            }
        }

        private ITypeSymbol? typeSymbol;
        private IConcreteTypeSymbol? parentTypeSymbol;
        private IConcreteTypeSymbol? ParentTypeSymbol
        {
            get
            {
                // The parent definition's symbol is cast to a concrete type symbol; any other
                // symbol kind gives null.
                ParentTypeSymbol = Slot.ParentDefinition.GetSymbol() as IConcreteTypeSymbol;
                return parentTypeSymbol;
            }
            set
            {
                if (value != this.parentTypeSymbol)
                    this.parentTypeSymbol = value;
            }
        }

        private Type? clrType;
        private Type? parentClrType;

        public Type? ParentClrType 
        { 
            get 
            { 
                // Null when the parent symbol is missing or not concrete.
                ParentClrType = ParentTypeSymbol?.ToClrType();
                return parentClrType;
            }
            set
            {
                if (value != this.parentClrType)
                    this.parentClrType = value;
            }
        }

        private ITypeSymbol? TypeSymbol
        {
            get
            {
                // Type of the slot's symbol; null when the slot has no slot symbol.
                TypeSymbol = ((Slot.GetSymbol() as ISlotSymbol))?.Type;
                return typeSymbol;
            }
            set
            {
                if (value != this.typeSymbol)
                    this.typeSymbol = value;
            }
        }

        public Type? ClrType
        {
            get
            {
                ClrType = TypeSymbol?.ToClrType();
                return clrType;
            }
            set
            {
                if (value != this.clrType)
                    this.clrType = value;
            }
        }

        IVLTypeInfo? parentTypeInfo;
        public IVLTypeInfo? ParentTypeInfo 
        { 
            get
            {
                var parentClrType = this.ParentClrType;

                // When the parent CLR type cannot be resolved, the previously stored type info is
                // kept rather than cleared.
                if (parentClrType is not null)
                {
                    ParentTypeInfo = parentClrType is not null ? VLTypeInfoFactory.Default.GetTypeInfo(parentClrType) : null;
                }
                return parentTypeInfo;
            }
            set => parentTypeInfo = value;
        }

        private IVLPropertyInfo? latestPropertyInfo;
        private bool canBePublished;
        private bool browsable;
        private bool isReadOnly;
        private bool nonSerialized;

        public IVLPropertyInfo? LatestVLPropertyInfo 
        { 
            get
            {
                // Looks the property up by the slot's current name, so a rename is followed once
                // its solution is current.
                LatestVLPropertyInfo = this.ParentTypeInfo?.GetProperty(Slot.Name);
                return latestPropertyInfo;
            }
            set
            {
                // Attribute-derived fields are re-read only when the property info object itself
                // changes; while it stays the same reference, the cached values, including ones
                // just written by setters, are what the getters return.
                if (latestPropertyInfo != value)
                {
                    latestPropertyInfo = value;

                    // A null property info leaves the previously cached values as they are.
                    if (value != null)
                    {
                        // A missing CanBePublished or Browsable attribute means true, matching the
                        // setters, which remove the attribute for true.
                        canBePublished = this.FindSingleAttributeInSymbol<CanBePublishedAttribute>()?.CanBePublished ?? true;
                        browsable = this.FindSingleAttributeInSymbol<BrowsableAttribute>()?.Browsable ?? true;
                        // ReadOnly and NonSerialized carry no value; their presence alone sets the
                        // flag.
                        isReadOnly = this.FindSingleAttributeInSymbol<ReadOnlyAttribute>() != null;
                        nonSerialized = this.FindSingleAttributeInSymbol<NonSerializedAttribute>() != null;

                        label = this.FindSingleAttributeInSymbol<LabelAttribute>()?.Label;
                        description = this.FindSingleAttributeInSymbol<DescriptionAttribute>()?.Description;
                        // A missing WidgetType or Order attribute becomes an empty Optional, not a
                        // default value.
                        widgetType = (this.FindSingleAttributeInSymbol<WidgetTypeAttribute>()?.WidgetType).ToOptional();
                        order = (this.FindSingleAttributeInSymbol<OrderAttribute>()?.Order).ToOptional();
                        // Tags and custom metadata collect every attribute of their type, not just
                        // the first one.
                        this.tags = this.FindAttributesInSymbol<TagAttribute>().Select(t => t.TagLabel).ToSpread();
                        this.customMetaData = this.FindAttributesInSymbol<CustomMetaDataAttribute>().ToImmutableDictionary(m => m.Key, m => m.Value);

                        // The directory flag and the file filter share one PathAttribute; without
                        // it the flag is false and the filter null.
                        var pathAttribute = this.FindSingleAttributeInSymbol<PathAttribute>();
                        isDirectory = pathAttribute?.IsDirectory ?? false;
                        fileFilter = pathAttribute?.Filter;
                    }
                }
            }
        }

        /// <summary>
        /// Forces the property info lookup so the cached fields are current before a getter reads
        /// one; returns this so getters can read a field straight from the result.
        /// </summary>
        LiveProperty Update()
        {
            _ = LatestVLPropertyInfo;
            return this;
        }

        #region Basic info
        public string Name
        {
            get => Slot.Name;
            set
            {
                // WithName yields a new slot in a new solution; making that solution current is
                // what lets the Slot getter find the renamed slot afterwards.
                if (value != Name)
                    Slot.WithName(value).Solution.MakeCurrent();
            }
        }

        public string TypeAnnotation
        {
            // A slot without a type annotation gives a null string.
            get => Slot.TypeAnnotation?.ToClosedTypeString()!;
            set
            {
                // Null clears the annotation; any other string is parsed as a closed type
                // reference.
                if (value != TypeAnnotation)
                    Slot.WithTypeAnnotation(value is not null ? TypeReferenceHelpers.FromClosedTypeString(value) : null).Solution.MakeCurrent();
            }
        }

        public bool CanBePublished
        {
            get
            {
                var update = Update();
                return update.canBePublished;
            }
            set
            {
                // True is the default, so the attribute is removed; false writes
                // CanBePublished(false), replacing an existing one.
                if (value == true)
                    RemoveAttribute<CanBePublishedAttribute>();
                else
                    SetAttribute<CanBePublishedAttribute>(AttributeArgument.Create(value, slot.GetDocSymbols()));
            }
        }

        public bool Browsable
        {
            get
            {
                var update = Update();
                return update.browsable;
            }
            set
            {
                // Same scheme as CanBePublished: true removes the attribute, false writes
                // Browsable(false).
                if (value == true)
                    RemoveAttribute<BrowsableAttribute>();
                else
                    SetAttribute<BrowsableAttribute>(AttributeArgument.Create(value, slot.GetDocSymbols()));
            }
        }

        public bool IsReadOnly 
        {
            get
            {
                var update = Update();
                return update.isReadOnly;
            }
            set
            {
                // True adds a ReadOnly attribute without arguments when none exists; false removes
                // it.
                ToggleAttributeExistence<ReadOnlyAttribute>(value, () => Array.Empty<AttributeArgument>());
            }
        }

        public bool DontSerialize
        {
            get
            {
                var update = Update();
                return update.nonSerialized;
            }
            set
            {
                ToggleAttributeExistence<NonSerializedAttribute>(value, () => Array.Empty<AttributeArgument>());
            }
        }

        private string? label;
        public string? Label 
        { 
            get
            {
                var update = Update();
                return update.label;
            }
            set 
            { 
                // Compared against the cached label; an equal value writes nothing to the model.
                if (value == label) return;
                label = value;

                // Null, empty or whitespace text removes the Label attribute; any other text
                // replaces it with a single string argument.
                ToggleAttributeExistenceAndValue<LabelAttribute>(!value.IsNullOrWhitespace(), () => new[] { AttributeArgument.Create((object)value, typeof(string), slot.GetDocSymbols()) });
            } 
        }

        private string? description;
        public string? Description 
        { 
            get
            {
                var update = Update();
                return update.description;
            }
            set 
            { 
                if (value == description) return;
                description = value;

                // Same rules as Label: blank text removes the Description attribute.
                ToggleAttributeExistenceAndValue<DescriptionAttribute>(!value.IsNullOrWhitespace(), () => new[] { AttributeArgument.Create((object)value, typeof(string), slot.GetDocSymbols()) });
            }
        }

        private VL.Lib.Collections.Spread<string> tags = VL.Lib.Collections.Spread<string>.Empty;
        public VL.Lib.Collections.Spread<string> Tags 
        { 
            get
            {
                var update = Update();
                return update.tags;
            }
            set
            {              
                // Null is treated as an empty tag list.
                if (value == null)
                    value = VL.Lib.Collections.Spread<string>.Empty;

                // Sorting before the comparison makes input order irrelevant: setting b, a when
                // the cache holds a, b changes nothing.
                value = value.OrderBy(x => x).ToSpread();

                if (value.SequenceEqual(tags))
                    return;

                tags = value;

                var document = Slot.GetDocSymbols();
                var resolver = document.Resolver;
                // Every existing TagAttribute is dropped and one TagAttribute per tag is added in
                // a single new solution; for tags a and b that is two attributes with one string
                // argument each.
                ReplaceAllAttributesOfType<TagAttribute>(value.Select(t => AttributeData.Create(typeof(TagAttribute).ToVlType().ToTypeReference(resolver) as TypeReference, arguments: ImmutableArray.ToImmutableArray(
                    new[] { AttributeArgument.Create((object)t, typeof(string), document) }))));
            }
        }

        VL.Core.Optional<WidgetType> widgetType; 
        public VL.Core.Optional<WidgetType> WidgetType 
        { 
            get
            {
                var update = Update();
                return update.widgetType;
            }
            set
            { 
                // An empty Optional removes the WidgetTypeAttribute; a value replaces it with that
                // enum value as its argument.
                if (value == widgetType) { return; }
                widgetType = value;

                ToggleAttributeExistenceAndValue<WidgetTypeAttribute>(value.HasValue, () => new[] { AttributeArgument.Create((object)value.Value, typeof(WidgetType), slot.GetDocSymbols()) });
            }
        }

        VL.Core.Optional<int> order;
        public VL.Core.Optional<int> Order 
        {
            get
            {
                var update = Update();
                return update.order;
            }
            set
            { 
                if (value == order) { return; }
                order = value;

                // Same pattern for Order, encoded as a single int argument.
                ToggleAttributeExistenceAndValue<OrderAttribute>(value.HasValue, () => new[] { AttributeArgument.Create((object)value.Value, typeof(int), slot.GetDocSymbols()) });
            }
        }

        VL.Core.Optional<bool> isDirectory;
        public VL.Core.Optional<bool> IsDirectory 
        {
            get
            {
                var update = Update();
                return update.isDirectory;
            }
            set
            { 
                if (value == isDirectory) { return; }
                isDirectory = value;

                // The PathAttribute is rebuilt with just the bool argument; an existing filter
                // argument is not copied into it.
                ToggleAttributeExistenceAndValue<PathAttribute>(value.HasValue, () => new[] { AttributeArgument.Create((object)value.Value, typeof(bool), slot.GetDocSymbols()) });
            }
        }

        VL.Core.Optional<string?> fileFilter;
        public VL.Core.Optional<string?> FileFilter 
        {
            get
            {
                var update = Update();
                return update.fileFilter;
            }
            set
            {
                if (value == fileFilter) { return; }
                fileFilter = value;

                // A non-blank filter writes PathAttribute(false, Filter = value): the positional
                // argument is the directory flag, the named one the filter. An empty or blank
                // filter removes the whole PathAttribute.
                if (value.HasValue && !string.IsNullOrWhiteSpace(value.Value))
                    SetAttribute<PathAttribute>(AttributeArgument.Create(false, typeof(bool), slot.GetDocSymbols()), AttributeArgument.Create(value.Value, typeof(string), slot.GetDocSymbols(), "Filter"));
                else
                    RemoveAttribute<PathAttribute>();
            }
        }

        private ImmutableDictionary<string, string> customMetaData = ImmutableDictionary<string, string>.Empty;
        public ImmutableDictionary<string, string> CustomMetaData 
        { 
            get
            {
                var update = Update();
                return update.customMetaData;
            }
            set 
            { 
                // Null is treated as an empty dictionary.
                if (value == null)
                    value = ImmutableDictionary<string, string>.Empty;

                // Entries are ordered by key before being compared pairwise with the cached
                // dictionary; equal contents write nothing.
                value = value.OrderBy(x => x.Key).ToImmutableDictionary();

                if (value.SequenceEqual(customMetaData))
                    return;

                customMetaData = value;

                var document = Slot.GetDocSymbols();
                var resolver = document.Resolver;
                // Each entry becomes one CustomMetaDataAttribute with key and value as two string
                // arguments, replacing all previous ones in one new solution.
                ReplaceAllAttributesOfType<CustomMetaDataAttribute>(value.Select(t => AttributeData.Create(typeof(CustomMetaDataAttribute).ToVlType().ToTypeReference(resolver) as TypeReference, arguments: ImmutableArray.ToImmutableArray(
                    new[] { AttributeArgument.Create((object)t.Key, typeof(string), document), AttributeArgument.Create((object)t.Value, typeof(string), document) }))));
            }
        }

        #region Defaults
        public IOptional GetDefault(Type type, NodeContext nodeContext) 
        {
            // Read from the property info rather than from the slot's model attributes; Select
            // maps the found attribute through GetValue into an IOptional of the requested type.
            var attr = FindSingleAttributeInSymbol<DefaultAttribute>();
            return attr.Select(_ => attr.GetValue(type, nodeContext), type);
        }

        public void SetDefault(IOptional value, Type type, NodeContext nodeContext) 
        {
            // Skips the edit when the new value equals the current default, so no new solution is
            // created.
            if (GetDefault(type, nodeContext).Equals(value))
                return;

            // The value is encoded by DefaultAttribute.ComputeEncodedValue with the node context
            // and type; an empty value removes the attribute.
            ToggleAttributeExistenceAndValue<DefaultAttribute>(value, v => DefaultAttribute.ComputeEncodedValue(v, nodeContext, type));
        }

        /// <summary>
        /// Both checks test the CLR type of the latest property info; with no property info the
        /// check receives null.
        /// </summary>
        public bool AllowsMinMax => AttributeHelpers.IsOfSupportedType(LatestVLPropertyInfo?.Type?.ClrType);

        public bool AllowsDefault => AttributeHelpers.IsOfSupportedType(LatestVLPropertyInfo?.Type?.ClrType);

        /// <summary>
        /// True only when the property's CLR type is exactly the Path type from VL.Lib.IO.
        /// </summary>
        public bool IsPath => LatestVLPropertyInfo?.Type?.ClrType == typeof(VL.Lib.IO.Path);

        public IOptional GetMin(Type type) 
        {
            var attr = FindSingleAttributeInSymbol<MinAttribute>();
            return attr.Select(_ => attr.GetValue(type), type);
        }

        public void SetMin(IOptional value, Type type) 
        {
            if (GetMin(type).Equals(value))
                return;

            // Encoded with the default AttributeHelpers encoder; an empty value removes the
            // MinAttribute.
            ToggleAttributeExistenceAndValue<MinAttribute>(value);
        }

        public IOptional GetMax(Type type) 
        {
            var attr = FindSingleAttributeInSymbol<MaxAttribute>();
            return attr.Select(_ => attr.GetValue(type), type);
        }

        public void SetMax(IOptional value, Type type) 
        {
            if (GetMax(type).Equals(value))
                return;

            // Same as SetMin, for MaxAttribute.
            ToggleAttributeExistenceAndValue<MaxAttribute>(value);
        }

        /// <summary>
        /// Tagged values are not supported; the two methods below always throw
        /// NotSupportedException.
        /// </summary>
        public bool AllowsTaggedValues => false;

        public VL.Core.Optional<T> GetTaggedValue<T>(string key)
        {
            throw new NotSupportedException();
        }

        public void SetTaggedValue<T>(string key, VL.Core.Optional<T> value)
        {
            throw new NotSupportedException();
        }
        #endregion

        /// <summary>
        /// Writing side: searches the slot's model attributes, resolving each type reference
        /// through the document resolver and comparing the resulting CLR type with T; returns the
        /// first match or null.
        /// </summary>
        private VL.Model.Internal.AttributeData? FindAttribute<T>()
        {
            var resolver = Slot.GetDocSymbols().Resolver;
            foreach (var attr in Slot.Attributes)
            {
                var type = resolver.ResolveType(attr.TypeReference, true);
                if (type.ResolvedSymbol is IConcreteTypeSymbol concreteType && concreteType.ToClrType() == typeof(T))
                {
                    return attr;
                }
            }
            return null;
        }
        /// <summary>
        /// Lazy variant yielding every match in list order; it is enumerated when RemoveRange
        /// consumes it.
        /// </summary>
        private IEnumerable<VL.Model.Internal.AttributeData> FindAttributes<T>()
        {
            var resolver = Slot.GetDocSymbols().Resolver;
            foreach (var attr in Slot.Attributes)
            {
                var type = resolver.ResolveType(attr.TypeReference, true);
                if (type.ResolvedSymbol is IConcreteTypeSymbol concreteType && concreteType.ToClrType() == typeof(T))
                {
                    yield return attr;
                }
            }
        }

        /// <summary>
        /// Reading side: attributes come from the compiled property info rather than from the slot,
        /// and each call goes through the LatestVLPropertyInfo getter.
        /// </summary>
        private T? FindSingleAttributeInSymbol<T>() 
            where T : Attribute
        {
            return LatestVLPropertyInfo.GetAttributes<T>().FirstOrDefault();
        }

        private IEnumerable<T> FindAttributesInSymbol<T>()
            where T : Attribute
        {
            // Called only from the LatestVLPropertyInfo setter after a non-null info has been
            // stored.
            return LatestVLPropertyInfo!.GetAttributes<T>();
        }

        /// <summary>
        /// Ads or removes an attribute e.g. [Browsable(false)]
        /// </summary>
        private void ToggleAttributeExistence<T>(bool value, Func<IEnumerable<VL.Model.Internal.AttributeArgument>> allArguments)
        {
            // Used for marker attributes: one is added only when none exists, so an existing
            // attribute keeps its arguments.
            var resolver = Slot.GetDocSymbols().Resolver;
            var existingInsertedBrowsable = FindAttribute<T>();
            if (value)
            {
                if (existingInsertedBrowsable is null)
                {
                    var all = allArguments();
                    // Unnamed arguments become the positional list passed first to
                    // AttributeData.Create, and named ones form the second list.
                    var args = ImmutableArray.ToImmutableArray(all.Where(a => a.Name is not null));
                    var immutableArgs = ImmutableArray.ToImmutableArray(all.Where(a => a.Name is null));
                    Slot.WithAttributes(Slot.Attributes.Add(AttributeData.Create(typeof(T).ToVlType().ToTypeReference(resolver) as TypeReference, immutableArgs, args))).Solution.MakeCurrent();
                }
            }
            else
            {
                if (existingInsertedBrowsable is not null)
                {
                    Slot.WithAttributes(Slot.Attributes.Remove(existingInsertedBrowsable)).Solution.MakeCurrent();
                }
            }
        }

        /// <summary>
        /// Ads or removes an attribute e.g. [Label("foo")]
        /// </summary>
        private void ToggleAttributeExistenceAndValue<TAttribute>(IOptional value, Func<object?, Optional<string>>? encodeValue = default)
        {
            // Adapter from IOptional: presence decides whether the attribute exists, and the value
            // is encoded only when the attribute is added.
            ToggleAttributeExistenceAndValue<TAttribute>(value.HasValue, () =>
            {
                encodeValue ??= AttributeHelpers.EncodeValueForAttribute;
                // The encoder's Optional result is unwrapped directly, and the argument type is
                // taken from the resulting object.
                var stringValue = encodeValue(value.Object).Value!;
                return new[] { AttributeArgument.Create(stringValue, stringValue!.GetType(), slot.GetDocSymbols()) };
            });
        }

        private void ToggleAttributeExistenceAndValue<T>(bool value, Func<IEnumerable<VL.Model.Internal.AttributeArgument>> allArguments)
        {
            var resolver = Slot.GetDocSymbols().Resolver;
            // Unlike ToggleAttributeExistence, an existing attribute is always replaced, so a new
            // value overwrites the old one; removal and addition go into one new solution.
            var existingInsertedBrowsable = FindAttribute<T>();
            if (value)
            {
                var slot = Slot;
                if (existingInsertedBrowsable != null)
                    slot = slot.WithAttributes(Slot.Attributes.Remove(existingInsertedBrowsable));

                var all = allArguments();
                var immutableArgs = ImmutableArray.ToImmutableArray(all.Where(a => a.Name is not null));
                var args = ImmutableArray.ToImmutableArray(all.Where(a => a.Name is null));
                // Positional arguments are passed first and named ones second, matching the other
                // attribute writers.
                slot.WithAttributes(slot.Attributes.Add(AttributeData.Create(typeof(T).ToVlType().ToTypeReference(resolver) as TypeReference, args, immutableArgs))).Solution.MakeCurrent();
            }
            else
            {
                if (existingInsertedBrowsable is not null)
                {
                    Slot.WithAttributes(Slot.Attributes.Remove(existingInsertedBrowsable)).Solution.MakeCurrent();
                }
            }
        }

        private void ReplaceAllAttributesOfType<T>(IEnumerable<VL.Model.Internal.AttributeData> newAttributes)
        {
            // Removal and addition are combined into one attribute list, so only one new solution
            // is made current.
            var slot = Slot;
            var attributes = Slot.Attributes;
            attributes = attributes.RemoveRange(FindAttributes<T>());
            slot.WithAttributes(attributes.AddRange(newAttributes)).Solution.MakeCurrent();

        }

        private void SetAttribute<T>(params VL.Model.Internal.AttributeArgument[] args)
        {
            var slot = Slot;
            var resolver = Slot.GetDocSymbols().Resolver;
            var immutableArgs = ImmutableArray.ToImmutableArray(args.Where(a => a.Name is not null));
            var args2 = ImmutableArray.ToImmutableArray(args.Where(a => a.Name is null));
            // Unnamed arguments form the positional list and named ones, such as Filter, the
            // second list.
            var attr = AttributeData.Create(typeof(T).ToVlType().ToTypeReference(resolver) as TypeReference, args2, immutableArgs);

            // An existing attribute of type T is replaced by the new one; otherwise the new one is
            // appended.
            var existingAttr = FindAttribute<T>();

            var attributes = slot.Attributes;
            if (existingAttr != null)
            {
                attributes = attributes.Replace(existingAttr, attr);
            }
            else
            {
                attributes = attributes.Add(attr);
            }          
            
            slot.WithAttributes(attributes).Solution.MakeCurrent();
        }

        private void RemoveAttribute<T>()
        {
            var slot = Slot;
            // Removes every attribute of type T found in the model, not just the first.
            slot.WithAttributes(slot.Attributes.RemoveRange(FindAttributes<T>())).Solution.MakeCurrent();
        }
        #endregion
    }
}
