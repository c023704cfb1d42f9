/*
 * Represents a pin of the model as an immutable element. The reader constructor fills each
 * readonly field from a named property, and WriteTo writes them back under the same names with the
 * same defaults. ApplyInternal replays a diff: it takes the base element's result and copies every
 * flagged property from the diff's before or after side, using With calls. CreateRed wraps this
 * instance in a VL.Model.Pin bound to a parent.
 */
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using VL.Model.Serialization;
using VL.AppServices.CompilerServices.CustomRegion;

namespace VL.Model.Internal
{
    internal partial class Pin : DataHub, IPin, IDataHub
    {
        private readonly string name;
        private readonly ElementKind pinKind;
        private readonly Rectangle2 bounds;
        private readonly CompileTimeValue defaultValue;
        private readonly PinVisibility visibility;

        /// <summary>
        /// Stays null unless a non-empty Bounds was loaded, so it records whether the bounds came
        /// from the file rather than from the default.
        /// </summary>
        private readonly Rectangle2? explicitBounds;
        private readonly PinExpositionMode? exposition;

        private readonly bool isPinGroup;
        private readonly string pinGroupName;
        private readonly int pinGroupDefaultCount;
        private readonly PinGroupEditModes? pinGroupEditMode;

        private readonly NodeOrRegionChoice? nodeOrRegionChoice;
        private readonly SupportedBorderControlPoints? supportedBorderControlPoints;
        private readonly TypeReference borderControlPointConstraint;
        private readonly bool isHidden;
        private readonly string summary;
        private readonly string remarks;

        public Pin(ObjectReader reader) : base(reader)
        {
            // A missing Name stays null; the null-conditional call skips interning in that case.
            name = reader.ReadProperty<string>("Name", null)?.Intern();
            pinKind = reader.ReadProperty("Kind", ElementKind.None);
            var loadedBounds = reader.ReadProperty<Rectangle2?>("Bounds");
            // A stored Bounds equal to Rectangle2.Empty counts as absent: bounds keeps its default
            // and explicitBounds stays null, as when the property is missing.
            if (loadedBounds.HasValue && loadedBounds.Value != Rectangle2.Empty)
            {
                bounds = loadedBounds.Value;
                explicitBounds = bounds;
            }
            // The default value is read as serialized content, not as a plain property, and is
            // written back the same way.
            defaultValue = reader.ReadSerializedContent("DefaultValue");

            visibility = reader.ReadProperty("Visibility", PinVisibility.Default);
            
            isHidden = reader.ReadProperty("IsHidden", defaultValue: false);
            
            exposition = reader.ReadProperty<PinExpositionMode?>("Exposition");
            
            isPinGroup = reader.ReadProperty("IsPinGroup", defaultValue: false);
            pinGroupName = reader.ReadProperty<string>("PinGroupName");
            // A missing count loads as 0, and this is also what a non-group pin gets, since
            // WriteTo skips it.
            pinGroupDefaultCount = reader.ReadProperty("PinGroupDefaultCount", defaultValue: 0);
            pinGroupEditMode = reader.ReadProperty<PinGroupEditModes?>("PinGroupEditMode");

            nodeOrRegionChoice = reader.ReadProperty<NodeOrRegionChoice?>("NodeOrRegionChoice");
            supportedBorderControlPoints = reader.ReadProperty<SupportedBorderControlPoints?>("SupportedBorderControlPoints");
            borderControlPointConstraint = reader.ReadProperty<TypeReference>("BorderControlPointConstraint");

            // Summary and remarks are filled through out parameters, which works for readonly
            // fields only because this runs inside the constructor.
            InfoHelpers.ReadInfo(reader, out summary, out remarks);
        }

