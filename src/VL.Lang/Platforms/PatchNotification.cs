using System.Collections.Generic;
using VL.Core;

namespace VL.Lang.Platforms
{
    /// <summary>
    /// What patch tracing reports when an element of a running patch is entered or left: the values of
    /// its pads/pins by id. On entry (IsPreview) observers may set values through the indexer, and the
    /// traced code then runs with them; the final notification (ToFinal) carries the values it used.
    /// </summary>
    public sealed class PatchNotification
    {
        private readonly Dictionary<uint, object> values = new Dictionary<uint, object>();

        public PatchNotification(bool enter, uint elementId, string fragmentName, IVLObject instance, params KeyValuePair<uint, object>[] values)
            : this(enter, elementId, fragmentName, instance, values, isFinal: false)
        {
        }

        private PatchNotification(bool enter, uint elementId, string fragmentName, IVLObject instance, IEnumerable<KeyValuePair<uint, object>> values, bool isFinal)
        {
            Enter = enter;
            ElementId = elementId;
            FragmentName = fragmentName;
            Instance = instance;
            IsFinal = isFinal;
            foreach (var v in values)
                this.values[v.Key] = v.Value;
        }

        public bool Enter { get; }

        public uint ElementId { get; }

        public string FragmentName { get; }

        public IVLObject Instance { get; }

        public bool IsFinal { get; }

        /// <summary>
        /// The notification on entry that observers may still change (the element runs with its values afterwards).
        /// </summary>
        public bool IsPreview => Enter && !IsFinal;

        public IReadOnlyDictionary<uint, object> Values => values;

        /// <summary>
        /// Sets the value of a pad/pin; the traced code takes it over after the observers ran.
        /// </summary>
        public object this[uint id]
        {
            get => values[id];
            set
            {
                values[id] = value;
                WasModified = true;
            }
        }

        /// <summary>
        /// Whether an observer set a value.
        /// </summary>
        public bool WasModified { get; private set; }

        public PatchNotification ToFinal() => new PatchNotification(Enter, ElementId, FragmentName, Instance, values, isFinal: true);
    }
}
