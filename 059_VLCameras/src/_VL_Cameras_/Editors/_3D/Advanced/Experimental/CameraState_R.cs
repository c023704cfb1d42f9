/*
 * Holds a snapshot of camera state as an immutable record. It covers the view, projection,
 * view-projection and inverse-view matrices, position, interest point, field of view, distance,
 * the active viewport and four-rooms setting, and hover and idle flags. Join and Split move values
 * in and out of the record. The hovered and idle inputs are stored negated, as
 * Renderer_Not_Hovered and Not_Idle, and are negated back on the way out. All updates go through
 * __With__, which copies only on change and keeps the record's context and identity.
 * __RunCameraState passes an input record through Join and then Split, using static default
 * matrices and vectors with zero and false scalars.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Lib.Basics;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Diagnostics;
using System.Runtime.CompilerServices;
using _CoreLibBasics_._2D;
using _CoreLibBasics_._3D;

#pragma warning disable 219, 162

namespace _VL_Cameras_.Editors._3D.Advanced.Experimental
{
    [System.Serializable]
    [Record(Name = "CameraState_", HasCategories = false, IsImmutable = true)]
    public class CameraState_R : VLObject
    {
        
        /// <summary>
        /// Parameters follow alphabetical field order, which differs from the pin order of Join and
        /// Split. The context is handed to the base marked immutable, and the values are stored
        /// without range checks.
        /// </summary>
        public CameraState_R(NodeContext context, uint identity, int Active_Viewport, float Distance, bool Four_Rooms, float FOV, Xenko.Core.Mathematics.Vector3 Interest, Xenko.Core.Mathematics.Matrix Inverse_View, bool Not_Idle, Xenko.Core.Mathematics.Vector3 Position, Xenko.Core.Mathematics.Matrix Projection, bool Renderer_Not_Hovered, Xenko.Core.Mathematics.Matrix View, Xenko.Core.Mathematics.Matrix View_Projection) : base(context.WithIsImmutable(true), identity)
        {
            this.Active_Viewport = Active_Viewport;
            this.Distance = Distance;
            this.Four_Rooms = Four_Rooms;
            this.FOV = FOV;
            this.Interest = Interest;
            this.Inverse_View = Inverse_View;
            this.Not_Idle = Not_Idle;
            this.Position = Position;
            this.Projection = Projection;
            this.Renderer_Not_Hovered = Renderer_Not_Hovered;
            this.View = View;
            this.View_Projection = View_Projection;
        }
    
        [VL.Core.ElementAttribute()]
        [global::VL.Core.ElementName("Active Viewport")]
        public int Active_Viewport;
        
        [VL.Core.ElementAttribute()]
        public float Distance;
        
        [VL.Core.ElementAttribute()]
        [global::VL.Core.ElementName("Four Rooms")]
        public bool Four_Rooms;
        
        [VL.Core.ElementAttribute()]
        public float FOV;
        
        [VL.Core.ElementAttribute()]
        public Xenko.Core.Mathematics.Vector3 Interest;
        
        [VL.Core.ElementAttribute()]
        [global::VL.Core.ElementName("Inverse View")]
        public Xenko.Core.Mathematics.Matrix Inverse_View;
        
        /// <summary>
        /// Under an immutable context, all twelve fields are compared: ints, floats and bools with
        /// !=, vectors and matrices with their default equality. A new record sharing this context
        /// and identity is built only if some field differs; otherwise this is returned. Under a
        /// mutable context each field is assigned in place and this is returned. A NaN in Distance
        /// or FOV never equals itself, so it always forces a new record.
        /// </summary>
        public CameraState_R __With__(int Active_Viewport, float Distance, bool Four_Rooms, float FOV, Xenko.Core.Mathematics.Vector3 Interest, Xenko.Core.Mathematics.Matrix Inverse_View, bool Not_Idle, Xenko.Core.Mathematics.Vector3 Position, Xenko.Core.Mathematics.Matrix Projection, bool Renderer_Not_Hovered, Xenko.Core.Mathematics.Matrix View, Xenko.Core.Mathematics.Matrix View_Projection)
        {
            if (Context.IsImmutable)
            {
                var result = (Active_Viewport != this.Active_Viewport || Distance != this.Distance || Four_Rooms != this.Four_Rooms || FOV != this.FOV || !EqualityComparer<Xenko.Core.Mathematics.Vector3>.Default.Equals(Interest, this.Interest) || !EqualityComparer<Xenko.Core.Mathematics.Matrix>.Default.Equals(Inverse_View, this.Inverse_View) || Not_Idle != this.Not_Idle || !EqualityComparer<Xenko.Core.Mathematics.Vector3>.Default.Equals(Position, this.Position) || !EqualityComparer<Xenko.Core.Mathematics.Matrix>.Default.Equals(Projection, this.Projection) || Renderer_Not_Hovered != this.Renderer_Not_Hovered || !EqualityComparer<Xenko.Core.Mathematics.Matrix>.Default.Equals(View, this.View) || !EqualityComparer<Xenko.Core.Mathematics.Matrix>.Default.Equals(View_Projection, this.View_Projection)) 
                ? new CameraState_R(Context, Identity, Active_Viewport, Distance, Four_Rooms, FOV, Interest, Inverse_View, Not_Idle, Position, Projection, Renderer_Not_Hovered, View, View_Projection)
                : this;
                
                return result;
            }
            else
            {
                this.Active_Viewport = Active_Viewport;
                this.Distance = Distance;
                this.Four_Rooms = Four_Rooms;
                this.FOV = FOV;
                this.Interest = Interest;
                this.Inverse_View = Inverse_View;
                this.Not_Idle = Not_Idle;
                this.Position = Position;
                this.Projection = Projection;
                this.Renderer_Not_Hovered = Renderer_Not_Hovered;
                this.View = View;
                this.View_Projection = View_Projection;
                
                return this;
            }
        }
        
        /// <summary>
        /// Stored negated: Join writes !Idle_In and Split returns !Not_Idle as Idle_Out.
        /// </summary>
        [VL.Core.ElementAttribute()]
        [global::VL.Core.ElementName("Not Idle")]
        public bool Not_Idle;
        
        [VL.Core.ElementAttribute()]
        public Xenko.Core.Mathematics.Vector3 Position;
        
        [VL.Core.ElementAttribute()]
        public Xenko.Core.Mathematics.Matrix Projection;
        
        /// <summary>
        /// Stored negated in the same way as Not_Idle: Join writes !Renderer_Hovered_In and Split
        /// returns the negation as Renderer_Hovered_Out.
        /// </summary>
        [VL.Core.ElementAttribute()]
        [global::VL.Core.ElementName("Renderer Not Hovered")]
        public bool Renderer_Not_Hovered;
        
        [VL.Core.ElementAttribute()]
        public Xenko.Core.Mathematics.Matrix View;
        
        [VL.Core.ElementAttribute()]
        [global::VL.Core.ElementName("View Projection")]
        public Xenko.Core.Mathematics.Matrix View_Projection;
        
        [CreateNew()]
        public static CameraState_R Create(NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when too little stack remains, before the
            // record is built.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            
            
            Node_Context = Node_Context.WithIsImmutable(true);
            // Numbers start at zero, vectors and matrices at the library defaults, and flags at
            // false. Split therefore reports a fresh record as both hovered and idle.
            return new CameraState_R(Node_Context, NewIdentity(), 0, 0F, false, 0F, _CoreLibBasics_._3D.Vector3._Operations_.CreateDefault(), _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault(), false, _CoreLibBasics_._3D.Vector3._Operations_.CreateDefault(), _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault(), false, _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault(), _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault());
        }
        
        public CameraState_R Join(Xenko.Core.Mathematics.Matrix View_Projection_In, Xenko.Core.Mathematics.Matrix View_In, Xenko.Core.Mathematics.Matrix Projection_In, Xenko.Core.Mathematics.Matrix Inverse_View_In, Xenko.Core.Mathematics.Vector3 Position_In, Xenko.Core.Mathematics.Vector3 Interest_In, float FOV_In, float Distance_In, bool Four_Rooms_In, int Active_Viewport_In, bool Renderer_Hovered_In, bool Idle_In)
        {
            // Reorders the pins into __With__'s parameter order and negates the two flag inputs.
            // For example, Idle_In=false and Renderer_Hovered_In=true store Not_Idle=true and
            // Renderer_Not_Hovered=false.
            return (__With__((Active_Viewport_In), (Distance_In), (Four_Rooms_In), (FOV_In), (Interest_In), (Inverse_View_In), (true ? ! Idle_In : Idle_In), (Position_In), (Projection_In), (true ? ! Renderer_Hovered_In : Renderer_Hovered_In), (View_In), (View_Projection_In)));
        }
        
        /// <summary>
        /// Calling Join on a null Input_In throws NullReferenceException. With both flag inputs
        /// false, the joined record has Not_Idle and Renderer_Not_Hovered true, zero FOV, Distance
        /// and Active_Viewport, Four_Rooms false, and the static default matrices and vectors. If
        /// Input_In already holds exactly these values under an immutable context, Input_In itself
        /// is returned. Otherwise a new record carrying its context and identity is returned.
        /// </summary>
        public static CameraState_R __RunCameraState(CameraState_R Input_In)
        {
            var View_Projection_In = __View_Projection13;
            var View_In = __View14;
            var Projection_In = __Projection15;
            var Inverse_View_In = __Inverse_View16;
            var Position_In = __Position17;
            var Interest_In = __Interest18;
            var FOV_In = 0F;
            var Distance_In = 0F;
            var Four_Rooms_In = false;
            var Active_Viewport_In = 0;
            var Renderer_Hovered_In = false;
            var Idle_In = false;
            
            var __call__result_0 = (Input_In.Join(View_Projection_In, View_In, Projection_In, Inverse_View_In, Position_In, Interest_In, FOV_In, Distance_In, Four_Rooms_In, Active_Viewport_In, Renderer_Hovered_In, Idle_In));
            
            
            
            // Split returns the record it is called on, so __split__result_0 is the same reference
            // as the Join result.
            var __split__result_0 = (__call__result_0.Split(out var View_Projection_Out, out var View_Out, out var Projection_Out, out var Inverse_View_Out, out var Position_Out, out var Interest_Out, out var FOV_Out, out var Distance_Out, out var Four_Rooms_Out, out var Active_Viewport_Out, out var Renderer_Hovered_Out, out var Idle_Out));
            return __split__result_0;
        }
        
        
        /// <summary>
        /// These static values supply __RunCameraState's matrix and vector inputs. Each is set from
        /// the library's CreateDefault when the type is initialized.
        /// </summary>
        private static Xenko.Core.Mathematics.Matrix __View_Projection13 = _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault();
        private static Xenko.Core.Mathematics.Matrix __View14 = _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault();
        private static Xenko.Core.Mathematics.Matrix __Projection15 = _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault();
        private static Xenko.Core.Mathematics.Matrix __Inverse_View16 = _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault();
        private static Xenko.Core.Mathematics.Vector3 __Position17 = _CoreLibBasics_._3D.Vector3._Operations_.CreateDefault();
        private static Xenko.Core.Mathematics.Vector3 __Interest18 = _CoreLibBasics_._3D.Vector3._Operations_.CreateDefault();
        
        [CreateDefault()]
        public static CameraState_R CreateDefault()
        {
            // The first call builds the default and stores it in __DEFAULT__; later calls return
            // the stored record.
            return __DEFAULT__ ?? (__DEFAULT__ = CreateDefaultInstance());
        }
        
        private static CameraState_R __DEFAULT__;
        
        /// <summary>
        /// Uses the same values as Create, but with NodeContext.Default instead of a caller's
        /// context.
        /// </summary>
        internal static CameraState_R CreateDefaultInstance()
        {
            return new CameraState_R(NodeContext.Default, NewIdentity(), 0, 0F, false, 0F, _CoreLibBasics_._3D.Vector3._Operations_.CreateDefault(), _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault(), false, _CoreLibBasics_._3D.Vector3._Operations_.CreateDefault(), _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault(), false, _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault(), _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault());
        }
        
        /// <summary>
        /// Writes each field to its out parameter in Join's pin order. Renderer_Not_Hovered and
        /// Not_Idle are negated back to hovered and idle values, so Split after Join gives back
        /// every Join input. Returns this so the record can flow on.
        /// </summary>
        public CameraState_R Split(out Xenko.Core.Mathematics.Matrix View_Projection_Out, out Xenko.Core.Mathematics.Matrix View_Out, out Xenko.Core.Mathematics.Matrix Projection_Out, out Xenko.Core.Mathematics.Matrix Inverse_View_Out, out Xenko.Core.Mathematics.Vector3 Position_Out, out Xenko.Core.Mathematics.Vector3 Interest_Out, out float FOV_Out, out float Distance_Out, out bool Four_Rooms_Out, out int Active_Viewport_Out, out bool Renderer_Hovered_Out, out bool Idle_Out)
        {
            var __call__result_0 = (Not_Idle);
            var __call__result_1 = (Inverse_View);
            var __call__result_2 = (Position);
            var __call__result_3 = (View);
            var __call__result_4 = (Interest);
            var __call__result_5 = (Active_Viewport);
            var __call__result_6 = (View_Projection);
            var __call__result_7 = (Four_Rooms);
            var __call__result_8 = (FOV);
            var __call__result_9 = (Projection);
            var __call__result_10 = (Renderer_Not_Hovered);
            var __call__result_11 = (true ? ! __call__result_10 : __call__result_10);
            var __call__result_12 = (Distance);
            View_Projection_Out = __call__result_6;
            View_Out = __call__result_3;
            Projection_Out = __call__result_9;
            Inverse_View_Out = __call__result_1;
            Position_Out = __call__result_2;
            Interest_Out = __call__result_4;
            FOV_Out = __call__result_8;
            Distance_Out = __call__result_12;
            Four_Rooms_Out = __call__result_7;
            Active_Viewport_Out = __call__result_5;
            Renderer_Hovered_Out = __call__result_11;
            Idle_Out = (true ? ! __call__result_0 : __call__result_0);
            return this;
        }
    }
}