        public override void WriteTo(ObjectWriter writer)
        {
            // The inherited element properties are written first, and then the pin's own
            // properties.
            base.WriteTo(writer);
            writer.WriteProperty("Name", name, null);
            writer.WriteProperty("Kind", PinKind, ElementKind.None);
            // Bounds is written flat and left out when it equals default(Rectangle2).
            writer.WritePropertyFlat("Bounds", Bounds, default(Rectangle2));
            writer.WriteSerializedContent("DefaultValue", DefaultValue);
            writer.WriteProperty("Visibility", Visibility, PinVisibility.Default);
            writer.WriteProperty("IsHidden", IsHidden, defaultValue: false);
            writer.WriteProperty("Exposition", Exposition);
            
            writer.WriteProperty("IsPinGroup", IsPinGroup, defaultValue: false);
            writer.WriteProperty("PinGroupName", PinGroupName);
            // Count and edit mode are only meaningful for a pin group, so they are written only
            // then; on load they fall back to 0 and null.
            if (IsPinGroup)
            {
                writer.WriteProperty("PinGroupDefaultCount", PinGroupDefaultCount, defaultValue: 0);
                writer.WriteProperty("PinGroupEditMode", PinGroupEditMode);
            }

            writer.WriteProperty("NodeOrRegionChoice", nodeOrRegionChoice);
            writer.WriteProperty("SupportedBorderControlPoints", SupportedBorderControlPoints);
            writer.WriteProperty("BorderControlPointConstraint", BorderControlPointConstraint);

            InfoHelpers.WriteInfo(this, writer);
        }

        internal override Element ApplyInternal(Diff diff, bool backward)
        {
            //first call the original apply
            var updated = (Pin)base.ApplyInternal(diff, backward);
            // The side being moved to: Before when undoing the diff, After when applying it
            // forward.
            var dh = (Pin)(backward ? diff.Before : diff.After);

            //get the changes
            var changes = diff.Properties;
            
            //check per field if it changed and then return the replaced dh
            if (changes.HasFlag(ElementChangedProperties.Name))
                updated = updated.WithName(dh.Name);
            // Each With call returns the same instance when the value already matches, so a flag
            // whose value did not change costs no new object.
            if (changes.HasFlag(ElementChangedProperties.PinKind))
                updated = updated.WithPinKind(dh.PinKind);
            if (changes.HasFlag(ElementChangedProperties.Bounds))
                updated = updated.WithBounds(dh.Bounds);
            if (changes.HasFlag(ElementChangedProperties.DefaultValue))
                updated = updated.WithDefaultValue(dh.DefaultValue);
            if (changes.HasFlag(ElementChangedProperties.Visibility))
                updated = updated.WithVisibility(dh.Visibility);
            if (changes.HasFlag(ElementChangedProperties.ExplicitBounds))
                updated = updated.WithExplicitBounds(dh.ExplicitBounds);
            // DiffProperties folds eight fields into the Exposition flag, so all eight are
            // replayed for it.
            if (changes.HasFlag(ElementChangedProperties.Exposition))
                updated = updated.With(exposition: dh.Exposition, isPinGroup: dh.IsPinGroup, pinGroupName: dh.PinGroupName, pinGroupDefaultCount: dh.PinGroupDefaultCount, pinGroupEditMode: dh.PinGroupEditMode,
                    nodeOrRegionChoice: dh.NodeOrRegionChoice, supportedBorderControlPoints: dh.SupportedBorderControlPoints, borderControlPointConstraint: dh.BorderControlPointConstraint);
            if (changes.HasFlag(ElementChangedProperties.IsHidden))
                updated = updated.WithIsHidden(dh.IsHidden);
            if (changes.HasFlag(ElementChangedProperties.Summary))
                updated = updated.WithSummary(dh.Summary);
            if (changes.HasFlag(ElementChangedProperties.Remarks))
                updated = updated.WithRemarks(dh.Remarks);

            // Holds every replayed property on top of the base result, or the base result itself
            // if no flag matched.
            return updated;
        }

        internal override Model.Element CreateRed(Model.Compound parent, Model.Element previous, bool inBatchUpdate)
        {
            // A previous element that is not a VL.Model.Pin is passed as null.
            return new VL.Model.Pin(parent, previous as VL.Model.Pin, this, inBatchUpdate);
        }

        public override string ToString()
        {
            return this.Name;
        }

        public override ElementKind Kind
        {
            // A pin's kind is its stored PinKind, so these are flag tests on that one value.
            get => this.PinKind;
        }

        /// <summary>
        /// The three checks are independent flag tests, so each can be true or false on its own.
        /// </summary>
        public bool IsInput => Kind.HasFlagFast(ElementKind.InputPin);
        public bool IsOutput => Kind.HasFlagFast(ElementKind.OutputPin);
        public bool IsStatePin => Kind.HasFlagFast(ElementKind.StatePin);

        /// <summary>
        /// Returns the stored default value; no separate value is kept here.
        /// </summary>
        public CompileTimeValue Value => DefaultValue;

        /// <summary>
        /// The explicit interface member forwards to the inherited TypeAnnotation.
        /// </summary>
        ITypeSymbolReference IDataHub.TypeAnnotation => TypeAnnotation;
    }
}
