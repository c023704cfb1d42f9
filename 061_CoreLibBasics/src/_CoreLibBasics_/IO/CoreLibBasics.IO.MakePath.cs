/*
 * Folds a spread of strings into one path. Each string and the path built so far go to
 * PathExtension.MakePath, and the path it returns is used for the next string.
 */
namespace _CoreLibBasics_.IO
{
        #region Operations
        [global::System.SerializableAttribute()]
        [VL.Core.ElementAttribute(TracingId = 23860)]
        public static class _Operations_
        {
        public static global::VL.Lib.IO.Path MakePath(
        global::VL.Lib.IO.Path Path_In, 
        global::VL.Lib.Collections.Spread<global::System.String> Input_In)
        {
            
            // The fold starts from Path_In, so an empty Input_In skips the loop and returns
            // Path_In unchanged.
            global::VL.Lib.IO.Path Local_2 = Path_In; //40043c482c594790a469a1fd12ea716f
            
            var arr = global::VL.Core.CompilerServices.CollectionExtensions.AsArray(Input_In);
            
            for (int Slice_Count = 0; Slice_Count < arr.Length; Slice_Count++)
            {
                
                
                global::System.String Local_64 = (global::System.String)arr[Slice_Count]; //a5b7fa95b7ff4cb88d6ed9d4a9557f6a
                
                global::VL.Lib.IO.Path Path_OperatorOut_81 = //33c5502c624a49a5a1d8e72e2f97d31c
                global::VL.Lib.IO.PathExtension.MakePath(Local_2, Local_64); //33c5502c624a49a5a1d8e72e2f97d31c
                
                
                // Each result feeds the next call, so order matters: for Input_In = ["a", "b"] the
                // method returns MakePath(MakePath(Path_In, "a"), "b").
                Local_2 = Path_OperatorOut_81; //bdde13bd10234d44ac419d0fa911759a
                
                
            }
            
            return Local_2;
        }
        }
        #endregion Operations
    
}
