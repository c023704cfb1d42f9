// Written for the build from its callers (TUIOClient_Reactive DataToArgs, the tracker nodes and
// ITuio): the 3D blob (profile /tuio/3Dblb: set s x y z a b c w h d f X Y Z A B C m r) record, in the style of TUIOObject_R.
namespace _VL_IO_TUIO_.IO.TUIO {
    /// <summary>
    /// Immutable value of one 3D blob. The creation paths mark its node context immutable, and
    /// __WITH__ and SetSource return a copy when a field differs and this instance otherwise.
    /// Encode_ writes the fields as one OSC "set" message under Address, Split hands them all back,
    /// and the explicit ITuio_I.Encode lets a client handle it like the other profile records.
    /// </summary>
    [System.Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "TUIOBlob (3D)")]
    [VL.Core.CompilerServices.NameAttribute("TUIOBlob (3D)")]
    sealed public class TUIOBlob__3D_R : VL.Core.PatchedObject<TUIOBlob__3D_R>, _VL_IO_TUIO_.IO.TUIO.ITuio_I, VL.Core.IVLObject, System.IDisposable {
        /// <summary>
        /// Filled by CreateDefault on first use and then returned to every caller, so all defaults
        /// are one shared instance.
        /// </summary>
        private static TUIOBlob__3D_R __DEFAULT__;

        /// <summary>
        /// Encode_ and GetSessionID return it next to the message.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "Session ID")]
        public int Session_ID;
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "Position")]
        public Stride.Core.Mathematics.Vector3 Position;
        /// <summary>
        /// Split and __ReadProperty__ return the stored value unconverted; only Encode_ scales it,
        /// so reading a blob and encoding it again applies the scale once.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "Angle")]
        public Stride.Core.Mathematics.Vector3 Angle;
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "Size")]
        public Stride.Core.Mathematics.Vector3 Size;
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "Volume")]
        public float Volume;
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "Velocity")]
        public Stride.Core.Mathematics.Vector3 Velocity;
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "Angle Velocity")]
        public Stride.Core.Mathematics.Vector3 Angle_Velocity;
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "Acceleration")]
        public float Acceleration;
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "Angle Acceleration")]
        public float Angle_Acceleration;
        /// <summary>
        /// Not part of the wire message; both creation paths set it to "", and SetSource or
        /// __WITH__ give a copy another value.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "Source")]
        public string Source;
        /// <summary>
        /// Reused by every Encode_ call, which clears it first; the copy constructor assigns it
        /// from the original, so copies encode through the same field value.
        /// </summary>
        public _VL_IO_OSC_.IO.OSC.SerializationContext_C __slot_Context;

        /// <summary>
        /// The address every encoded message is sent under, and the first argument that marks it
        /// as a state update.
        /// </summary>
        public static string Address = "/tuio/3Dblb";
        public static string SetCommand = "set";

        /// <summary>
        /// Builds a blob from pin values: the context is tagged with this type's definition and
        /// marked immutable before construction, and __Create__ then fills the fields.
        /// </summary>
        [VL.Core.CompilerServices.CreateNewAttribute]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static TUIOBlob__3D_R Create(
            [VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = (VL.Model.PinVisibility)2)] VL.Core.NodeContext Node_Context,
            [VL.Core.Import.PinAttribute(Name = "Session ID")] int Session_ID_In,
            [VL.Core.Import.PinAttribute(Name = "Position")] Stride.Core.Mathematics.Vector3 Position_In,
            [VL.Core.Import.PinAttribute(Name = "Angle")] Stride.Core.Mathematics.Vector3 Angle_In,
            [VL.Core.Import.PinAttribute(Name = "Size")] Stride.Core.Mathematics.Vector3 Size_In,
            [VL.Core.Import.PinAttribute(Name = "Volume")] float Volume_In,
            [VL.Core.Import.PinAttribute(Name = "Velocity")] Stride.Core.Mathematics.Vector3 Velocity_In,
            [VL.Core.Import.PinAttribute(Name = "Angle Velocity")] Stride.Core.Mathematics.Vector3 Angle_Velocity_In,
            [VL.Core.Import.PinAttribute(Name = "Acceleration")] float Acceleration_In,
            [VL.Core.Import.PinAttribute(Name = "Angle Acceleration")] float Angle_Acceleration_In)
        {
            Node_Context = Node_Context.WithDefinitionId("AZ908mWZ2z6L9D48TsQ9JW", "TUIOBlob__3D_R").WithIsImmutable(true);
            var @return = new TUIOBlob__3D_R(Node_Context, VL.Core.PatchedObject.NewIdentity());
            return @return.__Create__(Node_Context, Session_ID_In, Position_In, Angle_In, Size_In, Volume_In, Velocity_In, Angle_Velocity_In, Acceleration_In, Angle_Acceleration_In);
        }

        /// <summary>
        /// Takes no arguments: all fields are zero or empty with a default serialization context,
        /// and the ??= builds the instance only on first use.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static TUIOBlob__3D_R CreateDefault()
            => __DEFAULT__ ??= new TUIOBlob__3D_R(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("AZ908mWZ2z6L9D48TsQ9JW", "TUIOBlob__3D_R").WithIsImmutable(true), VL.Core.PatchedObject.NewIdentity()).__CreateDefault__();

        /// <summary>
        /// Returns the instance untouched; a record has no per-frame work.
        /// </summary>
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public TUIOBlob__3D_R Update() => this;

        /// <summary>
        /// Encodes from the fields alone. Output order: address, "set", Session ID, Position, Angle
        /// in radians, Size, Volume, Velocity, Angle Velocity, Acceleration, Angle Acceleration,
        /// which lines up with the profile order s, xyz, abc, whd, f, XYZ, ABC, m, r named at the
        /// top of the file.
        /// </summary>
        [VL.Core.CompilerServices.NameAttribute("Encode")]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public TUIOBlob__3D_R Encode_(
            [VL.Core.Import.PinAttribute(Name = "Session ID")] out int Session_ID_Out,
            [VL.Core.Import.PinAttribute(Name = "Set Message")] out VL.Lib.Collections.Spread<byte> Set_Message_Out)
        {
            // Receivers read arguments by position, so the order here is the wire order.
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(__slot_Context.Clear().SetAddress(Address), SetCommand, out var context);
            // Each call returns the context with one more argument appended; reusing the out
            // variable chains the calls.
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(context, Session_ID, out context);
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(context, Position, out context);
            // Angles are held in cycles (one full turn is 1.0) and sent in radians.
            var angleRadians = Angle * (float)(2 * System.Math.PI);
            // Example: an Angle of (0.25, 0.5, 0) goes out as about (1.5708, 3.1416, 0), and the
            // stored field stays unchanged.
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(context, angleRadians, out context);
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(context, Size, out context);
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(context, Volume, out context);
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(context, Velocity, out context);
            // Unlike Angle, Angle_Velocity and Angle_Acceleration are written as stored, without
            // the cycles-to-radians factor.
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(context, Angle_Velocity, out context);
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(context, Acceleration, out context);
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(context, Angle_Acceleration, out context);
            // Takes the finished message bytes from the context for the Set Message pin.
            context.GetBytes(out var bytes);
            Session_ID_Out = Session_ID;
            Set_Message_Out = bytes;
            return this;
        }

        /// <summary>
        /// Returns every field as stored, including Source, which Encode_ leaves out, and Angle in
        /// its stored units.
        /// </summary>
        [return: VL.Core.Import.PinAttribute(Visibility = (VL.Model.PinVisibility)1, IsState = true)]
        public TUIOBlob__3D_R Split(
            [VL.Core.Import.PinAttribute(Name = "Source")] out string Source_Out,
            [VL.Core.Import.PinAttribute(Name = "Session ID")] out int Session_ID_Out,
            [VL.Core.Import.PinAttribute(Name = "Position")] out Stride.Core.Mathematics.Vector3 Position_Out,
            [VL.Core.Import.PinAttribute(Name = "Angle")] out Stride.Core.Mathematics.Vector3 Angle_Out,
            [VL.Core.Import.PinAttribute(Name = "Size")] out Stride.Core.Mathematics.Vector3 Size_Out,
            [VL.Core.Import.PinAttribute(Name = "Volume")] out float Volume_Out,
            [VL.Core.Import.PinAttribute(Name = "Velocity")] out Stride.Core.Mathematics.Vector3 Velocity_Out,
            [VL.Core.Import.PinAttribute(Name = "Angle Velocity")] out Stride.Core.Mathematics.Vector3 Angle_Velocity_Out,
            [VL.Core.Import.PinAttribute(Name = "Acceleration")] out float Acceleration_Out,
            [VL.Core.Import.PinAttribute(Name = "Angle Acceleration")] out float Angle_Acceleration_Out)
        {
            Source_Out = Source;
            Session_ID_Out = Session_ID;
            Position_Out = Position;
            Angle_Out = Angle;
            Size_Out = Size;
            Volume_Out = Volume;
            Velocity_Out = Velocity;
            Angle_Velocity_Out = Angle_Velocity;
            Acceleration_Out = Acceleration;
            Angle_Acceleration_Out = Angle_Acceleration;
            return this;
        }

        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public TUIOBlob__3D_R GetSessionID([VL.Core.Import.PinAttribute(Name = "Session ID")] out int Session_ID_Out)
        {
            Session_ID_Out = Session_ID;
            return this;
        }

        /// <summary>
        /// Returns this when the source is already equal by string ==, so repeated calls with the
        /// same source allocate nothing; otherwise returns a copy that differs only in Source.
        /// </summary>
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public TUIOBlob__3D_R SetSource([VL.Core.Import.PinAttribute(Name = "Source")] string Source_In)
            => Source_In != Source ? new TUIOBlob__3D_R(this) { Source = Source_In } : this;

        /// <summary>
        /// Fills a freshly constructed instance in place, and gives the blob its own serialization
        /// context under a sub-context named Context.
        /// </summary>
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public TUIOBlob__3D_R __Create__(VL.Core.NodeContext Node_Context, int Session_ID_In, Stride.Core.Mathematics.Vector3 Position_In, Stride.Core.Mathematics.Vector3 Angle_In, Stride.Core.Mathematics.Vector3 Size_In, float Volume_In, Stride.Core.Mathematics.Vector3 Velocity_In, Stride.Core.Mathematics.Vector3 Angle_Velocity_In, float Acceleration_In, float Angle_Acceleration_In)
        {
            // Throws InsufficientExecutionStackException when the stack is nearly used up instead
            // of overflowing it.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            Session_ID = Session_ID_In;
            Position = Position_In;
            Angle = Angle_In;
            Size = Size_In;
            Volume = Volume_In;
            Velocity = Velocity_In;
            Angle_Velocity = Angle_Velocity_In;
            Acceleration = Acceleration_In;
            Angle_Acceleration = Angle_Acceleration_In;
            __slot_Context = _VL_IO_OSC_.IO.OSC.SerializationContext_C.Create(Node_Context.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "Context"));
            // Source starts empty whatever the caller passes; SetSource gives a copy its source
            // later.
            Source = "";
            return this;
        }

        /// <summary>
        /// Used by CreateDefault: every number and vector is zero and Source is empty.
        /// </summary>
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public TUIOBlob__3D_R __CreateDefault__()
        {
            Session_ID = 0;
            Position = default(Stride.Core.Mathematics.Vector3);
            Angle = default(Stride.Core.Mathematics.Vector3);
            Size = default(Stride.Core.Mathematics.Vector3);
            Volume = 0f;
            Velocity = default(Stride.Core.Mathematics.Vector3);
            Angle_Velocity = default(Stride.Core.Mathematics.Vector3);
            Acceleration = 0f;
            Angle_Acceleration = 0f;
            // A default serialization context rather than a sub-context of a node.
            __slot_Context = _VL_IO_OSC_.IO.OSC.SerializationContext_C.CreateDefault();
            Source = "";
            return this;
        }

        /// <summary>
        /// Holds nothing to release, so the public Dispose does nothing.
        /// </summary>
        public void Dispose() {
        }

        /// <summary>
        /// Makes the object's app host current when none is, then disposes, so disposal through the
        /// interface from outside a frame still runs under a host.
        /// </summary>
        void System.IDisposable.Dispose() {
            using var frame = __GetAppHost__().MakeCurrentIfNone();
            Dispose();
        }

        public TUIOBlob__3D_R() : base() {
        }

        public TUIOBlob__3D_R(VL.Core.NodeContext context, uint identity) : base(context, identity) {
        }

        /// <summary>
        /// Copies every field, the serialization context included; __WITH__ and SetSource build
        /// their copies with it and then overwrite the fields that change.
        /// </summary>
        public TUIOBlob__3D_R(TUIOBlob__3D_R other) : base(other) {
            Session_ID = other.Session_ID;
            Position = other.Position;
            Angle = other.Angle;
            Size = other.Size;
            Volume = other.Volume;
            Velocity = other.Velocity;
            Angle_Velocity = other.Angle_Velocity;
            Acceleration = other.Acceleration;
            Angle_Acceleration = other.Angle_Acceleration;
            __slot_Context = other.__slot_Context;
            Source = other.Source;
        }

        /// <summary>
        /// Maps a dictionary of field values onto __WITH__, looking each field up by its field name
        /// with underscores, such as Session_ID or Angle_Velocity, rather than its pin name.
        /// </summary>
        protected sealed override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values)
            => __WITH__(VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Session_ID", ref Session_ID), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Position", ref Position), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Angle", ref Angle), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Size", ref Size), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Volume", ref Volume), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Velocity", ref Velocity), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Angle_Velocity", ref Angle_Velocity), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Acceleration", ref Acceleration), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Angle_Acceleration", ref Angle_Acceleration), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Source", ref Source));

        /// <summary>
        /// Fields are compared with object.Equals, so each value type is boxed and a float NaN
        /// equals NaN; any difference yields one copy holding all ten passed values. Example:
        /// passing Volume 2 instead of 0 with everything else equal gives a new blob with Volume 2,
        /// and the serialization context carried over by the copy constructor.
        /// </summary>
        internal TUIOBlob__3D_R __WITH__(int Session_ID, Stride.Core.Mathematics.Vector3 Position, Stride.Core.Mathematics.Vector3 Angle, Stride.Core.Mathematics.Vector3 Size, float Volume, Stride.Core.Mathematics.Vector3 Velocity, Stride.Core.Mathematics.Vector3 Angle_Velocity, float Acceleration, float Angle_Acceleration, string Source)
            => !object.Equals(Session_ID, this.Session_ID) || !object.Equals(Position, this.Position) || !object.Equals(Angle, this.Angle) || !object.Equals(Size, this.Size) || !object.Equals(Volume, this.Volume) || !object.Equals(Velocity, this.Velocity) || !object.Equals(Angle_Velocity, this.Angle_Velocity) || !object.Equals(Acceleration, this.Acceleration) || !object.Equals(Angle_Acceleration, this.Angle_Acceleration) || Source != this.Source ? new TUIOBlob__3D_R(this) { Session_ID = Session_ID, Position = Position, Angle = Angle, Size = Size, Volume = Volume, Velocity = Velocity, Angle_Velocity = Angle_Velocity, Acceleration = Acceleration, Angle_Acceleration = Angle_Acceleration, Source = Source } : this;

        /// <summary>
        /// Uses the same underscore field names as __With__; any other key, including a pin name
        /// such as "Session ID", returns null.
        /// </summary>
        protected sealed override object __ReadProperty__(string key) {
            return key switch {
                "Session_ID" => Session_ID,
                "Position" => Position,
                "Angle" => Angle,
                "Size" => Size,
                "Volume" => Volume,
                "Velocity" => Velocity,
                "Angle_Velocity" => Angle_Velocity,
                "Acceleration" => Acceleration,
                "Angle_Acceleration" => Angle_Acceleration,
                "Source" => Source,
                _ => null
            };
        }

        /// <summary>
        /// Runs Encode_ with the app host made current when none is, and returns this blob as
        /// ITuio_I.
        /// </summary>
        _VL_IO_TUIO_.IO.TUIO.ITuio_I _VL_IO_TUIO_.IO.TUIO.ITuio_I.Encode(out int Session_ID_Out, out VL.Lib.Collections.Spread<byte> Set_Message_Out) {
            using var frame = __GetAppHost__().MakeCurrentIfNone();
            return this.Encode_(out Session_ID_Out, out Set_Message_Out);
        }
    }
}
