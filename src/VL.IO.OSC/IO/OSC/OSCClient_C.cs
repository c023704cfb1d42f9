/*
 * Sends OSC bundles over UDP from a local socket bound to any address on an OS-chosen port (port
 * 0). Update opens that socket while enabled and disposes it when disabled. On every call, Update
 * also rebuilds the target list from the main host and port plus the paired Servers/Ports entries.
 * SendBundle encodes the given encoded messages into one packet and sends it to every target.
 * Packets arriving on the socket are turned into OSCMessage_R spreads and pushed on the messages
 * subject that Update hands out. Dispose closes the socket and completes that stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reactive.Subjects;
using VL.Core;
using VL.Lib.Collections;
using VL.OSC;

namespace _VL_IO_OSC_.IO.OSC
{
    /// <summary>
    /// Sends OSC bundles over UDP to a target host and port (and to any further Servers/Ports
    /// pairs). Replies arriving on its local socket are pushed as message spreads.
    /// </summary>
    [Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(Name = "OSCClient")]
    [VL.Core.CompilerServices.NameAttribute("OSCClient")]
    [VL.Core.Import.CategoryAttribute("IO.OSC")]
    public sealed class OSCClient_C : PatchedObject<OSCClient_C>, IDisposable
    {
        /// <summary>
        /// The same subject instance is returned on every Update, so subscribers stay attached even
        /// when the socket is closed and reopened.
        /// </summary>
        readonly Subject<Spread<OSCMessage_R>> messages = new Subject<Spread<OSCMessage_R>>();
        /// <summary>
        /// Rebuilt on each Update and read by SendBundle.
        /// </summary>
        readonly List<IPEndPoint> targets = new List<IPEndPoint>();
        OSCSocket socket;
        /// <summary>
        /// The last Enabled input; SendBundle checks it as well as the socket.
        /// </summary>
        bool enabled;

        public OSCClient_C(NodeContext context, uint identity) : base(context, identity)
        {
        }

        public OSCClient_C(OSCClient_C other) : base(other)
        {
        }

        [VL.Core.CompilerServices.CreateNewAttribute]
        public static OSCClient_C Create(NodeContext Node_Context) => new OSCClient_C(Node_Context, PatchedObject.NewIdentity());

        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static OSCClient_C CreateDefault() => new OSCClient_C(NodeContext.CurrentRoot, PatchedObject.NewIdentity());

        public OSCClient_C Update(string Target_Host_or_IP_In, int Port_In, Spread<string> Servers_In, Spread<int> Ports_In, int Packet_Size_In, bool Enabled_In,
            out IObservable<Spread<OSCMessage_R>> Messages_Out, out bool Is_Open_Out, out bool Status_Out)
        {
            // The socket is kept across updates while enabled, so the local port, and with it the
            // port replies come back to, stays the same.
            enabled = Enabled_In;
            if (!Enabled_In)
            {
                socket?.Dispose();
                socket = null;
            }
            else if (socket is null)
            {
                socket = new OSCSocket(new IPEndPoint(IPAddress.Any, 0));
                socket.Received += OnReceived;
            }

            var status = true;
            // Cleared before parsing, so a failure midway leaves only the entries added before it.
            // For example, with a valid main host and Servers_In[1] unparsable, targets holds the
            // main target and Servers_In[0].
            targets.Clear();
            try
            {
                targets.Add(new IPEndPoint(OSCSocket.ParseAddress(Target_Host_or_IP_In), Port_In));
                // Pairs entries up to the shorter spread: 3 servers with 2 ports add 2 targets. If
                // either spread is null, only the main target is used.
                if (Servers_In != null && Ports_In != null)
                    for (int i = 0; i < Math.Min(Servers_In.Count, Ports_In.Count); i++)
                        targets.Add(new IPEndPoint(OSCSocket.ParseAddress(Servers_In[i]), Ports_In[i]));
            }
            catch (Exception)
            {
                // Any exception from address parsing or from building the IPEndPoint (such as a
                // port out of range) is reported through Status_Out.
                status = false;
            }
            Messages_Out = messages;
            Is_Open_Out = socket != null;
            Status_Out = status;
            return this;
        }

        /// <summary>
        /// Builds one spread per received packet, with each message bound to this node's context.
        /// </summary>
        void OnReceived(IPEndPoint remote, List<(string Address, string TypeTags, byte[] Arguments)> received)
        {
            var context = __GetContext__();
            messages.OnNext(received.Select(m => OSCMessage_R.Create(context, m.Address, m.TypeTags, m.Arguments.ToSpread())).ToSpread());
        }

        /// <summary>
        /// Sends the encoded messages as one OSC bundle when Send is set. Reports whether the
        /// bundle is larger than the maximum size.
        /// </summary>
        public OSCClient_C SendBundle(IEnumerable<Spread<byte>> Bundle_In, int Maximum_Bundle_Size_In, bool Send_In, out bool Bundle_Size_Exceeded_Out)
        {
            // A null input is encoded as an empty bundle.
            var packet = OSCCodec.EncodeBundle(Bundle_In ?? Enumerable.Empty<Spread<byte>>());
            // The flag only reports the size; it does not prevent sending.
            Bundle_Size_Exceeded_Out = packet.Length > Maximum_Bundle_Size_In;
            // Sending needs the Send input, the enabled flag and an open socket, all three
            // together.
            if (Send_In && enabled && socket != null)
            {
                foreach (var target in targets)
                    socket.Send(packet, target);
            }
            return this;
        }

        /// <summary>
        /// The client is stateful, so __With__ returns the same instance instead of a copy.
        /// </summary>
        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values) => this;

        protected override object __ReadProperty__(string key) => null;

        /// <summary>
        /// OnCompleted ends the stream for every subscriber of Messages_Out.
        /// </summary>
        public void Dispose()
        {
            socket?.Dispose();
            socket = null;
            messages.OnCompleted();
        }
    }
}
