/*
 * Supplies the default value for the factory interface: CreateDefault builds nothing and returns
 * whatever VLFactory.UserFactory holds at the time of the call.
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
using VL.Lang;
using VL.Lib.Basics.Resources;
using CancellationToken = System.Threading.CancellationToken;
using Observable = System.Reactive.Linq.ObservableEx;
using String = System.String;
namespace _System_Reflection_.System.Reflection.IVLFactory.Experimental
{
    [global::System.Serializable]
    [Element(TracingId = 26643u)]
    public static class _Operations_
    {
        [CreateDefault()]
        public static VL.Core.IVLFactory CreateDefault()
        {
            // Reads the shared factory property on each call, so a change to it shows up in
            // defaults requested later.
            return VLFactory.UserFactory;
        }
    }
}
