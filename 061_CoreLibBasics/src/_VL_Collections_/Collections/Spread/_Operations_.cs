/*
 * Provides spread operations on VL spreads: running products and sums with a leading seed item,
 * filtering by a bool mask, resizing, grouping into sub-spreads with a remainder, conversion
 * between spreads and spread builders, and fallbacks for empty input. Type-specific arithmetic and
 * defaults come from a struct witness type parameter (create default, one, multiply, plus), so one
 * generic body serves every element type the witness supports. Factorial and Integral share a
 * path: they scan the input into a builder, put a one-item seed spread in front, and join both
 * through Concat. The AvoidEmpty_Element variants keep per-branch state in the nested If_80_1 and
 * If_81_1 classes and pass their one-item result through Cons; the other methods keep no state
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Lib.Collections;
using _CoreLibBasics_.Math.Adaptive;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;

namespace _VL_Collections_.Collections.Spread
{
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 83089u)] public static partial class _Operations_
    {
        /// <summary>
        /// Joins the inner sequences, in order, into one spread by delegating to
        /// SpreadNodes.Concat. Factorial and Integral use it to place their one-item seed in front
        /// of the scanned values.
        /// </summary>
        public static VL.Lib.Collections.Spread<
            T
        > Concat<
            T
        >(VL.Lib.Collections.Spread<System.Collections.Generic.IEnumerable<
             T
            >> Input_In)
        {
            var result = SpreadNodes.Concat<
                T
            >(Input_In: Input_In);
            return result;
        }
        /// <summary>
        /// Returns the given spread unchanged, so a spread passes through as a value without
        /// copying.
        /// </summary>
        public static VL.Lib.Collections.Spread<
            T
        > FromValue<
            T
        >(VL.Lib.Collections.Spread<
            T
        > Input_In)
        {
            return Input_In;
        }

        /// <summary>
        /// Gives the default value for a spread of T, the shared empty spread. Factorial and
        /// Integral also use it as the starting spread for their two-entry builders of sequences.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static VL.Lib.Collections.Spread<
            T
         > CreateDefault<T>()
        {
            VL.Lib.Collections.Spread<
                T
            > result;
            result = VL.Lib.Collections.Spread<
                T
            >.Empty;
            return result;
        }

        /// <summary>
        /// Running product with one extra leading item. The seed of the product and the prepended
        /// first item are the type's One. Example for ints: input 2, 3, 4
        /// gives 1, 2, 6, 24, so the output is always one item longer than the input. The item is
        /// the left operand of multiply, which matters for non-commutative types.
        /// </summary>
        public static VL.Lib.Collections.Spread<
            T1
        > Factorial<TWitness, T2, T1
        >(T2 Input_In
        ) where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMulitply<T1>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOne<T1>where T2 : System.Collections.Generic.IEnumerable<T1>
        {
            // TWitness is constrained to struct, so default(TWitness) gives a usable instance
            // without allocation. It is only used to call its type-specific operations.
            TWitness witness;
            witness = default(TWitness);
            
            // A repeat count of 1 turns the One value into a one-item spread, which becomes the
            // leading item of the output.
            var repeatCount = 1;
            T1 identity;
            // One is requested twice: identity seeds the running product in the loop, and one
            // becomes the prepended item. Keeping them apart leaves the seed unaffected by the
            // loop.
            witness.One(out identity);
            T1 one;
            witness.One(out one);
            
            
            var result = identity;
            // The builder starts with no seed spread and a capacity hint of 16. The hint only
            // sizes storage and does not limit the number of items.
            var __spreadBuilder__86446 = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<
                T1
            >(null, /*Builder Capacity*/16);
            var Element_In = Input_In;
            System.Collections.Generic.IEnumerable<
                T1
             > Factorial_Out = default;
            // The enumerator is disposed by the using block even when MoveNext or the multiply
            // throws.
            try
            {
                var Index_In = 0;
                using (System.Collections.Generic.IEnumerator<
                        T1
                    > enumerator = Element_In.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        T1 __item__86453 = enumerator.Current;
                        
                        
                        var mul = __item__86453;
                        var p = result;
                        // Trace with ints and One = 1: items 2, 3, 4 give 2*1=2, then 3*2=6, then
                        // 4*6=24. Each product is added to the builder and becomes the running
                        // value for the next item.
                        var multiplyResult = witness.OperatorMulitply(mul, p);
                        __spreadBuilder__86446.Add(multiplyResult);
                        result = multiplyResult;
                        Index_In++;
                    }
                }
            }
            finally
            {
                // Commit runs in finally, so the builder is finished even when the loop throws.
                // The exception still propagates and nothing is returned. An empty input commits
                // an empty spread.
                Factorial_Out = __spreadBuilder__86446.Commit();
            }
            var value = one;
            var count = repeatCount;
            // Produces the one-item spread [One] that goes in front of the products.
            var spread_Out = 
                global::VL.Lib.Collections.Spread.SpreadGenerators.Repeat<
                    T1
                >(Value_In: value, Count_In: count);
            System.Collections.Generic.IEnumerable<
                T1
            > Arg_3_Out_3 = spread_Out;
            // Two entries are added in a fixed order: the [One] seed first, then the products.
            // Concat keeps that order, so swapping the Adds would move the seed to the end. For an
            // empty input the result is just [One].
            var __spreadBuilder__86448 = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<
                System.Collections.Generic.IEnumerable<
                    T1
                >
            >(CreateDefault<System.Collections.Generic.IEnumerable<
                    T1
                >>(), /*Builder Capacity*/2);
            __spreadBuilder__86448.Add(Arg_3_Out_3);
            __spreadBuilder__86448.Add(Factorial_Out);
            var At_In_4 = __spreadBuilder__86448.Commit();
            
            // Concatenation gives a spread with exactly one more item than the input.
            var result_Out = Concat<
                T1
             >(Input_In: At_In_4);
            
            return result_Out;
        }
        /// <summary>
        /// Flattens a sequence of sequences into one spread in order, for example [[1, 2], [3]]
        /// gives [1, 2, 3]. Empty inner sequences contribute nothing.
        /// </summary>
        public static VL.Lib.Collections.Spread<
            T1
        > Flatten<
            T2, T1
        >(T2 Input_In)where T2 : IEnumerable<IEnumerable<T1>> 
        {
            IEnumerable<
            IEnumerable<
                T1
            >> Arg_1_In_1 = Input_In;
            // The projector returns each inner sequence unchanged and ignores its index. With
            // element type T1, Project then yields the items of the inner sequences one after
            // another.
            System.Func<
                System.Collections.Generic.IEnumerable<T1>, 
                int, 
                System.Collections.Generic.IEnumerable<T1>
            > Func2_Out = (Arg_1_In_1x, Arg_2_In_2) =>
            {
                   System.Collections.Generic.IEnumerable<
                     T1
                  > Arg_1_Out_1 =  Arg_1_In_1x;
                
            
                return Arg_1_Out_1;
            };
            
            var project_Out = 
                global::VL.Lib.Collections.EnumerableNodes.Project<
                    IEnumerable<
                        T1
                    >, 
                    T1
                >(Source_In: Arg_1_In_1, Projector_In: Func2_Out);
            
            var At_In_2 = project_Out;
            
            // ToSpread materializes the lazily projected items into a spread, so the sources are
            // enumerated here.
            var toSpread_Out = 
                global::VL.Lib.Collections.Spread.ToSpread<
                    T1
                >(Source_In: At_In_2);
            
            return toSpread_Out;
        }
        /// <summary>
        /// Running sum with one extra leading item, the witness's default value. For ints, whose
        /// default is 0, the input 2, 3, 4 gives 0, 2, 5, 9, so the output is one item longer than
        /// the input. An empty input gives just the default.
        /// </summary>
        public static VL.Lib.Collections.Spread<
            T1
        > Integral<
            TWitness, T2, T1
        >(T2 Input_In
        ) where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorPlus<T1>where T2 : IEnumerable<T1> 
        {
            TWitness witness;
            witness = default(TWitness);
            
            // Two defaults are created: i1 seeds the running sum and i2 becomes the prepended
            // item, so the seed and the leading item are separate values.
            T1 i1;
            witness.CreateDefault(out i1);
            T1 i2;
            witness.CreateDefault(out i2);
            
            var y = 1;
            
            // A count of 1 makes the one-item leading spread [default].
            var spread_Out = 
                global::VL.Lib.Collections.Spread.SpreadGenerators.Repeat<
                    T1
                >(Value_In: i2, Count_In: y);
            
            IEnumerable<
                T1
            > Arg_1_In_1 = spread_Out;
            var result = i1;
            var __spreadBuilder__86462 = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<
                T1
            >(null, /*Builder Capacity*/16);
            var current_Value_In = Input_In;
            System.Collections.Generic.IEnumerable<
                T1
             > Integral_Out_x = default;
            try
            {
                var Index_In = 0;
                using (System.Collections.Generic.IEnumerator<
                        T1
                    > enumerator = current_Value_In.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        T1 __item__86469 = enumerator.Current;
                        
                        
                        var add = __item__86469;
                        var p = result;
                        // The item is the left operand and the running sum the right one, which
                        // matters for types whose plus is not commutative. Trace for 2, 3, 4 with
                        // 0: 2+0=2, 3+2=5, 4+5=9.
                        var operatorPlusResult = witness.OperatorPlus(add, p);
                        __spreadBuilder__86462.Add(operatorPlusResult);
                        result = operatorPlusResult;
                        Index_In++;
                    }
                }
            }
            finally
            {
                // Commit in finally finishes the builder even when enumeration or plus throws. The
                // exception still propagates.
                Integral_Out_x = __spreadBuilder__86462.Commit();
            }
            IEnumerable<
            T1
            > Arg_3_In_3 = Integral_Out_x;
            var __spreadBuilder__86464 = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<
                System.Collections.Generic.IEnumerable<
                    T1
                >
            >(CreateDefault<System.Collections.Generic.IEnumerable<
                    T1
                >>(), /*Builder Capacity*/2);
            // The seed entry is added before the sums, so after Concat the default value is first.
            __spreadBuilder__86464.Add(Arg_1_In_1);
            __spreadBuilder__86464.Add(Arg_3_In_3);
            
            var At_In_4 = __spreadBuilder__86464.Commit();
            
            var result_Out = Concat<
                T1
             >(Input_In: At_In_4);
            
            return result_Out;
        }
        /// <summary>
        /// Keeps each input item whose matching flag in Alive_Values_In is true, for example items
        /// a, b, c with flags true, false, true give a, c. The walk stops at the end of the shorter
        /// sequence, so extra items or flags are ignored. Empty input on either side gives an empty
        /// spread.
        /// </summary>
        public static VL.Lib.Collections.Spread<
            T1
        > Select<TWitness, T3, T1, T2
        >(T3 Input_In, T2 Alive_Values_In
        ) where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<VL.Lib.Collections.SpreadBuilder<T1>>where T3 : IEnumerable<T1>where T2 : IEnumerable<bool> 
        {
            TWitness witness;
            witness = default(TWitness);
            VL.Lib.Collections.SpreadBuilder<
                T1
            > spreadBuilder;
            // The builder comes from the witness's CreateDefault instead of a shared collection
            // builder and is turned into a spread at the end.
            witness.CreateDefault(out spreadBuilder);
            
            
            var r = spreadBuilder;
            var enumerator1 = Input_In.GetEnumerator();
            var enumerator2 = Alive_Values_In.GetEnumerator();
            try
            {
                int i = 0;
                // Because of short-circuit evaluation, enumerator2 is advanced only when
                // enumerator1 still has an item.
                while (enumerator1.MoveNext() && enumerator2.MoveNext())
                {
                    var t = enumerator1.Current;
                    var v = enumerator2.Current;
                    if (v) r.Add(t);
                    i++;
                }
            }
            finally
            {
                // Both enumerators are disposed in finally, so they are released even when
                // enumeration throws.
                enumerator1.Dispose();
                enumerator2.Dispose();
            }
            
            
            // ToSpread on the builder produces the filtered items in input order.
            var result = r.ToSpread();
            return result;
        }
        /// <summary>
        /// Builds a spread of exactly Count_In items by reading the input at indices 0 to Count_In
        /// - 1 through GetSlice. A fresh witness default is the fallback value. A Count_In of zero
        /// or less skips the loop and yields an empty spread.
        /// </summary>
        public static VL.Lib.Collections.Spread<
            T
        > SetCount<TWitness, T
        >(VL.Lib.Collections.Spread<T> Input_In, System.Int32 Count_In
        ) where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            TWitness witness;
            witness = default(TWitness);
            
            
            var __spreadBuilder__86500 = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<
                T
            >(null, /*Builder Capacity*/16);
            VL.Lib.Collections.Spread<
                T
            > Output_Out = default;
            try
            {
                for (var __index__86496 = 0; __index__86496 < Count_In; __index__86496++)
                {
                    T default__86492;
                    // A new default value is created for each index, so no single default instance
                    // is shared between output items.
                    witness.CreateDefault(out default__86492);
                    
                    var default__86494 = default__86492;
                    var index__86495 = __index__86496;
                    // GetSlice decides what index i yields when the input has fewer than i + 1
                    // items, including an empty input, using the given default as its fallback.
                    var getSlice_Out = SpreadNodes.GetSlice<
                        T
                    >(Input_In: Input_In, DefaultValue_In: default__86494, Index_In: index__86495);
                    
                    __spreadBuilder__86500.Add(getSlice_Out);
                }
            }
            finally
            {
                Output_Out = __spreadBuilder__86500.Commit();
            }
            return Output_Out;
        }
        /// <summary>
        /// Turns each spread into a spread builder through ToBuilder, keeping the order. The output
        /// has exactly one builder per input spread.
        /// </summary>
        public static VL.Lib.Collections.Spread<
            VL.Lib.Collections.SpreadBuilder<
                T1
            >
        > ToSpreadOfBuilder<
            T2, T1
        >(T2 Inputs_In)where T2 : System.Collections.Generic.IEnumerable<VL.Lib.Collections.Spread<T1>> 
        {
            var __spreadBuilder__86419 = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<
                VL.Lib.Collections.SpreadBuilder<
                    T1
                >
            >(null, /*Builder Capacity*/16);
            VL.Lib.Collections.Spread<
                VL.Lib.Collections.SpreadBuilder<
                    T1
                >
            > Output_Out = default;
            try
            {
                var Index_Out = 0;
                using (System.Collections.Generic.IEnumerator<
                        VL.Lib.Collections.Spread<
                            T1
                        >
                    > enumerator = Inputs_In.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        VL.Lib.Collections.Spread<
                            T1
                        > __item__86429 = enumerator.Current;
                        
                        var value = __item__86429;
                        
                        var self = value;
                        // ToBuilder is called on each item, so a null spread in the input would
                        // throw here.
                        var toBuilder_Out = self.ToBuilder();
                        
                        var Input_In_1 = toBuilder_Out;
                        
                        __spreadBuilder__86419.Add(Input_In_1);
                        Index_Out++;
                    }
                }
            }
            finally
            {
                Output_Out = __spreadBuilder__86419.Commit();
            }
            
            return Output_Out;
        }
        /// <summary>
        /// Reverse of ToSpreadOfBuilder: calls ToSpread on each builder, so the output holds one
        /// spread per input builder, in the same order.
        /// </summary>
        public static VL.Lib.Collections.Spread<
            VL.Lib.Collections.Spread<
                T1
            >
        > ToSpreadOfSpread<
            T2, T1
        >(T2 Inputs_In)where T2 : System.Collections.Generic.IEnumerable<VL.Lib.Collections.SpreadBuilder<T1>> 
        {
            var __spreadBuilder__90031 = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<
                VL.Lib.Collections.Spread<
                    T1
                >
            >(null, /*Builder Capacity*/16);
            VL.Lib.Collections.Spread<
                VL.Lib.Collections.Spread<
                    T1
                >
            > Output_Out = default;
            try
            {
                var Index_Out = 0;
                using (System.Collections.Generic.IEnumerator<
                        VL.Lib.Collections.SpreadBuilder<
                            T1
                        >
                    > enumerator = Inputs_In.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        VL.Lib.Collections.SpreadBuilder<
                            T1
                        > __item__90039 = enumerator.Current;
                        
                        var value = __item__90039;
                        
                        var self = value;
                        // The snapshot is taken when this method runs, so later changes to the
                        // builder are not seen in the returned spread.
                        var toSpread_Out = self.ToSpread();
                        
                        var Input_In_1 = toSpread_Out;
                        
                        __spreadBuilder__90031.Add(Input_In_1);
                        Index_Out++;
                    }
                }
            }
            finally
            {
                Output_Out = __spreadBuilder__90031.Commit();
            }
            
            return Output_Out;
        }
        
        /// <summary>
        /// Flattens 2D vectors into a float spread. It creates an empty float builder, lets the
        /// builder-level VectorsToValues__2D fill it from the vectors, and returns the builder's
        /// contents as a spread.
        /// </summary>
        public static VL.Lib.Collections.Spread<float> 
        VectorsToValues__2D<
        
        T>
        (T Vectors_In
        )
        where  T:global::System.Collections.Generic.IEnumerable<global::Xenko.Core.Mathematics.Vector2>
         
        {
            
            // A new builder is created on each call, so repeated calls do not share items.
            VL.Lib.Collections.SpreadBuilder<float> __spreadBuilder0 = _VL_Collections_.Collections.Builder.SpreadBuilder.Advanced._Operations_.CreateDefault<float>();
        
            
            VL.Lib.Collections.SpreadBuilder<float> 
            vectorsToValues__2D_Out = 
                _VL_Collections_.Collections.Builder.SpreadBuilder.Advanced._Operations_.VectorsToValues__2D
                    <
                        T
                        >
                    (
                    __spreadBuilder0, 
                    Vectors_In);
            
                // The builder returned by the builder-level node is the one that gets turned into
                // the result.
                return 
                vectorsToValues__2D_Out .ToSpread();  
        }
        
        
        /// <summary>
        /// Same as the 2D form for 3D vectors: fill a fresh float builder through the builder-level
        /// node, then return it as a spread.
        /// </summary>
        public static VL.Lib.Collections.Spread<float> 
        VectorsToValues__3D<
        
        T>
        (T Vectors_In
        )
        where  T:global::System.Collections.Generic.IEnumerable<global::Xenko.Core.Mathematics.Vector3>
         
        {
            
            VL.Lib.Collections.SpreadBuilder<float> __spreadBuilder0 = _VL_Collections_.Collections.Builder.SpreadBuilder.Advanced._Operations_.CreateDefault<float>();
        
            
            VL.Lib.Collections.SpreadBuilder<float> 
            vectorsToValues__3D_Out = 
                _VL_Collections_.Collections.Builder.SpreadBuilder.Advanced._Operations_.VectorsToValues__3D
                    <
                        T
                        >
                    (
                    __spreadBuilder0, 
                    Vectors_In);
            
                return 
                vectorsToValues__3D_Out .ToSpread();  
        }
        
        
        /// <summary>
        /// Same as the 2D form for 4D vectors: fill a fresh float builder through the builder-level
        /// node, then return it as a spread.
        /// </summary>
        public static VL.Lib.Collections.Spread<float> 
        VectorsToValues__4D<
        
        T>
        (T Vectors_In
        )
        where  T:global::System.Collections.Generic.IEnumerable<global::Xenko.Core.Mathematics.Vector4>
         
        {
            
            VL.Lib.Collections.SpreadBuilder<float> __spreadBuilder0 = _VL_Collections_.Collections.Builder.SpreadBuilder.Advanced._Operations_.CreateDefault<float>();
        
            
            VL.Lib.Collections.SpreadBuilder<float> 
            vectorsToValues__4D_Out = 
                _VL_Collections_.Collections.Builder.SpreadBuilder.Advanced._Operations_.VectorsToValues__4D
                    <
                        T
                        >
                    (
                    __spreadBuilder0, 
                    Vectors_In);
            
                return 
                vectorsToValues__4D_Out .ToSpread();  
        }

        /// <summary>
        /// Returns Default_Spread_In when the input is empty, otherwise the input itself, and
        /// reports which case happened through Is_Empty_Out. Example: [] with default [5] gives [5]
        /// and true; [1, 2] gives [1, 2] and false.
        /// </summary>
        public static VL.Lib.Collections.Spread<
            T
        > AvoidEmpty<
            T
        >(VL.Lib.Collections.Spread<
            T
        > Input_In,VL.Lib.Collections.Spread<
            T
        > Default_Spread_In,
            out System.Boolean Is_Empty_Out
        )
        {
            
            var emptyCount = 0;
            var count = Input_In.Count;
            System.Int32 x;
            x = count;
            System.Int32 y;
            y = emptyCount;
            // A count is never negative, so count <= 0 holds exactly when the input is empty.
            var is_LessOrEqual = x <= y;
            VL.Lib.Collections.Spread<
                T
            > if_leftSide;
            if (is_LessOrEqual)
            {
                if_leftSide = Default_Spread_In;
            }
            else
            {
                if_leftSide = Input_In;
            }
            
            // The flag reports on the input, not on the returned spread, so it can be true even
            // when the default spread is empty too.
            Is_Empty_Out = is_LessOrEqual;
            return if_leftSide;
        }
        /// <summary>
        /// On empty input returns a one-item spread holding Default_Element_In, otherwise the
        /// input. Example: [] with default 7 gives [7] and Is_Empty_Out true. The empty branch uses
        /// an If_80_1 state object for the builder's starting spread.
        /// </summary>
        public static VL.Lib.Collections.Spread<
            T
        > AvoidEmpty_Element<
            T
        >(VL.Lib.Collections.Spread<
            T
        > Input_In,T Default_Element_In,
            out System.Boolean Is_Empty_Out
        )
        {
            
            var emptyCount = 0;
            
            var count = Input_In.Count;
            System.Int32 x;
            x = count;
            System.Int32 y;
            y = emptyCount;
            var is_LessOrEqual = x <= y;
            // The If-region manager supplies a stored If_80_1 state when GetState finds one.
            // Otherwise the branch builds one holding an empty spread.
            var __manager__494240 = VL.Lib.Primitive.IfRegion.ImmutableManager<_Operations_.If_80_1<
                T
            >>.Default;
            var __manager__86024 = __manager__494240;
            VL.Lib.Collections.Spread<
                T
            > if_leftSide;
            if (is_LessOrEqual)
            {
                _Operations_.If_80_1<
                    T
                > __3;
                if (!__manager__86024.GetState(out __3))
                {
                    VL.Lib.Collections.Spread<
                        T
                    > __Input_89766;
                        // The new state starts with the empty spread from CreateDefault, so the
                        // builder below starts from an empty spread.
                        __Input_89766 = CreateDefault<
                            T
                        >();
                
                    __3 = new _Operations_.If_80_1<
                        T
                    >(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity()
                    , __Input_89766
                    );
                }
                
                
                var Input_In_1 = __3.__pin_group_Input_89766;
                // The state's spread and a capacity of 1 go to GetBuilder. After the single Add,
                // Commit yields the spread that carries the default element.
                var __spreadBuilder__86020 = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<
                    T
                >(Input_In_1, /*Builder Capacity*/1);
                VL.Lib.Collections.Spread<
                	T
                > DefaultValue_Out;
                try
                {
                    
                    var element = Default_Element_In;
                    
                    __spreadBuilder__86020.Add(element);
                }
                finally
                {
                    DefaultValue_Out = __spreadBuilder__86020.Commit();
                }
                
                
                // Cons returns its argument unchanged, so the one-item spread is the result of the
                // empty branch.
                var Cons_Out = Cons<
                    T
                >(Input_In: DefaultValue_Out);
                if_leftSide = Cons_Out;
                __manager__86024 = __manager__86024.Update(__3);
            }
            else
            {
                if_leftSide = Input_In;
            }
            
            Is_Empty_Out = is_LessOrEqual;
            return if_leftSide;
        }
        /// <summary>
        /// Like AvoidEmpty_Element, but on empty input the single element comes from calling
        /// Default_Element_Creator_In. The creator is not called when the input has items.
        /// </summary>
        public static VL.Lib.Collections.Spread<
            T
        > AvoidEmpty_ElementCreator<
            T
        >(VL.Lib.Collections.Spread<
            T
        > Input_In,System.Func<
            T
        > Default_Element_Creator_In,
            out System.Boolean Is_Empty_Out
        )
        {
            
            var emptyCount = 0;
            
            var count = Input_In.Count;
            System.Int32 x;
            x = count;
            System.Int32 y;
            y = emptyCount;
            var is_LessOrEqual = x <= y;
            var __manager__494257 = VL.Lib.Primitive.IfRegion.ImmutableManager<_Operations_.If_81_1<
                T
            >>.Default;
            var __manager__86055 = __manager__494257;
            VL.Lib.Collections.Spread<
                T
            > if_leftSide;
            if (is_LessOrEqual)
            {
                _Operations_.If_81_1<
                    T
                > __2;
                if (!__manager__86055.GetState(out __2))
                {
                    VL.Lib.Collections.Spread<
                        T
                    > __Input_89801;
                        __Input_89801 = CreateDefault<
                            T
                        >();
                
                    __2 = new _Operations_.If_81_1<
                        T
                    >(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity()
                    , __Input_89801
                    );
                }
                
                
                
                var func = Default_Element_Creator_In;
                // The creator is invoked once per call that hits an empty input. Its exceptions
                // propagate, and a null delegate throws here only on that path.
                var invoke_Out = func();
                var Input_In_1 = __2.__pin_group_Input_89801;
                
                
                // The stored If_81_1 spread, empty when newly created, serves as the builder's
                // starting spread with capacity 1, and the created element is its one added item.
                var __spreadBuilder__86029 = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<
                    T
                >(Input_In_1, /*Builder Capacity*/1);
                VL.Lib.Collections.Spread<
                	T
                > DefaultValue_Out;
                try
                {
                    
                    var element = invoke_Out;
                    
                    __spreadBuilder__86029.Add(element);
                }
                finally
                {
                    DefaultValue_Out = __spreadBuilder__86029.Commit();
                }
                
                
                var Cons_Out = Cons<
                    T
                >(Input_In: DefaultValue_Out);
                if_leftSide = Cons_Out;
                __manager__86055 = __manager__86055.Update(__2);
            }
            else
            {
                if_leftSide = Input_In;
            }
            
            Is_Empty_Out = is_LessOrEqual;
            return if_leftSide;
        }
        /// <summary>
        /// On empty input returns the spread made by Default_Spread_Creator_In, otherwise the input
        /// unchanged. The creator runs only on the empty path, so its cost is paid only when
        /// needed.
        /// </summary>
        public static VL.Lib.Collections.Spread<
            T
        > AvoidEmpty_Creator<
            T
        >(VL.Lib.Collections.Spread<
            T
        > Input_In,System.Func<VL.Lib.Collections.Spread<
            T
        >> Default_Spread_Creator_In,
            out System.Boolean Is_Empty_Out
        )
        {
            
            var emptyCount = 0;
            var count = Input_In.Count;
            System.Int32 x;
            x = count;
            System.Int32 y;
            y = emptyCount;
            var is_LessOrEqual = x <= y;
            VL.Lib.Collections.Spread<
                T
            > if_leftSide;
            if (is_LessOrEqual)
            {
                
                // The created spread is returned as is; its count is not checked, so an empty
                // result from the creator is passed through.
                var func = Default_Spread_Creator_In;
                var invoke_Out = func();
                if_leftSide = invoke_Out;
            }
            else
            {
                if_leftSide = Input_In;
            }
            
            Is_Empty_Out = is_LessOrEqual;
            return if_leftSide;
        }

        /// <summary>
        /// Returns the spread unchanged.
        /// </summary>
        public static VL.Lib.Collections.Spread<
            T
        > Decons<
            T
        >(VL.Lib.Collections.Spread<
            T
        > Input_In)
        {
            return Input_In;
        }
        /// <summary>
        /// Returns the spread unchanged; the AvoidEmpty_Element variants pass their one-item result
        /// through it.
        /// </summary>
        public static VL.Lib.Collections.Spread<
            T
        > Cons<
            T
        >(VL.Lib.Collections.Spread<
            T
        > Input_In)
        {
            return Input_In;
        }
        /// <summary>
        /// Splits the input into consecutive groups of Item_Count_In items. Leftover items that do
        /// not fill a whole group go to Remainder_Out. Example: 7 items and length 3 give groups
        /// [0..2] and [3..5], with remainder [6].
        /// </summary>
        public static VL.Lib.Collections.Spread<
            VL.Lib.Collections.Spread<
                T
            >
        > GroupBy_Length<
            T
        >(VL.Lib.Collections.Spread<
            T
        > Input_In,System.Int32 Item_Count_In,
            out VL.Lib.Collections.Spread<
                T
            > Remainder_Out
        )
        {
            
            var count = Input_In.Count;
            int __12476__86256;
            
            int x;
            // DivRem gives the group count and the leftover count: 7 / 3 gives quotient 2 and
            // remainder 1. An Item_Count_In of 0 makes DivRem throw a DivideByZeroException.
            __12476__86256 = System.Math.DivRem(count, Item_Count_In, out x);
            VL.Lib.Collections.Spread<
                T
            > last;
            // The remainder is the last x items. These are exactly the items after the full
            // groups, because the groups cover the first count - x items.
            last = global::VL.Lib.Collections.SpreadNodes.TakeLast<
                T
            >(Source_In: Input_In, Length_In: x);
            var remainder_Out = last;
            var amount = __12476__86256;
            var __spreadBuilder__86258 = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<
                VL.Lib.Collections.Spread<
                    T
                >
            >(null, /*Builder Capacity*/16);
            VL.Lib.Collections.Spread<
                VL.Lib.Collections.Spread<
                    T
                >
            > _result_;
            try
            {
                // One sub-spread per full group, so an input shorter than Item_Count_In yields no
                // groups and its items all end up in the remainder.
                for (int i = 0; i < amount; i++)
                {
                    int __3 = i * Item_Count_In;
                    var start = __3;
                    
                    VL.Lib.Collections.Spread<
                        T
                    > _4494261;
                    // Group i starts at i * Item_Count_In, so the groups touch without
                    // overlapping. For length 3: starts 0 and 3.
                    _4494261 = global::VL.Lib.Collections.SpreadNodes.GetSpread<
                        T
                    >(Input_In: Input_In, Start_In: start, Length_In: Item_Count_In);
                    var __spread_86265 = _4494261;
                    __spreadBuilder__86258.Add(__spread_86265);
                }
            }
            finally
            {
                _result_ = __spreadBuilder__86258.Commit();
            }
            
            Remainder_Out = remainder_Out;
            
            return _result_;
        }
        /// <summary>
        /// Splits the input into exactly Count_In groups of equal length count / Count_In; the
        /// count % Count_In items left over become Remainder_Out. Example: 7 items and count 3 give
        /// [0, 1], [2, 3], [4, 5] with remainder [6].
        /// </summary>
        public static VL.Lib.Collections.Spread<
            VL.Lib.Collections.Spread<
                T
            >
        > GroupBy_Count<
            T
        >(VL.Lib.Collections.Spread<
            T
        > Input_In,System.Int32 Count_In,
            out VL.Lib.Collections.Spread<
                T
            > Remainder_Out
        )
        {
            
            var count = Input_In.Count;
            int __12478__86344;
            
            int x;
            // The quotient is the group length and the remainder the leftover count. A Count_In of
            // 0 makes DivRem throw a DivideByZeroException.
            __12478__86344 = System.Math.DivRem(count, Count_In, out x);
            var __spreadBuilder__86387 = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<
                VL.Lib.Collections.Spread<
                    T
                >
            >(null, /*Builder Capacity*/16);
            VL.Lib.Collections.Spread<
                VL.Lib.Collections.Spread<
                    T
                >
            > _result_;
            try
            {
                
                var amount = Count_In;
                // The loop runs Count_In times whatever the quotient is. When the input has fewer
                // items than Count_In, the length is 0: 2 items and count 3 give three empty
                // groups and both items in the remainder.
                for (int i = 0; i < amount; i++)
                {
                    // Group i starts at i times the group length; for 7 items and count 3 the
                    // starts are 0, 2 and 4.
                    int __3 = i * __12478__86344;
                    var start = __3;
                    
                    VL.Lib.Collections.Spread<
                        T
                    > __5;
                    var _4494269 = global::VL.Lib.Collections.SpreadNodes.GetSpread<
                        T
                    >(Input_In: Input_In, Start_In: start, Length_In: __12478__86344);
                    __5 = _4494269;
                    var __spread_86272 = __5;
                    __spreadBuilder__86387.Add(__spread_86272);
                }
            }
            finally
            {
                _result_ = __spreadBuilder__86387.Commit();
            }
            // The remainder is the last count % Count_In items, the ones after the final group.
            var last = global::VL.Lib.Collections.SpreadNodes.TakeLast<
                T
            >(Source_In: Input_In, Length_In: x);
            var remainder_Out = last;
            
            Remainder_Out = remainder_Out;
            
            return _result_;
        }
        /// <summary>
        /// Per-branch state for AvoidEmpty_Element: holds the spread that seeds the one-item
        /// builder in its empty branch. Its constructor puts the object's context into immutable
        /// mode.
        /// </summary>
        [System.Serializable]
        [VL.Core.ElementAttribute(TracingId = 89761u, IsImmutable=true)] public class 
            If_80_1<

                T
            > : VL.Core.VLObject
        {
            /// <summary>
            /// Starting spread for the builder in AvoidEmpty_Element, set to the empty spread when
            /// the state is first created.
            /// </summary>
            [VL.Core.ElementAttribute(IsAutoGenerated=true, TracingId = 15559u, PersistentId="R3nwBzFiJlNPIuij3t1LabJ9qu1J1ylgZMXXpMPuzMfK")] public VL.Lib.Collections.Spread<
                T
             > __pin_group_Input_89766;
        
            public If_80_1(VL.Core.NodeContext context, uint identity, VL.Lib.Collections.Spread<
                T
            > __pin_group_Input_89766)
                :base(context.WithIsImmutable(true), identity)
            {
                this.__pin_group_Input_89766 = __pin_group_Input_89766;
            }
        
            /// <summary>
            /// When the context is immutable, returns a new instance only if the given spread
            /// differs from the stored one, keeping Context and Identity; otherwise returns this.
            /// In a mutable context it overwrites the field and returns this.
            /// </summary>
            public If_80_1<
                T
            > __With__(VL.Lib.Collections.Spread<
                T
            > __pin_group_Input_89766)
            {
                if(this.Context.IsImmutable)
                {
                    // The new instance takes the same Context and Identity, so only the stored
                    // spread differs from the original.
                    return __pin_group_Input_89766 != this.__pin_group_Input_89766
                        ? new If_80_1<
                            T
                        >(this.Context, this.Identity, __pin_group_Input_89766)
                        : this;
                }
                else
                {
                    this.__pin_group_Input_89766 = __pin_group_Input_89766;
                    return this;
                }
            }
        
        
        }
        /// <summary>
        /// Per-branch state for AvoidEmpty_ElementCreator, with the same layout and copy-on-change
        /// behavior as If_80_1. Its spread seeds the builder for the created element.
        /// </summary>
        [System.Serializable]
        [VL.Core.ElementAttribute(TracingId = 89796u, IsImmutable=true)] public class 
            If_81_1<

                T
            > : VL.Core.VLObject
        {
            [VL.Core.ElementAttribute(IsAutoGenerated=true, TracingId = 15528u, PersistentId="AH34NQvcwNXMUkoE8vLY8JJ9qu1J1ylgZMXXpMPuzMfK")] public VL.Lib.Collections.Spread<
                T
             > __pin_group_Input_89801;
        
            public If_81_1(VL.Core.NodeContext context, uint identity, VL.Lib.Collections.Spread<
                T
            > __pin_group_Input_89801)
                :base(context.WithIsImmutable(true), identity)
            {
                this.__pin_group_Input_89801 = __pin_group_Input_89801;
            }
        
            /// <summary>
            /// Copy-on-change when the context is immutable: a new instance only for a different
            /// spread, otherwise this. In a mutable context the field is set in place.
            /// </summary>
            public If_81_1<
                T
            > __With__(VL.Lib.Collections.Spread<
                T
            > __pin_group_Input_89801)
            {
                if(this.Context.IsImmutable)
                {
                    return __pin_group_Input_89801 != this.__pin_group_Input_89801
                        ? new If_81_1<
                            T
                        >(this.Context, this.Identity, __pin_group_Input_89801)
                        : this;
                }
                else
                {
                    this.__pin_group_Input_89801 = __pin_group_Input_89801;
                    return this;
                }
            }
        
        
        }

    }
}
