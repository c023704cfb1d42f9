using System;
using System.IO.Ports;
using VL.Lib.Basics.Resources;

namespace VL.Lib.IO.Ports
{
    /// <summary>
    /// A serial port the node opens while enabled and reopens when a setting changes; readers and
    /// writers get it through the resource provider (a closed port gives no port: null).
    /// </summary>
    public sealed class SerialPort : IDisposable
    {
        System.IO.Ports.SerialPort port;
        string settings;

        public SerialPort()
        {
            Provider = ResourceProvider.New(() => port != null && port.IsOpen ? port : null);
        }

        /// <summary>The resource provider Update gives out.</summary>
        IResourceProvider<System.IO.Ports.SerialPort> Provider { get; }

        public bool IsOpen => port != null && port.IsOpen;

        public IResourceProvider<System.IO.Ports.SerialPort> Update(ComPort Port_Name, int Baud_Rate, int Data_Bits, StopBits Stop_Bits, Parity Parity, Handshake Handshake, bool Dtr_Enable, bool Rts_Enable, bool Discard_Null, bool Enabled)
        {
            var name = Port_Name?.Value ?? "";
            var current = string.Join("|", name, Baud_Rate, Data_Bits, Stop_Bits, Parity, Handshake, Dtr_Enable, Rts_Enable, Discard_Null);
            if (!Enabled || current != settings)
                Close();
            if (Enabled && port == null && name.Length > 0)
            {
                settings = current;
                port = new System.IO.Ports.SerialPort(name, Baud_Rate, Parity, Data_Bits, Stop_Bits)
                {
                    Handshake = Handshake,
                    DtrEnable = Dtr_Enable,
                    RtsEnable = Rts_Enable,
                };
                try
                {
                    // Mono has no DiscardNull (its setter throws): set only when asked for.
                    if (Discard_Null)
                        port.DiscardNull = true;
                    port.Open();
                }
                catch (Exception)
                {
                    // Not there or busy: stays closed (Is Open false) and is tried again when a
                    // setting changes or the node is enabled anew.
                }
            }
            return Provider;
        }

        void Close()
        {
            port?.Dispose();
            port = null;
            settings = null;
        }

        public void Dispose() => Close();
    }
}
