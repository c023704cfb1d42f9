/*
 * Offers timed lock acquisition that returns a disposable struct which releases the lock, for use
 * in using blocks. It also provides a holder that recreates a named mutex whenever the requested
 * name changes.
 */
namespace VL.AppServices.CompilerServices.Intrinsics;

public static class ThreadingUtils
{
    public readonly struct MutexLock : IDisposable
    {
        public readonly System.Threading.Mutex M;

        public MutexLock(System.Threading.Mutex m)
        {
            M = m;
        }

        public void Dispose()
        {
            M.ReleaseMutex();
        }
    }

    public readonly struct MonitorLock : IDisposable
    {
        public readonly object Key;

        public MonitorLock(object key)
        {
            Key = key;
        }

        public void Dispose()
        {
            System.Threading.Monitor.Exit(Key);
        }
    }

    /// <summary>
    /// The timeout is in milliseconds. The returned lock holds a mutex only when the result is
    /// true; on false it is default.
    /// </summary>
    public static bool TryEnter(System.Threading.Mutex mutex, double timeout, out MutexLock mutexLock)
    {
        if (mutex.WaitOne(Normalize(TimeSpan.FromMilliseconds(timeout))))
        {
            mutexLock = new MutexLock(mutex);
            return true;
        }
        else
        {
            mutexLock = default;
            return false;
        }
    }

    public static bool TryEnter(object key, double timeout, out MonitorLock @lock)
    {
        var lockTaken = false;
        // The ref flag reports acquisition instead of a return value, so lockTaken alone decides
        // whether a MonitorLock is handed out.
        System.Threading.Monitor.TryEnter(key, Normalize(TimeSpan.FromMilliseconds(timeout)), ref lockTaken);
        if (lockTaken)
        {
            @lock = new MonitorLock(key);
            return true;
        }
        else
        {
            @lock = default;
            return false;
        }
    }

    public class MutexManager : IDisposable
    {
        public string Name;
        public System.Threading.Mutex Mutex;

        public void Dispose()
        {
            Mutex?.Dispose();
        }
    }

    /// <summary>
    /// Supports dynamically changing the name of a mutex.
    /// </summary>
    public static System.Threading.Mutex EnsureMutex(ref MutexManager manager, string name)
    {
        // Creates the holder on first use through the ref parameter. Changing the name disposes
        // the old mutex before a new, initially unowned one is opened under the new name.
        if (manager is null)
            manager = new MutexManager();
        if (manager.Mutex is null || name != manager.Name)
        {
            manager.Mutex?.Dispose();
            manager.Mutex = new(false, name);
            manager.Name = name;
        }
        return manager.Mutex;
    }

    /// <summary>
    /// Any negative span maps to -1 ms, which WaitOne and Monitor.TryEnter treat as waiting
    /// indefinitely. Timeouts of -1 and -250 therefore both block until the lock is acquired.
    /// </summary>
    static TimeSpan Normalize(TimeSpan timeSpan) => timeSpan.Ticks >= 0 ? timeSpan : TimeSpan.FromMilliseconds(-1);
}
