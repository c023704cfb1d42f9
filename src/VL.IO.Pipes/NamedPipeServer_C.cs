/*
 * Hosts one end of a named pipe that is polled once per frame. Update compares its inputs with the
 * last ones, and on any change or once a client has gone it disposes the stream and reader. It
 * then opens a new single-instance server stream that waits for a client without blocking. When
 * that wait has succeeded and the stream reports a client, it starts a PipeReader_C once on the
 * stream, which pushes received bytes into Data and errors into Exception. Those two subjects are
 * made once and outlive every reopen, so subscribers stay attached across clients.
 */
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using VL.AppServices.CompilerServices;
using VL.Core;
using VL.Core.Import;
using VL.Lib.Collections;
using VL.Model;

namespace _VL_IO_Pipes_.IO.Pipes
{
    /// <summary>
    /// The server side of NamedPipeClient: waits for one client on the named pipe and reads what it
    /// sends through a PipeReader, as the client node does. When the client goes away, the pipe is
    /// opened again for the next one. On Mono only the byte transmission mode exists.
    /// </summary>
    [Serializable]
    [Element(DocumentId = "L3EMmzJBycQLG1OUIr10yA", Name = "NamedPipeServer")]
    [VL.Core.CompilerServices.Name("NamedPipeServer")]
    public sealed class NamedPipeServer_C : PatchedObject<NamedPipeServer_C>, IDisposable
    {
        /// <summary>
        /// Null while disabled, while the name is blank, or after building the stream threw; each
        /// use in Update and Close guards for that.
        /// </summary>
        public NamedPipeServerStream Server;
        /// <summary>
        /// Update starts a reader only while this one's Pipe is null; Close swaps in a fresh
        /// default reader so that check works again for the next connection.
        /// </summary>
        public PipeReader_C PipeReader;
        /// <summary>
        /// Shared by every connection: each new reader is handed this same subject, so subscribers
        /// receive the data of successive clients on one stream.
        /// </summary>
        public Subject<SpreadBuilder<byte>> Data;
        public Subject<Exception> Exception;
        /// <summary>
        /// The client wait of the current Server; it is read only after a non-null check on Server,
        /// so a task left over from a closed stream is never consulted.
        /// </summary>
        Task waitForConnection;
        /// <summary>
        /// Set when starting a reader threw, so Update does not retry and report the same error
        /// every frame; only Close clears it, that is, a new stream.
        /// </summary>
        bool readerFailed;
        (string Pipe_Name, PipeDirection Direction, int Buffer_Size, bool Enabled) inputs;

        [VL.Core.CompilerServices.CreateNew]
        [return: Pin(IsState = true)]
        public static NamedPipeServer_C Create([Pin(Name = "Node Context", Visibility = PinVisibility.Hidden)] NodeContext Node_Context)
        {
            // Both factories run __CreateDefault__, so Data, Exception and a default reader exist
            // before the first Update.
            return new NamedPipeServer_C(Node_Context.WithDefinitionId("L3EMmzJBycQLG1OUIr10yA", "NamedPipeServer"), PatchedObject.NewIdentity()).__CreateDefault__();
        }

        [VL.Core.CompilerServices.CreateDefault]
        [return: Pin(IsState = true)]
        public static NamedPipeServer_C CreateDefault()
        {
            return new NamedPipeServer_C(NodeContext.CurrentRoot.WithDefinitionId("L3EMmzJBycQLG1OUIr10yA", "NamedPipeServer"), PatchedObject.NewIdentity()).__CreateDefault__();
        }

        NamedPipeServer_C __CreateDefault__()
        {
            Data = new Subject<SpreadBuilder<byte>>();
            Exception = new Subject<Exception>();
            PipeReader = PipeReader_C.CreateDefault();
            return this;
        }

