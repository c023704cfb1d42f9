/*
 * Solution compound whose lock file resolver is declared internal, so only this assembly sees it.
 */
using VL.Lang;

namespace VL.Model
{
    public interface ISolution : ICompound
    {
        internal LockFileResolver LockFileResolver { get; }
    }
}
