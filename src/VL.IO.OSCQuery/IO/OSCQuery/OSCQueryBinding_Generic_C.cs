// Written for the build from its callers (OSCQueryBinding_NonGeneric_C<T, AdC>.Update/__Create__,
// the adaptive lookup's CreateDefault) and from OSCQueryServer_C (GetOSCQueryService, GetOSCData,
// PathAdded/PathRemoved, the LISTEN push of node values): binds one channel to one endpoint of the
// OSCQuery service.
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Core;
using VL.Lib.Collections;
using VL.Lib.Reactive;
using VL.OSCQuery;
using VRC.OSCQuery;
using VRC.OSCQuery.Attributes;

namespace _VL_IO_OSCQuery_.IO.OSCQuery
{
    /// <summary>
    /// Keeps one channel published as an endpoint of the server's OSCQuery service. Update compares
    /// its inputs with the stored ones and registers again only when they change. Between calls,
    /// the channel subscription pushes each new value into the service node, and the OSC data
    /// subscription writes incoming values back into the channel.
    /// </summary>
    [Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", Name = "OSCQueryBinding (Generic)")]
    [VL.Core.CompilerServices.NameAttribute("OSCQueryBinding (Generic)")]
    public sealed class OSCQueryBinding_Generic_C<T> : PatchedObject<OSCQueryBinding_Generic_C<T>>, IDisposable
    {
        /// <summary>
        /// State of the current registration. Update replaces all of it together, after Unregister
        /// has removed the old endpoint.
        /// </summary>
        OSCQueryServer_C server;
        OSCQueryService service;
        IChannel<T> channel;
        string path;
        AccessValues access;
        /// <summary>
        /// The OSC message stream currently subscribed to. It is tracked apart from the
        /// registration, so a new stream only swaps the subscription.
        /// </summary>
        IObservable<Spread<_VL_IO_OSC_.IO.OSC.OSCMessage_R>> oscData;
        IDisposable channelSubscription;
        IDisposable oscSubscription;

        public OSCQueryBinding_Generic_C(NodeContext context, uint identity) : base(context, identity)
        {
        }

        [VL.Core.CompilerServices.CreateNewAttribute]
        public static OSCQueryBinding_Generic_C<T> Create(NodeContext Node_Context)
            => new OSCQueryBinding_Generic_C<T>(Node_Context.WithIsImmutable(false), PatchedObject.NewIdentity());

        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static OSCQueryBinding_Generic_C<T> CreateDefault() => Create(NodeContext.CurrentRoot);

        /// <summary>
        /// Publishes the channel at the model's address (type tags, value, ranges, access,
        /// description), keeps the published value in step with the channel and writes OSC
        /// messages sent to the address into the channel when the endpoint is writable.
        /// </summary>
        public OSCQueryBinding_Generic_C<T> Update<AdC>(OSCQueryServer_C Input_In, IChannel<T> Channel_In, ResolvedBindingModel_R Model_In)
            where AdC : struct, _VL_IO_OSC_.IO.OSC.IAdaptiveDataToArgs<T>
        {
            var newService = default(OSCQueryService);
            Input_In?.GetOSCQueryService(out newService);
            var newPath = Model_In?.Address;
            // A change of service, address, channel or access tears down the old endpoint and
            // registers a new one. Range and description are read only at registration, so
            // changing just those does not republish.
            if (!ReferenceEquals(newService, service) || newPath != path || !ReferenceEquals(Channel_In, channel) || Model_In?.Access != access)
            {
                Unregister();
                server = Input_In;
                service = newService;
                path = newPath;
                channel = Channel_In;
                // A missing model leaves access at NoValue, which Receive treats as not writable.
                access = Model_In?.Access ?? AccessValues.NoValue;
                Register<AdC>(Model_In);
            }

            var data = default(IObservable<Spread<_VL_IO_OSC_.IO.OSC.OSCMessage_R>>);
            Input_In?.GetOSCData(out data);
            // Only a different stream instance is subscribed again; the same instance keeps its
            // subscription across calls.
            if (!ReferenceEquals(data, oscData))
            {
                oscSubscription?.Dispose();
                oscData = data;
                oscSubscription = data?.Subscribe(messages => Receive<AdC>(messages));
            }
            return this;
        }

        void Register<AdC>(ResolvedBindingModel_R model) where AdC : struct
        {
            // Nothing is published without a service, a channel and a non-empty address.
            if (service is null || channel is null || string.IsNullOrEmpty(path))
                return;
            var value = channel.Value;
            var tags = Adaptive.ArgsToTypeTags<AdC, T>(value);
            // Array brackets group arguments but carry no value, so they are left out of the count
            // used for default ranges: "[fff]" counts 3.
            var count = tags.Count(c => c != '[' && c != ']');
            // Ranges given in the model take precedence over those the witness derives from the
            // channel.
            var ranges = model.Range != null && model.Range.Count > 0 ? model.Range.ToArray() : Adaptive.ToRanges<AdC, IChannel<T>>(count, channel);
            // When the service refuses the endpoint, no value subscription is made and the server
            // is not told.
            if (!service.AddEndpoint(path, tags, access, Adaptive.ArgsToValue<AdC, T>(value), model.Description ?? ""))
                return;
            var node = service.RootNode.GetNodeWithPath(path);
            node.Range = ranges;
            // Each value the channel emits is converted through the witness and stored as the
            // node's value.
            channelSubscription = channel.Subscribe(v => node.Value = Adaptive.ArgsToValue<AdC, T>(v));
            server?.PathAdded(path);
        }

        void Receive<AdC>(Spread<_VL_IO_OSC_.IO.OSC.OSCMessage_R> messages) where AdC : struct, _VL_IO_OSC_.IO.OSC.IAdaptiveDataToArgs<T>
        {
            if (access != AccessValues.WriteOnly && access != AccessValues.ReadWrite)
                return;
            foreach (var message in messages)
            {
                message.Split(out var address, out var typeTags, out var arguments);
                if (address != path)
                    continue;
                // Each matching message is decoded from tag index 0 and byte index 0 into a single
                // value, and a later match in the same batch overwrites an earlier one in the
                // channel.
                _VL_IO_OSC_.IO.OSC.Adaptive.DataToArgs<AdC, T>(typeTags, arguments, 0, 0, out var value, out _, out _);
                channel?.SetValue(value, "OSCQuery");
            }
        }

        void Unregister()
        {
            channelSubscription?.Dispose();
            channelSubscription = null;
            // PathRemoved is raised only when the service actually had the endpoint and removed
            // it.
            if (service != null && !string.IsNullOrEmpty(path) && service.RemoveEndpoint(path))
                server?.PathRemoved(path);
        }

        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values) => this;

        protected override object __ReadProperty__(string key) => null;

        public void Dispose()
        {
            // The OSC subscription is dropped first, so no incoming message is written into the
            // channel once the endpoint is gone.
            oscSubscription?.Dispose();
            oscSubscription = null;
            Unregister();
        }
    }
}
