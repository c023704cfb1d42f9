/*
 * A region node that publishes its inputs for Receive (Local) lookups while its patch runs. Each
 * update pushes one name, type and value entry per region input onto a per-thread list, runs the
 * patch, and then removes those entries in a finally block. The list therefore acts as a stack
 * that follows the nesting of Send regions. TryReceive scans it from the top, so an inner Send
 * hides an outer one that sends the same name.
 */
using System;
using System.Collections.Generic;
using VL.Core;
using VL.Core.PublicAPI;

namespace _CoreLibBasics_.Control
{
    /// <summary>
    /// Send (Local): a region that makes its input values known to the Receive (Local) nodes inside it (by name and
    /// type) while its patch runs; the innermost Send wins.
    /// </summary>
    public sealed class Send_Local_P : IDisposable
    {
        /// <summary>
        /// Each thread has its own stack, so regions that run on different threads never see each
        /// other's values; the list is made on first use.
        /// </summary>
        [ThreadStatic]
        static List<(string Name, Type Type, object Value)> sent;

        readonly NodeContext nodeContext;
        ICustomRegionPatch patch;

        Send_Local_P(NodeContext nodeContext) => this.nodeContext = nodeContext;

        public static Send_Local_P Create(NodeContext Node_Context) => new Send_Local_P(Node_Context);

        public static Send_Local_P CreateDefault() => new Send_Local_P(NodeContext.CurrentRoot);

        public Send_Local_P Update(ICustomRegion Region)
        {
            var list = sent ??= new List<(string, Type, object)>();
            // The count before pushing marks where this region's entries begin, so the finally
            // block removes only those entries, even when the patch throws.
            var count = list.Count;
            for (int i = 0; i < Region.Inputs.Count; i++)
                list.Add((Region.Inputs[i].Name ?? "", Region.Inputs[i].Type, i < Region.InputValues.Count ? Region.InputValues[i] : null));
            try
            {
                // The patch is made on the first update and made again, after the old one is
                // disposed, when the region reports that its patch changed.
                if (patch is null || Region.PatchHasChanged)
                {
                    (patch as IDisposable)?.Dispose();
                    patch = Region.CreateRegionPatch(nodeContext, Region.InputValues, out var initialOutputs);
                    Region.OutputValues = initialOutputs;
                }
                patch = patch.Update(Region.InputValues, out var outputs, Region.IncomingLinkValues);
                Region.OutputValues = outputs;
            }
            finally
            {
                list.RemoveRange(count, list.Count - count);
            }
            return this;
        }

        /// <summary>The value the innermost running Send (Local) sends under the name with that type.</summary>
        internal static bool TryReceive<T>(string name, out T value)
        {
            var list = sent;
            // Scanning from the end finds the innermost entry first. A match also needs the sent
            // type to be assignable to T, so a receive of object takes a sent float.
            for (int i = (list?.Count ?? 0) - 1; i >= 0; i--)
            {
                var (n, type, v) = list[i];
                if (n == (name ?? "") && typeof(T).IsAssignableFrom(type))
                {
                    // A matching entry whose value is not a T still counts as received and gives
                    // default.
                    value = v is T t ? t : default;
                    return true;
                }
            }
            value = default;
            return false;
        }

        public void Dispose() => (patch as IDisposable)?.Dispose();
    }
}
