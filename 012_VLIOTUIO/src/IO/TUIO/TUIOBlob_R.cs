/*
 * Holds the state of one 2D blob and turns it into an OSC "set" message under the address in
 * TuioAddress. Create stamps the node context with this definition and marks it immutable, then
 * __Create__ stores the pin values and builds a serialization context in the
 * __slot_AZ8F5bOCSkSNZ10nNO2oVS field. Encode_ clears that context and appends the command,
 * session id and motion values in a fixed order, converting Angle from cycles to radians, and
 * returns the bytes. The ITuio_I binding routes its Encode calls to Encode_. Changes made through
 * __WITH__ and SetSource leave this instance as it is and return a copy only when a value differs.
 * Source is carried and split out but never written into the message.
 */
using _CoreLibBasics_.Primitive.Float32;
using _VL_IO_OSC_.IO.OSC;
using Stride.Core.Mathematics;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Lib.Collections;
namespace _VL_IO_TUIO_.IO.TUIO
{
    #pragma warning disable 1591
    #pragma warning disable 1573
    #pragma warning disable 1574
    
    /// <summary>
    /// evo_message_address_blob = b'/tuio/2Dblb'  # string
    /// evo_message_set_blob = b'set'  # string
    /// </summary>
    [System.Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "I0b9NjzV5U9P2wjaRGxsim", Name = "TUIOBlob")]
    [VL.Core.CompilerServices.Name("TUIOBlob")]
    public sealed class TUIOBlob_R : 
    
    VL.Core.PatchedObject<TUIOBlob_R>
    , ITuio_I
    , VL.Core.IVLObject
    , System.IDisposable
    
    {
        #region Construction
        /// <summary>
        /// Use TUIOBlob_R.Create(...) for default construction instead.
        /// </summary>
        public TUIOBlob_R()
        {
        }
        
        /// <summary>
        /// Used by Create and CreateDefault, which pass a context already tagged with this
        /// definition and a fresh identity from PatchedObject.NewIdentity; the fields stay at their
        /// CLR defaults until __Create__ or __CreateDefault__ fills them.
        /// </summary>
        public TUIOBlob_R(VL.Core.NodeContext context, uint identity) : base(context, identity)
        {
        }
        
        /// <summary>
        /// Copy constructor behind every change path (__WITH__ and SetSource): each field is
        /// assigned from the source. Any new field must also be added here, or copies will silently
        /// lose its value.
        /// </summary>
        public TUIOBlob_R(TUIOBlob_R other) : base(other)
        {
            this.Angle = other.Angle;
            this.Size = other.Size;
            this.Area = other.Area;
            this.Velocity = other.Velocity;
            this.Angle_Velocity = other.Angle_Velocity;
            this.Acceleration = other.Acceleration;
            this.Angle_Acceleration = other.Angle_Acceleration;
            // The serialization context is assigned by reference like the other fields, so the
            // copy holds whatever object the source instance held.
            this.__slot_AZ8F5bOCSkSNZ10nNO2oVS = other.__slot_AZ8F5bOCSkSNZ10nNO2oVS;
            this.Session_ID = other.Session_ID;
            this.Position = other.Position;
            this.Source = other.Source;
        }
        
        /// <summary>
        /// Looks up each field by its key in the dictionary and passes the field by ref, then lets
        /// __WITH__ decide whether a new instance is needed. The key strings must match those in
        /// __ReadProperty__ for reads and writes to stay symmetric.
        /// </summary>
        protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values)
        {
            return __WITH__(
                VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Angle", ref Angle),
                VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Size", ref Size),
                VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Area", ref Area),
                VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Velocity", ref Velocity),
                VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Angle_Velocity", ref Angle_Velocity),
                VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Acceleration", ref Acceleration),
                VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Angle_Acceleration", ref Angle_Acceleration),
                VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__slot_AZ8F5bOCSkSNZ10nNO2oVS", ref __slot_AZ8F5bOCSkSNZ10nNO2oVS),
                VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Session_ID", ref Session_ID),
                VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Position", ref Position),
                VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Source", ref Source));
        }
        
        /// <summary>
        /// Returns this instance unchanged when every argument equals the current field value;
        /// otherwise builds a copy and overwrites all eleven fields. Float fields compare with ==,
        /// so a NaN argument never matches and always yields a new instance.
        /// </summary>
        internal TUIOBlob_R __WITH__(
            float Angle
            , Stride.Core.Mathematics.Vector2 Size
            , float Area
            , Stride.Core.Mathematics.Vector2 Velocity
            , float Angle_Velocity
            , float Acceleration
            , float Angle_Acceleration
            , _VL_IO_OSC_.IO.OSC.SerializationContext_C __slot_AZ8F5bOCSkSNZ10nNO2oVS
            , int Session_ID
            , Stride.Core.Mathematics.Vector2 Position
            , string Source)
        {
            var @this = this;
            // The serialization context is compared with object.Equals rather than ==, so its
            // type's own equality decides the match; strings compare by value.
            if (Angle == this.Angle
                && Size == this.Size
                && Area == this.Area
                && Velocity == this.Velocity
                && Angle_Velocity == this.Angle_Velocity
                && Acceleration == this.Acceleration
                && Angle_Acceleration == this.Angle_Acceleration
                && object.Equals(__slot_AZ8F5bOCSkSNZ10nNO2oVS, this.__slot_AZ8F5bOCSkSNZ10nNO2oVS)
                && Session_ID == this.Session_ID
                && Position == this.Position
                && Source == this.Source)
            {
                return @this;
            }
            else
            {
                // The copy starts from this instance and then every field is replaced, so no value
                // from the old instance survives unless the argument carried it over.
                var result = new TUIOBlob_R(this);
                result.Angle = Angle;
                result.Size = Size;
                result.Area = Area;
                result.Velocity = Velocity;
                result.Angle_Velocity = Angle_Velocity;
                result.Acceleration = Acceleration;
                result.Angle_Acceleration = Angle_Acceleration;
                result.__slot_AZ8F5bOCSkSNZ10nNO2oVS = __slot_AZ8F5bOCSkSNZ10nNO2oVS;
                result.Session_ID = Session_ID;
                result.Position = Position;
                result.Source = Source;
                return result;
            };
        }
        
        /// <summary>
        /// Maps a property key to the boxed field value; keys are matched exactly, case and
        /// underscores included. For example, "Angle Velocity" with a space misses and falls
        /// through to the default.
        /// </summary>
        protected override object __ReadProperty__(string key)
        {
            if (key == "Angle")
                return this.Angle;
            if (key == "Size")
                return this.Size;
            if (key == "Area")
                return this.Area;
            if (key == "Velocity")
                return this.Velocity;
            if (key == "Angle_Velocity")
                return this.Angle_Velocity;
            if (key == "Acceleration")
                return this.Acceleration;
            if (key == "Angle_Acceleration")
                return this.Angle_Acceleration;
            if (key == "__slot_AZ8F5bOCSkSNZ10nNO2oVS")
                return this.__slot_AZ8F5bOCSkSNZ10nNO2oVS;
            if (key == "Session_ID")
                return this.Session_ID;
            if (key == "Position")
                return this.Position;
            if (key == "Source")
                return this.Source;
            // Any unknown key yields null rather than throwing, so callers must treat null as "no
            // such property".
            return default;
        }
        #endregion Construction
        
        #region Static Members
        /// <summary>
        /// Thread-static marker of the default instance being built on this thread; CreateDefault
        /// uses it to spot re-entrant construction, which would otherwise recurse without end.
        /// </summary>
        [System.ThreadStatic]
        private static TUIOBlob_R __instanceBeingConstructed__;
        
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "U0QkzfULNeCL5oAxH51mwV", Name = "Create")]
        [CreateNew]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [return: Pin(IsState = true)]
        public static TUIOBlob_R Create(
            [Pin(Name = "Node Context", Visibility = VL.Model.PinVisibility.OnlyInPinEditor)]
        NodeContext Node_Context
            , [Pin(Name = "Session ID")]
        int Session_ID_In
            , [Pin(Name = "Position")]
        Stride.Core.Mathematics.Vector2 Position_In
            , [Pin(Name = "Angle")]
        float Angle_In
            , [Pin(Name = "Size")]
        Stride.Core.Mathematics.Vector2 Size_In
            , [Pin(Name = "Area")]
        float Area_In
            , [Pin(Name = "Velocity")]
        Stride.Core.Mathematics.Vector2 Velocity_In
            , [Pin(Name = "Angle Velocity")]
        float Angle_Velocity_In
            , [Pin(Name = "Acceleration")]
        float Acceleration_In
            , [Pin(Name = "Angle Acceleration")]
        float Angle_Acceleration_In)
        {
            // The incoming context is replaced by one tagged with this type's definition ids and
            // flagged immutable before the instance is built, so the instance and the sub-context
            // in __Create__ inherit that tag.
            Node_Context = Node_Context.WithDefinitionId("AZ908mWZ2z6L9D48TsQ9JW", "I0b9NjzV5U9P2wjaRGxsim").WithIsImmutable(true);
            // Each call gets a fresh identity, so two blobs created from equal pin values are
            // still distinct objects.
            var result = new TUIOBlob_R(Node_Context, VL.Core.PatchedObject.NewIdentity());
            return result.__Create__(
                Node_Context
                , Session_ID_In
                , Position_In
                , Angle_In
                , Size_In
                , Area_In
                , Velocity_In
                , Angle_Velocity_In
                , Acceleration_In
                , Angle_Acceleration_In);
        }
        #pragma warning restore 1591
        
        /// <summary>
        /// Caches the default instance after the first CreateDefault call; later calls return the
        /// same object.
        /// </summary>
        private static TUIOBlob_R __DEFAULT__;
        
        /// <summary>
        /// Returns the default instance.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
        [CreateDefault]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [VL.Core.Import.Smell(VL.Core.SymbolSmell.Hidden)]
        [return: Pin(IsState = true)]
        public static TUIOBlob_R CreateDefault()
        {
            // Builds the default instance once. The nested function keeps the recursion guard and
            // the cleanup in one place, outside the cached-value expression.
            TUIOBlob_R __COMPUTE__()
            {
                // A non-null marker means a default is already being built on this thread, so the
                // call reports the recursion and returns the partly built instance instead of
                // starting another.
                if (__instanceBeingConstructed__ is not null)
                {
                    return VL.AppServices.CompilationHelper.ReportRecursive(__instanceBeingConstructed__);
                }
                // The marker is set before __CreateDefault__ runs so any nested CreateDefault call
                // during field initialization hits the guard above.
                try
                {
                    var nodeContext = VL.Core.NodeContext.CurrentRoot.WithDefinitionId("AZ908mWZ2z6L9D48TsQ9JW", "I0b9NjzV5U9P2wjaRGxsim").WithIsImmutable(true);
                    __instanceBeingConstructed__ = new TUIOBlob_R(nodeContext, VL.Core.PatchedObject.NewIdentity());
                    return __instanceBeingConstructed__.__CreateDefault__();
                }
                finally
                {
                    // The finally block clears the marker even when construction throws, so a
                    // failed attempt does not make later calls on this thread look recursive.
                    __instanceBeingConstructed__ = null;
                }
            }
            // The ??= runs __COMPUTE__ only while the cache is null; once it is set, the cached
            // instance is returned without building anything.
            return __DEFAULT__ ??= __COMPUTE__();
        }
        #endregion Static Members
        
        #region Slots
        /// <summary>
        /// OSC address that Encode_ reads on every call; the field is static and not readonly, so a
        /// reassignment changes the messages of every instance.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "Hr4FuxaxUUsPCbGVGGRHWr", Name = "__slot_Hr4FuxaxUUsPCbGVGGRHWr", IsAutoGenerated = true)]
        public static string TuioAddress = "/tuio/2Dblb";
        #pragma warning restore 1591
        
        /// <summary>
        /// Command string written as the first argument of each message, before the session id;
        /// like TuioAddress it is shared by all instances.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "RqYgDzH0qerPMAuZnMY8pd", Name = "__slot_RqYgDzH0qerPMAuZnMY8pd", IsAutoGenerated = true)]
        public static string SetCommand = "set";
        
        /// <summary>
        /// Angle in cycles. Encode_ converts it to radians before writing, so 0.5 here is sent as
        /// about 3.1416.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "GAHdsSq83abM1LtpVTgjx5", Name = "Angle")]
        public float Angle;
        #pragma warning restore 1591
        
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "FYaHHZYfXymLo5C6MWt2uU", Name = "Size")]
        public Stride.Core.Mathematics.Vector2 Size;
        #pragma warning restore 1591
        
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "TV4eUi2cbCmLDJ2oRy3upa", Name = "Area")]
        public float Area;
        #pragma warning restore 1591
        
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "QubrDn53pBqOUVCipET4mX", Name = "Velocity")]
        public Stride.Core.Mathematics.Vector2 Velocity;
        #pragma warning restore 1591
        
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "OWQVPDQmNilQOKtqqWX21k", Name = "Angle Velocity")]
        public float Angle_Velocity;
        #pragma warning restore 1591
        
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "Cux75NWholyLmmINVXAPuo", Name = "Acceleration")]
        public float Acceleration;
        #pragma warning restore 1591
        
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "JrCYAtkd6CnOjoEZbFfJ6o", Name = "Angle Acceleration")]
        public float Angle_Acceleration;
        #pragma warning restore 1591
        
        /// <summary>
        /// Serialization context that Encode_ writes into. It is set by __Create__ from a
        /// sub-context, or by __CreateDefault__ from SerializationContext_C.CreateDefault, and it
        /// is cleared at the start of every encode.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "AZ8F5bOCSkSNZ10nNO2oVS", Name = "__slot_AZ8F5bOCSkSNZ10nNO2oVS", IsAutoGenerated = true)]
        public _VL_IO_OSC_.IO.OSC.SerializationContext_C __slot_AZ8F5bOCSkSNZ10nNO2oVS;
        #pragma warning restore 1591
        
        /// <summary>
        /// Session ID
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "GsNceqfDpW7NUY1YX93rdy", Name = "Session ID")]
        public int Session_ID;
        #pragma warning restore 1591
        
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "K4y4Pm7l85DPr1i4szphPv", Name = "Position")]
        public Stride.Core.Mathematics.Vector2 Position;
        #pragma warning restore 1591
        
        /// <summary>
        /// Carried with the blob and returned by Split, but Encode_ never writes it. Both
        /// construction paths start it as an empty string, not null.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "JqwSH3qt0qxM0VWvVhMWDV", Name = "Source")]
        public string Source;
        #pragma warning restore 1591
        
        #endregion Slots
        
        #region Methods
        /// <summary>
        /// Has no work to do; System.IDisposable.Dispose below forwards here after making the app
        /// host current.
        /// </summary>
        public void Dispose()
        {
            
        }
        
        /// <summary>
        /// Encodes a blob into a set message.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "BqC994qpLMULSx576J4x0n", Name = "Encode")]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [VL.Core.CompilerServices.Name("Encode")]
        [return: Pin(IsState = true)]
        public TUIOBlob_R Encode_(
            [Pin(Name = "Session ID")]
        out int Session_ID_Out
            , [Pin(Name = "Set Message")]
        out VL.Lib.Collections.Spread<byte> Set_Message_Out)
        {
            // All fields and both static strings are read into locals first, so the message is
            // built from one consistent snapshot of the values.
            var Session_ID = this.Session_ID;
            var __slot_AZ8F5bOCSkSNZ10nNO2oVS = this.__slot_AZ8F5bOCSkSNZ10nNO2oVS;
            var tuioAddress = TuioAddress;
            var setCommand = SetCommand;
            var Position = this.Position;
            var Angle = this.Angle;
            var Size = this.Size;
            var Area = this.Area;
            var Velocity = this.Velocity;
            var Angle_Velocity = this.Angle_Velocity;
            var Acceleration = this.Acceleration;
            var Angle_Acceleration = this.Angle_Acceleration;
            // A second copy of the session id feeds the Session ID output, which therefore always
            // equals the id written into the message.
            var Session_ID2 = Session_ID;
            // Clearing before setting the address drops any arguments left from the previous
            // encode; without it each call would keep adding to the earlier message.
            var serializationContext = __slot_AZ8F5bOCSkSNZ10nNO2oVS.Clear().SetAddress(tuioAddress);
            // The order of these appends fixes the layout of the message: command, session id,
            // position, angle, size, area, velocity, angle velocity, acceleration, angle
            // acceleration. A receiver reads arguments by position, so reordering breaks decoding.
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(serializationContext, setCommand, out serializationContext);
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(serializationContext, Session_ID, out serializationContext);
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(serializationContext, Position, out serializationContext);
            //Cycles to radians;
            float __local__2;
            // For example, Angle 0.25 cycles becomes about 1.5708 radians, which is the value
            // appended next; the Angle field itself stays in cycles.
            _CoreLibBasics_.Primitive.Float32._Operations_.CyclesToRadians(Angle, out __local__2);
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(serializationContext, __local__2, out serializationContext);
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(serializationContext, Size, out serializationContext);
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(serializationContext, Area, out serializationContext);
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(serializationContext, Velocity, out serializationContext);
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(serializationContext, Angle_Velocity, out serializationContext);
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(serializationContext, Acceleration, out serializationContext);
            _VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(serializationContext, Angle_Acceleration, out serializationContext);
            // The byte output is read from the context only after all arguments have been
            // appended.
            VL.Lib.Collections.Spread<byte> __local__0;
            serializationContext.GetBytes(out __local__0);
            
            int __result__0;
            __result__0 = Session_ID2;
            VL.Lib.Collections.Spread<byte> __result__1;
            __result__1 = __local__0;
            Session_ID_Out = __result__0;
            Set_Message_Out = __result__1;
            
            // Returns this same instance, since encoding changes no blob field; only the
            // serialization context's content is rewritten.
            return this;
        }
        #pragma warning restore 1591
        
        /// <summary>
        /// Returns ten field values as outputs, including Source and Angle still in cycles, and
        /// omits only the serialization context; nothing is copied or changed.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "AfUGYGAVZiSLpFmXDFLGJh", Name = "Split")]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [return: Pin(Visibility = VL.Model.PinVisibility.Optional, IsState = true)]
        public TUIOBlob_R Split(
            [Pin(Name = "Source")]
        out string Source_Out
            , [Pin(Name = "Session ID")]
        out int Session_ID_Out
            , [Pin(Name = "Position")]
        out Stride.Core.Mathematics.Vector2 Position_Out
            , [Pin(Name = "Angle")]
        out float Angle_Out
            , [Pin(Name = "Size")]
        out Stride.Core.Mathematics.Vector2 Size_Out
            , [Pin(Name = "Area")]
        out float Area_Out
            , [Pin(Name = "Velocity")]
        out Stride.Core.Mathematics.Vector2 Velocity_Out
            , [Pin(Name = "Angle Velocity")]
        out float Angle_Velocity_Out
            , [Pin(Name = "Acceleration")]
        out float Acceleration_Out
            , [Pin(Name = "Angle Acceleration")]
        out float Angle_Acceleration_Out)
        {
            var Source = this.Source;
            var Session_ID = this.Session_ID;
            var Position = this.Position;
            var Angle = this.Angle;
            var Size = this.Size;
            var Area = this.Area;
            var Velocity = this.Velocity;
            var Angle_Velocity = this.Angle_Velocity;
            var Acceleration = this.Acceleration;
            var Angle_Acceleration = this.Angle_Acceleration;
            
            Source_Out = Source;
            Session_ID_Out = Session_ID;
            Position_Out = Position;
            Angle_Out = Angle;
            Size_Out = Size;
            Area_Out = Area;
            Velocity_Out = Velocity;
            Angle_Velocity_Out = Angle_Velocity;
            Acceleration_Out = Acceleration;
            Angle_Acceleration_Out = Angle_Acceleration;
            return this;
        }
        #pragma warning restore 1591
        
        /// <summary>
        /// Reads only the session id, for callers that need to match blobs without splitting all
        /// values.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "Hmmhj9gGo6lORhQVZ8mR9X", Name = "GetSessionID")]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [return: Pin(IsState = true)]
        public TUIOBlob_R GetSessionID(
            [Pin(Name = "Session ID")]
        out int Session_ID_Out)
        {
            var Session_ID = this.Session_ID;
            
            int __result__0;
            __result__0 = Session_ID;
            Session_ID_Out = __result__0;
            
            return this;
        }
        #pragma warning restore 1591
        
        /// <summary>
        /// Returns a copy with the new Source, or this instance itself when the value is unchanged.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "R7L65df6GGAOtEI5TKJWdX", Name = "SetSource")]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [return: Pin(IsState = true)]
        public TUIOBlob_R SetSource(
            [Pin(Name = "Source")]
        string Source_In)
        {
            var result = this;
            // String inequality compares by value, and null is handled by the operator. Passing
            // null when Source is "" counts as a change and yields a copy whose Source is null.
            if (!(Source_In != this.Source))
                return result;
            // The copy goes through the copy constructor, so every other field, the serialization
            // context included, is carried over as is.
            result = new TUIOBlob_R(this);
            result.Source = Source_In;
            return result;
        }
        #pragma warning restore 1591
        
        /// <summary>
        /// Constructor 1
        /// </summary>
        [return: Pin(IsState = true)]
        public TUIOBlob_R __Create__(
            [Pin(Name = "Node Context", Visibility = VL.Model.PinVisibility.OnlyInPinEditor)]
        VL.Core.NodeContext Node_Context
            , [Pin(Name = "Session ID")]
        int Session_ID_In
            , [Pin(Name = "Position")]
        Stride.Core.Mathematics.Vector2 Position_In
            , [Pin(Name = "Angle")]
        float Angle_In
            , [Pin(Name = "Size")]
        Stride.Core.Mathematics.Vector2 Size_In
            , [Pin(Name = "Area")]
        float Area_In
            , [Pin(Name = "Velocity")]
        Stride.Core.Mathematics.Vector2 Velocity_In
            , [Pin(Name = "Angle Velocity")]
        float Angle_Velocity_In
            , [Pin(Name = "Acceleration")]
        float Acceleration_In
            , [Pin(Name = "Angle Acceleration")]
        float Angle_Acceleration_In)
        {
            // Throws InsufficientExecutionStackException instead of overflowing the stack when
            // construction is nested too deeply.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            // The serialization context is built under a sub-context of the incoming node context,
            // so it belongs to this blob's context tree; Encode_ relies on this field being set.
            var serializationContext = _VL_IO_OSC_.IO.OSC.SerializationContext_C.Create(Node_Context.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "LpppCF0mTCmNJlfKpd9TB2"));
            this.Session_ID = Session_ID_In;
            this.Position = Position_In;
            this.Angle = Angle_In;
            this.Size = Size_In;
            this.Area = Area_In;
            this.Velocity = Velocity_In;
            this.Angle_Velocity = Angle_Velocity_In;
            this.Acceleration = Acceleration_In;
            this.Angle_Acceleration = Angle_Acceleration_In;
            this.__slot_AZ8F5bOCSkSNZ10nNO2oVS = serializationContext;
            // Source has no input pin in Create, so a new blob always starts with an empty string
            // until SetSource is called.
            this.Source = "";
            return this;
        }
        #pragma warning restore 1591
        
        /// <summary>
        /// Constructor 2
        /// </summary>
        [VL.Core.Import.Smell(VL.Core.SymbolSmell.Hidden)]
        [return: Pin(IsState = true)]
        public TUIOBlob_R __CreateDefault__()
        {
            // Every numeric and vector field is zeroed, giving a blob with session id 0 at the
            // origin with no motion.
            this.Angle = default(float);
            this.Size = default(Stride.Core.Mathematics.Vector2);
            this.Area = default(float);
            this.Velocity = default(Stride.Core.Mathematics.Vector2);
            this.Angle_Velocity = default(float);
            this.Acceleration = default(float);
            this.Angle_Acceleration = default(float);
            // The default instance still gets a serialization context, so Encode_ on the shared
            // default has a context to clear and write into.
            this.__slot_AZ8F5bOCSkSNZ10nNO2oVS = _VL_IO_OSC_.IO.OSC.SerializationContext_C.CreateDefault();
            this.Session_ID = default(int);
            this.Position = default(Stride.Core.Mathematics.Vector2);
            this.Source = "";
            return this;
        }
        #pragma warning restore 1591
        
        #region Interface Bindings
        #pragma warning restore 1591
        
        /// <summary>
        /// Makes the app host current for the duration of the call when none is current, then
        /// delegates to Encode_; the using declaration releases that frame when the method returns.
        /// </summary>
        ITuio_I ITuio_I.Encode(out int Session_ID_Out, out VL.Lib.Collections.Spread<byte> Set_Message_Out)
        {
            using var __Frame__ = this.__GetAppHost__().MakeCurrentIfNone();
            return Encode_(out Session_ID_Out, out Set_Message_Out);
        }
        
        #pragma warning restore 1591
        
        /// <summary>
        /// Sets up the same app-host frame as the Encode binding before forwarding to the public
        /// Dispose.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            using var __Frame__ = this.__GetAppHost__().MakeCurrentIfNone();
            Dispose();
        }
        #endregion Interface Bindings
        #endregion Methods
    }
    
    #pragma warning restore 1591
    #pragma warning restore 1573
    #pragma warning restore 1574
    
    #pragma warning restore 1591
}
