/*
 * Checks that TICEnumNodes.StepMode turns each listed StepMode value into its command word, such
 * as _2_100p into "2 100p".
 */
using TICStepperDriver;
using Xunit;

namespace FENROLIO.Tests
{
    public class TICStepperDriverTests
    {
        /// <summary>
        /// Each row pairs a mode with the word it must produce.
        /// </summary>
        [Theory]
        [InlineData(TICEnums.StepMode._full, "full")]
        [InlineData(TICEnums.StepMode._2_100p, "2 100p")]
        [InlineData(TICEnums.StepMode._16, "16")]
        public void StepModeBecomesTheCommandWord(TICEnums.StepMode mode, string word)
            => Assert.Equal(word, TICEnums.TICEnumNodes.StepMode(mode));
    }
}
