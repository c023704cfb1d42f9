using System;
using System.Collections;
using System.Collections.Generic;

namespace VL.AppServices.Hotswap
{
    /// <summary>
    /// The nodes that must behave differently while hot swap is active (casts that let objects of
    /// old type versions pass, single instances, state objects of swappable types).
    /// </summary>
    public interface IHotswapSpecificNodes
    {
        T HardCast<T>(object input);

        void CastAs<T>(object input, T @default, out T result, out bool success);

        IEnumerable<TResult> OfType<TResult>(IEnumerable input);

        ISingleInstanceHelper<T> CreateSingleInstanceHelper<T>() where T : class;

        bool TryGetStateType(Type publicType, out Type stateType);

        T FromStateObject<T, TState>(TState state) where T : new();

        TState GetStateObject<T, TState>(T obj);

        event EventHandler ProgramInstantiated;
    }
}
