/*
 * Checks Max and Min over an int array, using a witness struct that supplies the comparisons and
 * the value for an empty input.
 */
using _CoreLibBasics_.Math.Adaptive;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;
using _VL_Collections_.Collections.Sequence;
using Xunit;

namespace CoreLib.Tests
{
    public class SequenceTests
    {
        /// <summary>
        /// The default is -1, so the empty case can be told apart from every element used in these
        /// arrays.
        /// </summary>
        struct OrderWitness : IAdaptiveCreateDefault<int>, IAdaptiveOperatorGreater<int>, IAdaptiveOperatorLess<int>
        {
            public void CreateDefault(out int Output) => Output = -1;

            public bool OperatorGreater(int Input_In, int Input_2_In) => Input_In > Input_2_In;

            public bool OperatorLess(int Input_In, int Input_2_In) => Input_In < Input_2_In;
        }

        [Fact]
        public void MaxAndMinOfASequenceAndTheDefaultWhenEmpty()
        {
            Assert.Equal(7, _Operations_.Max<OrderWitness, int[], int>(new[] { 3, 7, 5 }));
            Assert.Equal(3, _Operations_.Min<OrderWitness, int[], int>(new[] { 5, 3, 7 }));
            // An empty array has nothing to compare, so Max gives the witness default, -1.
            Assert.Equal(-1, _Operations_.Max<OrderWitness, int[], int>(new int[0]));
        }
    }
}
