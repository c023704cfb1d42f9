using System.Collections.Generic;
using VL.Lib.Collections;

namespace VL.Lib.IO.Ports
{
    /// <summary>
    /// The name of a serial port (an entry of <see cref="ComPortDefinition"/>: the ports of this
    /// machine); any other name, e.g. a pseudo-terminal's path, is taken as it is.
    /// </summary>
    [System.Serializable]
    public sealed class ComPort : DynamicEnumBase<ComPort, ComPortDefinition>
    {
        public ComPort(string value) : base(value)
        {
        }

        public static ComPort CreateDefault() => CreateDefaultBase();
    }

    public sealed class ComPortDefinition : DynamicEnumDefinitionBase<ComPortDefinition>
    {
        protected override IEnumerable<string> GetEntries() => System.IO.Ports.SerialPort.GetPortNames();
    }
}
