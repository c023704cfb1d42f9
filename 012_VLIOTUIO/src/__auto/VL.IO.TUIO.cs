/*
 * Defines two node types for a visual dataflow runtime: an application node with an empty
 * lifecycle, and MotionArgs_R, which turns a stream of 2D positions into a velocity vector and a
 * scalar acceleration once per frame. MotionArgs_R behaves as an immutable record. Create or
 * CreateDefault builds it, and each Update call feeds in one position and returns either the same
 * instance or a changed copy. Two FrameDifference members carry the previous-frame state: one for
 * position and one for speed. Dispose hands both of them to a disposal helper.
 */
#pragma warning disable 1591

namespace _VL_IO_TUIO_.__auto
{
    #region Nodes

    /// <summary>
    /// Application node for the TUIO category. It holds no fields, its Update and Dispose do
    /// nothing besides fetching the context, and every creation path returns the instance
    /// unchanged.
    /// </summary>
    [global::System.SerializableAttribute()]
    [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "Lys6BmApaCtLuumAgvAWC1", TracingId = 408250U, Name = "VL.IO.TUIOApplication")]
    [global::VL.Core.CompilerServices.NameAttribute("VL.IO.TUIOApplication")]
    [global::VL.Core.CompilerServices.CategoryAttribute("IO.TUIO")]
    [global::VL.Core.CompilerServices.SmellAttribute(global::VL.Core.SymbolSmell.Highlight)]
    public sealed class VL_IO_TUIOApplication_Lys6BmApaCtLuumAgvAWC1 : global::VL.Core.PatchedObject, global::System.IDisposable
    {
        public VL_IO_TUIOApplication_Lys6BmApaCtLuumAgvAWC1()
        {
        }
    
        /// <summary>
        /// Used by Create and CreateDefault, which pass a fresh identity from
        /// PatchedObject.NewIdentity so that each node gets its own.
        /// </summary>
        public VL_IO_TUIOApplication_Lys6BmApaCtLuumAgvAWC1(global::VL.Core.NodeContext context, uint identity) : base(context, identity)
        {
        }
    
        /// <summary>
        /// Copy constructor. The node has no fields of its own, so only the base state is taken
        /// from other.
        /// </summary>
        public VL_IO_TUIOApplication_Lys6BmApaCtLuumAgvAWC1(global::_VL_IO_TUIO_.__auto.VL_IO_TUIOApplication_Lys6BmApaCtLuumAgvAWC1 other) : base(other)
        {
        }
    
        /// <summary>
        /// The values dictionary is ignored because there are no fields to override, so __WITH__
        /// always hands back this instance.
        /// </summary>
        protected override global::VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values)
        {
            return __WITH__();
        }

        #region Create
        
        [global::VL.Core.CompilerServices.CreateNewAttribute()]
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "UtmXm2pJKS6P4X80jb6CkR", Name = "Create")]
        [global::VL.Core.CompilerServices.SmellAttribute(global::VL.Core.SymbolSmell.Highlight)]
        [return: global::VL.Core.CompilerServices.PinAttribute("Output", global::VL.Model.PinVisibility.Show, true, global::VL.Model.PinGroupKind.Normal, 0)]
        public static global::_VL_IO_TUIO_.__auto.VL_IO_TUIOApplication_Lys6BmApaCtLuumAgvAWC1 Create([global::VL.Core.CompilerServices.PinAttribute("Node Context", global::VL.Model.PinVisibility.OnlyInSpread, false, global::VL.Model.PinGroupKind.Normal, 0)] global::VL.Core.NodeContext Node_Context)
        {
            // Create is a two-step process: construct with the caller's context and a new
            // identity, then run __Create__ to initialise. Callers should use Create rather than
            // the constructor so that the second step is not skipped.
            var node = new VL_IO_TUIOApplication_Lys6BmApaCtLuumAgvAWC1(Node_Context, global::VL.Core.PatchedObject.NewIdentity());
            return node.__Create__(Node_Context);
        }
        
        [global::VL.Core.CompilerServices.SmellAttribute(global::VL.Core.SymbolSmell.Highlight)]
        [return: global::VL.Core.CompilerServices.PinAttribute("Output", global::VL.Model.PinVisibility.Show, true, global::VL.Model.PinGroupKind.Normal, 0)]
        public VL_IO_TUIOApplication_Lys6BmApaCtLuumAgvAWC1 __Create__([global::VL.Core.CompilerServices.PinAttribute("Node Context", global::VL.Model.PinVisibility.OnlyInSpread, false, global::VL.Model.PinGroupKind.Normal, 0)] global::VL.Core.NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when the stack is nearly exhausted, so
            // deeply nested node creation fails with a clear error instead of overflowing.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return this;
        }
        
        [global::VL.Core.CompilerServices.CreateDefaultAttribute()]
        [global::VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
        [global::VL.Core.CompilerServices.SmellAttribute(global::VL.Core.SymbolSmell.Highlight)]
        [return: global::VL.Core.CompilerServices.PinAttribute("Output", global::VL.Model.PinVisibility.Show, true, global::VL.Model.PinGroupKind.Normal, 0)]
        public static global::_VL_IO_TUIO_.__auto.VL_IO_TUIOApplication_Lys6BmApaCtLuumAgvAWC1 CreateDefault()
        {
            // CreateDefault uses NodeContext.Default instead of a caller-supplied context. The
            // context is not marked immutable here, unlike in MotionArgs_R.
            var context = global::VL.Core.NodeContext.Default;
            var node = new VL_IO_TUIOApplication_Lys6BmApaCtLuumAgvAWC1(context, global::VL.Core.PatchedObject.NewIdentity());
            return node.__CreateDefault__();
        }
        
        [global::VL.Core.CompilerServices.SmellAttribute(global::VL.Core.SymbolSmell.Highlight)]
        [return: global::VL.Core.CompilerServices.PinAttribute("Output", global::VL.Model.PinVisibility.Show, true, global::VL.Model.PinGroupKind.Normal, 0)]
        public VL_IO_TUIOApplication_Lys6BmApaCtLuumAgvAWC1 __CreateDefault__()
        {
            var context = global::VL.Core.NodeContext.Default;
            return this;
        }
        
        #endregion Create
        #region Update
        
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "GmysIQpPJhUK9ymsa7ym67", Name = "Update")]
        [global::VL.Core.CompilerServices.SmellAttribute(global::VL.Core.SymbolSmell.Highlight)]
        [return: global::VL.Core.CompilerServices.PinAttribute("Output", global::VL.Model.PinVisibility.Show, true, global::VL.Model.PinGroupKind.Normal, 0)]
        public VL_IO_TUIOApplication_Lys6BmApaCtLuumAgvAWC1 Update()
        {
            // The context is fetched but not used. Update returns this, so the node's output never
            // changes from frame to frame.
            var context = this.__GetContext__();
            return this;
        }
        
        #endregion Update
        #region Dispose
        
        /// <summary>
        /// Public Dispose has no resources to release; only the context is read.
        /// </summary>
        public void Dispose()
        {
            var context = this.__GetContext__();
        }
        
        void global::System.IDisposable.Dispose()
        {
            // The explicit IDisposable path makes this node's service registry current if no
            // registry is current, calls Dispose, and ends the subscription when the using block
            // exits.
            using (global::VL.Core.ServiceRegistry.CurrentSubscription __SUBSCRIPTION__ = this.__GetServiceRegistry__().MakeCurrentIfNone())
            {
                Dispose();
            }
        }
        
        #endregion Dispose
        #region WITH
        
        /// <summary>
        /// Returns this, because the node has no state that could differ between copies.
        /// </summary>
        internal VL_IO_TUIOApplication_Lys6BmApaCtLuumAgvAWC1 __WITH__()
        {
            var _instance = this;
            return _instance;
        }
        
        #endregion WITH
    }
    #endregion Nodes
}

