/*
 * Lazily creates one shared default MyRecord, then returns the cached instance once FDefault is
 * set.
 */
namespace VL.Lang.Platforms.Roslyn.EmitExample
{
    class MyRecord
    {
        static MyRecord? FDefault;
        public static MyRecord CreateDefault()
        {
            MyRecord Compute()
            {
                return new MyRecord();
            }
            return FDefault ??= Compute();
        }
    }
}
