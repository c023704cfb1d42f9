/*
 * Holds the description and current values of a region's border: its input and output control
 * points, its incoming links, and the values for inputs and links. These are rebuilt as one batch.
 * BeginChanges creates one spread builder per list from the current spread. The Add and Set
 * methods append to those builders. EndChanges commits the builders back into the public spreads.
 * CreateRegionPatch hands this object to each new CustomRegionPatch, which then calls the
 * PatchCreator, PatchUpdator and PatchDisposer delegates stored here.
 */
using VL.Core;
using VL.Core.PublicAPI;
using VL.Core.Utils;
using VL.Lib.Collections;

namespace VL.AppServices.CompilerServices.CustomRegion;

public class CustomRegion : ICustomRegion
{
    public Spread<BorderControlPointDescription> Inputs { get; internal set; } = Spread<BorderControlPointDescription>.Empty;
    
    public Spread<IncomingLinkDescription> IncomingLinks { get; internal set; } = Spread<IncomingLinkDescription>.Empty;
    
    public Spread<BorderControlPointDescription> Outputs { get; internal set; } = Spread<BorderControlPointDescription>.Empty;

#nullable enable
    /// <summary>
    /// Unlike the other value lists, this has a public setter and is not part of the
    /// BeginChanges/EndChanges batch; region code writes it directly.
    /// </summary>
    public IReadOnlyList<object>? OutputValues { get; set; } = null; // outputs from previous update

    public Spread<object> InputValues {  get;internal set; } = Spread<object>.Empty;

    public Spread<object> IncomingLinkValues { get; internal set; } = Spread<object>.Empty;

    private CollectionBuilders.SpreadBuilder<BorderControlPointDescription> inputsBuilder;
    private CollectionBuilders.SpreadBuilder<IncomingLinkDescription> incomingLinksBuilder;
    private CollectionBuilders.SpreadBuilder<BorderControlPointDescription> outputsBuilder;
    private CollectionBuilders.SpreadBuilder<object> inputValuesBuilder;
    private CollectionBuilders.SpreadBuilder<object> incomingLinkValuesBuilder;

    private int PatchSymbol;
    public int newPatchSymbol { private get; set; }     // Set or PatchSymbolChanged
    /// <summary>
    /// Reading this has a side effect: it copies newPatchSymbol into PatchSymbol. With PatchSymbol
    /// 0 and newPatchSymbol set to 5, the first read returns true and the next returns false until
    /// a different symbol is set.
    /// </summary>
    public bool PatchHasChanged
    {
        get
        {
            var changed = PatchSymbol != newPatchSymbol;
            PatchSymbol = newPatchSymbol;
            return changed;
        }
    }

    public RegionPatchCreator? PatchCreator;
    public RegionPatchUpdator? PatchUpdator;
    /// <summary>
    /// CustomRegionPatch.Dispose invokes this delegate without a null check, while the other two
    /// are invoked with the null-forgiving operator.
    /// </summary>
    public RegionPatchDisposer PatchDisposer;

    /// <summary>
    /// The five builders only exist after this call, so Add and Set calls belong between it and
    /// EndChanges.
    /// </summary>
    public void BeginChanges()
    {
        inputsBuilder = new CollectionBuilders.SpreadBuilder<BorderControlPointDescription>(Inputs);
        incomingLinksBuilder = new CollectionBuilders.SpreadBuilder<IncomingLinkDescription>(IncomingLinks);
        outputsBuilder = new CollectionBuilders.SpreadBuilder<BorderControlPointDescription>(Outputs);
        inputValuesBuilder = new CollectionBuilders.SpreadBuilder<object>(InputValues);
        incomingLinkValuesBuilder = new CollectionBuilders.SpreadBuilder<object>(IncomingLinkValues);
    }

    public void AddInput(string name, Type typeInfo, int index, bool isSplicer)
    {
        inputsBuilder.Add(new BorderControlPointDescription(name, typeInfo, index, isSplicer));
    }

    public void AddIncomingLink(Type typeInfo, int index)
    {
        incomingLinksBuilder.Add(new IncomingLinkDescription(typeInfo, index));
    }

    public void AddOutput(string name, Type typeInfo, int index, bool isSplicer)
    {
        outputsBuilder.Add(new BorderControlPointDescription(name, typeInfo, index, isSplicer));
    }

    /// <summary>
    /// Appends rather than replaces, so two calls in one batch add both sets of items in call
    /// order.
    /// </summary>
    public void SetInputValues(params object?[] items)
    {
        inputValuesBuilder.AddRange(items!);
    }

    public void SetIncomingLinkValues(params object?[] items)
    {
        incomingLinkValuesBuilder.AddRange(items!);
    }

    /// <summary>
    /// Publishes all five lists together, so readers never see descriptions from one batch paired
    /// with values from another.
    /// </summary>
    public void EndChanges()
    {
        Inputs = inputsBuilder.Commit();
        IncomingLinks = incomingLinksBuilder.Commit();
        Outputs = outputsBuilder.Commit();
        InputValues = inputValuesBuilder.Commit();
        IncomingLinkValues = incomingLinkValuesBuilder.Commit();    
    }

    /// <summary>
    /// initialOutputs is produced by PatchCreator inside the CustomRegionPatch constructor.
    /// </summary>
    public ICustomRegionPatch CreateRegionPatch(
        NodeContext Context,
        IReadOnlyList<object> initialInputs,
        out Spread<object> initialOutputs)
    {
        return new CustomRegionPatch(
            this,
            Context,
            initialInputs,
            out initialOutputs);    
    }
}
