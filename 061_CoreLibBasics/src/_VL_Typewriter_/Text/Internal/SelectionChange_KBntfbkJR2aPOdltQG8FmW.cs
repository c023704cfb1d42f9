/*
 * Turns a selection-change flag into two separate signals, using the selection held by the
 * incoming text builder. Update asks the builder for its selection and checks whether that
 * selection is started. A change while the selection is started is reported as a change. A change
 * while it is not started is reported as a start. The instance keeps no state of its own, so the
 * results depend only on the inputs of each call.
 */
using System;
using System.Runtime.CompilerServices;
using VL.Core;
using _VL_Collections_.Collections.Builder.SpreadBuilder.Advanced;
using VL.Lib.Collections;
using _VL_Typewriter_.Text.TextBuilder.ToSelectedPositions.Advanced;
using _VL_Typewriter_.Text.Utils.Advanced;
using _VL_Typewriter_.Text.Advanced;
using _VL_Typewriter_.Text.TextBuilder.Advanced;
using _VL_Typewriter_.Text.Utils;
using _VL_Typewriter_.Text.Internal;

namespace _VL_Typewriter_.Text.Internal
{
    [Serializable]
    [VL.Core.ElementAttribute(TracingId = (uint) 23526, PersistentId = "KBntfbkJR2aPOdltQG8FmW")]
    public class SelectionChange_KBntfbkJR2aPOdltQG8FmW : VL.Core.VLObject
    {
        public SelectionChange_KBntfbkJR2aPOdltQG8FmW(VL.Core.NodeContext context, uint identity) : base(context, identity)
        {
        }
        public SelectionChange_KBntfbkJR2aPOdltQG8FmW __With__()
        {
            if (Context.IsImmutable)
            {
                return this;
            }
            else
            {
                return this;
            }
        }
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static SelectionChange_KBntfbkJR2aPOdltQG8FmW Create(VL.Core.NodeContext Node_Context)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            return new SelectionChange_KBntfbkJR2aPOdltQG8FmW(Node_Context, VL.Core.VLObject.NewIdentity());
        }
        /// <summary>
        /// Both outputs are gated by Selection_Change_In, so when it is false both are false, and
        /// when it is true exactly one of them is true. Example: change true with the selection not
        /// started gives start true and change false. Change true with the selection started gives
        /// start false and change true.
        /// </summary>
        public SelectionChange_KBntfbkJR2aPOdltQG8FmW Update(TextBuilder_C Text_In, bool Selection_Change_In, out bool Selection_Start_Out, out bool Selection_Change_Out)
        {
            var __Data1_ = Text_In.GetSelection(out var __Data1);
            var __Data2_ = __Data1.IsStarted(out var __Data4);
            var __Data2 = __Data4 & Selection_Change_In;
            var __Data3_ = __Data1.IsStarted(out var __Data6);
            var __Data3 = !__Data6;
            var __Data5 = __Data3 & Selection_Change_In;
            Selection_Start_Out = __Data5;
            Selection_Change_Out = __Data2;
            return this;
        }
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static SelectionChange_KBntfbkJR2aPOdltQG8FmW CreateDefault()
        {
            return new SelectionChange_KBntfbkJR2aPOdltQG8FmW(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity());
        }
        public static SelectionChange_KBntfbkJR2aPOdltQG8FmW __RunSelectionChange(SelectionChange_KBntfbkJR2aPOdltQG8FmW Input_In)
        {
            var Text_In = TextBuilder_C.CreateDefault();
            var Selection_Change_In = true;
            var __Data1 = Input_In.Update(Text_In, Selection_Change_In, out var Selection_Start_Out, out var Selection_Change_Out);
            return __Data1;
        }
    }
}
