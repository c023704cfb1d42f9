/*
 * Holds one set of camera control changes as an immutable record: distance, field-of-view,
 * interest, latitude and longitude deltas, plus idle and reset flags. Join and Split move values
 * in and out of the record. Idle is stored negated as Not_Idle on the way in and negated back on
 * the way out. Combine merges new inputs into the current record: it adds the deltas, ORs the
 * reset flag, and keeps the result active if either side is active. Every update goes through
 * __With__, which copies only when a value differs.
 */
using System;
using System.Collections.Generic;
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
    [Record(Name = "CameraControls_", HasCategories = false, IsImmutable = true)]
    public class CameraControls_R : VLObject
    {
        
        public CameraControls_R(NodeContext context, uint identity, float Distance_Delta, float FOV_Delta, Xenko.Core.Mathematics.Vector2 Interest_Delta, float Latitude_Delta, float Longitude_Delta, bool Not_Idle, bool Reset) : base(context.WithIsImmutable(true), identity)
        {
            this.Distance_Delta = Distance_Delta;
            this.FOV_Delta = FOV_Delta;
            this.Interest_Delta = Interest_Delta;
            this.Latitude_Delta = Latitude_Delta;
            this.Longitude_Delta = Longitude_Delta;
            this.Not_Idle = Not_Idle;
            this.Reset = Reset;
        }
    
        [VL.Core.ElementAttribute()]
        [global::VL.Core.ElementName("Distance Delta")]
        public float Distance_Delta;
        
        [VL.Core.ElementAttribute()]
        [global::VL.Core.ElementName("FOV Delta")]
        public float FOV_Delta;
        
        [VL.Core.ElementAttribute()]
        [global::VL.Core.ElementName("Interest Delta")]
        public Xenko.Core.Mathematics.Vector2 Interest_Delta;
        
        [VL.Core.ElementAttribute()]
        [global::VL.Core.ElementName("Latitude Delta")]
        public float Latitude_Delta;
        
        [VL.Core.ElementAttribute()]
        [global::VL.Core.ElementName("Longitude Delta")]
        public float Longitude_Delta;
        
        /// <summary>
        /// Stored negated: Join writes !Idle_In here and Split returns !Not_Idle as Idle_Out, so
        /// the default false reads as idle.
        /// </summary>
        [VL.Core.ElementAttribute()]
        [global::VL.Core.ElementName("Not Idle")]
        public bool Not_Idle;
        
        /// <summary>
        /// Combine merges this flag with a bitwise OR, so a reset requested by either side survives
        /// the merge.
        /// </summary>
        [VL.Core.ElementAttribute()]
        public bool Reset;
        
        /// <summary>
        /// Under an immutable context, every field is compared: floats with !=, the Vector2 with
        /// its default equality. A new record with the same context and identity is built only if
        /// at least one field differs; otherwise this is returned unchanged. Under a mutable
        /// context the fields are overwritten in place and this is returned. A NaN float never
        /// equals itself, so passing NaN always produces a new record.
        /// </summary>
        public CameraControls_R __With__(float Distance_Delta, float FOV_Delta, Xenko.Core.Mathematics.Vector2 Interest_Delta, float Latitude_Delta, float Longitude_Delta, bool Not_Idle, bool Reset)
        {
            if (Context.IsImmutable)
            {
                var result = (Distance_Delta != this.Distance_Delta || FOV_Delta != this.FOV_Delta || !EqualityComparer<Xenko.Core.Mathematics.Vector2>.Default.Equals(Interest_Delta, this.Interest_Delta) || Latitude_Delta != this.Latitude_Delta || Longitude_Delta != this.Longitude_Delta || Not_Idle != this.Not_Idle || Reset != this.Reset) 
                ? new CameraControls_R(Context, Identity, Distance_Delta, FOV_Delta, Interest_Delta, Latitude_Delta, Longitude_Delta, Not_Idle, Reset)
                : this;
                
                return result;
            }
            else
            {
                this.Distance_Delta = Distance_Delta;
                this.FOV_Delta = FOV_Delta;
                this.Interest_Delta = Interest_Delta;
                this.Latitude_Delta = Latitude_Delta;
                this.Longitude_Delta = Longitude_Delta;
                this.Not_Idle = Not_Idle;
                this.Reset = Reset;
                
                return this;
            }
        }
        
        [CreateNew()]
        public static CameraControls_R Create(NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when too little stack remains, before any
            // record is built.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            
            
            Node_Context = Node_Context.WithIsImmutable(true);
            // All deltas start at zero, Interest_Delta at the library's default Vector2, and both
            // flags false, so a new record reads as idle with no reset.
            return new CameraControls_R(Node_Context, NewIdentity(), 0F, 0F, _CoreLibBasics_._2D.Vector2._Operations_.CreateDefault(), 0F, 0F, false, false);
        }
        
        public CameraControls_R Join(float Longitude_Delta_In, float Latitude_Delta_In, float FOV_Delta_In, Xenko.Core.Mathematics.Vector2 Interest_Delta_In, float Distance_Delta_In, bool Reset_In, bool Idle_In)
        {
            // The ternary always takes its true branch, so Not_Idle becomes !Idle_In; the other
            // inputs pass through unchanged, reordered into __With__'s parameter order.
            return (__With__((Distance_Delta_In), (FOV_Delta_In), (Interest_Delta_In), (Latitude_Delta_In), (Longitude_Delta_In), (true ? ! Idle_In : Idle_In), (Reset_In)));
        }
        
        /// <summary>
        /// Returns the fields in Join's pin order, negating Not_Idle back into Idle_Out, so Split
        /// after Join gives back every Join input.
        /// </summary>
        public CameraControls_R Split(out float Longitude_Delta_Out, out float Latitude_Delta_Out, out float FOV_Delta_Out, out Xenko.Core.Mathematics.Vector2 Interest_Delta_Out, out float Distance_Delta_Out, out bool Reset_Out, out bool Idle_Out)
        {
            var __call__result_0 = (Distance_Delta);
            var __call__result_1 = (Latitude_Delta);
            var __call__result_2 = (FOV_Delta);
            var __call__result_3 = (Not_Idle);
            var __call__result_4 = (true ? ! __call__result_3 : __call__result_3);
            var __call__result_5 = (Reset);
            var __call__result_6 = (Interest_Delta);
            var __call__result_7 = (Longitude_Delta);
            Longitude_Delta_Out = __call__result_7;
            Latitude_Delta_Out = __call__result_1;
            FOV_Delta_Out = __call__result_2;
            Interest_Delta_Out = __call__result_6;
            Distance_Delta_Out = __call__result_0;
            Reset_Out = __call__result_5;
            Idle_Out = __call__result_4;
            return this;
        }
        
        /// <summary>
        /// The four float deltas and the Interest vector are summed as input plus current, and
        /// Reset is ORed. Result_7 is true only when the input and this record are both idle, and
        /// result_12 negates it. For example, this.Not_Idle=true with Idle_In=true gives
        /// result_7=false and a merged Not_Idle of true. A current Distance_Delta of 0.5 combined
        /// with an input of 0.25 gives 0.75.
        /// </summary>
        public CameraControls_R Combine(float Longitude_Delta_In, float Latitude_Delta_In, float FOV_Delta_In, Xenko.Core.Mathematics.Vector2 Interest_Delta_In, float Distance_Delta_In, bool Reset_In, bool Idle_In)
        {
            var __call__result_0 = (Reset);
            var __call__result_1 = (Longitude_Delta);
            var __call__result_2 = (true ? Reset_In | __call__result_0 : Reset_In);
            var __call__result_3 = (Not_Idle);
            var __call__result_4 = (Distance_Delta);
            var __call__result_5 = (true ? Distance_Delta_In + __call__result_4 : Distance_Delta_In);
            var __call__result_6 = (true ? ! __call__result_3 : __call__result_3);
            var __call__result_7 = (true ? Idle_In & __call__result_6 : Idle_In);
            var __call__result_8 = (FOV_Delta);
            var __call__result_9 = (true ? FOV_Delta_In + __call__result_8 : FOV_Delta_In);
            var __call__result_10 = (Interest_Delta);
            var __call__result_11 = (true ? Xenko.Core.Mathematics.Vector2.Add(Interest_Delta_In, __call__result_10) : Interest_Delta_In);
            var __call__result_12 = (true ? ! __call__result_7 : __call__result_7);
            var __call__result_13 = (Latitude_Delta);
            var __call__result_14 = (true ? Latitude_Delta_In + __call__result_13 : Latitude_Delta_In);
            var __call__result_15 = (true ? Longitude_Delta_In + __call__result_1 : Longitude_Delta_In);
            return (__With__((__call__result_5), (__call__result_9), (__call__result_11), (__call__result_14), (__call__result_15), (__call__result_12), (__call__result_2)));
        }
        
        [CreateDefault()]
        public static CameraControls_R CreateDefault()
        {
            // The first call builds the default and caches it in __DEFAULT__; later calls return
            // the cached record.
            return __DEFAULT__ ?? (__DEFAULT__ = CreateDefaultInstance());
        }
        
        private static CameraControls_R __DEFAULT__;
        
        /// <summary>
        /// Uses the same zero values as Create, but with NodeContext.Default instead of a caller's
        /// context.
        /// </summary>
        internal static CameraControls_R CreateDefaultInstance()
        {
            return new CameraControls_R(NodeContext.Default, NewIdentity(), 0F, 0F, _CoreLibBasics_._2D.Vector2._Operations_.CreateDefault(), 0F, 0F, false, false);
        }
    }
}
