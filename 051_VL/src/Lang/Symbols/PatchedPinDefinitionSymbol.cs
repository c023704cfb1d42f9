/*
 * Presents a patch pin as a pin definition of an operation, taking its type, direction, grouping
 * and documentation from the underlying patched pin and its model element. The constructor copies
 * type, metadata name and modifier from the pin once, while default value, group settings, summary
 * and remarks are read from the pin on each access. Summary and remarks fall back to the
 * definition of an auto-connected pin when the pin has none of its own. Message collection reports
 * open types in patches that disallow type parameters and unresolved types, then defers to the
 * base class.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Reactive.Linq;
using Stride.Core.Mathematics;
using VL.AppServices.CompilerServices;
using VL.AppServices.CompilerServices.CustomRegion;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Diagnostics;
using VL.Core.Import;
using VL.Core.Utils;
using VL.Lang;
using VL.Lang.PublicAPI;
using static VL.Model.NodeKindHelper;

namespace VL.Lang.Symbols
{
    using Model = VL.Model;

    // Represents a pin in a patch
    internal class PatchedPinDefinitionSymbol : PatchedNamedSymbol, IPinDefinitionSymbol
    {
        readonly PatchReferenceSymbol FPatchReference;
        readonly PatchedPatchPinSymbol FPin;

        public PatchedPinDefinitionSymbol(OperationDefinitionSymbol parent, PatchedPatchPinSymbol pin, PatchSymbol rootPatch)
            : base(parent, pin.Element)
        {
            RootPatch = rootPatch;
            // The reference is owned by this symbol and points at the model element of the patch
            // that contains the pin.
            FPatchReference = new PatchReferenceSymbol(this, pin.ContainingPatch.Element, null);
            FPin = pin;
            // An unused pin type is replaced by the dummy type symbol, which CollectMessages later
            // reports as a hint.
            Type = !pin.Type.IsUnused ? pin.Type : Dummy.TypeSymbol;
            MetadataName = pin.MetadataName;
            // Only output pins get the Out modifier; inputs and any other pin stay Default.
            Modifier = pin.IsOutput ? ParameterModifier.Out : ParameterModifier.Default;
        }

        public PatchSymbol RootPatch { get; }

        public bool HasGenericType => Type.IsOpen();

        public new Model.IPin Element => base.Element as Model.IPin;

        public new OperationDefinitionSymbol Parent => FParent as OperationDefinitionSymbol;

        public Model.CompileTimeValue DefaultValue => FPin.Value;

        public bool IsInput => Element.Kind.HasFlagFast(Model.ElementKind.InputPin);

        public bool IsOutput => Element.Kind.HasFlagFast(Model.ElementKind.OutputPin);

        public bool IsState { get; internal set; }

        public bool IsSynchronous => true;

        public bool IsValid => true;

        /// <summary>
        /// Inputs are numbered first and outputs continue after the last input, so on a node with 3
        /// inputs the output at index 1 gets ordinal 3 + 1 = 4.
        /// </summary>
        public int Ordinal => IsInput ? ContainingNode.Inputs.IndexOf(this) : ContainingNode.Inputs.Length + ContainingNode.Outputs.IndexOf(this);

        public INodeDefinitionSymbol ContainingNode => Parent;

        public ITypeSymbol Type { get; internal set; }

        public IPinDefinitionSymbol UnspecializedVersion => null;

        /// <summary>
        /// Any pin that belongs to a pin group is Optional, whatever visibility its element
        /// declares.
        /// </summary>
        public Model.PinVisibility Visibility => PinGroupKind != Model.PinGroupKind.None ? Model.PinVisibility.Optional : Element.Visibility;

        /// <summary>
        /// An unset exposition yields the enum's default value.
        /// </summary>
        public Model.PinExpositionMode Exposition => Element.Exposition.GetValueOrDefault();

        public ParameterModifier Modifier { get; internal set; }

        public Model.PinGroupKind PinGroupKind => FPin.PinGroupKind;

        public int PinGroupDefaultCount => FPin.PinGroupDefaultCount;

        public Model.PinGroupEditModes? PinGroupEditMode => FPin.PinGroupEditMode;

        public NodeOrRegionChoice? NodeOrRegionChoice => Element.NodeOrRegionChoice;

        public string Summary
        {
            get
            {
                // The pin's own summary wins; the auto-connected pin's summary is used only when
                // it is null, and the result is null if neither has one.
                return FPin.Summary ?? GetAutoConnectedPinDefinition(FPin)?.Summary;
            }
        }

        public string Remarks
        {
            get
            {
                return FPin.Remarks ?? GetAutoConnectedPinDefinition(FPin)?.Remarks;
            }
        }

        public override string Name => Element.Name;

        /// <summary>
        /// IsState is set from outside this class and only adds the StatePin flag to the reported
        /// kind, leaving the element's kind untouched.
        /// </summary>
        public override Model.ElementKind Kind => IsState ? Element.Kind | Model.ElementKind.StatePin : Element.Kind;

        public string FragmentId => Parent.Name;

        protected override IEnumerable<AttributeData> GetAttributes(ImmutableArray<Message>.Builder messages)
        {
            foreach (var attr in base.GetAttributes(messages))
                yield return attr;

            // A single CustomRegion attribute is emitted only when at least one of these three
            // settings is present, and each present setting becomes one named argument of it.
            if (Element.NodeOrRegionChoice != null || Element.SupportedBorderControlPoints != null || Element.BorderControlPointConstraint != null)
            {
                var doc = DocSymbols.PlatformTypes;
                var attributes = Pooled.GetDictionaryBuilder<string, AttributeArgument>();
                if (Element.NodeOrRegionChoice != null)
                    attributes.Value.Add("NodeOrRegionChoice_CompileTime", new AttributeArgument((IConcreteTypeSymbol)doc.GetTypeSymbol(typeof(NodeOrRegionChoice)), AttributeArgumentKind.Enum) { Value = Element.NodeOrRegionChoice.Value });
                if (Element.SupportedBorderControlPoints != null)
                    attributes.Value.Add("SupportedBorderControlPointsSpecified_CompileTime", new AttributeArgument((IConcreteTypeSymbol)doc.GetTypeSymbol(typeof(SupportedBorderControlPoints)), AttributeArgumentKind.Enum) { Value = Element.SupportedBorderControlPoints.Value });
                if (Element.BorderControlPointConstraint != null)
                    attributes.Value.Add("TypeConstraint", new AttributeArgument(doc.String, AttributeArgumentKind.Primitive) { Value = Model.TypeReferenceHelpers.ToClosedTypeString(Element.BorderControlPointConstraint) });
                // The pooled builder is turned into an immutable map and handed back to the pool
                // here, so it must not be used afterwards.
                yield return new AttributeData(doc.CustomRegionAttribute) { NamedArguments = Pooled.ToImmutableAndFree(attributes) };                
            }
        }

        /// <summary>
        /// The pin counts as unused if either the patched pin or the base symbol says so.
        /// </summary>
        protected override bool GetIsUnused() => FPin.IsUnused || base.GetIsUnused();

        /// <returns>null if not auto connected</returns>
        IPinDefinitionSymbol GetAutoConnectedPinDefinition(PatchedPatchPinSymbol pin)
        {
            var definition = pin.AutoConnectedPin?.Definition?.UninstantiateAndUnspecialize();
            // If the auto-connected definition resolves back to this symbol, null is returned so
            // Summary and Remarks do not call themselves endlessly.
            return ReferenceEquals(definition, this) ? null : definition;
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        internal override void CollectMessages(MessageCollectionContext context)
        {
            // An open type is an error only when the root patch forbids type parameters; generic
            // patches accept it.
            if (!RootPatch.AreTypeParametersAllowed && HasGenericType)
                context.Report(NewMessage(Element, MessageSeverity.Error, "The type is yet unknown.", 
                    "Generic Types are not allowed in an ungeneric patch.", "Either put a type annotation or make the patch generic."));

            // A dummy type, set by the constructor for an unused pin type, is reported only as a
            // hint.
            if (Type.IsDummy())
                context.Report(NewMessage(Element, MessageSeverity.Hint, "The type is yet unknown."));

            base.CollectMessages(context);
        }
    }
}
