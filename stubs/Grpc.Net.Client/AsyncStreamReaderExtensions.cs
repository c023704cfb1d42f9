// Stand-in for Grpc.Net.Common's AsyncStreamReaderExtensions.ReadAllAsync (the served Grpc.Net.Common has no net48 build).
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Grpc.Core;

public static class AsyncStreamReaderExtensions
{
    /// <summary>
    /// In this stub a null reader fails with NullReferenceException only when enumeration starts,
    /// unlike Grpc.Net.Common, which throws ArgumentNullException at the call.
    /// </summary>
    public static async IAsyncEnumerable<T> ReadAllAsync<T>(this IAsyncStreamReader<T> streamReader, [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        while (await streamReader.MoveNext(cancellationToken).ConfigureAwait(false))
            yield return streamReader.Current;
    }
}
