/*
 * Wraps a model element for live use. The non-generic base exposes the attached state, a lazily
 * built data stream, runtime messages and type suggestions. The generic subclass stores a typed
 * element and lazily computes its info, and it sends the untyped Update to a typed overload or
 * rejects it. The handle stream given to the constructor is wrapped so that each emitted handle
 * sets IsAttached, but that happens only while something subscribes to Handles. Subclasses supply
 * ComputeDataStream, ComputeElementInfo and the typed Update.
 */
using Microsoft.Build.Locator;
using Microsoft.CodeAnalysis;
using Newtonsoft.Json;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.Caching;
using System.Security.Cryptography;
using System.Text.Json;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.EditorAttributes;
using VL.Core.Import;
using VL.Core.Utils;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.PublicAPI
{
    abstract class LiveElement : ILiveElement
    {
        protected readonly IObservable<PatchHandle> Handles;
        protected readonly Action? Detacher;

        public LiveElement(IObservable<PatchHandle> handles, Action? detacher)
        {
            // Do runs only as handles flow through a subscription, so IsAttached stays false until
            // something subscribes to Handles and a handle arrives.
            Handles = handles.Do(h =>
            {
                IsAttached = h.IsCodePathOrInstanceHandle;
            });
            Detacher = detacher;
        }
        public abstract bool Update(Element element);

        public bool IsAttached { get; private set; }

        protected IObservable<object>? _dataStream;
        /// <summary>
        /// The stream is computed on first read and cached; a null result is not kept, so
        /// ComputeDataStream runs again on the next read.
        /// </summary>
        public IObservable<object>? DataStream => _dataStream ?? (_dataStream = ComputeDataStream());

        protected abstract IObservable<object>? ComputeDataStream();

        public IEnumerable<Message> Messages => GetElement().GetRuntimeMessages();

        /// <summary>
        /// Does nothing when the constructor got no detacher.
        /// </summary>
        public void DetachFromInstance() => Detacher?.Invoke();

        public IEnumerable<string> GetTypeList(string subString)
        {
            return this.GetElement().GetScope().GetTypeList(subString).Select(s => s.DisplayText);
        }

        Element ILiveElement.Element => GetElement();

        IElementInfo ILiveElement.Info => GetElementInfo();

        protected abstract Element GetElement();

        protected void MakeCurrent(Func<VLSession, Element> update) => GetElement().MakeCurrent(update);

        protected abstract IElementInfo GetElementInfo();
    }
    
    abstract class LiveElement<TElement, TInfo> : LiveElement, ILiveElement
        where TElement : Element
        where TInfo : class, IElementInfo
    {
        protected TElement _element;
        protected TInfo? _info;

        public LiveElement(IObservable<PatchHandle> handles, Action? detacher) : base(handles, detacher)
        {
        }

        public TElement Element => _element;

        /// <summary>
        /// Computed once on first read and cached in _info from then on.
        /// </summary>
        public TInfo Info => _info ?? (_info = ComputeElementInfo());

        public sealed override bool Update(Element element)
        {
            // Returns false without calling the typed overload when the element is not a TElement.
            return element is TElement e && Update(e);
        }

        public abstract bool Update(TElement element);

        protected abstract TInfo ComputeElementInfo();

        protected sealed override Element GetElement() => Element;

        protected sealed override IElementInfo GetElementInfo() => Info;
    }
}
