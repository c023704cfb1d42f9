using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Queries over the symbol tree (ancestors, containing patches) and over the dataflow between data hubs (links,
    /// upstream/downstream hubs, the execution order of a patch), as the symbols, the flooding and the code generator use them.
    /// </summary>
    public static class PatchAndDataflowHelpers
    {
        /// <summary>
        /// One link of a cyclic path; DownStreamPath continues with the link its sink feeds, the last element holds the
        /// first link again (and no DownStreamPath).
        /// </summary>
        public class Path
        {
            public ISymbol Link;
            public Path DownStreamPath;
        }

        /// <summary>
        /// Groups pins of one pin group (e.g. "Input", "Input 2", ...) under the group name.
        /// </summary>
        public class PinGroup<T> : List<T>, IGrouping<string, T>
        {
            public PinGroup(string key) { Key = key; }
            public string Key { get; }
        }

        #region Tree

        public static IEnumerable<ISymbol> GetAncestors(this ISymbol symbol)
        {
            for (var p = symbol?.Parent; p != null; p = p.Parent)
                yield return p;
        }

        public static IEnumerable<ISymbol> GetSelfAndAncestors(this ISymbol symbol)
        {
            for (var p = symbol; p != null; p = p.Parent)
                yield return p;
        }

        public static T GetAncestor<T>(this ISymbol symbol, Func<T, bool> predicate = null) where T : class
        {
            foreach (var a in GetAncestors(symbol))
                if (a is T t && (predicate == null || predicate(t)))
                    return t;
            return null;
        }

        /// <summary>
        /// True if the ancestor is one of the symbol's parents; the walk stops at stopAt (e.g. the containing
        /// definition), which itself still counts.
        /// </summary>
        public static bool IsAncestorOf(this ISymbol ancestor, ISymbol symbol, ISymbol stopAt = null)
        {
            if (ancestor == null || symbol == null)
                return false;
            foreach (var a in GetAncestors(symbol))
            {
                if (ReferenceEquals(a, ancestor))
                    return true;
                if (stopAt != null && ReferenceEquals(a, stopAt))
                    return false;
            }
            return false;
        }

        public static IPatchSymbol GetContainingPatch(this ISymbol symbol) => GetAncestor<IPatchSymbol>(symbol);

        public static IEnumerable<ISymbol> GetDescendents(this ICompoundSymbol compound)
        {
            foreach (var s in compound.Symbols)
            {
                yield return s;
                if (s is ICompoundSymbol c)
                    foreach (var d in GetDescendents(c))
                        yield return d;
            }
        }

        /// <summary>
        /// The definition (operation or type patched by the user) the symbol lies in.
        /// </summary>
        internal static PatchedCategorizableSymbol GetTopLevelDefinition(this ISymbol symbol) => GetAncestor<PatchedCategorizableSymbol>(symbol);

        /// <summary>
        /// The patch holding the sub patches (moments like Create and Update) that the symbol can take part in; null if
        /// no ancestor has sub patches.
        /// </summary>
        public static IPatchSymbol GetSubPatchContainer(this ISymbol symbol) => GetAncestor<IPatchSymbol>(symbol, p => p.Patches.Length > 0);

        /// <summary>
        /// A master patch holds the sub patches (moments like Create and Update) that run its nodes.
        /// </summary>
        public static bool IsMasterPatch(this IPatchSymbol patch) => patch.Patches.Length > 0;

        public static IEnumerable<IPatchSymbol> GetSubPatchesUsingTheSymbol(this IPatchSymbol container, ISymbol symbol)
        {
            if (container == null)
                yield break;
            foreach (var p in container.Patches)
                if (p.FloodedSymbols != null && p.FloodedSymbols.Contains(symbol))
                    yield return p;
        }

        /// <summary>
        /// Two links are on the same moment if a sub patch uses both; links no sub patch claims live on the moment of
        /// their container.
        /// </summary>
        public static bool IsOnSameMoment(this ILinkSymbol a, ILinkSymbol b)
        {
            var container = GetSubPatchContainer(a);
            if (container == null || !ReferenceEquals(container, GetSubPatchContainer(b)))
                return true;
            var momentsOfA = GetSubPatchesUsingTheSymbol(container, a).ToList();
            var momentsOfB = GetSubPatchesUsingTheSymbol(container, b).ToList();
            if (momentsOfA.Count == 0 || momentsOfB.Count == 0)
                return true;
            return momentsOfA.Intersect(momentsOfB).Any();
        }

        #endregion

        #region Dataflow

        public static IEnumerable<ILinkSymbol> GetConnections(this IDataHubSymbol hub) => hub.IncomingLinks.Concat(hub.OutgoingLinks);

        public static IDataHubSymbol OtherEnd(this ILinkSymbol link, IDataHubSymbol hub) => ReferenceEquals(link.DataSource, hub) ? link.DataSink : link.DataSource;

        /// <summary>
        /// The hub the value comes from (following the first non-feedback incoming link); unused splicers are passed
        /// through to their own source when asked to.
        /// </summary>
        public static IDataHubSymbol GetUpstreamDataHub(this IDataHubSymbol hub, bool ignoreUnusedSplicers = true)
        {
            var link = hub.IncomingLinks.FirstOrDefault(l => !l.IsFeedback) ?? hub.IncomingLinks.FirstOrDefault();
            var source = link?.DataSource;
            if (ignoreUnusedSplicers && source is IBorderControlPointSymbol { IsSplicer: true, IsUnused: true } && !ReferenceEquals(source, hub))
                return GetUpstreamDataHub(source, ignoreUnusedSplicers) ?? source;
            return source;
        }

        public static IDataHubSymbol GetDownstreamDataHub(this IDataHubSymbol hub)
        {
            var link = hub.OutgoingLinks.FirstOrDefault(l => !l.IsFeedback) ?? hub.OutgoingLinks.FirstOrDefault();
            return link?.DataSink;
        }

        /// <summary>
        /// True if the value of the hub was set by the user (it differs from the definition's default).
        /// </summary>
        public static bool ValueIsUserModified(this IDataHubSymbol hub)
        {
            var value = hub.Value;
            if (value is null)
                return false;
            return !Equals(value, hub.DefaultValue);
        }

        /// <summary>
        /// The symbols of the patch (those flooded into it) in the order they must execute: a symbol comes after
        /// everything it reads from (links after their source, a node after its inputs, outputs after their node or
        /// fragment). Feedback links impose no order. Symbols on a cycle are appended in their original order and each
        /// cycle is reported as a path of links.
        /// </summary>
        public static ExecutionGraph GetExecutionGraph(this IPatchSymbol patch, bool forceBuild = false)
        {
            var set = patch.FloodedSymbols ?? new HashSet<ISymbol>(patch.Symbols);
            if (set.Count == 0)
                return ExecutionGraph.Empty;

            var symbols = set.ToList();
            var index = new Dictionary<ISymbol, int>(symbols.Count);
            for (int i = 0; i < symbols.Count; i++)
                index[symbols[i]] = i;

            // Pins of fragments belong to the fragment, not to the (non-atomic) node
            var fragmentOfPin = new Dictionary<ISymbol, IFragmentSymbol>();
            foreach (var f in symbols.OfType<IFragmentSymbol>())
            {
                foreach (var p in f.Inputs)
                    fragmentOfPin[p] = f;
                foreach (var p in f.Outputs)
                    fragmentOfPin[p] = f;
            }

            // The symbol of the set that stands for the given one (itself or its nearest ancestor in the set)
            ISymbol Representative(ISymbol s)
            {
                foreach (var a in GetSelfAndAncestors(s))
                {
                    if (index.ContainsKey(a))
                        return a;
                    if (fragmentOfPin.TryGetValue(a, out var f) && index.ContainsKey(f))
                        return f;
                }
                return null;
            }

            // The end of a link is the symbol itself or one of its own pins
            bool IsOwnEnd(ISymbol end, ISymbol symbol) =>
                ReferenceEquals(end, symbol) || ReferenceEquals(end.Parent, symbol) || fragmentOfPin.TryGetValue(end, out var f) && ReferenceEquals(f, symbol);

            var successors = new List<int>[symbols.Count];
            var inDegree = new int[symbols.Count];
            void Edge(ISymbol from, ISymbol to)
            {
                if (from == null || to == null || ReferenceEquals(from, to))
                    return;
                var f = index[from];
                var t = index[to];
                (successors[f] ??= new List<int>()).Add(t);
                inDegree[t]++;
            }

            foreach (var s in symbols)
            {
                switch (s)
                {
                    case ILinkSymbol link:
                        if (link.IsFeedback)
                            break;
                        var source = Representative(link.DataSource);
                        var sink = Representative(link.DataSink);
                        // A link between two symbols inside the same symbol (a nested patch) imposes no order; a link from a
                        // symbol's own output to its own input is a cycle.
                        if (source != null && ReferenceEquals(source, sink) && !(IsOwnEnd(link.DataSource, source) && IsOwnEnd(link.DataSink, source)))
                            break;
                        Edge(source, link);
                        Edge(link, sink);
                        break;
                    case IPinSymbol pin:
                        {
                            ISymbol owner = null;
                            if (fragmentOfPin.TryGetValue(pin, out var fragment) && index.ContainsKey(fragment))
                                owner = fragment;
                            else if (pin.Parent is INodeSymbol node && index.ContainsKey(node))
                                owner = node;
                            if (owner != null)
                            {
                                if (pin.IsInput)
                                    Edge(pin, owner);
                                else
                                    Edge(owner, pin);
                            }
                        }
                        break;
                    case IControlPointSymbol cp:
                        if (cp.Parent is INodeSymbol cpNode && index.ContainsKey(cpNode))
                        {
                            if (cp.Alignment == Alignment.Bottom)
                                Edge(cpNode, cp);
                            else
                                Edge(cp, cpNode);
                        }
                        break;
                }
            }

            // Kahn's algorithm, taking ready symbols in their original order. A pad on a cycle is read before the
            // link into it writes its slot (it reads the value of the last write), so its incoming links no longer
            // hold it back; cycles without a pad stay cycles.
            var order = ImmutableArray.CreateBuilder<ISymbol>(symbols.Count);
            var done = new bool[symbols.Count];
            var ready = new SortedSet<int>();
            for (int i = 0; i < symbols.Count; i++)
                if (inDegree[i] == 0)
                    ready.Add(i);
            bool IsOnCycle(int start)
            {
                var seen = new HashSet<int>();
                var stack = new Stack<int>(successors[start] ?? new List<int>());
                while (stack.Count > 0)
                {
                    var n = stack.Pop();
                    if (n == start)
                        return true;
                    if (!done[n] && seen.Add(n) && successors[n] != null)
                        foreach (var t in successors[n])
                            stack.Push(t);
                }
                return false;
            }
            while (true)
            {
                while (ready.Count > 0)
                {
                    var i = ready.Min;
                    ready.Remove(i);
                    done[i] = true;
                    order.Add(symbols[i]);
                    if (successors[i] != null)
                        foreach (var t in successors[i])
                            if (--inDegree[t] == 0 && !done[t])
                                ready.Add(t);
                }
                var pad = Enumerable.Range(0, symbols.Count).Where(i => !done[i] && symbols[i] is IPadSymbol && IsOnCycle(i)).DefaultIfEmpty(-1).First();
                if (pad < 0)
                    break;
                ready.Add(pad);
            }

            var cyclicPaths = ImmutableArray<Path>.Empty;
            if (order.Count < symbols.Count)
            {
                var rest = Enumerable.Range(0, symbols.Count).Where(i => !done[i]).ToList();
                cyclicPaths = FindCycles(symbols, successors, done);
                foreach (var i in rest)
                    order.Add(symbols[i]);
            }

            return new ExecutionGraph()
            {
                SymbolsInExecutionOrder = order.MoveToImmutable(),
                CyclicPaths = cyclicPaths
            };
        }

        // Each cycle among the symbols left over by the sort, as the path of its links that ends with its first link again.
        static ImmutableArray<Path> FindCycles(List<ISymbol> symbols, List<int>[] successors, bool[] done)
        {
            var result = ImmutableArray.CreateBuilder<Path>();
            var reported = new HashSet<ISymbol>();
            for (int start = 0; start < symbols.Count; start++)
            {
                if (done[start] || symbols[start] is not ILinkSymbol || reported.Contains(symbols[start]))
                    continue;
                // breadth first from the link back to itself
                var cameFrom = new Dictionary<int, int>();
                var queue = new Queue<int>();
                queue.Enqueue(start);
                while (queue.Count > 0 && !cameFrom.ContainsKey(start))
                {
                    var n = queue.Dequeue();
                    foreach (var t in successors[n] ?? Enumerable.Empty<int>())
                        if (!done[t] && !cameFrom.ContainsKey(t))
                        {
                            cameFrom[t] = n;
                            queue.Enqueue(t);
                        }
                }
                if (!cameFrom.ContainsKey(start))
                    continue;
                // walked backwards: the start link, then the links before it
                var links = new List<ISymbol>();
                var i = start;
                do
                {
                    if (symbols[i] is ILinkSymbol)
                        links.Add(symbols[i]);
                    i = cameFrom[i];
                }
                while (i != start);
                links.Reverse(1, links.Count - 1);
                if (links.Any(reported.Contains))
                    continue;
                reported.UnionWith(links);
                var last = new Path() { Link = links[0] };
                var head = last;
                foreach (var l in links.Skip(1).Append(links[0]))
                {
                    var next = new Path() { Link = l };
                    last.DownStreamPath = next;
                    last = next;
                }
                result.Add(head);
            }
            return result.ToImmutable();
        }

        #endregion

        #region Nodes and pins

        public static IEnumerable<IPinSymbol> GetInputs(this INodeSymbol node) => node.Pins.Where(p => p.IsInput);

        public static IEnumerable<IPinSymbol> GetOutputs(this INodeSymbol node) => node.Pins.Where(p => p.IsOutput);

        public static IEnumerable<IPinDefinitionSymbol> GetPins(this INodeDefinitionSymbol node) => node.Inputs.Concat(node.Outputs);

        public static IPinDefinitionSymbol GetStateInput(this INodeDefinitionSymbol operation) => operation.Inputs.FirstOrDefault(p => p.IsState);

        public static IPinDefinitionSymbol GetStateOutput(this INodeDefinitionSymbol operation) => operation.Outputs.FirstOrDefault(p => p.IsState);

        public static IPinSymbol GetStateInput(this INodeSymbol node) => node.Pins.FirstOrDefault(p => p.IsState && p.IsInput);

        public static IPinSymbol GetStateOutput(this INodeSymbol node) => node.Pins.FirstOrDefault(p => p.IsState && p.IsOutput);

        public static IConcreteTypeSymbol GetStateType(this IProcessDefinitionSymbol process) => ProcessUtils.GetStateType(process);

        /// <summary>
        /// The type of the state a node keeps: the type of its state pin, else the state type of its process.
        /// </summary>
        public static ITypeSymbol GetStateType(this INodeSymbol node)
        {
            var statePin = node.Pins.FirstOrDefault(p => p.IsState);
            if (statePin != null)
                return statePin.Type;
            if (node.NodeDefinition is IProcessDefinitionSymbol process)
                return process.StateType ?? GetStateType(process);
            return Dummy.TypeSymbol;
        }

        /// <summary>
        /// The pins that become parameters of the operation's method: inputs, then outputs, without the state pins, the
        /// receiver (@this, in or out) and the return value (@return, as the method's return type is found).
        /// </summary>
        public static IEnumerable<IPinDefinitionSymbol> GetParameterPins(this IOperationDefinitionSymbol operation)
        {
            foreach (var p in operation.Inputs.Concat(operation.Outputs))
                if (!p.IsState && p.Modifier != ParameterModifier.@this && p.Modifier != ParameterModifier.@return)
                    yield return p;
        }

        /// <summary>
        /// The pins that tell overloads apart: all pins but the state pins.
        /// </summary>
        public static IEnumerable<IPinDefinitionSymbol> GetAllPinsRelevantForOverloadPicking(this INodeDefinitionSymbol node, OverloadStrategy overloadStrategy)
            => GetPins(node).Where(p => !p.IsState);

        public static IEnumerable<IGrouping<string, IPinDefinitionSymbol>> GetPinGroups(this INodeDefinitionSymbol node)
            => GetPins(node).GroupBy(p => GetPinGroupName(p));

        /// <summary>
        /// An adaptive definition (one in an "Adaptive" category) has no body of its own: it is replaced by an
        /// implementation for the types it is used with.
        /// </summary>
        public static bool GetIsAdaptiveLeave(this INodeDefinitionSymbol node) => node.Smell.IsAdaptive();

        /// <summary>
        /// The name of the pin group a pin belongs to: its name without the trailing count (" 2", " 3", ...).
        /// </summary>
        public static string GetPinGroupName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            var i = name.Length;
            while (i > 0 && char.IsDigit(name[i - 1]))
                i--;
            if (i < name.Length && i > 1 && name[i - 1] == ' ')
                return name.Substring(0, i - 1);
            return name;
        }

        public static string GetPinGroupName(this INamedSymbol pin) => GetPinGroupName(pin.Name);

        public static string GetPinGroupName(this IDataHub pin) => GetPinGroupName(pin.Name);

        /// <summary>
        /// The "Apply" input that decides whether a node runs.
        /// </summary>
        public static bool IsApplyPin(this INamedSymbol pin)
        {
            if (pin?.Name != "Apply")
                return false;
            return pin switch
            {
                IPinDefinitionSymbol d => d.IsInput,
                IPinSymbol p => p.IsInput,
                _ => true
            };
        }

        public static bool IsPatchPin(this IPinSymbol pin) => pin.Parent is IPatchSymbol;

        /// <summary>
        /// True if the element's symbol in the current compilation is unused (e.g. a pin nothing reads).
        /// </summary>
        public static bool IsCurrentlyUnused(this VL.Model.Element element) => element?.GetSymbol() is { IsUnused: true };

        /// <summary>
        /// True if the pin belongs to a fragment of its node that gets executed: the fragment and its operation
        /// are used (unused ones are left out of the target code).
        /// </summary>
        public static bool ComputeIfFragmentOfPinGetsExecuted(this VL.Model.Pin pin)
        {
            if (pin.GetSymbol() is not IPinSymbol symbol || symbol.Parent is not INodeSymbol node)
                return false;
            foreach (var fragment in node.Fragments)
                if (fragment.Inputs.Contains(symbol) || fragment.Outputs.Contains(symbol))
                    return !fragment.IsUnused && !fragment.Operation.IsUnused;
            return false;
        }

        /// <summary>
        /// Collects the hub and every hub upstream of it (the sources of its incoming links, and so on). With
        /// throughNodes an output pin leads on to the inputs of its node.
        /// </summary>
        public static void GetAllUpStreamDataHubs(IDataHubSymbol hub, HashSet<IDataHubSymbol> dataHubs, bool throughNodes)
        {
            if (hub is null || !dataHubs.Add(hub))
                return;
            foreach (var link in hub.IncomingLinks)
                GetAllUpStreamDataHubs(link.DataSource, dataHubs, throughNodes);
            if (throughNodes && hub is IPinSymbol pin && pin.IsOutput && pin.Parent is INodeSymbol node)
                foreach (var input in node.GetInputs())
                    GetAllUpStreamDataHubs(input, dataHubs, throughNodes);
        }

        /// <summary>
        /// The pins of the definition that the user may show or hide (visibility Optional).
        /// </summary>
        public static IEnumerable<IPinDefinitionSymbol> GetOptionalPins(this INodeDefinitionSymbol definition)
            => definition.Inputs.Concat(definition.Outputs).Where(p => p.Visibility == PinVisibility.Optional);

        /// <summary>
        /// True if the definition has a pin of the same name and direction as the model pin.
        /// </summary>
        public static bool HasPin(this INodeDefinitionSymbol definition, VL.Model.Pin pin)
            => (pin.IsInput ? definition.Inputs : definition.Outputs).Any(p => p.Name == pin.Name);

        /// <summary>
        /// True if the source hub's type can flow into the sink hub's type.
        /// </summary>
        public static bool CanConnectToSink(IDataHubSymbol source, IDataHubSymbol sink)
            => source.SourceType is { } sourceType && sink.SinkType is { } sinkType && sourceType.CanConnectToSink(sinkType);

        /// <summary>
        /// The visibility the pin's definition asks for.
        /// </summary>
        public static PinVisibility GetDictatedVisibility(this IPinSymbol pin) => pin.Definition?.Visibility ?? PinVisibility.Visible;

        /// <summary>
        /// A pin the user placed is visible unless hidden; otherwise its definition decides.
        /// </summary>
        public static bool GetIsVisible(this IPinSymbol pin)
        {
            if (pin.Element is IPin element)
                return !element.IsHidden;
            return GetDictatedVisibility(pin) == PinVisibility.Visible;
        }

        /// <summary>
        /// The delegate type of a patch used as a function: its input pin types to its output pin types.
        /// </summary>
        public static IConcreteTypeSymbol InferFuncTypeFromPatch(INodeSymbol node, IPatchSymbol patch, IPlatformTypes platformTypes)
        {
            return platformTypes.GetFuncType(
                patch.Inputs.Where(p => !p.IsState).Select(p => p.Type),
                patch.Outputs.Where(p => !p.IsState).Select(p => p.Type));
        }

        #endregion

        #region Equality

        /// <summary>
        /// Types are equal if they are the same or instances of the same definition with equal arguments; type
        /// parameters count as equal when asked to; with covariance a source assignable to the sink counts too.
        /// </summary>
        public static bool TypeEquals(this ITypeSymbol a, ITypeSymbol b, bool treatParametersAsEqual = false, bool allowCovariance = false)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (a is null || b is null)
                return false;
            if (a.Equals(b))
                return true;
            if (treatParametersAsEqual && a is ITypeParameterSymbol && b is ITypeParameterSymbol)
                return true;
            if (a is IConcreteTypeSymbol ca && b is IConcreteTypeSymbol cb
                && ca.Arguments.Length == cb.Arguments.Length && ca.Arguments.Length > 0
                && ca.Definition.Equals(cb.Definition))
            {
                var all = true;
                for (int i = 0; i < ca.Arguments.Length && all; i++)
                    all = TypeEquals(ca.Arguments[i], cb.Arguments[i], treatParametersAsEqual, allowCovariance);
                if (all)
                    return true;
            }
            return allowCovariance && b.IsAssignableTo(a);
        }

        /// <summary>
        /// Node definitions are equal if they are the same or have the same name (without versions when asked to),
        /// containing type and pins (name, direction, type).
        /// </summary>
        public static bool NodeEquals(INodeDefinitionSymbol x, INodeDefinitionSymbol y, bool ignoreVersions = false)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x is null || y is null)
                return false;
            string nameX = ignoreVersions ? UserInputParsing.GetNamePart(x.Name) : x.Name;
            string nameY = ignoreVersions ? UserInputParsing.GetNamePart(y.Name) : y.Name;
            if (nameX != nameY || x.Kind != y.Kind)
                return false;
            if (x.IsBoundToType != y.IsBoundToType || (x.IsBoundToType && !TypeEquals(x.ContainingType, y.ContainingType)))
                return false;
            return PinsEqual(x.Inputs, y.Inputs) && PinsEqual(x.Outputs, y.Outputs);

            static bool PinsEqual(ImmutableArray<IPinDefinitionSymbol> a, ImmutableArray<IPinDefinitionSymbol> b)
            {
                if (a.Length != b.Length)
                    return false;
                for (int i = 0; i < a.Length; i++)
                    if (a[i].Name != b[i].Name || !TypeEquals(a[i].Type, b[i].Type))
                        return false;
                return true;
            }
        }

        #endregion
    }
}
