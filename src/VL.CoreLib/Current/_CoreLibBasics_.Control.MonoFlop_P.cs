/*
 * Wraps one MonoFlop_GeOV3KtNF5BPYMkYFPPAst. Update forwards its inputs, stores the instance the
 * call returns, and passes Value and Inverse Output straight through. Dispose disposes the wrapped
 * object by way of IDisposable.
 */
using VL.Core;

namespace _CoreLibBasics_.Control
{
    /// <summary>
    /// The current generation's MonoFlop node: the same one-shot timer as the older MonoFlop
    /// (MonoFlop_GeOV3…), which it hands on to.
    /// </summary>
    public sealed class MonoFlop_P : global::System.IDisposable
    {
        MonoFlop_GeOV3KtNF5BPYMkYFPPAst monoFlop;

        MonoFlop_P(MonoFlop_GeOV3KtNF5BPYMkYFPPAst monoFlop) { this.monoFlop = monoFlop; }

        public static MonoFlop_P Create(NodeContext Node_Context, global::VL.Lib.Animation.IClock Clock) => new MonoFlop_P(MonoFlop_GeOV3KtNF5BPYMkYFPPAst.Create(Node_Context.WithIsImmutable(false), Clock));

        /// <summary>
        /// With no context given, the default goes through Create with NodeContext.CurrentRoot and
        /// the default clock, so it gets the same mutable context as a created node.
        /// </summary>
        public static MonoFlop_P CreateDefault() => Create(NodeContext.CurrentRoot, global::_CoreLibBasics_.Animation.IClock._Operations_.CreateDefault());

        public MonoFlop_P Update(bool Set, float Time, bool Retriggerable, bool Reset, out bool Value, out bool Inverse_Output)
        {
            monoFlop = monoFlop.Update(Set, Time, Retriggerable, Reset, out Value, out Inverse_Output);
            return this;
        }

        public void Dispose() => ((global::System.IDisposable)monoFlop).Dispose();
    }
}
