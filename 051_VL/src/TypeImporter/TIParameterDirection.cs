/*
 * Enumerates the two parameter directions, with In as the default value.
 */
namespace VL.TypeImporter
{
    public enum TIParameterDirection
    {
        In,
        Out
    }
}
