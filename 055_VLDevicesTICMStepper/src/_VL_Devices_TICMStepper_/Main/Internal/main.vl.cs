/*
 * Builds argument strings for the ticcmd command-line tool that drives a TIC stepper controller,
 * and runs that tool through a VL Executor node. Each command method (Energize, Position,
 * SetMaxSpeed and the rest) overwrites one Arguments field with a fixed flag prefix plus an
 * optional value, so only the latest command is kept. Call compares Arguments with the text it saw
 * on the previous Call and feeds it to a queue. It starts the executable when that text changed or
 * Execute_In is true, and exposes the tool's output and error streams. The public abstract type is
 * a Proxy that forwards every call to a private Impl built by a Factory.
 */
namespace _VL_Devices_TICMStepper_.Main.Internal
{
    using global::System;
    using global::System.Collections.Generic;
    using VL.Lib.Collections;
    using VL.Core;
    using VL.Core.CompilerServices;

    /// <summary>
    /// Declares the node's surface: the factory methods, command builders that return the node for
    /// chaining, Call and disposal. The state and logic sit in the nested Impl, which callers reach
    /// through Proxy.
    /// </summary>
    [Serializable]
    [ElementAttribute(TracingId = 318663, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "TkeQdAlzmoLN1mSHsrWgcm", Name = "Commands_C")]
    public abstract class Commands_C : VLObject, IDisposable
    {
        /// <summary>
        /// Set by the Proxy constructor to the proxy that wraps this instance. It is marked
        /// NonSerialized, so serialization leaves it out.
        /// </summary>
        [NonSerialized]
        protected Commands_C __SELF__;
        /// <summary>
        /// Passes the node context and identity to VLObject. Proxy calls this with its target's own
        /// context and identity, so a proxy and its Impl report the same identity.
        /// </summary>
        public Commands_C(NodeContext context, uint identity) : base(context, identity)
        {
        }
        /// <summary>
        /// Copy constructor chain used by Impl's copy constructor, which then copies its own
        /// fields.
        /// </summary>
        protected Commands_C(Commands_C other) : base(other)
        {
        }
        /// <summary>
        /// Initializes an instance that the factory has just made, giving its inner nodes
        /// sub-contexts. Create calls it right after Factory.New.
        /// </summary>
        public abstract Commands_C __Create__(NodeContext Node_Context);
        /// <summary>
        /// Runs one update: it checks Arguments for a change, advances the command queue and the
        /// executor, and hands back their outputs. The steps are in Impl.Call.
        /// </summary>
        public abstract Commands_C Call(bool Execute_In, out global::System.IObservable<global::System.String> Output_Out, out global::System.IObservable<global::System.String> Error_Out, out global::System.Int32 Id_Out, out global::System.Boolean IsRunning_Out, out global::VL.Lib.Collections.Spread<global::System.String> Command_Queue_Out);
        public abstract Commands_C Kill();
        /// <summary>
        /// Like every builder below, this replaces Arguments in the implementation and returns the
        /// object it was called on, so builders can be chained before Call.
        /// </summary>
        public abstract Commands_C Energize();
        public abstract Commands_C Status();
        public abstract Commands_C DeMenergize();
        public abstract Commands_C Position(global::System.Int32 Position_In);
        public abstract Commands_C Velocity([SerializedDefaultValue("3", false)]global::System.Int32 Velocity_In);
        public abstract Commands_C SetPath([SerializedDefaultValue("dependencies\\ticcmd.exe", false)]global::VL.Lib.IO.Path tccmdPath_In);
        public abstract Commands_C CleanArguments();
        public abstract Commands_C Home(TICStepperDriver.TICEnums.HomeMode HomeMode_In);
        public abstract Commands_C SetPosition(global::System.Int32 Position_In);
        public abstract Commands_C ResetCommandTimeout();
        public abstract Commands_C Reset();
        public abstract Commands_C SetMaxSpeed(global::System.Int32 MaxSpeed_In);
        public abstract Commands_C SetSatrtingSpeed(global::System.Int32 StartingSpeed_In);
        public abstract Commands_C SetMaxAcceleration(global::System.Int32 MaxAcceleration_In);
        public abstract Commands_C SetMaxDeceleration(global::System.Int32 MaxDeceleration_In);
        public abstract Commands_C HaltAndHold();
        public abstract Commands_C SetStepMode(TICStepperDriver.TICEnums.StepMode StepMode_In);
        public abstract Commands_C SetDecayMode(TICStepperDriver.TICEnums.DecayMode StepMode_In);
        [CreateNew]
        public static Commands_C Create(NodeContext Node_Context)
        {
            // Marks the context as mutable before anything is built from it.
            Node_Context = Node_Context.WithIsImmutable(false);
            // Gets the current Factory and asks it for a proxy-wrapped Impl with a fresh identity,
            // then runs __Create__ on it. Impl.__Create__ returns itself, so the proxy returned
            // here is the one that Factory.New made.
            return ProxyFactory<Factory>.Current.Value.New(Node_Context, NewIdentity()).__Create__(Node_Context);
        }
        [CreateDefault]
        public static Commands_C CreateDefault()
        {
            // The parameterless path to the same construction. It uses NodeContext.Default and
            // calls __CreateDefault__ instead of __Create__.
            var Node_Context = NodeContext.Default.WithIsImmutable(false);
            return ProxyFactory<Factory>.Current.Value.New(Node_Context, NewIdentity()).__CreateDefault__();
        }
        /// <summary>
        /// Resets the fields without a node context. CreateDefault uses this in place of
        /// __Create__.
        /// </summary>
        public abstract Commands_C __CreateDefault__();
        void IDisposable.Dispose()
        {
            // Makes this object's service registry current only if no registry is current, for the
            // length of the call, then delegates to the abstract Dispose. The subscription ends
            // with the using block.
            using (ServiceRegistry.CurrentSubscription _ = __GetServiceRegistry__().MakeCurrentIfNone())
            {
                Dispose();
            }
        }
        public abstract void Dispose();
        /// <summary>
        /// Holds the state: the pending Arguments, the executable path, and the three stateful
        /// nodes (change detector, queue, executor) that Call advances on each call. Static fields
        /// hold the flag prefixes and constants, which the static constructor sets once.
        /// </summary>
        [Serializable]
        [PrivateImpl]
        private sealed class Impl : Commands_C
        {
            public Impl(NodeContext __context__, uint __identity__) : base(__context__, __identity__)
            {
            }
            /// <summary>
            /// One static prefix string per command, filled by the static constructor and read by
            /// the builders. Because they are static, every Impl instance shares them.
            /// </summary>
            [ElementAttribute(TracingId = 318668, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "PU00aDVZKKPMBqlYzORVSE", Name = "__slot_PU00aDVZKKPMBqlYzORVSE")]
            public static global::System.String __slot_PU00aDVZKKPMBqlYzORVSE;
            [ElementAttribute(TracingId = 318670, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "KhUMj9mM0NzPRmcpEstdyr", Name = "__slot_KhUMj9mM0NzPRmcpEstdyr")]
            public static global::System.String __slot_KhUMj9mM0NzPRmcpEstdyr;
            [ElementAttribute(TracingId = 318672, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "GC5pK3D6LnoQb4zqW4iGPT", Name = "__slot_GC5pK3D6LnoQb4zqW4iGPT")]
            public static global::System.String __slot_GC5pK3D6LnoQb4zqW4iGPT;
            [ElementAttribute(TracingId = 318674, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "QQLdUQN5mNFMlZtNgrLjlM", Name = "__slot_QQLdUQN5mNFMlZtNgrLjlM")]
            public static global::System.String __slot_QQLdUQN5mNFMlZtNgrLjlM;
            /// <summary>
            /// Instance copy of the last text built by Position. It is written there and carried
            /// through __Create__, the copy constructor and __With__.
            /// </summary>
            [ElementAttribute(TracingId = 318683, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "CROvGjn1214QLBnJ6JRSJZ", Name = "__slot_CROvGjn1214QLBnJ6JRSJZ")]
            public global::System.String __slot_CROvGjn1214QLBnJ6JRSJZ;
            [ElementAttribute(TracingId = 318687, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "CsB2xgJgXt3LINn8diUkhM", Name = "__slot_CsB2xgJgXt3LINn8diUkhM")]
            public static global::System.String __slot_CsB2xgJgXt3LINn8diUkhM;
            /// <summary>
            /// Instance copy of the last text built by Velocity, carried like the Position copy.
            /// </summary>
            [ElementAttribute(TracingId = 318693, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "Okj64R36pI6QQAKQeRh5xF", Name = "__slot_Okj64R36pI6QQAKQeRh5xF")]
            public global::System.String __slot_Okj64R36pI6QQAKQeRh5xF;
            /// <summary>
            /// Static default executable path, deserialized in the static constructor. __Create__
            /// copies it into ticcmdPath.
            /// </summary>
            [ElementAttribute(TracingId = 318723, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "MzGpUYwRrPGPAomJc41Au1", Name = "__slot_MzGpUYwRrPGPAomJc41Au1")]
            public static global::VL.Lib.IO.Path __slot_MzGpUYwRrPGPAomJc41Au1;
            [ElementAttribute(TracingId = 318732, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "BlcmYi3MSJHN2YS9URSx0A", Name = "__slot_BlcmYi3MSJHN2YS9URSx0A")]
            public static global::System.String __slot_BlcmYi3MSJHN2YS9URSx0A;
            /// <summary>
            /// Instance path value. Both create methods set it to Path's default, and the copy
            /// constructor and __With__ carry it along.
            /// </summary>
            [ElementAttribute(TracingId = 318738, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "JvX6TWPbsWvOmrsFQl540l", Name = "__slot_JvX6TWPbsWvOmrsFQl540l")]
            public global::VL.Lib.IO.Path __slot_JvX6TWPbsWvOmrsFQl540l;
            [ElementAttribute(TracingId = 318747, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "JSbfDZ9CHiUNDGypaEr4nH", Name = "__slot_JSbfDZ9CHiUNDGypaEr4nH")]
            public static global::System.String __slot_JSbfDZ9CHiUNDGypaEr4nH;
            [ElementAttribute(TracingId = 318757, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "AseYCmtgcNdPo5L0H7xUV8", Name = "__slot_AseYCmtgcNdPo5L0H7xUV8")]
            public static global::System.String __slot_AseYCmtgcNdPo5L0H7xUV8;
            /// <summary>
            /// Instance copy of the last text built by SetPosition, carried like the other two
            /// copies.
            /// </summary>
            [ElementAttribute(TracingId = 318766, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "M0BDQOH9cfUNK1fCCKYMyP", Name = "__slot_M0BDQOH9cfUNK1fCCKYMyP")]
            public global::System.String __slot_M0BDQOH9cfUNK1fCCKYMyP;
            [ElementAttribute(TracingId = 318768, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "QHV8cMKsvPxOY12Xb9FR1V", Name = "__slot_QHV8cMKsvPxOY12Xb9FR1V")]
            public static global::System.String __slot_QHV8cMKsvPxOY12Xb9FR1V;
            [ElementAttribute(TracingId = 318770, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "O0dIWWbTKqdOcXOTD0OgzX", Name = "__slot_O0dIWWbTKqdOcXOTD0OgzX")]
            public static global::System.String __slot_O0dIWWbTKqdOcXOTD0OgzX;
            [ElementAttribute(TracingId = 318772, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "Ube17POMeIEL79ajyjzgu8", Name = "__slot_Ube17POMeIEL79ajyjzgu8")]
            public static global::System.String __slot_Ube17POMeIEL79ajyjzgu8;
            [ElementAttribute(TracingId = 318782, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "ARgoUNFgWufLIIwXiPPHFG", Name = "__slot_ARgoUNFgWufLIIwXiPPHFG")]
            public static global::System.String __slot_ARgoUNFgWufLIIwXiPPHFG;
            [ElementAttribute(TracingId = 318792, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "JHjGW5UJRLAPhCK6IBUAdI", Name = "__slot_JHjGW5UJRLAPhCK6IBUAdI")]
            public static global::System.String __slot_JHjGW5UJRLAPhCK6IBUAdI;
            [ElementAttribute(TracingId = 318802, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "UZaYIvYfM3iNfZTULzv3ME", Name = "__slot_UZaYIvYfM3iNfZTULzv3ME")]
            public static global::System.String __slot_UZaYIvYfM3iNfZTULzv3ME;
            [ElementAttribute(TracingId = 318812, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "Roqx1IfVuvqOBirhEbUHSZ", Name = "__slot_Roqx1IfVuvqOBirhEbUHSZ")]
            public static global::System.String __slot_Roqx1IfVuvqOBirhEbUHSZ;
            [ElementAttribute(TracingId = 318819, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "NDpE7p2AEh2MoOftyqLmyH", Name = "__slot_NDpE7p2AEh2MoOftyqLmyH")]
            public static global::System.String __slot_NDpE7p2AEh2MoOftyqLmyH;
            [ElementAttribute(TracingId = 318826, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "IQQ0NOtLkXpNOXNEXlQzmQ", Name = "__slot_IQQ0NOtLkXpNOXNEXlQzmQ")]
            public static global::System.String __slot_IQQ0NOtLkXpNOXNEXlQzmQ;
            /// <summary>
            /// Static flag that Call hands to the queue node. The static constructor sets it to
            /// false.
            /// </summary>
            [ElementAttribute(TracingId = 318833, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "SxEVn4VJcfKPPvWEY7pnK4", Name = "__slot_SxEVn4VJcfKPPvWEY7pnK4")]
            public static global::System.Boolean __slot_SxEVn4VJcfKPPvWEY7pnK4;
            /// <summary>
            /// Static number that Call hands to the executor node. The static constructor sets it
            /// to 5.
            /// </summary>
            [ElementAttribute(TracingId = 318834, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "IaeY6zHAkM8N4FGNlAiDU2", Name = "__slot_IaeY6zHAkM8N4FGNlAiDU2")]
            public static global::System.Int32 __slot_IaeY6zHAkM8N4FGNlAiDU2;
            /// <summary>
            /// The one pending command line. Every builder overwrites it whole, so calling Energize
            /// and then Status before Call leaves only "--status --full". Call passes it to the
            /// change detector, the queue and the executor.
            /// </summary>
            [ElementAttribute(TracingId = 318667, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "D2vlvALQk66MfspHcWPY2D", Name = "Arguments")]
            public global::System.String Arguments;
            /// <summary>
            /// Path of the executable. __Create__ sets it to the ticcmd.exe default, SetPath
            /// replaces it, and Call turns it into a string for the executor.
            /// </summary>
            [ElementAttribute(TracingId = 318722, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "RvxO3fpx3ayOOewVbPFE7X", Name = "ticcmdPath")]
            public global::VL.Lib.IO.Path ticcmdPath;
            /// <summary>
            /// Change-detector node over Arguments. Call replaces this field with the instance that
            /// Update returns, so the next comparison starts from that instance.
            /// </summary>
            [ElementAttribute(TracingId = 318726, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "F9OiMYDMEVaOcqM6pRpCtu", Name = "Changed", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<global::System.String> __p_F9EjGBWHJEcNrrX7mNsVcg;
            /// <summary>
            /// Queue node fed with Arguments on each Call. Its spread output becomes
            /// Command_Queue_Out.
            /// </summary>
            [ElementAttribute(TracingId = 318739, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "RWutbVz4RwJWeJQOsopsXW", Name = "Queue", IsManaged = true, IsAutoGenerated = true)]
            public _VL_Collections_.Collections.Spread.Queue_Dsg6LDbSTKKNmL4xybMFXh<global::System.String> __p_RWaplFw1MbUOwHMCxfbrNS;
            /// <summary>
            /// Executor node that launches the executable. Call reassigns it from its Update
            /// result, like the other nodes.
            /// </summary>
            [ElementAttribute(TracingId = 318697, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "MBiXrM1egA0NTT2ipOemhm", Name = "Executor", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.System.Executor_RtZZ4FyuI4GMMxV2NAEzhf __p_MBzZoA0hhY6PLX1ayGpdpz;
            /// <summary>
            /// Meant to be called repeatedly; each call advances each of the three nodes once.
            /// Example: a previous Call saw "--status --full", then Velocity(3) sets "--velocity
            /// 3". The detector reports a change, so the executor's execute input is true even with
            /// Execute_In false. Later calls with no new command pass false unless Execute_In is
            /// true.
            /// </summary>
            public override Commands_C Call(
                global::System.Boolean Execute_In, 
                out global::System.IObservable<global::System.String> Output_Out, 
                out global::System.IObservable<global::System.String> Error_Out, 
                out global::System.Int32 Id_Out, 
                out global::System.Boolean IsRunning_Out, 
                out global::VL.Lib.Collections.Spread<global::System.String> Command_Queue_Out)
            {
                // Reads Arguments once, so the detector, the queue and the executor all see the
                // same text in this call.
                global::System.String numStr_0 = this.Arguments;
                global::System.Boolean silence_5 = __slot_SxEVn4VJcfKPPvWEY7pnK4;
                global::VL.Lib.IO.Path executorPath_4 = this.ticcmdPath;
                global::System.Int32 capacity_5 = __slot_IaeY6zHAkM8N4FGNlAiDU2;
                _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<global::System.String> _ControlInstance_F9EjGBWHJEcNrrX7mNsVcg_15;
                global::System.Boolean changed_16;
                global::System.Boolean initial_17;
                // changed_16 reports whether the text differs from what the previous Call passed.
                // Calling the same builder twice between calls therefore gives no change.
                _ControlInstance_F9EjGBWHJEcNrrX7mNsVcg_15 = __p_F9EjGBWHJEcNrrX7mNsVcg.Update(@numStr_0, out  changed_16, out  initial_17);
                // Stores the returned detector, so the next Call compares against this call's
                // text.
                __p_F9EjGBWHJEcNrrX7mNsVcg = _ControlInstance_F9EjGBWHJEcNrrX7mNsVcg_15;
                // Either a new command or an explicit Execute_In request triggers a run. To run an
                // unchanged command again, Execute_In must be true.
                global::System.Boolean ExecuteCMD_151 = changed_16 | Execute_In;
                global::System.Int32 num_191 = 100;
                _VL_Collections_.Collections.Spread.Queue_Dsg6LDbSTKKNmL4xybMFXh<global::System.String> _InstanceQueueT_RWaplFw1MbUOwHMCxfbrNS_66;
                global::VL.Lib.Collections.Spread<global::System.String> queue_68;
                // Updates the queue with this call's text, the constant 100, the static flag and
                // the change flag. The spread it returns becomes Command_Queue_Out.
                _InstanceQueueT_RWaplFw1MbUOwHMCxfbrNS_66 = __p_RWaplFw1MbUOwHMCxfbrNS.Update(@numStr_0, @num_191, @silence_5, @changed_16, out  queue_68);
                __p_RWaplFw1MbUOwHMCxfbrNS = _InstanceQueueT_RWaplFw1MbUOwHMCxfbrNS_66;
                // Converts the Path to its string form for the executor.
                global::System.String path_259 = (global::System.String)executorPath_4;
                global::System.String directory_260; global::System.String fileName_260; global::System.String extension_260;
                // Splits the path into parts. Only the directory part is used, and it goes to the
                // executor next to the full path.
                executorPath_4.Filename(out directory_260, out fileName_260, out extension_260);
                _CoreLibBasics_.System.Executor_RtZZ4FyuI4GMMxV2NAEzhf node_6;
                global::System.IObservable<global::System.String> stdout_6; global::System.IObservable<global::System.String> stderr_6; global::System.IObservable<global::System.Int32> exit_6; global::System.Int32 id_6; global::System.Boolean ready_6; global::System.Int32 queueLength_6;
                // Advances the executor with the path, the arguments, the directory, the run
                // trigger and the static value of 5. The returned instance replaces the stored
                // one, so its state carries across calls.
                node_6 = __p_MBzZoA0hhY6PLX1ayGpdpz.Update(@path_259, @numStr_0, @directory_260, @ExecuteCMD_151, @capacity_5, out  stdout_6, out  stderr_6, out  exit_6, out  id_6, out  ready_6, out  queueLength_6);
                __p_MBzZoA0hhY6PLX1ayGpdpz = node_6;
                Output_Out = stdout_6;
                Error_Out = stderr_6;
                Id_Out = id_6;
                // IsRunning_Out receives the executor's ready output.
                IsRunning_Out = ready_6;
                Command_Queue_Out = queue_68;
                return this;
            }
            public override Commands_C Kill()
            {
                return this;
            }
            /// <summary>
            /// Exit safe start and energize the device.
            /// </summary>
            public override Commands_C Energize()
            {
                // Uses the fixed energize prefix as the whole argument line, with no value
                // appended.
                global::System.String text_1 = __slot_PU00aDVZKKPMBqlYzORVSE;
                this.Arguments = text_1;
                return this;
            }
            /// <summary>
            /// Show all available device status
            /// </summary>
            public override Commands_C Status()
            {
                // Replaces the argument line with the full-status request. Like Energize, it
                // appends nothing.
                global::System.String text_40 = __slot_KhUMj9mM0NzPRmcpEstdyr;
                this.Arguments = text_40;
                return this;
            }
            /// <summary>
            /// De-energize the device
            /// </summary>
            public override Commands_C DeMenergize()
            {
                // Replaces the argument line with the fixed de-energize prefix.
                global::System.String text_42 = __slot_GC5pK3D6LnoQb4zqW4iGPT;
                this.Arguments = text_42;
                return this;
            }
            /// <summary>
            /// Set Target Position
            /// </summary>
            public override Commands_C Position(
                global::System.Int32 Position_In)
            {
                global::System.String value_45 = __slot_QQLdUQN5mNFMlZtNgrLjlM;
                // The integer is turned into text and appended after the prefix, which ends with a
                // space.
                global::System.String obj_45 = VL.Lib.Primitive.Object.ObjectHelpers.ToString((object)Position_In);
                // Example: Position(1000) gives "--resume --pause-on-error --position 1000".
                global::System.String obj_41 = VL.Lib.Primitive.StringExtensions.Plus(value_45, obj_45);
                this.Arguments = obj_41;
                // Also keeps the built text in its own instance field.
                __slot_CROvGjn1214QLBnJ6JRSJZ = obj_41;
                return this;
            }
            /// <summary>
            ///     (manpage) Sets the target velocity.
            ///Units are in usteps per 10000 seconds.
            ///The value must be between -2147483648 and 2147483647, and it specifies
            ///the velocity in microsteps per 10000 seconds. 
            /// </summary>
            public override Commands_C Velocity(
                [SerializedDefaultValue("3", false)]
                global::System.Int32 Velocity_In)
            {
                global::System.String value_61 = __slot_CsB2xgJgXt3LINn8diUkhM;
                global::System.String obj_61 = VL.Lib.Primitive.Object.ObjectHelpers.ToString((object)Velocity_In);
                // For example 3 gives "--velocity 3", a velocity of 3 microsteps per 10000 seconds.
                global::System.String obj_33 = VL.Lib.Primitive.StringExtensions.Plus(value_61, obj_61);
                this.Arguments = obj_33;
                // Keeps the built velocity text in its own instance field as well.
                __slot_Okj64R36pI6QQAKQeRh5xF = obj_33;
                return this;
            }
            /// <summary>
            /// Replace this path for the one that points to the binary
            /// </summary>
            public override Commands_C SetPath(
                [SerializedDefaultValue("dependencies\\ticcmd.exe", false)]
                global::VL.Lib.IO.Path tccmdPath_In)
            {
                // Only stores the path; Arguments stays as it is, so Call sees no change. The new
                // path takes effect on the next Call that runs the executor.
                this.ticcmdPath = tccmdPath_In;
                return this;
            }
            public override Commands_C CleanArguments()
            {
                // Sets Arguments to the empty prefix constant. Call runs only on a change or on
                // Execute_In, so clearing between two identical commands makes the second one
                // count as a change again. A Call made while Arguments is cleared also sees the
                // clearing as a change.
                global::System.String text_22 = __slot_BlcmYi3MSJHN2YS9URSx0A;
                this.Arguments = text_22;
                return this;
            }
            public override Commands_C Home(
                TICStepperDriver.TICEnums.HomeMode HomeMode_In)
            {
                global::System.String value_149 = __slot_JSbfDZ9CHiUNDGypaEr4nH;
                // TICEnumNodes.HomeMode turns the enum into the text that is appended after
                // "--home ".
                global::System.String obj_149 = TICStepperDriver.TICEnums.TICEnumNodes.HomeMode(HomeMode_In);
                global::System.String obj_91 = VL.Lib.Primitive.StringExtensions.Plus(value_149, obj_149);
                this.Arguments = obj_91;
                return this;
            }
            /// <summary>
            /// In this mode, the given position will be interpreted as the the device's initial position
            /// </summary>
            public override Commands_C SetPosition(
                global::System.Int32 Position_In)
            {
                // Example: SetPosition(0) gives "--halt-and-set-position 0", and the text is also
                // kept in its own instance field.
                global::System.String value_47 = __slot_AseYCmtgcNdPo5L0H7xUV8;
                global::System.String obj_47 = VL.Lib.Primitive.Object.ObjectHelpers.ToString((object)Position_In);
                global::System.String obj_44 = VL.Lib.Primitive.StringExtensions.Plus(value_47, obj_47);
                this.Arguments = obj_44;
                __slot_M0BDQOH9cfUNK1fCCKYMyP = obj_44;
                return this;
            }
            /// <summary>
            /// (manpage) Reset the TIC’s command timeout.
            ///</summary>
            public override Commands_C ResetCommandTimeout()
            {
                // Replaces the argument line with the fixed reset-command-timeout flag; no value
                // is appended.
                global::System.String text_138 = __slot_QHV8cMKsvPxOY12Xb9FR1V;
                this.Arguments = text_138;
                return this;
            }
            /// <summary>
            /// Reset the TIC and start it up again as if it had just been powered on
            /// </summary>
            public override Commands_C Reset()
            {
                // Replaces the argument line with the reset prefix; no value is appended.
                global::System.String text_125 = __slot_O0dIWWbTKqdOcXOTD0OgzX;
                this.Arguments = text_125;
                return this;
            }
            /// <summary>
            /// (manpage) Sets the maximum speed.
            ///See DRV8825 speed settings for some example units and how to convert.
            ///The value must be between 0 and 2147483647, and it specifies the max
            ///speed in microsteps per 10000 seconds.
            /// </summary>
            public override Commands_C SetMaxSpeed(
                global::System.Int32 MaxSpeed_In)
            {
                global::System.String value_53 = __slot_Ube17POMeIEL79ajyjzgu8;
                global::System.String obj_53 = VL.Lib.Primitive.Object.ObjectHelpers.ToString((object)MaxSpeed_In);
                // Example: SetMaxSpeed(2000000) gives "--max-speed 2000000". The value is appended
                // as given.
                global::System.String obj_35 = VL.Lib.Primitive.StringExtensions.Plus(value_53, obj_53);
                this.Arguments = obj_35;
                return this;
            }
            /// <summary>
            /// (manpage) Sets the starting speed.
            /// </summary>
            public override Commands_C SetSatrtingSpeed(
                global::System.Int32 StartingSpeed_In)
            {
                global::System.String value_77 = __slot_ARgoUNFgWufLIIwXiPPHFG;
                global::System.String obj_77 = VL.Lib.Primitive.Object.ObjectHelpers.ToString((object)StartingSpeed_In);
                // The same prefix-plus-number pattern as SetMaxSpeed, using the starting-speed
                // prefix. For example, 500 gives "--starting-speed 500".
                global::System.String obj_36 = VL.Lib.Primitive.StringExtensions.Plus(value_77, obj_77);
                this.Arguments = obj_36;
                return this;
            }
            /// <summary>
            /// (manpage) Sets the maximum acceleration.
            ///See DRV8825 speed settings for some example units and how to convert.
            ///The value must be between 0 and 2147483647, and it specifies the max
            ///acceleration in microsteps per 100 seconds^2.
            ///</summary>
            public override Commands_C SetMaxAcceleration(
                global::System.Int32 MaxAcceleration_In)
            {
                global::System.String value_48 = __slot_JHjGW5UJRLAPhCK6IBUAdI;
                global::System.String obj_48 = VL.Lib.Primitive.Object.ObjectHelpers.ToString((object)MaxAcceleration_In);
                // Example: SetMaxAcceleration(10000) gives "--max-accel 10000".
                global::System.String obj_31 = VL.Lib.Primitive.StringExtensions.Plus(value_48, obj_48);
                this.Arguments = obj_31;
                return this;
            }
            /// <summary>
            /// (manpage) Sets the maximum deceleration.
            ///See DRV8825 speed settings for some example units and how to convert.
            /// </summary>
            public override Commands_C SetMaxDeceleration(
                global::System.Int32 MaxDeceleration_In)
            {
                global::System.String value_51 = __slot_UZaYIvYfM3iNfZTULzv3ME;
                global::System.String obj_51 = VL.Lib.Primitive.Object.ObjectHelpers.ToString((object)MaxDeceleration_In);
                // Example: SetMaxDeceleration(10000) gives "--max-decel 10000".
                global::System.String obj_32 = VL.Lib.Primitive.StringExtensions.Plus(value_51, obj_51);
                this.Arguments = obj_32;
                return this;
            }
            public override Commands_C HaltAndHold()
            {
                // Replaces the argument line with the fixed halt-and-hold flag.
                global::System.String text_136 = __slot_Roqx1IfVuvqOBirhEbUHSZ;
                this.Arguments = text_136;
                return this;
            }
            /// <summary>
            /// Sets the microstep mode (1x-32x)
            /// </summary>
            public override Commands_C SetStepMode(
                TICStepperDriver.TICEnums.StepMode StepMode_In)
            {
                global::System.String value_122 = __slot_NDpE7p2AEh2MoOftyqLmyH;
                // TICEnumNodes.StepMode turns the enum into the text that is appended after
                // "--step-mode ".
                global::System.String obj_122 = TICStepperDriver.TICEnums.TICEnumNodes.StepMode(StepMode_In);
                global::System.String obj_89 = VL.Lib.Primitive.StringExtensions.Plus(value_122, obj_122);
                this.Arguments = obj_89;
                return this;
            }
            /// <summary>
            /// (manpage) Sets the stepper driver decay mode (fast/slow/mixed/auto)
            ///</summary>
            public override Commands_C SetDecayMode(
                TICStepperDriver.TICEnums.DecayMode StepMode_In)
            {
                global::System.String value_121 = __slot_IQQ0NOtLkXpNOXNEXlQzmQ;
                // TICEnumNodes.DecayMode turns the enum into the text that is appended after
                // "--decay ".
                global::System.String obj_121 = TICStepperDriver.TICEnums.TICEnumNodes.DecayMode(StepMode_In);
                global::System.String obj_90 = VL.Lib.Primitive.StringExtensions.Plus(value_121, obj_121);
                this.Arguments = obj_90;
                return this;
            }
            public override Commands_C __Create__(NodeContext Node_Context)
            {
                // Throws InsufficientExecutionStackException when too little stack is left, before
                // any node is built.
                global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
                // Resets the per-instance fields and Arguments, so a new node starts with no
                // pending command.
                __slot_CROvGjn1214QLBnJ6JRSJZ = @"";
                __slot_Okj64R36pI6QQAKQeRh5xF = @"";
                __slot_JvX6TWPbsWvOmrsFQl540l = _CoreLibBasics_.IO.Path._Operations_.CreateDefault();
                __slot_M0BDQOH9cfUNK1fCCKYMyP = @"";
                this.Arguments = @"";
                // ticcmdPath first gets Path's default value and is then overwritten with the
                // static ticcmd.exe default.
                ticcmdPath = _CoreLibBasics_.IO.Path._Operations_.CreateDefault();
                global::VL.Lib.IO.Path _default_MzGpUYwRrPGPAomJc41Au1_126 = __slot_MzGpUYwRrPGPAomJc41Au1;
                ticcmdPath = _default_MzGpUYwRrPGPAomJc41Au1_126;
                // Each inner node gets its own sub-context of this node's context, keyed by
                // document id, persistent id and tracing id.
                _CoreLibBasics_.System.Executor_RtZZ4FyuI4GMMxV2NAEzhf _InstanceNode_MBzZoA0hhY6PLX1ayGpdpz_59 = _CoreLibBasics_.System.Executor_RtZZ4FyuI4GMMxV2NAEzhf.Create(Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "MBiXrM1egA0NTT2ipOemhm", 318697));
                __p_MBzZoA0hhY6PLX1ayGpdpz = _InstanceNode_MBzZoA0hhY6PLX1ayGpdpz_59;
                VL.Core.NodeContext _context_108 = Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "F9OiMYDMEVaOcqM6pRpCtu", 318726);
                global::System.Boolean initialized_108 = true;
                _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<global::System.String> _InstanceControl_F9EjGBWHJEcNrrX7mNsVcg_109 = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<global::System.String>.Create<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>(_context_108, initialized_108);
                __p_F9EjGBWHJEcNrrX7mNsVcg = _InstanceControl_F9EjGBWHJEcNrrX7mNsVcg_109;
                _VL_Collections_.Collections.Spread.Queue_Dsg6LDbSTKKNmL4xybMFXh<global::System.String> _InstanceQueue_RWaplFw1MbUOwHMCxfbrNS_131 = _VL_Collections_.Collections.Spread.Queue_Dsg6LDbSTKKNmL4xybMFXh<global::System.String>.Create(Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "RWutbVz4RwJWeJQOsopsXW", 318739));
                __p_RWaplFw1MbUOwHMCxfbrNS = _InstanceQueue_RWaplFw1MbUOwHMCxfbrNS_131;
                return this;
            }
            public override Commands_C __CreateDefault__()
            {
                // Makes the same field resets as __Create__, but without the stack check and
                // without sub-contexts for the nodes. ticcmdPath keeps Path's default value
                // instead of the ticcmd.exe default.
                __slot_CROvGjn1214QLBnJ6JRSJZ = @"";
                __slot_Okj64R36pI6QQAKQeRh5xF = @"";
                __slot_JvX6TWPbsWvOmrsFQl540l = _CoreLibBasics_.IO.Path._Operations_.CreateDefault();
                __slot_M0BDQOH9cfUNK1fCCKYMyP = @"";
                this.Arguments = @"";
                this.ticcmdPath = _CoreLibBasics_.IO.Path._Operations_.CreateDefault();
                // The three nodes come from their own CreateDefault methods rather than Create.
                __p_F9EjGBWHJEcNrrX7mNsVcg = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<global::System.String>.CreateDefault<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>(); 
                __p_RWaplFw1MbUOwHMCxfbrNS = _VL_Collections_.Collections.Spread.Queue_Dsg6LDbSTKKNmL4xybMFXh<global::System.String>.CreateDefault(); 
                __p_MBzZoA0hhY6PLX1ayGpdpz = _CoreLibBasics_.System.Executor_RtZZ4FyuI4GMMxV2NAEzhf.CreateDefault(); 
                return this;
            }
            public override void Dispose()
            {
                // Releases the change detector, the queue and the executor through
                // CompilationHelper.SafeDispose. The string and path fields are left as they are.
                VL.Core.CompilationHelper.SafeDispose(__p_F9EjGBWHJEcNrrX7mNsVcg);
                VL.Core.CompilationHelper.SafeDispose(__p_RWaplFw1MbUOwHMCxfbrNS);
                VL.Core.CompilationHelper.SafeDispose(__p_MBzZoA0hhY6PLX1ayGpdpz);
            }
            /// <summary>
            /// Runs once for the type, before its first use, and fills every static field the
            /// builders and Call read. Most prefixes end with a space, so an appended value stays
            /// separate from its flag.
            /// </summary>
            static Impl()
            {
                __slot_PU00aDVZKKPMBqlYzORVSE = @"--energize --exit-safe-start --pause-on-error";
                __slot_KhUMj9mM0NzPRmcpEstdyr = @"--status --full";
                __slot_GC5pK3D6LnoQb4zqW4iGPT = @"--deenergize --pause-on-error";
                // Position's prefix carries --resume and --pause-on-error ahead of --position, so
                // each Position run passes all three flags.
                __slot_QQLdUQN5mNFMlZtNgrLjlM = @"--resume --pause-on-error --position ";
                __slot_CsB2xgJgXt3LINn8diUkhM = @"--velocity ";
                {
                    // Deserializes the default executable path from the relative text
                    // dependencies\ticcmd.exe.
                    global::VL.Lib.IO.Path _default_MzGpUYwRrPGPAomJc41Au1_126 = VL.Core.CompilationHelper.Deserialize<global::VL.Lib.IO.Path>(@"dependencies\ticcmd.exe", false, "JS3v9VxqyTHP2hvrqvOsyk", "MzGpUYwRrPGPAomJc41Au1");
                    __slot_MzGpUYwRrPGPAomJc41Au1 = _default_MzGpUYwRrPGPAomJc41Au1_126;
                }
                __slot_BlcmYi3MSJHN2YS9URSx0A = @"";
                __slot_JSbfDZ9CHiUNDGypaEr4nH = @"--home ";
                __slot_AseYCmtgcNdPo5L0H7xUV8 = @"--halt-and-set-position ";
                __slot_QHV8cMKsvPxOY12Xb9FR1V = @"--reset-command-timeout";
                __slot_O0dIWWbTKqdOcXOTD0OgzX = @"--reset ";
                __slot_Ube17POMeIEL79ajyjzgu8 = @"--max-speed ";
                __slot_ARgoUNFgWufLIIwXiPPHFG = @"--starting-speed ";
                __slot_JHjGW5UJRLAPhCK6IBUAdI = @"--max-accel ";
                __slot_UZaYIvYfM3iNfZTULzv3ME = @"--max-decel ";
                __slot_Roqx1IfVuvqOBirhEbUHSZ = @"--halt-and-hold";
                __slot_NDpE7p2AEh2MoOftyqLmyH = @"--step-mode ";
                __slot_IQQ0NOtLkXpNOXNEXlQzmQ = @"--decay ";
                // The static false flag goes to the queue and the static 5 goes to the executor,
                // on every Call.
                __slot_SxEVn4VJcfKPPvWEY7pnK4 = false;
                __slot_IaeY6zHAkM8N4FGNlAiDU2 = 5;
            }
            /// <summary>
            /// Copies field by field for cloning. The node fields are assigned directly from other,
            /// not rebuilt.
            /// </summary>
            internal Impl(Impl other) : base(other)
            {
                __slot_CROvGjn1214QLBnJ6JRSJZ = other.__slot_CROvGjn1214QLBnJ6JRSJZ;
                __slot_Okj64R36pI6QQAKQeRh5xF = other.__slot_Okj64R36pI6QQAKQeRh5xF;
                __slot_JvX6TWPbsWvOmrsFQl540l = other.__slot_JvX6TWPbsWvOmrsFQl540l;
                __slot_M0BDQOH9cfUNK1fCCKYMyP = other.__slot_M0BDQOH9cfUNK1fCCKYMyP;
                this.Arguments = other.Arguments;
                this.ticcmdPath = other.ticcmdPath;
                this.__p_F9EjGBWHJEcNrrX7mNsVcg = other.__p_F9EjGBWHJEcNrrX7mNsVcg;
                this.__p_RWaplFw1MbUOwHMCxfbrNS = other.__p_RWaplFw1MbUOwHMCxfbrNS;
                this.__p_MBzZoA0hhY6PLX1ayGpdpz = other.__p_MBzZoA0hhY6PLX1ayGpdpz;
            }
            protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
            {
                // For each field, GetValueOrExisting takes the value under the given key or keeps
                // the current one. The node fields are keyed by their persistent ids, such as
                // __p_F9RpTPWAUMoEilG3tVhAsl, and not by their field names.
                return __WITH__(
                    CompilationHelper.GetValueOrExisting<global::System.String>(values, "__slot_CROvGjn1214QLBnJ6JRSJZ", ref __slot_CROvGjn1214QLBnJ6JRSJZ),
                    CompilationHelper.GetValueOrExisting<global::System.String>(values, "__slot_Okj64R36pI6QQAKQeRh5xF", ref __slot_Okj64R36pI6QQAKQeRh5xF),
                    CompilationHelper.GetValueOrExisting<global::VL.Lib.IO.Path>(values, "__slot_JvX6TWPbsWvOmrsFQl540l", ref __slot_JvX6TWPbsWvOmrsFQl540l),
                    CompilationHelper.GetValueOrExisting<global::System.String>(values, "__slot_M0BDQOH9cfUNK1fCCKYMyP", ref __slot_M0BDQOH9cfUNK1fCCKYMyP),
                    CompilationHelper.GetValueOrExisting<global::System.String>(values, "Arguments", ref Arguments),
                    CompilationHelper.GetValueOrExisting<global::VL.Lib.IO.Path>(values, "ticcmdPath", ref ticcmdPath),
                    CompilationHelper.GetValueOrExisting<_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<global::System.String>>(values, "__p_F9OiMYDMEVaOcqM6pRpCtu", ref __p_F9EjGBWHJEcNrrX7mNsVcg),
                    CompilationHelper.GetValueOrExisting<_VL_Collections_.Collections.Spread.Queue_Dsg6LDbSTKKNmL4xybMFXh<global::System.String>>(values, "__p_RWutbVz4RwJWeJQOsopsXW", ref __p_RWaplFw1MbUOwHMCxfbrNS),
                    CompilationHelper.GetValueOrExisting<_CoreLibBasics_.System.Executor_RtZZ4FyuI4GMMxV2NAEzhf>(values, "__p_MBiXrM1egA0NTT2ipOemhm", ref __p_MBzZoA0hhY6PLX1ayGpdpz));
            }
            /// <summary>
            /// Parameters shadow the fields of the same names, so each assignment below copies a
            /// parameter into the field.
            /// </summary>
            internal Commands_C __WITH__(
                 global::System.String __slot_CROvGjn1214QLBnJ6JRSJZ,
                 global::System.String __slot_Okj64R36pI6QQAKQeRh5xF,
                 global::VL.Lib.IO.Path __slot_JvX6TWPbsWvOmrsFQl540l,
                 global::System.String __slot_M0BDQOH9cfUNK1fCCKYMyP,
                 global::System.String Arguments,
                 global::VL.Lib.IO.Path ticcmdPath,
                 _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<global::System.String> __p_F9EjGBWHJEcNrrX7mNsVcg,
                 _VL_Collections_.Collections.Spread.Queue_Dsg6LDbSTKKNmL4xybMFXh<global::System.String> __p_RWaplFw1MbUOwHMCxfbrNS,
                 _CoreLibBasics_.System.Executor_RtZZ4FyuI4GMMxV2NAEzhf __p_MBzZoA0hhY6PLX1ayGpdpz)
            {
                // Writes into this same instance and returns it, so no new object is made.
                // Proxy.WithTarget then sees the same reference and keeps the existing proxy.
                var result = this;
                result.__slot_CROvGjn1214QLBnJ6JRSJZ = __slot_CROvGjn1214QLBnJ6JRSJZ;
                result.__slot_Okj64R36pI6QQAKQeRh5xF = __slot_Okj64R36pI6QQAKQeRh5xF;
                result.__slot_JvX6TWPbsWvOmrsFQl540l = __slot_JvX6TWPbsWvOmrsFQl540l;
                result.__slot_M0BDQOH9cfUNK1fCCKYMyP = __slot_M0BDQOH9cfUNK1fCCKYMyP;
                result.Arguments = Arguments;
                result.ticcmdPath = ticcmdPath;
                result.__p_F9EjGBWHJEcNrrX7mNsVcg = __p_F9EjGBWHJEcNrrX7mNsVcg;
                result.__p_RWaplFw1MbUOwHMCxfbrNS = __p_RWaplFw1MbUOwHMCxfbrNS;
                result.__p_MBzZoA0hhY6PLX1ayGpdpz = __p_MBzZoA0hhY6PLX1ayGpdpz;
                return result;
            }
        }
        /// <summary>
        /// Each member calls the same member on target and passes the result through WithTarget.
        /// When the target returns itself, the caller keeps this proxy; any other returned object
        /// is wrapped in a new Proxy.
        /// </summary>
        [Serializable]
        [ProxyImpl]
        public sealed class Proxy : Commands_C, global::VL.Core.IProxy
        {
            /// <summary>
            /// Factory that created this proxy. It is not serialized and can be replaced through
            /// IProxy.Factory.
            /// </summary>
            [NonSerialized]
            private VL.Core.ProxyFactory factory;
            /// <summary>
            /// The wrapped implementation. It can be replaced through IProxy.Target.
            /// </summary>
            private Commands_C target;
            /// <summary>
            /// Set by Dispose and reported through IProxy.IsDisposed.
            /// </summary>
            private bool disposed;
            /// <summary>
            /// Takes context and identity from the wrapped value, points the target's __SELF__ back
            /// at this proxy and registers the proxy with the factory. Every new proxy that
            /// WithTarget makes goes through the same steps.
            /// </summary>
            public Proxy(VL.Core.ProxyFactory factory, Commands_C value) : base(value.Context, value.Identity)
            {
                this.factory = factory;
                target = value;
                target.__SELF__ = this;
                factory.Register(this);
            }
            VL.Core.ProxyFactory global::VL.Core.IProxy.Factory
            {
                get
                {
                    return factory;
                }
                set
                {
                    factory = value;
                }
            }
            global::VL.Core.IVLObject global::VL.Core.IProxy.Target
            {
                get
                {
                    return target;
                }

                set
                {
                    // The cast throws InvalidCastException when the new target is not a
                    // Commands_C.
                    target = (Commands_C)value;
                }
            }
            bool global::VL.Core.IProxy.IsDisposed
            {
                get
                {
                    return disposed;
                }
            }
            public override Commands_C __Create__(NodeContext Node_Context)
            {
                // Impl.__Create__ returns itself, so this returns the same proxy.
                return WithTarget(target.__Create__(Node_Context));
            }
            public override Commands_C Call(bool Execute_In, out global::System.IObservable<global::System.String> Output_Out, out global::System.IObservable<global::System.String> Error_Out, out global::System.Int32 Id_Out, out global::System.Boolean IsRunning_Out, out global::VL.Lib.Collections.Spread<global::System.String> Command_Queue_Out)
            {
                // The out values come from the target unchanged.
                return WithTarget(target.Call(Execute_In, out Output_Out, out Error_Out, out Id_Out, out IsRunning_Out, out Command_Queue_Out));
            }
            public override Commands_C Kill()
            {
                return WithTarget(target.Kill());
            }
            public override Commands_C Energize()
            {
                return WithTarget(target.Energize());
            }
            public override Commands_C Status()
            {
                return WithTarget(target.Status());
            }
            public override Commands_C DeMenergize()
            {
                return WithTarget(target.DeMenergize());
            }
            public override Commands_C Position(global::System.Int32 Position_In)
            {
                return WithTarget(target.Position(Position_In));
            }
            public override Commands_C Velocity([SerializedDefaultValue("3", false)]global::System.Int32 Velocity_In)
            {
                return WithTarget(target.Velocity(Velocity_In));
            }
            public override Commands_C SetPath([SerializedDefaultValue("dependencies\\ticcmd.exe", false)]global::VL.Lib.IO.Path tccmdPath_In)
            {
                return WithTarget(target.SetPath(tccmdPath_In));
            }
            public override Commands_C CleanArguments()
            {
                return WithTarget(target.CleanArguments());
            }
            public override Commands_C Home(TICStepperDriver.TICEnums.HomeMode HomeMode_In)
            {
                return WithTarget(target.Home(HomeMode_In));
            }
            public override Commands_C SetPosition(global::System.Int32 Position_In)
            {
                return WithTarget(target.SetPosition(Position_In));
            }
            public override Commands_C ResetCommandTimeout()
            {
                return WithTarget(target.ResetCommandTimeout());
            }
            public override Commands_C Reset()
            {
                return WithTarget(target.Reset());
            }
            public override Commands_C SetMaxSpeed(global::System.Int32 MaxSpeed_In)
            {
                return WithTarget(target.SetMaxSpeed(MaxSpeed_In));
            }
            public override Commands_C SetSatrtingSpeed(global::System.Int32 StartingSpeed_In)
            {
                return WithTarget(target.SetSatrtingSpeed(StartingSpeed_In));
            }
            public override Commands_C SetMaxAcceleration(global::System.Int32 MaxAcceleration_In)
            {
                return WithTarget(target.SetMaxAcceleration(MaxAcceleration_In));
            }
            public override Commands_C SetMaxDeceleration(global::System.Int32 MaxDeceleration_In)
            {
                return WithTarget(target.SetMaxDeceleration(MaxDeceleration_In));
            }
            public override Commands_C HaltAndHold()
            {
                return WithTarget(target.HaltAndHold());
            }
            public override Commands_C SetStepMode(TICStepperDriver.TICEnums.StepMode StepMode_In)
            {
                return WithTarget(target.SetStepMode(StepMode_In));
            }
            public override Commands_C SetDecayMode(TICStepperDriver.TICEnums.DecayMode StepMode_In)
            {
                return WithTarget(target.SetDecayMode(StepMode_In));
            }
            public override Commands_C __CreateDefault__()
            {
                return WithTarget(target.__CreateDefault__());
            }
            public override void Dispose()
            {
                // Marks the proxy disposed before disposing the target. It calls the target's
                // public Dispose directly, not the IDisposable path that makes a service registry
                // current.
                disposed = true;
                target.Dispose();
            }
            Commands_C WithTarget(Commands_C value)
            {
                // Keeps this proxy when the target returned itself, which every Impl method shown
                // does.
                if (object.ReferenceEquals(value, target)) return this;
                // Any other result gets a new proxy with the same factory, which registers it
                // again.
                return new Proxy(factory, value);
            }
            protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
            {
                // Forwards __With__. Impl.__With__ returns its own instance, so this normally
                // yields the same proxy.
                return WithTarget((Commands_C)target.__With__(values));
            }
        }
        /// <summary>
        /// Builds proxies over Impl. Create and CreateDefault reach it as
        /// ProxyFactory&lt;Factory&gt;.Current.Value.
        /// </summary>
        public class Factory : ProxyFactory<Factory>
        {
            public virtual Commands_C New(NodeContext context, uint identity)
            {
                // Each call makes a new, uninitialized Impl and wraps it. Create and CreateDefault
                // then run __Create__ or __CreateDefault__ on it.
                return new Proxy(this, new Impl(context, identity));
            }
            public override Type GetTargetType()
            {
                // Reports Impl as the type that this factory's proxies wrap.
                return typeof(Impl);
            }
            public override IProxy Wrap(object target)
            {
                // Wraps an existing object. The cast throws InvalidCastException when target is
                // not a Commands_C.
                return new Proxy(this, (Commands_C)target);
            }
        }
    }
}
