using System;
using VL.Core;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;

namespace _VL_CoreLib_IO_.IO.Ports.Sender
{
    // Current-generation operations of the serial port Sender (out-form, "_H" = the node's state handed in and out).
    public static partial class _Operations_
    {
        public static void Create_H(NodeContext Node_Context, out VL.Lib.IO.Ports.Sender Output) => Output = new VL.Lib.IO.Ports.Sender(Node_Context);

        public static void Update_H(VL.Lib.IO.Ports.Sender Input, IResourceProvider<System.IO.Ports.SerialPort> Port, IObservable<Spread<byte>> Data, out VL.Lib.IO.Ports.Sender Output)
            => Output = (Input ?? new VL.Lib.IO.Ports.Sender(NodeContext.Default)).Update(Port, Data);
    }
}
