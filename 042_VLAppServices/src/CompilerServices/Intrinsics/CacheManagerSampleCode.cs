/*
 * Shows the intended per-frame use of CacheManager with empty tuples: reuse or create the manager,
 * check the inputs, then recompute or keep the outputs, and store the returned manager.
 */
namespace VL.AppServices.CompilerServices.Intrinsics;

class CacheManagerSampleCode
{
    CacheManager<ValueTuple, ValueTuple>? manager = null;

    void Update()
    {
        var cm = manager ?? new CacheManager<ValueTuple, ValueTuple>(default);
        var i1 = ValueTuple.Create();

        var o1 = cm.Outputs;
        if (cm.InputsChanged(i1))
        {
            cm.DisposeOutputs();
            var state = cm.State ?? new object();

            o1 = ValueTuple.Create();
            // With copyOnWrite false, cm is mutated in place and returned.
            cm = cm.Update(i1, false, false, state, o1);
        }
        else
        {
            cm = cm.Update(i1, false, false);
        }

        manager = cm;
    }

    void Dispose()
    {
        manager!.Dispose();
    }
}
