using System;
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang
{
    /// <summary>
    /// Hands out names not yet given out, remembering every name it returns.
    /// </summary>
    public class UniqueNameProvider
    {
        readonly HashSet<String> FNames = new HashSet<string>();

        public UniqueNameProvider(IEnumerable<string> reservedNames = null)
        {
            if (reservedNames != null)
                FNames.AddRange(reservedNames);
        }

        /// <summary>
        /// A free name is returned as is; a taken one gets " 1", " 2"... until free, e.g. "Foo"
        /// taken and "Foo 1" taken gives "Foo 2". The suffix is added to the original name, never
        /// stacked.
        /// </summary>
        public string GetUniqueName(string name)
        {
            string UniqueName = name;
            int suffix = 1;

            if (FNames.Contains(name))
            {
                while (FNames.Contains(UniqueName))
                {
                    UniqueName = String.Format("{0} {1}", name, suffix++);
                }
            }

            // Recorded so a later call never returns the same name again.
            FNames.Add(UniqueName);
            return UniqueName;
        }
    }
}
