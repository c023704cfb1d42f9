/*
 * Links hub channels to OSC addresses. __Create__ registers the module with the app's channel hub
 * and subscribes to both the model channel and the hub's channel changes. Each of those triggers
 * SyncToModel, which resolves every BindingModel_R against the hub and subscribes to the channels
 * of sending bindings. A channel change then reaches Send, which encodes the value as one OSC
 * message to the remote endpoint. Received packets are pushed on data and decoded into the
 * channels of matching receiving bindings, written under the Author tag, which Send checks to
 * avoid echoing them back. Update owns the socket and the remote endpoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Core.Reactive;
using VL.Lib.Collections;
using VL.Lib.Reactive;
using VL.OSC;

namespace _VL_IO_OSC_.IO.OSC
{
    /// <summary>
    /// The OSC module of the channel hub: it binds channels of the app (by path) to OSC addresses. A binding that
    /// sends sends the channel's value to the remote end point whenever it changes; one that receives writes the
    /// arguments of a message to its address into the channel. The bindings are the module's model (a channel of
    /// BindingModel_R, kept in the document); the editor's view edits them through ModifyBinding.
    /// </summary>
    [Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(Name = "OSC")]
    [VL.Core.CompilerServices.NameAttribute("OSC")]
    [VL.Core.Import.CategoryAttribute("IO.OSC")]
    public sealed class OSC_C : PatchedObject<OSC_C>, IModule, IDisposable
    {
        /// <summary>
        /// Written as the author by OnReceived and compared against LatestAuthor in Send, so both
        /// places must use this same string.
        /// </summary>
        const string Author = "OSC";

        readonly Subject<Spread<OSCMessage_R>> data = new Subject<Spread<OSCMessage_R>>();
        /// <summary>
        /// Guarded by locking on the list itself, both in SyncToModel and in Dispose.
        /// </summary>
        readonly List<IDisposable> bindingSubscriptions = new List<IDisposable>();
        IDisposable modelSubscription, hubSubscription;
        IChannelHub hub;
        OSCSocket socket;
        IPEndPoint remote;
        (string, int) localEndPoint;

        /// <summary>
        /// The model channel; ModifyBinding writes it, and its changes drive SyncToModel.
        /// </summary>
        public IChannel<Spread<BindingModel_R>> Model_Stream;

        /// <summary>The bindings of the model, resolved against the channel hub.</summary>
        public Spread<ResolvedBindingModel_R> Resolved_Bindings = Spread<ResolvedBindingModel_R>.Empty;

        public OSC_C(NodeContext context, uint identity) : base(context, identity)
        {
        }

        public OSC_C(OSC_C other) : base(other)
        {
        }

        /// <summary>
        /// The context is mutable because this instance holds sockets and subscriptions.
        /// </summary>
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static OSC_C Create(NodeContext Node_Context, IChannel<Spread<BindingModel_R>> Model_In)
            => new OSC_C(Node_Context.WithIsImmutable(false), PatchedObject.NewIdentity()).__Create__(Model_In);

        /// <summary>
        /// Does not call __Create__, so Model_Stream and hub remain unset and nothing is registered
        /// or subscribed.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static OSC_C CreateDefault() => new OSC_C(NodeContext.CurrentRoot.WithIsImmutable(false), PatchedObject.NewIdentity());

        /// <summary>
        /// A null model is replaced by a new channel holding an empty spread.
        /// </summary>
        OSC_C __Create__(IChannel<Spread<BindingModel_R>> model)
        {
            Model_Stream = model ?? Channel.Create(Spread<BindingModel_R>.Empty);
            hub = ChannelHub.For(__GetAppHost__());
            hub.RegisterModule(this);
            modelSubscription = Model_Stream.Subscribe(_ => SyncToModel());
            // Syncing on hub changes as well lets bindings whose path did not resolve before pick
            // up a channel that appears later.
            hubSubscription = hub.OnChannelsChanged.Subscribe(_ => SyncToModel());
            return this;
        }

        /// <summary>
        /// Listens on the local end point and sends to the remote one; the socket is opened again when the local
        /// end point changes.
        /// </summary>
        public OSC_C Update(string Local_IP_In, int Local_Port_In, string Remote_IP_In, int Remote_Port_In, bool Enabled_In, out bool Is_Open_Out)
        {
            // Closes on disable or on a changed local endpoint; the reopen below then uses the new
            // endpoint. A failed open is retried on the next Update, because socket is still null.
            if (!Enabled_In || localEndPoint != (Local_IP_In, Local_Port_In))
                Close();
            if (Enabled_In && socket is null)
            {
                localEndPoint = (Local_IP_In, Local_Port_In);
                try
                {
                    socket = new OSCSocket(new IPEndPoint(OSCSocket.ParseAddress(Local_IP_In), Local_Port_In));
                    socket.Received += OnReceived;
                }
                catch (System.Net.Sockets.SocketException)
                {
                    socket = null;
                }
            }
            // Rebuilt on every Update, even while disabled; Send reads it.
            remote = new IPEndPoint(OSCSocket.ParseAddress(Remote_IP_In), Remote_Port_In);
            Is_Open_Out = socket != null;
            return this;
        }

        /// <summary>Replaces a binding in the model (old null: adds one; new null: removes one).</summary>
        public OSC_C ModifyBinding(BindingModel_R Old_Binding_In, BindingModel_R New_Binding_In)
        {
            // Removes by reference, so every occurrence of that instance goes, and the new binding
            // is appended at the end. For example, [A, B, C] with B replaced by B' becomes [A, C,
            // B']. With both inputs null, the same spread is written again.
            var bindings = Model_Stream.Value ?? Spread<BindingModel_R>.Empty;
            if (Old_Binding_In != null)
                bindings = bindings.Where(b => b != Old_Binding_In).ToSpread();
            if (New_Binding_In != null)
                bindings = bindings.Add(New_Binding_In);
            Model_Stream.SetValue(bindings, "");
            return this;
        }

        public OSC_C ModelStream(out IChannel<Spread<BindingModel_R>> Model_Stream_Out)
        {
            Model_Stream_Out = Model_Stream;
            return this;
        }

        /// <summary>The messages received, one spread per packet.</summary>
        public OSC_C GetOSCData(out IObservable<Spread<OSCMessage_R>> OSCData_Out)
        {
            OSCData_Out = data;
            return this;
        }

        /// <summary>
        /// Rebuilds everything from scratch: all old channel subscriptions are disposed before the
        /// new ones are made. Resolved_Bindings is replaced as a whole spread, so OnReceived can
        /// take one reference and iterate a consistent set.
        /// </summary>
        void SyncToModel()
        {
            lock (bindingSubscriptions)
            {
                foreach (var s in bindingSubscriptions)
                    s.Dispose();
                bindingSubscriptions.Clear();
                var context = __GetContext__();
                Resolved_Bindings = (Model_Stream.Value ?? Spread<BindingModel_R>.Empty)
                    .Select(m =>
                    {
                        // When the path is unknown, channel is null and Channel_Found is false.
                        // The binding still appears in Resolved_Bindings for the editor, but Send
                        // and OnReceived skip it.
                        var channel = hub.TryGetChannel(m.Channel_Path);
                        return ResolvedBindingModel_R.Create(context, m, channel, channel != null);
                    })
                    .ToSpread();
                foreach (var binding in Resolved_Bindings)
                {
                    // Only bindings whose type includes the Send flag get a subscription.
                    if (binding.Channel_Found && binding.Binding_Type.HasFlag(BindingType.Send))
                    {
                        var b = binding;
                        bindingSubscriptions.Add(b.Channel.ChannelOfObject.Subscribe(v => Send(b, v)));
                    }
                }
            }
        }

        /// <summary>
        /// Nothing is sent while the socket is closed, before Update has set remote, or for a value
        /// type WriteArgument does not handle.
        /// </summary>
        void Send(ResolvedBindingModel_R binding, object value)
        {
            // A value this module wrote (received) is not sent back.
            if (binding.Channel.LatestAuthor == Author || socket is null || remote is null)
                return;
            var typeTags = new System.Text.StringBuilder();
            var arguments = new List<byte>();
            if (!WriteArgument(value, typeTags, arguments))
                return;
            // Each change is sent as a single message rather than a bundle.
            socket.Send(OSCCodec.EncodeMessage(binding.Address, typeTags.ToString(), arguments), remote);
        }

        /// <summary>
        /// Maps a CLR value to OSC type tags and appends its bytes. A bool appends only a tag ('T'
        /// or 'F') and no bytes, and vectors expand into one float per component: Vector3(1, 2, 3)
        /// gives the tags "fff". The handled types match the SupportsType list.
        /// </summary>
        static bool WriteArgument(object value, System.Text.StringBuilder typeTags, List<byte> arguments)
        {
            switch (value)
            {
                case float f: typeTags.Append('f'); OSCCodec.WriteFloat(arguments, f); return true;
                case int i: typeTags.Append('i'); OSCCodec.WriteInt(arguments, i); return true;
                case double d: typeTags.Append('d'); OSCCodec.WriteDouble(arguments, d); return true;
                case long l: typeTags.Append('h'); OSCCodec.WriteLong(arguments, l); return true;
                case bool b: typeTags.Append(b ? 'T' : 'F'); return true;
                case string s: typeTags.Append('s'); OSCCodec.WriteString(arguments, s); return true;
                case Vector2 v: return WriteArgument(v.X, typeTags, arguments) && WriteArgument(v.Y, typeTags, arguments);
                case Vector3 v: return WriteArgument(v.X, typeTags, arguments) && WriteArgument(v.Y, typeTags, arguments) && WriteArgument(v.Z, typeTags, arguments);
                default: return false;
            }
        }

        /// <summary>
        /// Every packet is first pushed raw on data; then each message is matched against each
        /// receiving binding through OSCCodec.MatchAddress.
        /// </summary>
        void OnReceived(IPEndPoint sender, List<(string Address, string TypeTags, byte[] Arguments)> messages)
        {
            var context = __GetContext__();
            data.OnNext(messages.Select(m => OSCMessage_R.Create(context, m.Address, m.TypeTags, m.Arguments.ToSpread())).ToSpread());
            // A single snapshot, so a SyncToModel running in the meantime does not change the set
            // being iterated.
            var bindings = Resolved_Bindings;
            foreach (var m in messages)
                foreach (var binding in bindings)
                    if (binding.Channel_Found && binding.Binding_Type.HasFlag(BindingType.Receive) && OSCCodec.MatchAddress(m.Address, binding.Address))
                    {
                        // The result is converted to the channel's value type; a null result
                        // leaves the channel untouched.
                        var value = ReadArguments(m.TypeTags, m.Arguments, binding.Channel.ClrTypeOfValues);
                        if (value != null)
                            binding.Channel.SetObject(value, Author);
                    }
        }

        /// <summary>
        /// Reads the values in tag order, each read advancing index. An unknown tag makes the whole
        /// message give null, because the rest of the bytes can no longer be located. A message
        /// with no tags also gives null.
        /// </summary>
        static object ReadArguments(string typeTags, byte[] data, Type type)
        {
            var values = new List<object>();
            var index = 0;
            foreach (var tag in typeTags)
            {
                switch (tag)
                {
                    case 'f': values.Add(OSCCodec.ReadFloat(data, index, out index)); break;
                    case 'i': values.Add(OSCCodec.ReadInt(data, index, out index)); break;
                    case 'd': values.Add(OSCCodec.ReadDouble(data, index, out index)); break;
                    case 'h': values.Add(OSCCodec.ReadLong(data, index, out index)); break;
                    case 's': values.Add(OSCCodec.ReadString(data, index, out index)); break;
                    case 'T': values.Add(true); break;
                    case 'F': values.Add(false); break;
                    default: return null;
                }
            }
            if (values.Count == 0)
                return null;
            try
            {
                // Extra values are ignored. Too few values fall through to Convert.ChangeType on
                // the first value, which throws InvalidCastException and so gives null.
                if (type == typeof(Vector2) && values.Count >= 2)
                    return new Vector2(Convert.ToSingle(values[0]), Convert.ToSingle(values[1]));
                if (type == typeof(Vector3) && values.Count >= 3)
                    return new Vector3(Convert.ToSingle(values[0]), Convert.ToSingle(values[1]), Convert.ToSingle(values[2]));
                // The first value in invariant culture; for example, 1.5f becomes "1.5".
                if (type == typeof(string))
                    return Convert.ToString(values[0], System.Globalization.CultureInfo.InvariantCulture);
                // Otherwise only the first value is used. Tags "i" with value 3 into a float
                // channel give 3f through ChangeType, while "s" with "abc" into an int channel
                // throws FormatException and gives null.
                if (type.IsInstanceOfType(values[0]))
                    return values[0];
                return Convert.ChangeType(values[0], type, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                return null;
            }
        }

        void Close()
        {
            socket?.Dispose();
            socket = null;
        }

        /// <summary>
        /// The same types WriteArgument encodes and ReadArguments converts to.
        /// </summary>
        public bool SupportsType(Type type)
            => type == typeof(float) || type == typeof(int) || type == typeof(double) || type == typeof(long) || type == typeof(bool) || type == typeof(string) || type == typeof(Vector2) || type == typeof(Vector3);

        public string Name => "OSC";

        public string Description => "Binds channels to OSC addresses: sends their values and receives into them over UDP.";

        public string Nickname => "OSC";

        /// <summary>
        /// Shows the last attempted local endpoint, which may be one that failed to open.
        /// </summary>
        public string ConfigHint => $"{localEndPoint.Item1}:{localEndPoint.Item2} -> {remote}";

        public NodeContext NodeContext => __GetContext__();

        public float InterfaceVersion => 1;

        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values) => this;

        protected override object __ReadProperty__(string key) => null;

        /// <summary>
        /// Unregisters first and stops the model and hub subscriptions before disposing the binding
        /// subscriptions, so a SyncToModel triggered by them cannot add new ones afterwards. Then
        /// the socket is closed and data is completed.
        /// </summary>
        public void Dispose()
        {
            hub?.UnregisterModule(this);
            modelSubscription?.Dispose();
            hubSubscription?.Dispose();
            lock (bindingSubscriptions)
            {
                foreach (var s in bindingSubscriptions)
                    s.Dispose();
                bindingSubscriptions.Clear();
            }
            Close();
            data.OnCompleted();
        }
    }
}
