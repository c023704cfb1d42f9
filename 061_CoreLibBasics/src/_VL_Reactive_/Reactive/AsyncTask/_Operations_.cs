/*
 * Provides the create operation for the generic AsyncTask, building a new task object for any
 * element type.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Threading;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Basics.Resources;
using CancellationToken = System.Threading.CancellationToken;
using Observable = System.Reactive.Linq.ObservableEx;
using String = System.String;
using VL.Lib.Reactive;
namespace _VL_Reactive_.Reactive.AsyncTask
{
    /// <summary>
    ///Operations on VL.Lib.Reactive.AsyncTask class.
    ///</summary>
    [System.Serializable]
    [Element(TracingId = 29011u)]
    public static partial class _Operations_
    {
        #region DefaultOperations

        /// <summary>
        /// T is unconstrained here, unlike the Create for AsyncLoop, which requires a
        /// reference-type state.
        /// </summary>
        [CreateNew()]
        public static AsyncTask<T> Create<T>(NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when too little stack remains, before any
            // allocation happens.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(false);
            return new AsyncTask<T>();
        }

        #endregion

    }
}