        [return: Pin(IsState = true)]
        public NamedPipeServer_C Update(
            [SerializedDefaultValue("MyPipe", false)] [Pin(Name = "Pipe Name")] string Pipe_Name_In,
            [SerializedDefaultValue("InOut", false)] [Pin(Name = "Direction", Visibility = PinVisibility.Optional)] PipeDirection Direction_In,
            [SerializedDefaultValue("512", false)] [Pin(Name = "Buffer Size", Visibility = PinVisibility.Optional)] int Buffer_Size_In,
            [SerializedDefaultValue("False", false)] [Pin(Name = "Enabled")] bool Enabled_In,
            [Pin(Name = "PipeStream")] out NamedPipeServerStream PipeStream_Out,
            [Pin(Name = "Data")] out Subject<SpreadBuilder<byte>> Data_Out,
            [Pin(Name = "Exception")] out IObservable<Exception> Exception_Out,
            [Pin(Name = "Is Connected")] out bool Is_Connected_Out)
        {
            var newInputs = (Pipe_Name_In, Direction_In, Buffer_Size_In, Enabled_In);
            // A change of any input closes the pipe; a client that went away frees it for the next.
            var clientLeft = Server != null && waitForConnection.IsCompleted && !Server.IsConnected;
            // The stored tuple starts at its defaults, including a direction value of 0 that is
            // none of In, Out or InOut, so the first call with a named direction takes this
            // branch. Example: Enabled goes from True to False; the tuples differ, Close runs, no
            // stream is made, and Is Connected turns false.
            if (!newInputs.Equals(inputs) || clientLeft)
            {
                inputs = newInputs;
                Close();
                if (Enabled_In && !string.IsNullOrWhiteSpace(Pipe_Name_In))
                {
                    try
                    {
                        // Allows one server instance for the name, so a second server on the same
                        // name cannot be created while this stream exists; the asynchronous option
                        // lets the wait and the reader use overlapped I/O.
                        Server = new NamedPipeServerStream(Pipe_Name_In, Direction_In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                        // Not awaited: Update polls the task on later calls, so a frame never
                        // blocks waiting for a client.
                        waitForConnection = Server.WaitForConnectionAsync();
                        // Only a faulted wait is reported, unwrapped from its AggregateException;
                        // a faulted wait also makes clientLeft true on the next call, which
                        // reopens the stream.
                        waitForConnection.ContinueWith(t => Exception.OnNext(t.Exception.GetBaseException()), TaskContinuationOptions.OnlyOnFaulted);
                    }
                    catch (Exception e)
                    {
                        // Unlike a failed wait, a throwing constructor is not retried on later
                        // frames, because clientLeft needs a non-null Server; the next input
                        // change tries again.
                        Server = null;
                        Exception.OnNext(e);
                    }
                }
            }

            // Needs the wait to have run to completion, so a faulted or cancelled wait never reads
            // as connected.
            var isConnected = Server != null && waitForConnection.Status == TaskStatus.RanToCompletion && Server.IsConnected;
            // Reading starts once a client is there, when the pipe may be read from.
            // A reader the platform refuses (Mono has no message read mode) is reported on Exception.
            if (isConnected && PipeReader.Pipe is null && Direction_In != PipeDirection.Out && !readerFailed)
            {
                try
                {
                    // The reader gets its own sub-context under this node, the stream and Buffer
                    // Size. A Buffer Size change reopens everything through the input check, so a
                    // running reader never sees a new size.
                    PipeReader = PipeReader_C.Create(Context.CreateSubContext("L3EMmzJBycQLG1OUIr10yA", "NamedPipeServerReader"), Server, Buffer_Size_In).StartReading(Data, Exception);
                }
                catch (Exception e)
                {
                    readerFailed = true;
                    Exception.OnNext(e);
                }
            }

            PipeStream_Out = Server;
            Data_Out = Data;
            Exception_Out = Exception;
            Is_Connected_Out = isConnected;
            return this;
        }

        /// <summary>
        /// Disposes the reader before the stream it reads from, then returns the node to its
        /// not-connected state; every step tolerates a null Server.
        /// </summary>
        void Close()
        {
            ((IDisposable)PipeReader)?.Dispose();
            PipeReader = PipeReader_C.CreateDefault();
            readerFailed = false;
            Server?.Dispose();
            Server = null;
        }

        /// <summary>
        /// Goes through the same Close as an input change.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        public NamedPipeServer_C()
        {
        }

        public NamedPipeServer_C(NodeContext context, uint identity) : base(context, identity)
        {
        }

        /// <summary>
        /// The node exposes no settable properties: __With__ returns this instance and
        /// __ReadProperty__ returns null for every key.
        /// </summary>
        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values) => this;

        protected override object __ReadProperty__(string key) => null;
    }
}
