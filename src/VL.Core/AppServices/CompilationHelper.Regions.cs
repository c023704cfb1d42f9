using VL.Core.PublicAPI;

namespace VL.AppServices
{
    public static partial class CompilationHelper
    {
        /// <summary>
        /// The patch inlay of a custom region reads the value of one of its inputs (a control point or a link going in)
        /// from the region, typed as the input inside the region.
        /// </summary>
        public static void RetrieveInput<TInlay, T>(IRegion<TInlay> region, in InputDescription description, TInlay patchInstance, out T innerValue)
        {
            region.RetrieveInput(in description, patchInstance, out var value);
            innerValue = value is null ? default : (T)value;
        }

        /// <summary>
        /// The repeat count of a loop that runs over all its collections as long as the longest one (0 without any).
        /// </summary>
        public static int GetMaxCount(params int[] counts)
        {
            var max = 0;
            foreach (var count in counts)
                if (count > max)
                    max = count;
            return max;
        }

        /// <summary>
        /// The patch inlay of a custom region hands the value of one of its outputs to the region.
        /// </summary>
        public static void AcknowledgeOutput<TInlay>(IRegion<TInlay> region, in OutputDescription description, TInlay patchInstance, object innerValue)
        {
            region.AcknowledgeOutput(in description, patchInstance, innerValue);
        }
    }
}
