/*
 * Holds one immutable snapshot of a camera's state: a view matrix, its inverse, a zoom value and
 * two flags stored negated, as not idle and renderer not hovered. Join takes the idle and hovered
 * flags, negates them and stores them through __With__. __With__ makes a new instance only when
 * some value really differs. Split reads the fields back and negates the flags a second time, so
 * callers get idle and hovered exactly as they passed them to Join. CreateDefault hands out one
 * lazily built, shared default instance.
 */
using Xenko.Core.Mathematics;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows.Forms;
using VL.Core;
using Matrix = Xenko.Core.Mathematics.Matrix;

#pragma warning disable IDE0001
#pragma warning disable IDE1006
namespace _VL_Cameras_.Editors._2D.Advanced
{
    // Codegenerated code

    [Serializable]
    [VL.Core.ElementAttribute(TracingId = 11985u, PersistentId="LoFN5ZaM9SYOwk6ntuwxnm", IsImmutable=true)]
    public class CameraState_R : VLObject
{

        /// <summary>
        /// Filled by Join from its own argument and not computed from View, so nothing here checks
        /// that it really is the inverse.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 11991u, PersistentId="GwbNxZ6GW5ZQRsB2Z98CNt", Name="Inverse View")]
        public Matrix Inverse_View;
    
        /// <summary>
        /// Stored negated: Join with Idle_In true stores false here, and Split turns it back into
        /// Idle_Out true.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 11994u, PersistentId="SlIKZ2n3zFHNKcj8k4m4sq", Name="Not Idle")]
        public bool Not_Idle;
    
        [VL.Core.ElementAttribute(TracingId = 12059u, PersistentId="I5LX2NJRGscONimG29ilBK", Name="Renderer Not Hovered")]
        public bool Renderer_Not_Hovered;
    
        [VL.Core.ElementAttribute(TracingId = 11988u, PersistentId="PL4xoskVjAlPxqDzoEYpVG")]
        public Matrix View;
    
        [VL.Core.ElementAttribute(TracingId = 11993u, PersistentId="OW9YSbnQ27ZMcipIT0qH45")]
        public float Zoom;
    
        
        /// <summary>
        /// Forces the context to immutable whatever the caller passes, so instances built here take
        /// the copy-on-change path in __With__.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public CameraState_R(NodeContext context, uint identity, Matrix Inverse_View, bool Not_Idle, bool Renderer_Not_Hovered, Matrix View, float Zoom)
         : base(context.WithIsImmutable(true), identity)
        {
            // assign inputs
            this.Inverse_View = Inverse_View;
            this.Not_Idle = Not_Idle;
            this.Renderer_Not_Hovered = Renderer_Not_Hovered;
            this.View = View;
            this.Zoom = Zoom;
        }
        
        /// <summary>
        /// Returns this when nothing changed, which lets callers compare by reference to detect a
        /// change.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public CameraState_R __With__(Matrix Inverse_View, bool Not_Idle, bool Renderer_Not_Hovered, Matrix View, float Zoom)
        {
            // In the immutable case the existing instance is never written to, so any code holding
            // it keeps seeing the old values.
            if (this.Context.IsImmutable)
            {
                // Matrices are compared by value through the default equality comparer, and zoom
                // by exact float equality.
                if (!(EqualityComparer<Matrix>.Default.Equals(Inverse_View, this.Inverse_View) && Not_Idle == this.Not_Idle && Renderer_Not_Hovered == this.Renderer_Not_Hovered && EqualityComparer<Matrix>.Default.Equals(View, this.View) && Zoom == this.Zoom))
                {
                    // The new instance keeps the same Context and Identity, so it counts as a new
                    // version of the same element.
                    return new CameraState_R(this.Context, this.Identity, Inverse_View, Not_Idle, Renderer_Not_Hovered, View, Zoom);
                }
            }
            else
            {
                // Reached only for a mutable context, where the fields are overwritten and the
                // same instance comes back.
                this.Inverse_View = Inverse_View;
                this.Not_Idle = Not_Idle;
                this.Renderer_Not_Hovered = Renderer_Not_Hovered;
                this.View = View;
                this.Zoom = Zoom;
            }
            return this;
        }
        
