/*
 * Owns one serial port node and drives it on each Update with line settings taken from static
 * fields. Update passes the stored port and those settings to the serial port Update operation,
 * then queries whether the returned port is open. It reports the resource provider and that flag.
 * The port is created once in __Create__ and held in Port. In an immutable context a changed port
 * produces a copy of this node rather than a mutation.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using VL.AppServices;
using VL.Core;
using VL.Lib.Basics.Resources;
using VL.Lib.IO.Ports;
using SerialPort = VL.Lib.IO.Ports.SerialPort;
using SerialPortOperations = _VL_CoreLib_IO_.IO.Ports.SerialPort._Operations_;


#pragma warning disable IDE1006 // Naming Styles
namespace _VL_IO_Firmata_.IO.Firmata.Helper
{
    [Serializable]
    public sealed class PortProvider : PatchedObject, IDisposable
    {
        /// <summary>
        /// These settings are static, so a change here affects every PortProvider on its next
        /// Update; by default they are 57600 baud, 8 data bits, one stop bit, no parity and no
        /// handshake.
        /// </summary>
        public static int BaudRate = 57_600;
        public static int DataBits = 8;
        public static StopBits StopBitsSetting = StopBits.One;
        public static Parity ParitySetting = Parity.None;
        public static Handshake HandshakeSetting = Handshake.None;
        public static bool DtrEnable = false;
        public static bool RtsEnable = false;

        /// <summary>
        /// Null after CreateDefault; set by __Create__ and replaced by Update or __WITH__.
        /// </summary>
        public SerialPort Port;

        public static PortProvider Create(NodeContext Node_Context)
        {
            var node = new PortProvider(Node_Context, PatchedObject.NewIdentity());
            return node.__Create__(Node_Context);
        }

        public static PortProvider CreateDefault()
        {
            var node = new PortProvider(NodeContext.Default, PatchedObject.NewIdentity());
            return node.__CreateDefault__();
        }

        public PortProvider Update(
            ComPort Port_Name_In,
            bool Dtr_Enable_In,
            bool Open_In,
            out IResourceProvider<System.IO.Ports.SerialPort> Output_Out,
            out bool Is_Open_Out)
        {
            // The port returned here, not the stored Port, is what the open check and the stored
            // state use.
            SerialPortOperations.Update_H(Port
                , Port_Name_In
                , BaudRate
                , DataBits
                , StopBitsSetting
                , ParitySetting
                , HandshakeSetting
                , Dtr_Enable_In
                , DtrEnable
                , RtsEnable
                , Open_In
                , out var port, out var res);


            // The open flag is read after the update, from the port that the update returned.
            SerialPortOperations.IsOpen_H(port, out var port1, out var check);



            Output_Out = res;
            Is_Open_Out = check;

            // The same node is returned when the operation handed back the same port instance, so
            // a port instance that stays the same causes no copies.
            if (__GetContext__().IsImmutable)
            {
                if (EqualityComparer<SerialPort>.Default.Equals(port1, Port))
                    return this;

                var copy = new PortProvider(this);
                copy.Port = port1;
                return copy;
            }

            Port = port1;
            return this;
        }

        public PortProvider __Create__(NodeContext Node_Context)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            SerialPortOperations.Create_H(
                Node_Context.CreateSubContext("VP7aKTwG3SbLh5H5AzSmkc", "NVKi5rVPoU4T3huaOEW23H", 398605u),
                out var port);
            Port = port;
            return this;
        }

        public PortProvider __CreateDefault__()
        {
            // A default instance has no port, so its first Update passes null as the port to the
            // serial port operation.
            Port = null;
            return this;
        }

        public void Dispose()
        {
            CompilationHelper.ShieldedDisposeForManagedFields(Port);
        }

        void IDisposable.Dispose()
        {
            using (__GetServiceRegistry__().MakeCurrentIfNone())
            {
                Dispose();
            }
        }

        public PortProvider()
        {
        }

        public PortProvider(NodeContext context, uint identity) : base(context, identity)
        {
        }

        /// <summary>
        /// The copy shares the port instance; only Update or __WITH__ replaces it.
        /// </summary>
        public PortProvider(PortProvider other) : base(other)
        {
            Port = other.Port;
        }

        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
        {
            // Uses the value stored under this key when present, else the current Port, and
            // applies it through __WITH__.
            return __WITH__(CompilationHelper.GetValueOrExisting<SerialPort>(values, "__p_NVKi5rVPoU4T3huaOEW23H", ref Port));
        }

        internal PortProvider __WITH__(SerialPort port)
        {
            if (__GetContext__().IsImmutable)
            {
                if (EqualityComparer<SerialPort>.Default.Equals(port, Port))
                    return this;

                var copy = new PortProvider(this);
                copy.Port = port;
                return copy;
            }

            Port = port;
            return this;
        }
    }
}
#pragma warning restore IDE1006
