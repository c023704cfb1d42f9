/*
 * Stores one selected stretch of a single line as an immutable value: the line index, the first
 * position and the number of positions. Values are made through Create, __Create__ or
 * CreateDefault, and they are read back through Split. Changes go through __With__. It returns the
 * same object when all three fields match, and otherwise a copy with the same context and
 * identity.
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

namespace _VL_Typewriter_.Text.TextBuilder.ToSelectedPositions.Advanced
{
    [Serializable]
    [VL.Core.ElementAttribute(IsImmutable = (bool) true, TracingId = (uint) 18317, PersistentId = "P7BNoiYEsQZMW2RZ7BG0uc")]
    public class SelectedPosition_R : VL.Core.VLObject
    {
        [VL.Core.ElementAttribute(TracingId = (uint) 18324, PersistentId = "HUp7DjpeV3fMjAxY8dXLVe")]
        public int Line;
        [VL.Core.ElementAttribute(Name = @"Position Count", TracingId = (uint) 18329, PersistentId = "MPQQhyTNL7KLGVtXSay6LX")]
        public int Position_Count;
        [VL.Core.ElementAttribute(Name = @"Position From", TracingId = (uint) 18327, PersistentId = "SA54sU0dh9tPpI0VMuL43Q")]
        public int Position_From;
        /// <summary>
        /// The constructor takes Position_Count before Position_From, while Create and Split use
        /// the order from, then count. Swapping arguments here would silently mix up the two ints.
        /// </summary>
        public SelectedPosition_R(VL.Core.NodeContext context, uint identity, int Line, int Position_Count, int Position_From) : base(context.WithIsImmutable(true), identity)
        {
            this.Line = Line;
            this.Position_Count = Position_Count;
            this.Position_From = Position_From;
        }
        public SelectedPosition_R __With__(int Line, int Position_Count, int Position_From)
        {
            if (Context.IsImmutable)
            {
                return (Line == this.Line && Position_Count == this.Position_Count && Position_From == this.Position_From) ? this : new SelectedPosition_R(Context, Identity, Line, Position_Count, Position_From);
            }
            else
            {
                this.Line = Line;
                this.Position_Count = Position_Count;
                this.Position_From = Position_From;
                return this;
            }
        }
        public static SelectedPosition_R Create(VL.Core.NodeContext Node_Context, int Line_In, int Position_From_In, int Position_Count_In)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(true);
            return new SelectedPosition_R(Node_Context, VL.Core.VLObject.NewIdentity(), Line_In, Position_Count_In, Position_From_In);
        }
        /// <summary>
        /// Returns the fields in line, from, count order, which matches Create's parameters rather
        /// than the constructor's.
        /// </summary>
        public SelectedPosition_R Split(out int Line_Out, out int Position_From_Out, out int Position_Count_Out)
        {
            var Line = this.Line;
            var Position_From = this.Position_From;
            var Position_Count = this.Position_Count;
            var __Data1 = Position_Count;
            var __Data2 = Position_From;
            var __Data3 = Line;
            Line_Out = __Data3;
            Position_From_Out = __Data2;
            Position_Count_Out = __Data1;
            return this;
        }
        static SelectedPosition_R __DEFAULT__;
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static SelectedPosition_R CreateDefault()
        {
            // The all-zero value is cached on first use, so every call shares one instance.
            return __DEFAULT__ ?? (__DEFAULT__ = new SelectedPosition_R(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), 0, 0, 0));
        }
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static SelectedPosition_R __Create__(VL.Core.NodeContext Node_Context_In)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context_In = Node_Context_In.WithIsImmutable(true);
            var Line_In = 0;
            var Position_From_In = 0;
            var Position_Count_In = 0;
            // Unlike CreateDefault, each call builds a new zero-valued instance with a fresh
            // identity and the given context, made immutable.
            var __Data1 = Create(Node_Context_In, Line_In, Position_From_In, Position_Count_In);
            return __Data1;
        }
    }
}
