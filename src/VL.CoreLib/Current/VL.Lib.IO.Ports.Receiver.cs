/*
 * Turns a serial port provider into an observable stream of byte chunks. Update starts a
 * long-running read loop for a new provider after cancelling the old loop. Each pass takes a
 * handle, reads what is waiting and pushes a copy through the subject. Dispose cancels the loop
 * and completes the stream.
 */
using System;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;

namespace VL.Lib.IO.Ports
{
    /// <summary>
    /// Reads what arrives on the serial port of the provider and pushes it as byte chunks (on a
    /// reading thread of its own; it polls, as Mono's serial port raises no data events).
    /// </summary>
    public sealed class Receiver : IDisposable
    {
        readonly Subject<Spread<byte>> data = new Subject<Spread<byte>>();
        IResourceProvider<System.IO.Ports.SerialPort> provider;
        CancellationTokenSource reading;

        public IObservable<Spread<byte>> Data => data;

        public Receiver Update(IResourceProvider<System.IO.Ports.SerialPort> Port)
        {
            // Compared by reference, so passing the same provider on each update keeps the running
            // loop.
            if (Port != provider)
            {
                Stop();
                provider = Port;
                if (Port != null)
                {
                    // Each loop gets its own token source, so a later provider change cancels only
                    // that loop.
                    var cancel = reading = new CancellationTokenSource();
                    Task.Factory.StartNew(() => Read(Port, cancel.Token), TaskCreationOptions.LongRunning);
                }
            }
            return this;
        }

        void Read(IResourceProvider<System.IO.Ports.SerialPort> port, CancellationToken token)
        {
            var buffer = new byte[4096];
            while (!token.IsCancellationRequested)
            {
                var count = 0;
                try
                {
                    using (var handle = port.GetHandle())
                    {
                        var serialPort = handle.Resource;
                        // Reads only the bytes already waiting, capped at the 4096-byte buffer, so
                        // Read does not block; e.g. 6000 waiting bytes arrive as a chunk of 4096
                        // and then one of 1904.
                        if (serialPort != null && serialPort.IsOpen && serialPort.BytesToRead > 0)
                            count = serialPort.Read(buffer, 0, Math.Min(buffer.Length, serialPort.BytesToRead));
                    }
                }
                catch (Exception)
                {
                    // The port closed while reading: nothing this time.
                }
                if (count > 0)
                {
                    // Copied out because the buffer is reused on the next pass.
                    var chunk = new byte[count];
                    Array.Copy(buffer, chunk, count);
                    data.OnNext(chunk.ToSpread());
                }
                else
                    Thread.Sleep(2);
            }
        }

        void Stop()
        {
            reading?.Cancel();
            reading = null;
        }

        public void Dispose()
        {
            Stop();
            data.OnCompleted();
        }
    }
}
