/*
 * Defines navigation references and the pad, patch cast, pin and lifting enums that classify
 * elements of a patch.
 */
using System;
using System.Collections.Immutable;
using VL.Lang.Symbols;

namespace VL.Lang.Model
{
    public struct NavReference
    {
        public VL.Model.Node Definition;
        public String Operation;
    }

    [Flags]
    public enum VLPadDirection : ushort
    {
        Inlet = 1,
        Outlet = 2
    }

    [Flags]
    public enum VLPadType : short
    {
        Constant = 4,
        Default = 8,
        /// <summary>
        /// Accumulator is 12, the Default and Constant bits together. Iteration, Alive, Break and
        /// Pin are also multi-bit values, so compare them by equality rather than as single flags.
        /// </summary>
        Accumulator = Default | 4,
        Field = 16,

        Iteration = 20,
        Alive = 24,
        Break = 28,
        Free = 32,
        Pin = 36
    }

    [Flags]
    public enum VLPatchCastType : ushort
    {
        Region = 1 << 14,
        NodeApplication = 1 << 15,
        /// <summary>
        /// For example, Getter 17 is Field 16 plus Inlet 1, and AccSetter 14 is Accumulator 12 plus
        /// Outlet 2. Region and NodeApplication sit in high bits above these values.
        /// </summary>
        Inlet = 9,
        Outlet = 10,
        Getter = 17,
        Setter = 18,
        AccGetter = 13,
        AccSetter = 14,
        Constant = 5,
        Iteration = 21,
        Alive = 26,
        Break = 30
    }

    public enum VLPinType
    {
        Input,
        Output
    }

    public enum VLLiftingType
    {
        No,
        ForEach
    }
}
