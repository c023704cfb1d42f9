/*
 * Concrete counter that holds one value of T and fixes the arithmetic struct AdC as a type
 * parameter. __With__ takes the new Value from a name-keyed dictionary, falling back to the
 * current Value. __With___ then mutates in place when the context is mutable. When the context is
 * immutable, it returns this for an equal value, or a new instance with the same context and
 * identity for a different one.
 */
using System.Collections.Generic;
using VL.AppServices;
using VL.Core;

namespace VL.Lang.Platforms.Roslyn.EmitExample
{
    sealed class Counter<T, AdC> : Counter<T>
            where AdC : struct, IAdaptivePlus<T>, IAdaptiveOne<T>, IAdaptiveToString<T>
    {
        T? Value;

        public Counter(NodeContext context, uint id, T value) : base(context, id)
        {
            Value = value;
        }

        Counter<T> __With___(T value)
        {
            if (Context.IsImmutable)
            {
                if (EqualityComparer<T>.Default.Equals(value, Value))
                    return this;
                else
                    return new Counter<T, AdC>(Context, Identity, value);
            }
            else
            {
                Value = value;
                return this;
            }
        }

        protected override IVLObject __With__(IReadOnlyDictionary<string, object?> values)
        {
            return __With___(CompilationHelper.GetValueOrExisting(values, nameof(Value), ref Value));
        }

        public override Counter<T> __Create__()
        {
            Value = default;
            return this;
        }
    }
}
