/*
 * Declares a contract with a single parameterless Up operation that returns nothing.
 */
namespace VL.Lang.EMITTED_CODE_DRAFT
{
    public interface ISomeCounterInterface
    {
        void Up();
    }
}
