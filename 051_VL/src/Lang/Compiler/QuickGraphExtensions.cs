/*
 * Yields the given vertex, then recursively and depth-first the sources of its in-edges and their
 * own predecessors; a vertex reachable along several paths is yielded once per path.
 */
using QuickGraph;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace VL.Lang.Compiler
{
    internal static class QuickGraphExtensions
    {
        internal static IEnumerable<TVertex> GetVerticesAlongInEdges<TVertex, TEdge>(this BidirectionalGraph<TVertex, TEdge> graph, TVertex vertex) where TEdge : IEdge<TVertex>
        {
            yield return vertex;
            foreach (var edge in graph.InEdges(vertex))
                foreach (var v in graph.GetVerticesAlongInEdges(edge.Source))
                    yield return v;
        }
    }
}
