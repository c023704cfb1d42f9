namespace _VL_CoreLib_FENROLIO_.FENROLIO.DirectX.DynamicBufferDescription
{
    partial class __CreateDefault_M_EVALUATOR__
    {
        /// <summary>
        /// The adaptive implementations of CreateDefault: it needs none.
        /// </summary>
        struct __WITNESS__
        {
        }
    }
}

namespace _VL_CoreLib_FENROLIO_.FENROLIO.DirectX.DynamicRawBufferDescription
{
    partial class __CreateDefault_M_EVALUATOR__
    {
        /// <summary>
        /// The adaptive implementations of CreateDefault: it needs none.
        /// </summary>
        struct __WITNESS__
        {
        }
    }
}
