/*
 * Caches outputs and an optional state against a value tuple of inputs. Callers test
 * InputsChanged, dispose the old outputs, compute new ones and store them through Update, or else
 * reuse Outputs. Update either mutates this instance or, with copyOnWrite, returns a new manager
 * whenever any stored value differs. Dispose always disposes the state and disposes the outputs
 * only when disposeOutputs is set. For hot swapping, Swap builds the manager of the new generic
 * type from the former one, converts each tuple element through the Swapper, and leaves the result
 * uninitialized so the next change check recomputes.
 */
using System.Collections;
using System.Linq;
using System.Runtime.CompilerServices;
using VL.Core;

namespace VL.AppServices.CompilerServices.Intrinsics;

// Usage:
//
// record TInputs(In1 .., InN); & record TOutputs(...); & record TState(...)
//
// CacheManager<TInputs, TOutputs> cache = null;
// void Update() // typically there is no separate update function in vl
//   {
//      inputs = new(...)         
//      
//      if cache.InputsChanged(inputs) {
//          cache.DisposeOutputs();
//          state = new ...                 -> state could also directly be an argument of cache.Update(), thus making it immutable. This is used in HotReload the manager need to be recreated on state changes.
//          outputs = ...
//          cache.Update(inputs, cow, dispose, state, outputs);
//      } else {
//          outputs = cache.Outputs;
//          cache.Update(inputs, cow, dispose);
//      }
//   }                
// void Dispose()
//   {
//         cache.Dispose();              -> with dispose=true we dispose outputs and state / with dispose=false we dispose only the state. this is by convention: usually Dispose is called from App.Dispose.
//   }       

public class CacheManager<TInputs, TOutputs> : IDisposable, ICacheManager, ISwappableGenericType where TInputs : struct, ITuple, IEquatable<TInputs> where TOutputs : struct, ITuple, IEquatable<TOutputs>
{
    TInputs inputs;
    object? state;
    TOutputs outputs;
    bool disposeOutputs;
    /// <summary>
    /// Stays false until With stores values; while false, DisposeOutputs does nothing and
    /// InputsChanged reports a change for any non-empty tuple.
    /// </summary>
    bool initialized;

    public CacheManager(TOutputs outputs)
    {
        this.outputs = outputs;
    }
    
    CacheManager(TInputs inputs, object? state, TOutputs outputs, bool disposeOutputs, bool initialized)
    {
        this.inputs = inputs;
        this.state = state;
        this.outputs = outputs;
        this.disposeOutputs = disposeOutputs;
        this.initialized = initialized;
    }

    /// <summary>
    /// initialized is reset so that the first InputsChanged after a swap returns true for non-empty
    /// inputs.
    /// </summary>
    public CacheManager(ICacheManager former, VL.Core.Swapper swapObject)
    {
        inputs = RestoreValueTuple<TInputs>(former.inputs, swapObject);
        state = former.state;
        outputs = RestoreValueTuple<TOutputs>(former.outputs, swapObject);
        disposeOutputs = former.disposeOutputs;
        initialized = false;
    }
   
    public object? State => state;
    public TOutputs Outputs => outputs;
    
    // ICacheManager public
    ITuple ICacheManager.inputs => inputs;
    object? ICacheManager.state => state;
    ITuple ICacheManager.outputs => outputs;
    bool ICacheManager.disposeOutputs => disposeOutputs;
    bool ICacheManager.initialized => initialized;
    
    /// <summary>
    /// Empty tuples never count as changed. Otherwise, stored (1, 3) against new (1, 2) gives true,
    /// as does any tuple before the first Update. Calling with no argument compares the default
    /// tuple of TInputs.
    /// </summary>
    public bool InputsChanged(TInputs inputs = default(TInputs)) => inputs.Length != 0 && (!initialized || !this.inputs.Equals(inputs));

    public void DisposeOutputs()
    {
        if (!initialized)
            return;
        // The finally clears outputs even if disposing one element throws.
        try
        {
            Dispose(outputs);
        }
        finally
        {
            outputs = default(TOutputs);
        }
    }

    public CacheManager<TInputs, TOutputs> Update(TInputs inputs, bool copyOnWrite, bool disposeOutputs) => With(inputs, state, outputs, copyOnWrite, disposeOutputs);
    
    public CacheManager<TInputs, TOutputs> Update(TInputs inputs, bool copyOnWrite, bool disposeOutputs, object? state, TOutputs outputs) => With(inputs, state, outputs, copyOnWrite, disposeOutputs);

    /// <summary>
    /// All five values are compared, with state compared by reference. If nothing differs, the same
    /// instance is returned without allocating. Otherwise a new manager is returned and the current
    /// one is left untouched.
    /// </summary>
    public CacheManager<TInputs, TOutputs> With(TInputs inputs, object? state, TOutputs outputs, bool copyOnWrite, bool disposeOutputs, bool initialized = true)
    {
        if (copyOnWrite)
        {
            if (initialized != this.initialized || disposeOutputs != this.disposeOutputs || state != this.state || !inputs.Equals(this.inputs) || !outputs.Equals(this.outputs))
                return new(inputs, state, outputs, disposeOutputs, initialized);
            else
                return this;
        }
        else
        {
            this.inputs = inputs;
            this.state = state;
            this.outputs = outputs;
            this.disposeOutputs = disposeOutputs;
            this.initialized = initialized;

            return this;
        }
    }

