/*
 * Runs one instance of a custom region by forwarding to the delegates of its CustomRegion. The
 * constructor gets the initial state and outputs from PatchCreator. Update feeds the stored state
 * to PatchUpdator and replaces it with the returned state. Dispose gives the state and the last
 * inputs to PatchDisposer, then disposes the state if it is disposable.
 */
using VL.Core;
using VL.Core.PublicAPI;
using VL.Lib.Collections;

namespace VL.AppServices.CompilerServices.CustomRegion;

public class CustomRegionPatch : ICustomRegionPatch, IDisposable
{
    CustomRegion CustomRegion;
    NodeContext context;
    object? State;

    IReadOnlyList<object?> inputs;              // from last Update input
    IReadOnlyList<object> incomingLinks;        // from last Update input or cycle

    public CustomRegionPatch(
        CustomRegion CustomRegion,
        NodeContext context,
        IReadOnlyList<object?> initialInputs,
        out Spread<object> initialOutputs)
    {
        this.CustomRegion = CustomRegion;
        this.context = context;

        this.inputs = initialInputs;

        CustomRegion.PatchCreator!(initialInputs, out State, out initialOutputs);
    }

    public ICustomRegionPatch Update(
        IReadOnlyList<object> inputs,
        out Spread<object> outputs,
        IReadOnlyList<object> incomingLinks)
    {
        // A null or empty link list falls back to the values last committed on the region.
        if (incomingLinks is null || incomingLinks.Count == 0)
            incomingLinks = CustomRegion.IncomingLinkValues;
            
        // Kept only so Dispose can pass the most recent inputs to PatchDisposer.
        this.inputs = inputs;   // pass on for disposing
        this.incomingLinks = incomingLinks;
        // State is passed in and written back in the same call, so the updator's stateOutput
        // becomes the state for the next Update.
        CustomRegion.PatchUpdator!(State, inputs, incomingLinks, out State, out outputs);

        return this;
    }

    public void Dispose()
    {
        CustomRegion.PatchDisposer(State, inputs);

        (State as IDisposable)?.Dispose();
    }
}
