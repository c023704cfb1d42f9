/*
 * Enumerates the properties of a compiled target type: its mutability, its class kind and its
 * object flavour as flags.
 */
using System;

namespace VL.Lang.Platforms.Roslyn
{
    internal enum Mutability
    {
        Unknown,
        Mutable,
        Immutable
    }

    internal enum TargetTypeKind
    {
        AbstractClass,
        Class,
        AbstractProgramClass,
        ProgramClass
    }

    [Flags]
    internal enum VLObjectFlavour
    {
        /// <summary>
        /// ExportFlag is 8 and TypeTrackingFlag is 16, so Naked_ForExe is 8|1 = 9, Trackable_ForDll
        /// is 16|8|2 = 26 and Swappable_ForPatching is 16|4 = 20.
        /// </summary>
        Naked_ForExe = ExportFlag | 1,
        Trackable_ForDll = TypeTrackingFlag | ExportFlag | 2,
        Swappable_ForPatching = TypeTrackingFlag | 4,

        ExportFlag = 1 << 3,
        TypeTrackingFlag = 1 << 4,
    }
}
