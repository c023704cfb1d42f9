/*
 * Keeps a newest-first history of input values in a SpreadBuilder and hands it out as a Spread on
 * every Update call. Create or CreateDefault gets the starting builder from the TWitness type's
 * CreateDefault and wraps it with a new identity. Each Update may insert the input at the front,
 * then trims from the end so that at most Frame_Count items remain, then may clear everything, and
 * finally turns what is left into the output. The builder is changed in place and Update returns
 * the same instance, so the history carries over from one call to the next.
 */
using System;
using VL.Core.CompilerServices;
using VL.Lib.Collections;

namespace  _VL_Collections_.Collections.Spread
{
    [System.SerializableAttribute()]
    [VL.Core.ElementAttribute(TracingId = (uint)92681, PersistentId = "Dsg6LDbSTKKNmL4xybMFXh")]
    public partial class Queue_Dsg6LDbSTKKNmL4xybMFXh<T> : VL.Core.VLObject
    {
        /// <summary>
        /// The stored items, with the newest at index 0; Update changes this builder directly
        /// rather than replacing it.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = (uint)92691, PersistentId = "G5GNYT1waQRNsY5F2C5qHW")]
        public SpreadBuilder<T> Data;

        public Queue_Dsg6LDbSTKKNmL4xybMFXh(VL.Core.NodeContext context, uint identity, SpreadBuilder<T> Data) : 
                base(context, identity)
        {
            this.Data = Data;
        }

        /// <summary>
        /// In an immutable context this yields a new instance only when a different builder
        /// reference is passed, and otherwise returns this; in a mutable context it overwrites the
        /// field and returns this.
        /// </summary>
        public Queue_Dsg6LDbSTKKNmL4xybMFXh<T> __With__(SpreadBuilder<T> Data)
        {
            if (Context.IsImmutable)
            {
                return !object.ReferenceEquals(Data, this.Data) ? new Queue_Dsg6LDbSTKKNmL4xybMFXh<T>(Context, Identity, Data) : this;
            }
            else
            {
                this.Data = Data;
                return this;
            }
        }
        
        /// <summary>
        /// Uses the given node context, whereas CreateDefault uses NodeContext.Default; the stack
        /// check runs before any work is done.
        /// </summary>
        [CreateNew()]
        public static Queue_Dsg6LDbSTKKNmL4xybMFXh<T> Create<TWitness>(VL.Core.NodeContext Node_Context) where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<SpreadBuilder<T>>
        {
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            TWitness FORMAL_Witness =  new TWitness();
            SpreadBuilder<T> BUILTIN_Spread_1;
            FORMAL_Witness.CreateDefault(out BUILTIN_Spread_1);
            return new Queue_Dsg6LDbSTKKNmL4xybMFXh<T>(Node_Context, NewIdentity(), BUILTIN_Spread_1);
        }

