// Written for the build from its callers (the adaptive lookup's CreateDefault, the older
// client's CursorClient/ObjectClient/BlobClient with Update(message) and GetElements, and
// Client._Operations_.UpdatePerProfile): the table of live TUIO items of one receiver.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Lib.Collections;

namespace _VL_IO_TUIO_.IO.TUIO
{
    [Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "Client")]
    [VL.Core.CompilerServices.NameAttribute("Client")]
    public sealed class Client_C : VL.Core.PatchedObject<Client_C>, IDisposable
    {
        public static string SetCommand = "set";
        public static string AliveCommand = "alive";
        public static string SourceCommand = "source";

        /// <summary>
        /// The live items per profile address and source, keyed by session id.
        /// </summary>
        readonly Dictionary<(string Address, string Source), ImmutableDictionary<int, ITuio_I>> tables = new Dictionary<(string, string), ImmutableDictionary<int, ITuio_I>>();

        /// <summary>
        /// The source named by the last "source" message; the items set after it carry it.
        /// </summary>
        public string Source = "";

        [VL.Core.CompilerServices.CreateNewAttribute]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static Client_C Create([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] NodeContext Node_Context)
            => new Client_C(Node_Context.WithDefinitionId("AZ908mWZ2z6L9D48TsQ9JW", "Client"), PatchedObject.NewIdentity());

        [VL.Core.CompilerServices.CreateDefaultAttribute]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static Client_C CreateDefault()
            => new Client_C(NodeContext.CurrentRoot.WithDefinitionId("AZ908mWZ2z6L9D48TsQ9JW", "Client"), PatchedObject.NewIdentity());

        /// <summary>
        /// Applies one message of a profile: "source" names the sender, "alive" ends the sessions
        /// it does not list, "set" adds or replaces one item. Other commands (fseq) change nothing.
        /// </summary>
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public Client_C Update([VL.Core.Import.PinAttribute(Name = "Message")] _VL_IO_OSC_.IO.OSC.OSCMessage_R Message_In)
        {
            Message_In.Split(out var address, out var typeTags, out var arguments);
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(arguments, 0, typeTags, 0, out string command, out var byteIndex, out var typeTagIndex);
            if (command == SourceCommand)
            {
                _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(arguments, byteIndex, typeTags, typeTagIndex, out Source, out _, out _);
                return this;
            }
            var key = (address, Source);
            if (!tables.TryGetValue(key, out var table))
                table = ImmutableDictionary<int, ITuio_I>.Empty;
            if (command == AliveCommand)
            {
                var alive = new HashSet<int>();
                while (typeTagIndex < typeTags.Length)
                {
                    _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(arguments, byteIndex, typeTags, typeTagIndex, out int id, out byteIndex, out typeTagIndex);
                    alive.Add(id);
                }
                table = table.RemoveRange(table.Keys.Where(id => !alive.Contains(id)).ToList());
            }
            else if (command == SetCommand)
            {
                Client._Operations_.UpdatePerProfile(address, table, Source, typeTags, arguments, out table);
            }
            tables[key] = table;
            return this;
        }

        /// <summary>
        /// All live items, in profile, source and session order.
        /// </summary>
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public Client_C GetElements([VL.Core.Import.PinAttribute(Name = "Elements")] out Spread<ITuio_I> Elements_Out)
        {
            Elements_Out = tables.OrderBy(t => t.Key.Address, StringComparer.Ordinal).ThenBy(t => t.Key.Source, StringComparer.Ordinal)
                .SelectMany(t => t.Value.OrderBy(p => p.Key).Select(p => p.Value)).ToSpread();
            return this;
        }

        public Client_C() : base()
        {
        }

        public Client_C(NodeContext context, uint identity) : base(context, identity)
        {
        }

        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values) => this;

        protected override object __ReadProperty__(string key) => key == nameof(Source) ? Source : null;

        public void Dispose()
        {
        }
    }
}
