/*
 * Caches the result of getValue and recomputes it only when getKey returns a different key. The
 * keys are compared as plain object references, so a new but equal key still triggers a recompute.
 */
using System;

namespace VL.Lang.View
{
    public class CacheForKey<T>
    {
        private object Key = null;
        private T FValue = default(T);

        private Func<object> getKey;
        private Func<T> getValue;

        public CacheForKey(Func<object> getKey, Func<T> getValue)
        {
            this.getKey = getKey;
            this.getValue = getValue;
        }

        public T Value 
        {
            get
            {
                var newKey = getKey();
                // Key starts as null, so if the first key is also null, this returns default(T)
                // without ever calling getValue.
                if (newKey == Key) return FValue;
                FValue = getValue();
                Key = newKey;
                return FValue;
            }
        }
    }
}
