using System;
using System.Collections.Concurrent;
using System.Reactive.Subjects;
using VL.Core;

namespace VL.AppServices.CompilerServices
{
    /// <summary>
    /// An input value of a running patch that the editor can change while it runs: the compiled patch keeps the
    /// value of a pin/pad in an InputValue&lt;T&gt; (InputValue.GetOrAdd, emitted by the target compilation) and
    /// reads its Value; the session finds it by the element's id to set a new value or reset it to its default.
    /// One input value per element (document id + element id), shared by all instances of the patch.
    /// </summary>
    public abstract class InputValue
    {
        static readonly ConcurrentDictionary<UniqueId, InputValue> values = new ConcurrentDictionary<UniqueId, InputValue>();
        static readonly Subject<InputValue> newInputValues = new Subject<InputValue>();

        /// <summary>
        /// Raised for each input value the running program creates.
        /// </summary>
        public static IObservable<InputValue> NewInputValues => newInputValues;

        protected InputValue(UniqueId id, string name, AppHost appHost)
        {
            Id = id;
            Name = name;
            AppHost = appHost;
        }

        public UniqueId Id { get; }

        /// <summary>
        /// The id values of this input are read and written in the context of (its document's id comes with it).
        /// </summary>
        public UniqueId DocumentId => Id;

        public string Name { get; }

        /// <summary>
        /// The app host that was current when the input was created (null outside of one).
        /// </summary>
        public AppHost AppHost { get; }

        public abstract Type StaticType { get; }

        public abstract object BoxedValue { get; set; }

        /// <summary>
        /// True while the value is one the user set (not the compiled one).
        /// </summary>
        public bool IsUserModified { get; set; }

        public abstract void ResetToDefault();

        public static InputValue<T> GetOrAdd<T>(string documentId, string elementId, uint tracingId, string name, T value, T defaultValue, bool isUserModified)
        {
            var id = new UniqueId(documentId, elementId, tracingId);
            if (values.TryGetValue(id, out var existing) && existing is InputValue<T> typed)
                return typed;

            var input = new InputValue<T>(id, name, AppHost.Current, value, defaultValue) { IsUserModified = isUserModified };
            values[id] = input;
            newInputValues.OnNext(input);
            return input;
        }

        public static bool TryGet(UniqueId id, out InputValue value) => values.TryGetValue(id, out value);
    }

    public sealed class InputValue<T> : InputValue
    {
        public InputValue(UniqueId id, string name, AppHost appHost, T value, T defaultValue)
            : base(id, name, appHost)
        {
            Value = value;
            DefaultValue = defaultValue;
        }

        public T Value { get; set; }

        public T DefaultValue { get; }

        public override Type StaticType => typeof(T);

        public override object BoxedValue
        {
            get => Value;
            set => Value = value is T t ? t : default;
        }

        public override void ResetToDefault() => Value = DefaultValue;
    }
}
