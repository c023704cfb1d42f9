/*
 * Holds one Direct2D factory shared by every geometry in this library, plus an empty path geometry
 * that is built on first use.
 */
using SharpDX.Direct2D1;

namespace VL.Geometry
{
    public static class Defaults
    {
        static PathGeometry _DefaultPath;

        public static PathGeometry DefaultPath
        {
            get
            {
                // The path is rebuilt if it was never built or if a consumer disposed it, so
                // callers always get a usable empty geometry.
                if (_DefaultPath == null || _DefaultPath.IsDisposed)
                {
                    _DefaultPath = new PathGeometry(DefaultFactory);
                    _DefaultPath.Open().Close();
                }
                return _DefaultPath;
            }
        }


        public readonly static Factory DefaultFactory = new Factory();
    }
}
