/*
 * Keeps a shared static converter list and a helper that builds versions from a minor number.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using VL.Core;

namespace VL.Model.Internal
{
    public static partial class Converters
    {
        internal static List<ConverterBase> Converter;

        /// <summary>
        /// Major, build and revision are fixed at zero, so a minor of 5 yields version 0.5.0.0.
        /// </summary>
        private static Version GetObsoleteVersion(int minor) => new Version(0, minor, 0, 0);
    }
}