        [VL.Core.CompilerServices.CreateNew()]
        public static CameraState_R Create(NodeContext Node_Context)
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            // Runs after the stack check, so the new instance gets a fresh identity and the
            // immutable context.
            Node_Context = Node_Context.WithIsImmutable(true);
            return new CameraState_R(Node_Context, VLObject.NewIdentity(), _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault(), false, false, _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault(), (float)0);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public CameraState_R Update()
        {
            return this;
        }
        
        /// <summary>
        /// Negates both flags before storing them. For example, Idle_In false and
        /// Renderer_Hovered_In true store Not_Idle true and Renderer_Not_Hovered false.
        /// </summary>
        public CameraState_R Join(Matrix View_In, Matrix Inverse_View_In, float Zoom_In, bool Idle_In, bool Renderer_Hovered_In)
        {
            var Renderer_Hovered_In_6_1_0_1 = true;
            var Renderer_Not_Hovered_In = default(bool);
            
            if (Renderer_Hovered_In_6_1_0_1)
            {
                // With the selector fixed to true, this negation is the branch that runs.
                Renderer_Not_Hovered_In = !Renderer_Hovered_In;
            }
            else
            {
                Renderer_Not_Hovered_In = Renderer_Hovered_In;
            }
            
            var Idle_In_6_1_0_1 = true;
            var Not_Idle_In = default(bool);
            
            if (Idle_In_6_1_0_1)
            {
                Not_Idle_In = !Idle_In;
            }
            else
            {
                Not_Idle_In = Idle_In;
            }
            
            // The arguments are reordered to match the order of __With__'s parameters.
            return __With__(Inverse_View_In, Not_Idle_In, Renderer_Not_Hovered_In, View_In, Zoom_In);
        }
        
        /// <summary>
        /// Returns this unchanged, so callers can chain on the same state after reading its values.
        /// </summary>
        public CameraState_R Split(out Matrix View_Out, out Matrix Inverse_View_Out, out float Zoom_Out, out bool Idle_Out, out bool Renderer_Hovered_Out)
        {
            // Input Pack (Split)
            var View_Out_1 = View;
            var Inverse_View_Out_1 = Inverse_View;
            var Zoom_Out_1 = Zoom;
            var Renderer_Hovered_temp = Renderer_Not_Hovered;
            var Renderer_Hovered_Out_6_1_0_1 = true;
            var Renderer_Hovered_Out_0_2_1 = default(bool);
            
            if (Renderer_Hovered_Out_6_1_0_1)
            {
                // Undoes the negation done in Join, turning the stored not-hovered flag back into
                // hovered.
                var Renderer_Hovered_Out_1_3_1 = !Renderer_Hovered_temp;
                Renderer_Hovered_Out_0_2_1 = Renderer_Hovered_Out_1_3_1;
            }
            else
            {
                Renderer_Hovered_Out_0_2_1 = Renderer_Hovered_temp;
            }
            var Idle_temp = Not_Idle;
            var Idle_Out_6_1_0_1 = true;
            var Idle_Out_1 = default(bool);
            
            if (Idle_Out_6_1_0_1)
            {
                // Negates the stored not-idle value again, giving back the idle flag that was
                // passed to Join.
                var Idle_Out_1_3_1 = !Idle_temp;
                Idle_Out_1 = Idle_Out_1_3_1;
            }
            else
            {
                Idle_Out_1 = Idle_temp;
            }
            
            View_Out = View_Out_1;
            Inverse_View_Out = Inverse_View_Out_1;
            Zoom_Out = Zoom_Out_1;
            Idle_Out = Idle_Out_1;
            Renderer_Hovered_Out = Renderer_Hovered_Out_0_2_1;
            return this;
        }
        
        /// <summary>
        /// Null until the first CreateDefault call, then shared by every later call.
        /// </summary>
        private static CameraState_R __DEFAULT__;
        
        [VL.Core.CompilerServices.CreateDefault()]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public static CameraState_R CreateDefault()
        {
            var result = __DEFAULT__;
            // This is a null check, so the default instance is built only once.
            if (!(result is object))
            {
                result = BuildDefault();
                __DEFAULT__ = result;
            }
            return result;
        }
        
        /// <summary>
        /// Uses the default node context with identity matrices' default, false flags and zero
        /// zoom, the same values as Create.
        /// </summary>
        internal static CameraState_R BuildDefault()
        {
            return new CameraState_R(NodeContext.Default, VLObject.NewIdentity(), _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault(), false, false, _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault(), (float)0);
        }
    }
}
