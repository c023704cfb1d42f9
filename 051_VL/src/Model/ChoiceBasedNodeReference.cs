/*
 * Describes a node by a set of choices, such as its main kind and name, categories and pins, plus
 * an overload strategy that decides how pin choices are read back. The constructors take the
 * strategy from a browser setting, then add a main Choice built from kind and name, then any extra
 * choices. On save, the strategy is written only when it is not the legacy value and pins exist;
 * on load, it is read before the base state. Kind merges the base kind with every choice kind that
 * carries NodeFlag, and each Is* predicate tests that merged value. Static instances give ready
 * references to standard regions, type and node definitions, and placeholders.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.UI.Core;
using VL.Model.Serialization;
using static System.Linq.ImmutableArrayExtensions;
using System.Collections;
using System.Runtime.CompilerServices;

namespace VL.Model
{
    public class ChoiceBasedNodeReference : ChoiceBasedReference
    {
        /// <summary>
        /// With UserSelectedPins or UserSelectedPinsLegacy, ReadChoices keeps pins as individual
        /// choices. With any other value, it wraps all pins into one SignatureReference.
        /// </summary>
        public OverloadStrategy OverloadStrategy;

        public bool IsAnyRegion => Kind.IsAnyRegion();
        public bool IsAnyDefinition => Kind.IsAnyDefinition();
        public bool IsAnyTypeDefinition => Kind.IsAnyTypeDefinition();
        public bool IsRecordOrClassDefinition => Kind.IsRecordOrClassDefinition();
        public bool IsAnyApplication => Kind.IsAnyApplication();
        public bool IsAnyOperationCall => Kind.IsAnyOperationCall();
        public bool IsAnyAtomicApp => Kind.IsAnyAtomicApp();
        public bool IsAnyProcessApp => Kind.IsAnyProcessApp();
        public bool IsAnyMasterPatchRegion => Kind.IsAnyMasterPatchRegion();
       
        public bool IsImmutableTypeDefinition => Kind.IsImmutableTypeDefinition();

        /// <summary>
        /// Read fresh at each construction, so changing the setting only affects references created
        /// afterwards. Copies and loaded references do not use it.
        /// </summary>
        public static OverloadStrategy OverloadStrategyFromSetting => SettingsManager.Settings.NodeBrowserEnablePinChoices.Value ? 
            OverloadStrategy.UserSelectedPins : OverloadStrategy.AllPinsThatAreNotCommon;

        /// <summary>
        /// Starts with no choices of its own; only the strategy is set here.
        /// </summary>
        public ChoiceBasedNodeReference()
        {
            OverloadStrategy = OverloadStrategyFromSetting;
        }

        public ChoiceBasedNodeReference(NameAndVersion name, ElementKind kind, IEnumerable<IChoice> additionalChoices = null)
        {
            OverloadStrategy = OverloadStrategyFromSetting;
            // Added before any additional choices. RetrieveMainChoice picks the first Choice whose
            // kind is an application or a definition, so this choice is found when its kind
            // qualifies.
            AddChoice(new Choice(kind, name));
            if (additionalChoices != null)
                AddChoices(additionalChoices);
        }

        /// <summary>
        /// Allows a trailing list such as a single category. For example, ForEachRegionRef passes
        /// CategoryReference.Primitive as its only extra choice.
        /// </summary>
        public ChoiceBasedNodeReference(NameAndVersion name, ElementKind kind, params IChoice[] additionalChoices) : this(name, kind, (IEnumerable<IChoice>)additionalChoices)
        {
        }

        /// <summary>
        /// Unlike the other constructors, this one does not take OverloadStrategy from the setting.
        /// </summary>
        internal ChoiceBasedNodeReference(ObjectReader reader) : base(reader)
        {
        }

        public ChoiceBasedNodeReference(ChoiceBasedNodeReference other) : base(other)
        {
            // The strategy is copied rather than re-read from the setting, so a clone keeps the
            // pin layout its choices were read with.
            OverloadStrategy = other.OverloadStrategy;
        }

        public override void ReadFrom(ObjectReader reader)
        {
            // A missing property yields UserSelectedPinsLegacy, the value WriteTo omits. The
            // strategy is assigned before base.ReadFrom, so it is in place while the rest is read.
            OverloadStrategy = reader.ReadProperty(nameof(OverloadStrategy), OverloadStrategy.UserSelectedPinsLegacy);
            base.ReadFrom(reader);
        }

        public override void WriteTo(ObjectWriter writer)
        {
            base.WriteTo(writer);
            // A reference without pins writes no strategy and reloads as legacy. ReadChoices
            // treats legacy the same as UserSelectedPins, so with no pins the difference does not
            // matter.
            if (OverloadStrategy != OverloadStrategy.UserSelectedPinsLegacy && Pins.Any() )
                writer.WriteProperty(nameof(OverloadStrategy), OverloadStrategy, OverloadStrategy.UserSelectedPinsLegacy);
        }

        /// <summary>
        /// Used for the Do, Comment, Try and ManageProcess references. The kind is ProcessAppFlag,
        /// with a StatefulRegion choice and the category added as extra choices.
        /// </summary>
        static ChoiceBasedNodeReference newProcessAppStatefulRegion(NameAndVersion name, IContainerReference cat)
        {
            return new ChoiceBasedNodeReference(name, ElementKind.ProcessAppFlag, new Choice(ElementKind.StatefulRegion, "Region (Stateful)", null, true), cat);
        }

        /// <summary>
        /// Goes through the copy constructor, so OverloadStrategy survives cloning.
        /// </summary>
        public override object Clone() => new ChoiceBasedNodeReference(this);

        #region References to standard VL nodes and API

        // Region References
        public static readonly ChoiceBasedNodeReference ForEachRegionRef = new ChoiceBasedNodeReference("ForEach", ElementKind.ApplicationStatefulRegion, CategoryReference.Primitive);
        public static readonly ChoiceBasedNodeReference ForEachMaxLoopRegionRef = new ChoiceBasedNodeReference("ForEach (Max)", ElementKind.ApplicationStatefulRegion, CategoryReference.Primitive);
        public static readonly ChoiceBasedNodeReference ForLoopRegionRef = new ChoiceBasedNodeReference("Repeat", ElementKind.ApplicationStatefulRegion, CategoryReference.Primitive);
        public static readonly ChoiceBasedNodeReference DelegateRegionRef = new ChoiceBasedNodeReference("Delegate", ElementKind.ApplicationRegion, CategoryReference.Primitive);
        public static readonly ChoiceBasedNodeReference IfRegionRef = new ChoiceBasedNodeReference("If", ElementKind.ApplicationStatefulRegion, CategoryReference.Primitive);
        public static readonly ChoiceBasedNodeReference CacheRegionRef = new ChoiceBasedNodeReference("Cache", ElementKind.ProcessStatefulRegion, CategoryReference.Primitive);
        public static readonly ChoiceBasedNodeReference UsingRegionRef = new ChoiceBasedNodeReference("Using", ElementKind.ApplicationStatefulRegion, CategoryReference.Primitive);
        /// <summary>
        /// Lock is the only region here placed in a full-name category instead of a
        /// CategoryReference constant.
        /// </summary>
        public static readonly ChoiceBasedNodeReference LockRegionRef = new ChoiceBasedNodeReference("Lock", ElementKind.ApplicationStatefulRegion, new FullNameCategoryReference("System.Threading"));

        public static readonly ChoiceBasedNodeReference DoRegionRef = newProcessAppStatefulRegion("Do", CategoryReference.Control);
        public static readonly ChoiceBasedNodeReference CommentRegionRef = newProcessAppStatefulRegion("Comment", CategoryReference.Control);
        public static readonly ChoiceBasedNodeReference TryRegionRef = newProcessAppStatefulRegion("Try", CategoryReference.Control);
        public static readonly ChoiceBasedNodeReference ManageProcessRegionRef = newProcessAppStatefulRegion("ManageProcess", CategoryReference.Primitive);

        // Atomic Node
        public static readonly ChoiceBasedNodeReference OrNodeRef = new ChoiceBasedNodeReference(new NameAndVersion("OR"), ElementKind.OperationNode, new FullNameCategoryReference("Primitive.Boolean"));

        // ProcessNode
        public static readonly ChoiceBasedNodeReference ChangedNodeRef = new ChoiceBasedNodeReference(new NameAndVersion("Changed"), ElementKind.ProcessNode, new CategoryReference("Control"));


        public static readonly ChoiceBasedNodeReference ClassDefinitionRef = new ChoiceBasedNodeReference("Class", ElementKind.ClassDefinition, CategoryReference.Primitive);
        public static readonly ChoiceBasedNodeReference RecordTypeRegionRef = new ChoiceBasedNodeReference("Record", ElementKind.RecordDefinition, CategoryReference.Primitive);
        public static readonly ChoiceBasedNodeReference InterfaceTypeRegionRef = new ChoiceBasedNodeReference("Interface", ElementKind.InterfaceDefinition, CategoryReference.Primitive);
        public static readonly ChoiceBasedNodeReference ContainerRegionRef = new ChoiceBasedNodeReference("Process", ElementKind.ContainerDefinition, CategoryReference.Primitive);
        public static readonly ChoiceBasedNodeReference ForwardTypeRegionRef = new ChoiceBasedNodeReference("Forward", ElementKind.ForwardDefinition, CategoryReference.Primitive);
        public static readonly ChoiceBasedNodeReference ForwardRecordTypeRegionReg = new ChoiceBasedNodeReference("Immutable Forward", ElementKind.ForwardRecordDefinition, CategoryReference.Primitive);

        // Node definition operations
        public static readonly ChoiceBasedNodeReference OperationDefinitionRef = new ChoiceBasedNodeReference("Operation", ElementKind.OperationDefinition, CategoryReference.Primitive);
        public static readonly ChoiceBasedNodeReference ProcessDefinitionRef = new ChoiceBasedNodeReference("Process Node", ElementKind.ProcessDefinition, CategoryReference.Primitive);
        #endregion

        #region VVVM references
        /// <summary>
        /// Solution, document and dummy references have empty names. DummyRef's kind is
        /// ElementKind.None.
        /// </summary>
        public static readonly ChoiceBasedNodeReference SolutionRef = new ChoiceBasedNodeReference(NameAndVersion.Empty, ElementKind.Solution);
        public static readonly ChoiceBasedNodeReference DocumentRef = new ChoiceBasedNodeReference(NameAndVersion.Empty, ElementKind.Document);
        #endregion

        //if node missing
        public static readonly ChoiceBasedNodeReference DummyRef = new ChoiceBasedNodeReference(NameAndVersion.Empty, ElementKind.None);

        /// <summary>
        /// Adaptive CreateDefault is adjusting to the underlying pin type and therefore behaving in a generic way
        /// </summary>
        public static readonly ChoiceBasedNodeReference AdaptiveCreateDefaultNodeRef = new ChoiceBasedNodeReference(NameAndVersion.CreateDefault, ElementKind.OperationNode, CategoryReference.Primitive);

        /// <summary>
        /// Uses the plain name CreateDefault with version Generic, whereas the adaptive reference
        /// above uses NameAndVersion.CreateDefault.
        /// </summary>
        public static readonly ChoiceBasedNodeReference GenericCreateDefaultFallbackNodeRef = new ChoiceBasedNodeReference(new NameAndVersion("CreateDefault", "Generic"), ElementKind.OperationNode, CategoryReference.Primitive);

        /// <summary>
        /// True when at least one choice kind contains every bit of NodeFlag.
        /// </summary>
        public bool HasNodeOrRegionInfo => Choices.Any(c => NodeKindHelper.HasFlagFast(c.Kind, ElementKind.NodeFlag));

        public override ElementKind Kind
        {
            get
            {
                var result = base.Kind;
                // Choice kinds without NodeFlag add nothing. A choice of kind
                // ApplicationStatefulRegion contributes all of its bits only if that value
                // includes NodeFlag.
                foreach (var c in Choices)
                {
                    var kind = c.Kind;
                    if (NodeKindHelper.HasFlagFast(kind, ElementKind.NodeFlag))
                        result |= kind;
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the choice of Kind OperationCall or Region
        /// </summary>
        internal static Choice RetrieveMainChoice(IEnumerable<IChoice> choices) => choices.OfType<Choice>().FirstOrDefault(c => c.Kind.IsAnyApplication() | c.Kind.IsAnyDefinition());

        /// <summary>
        /// If no choice is an application or a definition, DummyChoice is returned instead of null.
        /// </summary>
        protected override Choice FetchMainChoice() => RetrieveMainChoice(Choices) ?? DummyChoice;

        /// <summary>
        /// GetFlattenedChoices and Pins read the signature through this property.
        /// </summary>
        public SignatureReference Signature => Choices.OfType<SignatureReference>().SingleOrDefaultIfNoneOrMany();

        internal override IEnumerable<IChoice> ReadChoices(ObjectReader reader)
        {
            switch (OverloadStrategy)
            {
                case OverloadStrategy.UserSelectedPins:
                case OverloadStrategy.UserSelectedPinsLegacy:
                    return base.ReadChoices(reader);

                default:
                    // Pins are pulled out of what the base read and wrapped in a single
                    // SignatureReference appended after all non-pin choices. The base result is
                    // enumerated twice, once for each filter.
                    var choices = base.ReadChoices(reader);

                    var alwaysAvailableChoices = choices.Where(a => !(a is PinReference));
                    var availablePins = choices.OfType<PinReference>();

                    IChoice sigRef = new SignatureReference(availablePins.ToImmutableArray(), ElementKind.Signature);

                    return alwaysAvailableChoices.Concat(sigRef.YieldReturn());
            }

        }

        /// <summary>
        /// Flattens all choices, replacing the signature by its pins
        /// </summary>
        internal override IEnumerable<IChoice> GetFlattenedChoices()
        {
            // Non-signature choices come first, in their stored order, followed by the signature's
            // pins. Under UserSelectedPins, the pins are already plain choices and appear in the
            // first loop.
            foreach (var c in Choices)
            {
                if (c is SignatureReference)
                    continue;

                yield return c;
            }

            if (Signature != null)
            {
                foreach (var p in Signature.Pins)
                {
                    yield return p;
                }
            }
        }

        /// <summary>
        /// Covers both layouts: pins stored directly as choices and pins wrapped inside the
        /// signature.
        /// </summary>
        public IEnumerable<PinReference> Pins => this.GetFlattenedChoices().OfType<PinReference>();

        public override string ToString()
        {
            // Return all category related labels
            var strLabels = Categories.Select(c => c.Label).ToArray();

            // Falls back to where the node was last seen only when there are no category labels.
            // For example, last category A.B via dependency Lib gives the label "seen in A.B via
            // Lib".
            if (strLabels.None() && LastCategoryFullName != null)
            {
                strLabels = new TextSpanList[] { (TextSpanList)("seen in " + LastCategoryFullName + " via " + LastDependency) };
            }

            return $"{Name} [{string.Join("|", strLabels.Select(a => a))}]";
        }

        internal string GetBigInfoString()
        {
            // The name is cast to string and passed to the base overload.
            return GetBigInfoString((string)Name);
        }
    }
}
