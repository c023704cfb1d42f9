/*
 * Models a pin that belongs to a patch itself, not to a node inside it, as a data hub in the
 * symbol graph. Subclasses decide the pin's direction and whether it is state. An explicit value
 * comes from the element. Failing that, an input lazily searches along its outgoing links, passing
 * through chains of control points, for a hub that carries a value of the same type.
 * CollectMessages reads Value before it checks the stored failure reason. It reports duplicate
 * names, unknown pins, open types where the root forbids type parameters, unsupported pin group
 * types and values that will not deserialize.
 */
namespace VL.Lang.Symbols;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Collections.Generic;

using VL.Core;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;
using VL.Model;
using VL.Model.Internal;
using VL.Lang.Properties;
using Pin = VL.Model.Internal.Pin;
using Element = VL.Model.Internal.Element;

abstract class PatchedPatchPinSymbol : PatchedDataHubSymbol, IPinSymbol
{
    ITypeSymbol FType;
    /// <summary>
    /// Cached result of IsDuplicate, filled on first access and never reset.
    /// </summary>
    bool? FIsDuplicate;
    internal IPin FPinDescription;
    IPinSymbol FAutoConnectedPin;
    /// <summary>
    /// Fallback value computation, created in the constructor and evaluated at most once.
    /// </summary>
    Lazy<CompileTimeValue?> FValue;
    protected PatchSymbol RootPatch;
    /// <summary>
    /// Written as an out argument by the Value getter and read by CollectMessages.
    /// </summary>
    string FDeserializeFailReason;
    PinGroupKind? FPinGroupKind;

    public abstract bool IsInput { get; }

    public abstract bool IsOutput { get; }

    public PatchedPatchPinSymbol(PatchSymbol containingPatch, IPin pin, PatchSymbol rootPatch) : base(containingPatch, pin)
    {
        RootPatch = rootPatch;
        // Lazy caches its result, so the value reflects the links present when Value was first
        // read past the deserialize check.
        FValue = new Lazy<CompileTimeValue?>(() =>
        {
            if (IsInput)
            {
                // Is a value set?
                var value = Element.Value;
                // A value set on the element wins, so the link search below only runs when none is
                // set.
                if (value != null)
                    return value;

                // Or if the patch is a element of a custom inline node - read from it's input
                foreach (var l in this.OutgoingLinks)
                {
                    // Only read through links which go to this patch
                    IDataHubSymbol linkOwner = l.IsReference ? l.DataSink : this;
                    // For non-reference links the owner is this pin, which is skipped here, so
                    // only its onward links through control points are searched.
                    if (linkOwner != this && TryGetValueOf(linkOwner, out var v))
                        return v;

                    // Are we connected via control points?
                    foreach (var l2 in linkOwner.OutgoingLinks)
                    {
                        var owner = l2.DataSink;
                        // Walks a chain of control points along each one's first outgoing link. It
                        // ends at a non-control-point hub, or at null if a control point has no
                        // outgoing link.
                        while (owner is PatchedPatchControlPointSymbol c)
                        {
                            owner = c.OutgoingLinks.ElementAtOrDefault(0)?.DataSink;
                        }

                        if (owner != null && TryGetValueOf(owner, out v))
                            return v;
                    }
                }
            }
            return null;
        });
    }

    public IPin? Element => FElement as IPin;
    public new PatchSymbol? Parent => FParent as PatchSymbol;

    public sealed override PatchSymbol ContainingPatch => Parent;

    public sealed override bool CanBeSink => IsOutput;

    public sealed override bool CanBeSource => IsInput;

    public virtual bool IsValid => true;
    internal int? Order { get; set; }

    // The index from pin list of the patch or node. Might be different to the order above.
    internal int OriginalIndex { get; set; }

    public ITypeSymbol Type
    {
        get => FType ?? Dummy.TypeSymbol;
        internal set => FType = value;
    }

    public PinExpositionMode Exposition => Element.Exposition ?? PinExpositionMode.NotExposed;

    public IPin PinDescription => FPinDescription ?? Dummy.Pin;

