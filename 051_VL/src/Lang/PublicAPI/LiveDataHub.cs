/*
 * Wraps a pin or pad for design-time inspection and editing. Update swaps in a new model element
 * and clears the cached info and data stream. It returns true when the hub's compile-time type or
 * its ability to hold a constant value changed; callers such as UpdatePins and LiveLink.Update
 * then replace this instance with a new one. CreateDataChannel builds either an editable channel
 * or an observing channel. The editable channel is fed from a subject of compile-time values, and
 * its edits are written back to the solution. The observing channel is fed by the per-frame data
 * stream. The class also manages a visibility channel for optional pins and removal from pin
 * groups.
 */
using System;
using System.Linq;
using ISymbol = VL.Lang.Symbols.ISymbol;
using VL.Model;
using VL.Lib.Reactive;
using VL.Lang.Symbols;
using static VL.Lang.Symbols.SymbolRendering;
using static VL.Core.Utils.CollectionBuilders;
using System.Reactive.Subjects;
using System.Reactive.Linq;

namespace VL.Lang.PublicAPI
{
    class LiveDataHub : LiveElement<DataHub, IDataHubInfo>, ILiveDataHub
    {
        /// <summary>
        /// Carries the new compile-time values detected in Update to every editable channel created
        /// by CreateDataChannel.
        /// </summary>
        readonly Subject<object> values = new();
        IChannel<bool> isVisibleChannel;
        CompileTimeValue _lastCompileTimeValue; // Used to figure out if value changed without breaking type

        public LiveDataHub(DataHub element, IObservable<PatchHandle> handles, ElementPart part, Action detacher) : base(handles, detacher)
        {
            this.Part = part;
            Update(element);
        }

        public ElementPart Part { get; }

        public bool IsCurrentlyUnused => Element.IsCurrentlyUnused();

        public bool IsModified => Element.HasCustomValue();

        public bool IsConnected
        {
            get
            {
                if (Element.GetSymbol() is not IDataHubSymbol symbol)
                    return Element.IsConnected;
                else
                    return symbol.IsConnected;
            }
        }

        public string FragmentName
        {
            get
            {
                if (Element.GetSymbol() is not IPinSymbol symbol)
                    return string.Empty;
                else
                    return symbol.FragmentId;
            }
        }

        protected override IDataHubInfo ComputeElementInfo() => Element.ComputeElementInfo(Part);

        protected override IObservable<object> ComputeDataStream() => Element.GetOneValuePerFrame(Handles, Part);

        public override bool Update(DataHub element)
        {
            // Captures the previous info before clearing it. On the constructor's first call both
            // are null, so the type check below reports a change; the constructor ignores that
            // result.
            var lastCanHaveConstantValue = _info?.CanHaveConstantValue;
            var lastRuntimeType = _info?.CompiletimeType;

            _element = element;
            _info = null;
            _dataStream = null;

            // This is a reference comparison, so any new Value instance counts as new, even if its
            // content is equal.
            var hasNewValue = !ReferenceEquals(_lastCompileTimeValue, element.Value);
            _lastCompileTimeValue = element.Value;

            // Runs only once an IsVisible channel exists. Optional pins mirror the model's
            // IsHidden flag, and others are forced visible. The write is authored as LiveDataHub,
            // so the channel's own subscriber ignores it.
            if (isVisibleChannel != null && Element is Pin pin)
            {
                isVisibleChannel.EnsureValue(Info.IsOptional ? !pin.IsHidden : true, false, nameof(LiveDataHub));
            }

            // Invalidate if the type of the value or the way on how to get it changed
            if (
                lastCanHaveConstantValue != Info.CanHaveConstantValue
                ||
                !Equals(lastRuntimeType, Info.CompiletimeType)
                )
            {
                // The visibility channel is disposed and dropped. Returning true asks the caller
                // to build a new live hub, because channels were created for the old type.
                DisposeAndSetNull(ref isVisibleChannel);
                return true;
            }

            // Only constant-capable hubs push values here; other hubs reach their channels through
            // the per-frame data stream.
            if (hasNewValue && Info.CanHaveConstantValue)
            {
                // Value changed, notify
                values.OnNext(Info.Value);
            }

            return false;
        }

        /// <summary>
        /// Disposes the field's value if it is disposable, then resets the field to its default,
        /// which is null for reference types.
        /// </summary>
        static void DisposeAndSetNull<T>(ref T field)
        {
            if (field is IDisposable d)
                d.Dispose();

            field = default;
        }

