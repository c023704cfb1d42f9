namespace VL.Lib.Primitive
{
    /// <summary>
    /// Support of the generated If regions.
    /// </summary>
    public static class IfRegion
    {
        /// <summary>
        /// Keeps the state of an If region between the frames its condition holds; immutable:
        /// Update hands out a manager holding the new state.
        /// </summary>
        public sealed class ImmutableManager<TState> where TState : class
        {
            public static readonly ImmutableManager<TState> Default = new ImmutableManager<TState>(null);

            readonly TState state;

            ImmutableManager(TState state)
            {
                this.state = state;
            }

            public bool GetState(out TState state)
            {
                state = this.state;
                return state != null;
            }

            public ImmutableManager<TState> Update(TState state) => ReferenceEquals(state, this.state) ? this : new ImmutableManager<TState>(state);
        }
    }
}
