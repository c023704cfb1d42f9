using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using VL.Core;

namespace VL.AppServices.Hotswap
{
    /// <summary>
    /// Keeps the compiled versions (oldest first) of one patched type, found by the type's unique id,
    /// and the programs built for them. A version whose compilation failed can be marked invalid until
    /// the next successful swap.
    /// </summary>
    public sealed class TypeTracker
    {
        public static readonly ConcurrentDictionary<UniqueId, TypeTracker> TypeTrackers = new ConcurrentDictionary<UniqueId, TypeTracker>();

        static readonly HashSet<TypeTracker> s_invalid = new HashSet<TypeTracker>();

        readonly List<Type> instances = new List<Type>();
        readonly List<VLObjectProgram> programs = new List<VLObjectProgram>();

        public TypeTracker(UniqueId id)
        {
            Id = id;
        }

        public UniqueId Id { get; }

        /// <summary>
        /// The compiled versions of the type in the order they were loaded.
        /// </summary>
        public ICollection<Type> Instances
        {
            get { lock (instances) return new SyncedList(instances); }
        }

        public IReadOnlyList<VLObjectProgram> Programs
        {
            get { lock (programs) return programs.ToArray(); }
        }

        public int LatestVersion
        {
            get { lock (instances) return instances.Count - 1; }
        }

        public bool IsLatestInvalid
        {
            get { lock (s_invalid) return s_invalid.Contains(this); }
        }

        public int VersionOf(Type type)
        {
            lock (instances) return instances.IndexOf(type);
        }

        public void MarkLatestAsInvalid()
        {
            lock (s_invalid) s_invalid.Add(this);
        }

        public static void MakeInvalidTypesValidAgain()
        {
            lock (s_invalid) s_invalid.Clear();
        }

        public static TypeTracker GetOrAdd(UniqueId id) => TypeTrackers.GetOrAdd(id, i => new TypeTracker(i));

        /// <summary>
        /// Creates the program of a newly compiled version of the tracked type and records it as the latest.
        /// </summary>
        public static object ConstructProgram(TypeTracker tracker, Type programType)
        {
            var program = (VLObjectProgram)Activator.CreateInstance(programType, nonPublic: true);
            if (tracker != null)
            {
                program.TypeTracker = tracker;
                lock (tracker.programs) tracker.programs.Add(program);
            }
            VLObjectProgram.Register(program);
            return program;
        }

        /// <summary>
        /// The tracker's version list, shared under its lock.
        /// </summary>
        sealed class SyncedList : ICollection<Type>
        {
            readonly List<Type> list;

            public SyncedList(List<Type> list) => this.list = list;

            public int Count { get { lock (list) return list.Count; } }

            public bool IsReadOnly => false;

            public void Add(Type item)
            {
                lock (list)
                    if (!list.Contains(item))
                        list.Add(item);
            }

            public void Clear() { lock (list) list.Clear(); }

            public bool Contains(Type item) { lock (list) return list.Contains(item); }

            public void CopyTo(Type[] array, int arrayIndex) { lock (list) list.CopyTo(array, arrayIndex); }

            public bool Remove(Type item) { lock (list) return list.Remove(item); }

            public IEnumerator<Type> GetEnumerator() { lock (list) return list.ToList().GetEnumerator(); }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
