using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using ImmutableObjectGraph;
using VL.Model.Serialization;
using VL.AppServices.CompilerServices.CustomRegion;

namespace VL.Model.Internal
{
    partial class Pin : IEditableInfo<Pin>
    {
#pragma warning disable 0618

        /// <summary>
        /// The structure used to initialize an instance of <see cref="Pin"/>.
        /// </summary>
        private struct Template
        {
            /// <summary>
            /// Holds one slot per constructor argument. Only Attributes is set away from default,
            /// so every other default is the zero or null of its type.
            /// </summary>
            internal ImmutableArray<AttributeData> Attributes;
            internal TypeReference BorderControlPointConstraint;
            internal Rectangle2 Bounds;
            internal string Comment;
            internal CompileTimeValue DefaultValue;
            internal Rectangle2? ExplicitBounds;
            internal PinExpositionMode? Exposition;
            internal bool IsHidden;
            internal bool IsPinGroup;
            internal uint MergeId;
            internal string Name;
            internal NodeOrRegionChoice? NodeOrRegionChoice;
            internal int PinGroupDefaultCount;
            internal PinGroupEditModes? PinGroupEditMode;
            internal string PinGroupName;
            internal ElementKind PinKind;
            internal string Remarks;
            internal string SerializedId;
            internal string Summary;
            internal SupportedBorderControlPoints? SupportedBorderControlPoints;
            internal uint TouchCount;
            internal ITypeSymbolReference TypeAnnotation;
            internal PinVisibility Visibility;
        }

        /// <summary>
        /// The cached default instance of Pin.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly Pin DefaultInstance = GetDefaultTemplate();
        
        /// <summary>
        /// Initializes the specified <see cref="Template"/> with the default template's value.
        /// </summary>
        private static void CreateDefaultTemplate(ref Template template)
        {
            // These values must run first because subsequent values may use these values as inputs.
            template.Attributes = ImmutableArray<VL.Model.Internal.AttributeData>.Empty;
        }

        /// <summary>
        /// Obtains the default template, a mutable template representing the default values for all fields.
        /// </summary>
        private static Pin GetDefaultTemplate()
        {
                // The template starts zeroed, and CreateDefaultTemplate then sets the fields that
                // must not stay zero, here only the empty Attributes array.
                var template = default(Template);
                CreateDefaultTemplate(ref template);
                // Identity 0 and skipped validation: this shared prototype gets no serialized id.
                // Create copies from it, and since WithFactory passes validation, every pin it
                // returns gets one.
                return new Pin(
                    0,
                    template.SerializedId,
                    template.MergeId,
                    template.TouchCount,
                    template.Attributes,
                    template.TypeAnnotation,
                    template.Comment,
                    template.Name,
                    template.PinKind,
                    template.Bounds,
                    template.DefaultValue,
                    template.Visibility,
                    template.ExplicitBounds,
                    template.Exposition,
                    template.IsPinGroup,
                    template.PinGroupName,
                    template.PinGroupDefaultCount,
                    template.PinGroupEditMode,
                    template.NodeOrRegionChoice,
                    template.SupportedBorderControlPoints,
                    template.BorderControlPointConstraint,
                    template.IsHidden,
                    template.Summary,
                    template.Remarks,
                    skipValidation: true);
        }

        /// <summary>
        /// The constructor to use if you desire to specify the identity of the resulting node.
        /// </summary>
        protected Pin(
            uint identity,
            string serializedId,
            uint mergeId,
            uint touchCount,
            ImmutableArray<VL.Model.Internal.AttributeData> attributes,
            ITypeSymbolReference typeAnnotation,
            string comment,
            string name,
            ElementKind pinKind,
            Rectangle2 bounds,
            CompileTimeValue defaultValue,
            PinVisibility visibility,
            Rectangle2? explicitBounds,
            PinExpositionMode? exposition,
            bool isPinGroup,
            string pinGroupName,
            int pinGroupDefaultCount,
            PinGroupEditModes? pinGroupEditMode,
            NodeOrRegionChoice? nodeOrRegionChoice,
            SupportedBorderControlPoints? supportedBorderControlPoints,
            TypeReference borderControlPointConstraint,
            bool isHidden,
            string summary,
            string remarks,
            bool skipValidation=false)
            : base(
                identity,
                serializedId,
                mergeId,
                touchCount,
                attributes,
                typeAnnotation,
                comment,
                skipValidation)
        {
            // Arguments are stored without checks; the only check is Validate below, which ensures
            // a serialized id.
            this.name = name;
            this.pinKind = pinKind;
            this.bounds = bounds;
            this.defaultValue = defaultValue;
            this.visibility = visibility;
            this.explicitBounds = explicitBounds;
            this.exposition = exposition;
            this.isPinGroup = isPinGroup;
            this.pinGroupName = pinGroupName;
            this.pinGroupDefaultCount = pinGroupDefaultCount;
            this.pinGroupEditMode = pinGroupEditMode;
            this.nodeOrRegionChoice = nodeOrRegionChoice;
            this.supportedBorderControlPoints = supportedBorderControlPoints;
            this.borderControlPointConstraint = borderControlPointConstraint;
            this.isHidden = isHidden;
            this.summary = summary;
            this.remarks = remarks;

            // skipValidation is true only when the DefaultInstance prototype is built; every other
            // constructor path calls Validate.
            if (!skipValidation)
            {
                Validate();
            }
        }

