/*
 * Helpers that push values into reactive subjects, swap a string for a fixed default text, and
 * split a beat position into 1-based measure, beat and sixteenth counts. UpdateValue reads a
 * BehaviorSubject's current value, transforms it and publishes the result. SetValue instead builds
 * the published value from settings passed in and never reads the subject. SwitchDefault and
 * BeatSplit read their constants from public static mutable slot fields at the end of the class,
 * so changing a slot affects every later call.
 */
#nullable enable

using System;
using VL.AppServices.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Model;
using VL.Lib.Basics;
using _CoreLibBasics_;
using System.Runtime.CompilerServices;
using Stride.Core.Mathematics;
using System.Reactive.Subjects;
using _VL_Reactive_.Reactive.Subjects;
using _VL_Reactive_;

#pragma warning disable CS1591
#pragma warning disable CS8019
#pragma warning disable IDE1006
#pragma warning disable CS1587

namespace _VL_Audio_UI_.Audio.SettingsUI
{
    public static class _Operations_
    {
        /// <summary>
        /// Read-modify-write on a BehaviorSubject: the function receives the subject's current
        /// value, and its result becomes the new value seen by subscribers.
        /// </summary>
        [Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "CyXDsmIUs1iP7aEnafZO2l", Name = "UpdateValue")]
        [ShowCategory(false)]
        [Smell((VL.Core.SymbolSmell)16)]
        public static void UpdateValue<T>([Pin(Name = "Subject")] BehaviorSubject<T> Subject_In, [Pin(Name = "Input")] Func<T, T> Input_In)
        {
            BehaviorSubject<T> Subject_Out;
            T Value_Out;
            // This reads the latest value held by the subject, so the transform always starts from
            // what was last published.
            _VL_Reactive_.Reactive.Subjects.BehaviorSubject._Operations_.Value<T>(Subject_In, out Subject_Out, out Value_Out);
            T Output_Out;
            _CoreLibBasics_.Primitive.Delegates.Delegate__1_MG_1._Operations_.Invoke<T, T>(Input_In, Value_Out, out Output_Out);
            BehaviorSubject<T> Reactive_Out;
            // The transformed value is published on the subject passed out by the read step, which
            // is the same subject that came in.
            _VL_Reactive_.Reactive.Subjects.BehaviorSubject._Operations_.OnNext<T>(Subject_Out, Output_Out, out Reactive_Out);
        }