        public Queue_Dsg6LDbSTKKNmL4xybMFXh<T> Update(T Input_In, int Frame_Count_In, bool Clear_In, bool Insert_In, out Spread<T> Output_Out)
        {
            var BUILTIN_VariableDeclaration_1500532 = Data;
            SpreadBuilder<T> BUILTIN_Spread_1500532102 = BUILTIN_VariableDeclaration_1500532;
            
            // Inserting at index 0 puts the newest value first, so trimming from the end drops the
            // oldest values.
            if (Insert_In)
            {
                var BUILTIN_VariableDeclaration_1500532100 = 0;
                BUILTIN_Spread_1500532102.Insert(BUILTIN_VariableDeclaration_1500532100, Input_In);
                
                BUILTIN_Spread_1500532102 = BUILTIN_VariableDeclaration_1500532;
            }
            else
            {
                
                BUILTIN_Spread_1500532102 = BUILTIN_VariableDeclaration_1500532;
            }
            
            // The count is read after the optional insert, so the new item counts toward the
            // Frame_Count limit.
            int FS_StaticCount_Val_1500532114 = BUILTIN_Spread_1500532102.Count;
            var BUILTIN_ForEachParameter_1500532112 =  new __WITNESS__();;
            // A negative Frame_Count skips trimming, so the queue can grow without bound.
            var BUILTIN_IfExpression_1500532113_First =  Frame_Count_In >= 0;
            if (BUILTIN_IfExpression_1500532113_First)
            {;
                // The number to remove is clamped to the range 0 to count; for example, with count
                // 5 and Frame_Count 3 this gives 2, so indices 3 and 4 go, while Frame_Count 10
                // gives -5, which clamps to 0.
                int BUILTIN_Minus_1500532104 = FS_StaticCount_Val_1500532114 - Frame_Count_In;
                int BUILTIN_CreateDefault_1500532105 = 0;
                int BUILTIN_Max_1500532106 = BUILTIN_ForEachParameter_1500532112.OperatorGreater(@BUILTIN_Minus_1500532104, @BUILTIN_CreateDefault_1500532105)
                                                     ? @BUILTIN_Minus_1500532104
                                                     : @BUILTIN_CreateDefault_1500532105;
                int BUILTIN_Min_1500532107 = BUILTIN_ForEachParameter_1500532112.OperatorLess(@BUILTIN_Max_1500532106, FS_StaticCount_Val_1500532114)
                                           ? @BUILTIN_Max_1500532106
                                           : FS_StaticCount_Val_1500532114;
                int BUILTIN_Minus_1500532108 = FS_StaticCount_Val_1500532114 - @BUILTIN_Min_1500532107;
                // Removes the tail block that starts at count minus the removal amount; when that
                // amount is 0 the start is count and nothing is removed.
                BUILTIN_Spread_1500532102.RemoveRange(@BUILTIN_Minus_1500532108, @BUILTIN_Min_1500532107);
                
                BUILTIN_Spread_1500532102 = BUILTIN_VariableDeclaration_1500532;
            }
            else
            {
                
                BUILTIN_Spread_1500532102 = BUILTIN_VariableDeclaration_1500532;
            }
            var BUILTIN_IfExpression_1500532255_First=  Clear_In;
            // Clearing happens after the insert and trim, so a call with both Insert and Clear set
            // outputs an empty spread.
            if (BUILTIN_IfExpression_1500532255_First)
            {
                BUILTIN_Spread_1500532102.Clear();
                // Reads from the same builder reference that was just changed, so the output
                // reflects every step of this call.
                Spread<T> BUILTIN_Spread_1500532256 = BUILTIN_VariableDeclaration_1500532.ToSpread();

                Output_Out = BUILTIN_Spread_1500532256;
            }
            else
            {
                Spread<T> BUILTIN_Spread_1500532256 = BUILTIN_VariableDeclaration_1500532.ToSpread();

                Output_Out = BUILTIN_Spread_1500532256;
            }
            return this;
        }
        
        /// <summary>
        /// Builds the default instance the same way as Create but without a caller-supplied context
        /// or the stack check.
        /// </summary>
        [CreateDefault()]
        public static Queue_Dsg6LDbSTKKNmL4xybMFXh<T> CreateDefault<TWitness>() where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<SpreadBuilder<T>>
        {
            TWitness FORMAL_Witness =  new TWitness();
            SpreadBuilder<T> BUILTIN_Spread_1;
            FORMAL_Witness.CreateDefault(out BUILTIN_Spread_1);
            return new Queue_Dsg6LDbSTKKNmL4xybMFXh<T>(global::VL.Core.NodeContext.Default, NewIdentity(), BUILTIN_Spread_1);
        }
        /// <summary>
        /// Provides the integer greater-than and less-than comparisons that the Update trimming
        /// step uses for its max and min clamps.
        /// </summary>
        private struct __WITNESS__ : _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorGreater<int>,_CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorLess<int>
        {
            public bool OperatorGreater(int Input, int Input_2)
            {
                bool var_return_value = @Input > @Input_2;
                return var_return_value;
            }
            public bool OperatorLess(int Input, int Input_2)
            {
                bool var_return_value = @Input < @Input_2;
                return var_return_value;
            }
        }
    }
}