    public override bool IsConnected
    {
        get
        {
            // An input feeds the patch through its outgoing links. A link into a control point
            // counts only if that control point links further. Only one control point level is
            // checked.
            if (IsInput)
            {
                foreach (var l in OutgoingLinks)
                {
                    if (l.DataSink is PatchedPatchControlPointSymbol c)
                    {
                        if (c.OutgoingLinks.Any())
                            return true;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            else
            {
                // Mirror of the input case: an output is connected through incoming links, and
                // control points count only when they themselves have incoming links.
                foreach (var l in IncomingLinks)
                {
                    if (l.DataSource is PatchedPatchControlPointSymbol c)
                    {
                        if (c.IncomingLinks.Any())
                            return true;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    public override CompileTimeValue? Value
    {
        get
        {
            var value = Element.Value;
            // If the explicit value would fail to deserialize as the pin's type, null is returned
            // and the reason is kept for CollectMessages. Otherwise the lazy value is used, which
            // returns the explicit value first when one exists.
            if (value != null && value.DeserializeWillFailAtRuntime(Type, out FDeserializeFailReason))
                return null;

            return FValue.Value;
        }
    }

    public sealed override ITypeSymbol SourceType => Type;

    public sealed override ITypeSymbol SinkType => Type;

    /// <summary>
    /// Pins of a subpatch take part in the data flow of the subpatch's parent, so that patch is
    /// reported instead.
    /// </summary>
    public sealed override PatchSymbol SourcePatch => (Parent as SubPatchSymbol)?.Parent ?? Parent;

    public sealed override PatchSymbol SinkPatch => (Parent as SubPatchSymbol)?.Parent ?? Parent;

    /// <summary>
    /// True when another pin of the same direction on the parent patch has the same name. With two
    /// inputs named "Input", both report the error.
    /// </summary>
    public bool IsDuplicate => FIsDuplicate ?? (FIsDuplicate = (IsInput ? Parent.Patch.Inputs : Parent.Patch.Outputs).Any(p => !p.Equals(Element) && p.Name == Name)).Value;

    public bool IsState => GetIsState();

    public override sealed bool IsSynchronous => true;

    /// <summary>
    /// A pin counts as unsupported by its context whenever no Order has been assigned.
    /// </summary>
    public bool IsNotSupportedByContext => !Order.HasValue;

    public virtual PinVisibility Visibility => Element.Visibility;

    public bool IsVisible => !Element.IsHidden;

    /// <summary>
    /// Cached after first access. Dummy.PinSymbol is non-null, so a failed lookup is cached too.
    /// </summary>
    public IPinSymbol AutoConnectedPin => FAutoConnectedPin ?? (FAutoConnectedPin = GetAutoConnectedPin());

    // Only relevant for node pins
    public IPinDefinitionSymbol Definition => Dummy.PinDefinitionSymbol;

    public PinGroupKind PinGroupKind
    {
        get
        {
            PinGroupKind GetPinGroupKind()
            {
                // The type is compared with instantiation and specialization stripped. Spread,
                // Array and ImmutableArray give Sequential. The two dictionary types give
                // Dictionary only with a String key, so a Dictionary keyed by int yields None.
                var type = ResolveResult.ResolvedSymbol?.UninstantiateAndUnspecialize() as IConcreteTypeSymbol;
                if (Element.IsPinGroup && type != null)
                {
                    var platformTypes = DocSymbols.PlatformTypes;
                    if (type == platformTypes.Spread || type == platformTypes.Array || type == platformTypes.ImmutableArray)
                        return PinGroupKind.Sequential;

                    if (type == platformTypes.ImmutableDictionary || type == platformTypes.Dictionary)
                    {
                        var keyType = (ResolveResult.ResolvedSymbol as GenericTypeInstanceSymbol)?.Arguments.ElementAtOrDefault(0);
                        if (keyType == platformTypes.String)
                            return PinGroupKind.Dictionary;
                    }
                }
                return PinGroupKind.None;
            }

            // Cached after first evaluation, so later type changes on the same symbol are not
            // picked up.
            return FPinGroupKind ?? (FPinGroupKind = GetPinGroupKind()).Value;
        }
    }

    public int PinGroupDefaultCount => Element.PinGroupDefaultCount;
    public PinGroupEditModes? PinGroupEditMode => Element.PinGroupEditMode;


    internal override void CollectMessages(MessageCollectionContext context)
    {
        base.CollectMessages(context);

        // The duplicate error takes precedence; the unknown-pin checks run only for pins whose
        // names are unique.
        if (IsDuplicate)
        {
            context.Report(NewMessage(Element!, MessageSeverity.Error, string.Format(M.PinOfSameNameExistsWhat, Element.Name), M.PinOfSameNameExistsWhy, M.PinOfSameNameExistsHow));
        }
        // Check if our corresponding pin is a dummy.
        // But make an exception for atomic operations as they can simulate a much simpler pin, depending on their encapsulated code!
        else if (this.PinDescription is Dummy)
        {
            // An operation subpatch with a real description but a dummy pin description means the
            // name matches none of the operation's pins.
            var rootIsUnsupportedByOperation = Parent.PatchDescription is not Dummy && Parent is OperationSubPatchSymbol;
            if (this.IsNotSupportedByContext || rootIsUnsupportedByOperation)
            {
                // Only non-hidden pin names are offered as valid names in the warning.
                var pins = (IsInput ? Parent.PatchDescription.Inputs : Parent.PatchDescription.Outputs).Where(p => p.Visibility != PinVisibility.Hidden);
                if (pins.Any())
                    context.Report(NewMessage(Element, MessageSeverity.Warning, M.UnknownPinWhat + " Valid names are: " + string.Join(", ", pins.Select(p => p.Name)), M.UnknownPinWhy, M.UnknownPinHow));
                else
                    context.Report(NewMessage(Element, MessageSeverity.Warning, M.UnknownPinWhat, M.UnknownPinWhy, M.UnknownPinHow));
            }
            else if (!this.IncomingLinks.Any() && !this.OutgoingLinks.Any())
            {
                // A dummy description with a supported context warns only when the pin has no
                // links at all.
                context.Report(NewMessage(Element, MessageSeverity.Warning, $"There is no pin with the name \"{Element.Name}\" this pin could connect to."));
            }
        }

        if (!RootPatch.AreTypeParametersAllowed && Type.IsOpen())
        {
            context.Report(NewMessage(Element!, MessageSeverity.Warning, M.TypeParametersNotAllowedPinWhat, M.TypeParametersNotAllowedPinWhy, M.TypeParametersNotAllowedPinHow));
        }

        // Pin groups whose type gives None, such as a dictionary with a non-string key, get an
        // error here and are treated as unused by GetIsUnused.
        if (Element.IsPinGroup && PinGroupKind == PinGroupKind.None)
        {
            // It seems unsupported - give the user hints on this
            context.Report(NewMessage(Element!, MessageSeverity.Error, M.WrongTypeAnnotationForPingroupWhat, M.WrongTypeAnnotationForPingroupWhy, M.WrongTypeAnnotationForPingroupHow));
        }

        // Value is read first, so its getter fills FDeserializeFailReason before the null check.
        if (Value is null && FDeserializeFailReason != null)
        {
            context.Report(NewMessage(Element!, MessageSeverity.Warning, FDeserializeFailReason));
        }
    }

    public string Summary => (GetMostRecent(Parent.Identity, Element) as IInfo)?.Summary;

    public string Remarks => (GetMostRecent(Parent.Identity, Element) as IInfo)?.Remarks;

    bool IPinSymbol.IsPinGroupPin => false;

    public override sealed T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

    /// <summary>
    /// The suffix keeps an input and an output with the same base name distinct.
    /// </summary>
    protected override string GetMetadataName() => base.GetMetadataName() + (IsInput ? "_In" : "_Out");

    protected override bool GetIsUnused()
    {
        return base.GetIsUnused()
            || IsDuplicate
            || Type.IsUnused
            || IsNotSupportedByContext
            || Element.IsPinGroup && PinGroupKind == PinGroupKind.None;
    }

    internal override VL.Model.Internal.Element GetUpdatedElement(BuildContext context)
    {
        // If pin with default value from description is still supported return the original description element
        // to ensure no artificial change is introduced.
        if (base.GetUpdatedElement(context) is Pin overrideElement)
        {
            return overrideElement;
        }

        // For now only default visible pins can be generated as we don't track positions of artificial ones correctly.
        // Also, artificial connections will break pins, see RMN-6349. Can be improved by switching to autoconnect model!
        if (this.Visibility == PinVisibility.Visible && this.Parent.Element is Element e)
        {
            var isInput = this.Element.IsInput;
            return Pin.Create(this.Element.Name, isInput ? ElementKind.InputPin : ElementKind.OutputPin);
        }

        return null;
    }

    protected abstract bool GetIsState();

    private IPinSymbol GetAutoConnectedPin()
    {
        // Inputs look downstream and outputs upstream. Only an exposed node pin counts, otherwise
        // Dummy.PinSymbol is returned.
        return (IsInput ? PatchAndDataflowHelpers.GetDownstreamDataHub(this) : PatchAndDataflowHelpers.GetUpstreamDataHub(this, true)) is PatchedNodePinSymbol p && p.Exposition != PinExpositionMode.NotExposed ? p : Dummy.PinSymbol;
    }

    private bool TryGetValueOf(IDataHubSymbol hub, out CompileTimeValue? value)
    {
        value = null;
        // Control points never supply a value here; the caller walks past them to the hub behind
        // them.
        if (hub is PatchedPatchControlPointSymbol)
            return false;

        // A node pin whose definition shares this pin's tracing id is skipped. Any other hub
        // supplies its value only if its sink type equals this pin's source type.
        if (hub is not PatchedNodePinSymbol p || p.Definition.TracingId != this.TracingId)
        {
            if (hub.Value is not null && Equals(hub.SinkType, SourceType))
            {
                value = hub.Value;
                return true;
            }
        }
        return false;
    }
}
