/*
 * Abstract base for a swappable counter whose arithmetic comes from a struct type parameter.
 * Create builds the concrete Counter<T, AdM> with a fresh identity and a default value, then runs
 * __Create__ on it before returning it. The interface's Up and the ToString override hand off to
 * the abstract Up_ and ToString_, which subclasses supply.
 */
using VL.AppServices.Hotswap;
using VL.Core;

namespace VL.Lang.Platforms.Roslyn.EmitExample
{
    abstract class Counter<T> : SwappableVLObject<Counter<T>>, ICounter<T>
    {
        public static Counter<T> Create<AdM>(NodeContext context) where AdM : struct, IAdaptivePlus<T>, IAdaptiveOne<T>, IAdaptiveToString<T>
        {
            var newIdentity = PatchedObject.NewIdentity();
            var inst = new Counter<T, AdM>(context, newIdentity, default!);
            return ((Counter<T>)inst).__Create__();
        }

        public Counter() : base()
        {
        }

        public Counter(NodeContext context, uint id) : base(context, id)
        {
        }

        public override string ToString()
        {
            ToString_(out var value);
            return value;
        }

        ICounter<T> ICounter<T>.Up()
        {
            return Up_();
        }

        public abstract Counter<T> __Create__();

        public abstract Counter<T> Up_();
        public abstract Counter<T> ToString_(out string value);
        public abstract Counter<T> Reset<AdM>() where AdM : struct, IAdaptiveOne<T>;
    }
}
