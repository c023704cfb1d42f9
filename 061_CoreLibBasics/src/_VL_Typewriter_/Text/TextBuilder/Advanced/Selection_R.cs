/*
 * Holds a text selection as an immutable value: a start line and an end line, a start position and
 * an end position of a generic type, a started flag, and the selected text. Every setter goes
 * through __With__. It returns the same instance when nothing changed, and otherwise a copy that
 * keeps the same context and identity. Operations that need arithmetic or comparison on positions
 * take a struct witness type parameter that supplies them. A selection is begun with Start, moved
 * with To, and reported in ascending order by Split.
 */
using System;
using System.Runtime.CompilerServices;
using VL.Core;
using _CoreLibBasics_.Math.Adaptive;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;
using _VL_Collections_.Collections.Builder.SpreadBuilder.Advanced;
using VL.Lib.Collections;
using VL.Lib.Primitive;
using _VL_Typewriter_.Text.TextBuilder.ToSelectedPositions.Advanced;
using _VL_Typewriter_.Text.Utils.Advanced;
using _VL_Typewriter_.Text.Advanced;
using _VL_Typewriter_.Text.TextBuilder.Advanced;
using _VL_Typewriter_.Text.Utils;
using _VL_Typewriter_.Text.Internal;

namespace _VL_Typewriter_.Text.TextBuilder.Advanced
{
    [Serializable]
    [VL.Core.ElementAttribute(IsImmutable = (bool) true, TracingId = (uint) 17440, PersistentId = "PU8PxHSX06dLYExBYFrAii")]
    public class Selection_R<T> : VL.Core.VLObject
    {
        /// <summary>
        /// Line_From and Position_From hold the anchor where the selection began, and Line_To and
        /// Position_To hold its current end. Nothing here keeps the anchor before the end; only
        /// Split puts the two in order.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = (uint) 17445, PersistentId = "V4sZxn4fYGGL0KgwXxargD", Name = @"Line From")]
        public int Line_From;
        [VL.Core.ElementAttribute(TracingId = (uint) 17448, PersistentId = "U3LrKHG1URBNahB7zHAALg", Name = @"Line To")]
        public int Line_To;
        [VL.Core.ElementAttribute(TracingId = (uint) 17452, PersistentId = "Hbsz6fyiqixOH4QseyHzEH", Name = @"Position From")]
        public T Position_From;
        [VL.Core.ElementAttribute(TracingId = (uint) 17454, PersistentId = "IgaOFJ9v45iNFlXa7mpXIj", Name = @"Position To")]
        public T Position_To;
        /// <summary>
        /// Create and the default instance set this to false, and only Start sets it to true. No
        /// method here clears it again.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = (uint) 17503, PersistentId = "Ufy5wYOa788NEd0TGL47Fa")]
        public bool Started;
        [VL.Core.ElementAttribute(TracingId = (uint) 17577, PersistentId = "G5TGYKgRDpXMbNrEjXKkTE")]
        public string Text;
        public Selection_R(VL.Core.NodeContext context, uint identity, int Line_From, int Line_To, T Position_From, T Position_To, bool Started, string Text) : base(context.WithIsImmutable(true), identity)
        {
            this.Line_From = Line_From;
            this.Line_To = Line_To;
            this.Position_From = Position_From;
            this.Position_To = Position_To;
            this.Started = Started;
            this.Text = Text;
        }
        public Selection_R<T> __With__(int Line_From, int Line_To, T Position_From, T Position_To, bool Started, string Text)
        {
            if (Context.IsImmutable)
            {
                // Positions are compared with the default equality comparer for T and the text
                // with string equality. A call with unchanged values therefore yields the very
                // same reference.
                return (Line_From == this.Line_From && Line_To == this.Line_To && System.Collections.Generic.EqualityComparer<T>.Default.Equals(Position_From, this.Position_From) && System.Collections.Generic.EqualityComparer<T>.Default.Equals(Position_To, this.Position_To) && Started == this.Started && Text == this.Text) ? this : new Selection_R<T>(Context, Identity, Line_From, Line_To, Position_From, Position_To, Started, Text);
            }
            else
            {
                this.Line_From = Line_From;
                this.Line_To = Line_To;
                this.Position_From = Position_From;
                this.Position_To = Position_To;
                this.Started = Started;
                this.Text = Text;
                return this;
            }
        }
        /// <summary>
        /// Create reads this as the initial Started value. The slot below supplies the true value
        /// that Start writes.
        /// </summary>
        [VL.Core.ElementAttribute(PersistentId = "Iw6DkHTU2BFPiOhPQcSNFj", TracingId = (uint) 17504)]
        public static bool __slot_Iw6DkHTU2BFPiOhPQcSNFj = false;
        [VL.Core.ElementAttribute(PersistentId = "BRGpAdeVCI0N5L4ggL2XlB", TracingId = (uint) 17505)]
        public static bool __slot_BRGpAdeVCI0N5L4ggL2XlB = true;
        /// <summary>
        /// Cache for CreateDefault. As a static of a generic class there is one per T, and it is
        /// filled by whichever TWitness is used first.
        /// </summary>
        static Selection_R<T> __DEFAULT__;
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static Selection_R<T> Create<TWitness>(VL.Core.NodeContext Node_Context) where TWitness : struct, IAdaptiveCreateDefault<T>
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            // The context is forced immutable, so later setter calls return copies instead of
            // changing this instance.
            Node_Context = Node_Context.WithIsImmutable(true);
            var __Data1 = default(TWitness);
            __Data1.CreateDefault(out var Position_From_In);
            var __Data2 = Selection_R<T>.__slot_Iw6DkHTU2BFPiOhPQcSNFj;
            __Data1.CreateDefault(out var Position_To_In);
            return new Selection_R<T>(Node_Context, VL.Core.VLObject.NewIdentity(), 0, 0, Position_To_In, Position_From_In, __Data2, "");
        }
        public Selection_R<T> Split<TWitness>(out int Line_From_Out, out int Line_Count_Out, out int Line_To_Out, out T Position_From_Out, out T Position_To_Out, out string Text_Out) where TWitness : struct, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorLess<T>
        {
            var __Data1 = default(TWitness);
            var Line_From = this.Line_From;
            var Position_To = this.Position_To;
            var Position_From = this.Position_From;
            // Position order matters only when both ends lie on the same line. It is evaluated
            // anyway and feeds the swap condition below.
            var __Data2 = __Data1.OperatorLess(Position_To, Position_From);
            var Text = this.Text;
            var Line_To = this.Line_To;
            var __Data3 = Line_To < Line_From;
            var __Data5 = __Data3 ? Line_To : Line_From;
            var __Data6 = __Data3 ? Line_From : Line_To;
            var __Data7 = (__Data6 - __Data5).Inc();
            var __Data4 = Line_From == Line_To;
            var __Data15 = __Data3 || (__Data4 && __Data2);
            var __Data8 = __Data15 ? Position_To : Position_From;
            var __Data9 = __Data15 ? Position_From : Position_To;
            Line_From_Out = __Data5;
            Line_Count_Out = __Data7;
            Line_To_Out = __Data6;
            Position_From_Out = __Data8;
            Position_To_Out = __Data9;
            Text_Out = Text;
            return this;
        }
        /// <summary>
        /// Moves only the end of the selection and keeps the anchor, the started flag and the text.
        /// </summary>
        public Selection_R<T> To(int Line_To_In, T Position_To_In)
        {
            return __With__(Line_From, Line_To_In, Position_From, Position_To_In, Started, this.Text);
        }
        /// <summary>
        /// Sets both ends at once and marks the selection started. The text carries over unchanged.
        /// </summary>
        public Selection_R<T> Start(int Line_From_In, int Line_To_In, T Position_From_In, T Position_To_In)
        {
            var Started_In = Selection_R<T>.__slot_BRGpAdeVCI0N5L4ggL2XlB;
            return __With__(Line_From_In, Line_To_In, Position_From_In, Position_To_In, Started_In, this.Text);
        }
        public Selection_R<T> IsStarted(out bool Output_Out)
        {
            var Output = Started;
            var __Data1 = Output;
            Output_Out = __Data1;
            return this;
        }
        /// <summary>
        /// A selection counts as empty when its lines are equal and Position_To minus Position_From
        /// equals the witness's default value. A one-line selection with two different positions is
        /// therefore not empty.
        /// </summary>
        public Selection_R<T> IsEmpty<TWitness>(out bool Output_Out) where TWitness : struct, IAdaptiveOperatorMinus<T>, IAdaptiveOperatorEquals<T>, IAdaptiveCreateDefault<T>
        {
            var __Data1 = default(TWitness);
            var __Data2 = 0;
            var Line_To = this.Line_To;
            var Line_From = this.Line_From;
            var __Data3 = Line_To - Line_From;
            var __Data4 = __Data3 == __Data2;
            var Position_To = this.Position_To;
            var Position_From = this.Position_From;
            var __Data5 = __Data1.OperatorMinus(Position_To, Position_From);
            __Data1.CreateDefault(out var __Data6);
            var __Data7 = __Data1.OperatorEquals(__Data5, __Data6);
            var __Data8 = __Data4 & __Data7;
            Output_Out = __Data8;
            return this;
        }
        public Selection_R<T> SetText(string Text_In)
        {
            return __With__(Line_From, Line_To, Position_From, Position_To, Started, Text_In);
        }
        public Selection_R<T> GetText(out string Text_Out)
        {
            var Text = this.Text;
            var __Data1 = Text;
            Text_Out = __Data1;
            return this;
        }
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static Selection_R<T> CreateDefault<TWitness>() where TWitness : struct, IAdaptiveCreateDefault<T>
        {
            // After the first call this returns the cached instance, so every default for one T is
            // the same object.
            return Selection_R<T>.__DEFAULT__ ?? (Selection_R<T>.__DEFAULT__ = Selection_R<T>.CreateDefaultInstance<TWitness>());
        }
        internal static Selection_R<T> CreateDefaultInstance<TWitness>() where TWitness : struct, IAdaptiveCreateDefault<T>
        {
            var __Data1 = default(TWitness);
            __Data1.CreateDefault(out var Position_To_In);
            __Data1.CreateDefault(out var Position_From_In);
            return new Selection_R<T>(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), 0, 0, Position_From_In, Position_To_In, false, "");
        }
    }
}
