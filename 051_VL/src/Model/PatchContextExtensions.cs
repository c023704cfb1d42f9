/*
 * Extension methods classify a PatchContext: any value carrying the dataflow flag counts as
 * dataflow, while the stateless and stateful checks require an exact match.
 */
using VL.Lang.Symbols;

namespace VL.Model
{
    public static class PatchContextExtensions
    {
        public static bool IsDataflow(this PatchContext c) => c.HasFlag(PatchContext.DataflowFlag);
        public static bool IsStatelessDataflow(this PatchContext c) => c == PatchContext.Stateless;

        public static bool IsStatefulDataflow(this PatchContext c) => c == PatchContext.Stateful;
    }
}
