/*
 * A directed graph of valued vertices with optional key lookup, plus helpers that find strongly
 * connected components with Tarjan's algorithm, contract them into a component graph, detect
 * cycles and spread an invalid mark backwards along incoming edges. These algorithms share scratch
 * fields stored on each vertex (index, lowlink, onStack, invalid). The component search only
 * visits vertices whose index is still zero, and Reset clears only onStack and invalid.
 * Graph.Clear recycles vertices into a per-graph pool that AddVertex(key, value) reuses, and
 * GraphPool clears graphs as they are returned. Component lists come from pools and go back
 * through Release.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.ObjectPool;
using VL.Core.Utils;

namespace VL.Lang.Helper
{
    public class Graph<TKey, TValue>
    {
        /// <summary>
        /// Only vertices added with a key appear here. AddMapping can map more keys to one vertex,
        /// and adding a duplicate key throws because Dictionary.Add is used.
        /// </summary>
        public readonly Dictionary<TKey, Vertex<TValue>> VertexMap = new Dictionary<TKey, Vertex<TValue>>();
        public readonly List<Vertex<TValue>> Vertices = new List<Vertex<TValue>>();
        public readonly HashSet<Edge<TValue>> Edges = new HashSet<Edge<TValue>>();
        /// <summary>
        /// Holds vertices recycled by Clear; AddVertex(key, value) takes from here before
        /// allocating.
        /// </summary>
        readonly Stack<Vertex<TValue>> vertexPool = new Stack<Vertex<TValue>>();

        public Vertex<TValue> AddVertex(TKey key, TValue value)
        {
            // Recycled vertices were cleared in Clear, so they start without edges and with zeroed
            // algorithm fields.
            var v = vertexPool.Count > 0 ? vertexPool.Pop() : new Vertex<TValue>();
            v.Value = value;
            AddVertex(key, v);
            return v;
        }

        public void AddVertex(Vertex<TValue> v)
        {
            // Vertices added this way get no key and are not checked for duplicates.
            Vertices.Add(v);
        }

        public void AddVertex(TKey key, Vertex<TValue> v)
        {
            AddVertex(v);
            AddMapping(key, v);
        }

        public void AddMapping(TKey key, Vertex<TValue> v)
        {
            VertexMap.Add(key, v);
        }

        public void AddEdge(Vertex<TValue> from, Vertex<TValue> to, object? tag = null)
        {
            var edge = new Edge<TValue>(from, to, tag);
            // An edge equal to an existing one (same endpoints, same tag reference) is ignored, so
            // each vertex's edge lists hold it only once.
            if (Edges.Add(edge))
            {
                from.Outgoing.Add(edge);
                to.Incoming.Add(edge);
            }
        }

        public void AddEdge(in Edge<TValue> edge)
        {
            if (Edges.Add(edge))
            {
                edge.From.Outgoing.Add(edge);
                edge.To.Incoming.Add(edge);
            }
        }

        /// <summary>
        /// Only onStack and invalid are reset. index and lowlink from an earlier component search
        /// stay, and that search only starts from vertices whose index is zero.
        /// </summary>
        public void Reset()
        {
            foreach (var v in Vertices)
            {
                v.invalid = false;
                v.onStack = false;
            }
        }

        /// <summary>
        /// Every vertex in Vertices, including ones passed in from outside, is cleared and pushed
        /// onto the pool for reuse.
        /// </summary>
        public void Clear()
        {
            foreach (var v in Vertices)
            {
                v.Clear();
                vertexPool.Push(v);
            }

            VertexMap.Clear();
            Vertices.Clear();
            Edges.Clear();
        }
    }

    public class Vertex<T>
    {
        public readonly List<Edge<T>> Incoming = new List<Edge<T>>();
        public readonly List<Edge<T>> Outgoing = new List<Edge<T>>();
        public T Value;

        /// <summary>
        /// Tarjan numbering: 0 means not yet visited, which is why numbering starts at 1.
        /// </summary>
        public int index;
        public int lowlink;
        /// <summary>
        /// Serves as the "on current path" marker for the component search, cycle detection and
        /// invalidation.
        /// </summary>
        public bool onStack;
        public bool invalid;
        
        public Vertex()
        {
        }

        public Vertex(T value)
        {
            Value = value;
        }

        public void Clear()
        {
            Incoming.Clear();
            Outgoing.Clear();
            Value = default;
            index = 0;
            lowlink = 0;
            onStack = false;
            invalid = false;
        }
        
        public override string ToString() => Value.ToString();
    }

    public readonly struct Edge<T> : IEquatable<Edge<T>>
    {
        public readonly Vertex<T> From;
        public readonly Vertex<T> To;
        public readonly object? Tag;

        public Edge(Vertex<T> from, Vertex<T> to, object? tag = null)
        {
            From = from;
            To = to;
            Tag = tag;
        }

        /// <summary>
        /// Endpoints are compared as vertex references and Tag by reference. The hash ignores Tag,
        /// so edges that differ only in tag share a hash but remain distinct.
        /// </summary>
        public bool Equals(Edge<T> other) => From == other.From && To == other.To && Tag == other.Tag;

        public override bool Equals(object? obj) => obj is Edge<T> other && Equals(other);

        public override int GetHashCode() => From.GetHashCode() ^ To.GetHashCode();

        public override string ToString() => $"{From} -> {To}";
    }

    public static class GraphHelper
    {
        /// <summary>
        /// The returned list and its sets come from pools and should go back through Release. In
        /// Tarjan's order, a component is added only after every component reachable from it.
        /// </summary>
        public static List<HashSet<Vertex<T>>> GetStronglyConnectedComponents<TKey, T>(this Graph<TKey, T> graph)
        {
            var sccPool = HashSetPool<Vertex<T>>.Default;
            var components = ListPool<HashSet<Vertex<T>>>.Default.Get();

            // Starts at 1 because index 0 marks an unvisited vertex.
            var index = 1;
            using var s = VL.Core.Utils.Pooled.GetStack<Vertex<T>>();

            // Visit each Vertex
            foreach (var v in graph.Vertices)
            {
                // Vertices already numbered by an earlier search from this loop are skipped. The
                // search recurses, so call depth grows with path length.
                if (v.index == 0)
                {
                    tarjan(v);
                }
            }

            return components;

            // function to perform DFS
            void tarjan(Vertex<T> v)
            {
                // Set the index of vertex v
                v.index = index;

                // Store the lowlink value of
                // vertex as index itself
                v.lowlink = index;

                // Increment the index
                index += 1;

                // Push the vertex to the stack
                s.Value.Push(v);

                // Mark the node as present in
                // the stack
                v.onStack = true;

                // Find all the connected node
                // and call DFS on those nodes
                foreach (var e in v.Outgoing)
                {
                    var w = e.To;

                    // If w is not visited
                    if (w.index == 0)
                    {
                        tarjan(w);
                        // After the child returns, v inherits the lowest index the child's subtree
                        // could reach.
                        v.lowlink = Math.Min(v.lowlink, w.lowlink);
                    }
                    // else if stack contains the
                    // adjacent node
                    else if (w.onStack)
                    {
                        // A vertex still on the stack belongs to a component still open on the
                        // current path, so its index bounds v's lowlink.
                        v.lowlink = Math.Min(v.lowlink, w.index);
                    }
                }

                // If current vertex is the
                // starting point
                if (v.lowlink == v.index)
                {
                    // Create a new HashSet
                    var scc = sccPool.Get();

                    // Until the current vertex is
                    // not equal to stack's peek
                    Vertex<T> w;
                    do
                    {
                        w = s.Value.Pop();

                        // Mark node as no longer
                        // in the stack
                        w.onStack = false;

                        // Add the current node
                        scc.Add(w);

                        // Till the loop not
                        // encounter starting
                        // point
                    } while (v != w);

                    components.Add(scc);
                }
            }
        }

        /// <summary>
        /// Returns each set and the list to their pools; none of them may be used afterwards.
        /// </summary>
        public static void Release<T>(this List<HashSet<Vertex<T>>> components)
        {
            var sccPool = HashSetPool<Vertex<T>>.Default;
            foreach (var scc in components)
                sccPool.Return(scc);
            ListPool<HashSet<Vertex<T>>>.Default.Return(components);
        }

        /// <summary>
        /// Marks v and every vertex that can reach it. invalid stops repeat visits, and onStack
        /// guards recursion around cycles, so both should be false beforehand (for example, after
        /// Reset).
        /// </summary>
        public static void MarkSelfAndIncomingAsInvalid<T>(this Vertex<T> v)
        {
            if (!(v.onStack || v.invalid))
            {
                v.onStack = true;
                v.invalid = true;

                foreach (var edge in v.Incoming)
                {
                    MarkSelfAndIncomingAsInvalid(edge.From);
                }

                v.onStack = false;
            }
        }

        /// <summary>
        /// The default producer turns each component into the set of its vertices' values.
        /// </summary>
        public static Graph<Vertex<T>, HashSet<T>> Contract<T>(this List<HashSet<Vertex<T>>> scc, bool keepRecursiveEdges = false)
        {
            return Contract(scc, c => c.Select(v => v.Value).ToHashSet(), keepRecursiveEdges);
        }

        /// <summary>
        /// Creates one vertex per component, and VertexMap maps each original vertex to its
        /// component's vertex. Edges inside a component are dropped unless keepRecursiveEdges is
        /// set, in which case they become self-loops. Several edges between the same two components
        /// collapse into one, because they carry no tag. A target vertex outside every component
        /// makes the lookup throw KeyNotFoundException.
        /// </summary>
        public static Graph<Vertex<TSource>, T> Contract<TSource, T>(this List<HashSet<Vertex<TSource>>> scc, Func<HashSet<Vertex<TSource>>, T> producer, bool keepRecursiveEdges = false)
        {
            var contracted = new Graph<Vertex<TSource>, T>();
           
            var vertexMap = contracted.VertexMap;
            foreach (var component in scc)
            {
                var v = new Vertex<T>(producer(component));
                contracted.AddVertex(v);
                foreach (var vertex in component)
                {
                    vertexMap.Add(vertex, v);
                }
            }

            foreach (var comp in scc)
            {
                foreach (var u in comp)
                {
                    var uV = vertexMap[u];

                    foreach (var edge in u.Outgoing)
                    {
                        if (keepRecursiveEdges || !comp.Contains(edge.To))
                        {
                            var vV = vertexMap[edge.To];
                            contracted.AddEdge(uV, vV);
                        }
                    }
                }
            }

            return contracted;
        }

        /// <summary>
        /// Returns true as soon as a depth-first walk from any vertex reaches a vertex already on
        /// its path, meaning the graph has a cycle (a self-loop counts). It returns false for an
        /// acyclic or empty graph.
        /// </summary>
        public static bool IsStronglyConnected<TKey, TValue>(this Graph<TKey, TValue> graph)
        {
            foreach (var v in graph.Vertices)
            {
                if (IsStronglyConnected(v))
                    return true;
            }
            return false;
        }

        static bool IsStronglyConnected<TValue>(Vertex<TValue> v)
        {
            if (v.onStack)
                return true;

            v.onStack = true;
            try
            {
                foreach (var w in v.Outgoing)
                {
                    if (IsStronglyConnected(w.To))
                        return true;
                }
            }
            finally
            {
                // The finally block clears the path mark even when the walk returns early, so the
                // vertices are left unmarked.
                v.onStack = false;
            }

            return false;
        }
    }

    /// <summary>
    /// Return clears a graph before pooling it, so Rent always hands out an empty graph; its
    /// internal vertex pool is kept.
    /// </summary>
    internal sealed class GraphPool<TKey, TValue> : DefaultObjectPool<Graph<TKey, TValue>>
    {
        public static readonly GraphPool<TKey, TValue> Default = new GraphPool<TKey, TValue>();

        public GraphPool() : base(new Policy())
        {
        }

        public Graph<TKey, TValue> Rent() => Get();

        class Policy : PooledObjectPolicy<Graph<TKey, TValue>>
        {
            public override Graph<TKey, TValue> Create() => new Graph<TKey, TValue>();

            public override bool Return(Graph<TKey, TValue> obj)
            {
                obj.Clear();
                return true;
            }
        }
    }
}
