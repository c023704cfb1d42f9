/*
 * Builds a breadth-first list of elements from a root and a child generator. The result starts
 * with Initial_Element_In. Each of Max_Depth_In rounds calls Create_Children_In on every element
 * of the previous level, appends all the children to the result and makes them the next level. The
 * generator receives the element and the zero-based round number, not the element's position. A
 * depth of zero or less returns only the initial element.
 */
#pragma warning disable

using VL.Core;
using VL.Lib.Basics;


namespace _VL_Collections_.Collections.Sequence
{
    #region static class
    public static partial class _Operations_
    {
        public static VL.Lib.Collections.Spread<T1> RecursiveTree<T1, T2>(System.Int32 Max_Depth_In, T1 Initial_Element_In, System.Func<T1, System.Int32, T2> Create_Children_In)
        where T2 : System.Collections.Generic.IEnumerable<T1>
        {
            var Local_Context = VL.Core.NodeContext.Default.CreateSubContext(91500);
            
            VL.Lib.Collections.SpreadBuilder<T1> Node_Result;
            VL.Lib.Collections.SpreadBuilder<T1> Node_Result_3;
            VL.Lib.Collections.SpreadBuilder<T1> Node_Result_8;
            
            {
                var __SpreadBuilder_Capacity_var0 = (System.Int32)0;
                Node_Result_3 = new VL.Lib.Collections.SpreadBuilder<T1>(__SpreadBuilder_Capacity_var0);
                Node_Result_3.Add(Initial_Element_In);
            }
            // Node_Result, Node_Result_3 and Node_Result_8 start as the same builder, so in the
            // first round the level being walked is the result itself, holding only the root.
            // Appending happens after the walk, so the builder is not changed while it is being
            // enumerated.
            Node_Result = Node_Result_3;
            var Accumulator_Index = (System.Int32)0;
            Node_Result_8 = Node_Result_3;
            while (Accumulator_Index < Max_Depth_In)
            {
                var Local_Context_var1 = VL.Core.NodeContext.Default.CreateSubContext(91519);
                
                VL.Lib.Collections.SpreadBuilder<T1> Node_Result_16;
                
                {
                    var __SpreadBuilder_Capacity_var2 = (System.Int32)0;
                    Node_Result_16 = new VL.Lib.Collections.SpreadBuilder<T1>(__SpreadBuilder_Capacity_var2);
                }
                var Accumulator_Index_var3 = (System.Int32)0;
                foreach (var _10b in Node_Result_8)
                {
                    T1 _10f = _10b;
                    
                    System.Collections.Generic.IEnumerable<T1> Node_Result_18;
                    
                    // Accumulator_Index is the round number, so the root's children are requested
                    // with 0 and their children with 1.
                    T2 Node_Result_19 = Create_Children_In(_10f, Accumulator_Index);
                    Node_Result_18 = (System.Collections.Generic.IEnumerable<T1>)Node_Result_19;
                    
                    // Children keep the generator's order. An empty child sequence adds nothing,
                    // so once a level comes out empty every later round adds nothing too.
                    Node_Result_16.AddRange(Node_Result_18);
                    Accumulator_Index_var3++;
                }
                
                System.Collections.Generic.IEnumerable<T1> Node_Result_11 = Node_Result_16;
                
                // Example: depth 2 and a generator giving two children per element yields 1 + 2 +
                // 4 = 7 elements: the root, its two children, then their four children.
                Node_Result.AddRange(Node_Result_11);
                Node_Result_8 = Node_Result_16;
                Accumulator_Index++;
            }
            
            var Node_Result_20 = Node_Result.ToSpread();
            return Node_Result_20;
        }
    }
    #endregion static class
}
