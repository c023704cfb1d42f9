/*
 * Hands out names from a Microsoft.Cci name table that this instance has not handed out or been
 * told about before. On a clash it appends an underscore and a counter. The constructor claims the
 * reserved member names first, and callers can register names already in use before asking for new
 * ones.
 */
using System;
using System.Collections.Generic;
using Microsoft.Cci;

namespace VL.Lang.Platforms.CIL.Cci
{
    public class NameProvider
    {
        public const string NameDefaultField = "Default";
        public const string NameWithMethod = "With";
        public const string NameEqualsMethod = "Equals";
        public const string NameTraceCountField = "TraceCount";
        public const string NameDebugField = "Debug";
        public static readonly HashSet<string> ReservedNames = new HashSet<string>()
        {
            NameDefaultField,
            NameWithMethod,
            NameEqualsMethod,
            NameTraceCountField,
            NameDebugField
        };

        readonly INameTable FNameTable;
        readonly HashSet<IName> FUniqueNames = new HashSet<IName>();

        public NameProvider(INameTable nameTable)
        {
            this.FNameTable = nameTable;
            foreach (var reservedName in ReservedNames)
                this.FUniqueNames.Add(this.FNameTable.GetNameFor(reservedName));
        }

        public void AddExistingName(IName name)
        {
            this.FUniqueNames.Add(name);
        }

        public IName GetUniqueName(string name)
        {
            // A null name becomes "__auto__" before it is made unique.
            return this.GetUniqueName(this.FNameTable.GetNameFor(name ?? "__auto__"));
        }

        public IName GetUniqueName(IName name)
        {
            // The lock makes the check-and-add one step, so concurrent GetUniqueName calls cannot
            // return the same name.
            lock (this.FUniqueNames)
            {
                var uniqueName = name;
                int index = 0;
                // The counter suffixes the original name, not the previous attempt. For example,
                // with "Foo" and "Foo_0" taken, it tries "Foo_0", then returns "Foo_1".
                while (this.FUniqueNames.Contains(uniqueName))
                    uniqueName = this.FNameTable.GetNameFor($"{name.Value}_{index++}");
                this.FUniqueNames.Add(uniqueName);

                return uniqueName;
            }
        }

        /// <summary>
        /// These properties return the reserved names unchanged, not through GetUniqueName.
        /// </summary>
        public IName DefaultFieldName => this.FNameTable.GetNameFor(NameDefaultField);

        public IName WithMethodName => this.FNameTable.GetNameFor(NameWithMethod);

        public IName EqualsMethodName => this.FNameTable.GetNameFor(NameEqualsMethod);
    }
}
