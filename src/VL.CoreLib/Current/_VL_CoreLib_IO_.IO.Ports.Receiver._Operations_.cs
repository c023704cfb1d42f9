/*
 * Wraps the serial port Receiver in out-form nodes. Create_H makes it, Update_H hands it the port
 * resource, and Data_H exposes its byte stream while passing the same Receiver on.
 */
using System;
using VL.Core;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;

namespace _VL_CoreLib_IO_.IO.Ports.Receiver
{
    // Current-generation operations of the serial port Receiver (out-form, "_H" = the node's state handed in and out).
    public static partial class _Operations_
    {
        public static void Create_H(NodeContext Node_Context, out VL.Lib.IO.Ports.Receiver Output) => Output = new VL.Lib.IO.Ports.Receiver();

        /// <summary>
        /// A null state gets a new Receiver before Update, so this node also works without
        /// Create_H.
        /// </summary>
        public static void Update_H(VL.Lib.IO.Ports.Receiver Input, IResourceProvider<System.IO.Ports.SerialPort> Port, out VL.Lib.IO.Ports.Receiver Output)
            => Output = (Input ?? new VL.Lib.IO.Ports.Receiver()).Update(Port);

        public static void Data_H(VL.Lib.IO.Ports.Receiver Input, out VL.Lib.IO.Ports.Receiver Output, out IObservable<Spread<byte>> Data)
        {
            Output = Input;
            Data = Input.Data;
        }
    }
}
