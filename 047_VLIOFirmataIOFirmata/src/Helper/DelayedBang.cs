/*
 * Turns a set input into an output value by chaining two stateful sub-nodes that are kept inside
 * one opaque InternalState object. Update restores that state and creates both sub-nodes on its
 * first enabled call. It then feeds the MonoFlop's first output into the TogEdge and returns the
 * TogEdge's second output. When disabled, the set input passes straight through and the stored
 * state stays as it was restored. In an immutable context any change yields a new DelayedBang
 * instead of mutating this one, so callers must keep the returned instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using VL.AppServices;
using VL.Core;
using ClockOperations = _CoreLibBasics_.Animation.IClock._Operations_;
using MonoFlopNode = _CoreLibBasics_.Control.MonoFlop_GeOV3KtNF5BPYMkYFPPAst;
using TogEdgeNode = _CoreLibBasics_.Control.TogEdge_GJoUlOOEtqiM4g67HVecyr;

#pragma warning disable IDE1006
namespace _VL_IO_Firmata_.IO.Firmata.Helper
{
    [Serializable]
    public sealed class DelayedBang : PatchedObject, IDisposable
    {
        /// <summary>
        /// Holds a DelayedBangState once the node has run while enabled and stays null until then;
        /// __With__ can replace it, and the copy constructor shares it.
        /// </summary>
        public object InternalState;

        public static DelayedBang Create(NodeContext Node_Context)
        {
            var node = new DelayedBang(Node_Context, PatchedObject.NewIdentity());
            return node.__Create__(Node_Context);
        }

        public static DelayedBang CreateDefault()
        {
            var node = new DelayedBang(NodeContext.Default, PatchedObject.NewIdentity());
            return node.__CreateDefault__();
        }

        public DelayedBang Update(bool Set_In,
                                  float Time_In,
                                  bool Reset_In,
                                  bool Enabled_In,
                                  out bool Output_Out)
        {
            var context = __GetContext__();
            // A null result here is handled below by creating fresh sub-nodes.
            var state = CompilationHelper.Restore<DelayedBangState>(InternalState, context);

            if (Enabled_In)
            {
                // Sub-nodes are built only on the first enabled call, so a node that stays
                // disabled never allocates them.
                if (state == null)
                {
                    state = new DelayedBangState();
                    state.MonoFlop = MonoFlopNode.Create(
                        context.CreateSubContext("VP7aKTwG3SbLh5H5AzSmkc", "SFoNHORzZE1USKvtCvci81", 398562u),
                        ClockOperations.CreateDefault());
                    state.TogEdge = TogEdgeNode.Create(
                        context.CreateSubContext("VP7aKTwG3SbLh5H5AzSmkc", "PhFwMKGtvKXK8oxYdOj6NY", 398570u));
                }

                // The third argument is fixed to true and Reset_In is forwarded unchanged; only
                // the first out value, aBangLenght, feeds the next step.
                var monoFlop = state.MonoFlop.Update(
                    Set_In,
                    Time_In,
                    true,
                    Reset_In,
                    out var aBangLenght,
                    out var aOnBang);


                // Only the second out value reaches Output_Out; isTrue is not used.
                var togEdge = state.TogEdge.Update(aBangLenght,
                    out var isTrue,
                    out var onBangTruen); 
                
                Output_Out = onBangTruen;

                if (context.IsImmutable)
                {
                    // A new state object is allocated only when a sub-node returned a different
                    // instance, so an unchanged frame keeps the same state reference and the final
                    // check can return this.
                    if (!EqualityComparer<MonoFlopNode>.Default.Equals(monoFlop, state.MonoFlop)
                        || !EqualityComparer<TogEdgeNode>.Default.Equals(togEdge, state.TogEdge))
                    {
                        state = new DelayedBangState(state);
                        state.MonoFlop = monoFlop;
                        state.TogEdge = togEdge;
                    }
                }
                else
                {
                    state.MonoFlop = monoFlop;
                    state.TogEdge = togEdge;
                }
            }
            else
            {
                // Disabled example: Set_In true gives Output_Out true on the same call, with no
                // sub-node run.
                Output_Out = Set_In;
            }

            // DelayedBangState does not override Equals, so this is a reference comparison; an
            // equal state means nothing changed and no copy is made.
            if (context.IsImmutable)
            {
                if (EqualityComparer<object>.Default.Equals(state, InternalState))
                    return this;

                var copy = new DelayedBang(this);
                copy.InternalState = state;
                return copy;
            }

            InternalState = state;
            return this;
        }

        public DelayedBang __Create__(NodeContext Node_Context)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            return this;
        }

        public DelayedBang __CreateDefault__()
        {
            return this;
        }

        public void Dispose()
        {
            CompilationHelper.ShieldedDisposeForManagedFields(InternalState);
        }

        /// <summary>
        /// Runs the public Dispose with this node's service registry made current when no registry
        /// is current yet.
        /// </summary>
        void IDisposable.Dispose()
        {
            using (__GetServiceRegistry__().MakeCurrentIfNone())
            {
                Dispose();
            }
        }

        public DelayedBang()
        {
        }

        public DelayedBang(NodeContext context, uint identity) : base(context, identity)
        {
        }

        public DelayedBang(DelayedBang other) : base(other)
        {
            InternalState = other.InternalState;
        }

        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
        {
            // Takes the value stored under this key when present, otherwise the current
            // InternalState, then applies it with the copy-on-change rule of __WITH__.
            return __WITH__(CompilationHelper.GetValueOrExisting<object>(values, "__if_FODK9tiJ5URMEfwsrJJvDN", ref InternalState));
        }

        internal DelayedBang __WITH__(object internalState)
        {
            if (__GetContext__().IsImmutable)
            {
                if (EqualityComparer<object>.Default.Equals(internalState, InternalState))
                    return this;

                var copy = new DelayedBang(this);
                copy.InternalState = internalState;
                return copy;
            }

            InternalState = internalState;
            return this;
        }

        [Serializable]
        private sealed class DelayedBangState : IDisposable
        {
            public MonoFlopNode MonoFlop;
            public TogEdgeNode TogEdge;

            public DelayedBangState()
            {
            }

            /// <summary>
            /// Shallow copy: both states point at the same sub-node instances until Update assigns
            /// the returned ones.
            /// </summary>
            public DelayedBangState(DelayedBangState other)
            {
                MonoFlop = other.MonoFlop;
                TogEdge = other.TogEdge;
            }

            void IDisposable.Dispose()
            {
                CompilationHelper.ShieldedDisposeForManagedFields(MonoFlop);
                CompilationHelper.ShieldedDisposeForManagedFields(TogEdge);
            }
        }
    }
}
#pragma warning restore IDE1006
