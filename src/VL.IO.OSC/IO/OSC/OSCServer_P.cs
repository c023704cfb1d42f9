/*
 * Listens for OSC on a given IP and port. Update opens the socket while enabled, and closes and
 * reopens it when the IP or port changes. Every packet received becomes one OSCMessage_R spread
 * pushed on the data subject. When preview is enabled, each packet also refreshes a per-address
 * preview row holding the address, the type tags and the decoded arguments. The receive callback
 * and Update share the preview dictionary under a lock; Update reads it to build the preview rows
 * and clears it on reset or when preview is turned off. The enablePreview flag is written by
 * Update and read by the callback.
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
    /// Listens for OSC packets on a UDP port and pushes the messages of each packet as one spread.
    /// The socket is opened while enabled and reopened when the address or port changes.
    /// </summary>
    [Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(Name = "OSCServer")]
    [VL.Core.CompilerServices.NameAttribute("OSCServer")]
    [VL.Core.Import.CategoryAttribute("IO.OSC")]
    public sealed class OSCServer_P : PatchedObject<OSCServer_P>, IDisposable
    {
        /// <summary>
        /// The same subject is handed out on every Update, so subscribers survive socket reopens.
        /// </summary>
        readonly Subject<Spread<OSCMessage_R>> data = new Subject<Spread<OSCMessage_R>>();
        /// <summary>
        /// Keyed by address, so a newer message to an address replaces that address's row.
        /// </summary>
        readonly Dictionary<string, Spread<string>> preview = new Dictionary<string, Spread<string>>();
        OSCSocket socket;
        (string, int) endPoint;
        bool enablePreview;

        public OSCServer_P(NodeContext context, uint identity) : base(context, identity)
        {
        }

        public OSCServer_P(OSCServer_P other) : base(other)
        {
        }

        [VL.Core.CompilerServices.CreateNewAttribute]
        public static OSCServer_P Create(NodeContext Node_Context) => new OSCServer_P(Node_Context, PatchedObject.NewIdentity());

        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static OSCServer_P CreateDefault() => new OSCServer_P(NodeContext.CurrentRoot, PatchedObject.NewIdentity());

        public OSCServer_P Update(string Listening_IP_In, int Port_In, bool Enable_Data_Preview_In, bool Sort_Data_Preview_In, bool Reset_Data_Preview_In, bool Enabled_In,
            out IObservable<Spread<OSCMessage_R>> Data_Out, out Spread<Spread<string>> Data_Preview_Out, out bool Is_Open_Out)
        {
            enablePreview = Enable_Data_Preview_In;
            // The first call compares against the default (null, 0), so it always closes, which is
            // harmless while no socket exists.
            if (!Enabled_In || endPoint != (Listening_IP_In, Port_In))
                Close();
            if (Enabled_In && socket is null)
            {
                // Recorded before opening, so a failed open at the same IP and port is retried on
                // the next Update: the endpoint is unchanged, but socket is still null.
                endPoint = (Listening_IP_In, Port_In);
                try
                {
                    socket = new OSCSocket(new IPEndPoint(OSCSocket.ParseAddress(Listening_IP_In), Port_In));
                    socket.Received += OnReceived;
                }
                catch (System.Net.Sockets.SocketException)
                {
                    socket = null;
                }
            }

            Spread<Spread<string>> rows;
            lock (preview)
            {
                // Turning preview off also clears the dictionary, so Data_Preview_Out is empty
                // while preview is disabled.
                if (Reset_Data_Preview_In || !Enable_Data_Preview_In)
                    preview.Clear();
                // Sorted by ordinal string order when requested; otherwise the dictionary's own
                // enumeration order is used.
                var keys = Sort_Data_Preview_In ? preview.Keys.OrderBy(k => k, StringComparer.Ordinal) : (IEnumerable<string>)preview.Keys;
                // The rows are materialized inside the lock so that a concurrent receive cannot
                // change the dictionary during enumeration.
                rows = keys.Select(k => preview[k]).ToSpread();
            }
            Data_Out = data;
            Data_Preview_Out = rows;
            Is_Open_Out = socket != null;
            return this;
        }

        void OnReceived(IPEndPoint remote, List<(string Address, string TypeTags, byte[] Arguments)> messages)
        {
            var context = __GetContext__();
            var spread = messages.Select(m => OSCMessage_R.Create(context, m.Address, m.TypeTags, m.Arguments.ToSpread())).ToSpread();
            // Uses the flag from the last Update.
            if (enablePreview)
            {
                lock (preview)
                {
                    foreach (var m in spread)
                        preview[m.Address] = new[] { m.Address, m.TypeTags, DescribeArguments(m) }.ToSpread();
                }
            }
            // Pushed after the preview update, whether or not preview is on.
            data.OnNext(spread);
        }

        /// <summary>
        /// Decodes the arguments by calling _Operations_.DataToArgs, which returns one value as a
        /// string plus the next byte and tag indices. The loop stops once the tag index reaches the
        /// tag count, and the values are joined with single spaces.
        /// </summary>
        static string DescribeArguments(OSCMessage_R message)
        {
            var values = new List<string>();
            int byteIndex = 0;
            for (int tag = 0; tag < message.TypeTags.Length;)
            {
                _Operations_.DataToArgs(message.Arguments, byteIndex, message.TypeTags, tag, out string value, out byteIndex, out tag);
                values.Add(value);
            }
            return string.Join(" ", values);
        }

        void Close()
        {
            socket?.Dispose();
            socket = null;
        }

        /// <summary>
        /// The server is stateful, so __With__ returns the same instance.
        /// </summary>
        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values) => this;

        protected override object __ReadProperty__(string key) => null;

        /// <summary>
        /// Closes the socket first, then completes the data stream for its subscribers.
        /// </summary>
        public void Dispose()
        {
            Close();
            data.OnCompleted();
        }
    }
}
