using System.Collections.Generic;
using VL.Lib.Collections;

namespace VL.AppServices.CompilerServices.CustomRegion
{
    /// <summary>Creates the state of a new instance of the patch inside a custom region.</summary>
    public delegate void RegionPatchCreator(IReadOnlyList<object> initialInputs, out object stateOutput, out Spread<object> initialOutputs);

    /// <summary>Runs one update of the patch inside a custom region.</summary>
    public delegate void RegionPatchUpdator(object stateInput, IReadOnlyList<object> inputs, IReadOnlyList<object> incomingLinks, out object stateOutput, out Spread<object> outputs);

    /// <summary>Lets the patch inside a custom region clean up its state.</summary>
    public delegate void RegionPatchDisposer(object stateInput, IReadOnlyList<object> inputs);
}
