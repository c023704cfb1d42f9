using System;
using System.Collections.Concurrent;

namespace VL.AppServices.Hotswap
{
    /// <summary>
    /// The code of one compiled version of a swappable patched type: the instances of the type hold
    /// their state separately and call into the latest program. Each newly built program is
    /// registered under its public type, and Instantiated tells listeners about it.
    /// </summary>
    public abstract class VLObjectProgram
    {
        static readonly ConcurrentDictionary<Type, VLObjectProgram> s_latest = new ConcurrentDictionary<Type, VLObjectProgram>();

        public static event EventHandler Instantiated;

        /// <summary>
        /// The type the instances of this program are seen as.
        /// </summary>
        public abstract Type PublicType { get; }

        /// <summary>
        /// The class holding the state of an instance.
        /// </summary>
        public abstract Type StateType { get; }

        public TypeTracker TypeTracker { get; internal set; }

        public static bool TryGetProgram(Type publicType, out VLObjectProgram program) => s_latest.TryGetValue(publicType, out program);

        internal static void Register(VLObjectProgram program)
        {
            s_latest[program.PublicType] = program;
            Instantiated?.Invoke(program, EventArgs.Empty);
        }

        /// <summary>
        /// Index of this program among the programs built for its type (-1 when untracked).
        /// </summary>
        public int ProgramVersion()
        {
            var programs = TypeTracker?.Programs;
            if (programs is null)
                return -1;
            for (int i = 0; i < programs.Count; i++)
                if (ReferenceEquals(programs[i], this))
                    return i;
            return -1;
        }

        /// <summary>
        /// How many programs were built for the type after this one.
        /// </summary>
        public int ProgramAge()
        {
            var version = ProgramVersion();
            return version < 0 ? 0 : TypeTracker.Programs.Count - 1 - version;
        }
    }
}