        /// <summary>
        /// Maps Current Settings to a value of another type through Input and emits it on a plain
        /// Subject. The Subject holds no current value, so the state must be supplied by the
        /// caller.
        /// </summary>
        [Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "BStzUdLFcWZOjXLUom6Fs7", Name = "SetValue")]
        [ShowCategory(false)]
        [Smell((VL.Core.SymbolSmell)16)]
        public static void SetValue<T2, T>([Pin(Name = "Subject")] Subject<T2> Subject_In, [Pin(Name = "Current Settings")] T Current_Settings_In, [Pin(Name = "Input")] Func<T, T2> Input_In)
        {
            var subject = Subject_In;
            var input = Input_In;
            var currentSettings = Current_Settings_In;
            T2 Output_Out;
            // The result depends only on the settings argument, not on anything previously sent
            // through the subject.
            _CoreLibBasics_.Primitive.Delegates.Delegate__1_MG_1._Operations_.Invoke<T, T2>(input, currentSettings, out Output_Out);
            Subject<T2> Reactive_Out;
            _VL_Reactive_.Reactive.Subjects.Subject._Operations_.OnNext<T2>(subject, Output_Out, out Reactive_Out);
        }

        /// <summary>
        /// Picks between the caller's text and the text stored in the static default slot,
        /// according to IsDefault.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "LREwmLp3RdBNcwl20UeXyq", Name = "SwitchDefault")]
        [ShowCategory(false)]
        [Smell((VL.Core.SymbolSmell)16)]
        public static void SwitchDefault([Pin(Name = "Input")] string Input_In, [Pin(Name = "IsDefault")] bool IsDefault_In, [Pin(Name = "Output")] out string Output_Out)
        {
            var defaultText = __slot_VR0lmhmD03DQdiy0Lc18iy;
            var input = Input_In;
            string Output_Out2;
            // The Boolean switch receives IsDefault as its condition and the two strings as its
            // alternatives, with the input first and the default text second.
            _CoreLibBasics_.Control._Operations_.Switch_Boolean<string>(IsDefault_In, input, defaultText, out Output_Out2);
            string output = Output_Out2;
            Output_Out = output;
        }

        [Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "Pby3HEsStv7PzaD85zRkfg", Name = "BeatSplit")]
        [ShowCategory(false)]
        [Smell((VL.Core.SymbolSmell)16)]
        public static void BeatSplit([Pin(Name = "Input")] float Input_In, [Pin(Name = "Measure")] out int Measure_Out, [Pin(Name = "Beat")] out int Beat_Out, [Pin(Name = "Sixteenth")] out int Sixteenth_Out)
        {
            // With these slots, 4 beats make a measure and a beat is split into 4 steps, so
            // Sixteenth runs from 1 to 4.
            var beatsPerMeasure = __slot_UgJQtj3OkgZMVVsa9MJf7b;
            var sixteenths = __slot_PHO1Mvo1E0vNty8yu66upo;
            int Remainder_Out;
            float Remainder_Out2;
            // Splits the position into its whole beat count and the fraction of a beat.
            _CoreLibBasics_.Primitive.Float32._Operations_.Frac(Input_In, out Remainder_Out, out Remainder_Out2);
            int Quotient_Out;
            int Modulo_Out;
            // The whole beats are divided by the beats-per-measure slot. Example: 5.3 gives 5
            // whole beats, so quotient 1 and modulo 1.
            _CoreLibBasics_.Primitive.Integer32._Operations_.DIVMOD(Remainder_Out, beatsPerMeasure, out Quotient_Out, out Modulo_Out);
            int Sum_Out;
            // Adding one makes the counts 1-based, so 5.3 yields measure 2 and beat 2.
            _CoreLibBasics_.Primitive.Integer32._Operations_.Inc(Quotient_Out, out Sum_Out);
            var measure = Sum_Out;
            int Sum_Out2;
            _CoreLibBasics_.Primitive.Integer32._Operations_.Inc(Modulo_Out, out Sum_Out2);
            var beat = Sum_Out2;
            float Product_Out;
            // The fraction of a beat is scaled by the sixteenths slot before flooring. Example:
            // 0.3 * 4 = 1.2, floored to 1, then incremented to 2.
            _CoreLibBasics_.Primitive.Float32._Operations_.OperatorMultiply(Remainder_Out2, sixteenths, out Product_Out);
            int Floor_Out;
            _CoreLibBasics_.Primitive.Float32._Operations_.Floor(Product_Out, out Floor_Out);
            int Sum_Out3;
            _CoreLibBasics_.Primitive.Integer32._Operations_.Inc(Floor_Out, out Sum_Out3);
            var sixteenth = Sum_Out3;
            // All three outputs are assigned only here, after every step has run.
            Measure_Out = measure;
            Beat_Out = beat;
            Sixteenth_Out = sixteenth;
        }

        /// <summary>
        /// This slot holds the text that SwitchDefault uses as its alternative to the input string.
        /// </summary>
        [Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "VR0lmhmD03DQdiy0Lc18iy", Name = "__slot_VR0lmhmD03DQdiy0Lc18iy", IsAutoGenerated = true)]
        public static string __slot_VR0lmhmD03DQdiy0Lc18iy = "Default";

        /// <summary>
        /// Beats per measure used by BeatSplit's integer division. A value of zero would make that
        /// division fail.
        /// </summary>
        [Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "UgJQtj3OkgZMVVsa9MJf7b", Name = "__slot_UgJQtj3OkgZMVVsa9MJf7b", IsAutoGenerated = true)]
        public static int __slot_UgJQtj3OkgZMVVsa9MJf7b = 4;

        /// <summary>
        /// This slot is a float because BeatSplit multiplies it by the fractional part of the beat.
        /// </summary>
        [Element(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "PHO1Mvo1E0vNty8yu66upo", Name = "__slot_PHO1Mvo1E0vNty8yu66upo", IsAutoGenerated = true)]
        public static float __slot_PHO1Mvo1E0vNty8yu66upo = 4;
    }
}
