/*
 * Splits a received WebSocket message event into its parts. The sending client's IP-port string
 * and Guid come from Input.Client, and the message type and data come from the event itself. The
 * node keeps no state and only copies these values to its four outputs.
 */
using System;
using System.Net.WebSockets;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Reactive.Subjects;
using VL.AppServices.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using WatsonWebsocket;

#nullable enable
namespace _VL_IO_WebSocket_.IO.WebSocket.WSMessage
{
    public static class _Operations_
    {
        #region Nodes
        [Element(DocumentId = "Q3MKfK04xKfPYa5St0vmZn", PersistentId = "TNQdjIpRjm9P5LS4TSlzMI", Name = "Split")]
        [ShowCategory(true)]
        public static void Split(
            [Pin(Name = "Input", IsState = true)] MessageReceivedEventArgs Input_In,
            [Pin(Name = "Ip Port")] out string Ip_Port_Out,
            [Pin(Name = "Guid")] out Guid Guid_Out,
            [Pin(Name = "Message Type")] out WebSocketMessageType Message_Type_Out,
            [Pin(Name = "Data")] out ArraySegment<byte> Data_Out
        )
        {
            var Input = Input_In;

            // Input and its Client are read with no null check, so both must be non-null.
            var Clients_Data = Input.Data;
            var Clients = Input.Client;
            var Clients_MessageType = Input.MessageType;
            var Clients_IpPort = Clients.IpPort;
            var Clients_Guid = Clients.Guid;

            var _Ip_Port = Clients_IpPort;
            var _Guid = Clients_Guid;
            var _Message_Type = Clients_MessageType;
            var _Data = Clients_Data;


            Ip_Port_Out = _Ip_Port;
            Guid_Out = _Guid;
            Message_Type_Out = _Message_Type;
            // ArraySegment is a view over the event's byte array, so assigning it copies the
            // segment struct, not the bytes.
            Data_Out = _Data;
        }

        #endregion Nodes
    }
}

#nullable disable
