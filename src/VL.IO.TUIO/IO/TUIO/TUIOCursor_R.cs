// Written for the build from its callers (TUIOClient_Reactive DataToArgs, the tracker nodes and
// ITuio): the 2D cursor (profile /tuio/2Dcur: set s x y X Y m) record, in the style of TUIOObject_R.
namespace _VL_IO_TUIO_.IO.TUIO {
    /// <summary>
    /// Immutable 2D cursor record. Its context is flagged immutable, SetSource and __WITH__ return
    /// copies rather than mutating, and Encode_ turns the stored fields into the bytes of one set
    /// message.
    /// </summary>
    [System.Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "TUIOCursor")]
    [VL.Core.CompilerServices.NameAttribute("TUIOCursor")]
    sealed public class TUIOCursor_R : VL.Core.PatchedObject<TUIOCursor_R>, _VL_IO_TUIO_.IO.TUIO.ITuio_I, VL.Core.IVLObject, System.IDisposable {
        /// <summary>
        /// Lazily filled cache, so every CreateDefault call after the first returns this same
        /// object.
        /// </summary>
        private static TUIOCursor_R __DEFAULT__;

        /// <summary>
        /// Handed out by GetSessionID and, beside the encoded bytes, by Encode_, so callers can key
        /// messages by session.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "Session ID")]
        public int Session_ID;
        /// <summary>
        /// Written as one Vector2 argument right after the session id when encoding.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "Position")]
        public Stride.Core.Mathematics.Vector2 Position;
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "Velocity")]
        public Stride.Core.Mathematics.Vector2 Velocity;
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "Acceleration")]
        public float Acceleration;
        /// <summary>
        /// Set to an empty string, never null, by both construction paths. It is changed only
        /// through SetSource or the With path, and Encode_ does not write it.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "Source")]
        public string Source;
        /// <summary>
        /// Serialization context reused by every Encode_ call. The copy constructor shares it, so a
        /// record and the copies made from it by SetSource or __WITH__ encode through one context
        /// object.
        /// </summary>
        public _VL_IO_OSC_.IO.OSC.SerializationContext_C __slot_Context;

        /// <summary>
        /// The address every encoded message is sent under, and the first argument that marks it
        /// as a state update.
        /// </summary>
        public static string Address = "/tuio/2Dcur";
        /// <summary>
        /// Both strings are static and writable, so assigning either one changes the messages of
        /// every 2D cursor encoded afterwards.
        /// </summary>
        public static string SetCommand = "set";

        /// <summary>
        /// Marks the context immutable with this definition id, then lets __Create__ fill the
        /// fields and make the serialization context.
        /// </summary>
        [VL.Core.CompilerServices.CreateNewAttribute]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static TUIOCursor_R Create(
            [VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = (VL.Model.PinVisibility)2)] VL.Core.NodeContext Node_Context,
            [VL.Core.Import.PinAttribute(Name = "Session ID")] int Session_ID_In,
            [VL.Core.Import.PinAttribute(Name = "Position")] Stride.Core.Mathematics.Vector2 Position_In,
            [VL.Core.Import.PinAttribute(Name = "Velocity")] Stride.Core.Mathematics.Vector2 Velocity_In,
            [VL.Core.Import.PinAttribute(Name = "Acceleration")] float Acceleration_In)
        {
            Node_Context = Node_Context.WithDefinitionId("AZ908mWZ2z6L9D48TsQ9JW", "TUIOCursor_R").WithIsImmutable(true);
            var @return = new TUIOCursor_R(Node_Context, VL.Core.PatchedObject.NewIdentity());
            return @return.__Create__(Node_Context, Session_ID_In, Position_In, Velocity_In, Acceleration_In);
        }

        /// <summary>
        /// The ??= builds the default record on the first call only. Its fields are zero, its
        /// Source is empty and it has a default context.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static TUIOCursor_R CreateDefault()
            => __DEFAULT__ ??= new TUIOCursor_R(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("AZ908mWZ2z6L9D48TsQ9JW", "TUIOCursor_R").WithIsImmutable(true), VL.Core.PatchedObject.NewIdentity()).__CreateDefault__();

        /// <summary>
        /// There is nothing to refresh in an immutable record, so the instance passes through
        /// unchanged.
        /// </summary>
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public TUIOCursor_R Update() => this;

        [VL.Core.CompilerServices.NameAttribute("Encode")]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public TUIOCursor_R Encode_(
            [VL.Core.Import.PinAttribute(Name = "Session ID")] out int Session_ID_Out,
            [VL.Core.Import.PinAttribute(Name = "Set Message")] out VL.Lib.Collections.Spread<byte> Set_Message_Out)
        {
            // Receivers read arguments by position, so the order here is the wire order.
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(__slot_Context.Clear().SetAddress(Address), SetCommand, out var context);
            // Each ArgsToData call takes the context from the previous one and returns the next.
            // Breaking this chain would drop arguments from the message.
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(context, Session_ID, out context);
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(context, Position, out context);
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(context, Velocity, out context);
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(context, Acceleration, out context);
            // The bytes reflect the whole message as built up through the chain, starting at
            // Clear.
            context.GetBytes(out var bytes);
            // The output is taken from the field, not from the bytes, so it always matches
            // Session_ID even if the encoding changes.
            Session_ID_Out = Session_ID;
            Set_Message_Out = bytes;
            return this;
        }

        /// <summary>
        /// Exposes all five fields, including Source, which Encode_ leaves out of the message.
        /// </summary>
        [return: VL.Core.Import.PinAttribute(Visibility = (VL.Model.PinVisibility)1, IsState = true)]
        public TUIOCursor_R Split(
            [VL.Core.Import.PinAttribute(Name = "Source")] out string Source_Out,
            [VL.Core.Import.PinAttribute(Name = "Session ID")] out int Session_ID_Out,
            [VL.Core.Import.PinAttribute(Name = "Position")] out Stride.Core.Mathematics.Vector2 Position_Out,
            [VL.Core.Import.PinAttribute(Name = "Velocity")] out Stride.Core.Mathematics.Vector2 Velocity_Out,
            [VL.Core.Import.PinAttribute(Name = "Acceleration")] out float Acceleration_Out)
        {
            Source_Out = Source;
            Session_ID_Out = Session_ID;
            Position_Out = Position;
            Velocity_Out = Velocity;
            Acceleration_Out = Acceleration;
            return this;
        }

        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public TUIOCursor_R GetSessionID([VL.Core.Import.PinAttribute(Name = "Session ID")] out int Session_ID_Out)
        {
            Session_ID_Out = Session_ID;
            return this;
        }

        /// <summary>
        /// The string != compares by value. Passing the current source returns this same record,
        /// while any other value, including null against "", yields a copy with only Source
        /// changed.
        /// </summary>
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public TUIOCursor_R SetSource([VL.Core.Import.PinAttribute(Name = "Source")] string Source_In)
            => Source_In != Source ? new TUIOCursor_R(this) { Source = Source_In } : this;

        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public TUIOCursor_R __Create__(VL.Core.NodeContext Node_Context, int Session_ID_In, Stride.Core.Mathematics.Vector2 Position_In, Stride.Core.Mathematics.Vector2 Velocity_In, float Acceleration_In)
        {
            // Throws InsufficientExecutionStackException before any field is set if the stack is
            // close to exhausted.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            Session_ID = Session_ID_In;
            Position = Position_In;
            Velocity = Velocity_In;
            Acceleration = Acceleration_In;
            // Each created record gets its own context under a "Context" sub-context, unlike
            // copies, which share their source's.
            __slot_Context = _VL_IO_OSC_.IO.OSC.SerializationContext_C.Create(Node_Context.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "Context"));
            Source = "";
            return this;
        }

        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public TUIOCursor_R __CreateDefault__()
        {
            // Zero session, zero vectors and zero acceleration, with the default serialization
            // context.
            Session_ID = 0;
            Position = default(Stride.Core.Mathematics.Vector2);
            Velocity = default(Stride.Core.Mathematics.Vector2);
            Acceleration = 0f;
            __slot_Context = _VL_IO_OSC_.IO.OSC.SerializationContext_C.CreateDefault();
            Source = "";
            return this;
        }

        /// <summary>
        /// Releases nothing; the shared serialization context is left to whoever else holds it.
        /// </summary>
        public void Dispose() {
        }

        void System.IDisposable.Dispose() {
            // Makes the record's app host current if none is, so Dispose runs with a host set.
            using var frame = __GetAppHost__().MakeCurrentIfNone();
            Dispose();
        }

        public TUIOCursor_R() : base() {
        }

        public TUIOCursor_R(VL.Core.NodeContext context, uint identity) : base(context, identity) {
        }

        /// <summary>
        /// Vector2 is a struct and is copied by value. The context and the Source string are shared
        /// by reference.
        /// </summary>
        public TUIOCursor_R(TUIOCursor_R other) : base(other) {
            Session_ID = other.Session_ID;
            Position = other.Position;
            Velocity = other.Velocity;
            Acceleration = other.Acceleration;
            __slot_Context = other.__slot_Context;
            Source = other.Source;
        }

        /// <summary>
        /// Each field goes through GetValueOrExisting with its key; the keys use the underscore
        /// spelling "Session_ID". __WITH__ then decides whether a copy is needed at all.
        /// </summary>
        protected sealed override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values)
            => __WITH__(VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Session_ID", ref Session_ID), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Position", ref Position), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Velocity", ref Velocity), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Acceleration", ref Acceleration), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Source", ref Source));

        /// <summary>
        /// If all five values equal the current ones, this instance is returned and nothing is
        /// allocated. If only Position differs, one copy is made with all five values assigned.
        /// Boxed float equality treats NaN as equal to NaN, so a NaN acceleration counts as
        /// unchanged.
        /// </summary>
        internal TUIOCursor_R __WITH__(int Session_ID, Stride.Core.Mathematics.Vector2 Position, Stride.Core.Mathematics.Vector2 Velocity, float Acceleration, string Source)
            => !object.Equals(Session_ID, this.Session_ID) || !object.Equals(Position, this.Position) || !object.Equals(Velocity, this.Velocity) || !object.Equals(Acceleration, this.Acceleration) || Source != this.Source ? new TUIOCursor_R(this) { Session_ID = Session_ID, Position = Position, Velocity = Velocity, Acceleration = Acceleration, Source = Source } : this;

        /// <summary>
        /// The keys match those in __With__. Value-type fields come back boxed, and an unknown key
        /// yields null.
        /// </summary>
        protected sealed override object __ReadProperty__(string key) {
            return key switch {
                "Session_ID" => Session_ID,
                "Position" => Position,
                "Velocity" => Velocity,
                "Acceleration" => Acceleration,
                "Source" => Source,
                _ => null
            };
        }

        /// <summary>
        /// Interface entry point. It makes the app host current if none is set, then returns this
        /// record as ITuio_I through Encode_.
        /// </summary>
        _VL_IO_TUIO_.IO.TUIO.ITuio_I _VL_IO_TUIO_.IO.TUIO.ITuio_I.Encode(out int Session_ID_Out, out VL.Lib.Collections.Spread<byte> Set_Message_Out) {
            using var frame = __GetAppHost__().MakeCurrentIfNone();
            return this.Encode_(out Session_ID_Out, out Set_Message_Out);
        }
    }
}
