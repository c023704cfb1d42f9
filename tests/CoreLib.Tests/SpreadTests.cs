/*
 * Runs the generic spread operations on small integer spreads and checks each result element by
 * element. The generic nodes take a witness struct as their first type argument, and it supplies
 * the default, plus, minus, multiply and one operations they use. `IntWitness` covers addition and
 * subtraction, while `ProductWitness` adds multiplication and a one.
 */
using System.Linq;
using VL.Lib.Collections;
using Xunit;
using _CoreLibBasics_.Math.Adaptive;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;
using SpreadOps = _VL_Collections_.Collections.Spread._Operations_;

namespace CoreLib.Tests
{
    public class SpreadTests
    {
        [Fact]
        public void GroupBy_Length_CutsFullGroupsAndKeepsTheRemainder()
        {
            var input = Enumerable.Range(0, 10).ToSpread();
            // Ten items cut by three give three full groups (0..8), and the one item left over, 9,
            // goes to the remainder.
            var groups = SpreadOps.GroupBy_Length(input, 3, out var remainder);
            Assert.Equal(new[] { new[] { 0, 1, 2 }, new[] { 3, 4, 5 }, new[] { 6, 7, 8 } }, groups.Select(g => g.ToArray()).ToArray());
            Assert.Equal(new[] { 9 }, remainder);
        }

        [Fact]
        public void SetCount_WrapsAroundTheInput()
        {
            // Index 4 wraps to 4 mod 2 = 0, so the fifth element is 1 again.
            var result = SpreadOps.SetCount<IntWitness, int>(Spread.Create(1, 2), 5);
            Assert.Equal(new[] { 1, 2, 1, 2, 1 }, result);
        }

        [Fact]
        public void Integral_IsTheRunningSumAfterTheDefault()
        {
            // The output has one more element than the input: 0, then 0+1=1, 1+2=3, 3+3=6.
            var result = SpreadOps.Integral<IntWitness, Spread<int>, int>(Spread.Create(1, 2, 3));
            Assert.Equal(new[] { 0, 1, 3, 6 }, result);
        }

        [Fact]
        public void Factorial_IsTheRunningProductAfterOne()
        {
            var result = SpreadOps.Factorial<ProductWitness, Spread<int>, int>(Spread.Create(1, 2, 3, 4));
            // The result starts at 1 and multiplies on: 1, 1*1, 1*2, 2*3, 6*4. A running product
            // seeded with the default 0 would stay 0.
            Assert.Equal(new[] { 1, 1, 2, 6, 24 }, result);
        }

        /// <summary>
        /// Supplies the multiply and one operations that `IntWitness` lacks, for the running
        /// product.
        /// </summary>
        struct ProductWitness : IAdaptiveCreateDefault<int>, IAdaptiveOperatorMulitply<int>, IAdaptiveOne<int>
        {
            public void CreateDefault(out int Output) => Output = 0;

            public int OperatorMulitply(int Input, int Input_2) => Input * Input_2;

            public void One(out int One_Out) => One_Out = 1;
        }

        [Fact]
        public void AvoidEmpty_HandsOnTheDefaultForAnEmptyInput()
        {
            // The out flag reports whether the fallback spread was used.
            var result = SpreadOps.AvoidEmpty(Spread<int>.Empty, Spread.Create(7), out var isEmpty);
            var kept = SpreadOps.AvoidEmpty(Spread.Create(1), Spread.Create(7), out var notEmpty);
            Assert.Equal(new[] { 7 }, result);
            Assert.True(isEmpty);
            Assert.Equal(new[] { 1 }, kept);
            Assert.False(notEmpty);
        }

        [Fact]
        public void SpreadBuilder_FromBooleanAndFromInt8_HoldOneByte()
        {
            var fromTrue = _VL_Collections_.Collections.Builder.SpreadBuilder.Advanced._Operations_.FromBoolean(true);
            var fromInt8 = _VL_Collections_.Collections.Builder.SpreadBuilder.Advanced._Operations_.FromInt8(-1);
            Assert.Equal(new byte[] { 1 }, fromTrue);
            // The Int8 value -1 is stored as its two's-complement byte, 255.
            Assert.Equal(new byte[] { 255 }, fromInt8);
        }
    }
}
