/*
 * Gives named access to the built-in GLSL types. Each property looks its type up in the symbol
 * collector by the GLSL keyword, on every read and with no caching.
 */
using VL.Lang.Platforms.GLSL.Ast;

namespace VL.Lang.Platforms.GLSL
{
    class PlatformTypes
    {
        private readonly SymbolCollector FSymbolCollector;

        public PlatformTypes(SymbolCollector symbolCollector)
        {
            FSymbolCollector = symbolCollector;
        }

        public Type Void
        {
            // Because nothing is cached, each read returns whatever the collector holds at that
            // moment; SourceEmitter compares constant types against these results with ==.
            get { return FSymbolCollector.GetType("void"); }
        }

        public Type Float
        {
            get { return FSymbolCollector.GetType("float"); }
        }

        public Type Bool
        {
            get { return FSymbolCollector.GetType("bool"); }
        }

        public Type Int
        {
            get { return FSymbolCollector.GetType("int"); }
        }

        public Type Vec2
        {
            get { return FSymbolCollector.GetType("vec2"); }
        }

        public Type Vec3
        {
            get { return FSymbolCollector.GetType("vec3"); }
        }

        public Type Vec4
        {
            get { return FSymbolCollector.GetType("vec4"); }
        }

        public Type Sampler2D
        {
            get { return FSymbolCollector.GetType("sampler2D"); }
        }
    }
}
