/*
 * Provides live wrappers for canvases, node applications and their fragments. LiveNodeApplication
 * builds its pin and fragment lists lazily on first access. On each later Update it re-syncs them
 * against the new node, reusing LiveDataHub and LiveFragment instances matched by identity or by
 * name. It also projects patch handles to a learn-mode channel and merges per-fragment timing
 * streams for tooltips. LiveFragment only groups pins into inputs and outputs and has no element,
 * info or data of its own.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using VL.Core;
using VL.Lang.Platforms;
using VL.Lang.Symbols;
using ISymbol = VL.Lang.Symbols.ISymbol;
using INodeSymbol = VL.Lang.Symbols.INodeSymbol;
using VL.Lib.Collections;
using VL.Lib.Reactive;
using VL.Model;
using static VL.Core.Utils.CollectionBuilders;
using VL.Core.Utils;
using static VL.Lib.Reactive.ChannelHelpers;
using static VL.Lang.Symbols.SymbolRendering;
using System.Collections.Generic;
using VL.Lang;
using System.Collections.Immutable;
using System.Reactive.Subjects;

namespace VL.Lang.PublicAPI
{
    sealed class LiveCanvas : LiveElement<Canvas, IElementInfo>, ILiveCanvas
    {
        public LiveCanvas(Canvas element, IObservable<PatchHandle> handles, Action detacher) : base(handles, detacher)
        {
            Update(element);
        }

        /// <summary>
        /// Canvases have no element info, so Update only swaps the element and drops the cached
        /// data stream.
        /// </summary>
        protected override IElementInfo ComputeElementInfo() => null;

        protected override IObservable<object> ComputeDataStream() => Element.GetCanvasStatePerFrame(Handles);

        public override bool Update(Canvas element)
        {
            _element = element;
            _dataStream = null;
            return false;
        }
    }

    sealed class LiveNodeApplication : LiveElement<Node, INodeInfo>, ILiveNodeApplication
    {
        Spread<ILiveDataHub> _pins;
        Spread<ILiveFragment> _fragments;
        IObservable<IEnumerable<TimingData>> _timingStream;
        
        public LiveNodeApplication(Node node, IObservable<PatchHandle> handles, Action detacher) : base(handles, detacher)
        {
            Update(node);
        }

        /// <summary>
        /// The first build starts from an empty spread; Update refreshes the list only after it has
        /// been requested once.
        /// </summary>
        public Spread<ILiveDataHub> Pins => _pins ?? (_pins = UpdatePins(Element, Spread<ILiveDataHub>.Empty));

        /// <summary>
        /// Building fragments reads Pins, so it also builds the pin list.
        /// </summary>
        public Spread<ILiveFragment> Fragments => _fragments ?? (_fragments = UpdateFragments(Element, Spread<ILiveFragment>.Empty));

        public IObservable<IEnumerable<TimingData>> TimingStream => _timingStream ?? (_timingStream = GetTimingStream());

        public bool IsApplication => Element.IsAnyApplication;

        IObservable<IChannel<bool>> learnMode;
        public IObservable<IChannel<bool>> LearnMode
        {
            get
            {
                // Maps each patch handle to the LearnMode channel of the registered node whose
                // context path matches the handle moved into this process node. It yields null
                // when there is no session, the move fails or no node matches, and the projection
                // is created once and cached.
                return learnMode ??= Handles.Select(h =>
                {
                    var session = VLSession.Instance;
                    if (session != null)
                    {
                        var hChild = h.TryMoveIntoProcessNode(Element);
                        if (hChild is null)
                            return null;

                        // Find the learn mode channel for this node
                        foreach (var n in session.GetRegisteredNodes())
                        {
                            if (n is IHasLearnMode node && n.Context.Path == hChild.NodePath)
                                return node.LearnMode;
                        }
                    }
                    return null;
                });
            }
        }

        public override bool Update(Node node)
        {
            _element = node;
            _info = null;
            _dataStream = null;

            // Update pins only if already requested cause it's expensive
            if (_pins != null)
                _pins = UpdatePins(node, _pins);

            // Same for Fragments
            if (_fragments != null)
                _fragments = UpdateFragments(node, _fragments);

            return false;
        }

        protected override INodeInfo ComputeElementInfo() => Element.ComputeElementInfo();

        protected override IObservable<object> ComputeDataStream() => Element.GetStateOutValuePerFrame(Handles);

        Spread<ILiveDataHub> UpdatePins(Node node, Spread<ILiveDataHub> livePins)
        {
            var newPins = GetBuilder(livePins, node.Pins.Count());

            foreach (var pin in node.Pins)
            {
                // Don't show pins whose visibility is dictated to be hidden
                if (!(pin.GetSymbol() is IPinSymbol symbol && symbol.GetDictatedVisibility() == PinVisibility.Hidden))
                {
                    // Pins are matched by element identity. A new LiveDataHub is created when
                    // there is no match or when Update reports a type change, so an outdated hub
                    // is not reused.
                    var livePin = livePins.FirstOrDefault(p => p.Element.Identity == pin.Identity) as LiveDataHub;
                    if (livePin == null || livePin.Update(pin))
                        livePin = new LiveDataHub(pin, this.Handles, ElementPart.Undecided, this.Detacher);
                    newPins.Add(livePin);
                }
            }

            return newPins.Commit();
        }

        Spread<ILiveFragment> UpdateFragments(Node node, Spread<ILiveFragment> liveFragments)
        {
            var newFragments = GetBuilder(liveFragments, 1);

            // A symbol that is not a node symbol yields an empty fragment list.
            if (node.GetSymbol() is INodeSymbol symbol)
            {
                if (symbol.IsAtomic)
                {
                    // Atomic nodes have a single fragment, hence we show all their pins in it
                    var liveFragment = liveFragments.FirstOrDefault() as LiveFragment;
                    if (liveFragment == null)
                        liveFragment = new LiveFragment(this, string.Empty);
                    liveFragment.Update(Pins);
                    newFragments.Add(liveFragment);
                }
                else
                {
                    foreach (var fragmentSymbol in symbol.Fragments)
                    {
                        // Fragments are matched by name and receive the pins whose FragmentName
                        // equals it. Pins without a pin symbol report an empty name and fall into
                        // no named fragment.
                        var liveFragment = liveFragments.FirstOrDefault(f => f.Name == fragmentSymbol.Name) as LiveFragment;
                        if (liveFragment == null)
                            liveFragment = new LiveFragment(this, fragmentSymbol.Name);
                        liveFragment.Update(Pins.Where(p => p.FragmentName == fragmentSymbol.Name));
                        newFragments.Add(liveFragment);
                    }
                }
            }

            return newFragments.Commit();
        }

        IObservable<IEnumerable<TimingData>> GetTimingStream()
        {
            var settings = VL.UI.Core.SettingsManager.Settings;
            // The setting is read only once, because TimingStream caches the result. When it is
            // off, the stream never emits.
            if (!settings.TooltipShowTimings.Value)
                return Observable.Never<IEnumerable<TimingData>>();

            // Type and operation definitions take their timings from their single patch rather
            // than from the element.
            Element e = Element;
            if (Element.IsAnyTypeDefinition)
                e = Element.SinglePatch;
            else if (Element.Kind == ElementKind.OperationDefinition)
                e = Element.SinglePatch;

            string[] fragments;
            // Fragment names come from different sources: all non-master patches for type
            // definitions, the operation's own name, the symbol's fragments for process apps, or
            // the symbol name for atomic apps.
            if (Element.IsAnyTypeDefinition)
                fragments = Element.Patches
                    .Where(p => p.PatchTopo != PatchTopology.Master)
                    .Select(p => p.Name.ToString()).ToArray();
            else if (Element.Kind == ElementKind.OperationDefinition)
                fragments = new[] { (string)Element.Name };
            else if (Element.IsAnyProcessApp)
                fragments = (Element.GetSymbol() as INodeSymbol)?.GetFragments().ToArray() ?? Array.Empty<string>();
            else if (Element.IsAnyAtomicApp)
                fragments = new[] { (Element.GetSymbol() as INodeSymbol)?.Name.ToString() ?? string.Empty } ?? Array.Empty<string>();
            else
                fragments = Array.Empty<string>();

            // Patches take timings from all instances; other elements use the default filter.
            var instanceFilter = e is Patch ? InstanceFilter.All : InstanceFilter.Default;

            // For fragments "Create" and "Update", both streams merge and Scan keeps the latest
            // data per fragment. Each emission lists the entries in that order and skips fragments
            // with no data yet. A null fragment is keyed as empty.
            return fragments
                        .Select(fragment => e.GetAllTimingsPerFrame(Handles, fragment, instanceFilter))
                        // No fragments, take fragment == null which means no filtering at all
                        .DefaultIfEmpty(e.GetAllTimingsPerFrame(Handles, null, instanceFilter))
                        .Merge()
                        // New timing is coming in, update the dictionary
                        .Scan(ImmutableDictionary<string, TimingData>.Empty,
                              (timingTable, data) => timingTable.SetItem(data.Fragment ?? string.Empty, data))
                        // Stream them out in fragment order - or all of them if there are no fragments
                        .Select(d => fragments.Length > 0
                                                    ? fragments.SelectIf(f => (d.TryGetValue(f ?? string.Empty, out var info), info))
                                                    : d.Values);
        }
    }

    class LiveFragment : ILiveFragment
    {
        readonly LiveNodeApplication _node;
        public Spread<ILiveDataHub> Inputs { get; private set; } = Spread<ILiveDataHub>.Empty;
        public Spread<ILiveDataHub> Outputs { get; private set; } = Spread<ILiveDataHub>.Empty;

        public LiveFragment(LiveNodeApplication node, string name)
        {
            _node = node;
            this.Name = name;
        }

        public string Name { get; }

        public bool IsActive
        {
            get
            {
                // Active when any input or output pin is currently in use; a fragment without pins
                // is inactive.
                bool IsAnyActive(Spread<ILiveDataHub> pins)
                {
                    return pins.Any(p => !p.IsCurrentlyUnused);
                }
                return IsAnyActive(Inputs) || IsAnyActive(Outputs);
            }
        }

        public Element Element => null;

        public IElementInfo Info => null;

        public IObservable<object> DataStream => Observable.Empty<object>();

        public IEnumerable<Message> Messages => Enumerable.Empty<Message>();

        public bool IsAttached => false;

        public void DetachFromInstance() { }

        public IEnumerable<string> GetTypeList(string subString) => _node.GetTypeList(subString);

        /// <summary>
        /// Rebuilds both lists from the given pins, sorting each one by Info.IsInput; pins left out
        /// of newPins drop out.
        /// </summary>
        internal void Update(IEnumerable<ILiveDataHub> newPins)
        {
            var inputs = GetBuilder(Inputs, 0);
            var outputs = GetBuilder(Outputs, 0);
            foreach (var pin in newPins)
            {
                if (pin.Info.IsInput)
                    inputs.Add(pin);
                else
                    outputs.Add(pin);
            }
            Inputs = inputs.Commit();
            Outputs = outputs.Commit();
        }
    }
}