namespace _VL_IO_TUIO_.IO.TUIO
{
    #region Types
    
    /// <summary>
    /// Immutable per-frame motion record. __slot_QardJfqNLACLexr59eVpmb holds the last velocity,
    /// __slot_AgnTioEHZLrPUxwq5vPOUn the last position difference, __slot_UYEtUnaVf2gN3BSe7xJSBG
    /// the last input position, and DeltaTime the last frame time. PositionDifference and
    /// SpeedDifference keep the previous-frame state that Update needs.
    /// </summary>
    [global::System.SerializableAttribute()]
    [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "RgqRETpxtisMc3RtsbT8Mw", TracingId = 405691U, Name = "MotionArgs")]
    [global::VL.Core.CompilerServices.NameAttribute("MotionArgs")]
    public sealed class MotionArgs_R : global::VL.Core.PatchedObject, global::System.IDisposable
    {
        /// <summary>
        /// Cached default instance. CreateDefault fills it on first use and returns it afterwards
        /// while it is non-null.
        /// </summary>
        [global::VL.AppServices.CompilerServices.ElementAttribute(IsAutoGenerated = true)]
        public static global::_VL_IO_TUIO_.IO.TUIO.MotionArgs_R __DEFAULT__;
        
        /// <summary>
        /// Written by Update with the velocity: the position difference divided by the frame's time
        /// difference.
        /// </summary>
        [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 405731U, PersistentId = "QardJfqNLACLexr59eVpmb", DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "__slot_QardJfqNLACLexr59eVpmb")]
        public global::Stride.Core.Mathematics.Vector2 __slot_QardJfqNLACLexr59eVpmb;
        
        /// <summary>
        /// Frame time in seconds as float, copied from the clock by Update. It is used for change
        /// detection, while the velocity and acceleration maths use the local value from the same
        /// frame.
        /// </summary>
        [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 405732U, PersistentId = "FwDXCtraCpYMTxwFdwh0dT", DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "__slot_FwDXCtraCpYMTxwFdwh0dT")]
        public float DeltaTime;
        
        /// <summary>
        /// Written by Update with the out value diff from PositionDifference, the change in
        /// position reported for this frame.
        /// </summary>
        [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 405733U, PersistentId = "AgnTioEHZLrPUxwq5vPOUn", DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "__slot_AgnTioEHZLrPUxwq5vPOUn")]
        public global::Stride.Core.Mathematics.Vector2 __slot_AgnTioEHZLrPUxwq5vPOUn;
        
        /// <summary>
        /// The Position_In of the last Update that produced a new copy, or of the instance it
        /// returned unchanged.
        /// </summary>
        [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 405734U, PersistentId = "UYEtUnaVf2gN3BSe7xJSBG", DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "__slot_UYEtUnaVf2gN3BSe7xJSBG")]
        public global::Stride.Core.Mathematics.Vector2 __slot_UYEtUnaVf2gN3BSe7xJSBG;
        
        /// <summary>
        /// Tracks positions between frames. Update stores whatever instance
        /// PositionDifference.Update returns, so a replacement object is carried into the next
        /// record.
        /// </summary>
        [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 405704U, DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "SuKRgC4EXCoIajR9aNPq4v", Name = "FrameDifference", IsAutoGenerated = true, IsManaged = true)]
        public global::_CoreLibBasics_.Animation.FrameBased.FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<global::Stride.Core.Mathematics.Vector2> PositionDifference;
        
        /// <summary>
        /// Tracks speed between frames in the same way. Its out value diffSpeed is the basis for
        /// the scalar acceleration.
        /// </summary>
        [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 405717U, DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "Jz5BxznyXbQLT7if2rRPoJ", Name = "FrameDifference", IsAutoGenerated = true, IsManaged = true)]
        public global::_CoreLibBasics_.Animation.FrameBased.FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<float> SpeedDifference;
        
        public MotionArgs_R()
        {
        }
    
        public MotionArgs_R(global::VL.Core.NodeContext context, uint identity) : base(context, identity)
        {
        }
    
        /// <summary>
        /// Copy constructor used by Update and __WITH__, which then overwrite the changed fields
        /// through an object initializer.
        /// </summary>
        public MotionArgs_R(global::_VL_IO_TUIO_.IO.TUIO.MotionArgs_R other) : base(other)
        {
            this.__slot_QardJfqNLACLexr59eVpmb = other.__slot_QardJfqNLACLexr59eVpmb;
            this.DeltaTime = other.DeltaTime;
            this.__slot_AgnTioEHZLrPUxwq5vPOUn = other.__slot_AgnTioEHZLrPUxwq5vPOUn;
            this.__slot_UYEtUnaVf2gN3BSe7xJSBG = other.__slot_UYEtUnaVf2gN3BSe7xJSBG;
            // Both FrameDifference references are assigned as they stand, so a copy and its source
            // refer to the same tracker objects until a later Update replaces them.
            this.PositionDifference = other.PositionDifference;
            this.SpeedDifference = other.SpeedDifference;
        }
    
        protected override global::VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values)
        {
            // Each GetValueOrExisting reads one key from values and falls back to the current
            // field when the key is absent. The keys are exact strings: DeltaTime is read under
            // __slot_FwDXCtraCpYMTxwFdwh0dT, and the trackers under the __p_ prefix, so renaming a
            // field does not change its key. __WITH__ then decides whether a copy is needed.
            return __WITH__(global::VL.AppServices.CompilationHelper.GetValueOrExisting<global::Stride.Core.Mathematics.Vector2>(values, "__slot_QardJfqNLACLexr59eVpmb", ref this.__slot_QardJfqNLACLexr59eVpmb), global::VL.AppServices.CompilationHelper.GetValueOrExisting<float>(values, "__slot_FwDXCtraCpYMTxwFdwh0dT", ref this.DeltaTime), global::VL.AppServices.CompilationHelper.GetValueOrExisting<global::Stride.Core.Mathematics.Vector2>(values, "__slot_AgnTioEHZLrPUxwq5vPOUn", ref this.__slot_AgnTioEHZLrPUxwq5vPOUn), global::VL.AppServices.CompilationHelper.GetValueOrExisting<global::Stride.Core.Mathematics.Vector2>(values, "__slot_UYEtUnaVf2gN3BSe7xJSBG", ref this.__slot_UYEtUnaVf2gN3BSe7xJSBG), global::VL.AppServices.CompilationHelper.GetValueOrExisting<global::_CoreLibBasics_.Animation.FrameBased.FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<global::Stride.Core.Mathematics.Vector2>>(values, "__p_SuKRgC4EXCoIajR9aNPq4v", ref this.PositionDifference), global::VL.AppServices.CompilationHelper.GetValueOrExisting<global::_CoreLibBasics_.Animation.FrameBased.FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<float>>(values, "__p_Jz5BxznyXbQLT7if2rRPoJ", ref this.SpeedDifference));
        }

        #region Create
        
        [global::VL.Core.CompilerServices.CreateNewAttribute()]
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "KGsLKKYV3LrMOd4XnsMVO7", Name = "Create")]
        [return: global::VL.Core.CompilerServices.PinAttribute("Output", global::VL.Model.PinVisibility.Show, true, global::VL.Model.PinGroupKind.Normal, 0)]
        public static global::_VL_IO_TUIO_.IO.TUIO.MotionArgs_R Create([global::VL.Core.CompilerServices.PinAttribute("Node Context", global::VL.Model.PinVisibility.OnlyInSpread, false, global::VL.Model.PinGroupKind.Normal, 0)] global::VL.Core.NodeContext Node_Context)
        {
            // The context is marked immutable before construction, which matches the
            // copy-on-change style of Update and __WITH__.
            Node_Context = Node_Context.WithIsImmutable(true);
            var node = new MotionArgs_R(Node_Context, global::VL.Core.PatchedObject.NewIdentity());
            return node.__Create__(Node_Context);
        }
        
        [return: global::VL.Core.CompilerServices.PinAttribute("Output", global::VL.Model.PinVisibility.Show, true, global::VL.Model.PinGroupKind.Normal, 0)]
        public MotionArgs_R __Create__([global::VL.Core.CompilerServices.PinAttribute("Node Context", global::VL.Model.PinVisibility.OnlyInSpread, false, global::VL.Model.PinGroupKind.Normal, 0)] global::VL.Core.NodeContext Node_Context)
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            var ctx = Node_Context;
            // Each tracker gets its own sub-context keyed by document id, persistent id and
            // tracing id, so the two FrameDifference instances are told apart in that context.
            var positionDifference = global::_CoreLibBasics_.Animation.FrameBased.FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<global::Stride.Core.Mathematics.Vector2>.Create<__AdaptiveImplementations__AZ908mWZ2z6L9D48TsQ9JW>(ctx.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "SuKRgC4EXCoIajR9aNPq4v", 405704U));
            var speedDifference = global::_CoreLibBasics_.Animation.FrameBased.FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<float>.Create<__AdaptiveImplementations__AZ908mWZ2z6L9D48TsQ9JW>(ctx.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "Jz5BxznyXbQLT7if2rRPoJ", 405717U));
            var _instance = this;
            // All three vectors start at Vector2's default and DeltaTime starts at 0, so the first
            // Update compares against zeros.
            this.__slot_QardJfqNLACLexr59eVpmb = global::_CoreLibBasics_._2D.Vector2._Operations_.CreateDefault();
            this.DeltaTime = 0f;
            this.__slot_AgnTioEHZLrPUxwq5vPOUn = global::_CoreLibBasics_._2D.Vector2._Operations_.CreateDefault();
            this.__slot_UYEtUnaVf2gN3BSe7xJSBG = global::_CoreLibBasics_._2D.Vector2._Operations_.CreateDefault();
            this.PositionDifference = positionDifference;
            this.SpeedDifference = speedDifference;
            return _instance;
        }
        
        [global::VL.Core.CompilerServices.CreateDefaultAttribute()]
        [global::VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
        [global::VL.Core.CompilerServices.SmellAttribute(global::VL.Core.SymbolSmell.Highlight)]
        [return: global::VL.Core.CompilerServices.PinAttribute("Output", global::VL.Model.PinVisibility.Show, true, global::VL.Model.PinGroupKind.Normal, 0)]
        public static global::_VL_IO_TUIO_.IO.TUIO.MotionArgs_R CreateDefault()
        {
            // Fast path: if a default has already been cached, it is shared instead of building a
            // new one.
            var __default = global::_VL_IO_TUIO_.IO.TUIO.MotionArgs_R.__DEFAULT__;
            if (__default is object)
            { return __default; }
            // The local function builds the default with an immutable default context and runs
            // __CreateDefault__ on it.
            global::_VL_IO_TUIO_.IO.TUIO.MotionArgs_R __COMPUTE__()
            {
                var context = global::VL.Core.NodeContext.Default.WithIsImmutable(true);
                var node = new MotionArgs_R(context, global::VL.Core.PatchedObject.NewIdentity());
                return node.__CreateDefault__();
            }
            // The assignment stores the result in __DEFAULT__ and also returns it, so the first
            // caller and later callers get the same object.
            return global::_VL_IO_TUIO_.IO.TUIO.MotionArgs_R.__DEFAULT__ = __COMPUTE__();
        }
        
        [global::VL.Core.CompilerServices.SmellAttribute(global::VL.Core.SymbolSmell.Highlight)]
        [return: global::VL.Core.CompilerServices.PinAttribute("Output", global::VL.Model.PinVisibility.Show, true, global::VL.Model.PinGroupKind.Normal, 0)]
        public MotionArgs_R __CreateDefault__()
        {
            // Unlike __Create__, the trackers come from FrameDifference.CreateDefault without any
            // sub-context.
            var context = global::VL.Core.NodeContext.Default;
            var _instance = this;
            this.__slot_QardJfqNLACLexr59eVpmb = global::_CoreLibBasics_._2D.Vector2._Operations_.CreateDefault();
            this.DeltaTime = 0f;
            this.__slot_AgnTioEHZLrPUxwq5vPOUn = global::_CoreLibBasics_._2D.Vector2._Operations_.CreateDefault();
            this.__slot_UYEtUnaVf2gN3BSe7xJSBG = global::_CoreLibBasics_._2D.Vector2._Operations_.CreateDefault();
            this.PositionDifference = global::_CoreLibBasics_.Animation.FrameBased.FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<global::Stride.Core.Mathematics.Vector2>.CreateDefault<__AdaptiveImplementations__AZ908mWZ2z6L9D48TsQ9JW>();
            this.SpeedDifference = global::_CoreLibBasics_.Animation.FrameBased.FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<float>.CreateDefault<__AdaptiveImplementations__AZ908mWZ2z6L9D48TsQ9JW>();
            return _instance;
        }
        
        #endregion Create
        #region Update
        
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "JBzFcJzlKbnOJcKKq560gL", Name = "Update")]
        [return: global::VL.Core.CompilerServices.PinAttribute("Output", global::VL.Model.PinVisibility.Show, true, global::VL.Model.PinGroupKind.Normal, 0)]
        public MotionArgs_R Update([global::VL.Core.CompilerServices.PinAttribute("Position", global::VL.Model.PinVisibility.Show, false, global::VL.Model.PinGroupKind.Normal, 0)] global::Stride.Core.Mathematics.Vector2 Position_In, [global::VL.Core.CompilerServices.PinAttribute("Velocity", global::VL.Model.PinVisibility.Show, false, global::VL.Model.PinGroupKind.Normal, 0)] out global::Stride.Core.Mathematics.Vector2 Velocity_Out, [global::VL.Core.CompilerServices.PinAttribute("Acceleration", global::VL.Model.PinVisibility.Show, false, global::VL.Model.PinGroupKind.Normal, 0)] out float Acceleration_Out)
        {
            var context = this.__GetContext__();
            // Feeds the new position to the position tracker. The returned tracker is kept in a
            // local until the change test at the end, and diff is the position change used below.
            var positionDifference = PositionDifference.Update<__AdaptiveImplementations__AZ908mWZ2z6L9D48TsQ9JW>(Position_In, out var diff);
            global::VL.Lib.Animation.IFrameClock frameClock;
            // The frame clock is fetched on each call, not stored in the record.
            global::_CoreLibBasics_.Animation._Operations_.FrameClock(out frameClock);
            // TimeDifference gives the elapsed time as a double. It is narrowed to float in the
            // next step so that it matches the float and Vector2 arithmetic.
            global::_CoreLibBasics_.Animation.IFrameClock._Operations_.TimeDifference(frameClock, out double timeDiff);
            global::_CoreLibBasics_.Primitive.Float64._Operations_.ToFloat32(timeDiff, out float deltaTime);
            // Velocity is diff scaled by 1/deltaTime. For example, diff (3, 4) over 0.5 s gives
            // velocity (6, 8).
            global::_CoreLibBasics_._2D.Vector2._Operations_.OperatorDivide_Scale(diff, deltaTime, out global::Stride.Core.Mathematics.Vector2 velocity);
            // Speed uses the length of diff rather than of velocity. For diff (3, 4) the length is
            // 5, and 5 / 0.5 gives a speed of 10, which equals the length of the velocity.
            global::_CoreLibBasics_._2D.Vector2._Operations_.Length(diff, out float diffLen);
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorDivide(diffLen, deltaTime, out float speed);
            // The speed tracker works like the position tracker. If the previous frame's speed was
            // 6, diffSpeed is 4.
            var speedDifference = SpeedDifference.Update<__AdaptiveImplementations__AZ908mWZ2z6L9D48TsQ9JW>(speed, out var diffSpeed);
            // Acceleration is a scalar: the change in speed divided by time. With diffSpeed 4 and
            // deltaTime 0.5 the result is 8. The direction of the change is not kept.
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorDivide_Scale(diffSpeed, deltaTime, out float acceleration);
            Velocity_Out = velocity;
            Acceleration_Out = acceleration;
            var _this = this;
            // Returns this only when both trackers are equal to the stored ones and the frame
            // time, velocity, diff and position all match the stored fields. Otherwise it returns
            // a copy holding all six new values, so callers must use the returned instance, not
            // the old one.
            return (global::System.Collections.Generic.EqualityComparer<global::_CoreLibBasics_.Animation.FrameBased.FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<global::Stride.Core.Mathematics.Vector2>>.Default.Equals(positionDifference, PositionDifference) && global::System.Collections.Generic.EqualityComparer<global::_CoreLibBasics_.Animation.FrameBased.FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<float>>.Default.Equals(speedDifference, SpeedDifference) && deltaTime == DeltaTime && !(velocity != __slot_QardJfqNLACLexr59eVpmb) && !(diff != __slot_AgnTioEHZLrPUxwq5vPOUn) && !(Position_In != __slot_UYEtUnaVf2gN3BSe7xJSBG)) ? _this : new MotionArgs_R(this) {PositionDifference = positionDifference, SpeedDifference = speedDifference, DeltaTime = deltaTime, __slot_QardJfqNLACLexr59eVpmb = velocity, __slot_AgnTioEHZLrPUxwq5vPOUn = diff, __slot_UYEtUnaVf2gN3BSe7xJSBG = Position_In};
        }
        
        #endregion Update
        #region Dispose
        
        /// <summary>
        /// Nothing needs releasing in the try block. The finally block hands both trackers to the
        /// disposal helper, position first and then speed.
        /// </summary>
        public void Dispose()
        {
            var context = this.__GetContext__();
            try
            {
            }
            finally
            {
                // Because the copy constructor shares trackers, disposing one record hands the
                // same tracker objects used by copies made from it to the helper.
                global::VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(this.PositionDifference);
                global::VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(this.SpeedDifference);
            }
        }
        
        void global::System.IDisposable.Dispose()
        {
            // Makes this record's service registry current for the duration of Dispose, if no
            // registry is current, and ends the subscription afterwards.
            using (global::VL.Core.ServiceRegistry.CurrentSubscription __SUBSCRIPTION__ = this.__GetServiceRegistry__().MakeCurrentIfNone())
            {
                Dispose();
            }
        }
        
        #endregion Dispose
        #region WITH
        
        internal MotionArgs_R __WITH__(global::Stride.Core.Mathematics.Vector2 __slot_QardJfqNLACLexr59eVpmb_copy, float DeltaTime_copy, global::Stride.Core.Mathematics.Vector2 __slot_AgnTioEHZLrPUxwq5vPOUn_copy, global::Stride.Core.Mathematics.Vector2 __slot_UYEtUnaVf2gN3BSe7xJSBG_copy, global::_CoreLibBasics_.Animation.FrameBased.FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<global::Stride.Core.Mathematics.Vector2> PositionDifference_copy, global::_CoreLibBasics_.Animation.FrameBased.FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<float> SpeedDifference_copy)
        {
            var _instance = this;
            // Returns this when every argument matches its field, using operators for the vectors
            // and floats and default equality for the trackers. Any single difference produces one
            // new copy holding all six arguments.
            return (__slot_QardJfqNLACLexr59eVpmb_copy != this.__slot_QardJfqNLACLexr59eVpmb || DeltaTime_copy != this.DeltaTime || __slot_AgnTioEHZLrPUxwq5vPOUn_copy != this.__slot_AgnTioEHZLrPUxwq5vPOUn || __slot_UYEtUnaVf2gN3BSe7xJSBG_copy != this.__slot_UYEtUnaVf2gN3BSe7xJSBG || !global::System.Collections.Generic.EqualityComparer<global::_CoreLibBasics_.Animation.FrameBased.FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<global::Stride.Core.Mathematics.Vector2>>.Default.Equals(PositionDifference_copy, this.PositionDifference) || !global::System.Collections.Generic.EqualityComparer<global::_CoreLibBasics_.Animation.FrameBased.FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<float>>.Default.Equals(SpeedDifference_copy, this.SpeedDifference)) ? new MotionArgs_R(this) {__slot_QardJfqNLACLexr59eVpmb = __slot_QardJfqNLACLexr59eVpmb_copy, DeltaTime = DeltaTime_copy, __slot_AgnTioEHZLrPUxwq5vPOUn = __slot_AgnTioEHZLrPUxwq5vPOUn_copy, __slot_UYEtUnaVf2gN3BSe7xJSBG = __slot_UYEtUnaVf2gN3BSe7xJSBG_copy, PositionDifference = PositionDifference_copy, SpeedDifference = SpeedDifference_copy} : _instance;
        }
        
        #endregion WITH
    }
    #endregion Types
}

#pragma warning restore 1591