    public void Dispose()
    {
        // Outputs are disposed only when the last Update passed disposeOutputs true; the state is
        // disposed in every case.
        if (disposeOutputs)
            Dispose(outputs);
        Dispose(state);
    }

    /// <summary>
    /// A disposable object is disposed as a whole, even if it is also a tuple. A non-disposable
    /// tuple is walked element by element, which reaches nested tuples including the eighth Rest
    /// element.
    /// </summary>
    static void Dispose(object? obj)
    {
        if (obj is IDisposable d)
        {
            d.ShieldedDisposeForManagedFields();
            return;
        }
        if (obj is ITuple t)
        {
            for (int i = 0; i < t.Length; i++)
            {
                Dispose(t[i]);
            }
        }
    }

    /// <summary>
    /// Activator selects the public (ICacheManager, Swapper) constructor of the new type.
    /// </summary>
    object? ISwappableGenericType.Swap(Type newType, Swapper swapObject) => Activator.CreateInstance(newType, new object[] { this, swapObject });

    // Public for efficientcy of innermost loop
    public static TNew RestoreValueTuple<TNew>(ITuple former, Swapper swapObject) where TNew : ITuple // slow
    {
        TNew newTypeSample = default;
        // On an arity change every element falls back to its default; for example, swapping (int,
        // string) to (int, string, float) yields (0, null, 0).
        if (newTypeSample.Length != former.Length)
            return newTypeSample;
        var types = GetValueTupleTypes(typeof(TNew)).ToArray();
        // Each former element goes through swapObject with the target type at the same flattened
        // position.
        return (TNew)CreateValueTuple(ToSequence(former).Select((item, i) => swapObject(item, types[i])).ToArray(), types);
    }

    static IEnumerable<Type> GetValueTupleTypes(Type type)
    {
        var args = type.GenericTypeArguments!;
        for (int i = 0; i < args.Length; i++)
        {
            var item = args[i];
            // A ValueTuple with more than seven items keeps the rest in its eighth type argument,
            // so that argument is flattened. Nine items, declared as ValueTuple<T1..T7,
            // ValueTuple<T8, T9>>, yield nine types.
            if (i == 7 && typeof(ITuple).IsAssignableFrom(item))
            {
                foreach (var nested in GetValueTupleTypes(item))
                    yield return nested;
            }
            else
                yield return item;
        }
    }

    /// <summary>
    /// Each element is read through the ITuple indexer, which returns it as object.
    /// </summary>
    public static IEnumerable<object?> ToSequence(ITuple tuple) // slow
    {
        for (int i = 0; i < tuple.Length; i++)
            yield return tuple[i];
    }

    public static object CreateValueTuple(object[] collection, Type[] types) // slow
    {
        // Rebuilds the nesting that GetValueTupleTypes flattened. With nine items, items eight and
        // nine form an inner tuple that becomes the eighth element, so the outer call lands in
        // case 8.
        if (collection.Length > 7)
        {
            var rest = CreateValueTuple(collection.Skip(7).ToArray(), types.Skip(7).ToArray());
            collection = collection.Take(7).Append(rest).ToArray();
            types = types.Take(7).Append(rest.GetType()).ToArray();
        }

        return collection.Length switch 
        { 
            0 => default(ValueTuple), // special consideration of empty tuples
            1 => Activator.CreateInstance(typeof(ValueTuple<>).MakeGenericType(types), collection.Cast<object>().ToArray()),
            2 => Activator.CreateInstance(typeof(ValueTuple<,>).MakeGenericType(types), collection.Cast<object>().ToArray()),
            3 => Activator.CreateInstance(typeof(ValueTuple<,,>).MakeGenericType(types), collection.Cast<object>().ToArray()),
            4 => Activator.CreateInstance(typeof(ValueTuple<,,,>).MakeGenericType(types), collection.Cast<object>().ToArray()),
            5 => Activator.CreateInstance(typeof(ValueTuple<,,,,>).MakeGenericType(types), collection.Cast<object>().ToArray()),
            6 => Activator.CreateInstance(typeof(ValueTuple<,,,,,>).MakeGenericType(types), collection.Cast<object>().ToArray()),
            7 => Activator.CreateInstance(typeof(ValueTuple<,,,,,,>).MakeGenericType(types), collection.Cast<object>().ToArray()),
            8 => Activator.CreateInstance(typeof(ValueTuple<,,,,,,,>).MakeGenericType(types), collection.Cast<object>().ToArray()),
            _ => throw new NotSupportedException(),
        };
    }
}