        public IChannel CreateDataChannel()
        {
            // There is no session instance outside design time, so channels cannot be created
            // then.
            var session = VLSession.Instance;
            if (session is null)
                throw new InvalidOperationException("This API only works at design time");

            // If we can constantly update the value
            if (Info.CanHaveConstantValue)
            {
                // In the editable path the channel starts at the current compile-time value.
                var channel = Channel.Create((object)Info.Value);
                // Values from Update are written with LiveDataHub as author, so the edit pipeline
                // below skips them.
                var d1 = values.Subscribe(v =>
                {
                    channel.EnsureObject(v, false, nameof(LiveDataHub));
                });
                channel.AddComponent(d1);
                // Only edits made by others reach the model. Each edit becomes the element's value
                // at once. Commit runs after 250 ms without a further edit, on the session's
                // synchronization context.
                var d2 = channel.Where(_ => channel.LatestAuthor != nameof(LiveDataHub))
                                .Do(v =>
                                {
                                    this.Element.MakeCurrent(s => s.CurrentSolution.GetNewElement(Element).WithClrValue(v));
                                })
                                .Throttle(TimeSpan.FromMilliseconds(250))
                                .ObserveOn(session.SynchronizationContext)
                                .Subscribe(v => this.Commit());
                channel.AddComponent(d2);
                return channel;
            }
            else
            {
                // In the observing path the channel uses the CLR type of the compile-time type, or
                // object when there is none.
                var channel = ChannelHelpers.CreateChannelOfType(this.Info.CompiletimeType.ToClrType() ?? typeof(object));
                IDisposable subscription = null;
                // subscription is declared before assignment so the handler can dispose it. It may
                // still be null if setting fails during Subscribe itself, hence the null check.
                subscription = this.DataStream.Subscribe(void (v) =>
                {
                    try
                    {
                        channel.Object = v;
                    }
                    catch
                    {
                        // If the channel throws an exception when setting the value we remove ourselves
                        // Problem is patch restart will disable the channel
                        channel.Enabled = false;

                        subscription?.Dispose();
                    }
                });
                channel.AddComponent(subscription);
                return channel;
            }
        }

        /// <summary>
        /// Created on first access and cached; Update disposes and clears it when the type changes,
        /// so the next access builds a new one.
        /// </summary>
        public IChannel<bool> IsVisible => isVisibleChannel ??= CreateIsVisibleChannel();

        public ILiveProperty AssociatedProperty => ComputeLiveProperty();

        ILiveProperty liveProperty;
        private ILiveProperty ComputeLiveProperty()
        {
            // The property is cached only while the element is a pad with a slot; otherwise the
            // cache is cleared and null is returned.
            var hasProperty = Element is Pad pad && pad.Slot != null;
            if (hasProperty && liveProperty != null)
                return liveProperty;
            return hasProperty ? liveProperty = new LiveProperty(((Pad)Element).Slot) : liveProperty = null;
        }

        private IChannel<bool> CreateIsVisibleChannel()
        {
            var channel = ChannelHelpers.CreateChannelOfType<bool>();
            // Starts true only for pin symbols reporting IsVisible; any other symbol starts false.
            channel.Value = Element.GetSymbol() is IPinSymbol ps && ps.IsVisible;
            channel.Subscribe(v =>
            {
                // Skips values this class wrote itself, which avoids a loop with Update.
                if (channel.LatestAuthor == nameof(LiveDataHub))
                    return;

                // Setting IsVisible only works for DataHubs that are optional in the sense that they are implicitly created.
                if (Element is Pin p)
                {
                    if (Info.IsOptional)
                    {
                        // Toggles IsHidden in the model and makes the solution current without
                        // compiling.
                        p.WithIsHidden(!v)
                         .Solution.WithTempCompilation()
                         .MakeCurrent(SolutionUpdateKind.DontCompile);
                    }
                    else
                    {
                        // A non-optional pin cannot be hidden, so the channel snaps back to true.
                        channel.EnsureValue(true, false, nameof(LiveDataHub));
                    }
                }
            });
            return channel;
        }

        public void Commit()
        {
            // Touches the current copy of the element and makes the solution current with a
            // temporary compilation. This is reached after throttled channel edits.
            this.MakeCurrent(s => s.CurrentSolution.GetNewElement(Element).Touch().Solution.WithTempCompilation());
        }

        public void Reset()
        {
            this.MakeCurrent(s => s.CurrentSolution.GetNewElement(Element).WithValue(null).Solution);
        }

        /// <summary>
        /// Removal is allowed only if the group's definition sets no edit mode or an edit mode that
        /// includes SinglePin.
        /// </summary>
        public bool CanBeRemovedFromPinGroup =>
            IsPartOfPinGroup && Element.GetSymbol() is IPinSymbol ps &&
            (!ps.Definition.PinGroupEditMode.HasValue || ps.Definition.PinGroupEditMode.Value.HasFlag(PinGroupEditModes.SinglePin));

        public bool IsPartOfPinGroup => Element.GetSymbol() is IPinSymbol ps && ps.IsPinGroupPin;

        public void RemoveFromPinGroup()
        {
            if (Element.GetSymbol() is not IPinSymbol pinSymbol || !pinSymbol.IsPinGroupPin || !CanBeRemovedFromPinGroup)
                return; // should not occur because we use IsPinGroupPin to hide the context menu entry

            var dataHub = VLSession.Instance.CurrentSolution.GetNewElement(Element);
            var pinGroupName = pinSymbol.GetPinGroupName();

            // RemoveChild returns the updated parent. The renaming builds on it, and nothing
            // becomes current until MakeCurrent at the end.
            var compound = dataHub.Parent.RemoveChild(dataHub);

            // Rename remaining pins if we removed the first one. Edge case, but we are thorough
            if (pinSymbol.Definition.PinGroupKind == PinGroupKind.Indexed)
            {
                // Only pins with the same direction and group name are renamed. For group "Input"
                // the remaining pins become "Input", "Input 2" and "Input 3", because i is already
                // incremented when the name is built.
                int i = 0;
                compound = compound.UpdateChildren<Compound, Pin>(p =>
                {
                    if (p.IsInput == pinSymbol.IsInput && p.GetPinGroupName() == pinGroupName)
                    {
                        int j = i++;
                        if (j == 0)
                            return p.WithName(pinGroupName);
                        else
                            return p.WithName($"{pinGroupName} {i}");
                    }
                    return p;
                });
            }

            compound.Solution.MakeCurrent();
        }
    }
}
