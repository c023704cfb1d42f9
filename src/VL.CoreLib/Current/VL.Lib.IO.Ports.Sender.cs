/*
 * Forwards byte chunks from an observable to a serial port. Update resubscribes whenever the
 * provider or the observable changes. For each chunk it takes a port handle, copies the bytes into
 * an array and writes them if the port is open.
 */
using System;
using VL.Core;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;

namespace VL.Lib.IO.Ports
{
    /// <summary>
    /// Writes each byte chunk of the observable to the serial port of the provider (dropped while
    /// the port is closed).
    /// </summary>
    public sealed class Sender : IDisposable
    {
        IResourceProvider<System.IO.Ports.SerialPort> provider;
        IObservable<Spread<byte>> data;
        IDisposable subscription;

        public Sender(NodeContext nodeContext)
        {
        }

        public Sender Update(IResourceProvider<System.IO.Ports.SerialPort> Port, IObservable<Spread<byte>> Data)
        {
            if (Port != provider || Data != data)
            {
                subscription?.Dispose();
                provider = Port;
                data = Data;
                // With no port or no data there is no subscription, so nothing is written until
                // both are set.
                subscription = Port != null && Data != null ? Data.Subscribe(bytes => Write(Port, bytes)) : null;
            }
            return this;
        }

        static void Write(IResourceProvider<System.IO.Ports.SerialPort> port, Spread<byte> bytes)
        {
            // Null or empty chunks return before a handle is taken.
            if (bytes == null || bytes.Count == 0)
                return;
            using (var handle = port.GetHandle())
            {
                var serialPort = handle.Resource;
                if (serialPort != null && serialPort.IsOpen)
                {
                    var buffer = new byte[bytes.Count];
                    for (int i = 0; i < buffer.Length; i++)
                        buffer[i] = bytes[i];
                    serialPort.Write(buffer, 0, buffer.Length);
                }
            }
        }

        public void Dispose()
        {
            // Ends only the subscription and leaves the port itself as it is.
            subscription?.Dispose();
            subscription = null;
        }
    }
}
