/*
 * Wraps a link for design-time inspection. It keeps the source as a live data hub for the outgoing
 * part and the sink for the incoming part, and streams the value leaving the source each frame.
 * Update refreshes both hubs along with the link itself.
 */
using System;
using VL.Model;
using VL.Lang.Symbols;
using static VL.Lang.Symbols.SymbolRendering;
using static VL.Core.Utils.CollectionBuilders;

namespace VL.Lang.PublicAPI
{
    class LiveLink : LiveElement<Link, ILinkInfo>, ILiveLink
    {
        public LiveLink(Link element, IObservable<PatchHandle> handles, Action detacher) : base(handles, detacher)
        {
            Update(element);
        }

        public ILiveDataHub Source { get; private set; }

        public ILiveDataHub Sink { get; private set; }

        Element ILiveElement.Element => Element;

        protected override ILinkInfo ComputeElementInfo() => Element.ComputeElementInfo();

        protected override IObservable<object> ComputeDataStream() => Element.Source.GetOneValuePerFrame(Handles, ElementPart.OutgoingPart);

        public override bool Update(Link element)
        {
            _element = element;
            _info = null;
            _dataStream = null;

            // Existing hubs are updated in place. A new hub is created when none exists yet or
            // when Update reports that the hub's type changed.
            if (Source is not LiveDataHub source || source.Update(element.Source))
                Source = new LiveDataHub(element.Source, Handles, ElementPart.OutgoingPart, Detacher);

            if (Sink is not LiveDataHub sink || sink.Update(element.Sink))
                Sink = new LiveDataHub(element.Sink, Handles, ElementPart.IncomingPart, Detacher);

            return false;
        }
    }
}
