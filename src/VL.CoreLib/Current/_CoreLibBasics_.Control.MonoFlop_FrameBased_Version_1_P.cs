using VL.Core;

namespace _CoreLibBasics_.Control
{
    /// <summary>
    /// The current generation's frame-based MonoFlop (Version 1): on for the given number of frames after Set; hands
    /// on to the frame-based MonoFlop of src/VL.CoreLib and gives its value and the inverse.
    /// </summary>
    public sealed class MonoFlop_FrameBased_Version_1_P
    {
        MonoFlop_FrameBased_MOvFgvcWss4OfcgJRMKKqX monoFlop;

        MonoFlop_FrameBased_Version_1_P(MonoFlop_FrameBased_MOvFgvcWss4OfcgJRMKKqX monoFlop) => this.monoFlop = monoFlop;

        public static MonoFlop_FrameBased_Version_1_P Create(NodeContext Node_Context) => new MonoFlop_FrameBased_Version_1_P(MonoFlop_FrameBased_MOvFgvcWss4OfcgJRMKKqX.Create(Node_Context));

        public static MonoFlop_FrameBased_Version_1_P CreateDefault() => new MonoFlop_FrameBased_Version_1_P(MonoFlop_FrameBased_MOvFgvcWss4OfcgJRMKKqX.CreateDefault());

        public MonoFlop_FrameBased_Version_1_P Update(bool Set, int Frames, bool Retriggerable, bool Reset, out bool Value, out bool Inverse_Output)
        {
            monoFlop = monoFlop.Update(Set, Frames, Retriggerable, Reset, out Value, out _);
            Inverse_Output = !Value;
            return this;
        }
    }
}
