// Written for the build from its callers (TUIOClient_P, Client._Operations_.UpdatePerProfile and
// the profile addresses there): receives TUIO bundles through the OSC server and turns each
// received packet into the list of all live cursors, objects and blobs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using VL.Core;
using VL.Lib.Collections;

namespace _VL_IO_TUIO_.IO.TUIO
{
    [Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "TUIOClient (Reactive)")]
    [VL.Core.CompilerServices.NameAttribute("TUIOClient (Reactive)")]
    public sealed class TUIOClient_Reactive_P : VL.Core.PatchedObject<TUIOClient_Reactive_P>, IDisposable
    {
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "OSCServer", IsManaged = true)]
        public _VL_IO_OSC_.IO.OSC.OSCServer_P OscServer;

        /// <summary>
        /// Client table that every packet is applied to. ReadPacket reads this field once per
        /// packet and threads the values returned by each Client.Update through a local variable.
        /// It does not write the result back here.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "Client", IsManaged = true)]
        public Client_C Client;

        /// <summary>
        /// Last stream handed out by the OSC server. It is compared by reference, so the packet
        /// pipeline is rebuilt only when the server returns a different stream object.
        /// </summary>
        IObservable<Spread<_VL_IO_OSC_.IO.OSC.OSCMessage_R>> data;
        /// <summary>
        /// Observable given to the Output pin. It starts as an empty sequence, so Output is never
        /// null, even if the server has not yet produced a stream.
        /// </summary>
        IObservable<Spread<ITuio_I>> messages = Observable.Empty<Spread<ITuio_I>>();

        /// <summary>
        /// Builds the node and gives each managed child its own sub-context of this node's context.
        /// Later Update calls then replace those children with the values their own Update methods
        /// return.
        /// </summary>
        [VL.Core.CompilerServices.CreateNewAttribute]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static TUIOClient_Reactive_P Create([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] NodeContext Node_Context)
        {
            Node_Context = Node_Context.WithDefinitionId("AZ908mWZ2z6L9D48TsQ9JW", "TUIOClient (Reactive)");
            var instance = new TUIOClient_Reactive_P(Node_Context, PatchedObject.NewIdentity());
            instance.OscServer = _VL_IO_OSC_.IO.OSC.OSCServer_P.Create(Node_Context.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "OSCServer"));
            instance.Client = Client_C.Create(Node_Context.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "Client"));
            return instance;
        }

        /// <summary>
        /// Builds a fresh instance on the root context with default children. Unlike the cursor
        /// records, nothing is cached, so every call returns a new object.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static TUIOClient_Reactive_P CreateDefault()
        {
            var instance = new TUIOClient_Reactive_P(NodeContext.CurrentRoot.WithDefinitionId("AZ908mWZ2z6L9D48TsQ9JW", "TUIOClient (Reactive)"), PatchedObject.NewIdentity());
            instance.OscServer = _VL_IO_OSC_.IO.OSC.OSCServer_P.CreateDefault();
            instance.Client = Client_C.CreateDefault();
            return instance;
        }

        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public TUIOClient_Reactive_P Update(
            [VL.Core.Import.PinAttribute(Name = "Listening IP")] string Listening_IP_In,
            [VL.AppServices.CompilerServices.SerializedDefaultValueAttribute("3333", false)] [VL.Core.Import.PinAttribute(Name = "Port")] int Port_In,
            [VL.Core.Import.PinAttribute(Name = "Enable Data Preview")] bool Enable_Data_Preview_In,
            [VL.Core.Import.PinAttribute(Name = "Sort Data Preview")] bool Sort_Data_Preview_In,
            [VL.Core.Import.PinAttribute(Name = "Reset Data Preview")] bool Reset_Data_Preview_In,
            [VL.AppServices.CompilerServices.SerializedDefaultValueAttribute("True", false)] [VL.Core.Import.PinAttribute(Name = "Enabled")] bool Enabled_In,
            [VL.Core.Import.PinAttribute(Name = "Output")] out IObservable<Spread<ITuio_I>> Output_Out,
            [VL.Core.Import.PinAttribute(Name = "Data Preview")] out Spread<Spread<string>> Data_Preview_Out,
            [VL.Core.Import.PinAttribute(Name = "Is Open")] out bool Is_Open_Out)
        {
            // The server is updated on every call, whether or not the stream changes. Data Preview
            // and Is Open therefore come straight from it each frame.
            OscServer = OscServer.Update(Listening_IP_In, Port_In, Enable_Data_Preview_In, Sort_Data_Preview_In, Reset_Data_Preview_In, Enabled_In, out var dataStream, out Data_Preview_Out, out Is_Open_Out);
            // On the first call data is still null. Any non-null stream differs from it by
            // reference and triggers the build. If the server keeps returning the same stream
            // object, later calls reuse the existing pipeline unchanged.
            if (!ReferenceEquals(dataStream, data))
            {
                data = dataStream;
                // Publish().RefCount() shares one upstream subscription among all subscribers of
                // Output. ReadPacket then runs once per packet however many nodes listen, and the
                // upstream subscription ends when the last subscriber leaves.
                messages = dataStream.Select(ReadPacket).Publish().RefCount();
            }
            Output_Out = messages;
            return this;
        }

        /// <summary>
        /// Applies one packet (typically a bundle: source, alive, set..., fseq) message by message
        /// to the client's table and returns all live items.
        /// </summary>
        Spread<ITuio_I> ReadPacket(Spread<_VL_IO_OSC_.IO.OSC.OSCMessage_R> packet)
        {
            var client = Client;
            // Messages are applied in packet order, each to the client returned by the previous
            // step. A bundle holding source, alive, set and fseq messages is handled as four
            // successive updates.
            foreach (var message in packet)
                client = client.Update(message);
            // The spread returned is whatever GetElements yields after the last message of this
            // packet. An empty packet skips the loop and returns the elements of the stored client
            // as it is.
            client.GetElements(out var elements);
            return elements;
        }

        public TUIOClient_Reactive_P() : base()
        {
        }

        public TUIOClient_Reactive_P(NodeContext context, uint identity) : base(context, identity)
        {
        }

        /// <summary>
        /// The copy shares the same server, client and observable references, so both instances
        /// feed from one pipeline.
        /// </summary>
        public TUIOClient_Reactive_P(TUIOClient_Reactive_P other) : base(other)
        {
            OscServer = other.OscServer;
            data = other.data;
            messages = other.messages;
            Client = other.Client;
        }

        /// <summary>
        /// Values are ignored and the same instance is returned, so property changes through this
        /// path never produce a copy.
        /// </summary>
        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values) => this;

        /// <summary>
        /// Only "OscServer" can be read by key. "Client" and every other key yield null.
        /// </summary>
        protected override object __ReadProperty__(string key) => key == "OscServer" ? OscServer : null;

        /// <summary>
        /// The client is disposed before the server, and each call is shielded separately.
        /// </summary>
        public void Dispose()
        {
            VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(Client);
            VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(OscServer);
        }
    }
}
