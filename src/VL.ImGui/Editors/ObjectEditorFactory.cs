/*
 * Builds an ImGui editor for a channel from the channel's value type. CreateObjectEditor reads the
 * channel's Min and Max attributes, then the recursive Create picks a widget by type and wraps it
 * in an Editor whose closure reads the channel, draws the widget and writes back when ImGui
 * reports a change. An Optional is unwrapped first and its value's editor is wrapped in
 * OptionalEditor. Types without a branch give null.
 */
using System;
using System.Globalization;
using System.Linq;
using VL.Core;
using VL.Core.EditorAttributes;
using VL.Lib.Reactive;

namespace VL.ImGui.Editors
{
    /// <summary>
    /// The default editors: a checkbox for booleans, number fields for integers and floats (clamped to the channel's
    /// Min/Max attributes), a text field for strings, a combo for enums, seconds for time spans; an optional value
    /// gets a checkbox (has a value) with the editor of its value beside it.
    /// </summary>
    public sealed class ObjectEditorFactory : IObjectEditorFactory
    {
        /// <summary>
        /// One instance serves every channel, since the factory keeps no state of its own.
        /// </summary>
        public static readonly ObjectEditorFactory Default = new ObjectEditorFactory();

        public IObjectEditor CreateObjectEditor(IChannel channel, ObjectEditorContext context)
        {
            // AttributesChannel or its Value may be null; then both bounds stay null and the
            // number editors do not clamp. Only the first Min and the first Max count.
            var attributes = channel.AttributesChannel?.Value;
            var min = ParseBound(attributes?.OfType<MinAttribute>().FirstOrDefault()?.EncodedValue);
            var max = ParseBound(attributes?.OfType<MaxAttribute>().FirstOrDefault()?.EncodedValue);
            // The getter and setter go through channel.Object on every call, so each frame shows
            // the channel's current value.
            return Create(channel.ClrTypeOfValues, () => channel.Object, v => channel.Object = v, context, min, max);
        }

