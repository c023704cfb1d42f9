using System;
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang
{
    /// <summary>
    /// Hands out names not yet given out, remembering every name it returns.
    /// </summary>
    public class UniqueNameProvider : VL.Model.INameProvider
    {
        readonly HashSet<String> FNames = new HashSet<string>();
        readonly string FSeparator = " ";

        public UniqueNameProvider(IEnumerable<string> reservedNames = null)
        {
            if (reservedNames != null)
                FNames.AddRange(reservedNames);
        }

        /// <summary>
        /// The separator goes between the name and the number that makes it unique ("Foo 1" or "Foo1").
        /// </summary>
        public UniqueNameProvider(string separator, IEnumerable<string> reservedNames = null)
            : this(reservedNames)
        {
            FSeparator = separator;
        }

        VL.Model.NameAndVersion VL.Model.INameProvider.GetName(VL.Model.NameAndVersion name) => GetUniqueName(name);

        /// <summary>
        /// A free name is returned as is; a taken one gets the separator and 1, 2... until free, e.g. "Foo"
        /// taken and "Foo 1" taken gives "Foo 2" (separator " "). The suffix is added to the original name, never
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
                    UniqueName = String.Format("{0}{1}{2}", name, FSeparator, suffix++);
                }
            }

            // Recorded so a later call never returns the same name again.
            FNames.Add(UniqueName);
            return UniqueName;
        }
    }
}
