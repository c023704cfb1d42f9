/*
 * Accumulates a rotation over successive Update calls: each call converts the angular speed vector
 * to a quaternion, multiplies it onto the stored quaternion from the left or the right depending
 * on Local_In, and outputs the product as a rotation matrix. The stored quaternion is the only
 * state; it is written back through __With__, which may return a new instance, so callers must
 * keep the returned object.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Management;
using System.Runtime.CompilerServices;
using VL.Lang.PublicAPI;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Collections;
using VL.Lib.IO;
using VL.Lib.IO.Notifications;
using VL.Lib.Mathematics;
using VL.Model;

namespace _CoreLibBasics_._3D.Transform
{
    [Element(TracingId = 36189u, PersistentId = "L0Itg9mNHy3LfX6B8bCwJo")]
    [System.Serializable]
    public class Rotation_Successive_L0Itg9mNHy3LfX6B8bCwJo : VLObject
    {
        [Element(TracingId = 36192u, PersistentId = "M1dGDOrJxAfOSbjInwizNP")]
        public global::Xenko.Core.Mathematics.Quaternion Quaternion;
        
        public Rotation_Successive_L0Itg9mNHy3LfX6B8bCwJo(NodeContext context, uint identity, global::Xenko.Core.Mathematics.Quaternion Quaternion) : base(context, identity)
        {
            this.Quaternion = Quaternion;
        }
        
        public Rotation_Successive_L0Itg9mNHy3LfX6B8bCwJo __With__(global::Xenko.Core.Mathematics.Quaternion Quaternion)
        {
            // In an immutable context an unchanged value returns this, otherwise a copy with the
            // same context and identity; in a mutable context the field is overwritten in place.
            if (Context.IsImmutable)
            {
                return EqualityComparer<global::Xenko.Core.Mathematics.Quaternion>.Default.Equals(Quaternion, this.Quaternion) ? this : new Rotation_Successive_L0Itg9mNHy3LfX6B8bCwJo(Context, Identity, Quaternion);
            }
            else
            {
                this.Quaternion = Quaternion;
                return this;
            }
        }
        
        [CreateNew()]
        public static Rotation_Successive_L0Itg9mNHy3LfX6B8bCwJo Create(NodeContext Node_Context) 
        {
            // Throws InsufficientExecutionStackException if the stack is near its limit.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            var Quaternion = global::Xenko.Core.Mathematics.Quaternion.Identity;
            
            return new Rotation_Successive_L0Itg9mNHy3LfX6B8bCwJo(Node_Context, NewIdentity(), Quaternion);
        }
        
        public Rotation_Successive_L0Itg9mNHy3LfX6B8bCwJo Update(global::Xenko.Core.Mathematics.Vector3 Angular_Speed_In, bool Local_In, bool Reset_In, out global::Xenko.Core.Mathematics.Matrix Result_Out) 
        {
            float X, Y, Z;
            // There is no time scaling here, so the speed vector is an increment per call: calling
            // twice with the same input applies the rotation twice.
            Vector3Nodes.Vector(ref Angular_Speed_In, out X, out Y, out Z);
            
            global::Xenko.Core.Mathematics.Quaternion Q_Input;
            QuaternionNodes.Rotation(X, Y, Z, out Q_Input);
            
            var Q = this.Quaternion;
            
            global::Xenko.Core.Mathematics.Quaternion QReset;
            // Reset drops the stored rotation but the increment is still applied below, so with
            // Reset_In true the result is Q_Input alone, as identity times Q_Input equals Q_Input.
            if (Reset_In)
            {
                QReset = global::Xenko.Core.Mathematics.Quaternion.Identity; 
            } 
            else 
            {
                QReset = Q;
            }
            
            global::Xenko.Core.Mathematics.Quaternion QGlobal;
            if (!(Local_In)) 
            {
                // Global mode puts the increment on the left of the stored rotation; local mode
                // puts it on the right below; each call takes exactly one product.
                global::Xenko.Core.Mathematics.Quaternion.Multiply(ref Q_Input, ref QReset, out QGlobal);
            } 
            else 
            {
                QGlobal = QReset;
            }
            
            global::Xenko.Core.Mathematics.Quaternion QLocal;
            if (Local_In) 
            {
                global::Xenko.Core.Mathematics.Quaternion.Multiply(ref QGlobal, ref Q_Input, out QLocal);
            } 
            else 
            {
                QLocal = QGlobal;
            }
            
            global::Xenko.Core.Mathematics.Matrix Matrix_1;
            global::Xenko.Core.Mathematics.Matrix.RotationQuaternion(ref QLocal, out Matrix_1);
            
            Result_Out = Matrix_1;
            
            // Stores QLocal as the new running rotation for the next call.
            return __With__(QLocal);
        }
        
        [CreateDefault()]
        public static Rotation_Successive_L0Itg9mNHy3LfX6B8bCwJo CreateDefault() 
        {
            return new Rotation_Successive_L0Itg9mNHy3LfX6B8bCwJo(NodeContext.Default, NewIdentity(), global::_CoreLibBasics_._3D.Quaternion.Advanced._Operations_.CreateDefault());
        }
        
        [Element(TracingId = 36212u, PersistentId = "JFI8Hya78UzMNILmnBFsoT")]
        public static string __slot_JFI8Hya78UzMNILmnBFsoT = "Should be If/Else";
    }
}