        // One delegating constructor per constructor on the Immutable type (except the copy ctor)
        [Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
        public Pin(
            string SerializedId,
            uint MergeId,
            uint TouchCount,
            ImmutableArray<VL.Model.Internal.AttributeData> Attributes,
            ITypeSymbolReference TypeAnnotation,
            string Comment,
            string Name,
            ElementKind PinKind,
            Rectangle2 Bounds,
            CompileTimeValue DefaultValue,
            PinVisibility Visibility,
            Rectangle2? ExplicitBounds,
            PinExpositionMode? Exposition,
            bool IsPinGroup,
            string PinGroupName,
            int PinGroupDefaultCount,
            PinGroupEditModes? PinGroupEditMode,
            NodeOrRegionChoice? NodeOrRegionChoice,
            SupportedBorderControlPoints? SupportedBorderControlPoints,
            TypeReference BorderControlPointConstraint,
            bool IsHidden,
            string Summary,
            string Remarks)
            : this(
                Element.NewIdentity(),
                SerializedId,
                MergeId,
                TouchCount,
                Attributes,
                TypeAnnotation,
                Comment,
                Name,
                PinKind,
                Bounds,
                DefaultValue,
                Visibility,
                ExplicitBounds,
                Exposition,
                IsPinGroup,
                PinGroupName,
                PinGroupDefaultCount,
                PinGroupEditMode,
                NodeOrRegionChoice,
                SupportedBorderControlPoints,
                BorderControlPointConstraint,
                IsHidden,
                Summary,
                Remarks)
        {
        }

        /// <summary>
        /// Ensures that this instance has a serialized id.
        /// </summary>
        private void Validate()
        {
            // Runs for every instance except the default prototype, so a pin built with a null
            // serialized id still ends up with one.
            this.EnsureSerializedId();
        }

        // One create method for each constructor
        public static Pin Create(
            string name,
            ElementKind pinKind,
            Optional<string> serializedId = default(Optional<string>),
            Optional<uint> mergeId = default(Optional<uint>),
            Optional<uint> touchCount = default(Optional<uint>),
            Optional<ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default(Optional<ImmutableArray<VL.Model.Internal.AttributeData>>),
            Optional<ITypeSymbolReference> typeAnnotation = default(Optional<ITypeSymbolReference>),
            Optional<string> comment = default(Optional<string>),
            Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
            Optional<CompileTimeValue> defaultValue = default(Optional<CompileTimeValue>),
            Optional<PinVisibility> visibility = default(Optional<PinVisibility>),
            Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>),
            Optional<PinExpositionMode?> exposition = default(Optional<PinExpositionMode?>),
            Optional<bool> isPinGroup = default(Optional<bool>),
            Optional<string> pinGroupName = default(Optional<string>),
            Optional<int> pinGroupDefaultCount = default(Optional<int>),
            Optional<PinGroupEditModes?> pinGroupEditMode = default(Optional<PinGroupEditModes?>),
            Optional<NodeOrRegionChoice?> nodeOrRegionChoice = default(Optional<NodeOrRegionChoice?>),
            Optional<SupportedBorderControlPoints?> supportedBorderControlPoints = default(Optional<SupportedBorderControlPoints?>),
            Optional<TypeReference> borderControlPointConstraint = default(Optional<TypeReference>),
            Optional<bool> isHidden = default(Optional<bool>),
            Optional<string> summary = default(Optional<string>),
            Optional<string> remarks = default(Optional<string>))
        {
            // A fresh identity makes WithFactory build a new instance even when every field
            // matches the default, so Create never returns the shared DefaultInstance.
            var identity = Optional.For(Element.NewIdentity());
            return DefaultInstance.WithFactory(
                serializedId: Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)),
                mergeId: Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)),
                touchCount: Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)),
                attributes: Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)),
                typeAnnotation: Optional.For(typeAnnotation.GetValueOrDefault(DefaultInstance.TypeAnnotation)),
                comment: Optional.For(comment.GetValueOrDefault(DefaultInstance.Comment)),
                name: Optional.For(name),
                pinKind: Optional.For(pinKind),
                bounds: Optional.For(bounds.GetValueOrDefault(DefaultInstance.Bounds)),
                defaultValue: Optional.For(defaultValue.GetValueOrDefault(DefaultInstance.DefaultValue)),
                visibility: Optional.For(visibility.GetValueOrDefault(DefaultInstance.Visibility)),
                explicitBounds: Optional.For(explicitBounds.GetValueOrDefault(DefaultInstance.ExplicitBounds)),
                exposition: Optional.For(exposition.GetValueOrDefault(DefaultInstance.Exposition)),
                isPinGroup: Optional.For(isPinGroup.GetValueOrDefault(DefaultInstance.IsPinGroup)),
                pinGroupName: Optional.For(pinGroupName.GetValueOrDefault(DefaultInstance.PinGroupName)),
                pinGroupDefaultCount: Optional.For(pinGroupDefaultCount.GetValueOrDefault(DefaultInstance.PinGroupDefaultCount)),
                pinGroupEditMode: Optional.For(pinGroupEditMode.GetValueOrDefault(DefaultInstance.PinGroupEditMode)),
                nodeOrRegionChoice: Optional.For(nodeOrRegionChoice.GetValueOrDefault(DefaultInstance.NodeOrRegionChoice)),
                supportedBorderControlPoints: Optional.For(supportedBorderControlPoints.GetValueOrDefault(DefaultInstance.SupportedBorderControlPoints)),
                borderControlPointConstraint: Optional.For(borderControlPointConstraint.GetValueOrDefault(DefaultInstance.BorderControlPointConstraint)),
                isHidden: Optional.For(isHidden.GetValueOrDefault(DefaultInstance.IsHidden)),
                summary: Optional.For(summary.GetValueOrDefault(DefaultInstance.Summary)),
                remarks: Optional.For(remarks.GetValueOrDefault(DefaultInstance.Remarks)),
                identity: identity);
        }

        /// <summary>
        /// Like Create, but the caller may pass an identity, for example to rebuild a pin with the
        /// same identity; when none is given a new one is drawn.
        /// </summary>
        internal static Pin CreateWithIdentity(
            string name,
            ElementKind pinKind,
            Optional<string> serializedId = default(Optional<string>),
            Optional<uint> mergeId = default(Optional<uint>),
            Optional<uint> touchCount = default(Optional<uint>),
            Optional<ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default(Optional<ImmutableArray<VL.Model.Internal.AttributeData>>),
            Optional<ITypeSymbolReference> typeAnnotation = default(Optional<ITypeSymbolReference>),
            Optional<string> comment = default(Optional<string>),
            Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
            Optional<CompileTimeValue> defaultValue = default(Optional<CompileTimeValue>),
            Optional<PinVisibility> visibility = default(Optional<PinVisibility>),
            Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>),
            Optional<PinExpositionMode?> exposition = default(Optional<PinExpositionMode?>),
            Optional<bool> isPinGroup = default(Optional<bool>),
            Optional<string> pinGroupName = default(Optional<string>),
            Optional<int> pinGroupDefaultCount = default(Optional<int>),
            Optional<PinGroupEditModes?> pinGroupEditMode = default(Optional<PinGroupEditModes?>),
            Optional<NodeOrRegionChoice?> nodeOrRegionChoice = default(Optional<NodeOrRegionChoice?>),
            Optional<SupportedBorderControlPoints?> supportedBorderControlPoints = default(Optional<SupportedBorderControlPoints?>),
            Optional<TypeReference> borderControlPointConstraint = default(Optional<TypeReference>),
            Optional<bool> isHidden = default(Optional<bool>),
            Optional<string> summary = default(Optional<string>),
            Optional<string> remarks = default(Optional<string>),
            Optional<uint> identity = default(Optional<uint>))
        {
            // An undefined identity gets a fresh one, so with the default prototype's identity of
            // 0 the result is never that prototype.
            if (!identity.IsDefined)
            {
                identity = Element.NewIdentity();
            }

            // Name and pinKind are required and always passed; every other unspecified argument
            // falls back to the DefaultInstance value.
            return DefaultInstance.WithFactory(
                serializedId: Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)),
                mergeId: Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)),
                touchCount: Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)),
                attributes: Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)),
                typeAnnotation: Optional.For(typeAnnotation.GetValueOrDefault(DefaultInstance.TypeAnnotation)),
                comment: Optional.For(comment.GetValueOrDefault(DefaultInstance.Comment)),
                name: Optional.For(name),
                pinKind: Optional.For(pinKind),
                bounds: Optional.For(bounds.GetValueOrDefault(DefaultInstance.Bounds)),
                defaultValue: Optional.For(defaultValue.GetValueOrDefault(DefaultInstance.DefaultValue)),
                visibility: Optional.For(visibility.GetValueOrDefault(DefaultInstance.Visibility)),
                explicitBounds: Optional.For(explicitBounds.GetValueOrDefault(DefaultInstance.ExplicitBounds)),
                exposition: Optional.For(exposition.GetValueOrDefault(DefaultInstance.Exposition)),
                isPinGroup: Optional.For(isPinGroup.GetValueOrDefault(DefaultInstance.IsPinGroup)),
                pinGroupName: Optional.For(pinGroupName.GetValueOrDefault(DefaultInstance.PinGroupName)),
                pinGroupDefaultCount: Optional.For(pinGroupDefaultCount.GetValueOrDefault(DefaultInstance.PinGroupDefaultCount)),
                pinGroupEditMode: Optional.For(pinGroupEditMode.GetValueOrDefault(DefaultInstance.PinGroupEditMode)),
                nodeOrRegionChoice: Optional.For(nodeOrRegionChoice.GetValueOrDefault(DefaultInstance.NodeOrRegionChoice)),
                supportedBorderControlPoints: Optional.For(supportedBorderControlPoints.GetValueOrDefault(DefaultInstance.SupportedBorderControlPoints)),
                borderControlPointConstraint: Optional.For(borderControlPointConstraint.GetValueOrDefault(DefaultInstance.BorderControlPointConstraint)),
                isHidden: Optional.For(isHidden.GetValueOrDefault(DefaultInstance.IsHidden)),
                summary: Optional.For(summary.GetValueOrDefault(DefaultInstance.Summary)),
                remarks: Optional.For(remarks.GetValueOrDefault(DefaultInstance.Remarks)),
                identity: identity);
        }

        // One property per constructor field.
        public TypeReference BorderControlPointConstraint
        {
            get { return this.borderControlPointConstraint; }
        }

        public Rectangle2 Bounds
        {
            get { return this.bounds; }
        }

        public CompileTimeValue DefaultValue
        {
            get { return this.defaultValue; }
        }

        public Rectangle2? ExplicitBounds
        {
            get { return this.explicitBounds; }
        }

        public PinExpositionMode? Exposition
        {
            get { return this.exposition; }
        }

        public bool IsHidden
        {
            get { return this.isHidden; }
        }

        public bool IsPinGroup
        {
            get { return this.isPinGroup; }
        }

        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// Null when the pin was loaded without this property; WriteTo writes the field as it is.
        /// </summary>
        public NodeOrRegionChoice? NodeOrRegionChoice {
            get { return this.nodeOrRegionChoice; }
        }

        public int PinGroupDefaultCount
        {
            get { return this.pinGroupDefaultCount; }
        }

        public PinGroupEditModes? PinGroupEditMode
        {
            get { return this.pinGroupEditMode; }
        }

        public string PinGroupName
        {
            get { return this.pinGroupName; }
        }

        public ElementKind PinKind
        {
            get { return this.pinKind; }
        }

        public string Remarks
        {
            get { return this.remarks; }
        }

        public string Summary
        {
            get { return this.summary; }
        }

        /// <summary>
        /// Null when unset; WriteTo writes it through the public getter.
        /// </summary>
        public SupportedBorderControlPoints? SupportedBorderControlPoints {
            get { return this.supportedBorderControlPoints; }
        }

        public PinVisibility Visibility
        {
            get { return this.visibility; }
        }

        #region Utility Methods

        /// <summary>
        /// Constructs a new <see cref="Element?with=AttributeData/Attributes~s/Added/Element"/> with the specified value added to the value of <see cref="Attributes"/>.
        /// </summary>
        public Pin AddAttribute(VL.Model.Internal.AttributeData value)
        {
            return (Pin)base.AddAttribute(value);
        }

        /// <summary>
        /// Constructs a new <see cref="Element?with=AttributeData/Attributes~s/Added/Element"/> with the specified values added to the value of <see cref="Attributes"/>.
        /// </summary>
        public Pin AddAttributes(params VL.Model.Internal.AttributeData[] values)
        {
            return (Pin)base.AddAttributes(values);
        }

        /// <summary>
        /// Constructs a new <see cref="Element?with=AttributeData/Attributes~s/Added/Element"/> with the specified values added to the value of <see cref="Attributes"/>.
        /// </summary>
        public Pin AddAttributes(IEnumerable<VL.Model.Internal.AttributeData> values)
        {
            return (Pin)base.AddAttributes(values);
        }

        /// <summary>
        /// Constructs a new <see cref="Element?with=AttributeData/Attributes~s/Removed/Element"/> with the specified value added to the value of <see cref="Attributes"/>.
        /// </summary>
        public Pin RemoveAttribute(VL.Model.Internal.AttributeData value)
        {
            return (Pin)base.RemoveAttribute(value);
        }

        /// <summary>
        /// Constructs a new <see cref="Element?with=AttributeData/Attributes~s/Removed/Element"/> with the specified values added to the value of <see cref="Attributes"/>.
        /// </summary>
        public Pin RemoveAttributes(params VL.Model.Internal.AttributeData[] values)
        {
            return (Pin)base.RemoveAttributes(values);
        }

        /// <summary>
        /// Constructs a new <see cref="Element?with=AttributeData/Attributes~s/Removed/Element"/> with the specified values added to the value of <see cref="Attributes"/>.
        /// </summary>
        public Pin RemoveAttributes(IEnumerable<VL.Model.Internal.AttributeData> values)
        {
            return (Pin)base.RemoveAttributes(values);
        }

        /// <summary>
        /// Constructs a new <see cref="Element?with=AttributeData/Attributes~s/Cleared/Element"/> with the <see cref="Attributes"/> collection emptied.
        /// </summary>
        public Pin RemoveAttributes()
        {
            return (Pin)base.RemoveAttributes();
        }

        /// <summary>
        /// Constructs a new <see cref="With?with=SerializedId,MergeId,TouchCount,Attributes,TypeAnnotation,Comment,Name,PinKind,Bounds,DefaultValue,Visibility,ExplicitBounds,Exposition,IsPinGroup,PinGroupName,PinGroupDefaultCount,PinGroupEditMode,NodeOrRegionChoice,SupportedBorderControlPoints,BorderControlPointConstraint,IsHidden,Summary,Remarks/Pin" /> with the specified changes.
        /// </summary>
        public Pin With(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default(Optional<ImmutableArray<VL.Model.Internal.AttributeData>>), Optional<ITypeSymbolReference> typeAnnotation = default(Optional<ITypeSymbolReference>), Optional<string> comment = default(Optional<string>), Optional<string> name = default(Optional<string>), Optional<ElementKind> pinKind = default(Optional<ElementKind>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<CompileTimeValue> defaultValue = default(Optional<CompileTimeValue>), Optional<PinVisibility> visibility = default(Optional<PinVisibility>), Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>), Optional<PinExpositionMode?> exposition = default(Optional<PinExpositionMode?>), Optional<bool> isPinGroup = default(Optional<bool>), Optional<string> pinGroupName = default(Optional<string>), Optional<int> pinGroupDefaultCount = default(Optional<int>), Optional<PinGroupEditModes?> pinGroupEditMode = default(Optional<PinGroupEditModes?>), Optional<NodeOrRegionChoice?> nodeOrRegionChoice = default(Optional<NodeOrRegionChoice?>), Optional<SupportedBorderControlPoints?> supportedBorderControlPoints = default(Optional<SupportedBorderControlPoints?>), Optional<TypeReference> borderControlPointConstraint = default(Optional<TypeReference>), Optional<bool> isHidden = default(Optional<bool>), Optional<string> summary = default(Optional<string>), Optional<string> remarks = default(Optional<string>))
        {
            return WithCore(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, typeAnnotation: typeAnnotation, comment: comment, name: name, pinKind: pinKind, bounds: bounds, defaultValue: defaultValue, visibility: visibility, explicitBounds: explicitBounds, exposition: exposition, isPinGroup: isPinGroup, pinGroupName: pinGroupName, pinGroupDefaultCount: pinGroupDefaultCount, pinGroupEditMode: pinGroupEditMode, nodeOrRegionChoice: nodeOrRegionChoice, supportedBorderControlPoints: supportedBorderControlPoints, borderControlPointConstraint: borderControlPointConstraint, isHidden: isHidden, summary: summary, remarks: remarks);
        }

        /// <summary>
        /// Constructs a new <see cref="Element?with=AttributeData/Attributes~s/Replaced/Element"/> with the <see cref="Attributes"/> collection replaced with the specified value.
        /// </summary>
        public Pin WithAttributes(IEnumerable<VL.Model.Internal.AttributeData> values)
        {
            return (Pin)base.WithAttributes(values);
        }

        /// <summary>
        /// Constructs a new <see cref="Element?with=AttributeData/Attributes~s/Replaced/Element"/> with the <see cref="Attributes"/> collection replaced with the specified value.
        /// </summary>
        public Pin WithAttributes(ImmutableArray<VL.Model.Internal.AttributeData> value)
        {
            return (Pin)base.WithAttributes(value);
        }

        /// <summary>
        /// Constructs a new <see cref="Element?with=AttributeData/Attributes~s/Replaced/Element"/> with the <see cref="Attributes"/> collection replaced with the specified value.
        /// </summary>
        public Pin WithAttributes(params VL.Model.Internal.AttributeData[] values)
        {
            return (Pin)base.WithAttributes(values);
        }

        /// <summary>
        /// Constructs a new <see cref="With&lt;Element?with=BorderControlPointConstraint&gt;/Pin" /> if the specified value does not equal <see cref="BorderControlPointConstraint"/>.
        /// </summary>
        public Pin WithBorderControlPointConstraint(TypeReference value)
        {
            // Equal values return this same instance, so callers can test with ReferenceEquals
            // whether anything changed.
            if (value == this.BorderControlPointConstraint)
            {
                return this;
            }

            var optionalValue = Optional.For(value);
            return With(borderControlPointConstraint: optionalValue);
        }

        /// <summary>
        /// Constructs a new <see cref="With&lt;Element?with=Bounds&gt;/Pin" /> if the specified value does not equal <see cref="Bounds"/>.
        /// </summary>
        public Pin WithBounds(Rectangle2 value)
        {
            // Sets only Bounds; ExplicitBounds is a separate field and is left as it is.
            if (value == this.Bounds)
            {
                return this;
            }

            var optionalValue = Optional.For(value);
            return With(bounds: optionalValue);
        }

        /// <summary>
        /// Constructs a new <see cref="With?with=Comment/Pin" /> if the specified value does not equal <see cref="Comment"/>.
        /// </summary>
        public Pin WithComment(string value)
        {
            return (Pin)base.WithComment(value);
        }

        /// <summary>
        /// Constructs a new <see cref="With&lt;Element?with=DefaultValue&gt;/Pin" /> if the specified value does not equal <see cref="DefaultValue"/>.
        /// </summary>
        public Pin WithDefaultValue(CompileTimeValue value)
        {
            // Compared with the CompileTimeValue equality operator; when it reports equal, no copy
            // is made.
            if (value == this.DefaultValue)
            {
                return this;
            }

            var optionalValue = Optional.For(value);
            return With(defaultValue: optionalValue);
        }

        /// <summary>
        /// Constructs a new <see cref="With&lt;Element?with=ExplicitBounds&gt;/Pin" /> if the specified value does not equal <see cref="ExplicitBounds"/>.
        /// </summary>
        public Pin WithExplicitBounds(Rectangle2? value)
        {
            // Comparing two nullables: null equals null, and null differs from any value.
            if (value == this.ExplicitBounds)
            {
                return this;
            }

            var optionalValue = Optional.For(value);
            return With(explicitBounds: optionalValue);
        }

        /// <summary>
        /// This early return matters because WithFactory copies on any defined exposition argument,
        /// even when it equals the current value.
        /// </summary>
        public Pin WithExposition(PinExpositionMode? value)
        {
            if (value == this.Exposition)
            {
                return this;
            }

            var optionalValue = Optional.For(value);
            return With(exposition: optionalValue);
        }

        /// <summary>
        /// Constructs a new <see cref="With&lt;Element?with=IsHidden&gt;/Pin" /> if the specified value does not equal <see cref="IsHidden"/>.
        /// </summary>
        public Pin WithIsHidden(bool value)
        {
            if (value == this.IsHidden)
            {
                return this;
            }

            var optionalValue = Optional.For(value);
            return With(isHidden: optionalValue);
        }

        /// <summary>
        /// Constructs a new <see cref="With&lt;Element?with=IsPinGroup&gt;/Pin" /> if the specified value does not equal <see cref="IsPinGroup"/>.
        /// </summary>
        public Pin WithIsPinGroup(bool value)
        {
            // Clearing IsPinGroup keeps PinGroupName, PinGroupDefaultCount and PinGroupEditMode in
            // memory, but WriteTo stops saving the count and edit mode.
            if (value == this.IsPinGroup)
            {
                return this;
            }

            var optionalValue = Optional.For(value);
            return With(isPinGroup: optionalValue);
        }

        /// <summary>
        /// Constructs a new <see cref="With?with=MergeId/Pin" /> if the specified value does not equal <see cref="MergeId"/>.
        /// </summary>
        public Pin WithMergeId(uint value)
        {
            return (Pin)base.WithMergeId(value);
        }

        /// <summary>
        /// Constructs a new <see cref="With&lt;Node?with=Name&gt;/Pin" /> if the specified value does not equal <see cref="Name"/>.
        /// </summary>
        public Pin WithName(string value)
        {
            // Plain string equality, so a value equal to the current name returns this even if it
            // is a different string instance.
            if (value == this.Name)
            {
                return this;
            }

            var optionalValue = Optional.For(value);
            return With(name: optionalValue);
        }

        /// <summary>
        /// Needed because WithFactory treats any defined nodeOrRegionChoice as a change, without
        /// comparing it.
        /// </summary>
        public  Pin WithNodeOrRegionChoice(NodeOrRegionChoice? value)
        {
            if (value == this.NodeOrRegionChoice)
            {
                return this;
            }

            var optionalValue = Optional.For(value);
            return With(nodeOrRegionChoice: optionalValue);
        }

        /// <summary>
        /// Constructs a new <see cref="With&lt;Element?with=PinGroupDefaultCount&gt;/Pin" /> if the specified value does not equal <see cref="PinGroupDefaultCount"/>.
        /// </summary>
        public Pin WithPinGroupDefaultCount(int value)
        {
            if (value == this.PinGroupDefaultCount)
            {
                return this;
            }

            var optionalValue = Optional.For(value);
            return With(pinGroupDefaultCount: optionalValue);
        }

        /// <summary>
        /// Constructs a new <see cref="With&lt;Element?with=PinGroupEditMode&gt;/Pin" /> if the specified value does not equal <see cref="PinGroupEditMode"/>.
        /// </summary>
        public Pin WithPinGroupEditMode(PinGroupEditModes? value)
        {
            // Needed because WithFactory copies on any defined pinGroupEditMode, even when the
            // value is the same.
            if (value == this.PinGroupEditMode)
            {
                return this;
            }

            var optionalValue = Optional.For(value);
            return With(pinGroupEditMode: optionalValue);
        }

        /// <summary>
        /// Constructs a new <see cref="With&lt;Element?with=PinGroupName&gt;/Pin" /> if the specified value does not equal <see cref="PinGroupName"/>.
        /// </summary>
        public Pin WithPinGroupName(string value)
        {
            if (value == this.PinGroupName)
            {
                return this;
            }

            var optionalValue = Optional.For(value);
            return With(pinGroupName: optionalValue);
        }

        /// <summary>
        /// Constructs a new <see cref="With&lt;Element?with=PinKind&gt;/Pin" /> if the specified value does not equal <see cref="PinKind"/>.
        /// </summary>
        public Pin WithPinKind(ElementKind value)
        {
            // pinKind and visibility are among the arguments WithFactory does not compare, so
            // without this check an equal value would still produce a copy.
            if (value == this.PinKind)
            {
                return this;
            }

            var optionalValue = Optional.For(value);
            return With(pinKind: optionalValue);
        }

        /// <summary>
        /// Constructs a new <see cref="With&lt;Element?with=Remarks&gt;/Pin" /> if the specified value does not equal <see cref="Remarks"/>.
        /// </summary>
        public Pin WithRemarks(string value)
        {
            if (value == this.Remarks)
            {
                return this;
            }

            var optionalValue = Optional.For(value);
            return With(remarks: optionalValue);
        }

        /// <summary>
        /// Constructs a new <see cref="With?with=SerializedId/Pin" /> if the specified value does not equal <see cref="SerializedId"/>.
        /// </summary>
        public Pin WithSerializedId(string value)
        {
            return (Pin)base.WithSerializedId(value);
        }

        /// <summary>
        /// Constructs a new <see cref="With&lt;Element?with=Summary&gt;/Pin" /> if the specified value does not equal <see cref="Summary"/>.
        /// </summary>
        public Pin WithSummary(string value)
        {
            if (value == this.Summary)
            {
                return this;
            }

            var optionalValue = Optional.For(value);
            return With(summary: optionalValue);
        }

        /// <summary>
        /// Same guard; WithFactory does not compare supportedBorderControlPoints.
        /// </summary>
        public Pin WithSupportedBorderControlPoints(SupportedBorderControlPoints? value)
        {
            if (value == this.SupportedBorderControlPoints)
            {
                return this;
            }

            var optionalValue = Optional.For(value);
            return With(supportedBorderControlPoints: optionalValue);
        }

        /// <summary>
        /// Constructs a new <see cref="With?with=TouchCount/Pin" /> if the specified value does not equal <see cref="TouchCount"/>.
        /// </summary>
        public Pin WithTouchCount(uint value)
        {
            return (Pin)base.WithTouchCount(value);
        }

        /// <summary>
        /// Constructs a new <see cref="With?with=TypeAnnotation/Pin" /> if the specified value does not equal <see cref="TypeAnnotation"/>.
        /// </summary>
        public Pin WithTypeAnnotation(ITypeSymbolReference value)
        {
            return (Pin)base.WithTypeAnnotation(value);
        }

        /// <summary>
        /// Constructs a new <see cref="With&lt;Element?with=Visibility&gt;/Pin" /> if the specified value does not equal <see cref="Visibility"/>.
        /// </summary>
        public Pin WithVisibility(PinVisibility value)
        {
            // Same guard; WithFactory does not compare visibility.
            if (value == this.Visibility)
            {
                return this;
            }

            var optionalValue = Optional.For(value);
            return With(visibility: optionalValue);
        }
        /// <summary>
        /// Constructs a new <see cref="With?with=SerializedId,MergeId,TouchCount,Attributes/Element" /> with the specified changes.
        /// </summary>
        protected override Element WithCore(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default(Optional<ImmutableArray<VL.Model.Internal.AttributeData>>))
        {
            // Base-class With calls end here, so they keep this pin's identity and its
            // pin-specific fields.
            return WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes);
        }
        /// <summary>
        /// Constructs a new <see cref="With?with=SerializedId,MergeId,TouchCount,Attributes,TypeAnnotation,Comment/DataHub" /> with the specified changes.
        /// </summary>
        protected override DataHub WithCore(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default(Optional<ImmutableArray<VL.Model.Internal.AttributeData>>), Optional<ITypeSymbolReference> typeAnnotation = default(Optional<ITypeSymbolReference>), Optional<string> comment = default(Optional<string>))
        {
            // Same routing for DataHub-level calls; pin fields are untouched.
            return WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, typeAnnotation: typeAnnotation, comment: comment);
        }

        /// <summary>
        /// Constructs a new <see cref="With?with=SerializedId,MergeId,TouchCount,Attributes,TypeAnnotation,Comment,Name,PinKind,Bounds,DefaultValue,Visibility,ExplicitBounds,Exposition,IsPinGroup,PinGroupName,PinGroupDefaultCount,PinGroupEditMode,NodeOrRegionChoice,SupportedBorderControlPoints,BorderControlPointConstraint,IsHidden,Summary,Remarks/Pin" /> with the specified changes.
        /// </summary>
        protected virtual Pin WithCore(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default(Optional<ImmutableArray<VL.Model.Internal.AttributeData>>), Optional<ITypeSymbolReference> typeAnnotation = default(Optional<ITypeSymbolReference>), Optional<string> comment = default(Optional<string>), Optional<string> name = default(Optional<string>), Optional<ElementKind> pinKind = default(Optional<ElementKind>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<CompileTimeValue> defaultValue = default(Optional<CompileTimeValue>), Optional<PinVisibility> visibility = default(Optional<PinVisibility>), Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>), Optional<PinExpositionMode?> exposition = default(Optional<PinExpositionMode?>), Optional<bool> isPinGroup = default(Optional<bool>), Optional<string> pinGroupName = default(Optional<string>), Optional<int> pinGroupDefaultCount = default(Optional<int>), Optional<PinGroupEditModes?> pinGroupEditMode = default(Optional<PinGroupEditModes?>), Optional<NodeOrRegionChoice?> nodeOrRegionChoice = default(Optional<NodeOrRegionChoice?>), Optional<SupportedBorderControlPoints?> supportedBorderControlPoints = default(Optional<SupportedBorderControlPoints?>), Optional<TypeReference> borderControlPointConstraint = default(Optional<TypeReference>), Optional<bool> isHidden = default(Optional<bool>), Optional<string> summary = default(Optional<string>), Optional<string> remarks = default(Optional<string>))
        {
            // The identity is kept, so a modified copy still counts as the same element while its
            // fields differ.
            return WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, typeAnnotation: typeAnnotation, comment: comment, name: name, pinKind: pinKind, bounds: bounds, defaultValue: defaultValue, visibility: visibility, explicitBounds: explicitBounds, exposition: exposition, isPinGroup: isPinGroup, pinGroupName: pinGroupName, pinGroupDefaultCount: pinGroupDefaultCount, pinGroupEditMode: pinGroupEditMode, nodeOrRegionChoice: nodeOrRegionChoice, supportedBorderControlPoints: supportedBorderControlPoints, borderControlPointConstraint: borderControlPointConstraint, isHidden: isHidden, summary: summary, remarks: remarks, identity: Optional.For(this.Identity));
        }

        /// <summary>
        /// Creates a data structure that represents the difference between this value and a modified value.
        /// </summary>
        /// <param name="other">The modified object.</param>
        /// <returns>A data structure that describes the changes between this instance and <paramref name="other" />.</returns>
        protected override ElementChangedProperties DiffProperties(Element other) {
            // Base flags are combined with pin flags. When other is not a Pin, or is this same
            // instance, only the base flags are returned.
            var result = base.DiffProperties(other);
            var otherTemp = other as Pin;
            if (otherTemp != null && !object.ReferenceEquals(other, this))
            {
                if (this.Name != otherTemp.Name) { result |= ElementChangedProperties.Name; }
                if (this.PinKind != otherTemp.PinKind) { result |= ElementChangedProperties.PinKind; }
                if (this.Bounds != otherTemp.Bounds) { result |= ElementChangedProperties.Bounds; }
                if (this.DefaultValue != otherTemp.DefaultValue) { result |= ElementChangedProperties.DefaultValue; }
                if (this.Visibility != otherTemp.Visibility) { result |= ElementChangedProperties.Visibility; }
                if (this.ExplicitBounds != otherTemp.ExplicitBounds) { result |= ElementChangedProperties.ExplicitBounds; }
                if (this.Exposition != otherTemp.Exposition) { result |= ElementChangedProperties.Exposition; }
                // IsPinGroup and the six fields after it have no flag of their own and all report
                // Exposition, so a consumer cannot tell which of them changed.
                if (this.IsPinGroup != otherTemp.IsPinGroup) { result |= ElementChangedProperties.Exposition; }
                if (this.PinGroupName != otherTemp.PinGroupName) { result |= ElementChangedProperties.Exposition; }
                if (this.PinGroupDefaultCount != otherTemp.PinGroupDefaultCount) { result |= ElementChangedProperties.Exposition; }
                if (this.PinGroupEditMode != otherTemp.PinGroupEditMode) { result |= ElementChangedProperties.Exposition; }
                if (this.NodeOrRegionChoice != otherTemp.NodeOrRegionChoice) { result |= ElementChangedProperties.Exposition; }
                if (this.SupportedBorderControlPoints != otherTemp.SupportedBorderControlPoints) { result |= ElementChangedProperties.Exposition; }
                if (this.BorderControlPointConstraint != otherTemp.BorderControlPointConstraint) { result |= ElementChangedProperties.Exposition; }
                // IsHidden, Summary and Remarks have their own flags.
                if (this.IsHidden != otherTemp.IsHidden) { result |= ElementChangedProperties.IsHidden; }
                if (this.Summary != otherTemp.Summary) { result |= ElementChangedProperties.Summary; }
                if (this.Remarks != otherTemp.Remarks) { result |= ElementChangedProperties.Remarks; }
            }

            return result;
        }

        /// <summary>
        /// Creates a new instance of <see cref="Pin"/> if any of the parameters are different than those in this instance.
        /// </summary>
        /// <param name="identity">
        /// The ID of this node within a larger syntax tree. Controlled by the factory method.
        /// </param>
        /// <param name="serializedId">
        /// A unique identifier preserved across serializations of this instance.
        /// </param>
        /// <param name="mergeId">
        /// A value that uniquely identifies an element within the context of its containing element.
        /// </param>
        /// <param name="touchCount">
        /// The value slot to populate with <see cref="TouchCount"/>.
        /// </param>
        /// <param name="attributes">
        /// The value slot to populate with <see cref="Attributes"/>.
        /// </param>
        /// <param name="typeAnnotation">
        /// The value slot to populate with <see cref="TypeAnnotation"/>.
        /// </param>
        /// <param name="comment">
        /// The value slot to populate with <see cref="Comment"/>.
        /// </param>
        /// <param name="name">
        /// The value slot to populate with <see cref="Name"/>.
        /// </param>
        /// <param name="pinKind">
        /// The value slot to populate with <see cref="PinKind"/>.
        /// </param>
        /// <param name="bounds">
        /// The value slot to populate with <see cref="Bounds"/>.
        /// </param>
        /// <param name="defaultValue">
        /// The value slot to populate with <see cref="DefaultValue"/>.
        /// </param>
        /// <param name="visibility">
        /// The value slot to populate with <see cref="Visibility"/>.
        /// </param>
        /// <param name="explicitBounds">
        /// The value slot to populate with <see cref="ExplicitBounds"/>.
        /// </param>
        /// <param name="exposition">
        /// The value slot to populate with <see cref="Exposition"/>.
        /// </param>
        /// <param name="isPinGroup">
        /// The value slot to populate with <see cref="IsPinGroup"/>.
        /// </param>
        /// <param name="pinGroupName">
        /// The value slot to populate with <see cref="PinGroupName"/>.
        /// </param>
        /// <param name="pinGroupDefaultCount">
        /// The value slot to populate with <see cref="PinGroupDefaultCount"/>.
        /// </param>
        /// <param name="pinGroupEditMode">
        /// The value slot to populate with <see cref="PinGroupEditMode"/>.
        /// </param>
        /// <param name="nodeOrRegionChoice">
        /// The value slot to populate with <see cref="NodeOrRegionChoice"/>.
        /// </param>
        /// <param name="supportedBorderControlPoints">
        /// The value slot to populate with <see cref="SupportedBorderControlPoints"/>.
        /// </param>
        /// <param name="borderControlPointConstraint">
        /// The value slot to populate with <see cref="BorderControlPointConstraint"/>.
        /// </param>
        /// <param name="isHidden">
        /// The value slot to populate with <see cref="IsHidden"/>.
        /// </param>
        /// <param name="summary">
        /// The value slot to populate with <see cref="Summary"/>.
        /// </param>
        /// <param name="remarks">
        /// The value slot to populate with <see cref="Remarks"/>.
        /// </param>
        /// <returns>
        /// Either this instance, if no changed values are specified, or a newly constructed instance.
        /// </returns>
        private Pin WithFactory(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default(Optional<ImmutableArray<VL.Model.Internal.AttributeData>>), Optional<ITypeSymbolReference> typeAnnotation = default(Optional<ITypeSymbolReference>), Optional<string> comment = default(Optional<string>), Optional<string> name = default(Optional<string>), Optional<ElementKind> pinKind = default(Optional<ElementKind>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<CompileTimeValue> defaultValue = default(Optional<CompileTimeValue>), Optional<PinVisibility> visibility = default(Optional<PinVisibility>), Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>), Optional<PinExpositionMode?> exposition = default(Optional<PinExpositionMode?>), Optional<bool> isPinGroup = default(Optional<bool>), Optional<string> pinGroupName = default(Optional<string>), Optional<int> pinGroupDefaultCount = default(Optional<int>), Optional<PinGroupEditModes?> pinGroupEditMode = default(Optional<PinGroupEditModes?>), Optional<NodeOrRegionChoice?> nodeOrRegionChoice = default(Optional<NodeOrRegionChoice?>), Optional<SupportedBorderControlPoints?> supportedBorderControlPoints = default(Optional<SupportedBorderControlPoints?>), Optional<TypeReference> borderControlPointConstraint = default(Optional<TypeReference>), Optional<bool> isHidden = default(Optional<bool>), Optional<string> summary = default(Optional<string>), Optional<string> remarks = default(Optional<string>), Optional<uint> identity = default(Optional<uint>))
        {
            // Most arguments count as a change only when they differ from the current value.
            // pinKind, visibility, explicitBounds, exposition, pinGroupEditMode,
            // nodeOrRegionChoice and supportedBorderControlPoints count whenever they are defined,
            // so passing an equal value still builds a new instance.
            if ((identity.IsDefined && identity.Value != this.Identity)
                || (serializedId.IsDefined && serializedId.Value != this.SerializedId)
                || (mergeId.IsDefined && mergeId.Value != this.MergeId)
                || (touchCount.IsDefined && touchCount.Value != this.TouchCount)
                || (attributes.IsDefined && attributes.Value != this.Attributes)
                || (typeAnnotation.IsDefined && typeAnnotation.Value != this.TypeAnnotation)
                || (comment.IsDefined && comment.Value != this.Comment)
                || (name.IsDefined && name.Value != this.Name)
                || pinKind.IsDefined
                || (bounds.IsDefined && bounds.Value != this.Bounds)
                || (defaultValue.IsDefined && defaultValue.Value != this.DefaultValue)
                || visibility.IsDefined
                || explicitBounds.IsDefined
                || exposition.IsDefined
                || (isPinGroup.IsDefined && isPinGroup.Value != this.IsPinGroup)
                || (pinGroupName.IsDefined && pinGroupName.Value != this.PinGroupName)
                || (pinGroupDefaultCount.IsDefined && pinGroupDefaultCount.Value != this.PinGroupDefaultCount)
                || pinGroupEditMode.IsDefined
                || nodeOrRegionChoice.IsDefined
                || supportedBorderControlPoints.IsDefined
                || (borderControlPointConstraint.IsDefined && borderControlPointConstraint.Value != this.BorderControlPointConstraint)
                || (isHidden.IsDefined && isHidden.Value != this.IsHidden)
                || (summary.IsDefined && summary.Value != this.Summary)
                || (remarks.IsDefined && remarks.Value != this.Remarks))
            {
                // Each undefined argument keeps this instance's value, including identity, so the
                // copy is the same element with the requested fields replaced.
                return new Pin(
                    identity.GetValueOrDefault(this.Identity),
                    serializedId.GetValueOrDefault(this.SerializedId),
                    mergeId.GetValueOrDefault(this.MergeId),
                    touchCount.GetValueOrDefault(this.TouchCount),
                    attributes.GetValueOrDefault(this.Attributes),
                    typeAnnotation.GetValueOrDefault(this.TypeAnnotation),
                    comment.GetValueOrDefault(this.Comment),
                    name.GetValueOrDefault(this.Name),
                    pinKind.GetValueOrDefault(this.PinKind),
                    bounds.GetValueOrDefault(this.Bounds),
                    defaultValue.GetValueOrDefault(this.DefaultValue),
                    visibility.GetValueOrDefault(this.Visibility),
                    explicitBounds.GetValueOrDefault(this.ExplicitBounds),
                    exposition.GetValueOrDefault(this.Exposition),
                    isPinGroup.GetValueOrDefault(this.IsPinGroup),
                    pinGroupName.GetValueOrDefault(this.PinGroupName),
                    pinGroupDefaultCount.GetValueOrDefault(this.PinGroupDefaultCount),
                    pinGroupEditMode.GetValueOrDefault(this.PinGroupEditMode),
                    nodeOrRegionChoice.GetValueOrDefault(this.NodeOrRegionChoice),
                    supportedBorderControlPoints.GetValueOrDefault(this.SupportedBorderControlPoints),
                    borderControlPointConstraint.GetValueOrDefault(this.BorderControlPointConstraint),
                    isHidden.GetValueOrDefault(this.IsHidden),
                    summary.GetValueOrDefault(this.Summary),
                    remarks.GetValueOrDefault(this.Remarks),
                    skipValidation: false);
            }

            // Returning this lets callers detect no change by reference, as the single-property
            // With methods above rely on.
            return this;
        }

        #endregion
#pragma warning restore 0618
    }
}
