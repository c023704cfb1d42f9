using _CoreLibBasics_.Math.Adaptive;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;

namespace CoreLib.Tests
{
    /// <summary>
    /// The adaptive implementations a patch passes to the generic CoreLib nodes (as the generated
    /// __WITNESS__ structs do).
    /// </summary>
    struct IntWitness : IAdaptiveCreateDefault<int>, IAdaptiveOperatorPlus<int>, IAdaptiveOperatorMinus<int>, IAdaptiveCreateDefault<string>
    {
        public void CreateDefault(out int Output) => Output = 0;

        public void CreateDefault(out string Output) => Output = "";

        public int OperatorPlus(int Input, int Input_2) => Input + Input_2;

        public int OperatorMinus(int Input, int Input_2) => Input - Input_2;
    }
}