        /// <summary>
        /// The invariant culture reads "0.5" as one half everywhere; a null or unparsable string
        /// gives no bound instead of an error.
        /// </summary>
        static double? ParseBound(string encoded) =>
            double.TryParse(encoded, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : (double?)null;

        static IObjectEditor Create(Type type, Func<object> get, Action<object> set, ObjectEditorContext context, double? min, double? max)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Optional<>))
            {
                var valueType = type.GetGenericArguments()[0];
                // The inner editor shows the optional's value, or the value type's default when it
                // is empty (0 for int). Each edit is written as a new instance of the Optional
                // type, so editing the inner widget also sets a value.
                var inner = Create(valueType, () => ((IOptional)get()).Object ?? DefaultOf(valueType), v => set(Activator.CreateInstance(type, v)), context, min, max);
                return inner is null ? null : new OptionalEditor(type, valueType, get, set, inner, context.Label);
            }
            if (type == typeof(bool))
                return new Editor(context.Label, label =>
                {
                    var value = (bool)get();
                    // Checkbox and the Input calls return true only on the frame the user changes
                    // the value, so the channel is written only then.
                    if (ImGuiNET.ImGui.Checkbox(label, ref value))
                        set(value);
                });
            if (type == typeof(int))
                return new Editor(context.Label, label =>
                {
                    var value = (int)get();
                    if (ImGuiNET.ImGui.InputInt(label, ref value))
                        set((int)Clamp(value, min, max));
                });
            if (type == typeof(float))
                return new Editor(context.Label, label =>
                {
                    var value = (float)get();
                    if (ImGuiNET.ImGui.InputFloat(label, ref value))
                        set((float)Clamp(value, min, max));
                });
            if (type == typeof(double))
                return new Editor(context.Label, label =>
                {
                    var value = (double)get();
                    if (ImGuiNET.ImGui.InputDouble(label, ref value))
                        set(Clamp(value, min, max));
                });
            if (type == typeof(TimeSpan))
                return new Editor(context.Label, label =>
                {
                    var value = ((TimeSpan)get()).TotalSeconds;
                    // Time spans are edited in seconds, with step 1, fast step 60 and three
                    // decimals shown. Min and Max are in seconds too, so Max 90 caps at one and a
                    // half minutes.
                    if (ImGuiNET.ImGui.InputDouble(label, ref value, 1, 60, "%.3f s"))
                        set(TimeSpan.FromSeconds(Clamp(value, min, max)));
                });
            if (type == typeof(string))
                return new Editor(context.Label, label =>
                {
                    // A null string shows as empty; 4096 is the buffer size passed to ImGui and
                    // caps the text length.
                    var value = (string)get() ?? "";
                    var changed = context.MultiLine
                        ? ImGuiNET.ImGui.InputTextMultiline(label, ref value, 4096, System.Numerics.Vector2.Zero)
                        : ImGuiNET.ImGui.InputText(label, ref value, 4096);
                    if (changed)
                        set(value);
                });
            if (type.IsEnum)
            {
                // Names and values are read once, in matching order, so a combo index maps
                // straight to its value.
                var names = Enum.GetNames(type);
                var values = Enum.GetValues(type).Cast<object>().ToArray();
                return new Editor(context.Label, label =>
                {
                    // A value that matches no member, such as a combined flags value, gives index
                    // -1. The combo then shows no choice, and the index check keeps -1 from being
                    // written.
                    var index = Array.IndexOf(values, get());
                    if (ImGuiNET.ImGui.Combo(label, ref index, names, names.Length) && index >= 0)
                        set(values[index]);
                });
            }
            return null;
        }

        /// <summary>
        /// Max is applied after Min, so if Min exceeds Max the result is Max: with Min 5 and Max 2,
        /// every value becomes 2.
        /// </summary>
        static double Clamp(double value, double? min, double? max)
        {
            if (min.HasValue)
                value = Math.Max(value, min.Value);
            if (max.HasValue)
                value = Math.Min(value, max.Value);
            return value;
        }

        static object DefaultOf(Type type) => type.IsValueType ? Activator.CreateInstance(type) : null;

        /// <summary>Draws one widget under the label (kept apart from other editors with the same label).</summary>
        sealed class Editor : IObjectEditor
        {
            readonly string label;
            readonly Action<string> draw;

            public Editor(string label, Action<string> draw)
            {
                // Text after ## is hidden from the display but is part of the ImGui id, so two
                // editors labelled "X" stay separate items.
                this.label = (label ?? "") + "##" + Context.NewWidgetId();
                this.draw = draw;
            }

            public void Draw(Context context) => draw(label);
        }

        /// <summary>"Has a value" checkbox; while checked, the value's editor beside it.</summary>
        sealed class OptionalEditor : IObjectEditor
        {
            readonly Type type, valueType;
            readonly Func<object> get;
            readonly Action<object> set;
            readonly IObjectEditor inner;
            readonly string checkboxId;

            public OptionalEditor(Type type, Type valueType, Func<object> get, Action<object> set, IObjectEditor inner, string label)
            {
                this.type = type;
                this.valueType = valueType;
                this.get = get;
                this.set = set;
                this.inner = inner;
                checkboxId = "##" + label + Context.NewWidgetId();
            }

            public void Draw(Context context)
            {
                var optional = (IOptional)get();
                var hasValue = optional.HasValue;
                // Unchecking writes an empty Optional; checking wraps the current object, or the
                // default when there is none.
                if (ImGuiNET.ImGui.Checkbox(checkboxId, ref hasValue))
                    set(hasValue ? Activator.CreateInstance(type, optional.Object ?? DefaultOf(valueType)) : Activator.CreateInstance(type));
                ImGuiNET.ImGui.SameLine();
                // The inner editor is drawn on the same line even when there is no value, only
                // disabled; hasValue already holds this frame's click.
                ImGuiNET.ImGui.BeginDisabled(!hasValue);
                inner.Draw(context);
                ImGuiNET.ImGui.EndDisabled();
            }
        }
    }
}
