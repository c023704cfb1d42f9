/*
 * Registers the widget nodes: texts, buttons, an integer input, radio buttons, a string combo, a
 * float drag and a histogram. Each node reads its pins, then draws through Styled, which sets the
 * optional style, runs the ImGui call, resets the style and returns the context for the Output
 * pin. Results a widget reports are captured in locals inside that callback and read after Styled
 * returns, because Styled runs the callback at once. Editable widgets take an IChannel: they read
 * the current value from it, hand it to ImGui, and write back only when ImGui reports an edit or
 * click.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using ImGuiNET;
using VL.Lib.Reactive;
using Vector2 = Stride.Core.Mathematics.Vector2;

namespace VL.ImGui.Nodes
{
    /// <summary>The widget nodes (category ImGui.Widgets).</summary>
    static class WidgetNodes
    {
        const string Category = "ImGui.Widgets";

        /// <summary>Draws with the style set (and reset afterwards); hands the context on.</summary>
        internal static Context Styled(IStyle style, Context context, Action draw)
        {
            // The style is set on the resolved context and reset in finally, so Reset still runs
            // when draw throws; a null style skips both calls.
            context = Context.Of(context);
            style?.Set(context);
            try
            {
                draw();
            }
            finally
            {
                style?.Reset(context);
            }
            return context;
        }

        /// <summary>ImGui reads these texts as printf formats: a '%' is doubled to stand for itself.</summary>
        static string Unformatted(string text) => text.Replace("%", "%%");

        public static void Register(ImGuiNodeFactory factory)
        {
            factory.Node("Text", Category, n =>
            {
                var text = n.In<string>(1) ?? "";
                var wrapped = n.In<bool>(2);
                n.Out(0, Styled(n.In<IStyle>(3), n.In<Context>(0), () =>
                {
                    // TextWrapped treats its text as a format, so the '%' signs are doubled, while
                    // TextUnformatted prints the string as it is.
                    if (wrapped)
                        ImGuiNET.ImGui.TextWrapped(Unformatted(text));
                    else
                        ImGuiNET.ImGui.TextUnformatted(text);
                }));
            }).In<Context>("Context").In<string>("Text", "").In<bool>("Wrapped").In<IStyle>("Style").Out<Context>("Output").Add();

            factory.Node("Text (Wrapped)", Category, n =>
            {
                var text = n.In<string>(1) ?? "";
                // Same as the wrapped branch of Text, without the choice.
                n.Out(0, Styled(n.In<IStyle>(2), n.In<Context>(0), () => ImGuiNET.ImGui.TextWrapped(Unformatted(text))));
            }).In<Context>("Context").In<string>("Text", "").In<IStyle>("Style").Out<Context>("Output").Add();

            factory.Node("Button", Category, n =>
            {
                var channel = n.In<IChannel<Unit>>(1);
                var label = n.Label(n.In<string>(2));
                var size = n.In<Vector2>(3);
                var pressed = false;
                n.Out(0, Styled(n.In<IStyle>(4), n.In<Context>(0), () => pressed = ImGuiNET.ImGui.Button(label, size.ToImGui())));
                // The channel is written after Styled returns, outside the style scope, and only
                // in a frame where Button returned true.
                if (pressed && channel != null)
                    channel.Value = Unit.Default;
                n.Out(1, pressed);
            }).In<Context>("Context").In<IChannel<Unit>>("Channel").In<string>("Label", "").In<Vector2>("Size").In<IStyle>("Style")
              .Out<Context>("Output").Out<bool>("Bang").Add();

            factory.Node("InvisibleButton", Category, n =>
            {
                var channel = n.In<IChannel<Unit>>(1);
                var id = n.Label(n.In<string>(2));
                var size = n.In<Vector2>(3);
                var flags = n.In<ImGuiButtonFlags>(4);
                var pressed = false;
                // There is no style pin, so passing null makes Styled only resolve and return the
                // context around the call.
                n.Out(0, Styled(null, n.In<Context>(0), () =>
                {
                    // ImGui asks for a size of at least one pixel.
                    var s = System.Numerics.Vector2.Max(size.ToImGui(), System.Numerics.Vector2.One);
                    // With Size (0,20), the Max above gives the button (1,20).
                    pressed = ImGuiNET.ImGui.InvisibleButton(id, s, flags);
                }));
                if (pressed && channel != null)
                    channel.Value = Unit.Default;
                n.Out(1, pressed);
            }).In<Context>("Context").In<IChannel<Unit>>("Channel").In<string>("Label", "").In<Vector2>("Size").In<ImGuiButtonFlags>("Flags")
              .Out<Context>("Output").Out<bool>("Bang").Add();

            factory.Node("Text (Label Value)", Category, n =>
            {
                var label = n.In<string>(1) ?? "";
                var value = n.In<string>(2) ?? "";
                // The label goes to ImGui as it is, while the value is read as a format and so has
                // its '%' doubled.
                n.Out(0, Styled(n.In<IStyle>(3), n.In<Context>(0), () => ImGuiNET.ImGui.LabelText(label, Unformatted(value))));
            }).In<Context>("Context").In<string>("Label", "").In<string>("Value", "").In<IStyle>("Style").Out<Context>("Output").Add();

            factory.Node("Dummy", Category, n =>
            {
                var size = n.In<Vector2>(1);
                // Dummy reserves layout space without drawing anything.
                n.Out(0, Styled(null, n.In<Context>(0), () => ImGuiNET.ImGui.Dummy(size.ToImGui())));
            }).In<Context>("Context").In<Vector2>("Size").Out<Context>("Output").Add();

            // The channel holds the number: an edit writes it to the channel (clamped to Min/Max where set).
            factory.Node("Input (Int)", Category, n =>
            {
                var channel = n.In<IChannel<int>>(1);
                var label = n.Label(n.In<string>(2));
                var min = n.In<VL.Core.Optional<int>>(3);
                var max = n.In<VL.Core.Optional<int>>(4);
                var step = n.In<int>(5);
                var stepFast = n.In<int>(6);
                var flags = (ImGuiNET.ImGuiInputTextFlags)n.In<ImGuiInputTextFlags>(7);
                // Without a channel the field starts at 0 in every frame, so an edit shows only in
                // that frame's Value output.
                var value = channel != null ? channel.Value : 0;
                var changed = false;
                n.Out(0, Styled(n.In<IStyle>(8), n.In<Context>(0), () => changed = ImGuiNET.ImGui.InputInt(label, ref value, step, stepFast, flags)));
                if (changed)
                {
                    // Clamping happens after ImGui's edit: with Min 0 and Max 10, typing 15 gives
                    // 10, and that is what the channel and Value receive.
                    if (min.HasValue)
                        value = Math.Max(value, min.Value);
                    if (max.HasValue)
                        value = Math.Min(value, max.Value);
                    if (channel != null)
                        channel.Value = value;
                }
                n.Out(1, changed);
                // Value is the channel's value when nothing changed, otherwise the clamped edit.
                n.Out(2, value);
            }).In<Context>("Context").In<IChannel<int>>("Channel").In<string>("Label", "").In<VL.Core.Optional<int>>("Min").In<VL.Core.Optional<int>>("Max")
              .In<int>("Step", 1).In<int>("Step Fast", 100).In<ImGuiInputTextFlags>("Flags").In<IStyle>("Style")
              .Out<Context>("Output").Out<bool>("Changed").Out<int>("Value").Add();

            // A click writes the button's value to the channel; it shows selected while the channel holds that value.
            factory.Node("RadioButton", Category, n =>
            {
                var channel = n.In<IChannel<int>>(1);
                var label = n.Label(n.In<string>(2));
                var buttonValue = n.In<int>(3);
                var value = channel != null ? channel.Value : 0;
                var clicked = false;
                // The selected mark comes from value == buttonValue: with the channel holding 2,
                // the button whose Value pin is 2 shows selected.
                n.Out(0, Styled(n.In<IStyle>(4), n.In<Context>(0), () => clicked = ImGuiNET.ImGui.RadioButton(label, value == buttonValue)));
                if (clicked)
                {
                    // The button's value is taken even when the channel already held it, so
                    // Changed is true on every click.
                    value = buttonValue;
                    if (channel != null)
                        channel.Value = value;
                }
                n.Out(1, clicked);
                n.Out(2, value);
            }).In<Context>("Context").In<IChannel<int>>("Channel").In<string>("Label", "").In<int>("Value").In<IStyle>("Style")
              .Out<Context>("Output").Out<bool>("Changed").Out<int>("Value").Add();

            // The channel holds the selected item: a click on an item writes it to the channel. Bang is true in the
            // frame of the click; Changed whenever the value differs from the one of the last frame.
            factory.Node("Combo (String)", Category, n =>
            {
                var channel = n.In<IChannel<string>>(1);
                var label = n.Label(n.In<string>(2));
                // A null item list counts as empty; a null item is shown with an empty label but
                // still compared as null.
                var items = n.In<IEnumerable<string>>(3) ?? Array.Empty<string>();
                var preview = n.In<string>(4);
                var flags = n.In<ImGuiComboFlags>(5);
                var value = channel != null ? channel.Value : null;
                var bang = false;
                n.Out(0, Styled(n.In<IStyle>(6), n.In<Context>(0), () =>
                {
                    // With no Preview the closed combo shows the channel's value, or an empty
                    // string when there is none.
                    if (ImGuiNET.ImGui.BeginCombo(label, string.IsNullOrEmpty(preview) ? value ?? "" : preview, flags))
                    {
                        foreach (var item in items)
                        {
                            // Selectable marks the item that equals the current value; a click
                            // replaces value and sets bang.
                            if (ImGuiNET.ImGui.Selectable(item ?? "", item == value))
                            {
                                value = item;
                                bang = true;
                            }
                        }
                        // EndCombo runs only when BeginCombo returned true, as ImGui requires.
                        ImGuiNET.ImGui.EndCombo();
                    }
                }));
                if (bang && channel != null)
                    channel.Value = value;
                // n.State keeps the previous frame's value, so Changed is true whenever the value
                // differs from it, even when the channel was changed elsewhere, while Bang needs a
                // click.
                var changed = !Equals(n.State, value);
                n.State = value;
                n.Out(1, bang);
                n.Out(2, value);
                n.Out(3, changed);
            }).In<Context>("Context").In<IChannel<string>>("Channel").In<string>("Label", "").In<IEnumerable<string>>("Items")
              .In<string>("Preview", "").In<ImGuiComboFlags>("Flags").In<IStyle>("Style")
              .Out<Context>("Output").Out<bool>("Bang").Out<string>("Value").Out<bool>("Changed").Add();

            // Dragging changes the channel's value by Speed per pixel, kept in Min .. Max where they are given.
            factory.Node("Drag (Float)", Category, n =>
            {
                var channel = n.In<IChannel<float>>(1);
                var label = n.Label(n.In<string>(2));
                var speed = n.In<float>(3);
                var min = n.In<VL.Core.Optional<float>>(4);
                var max = n.In<VL.Core.Optional<float>>(5);
                var format = n.In<string>(6);
                var flags = n.In<ImGuiSliderFlags>(7);
                var value = channel != null ? channel.Value : 0f;
                var changed = false;
                // Absent bounds go to DragFloat as 0, and an empty Format falls back to "%.3f".
                n.Out(0, Styled(n.In<IStyle>(9), n.In<Context>(0), () => changed = ImGuiNET.ImGui.DragFloat(label, ref value, speed,
                    min.HasValue ? min.Value : 0f, max.HasValue ? max.Value : 0f, string.IsNullOrEmpty(format) ? "%.3f" : format, flags)));
                if (changed)
                {
                    // The bounds are applied here as well: with only Min 0 given, ImGui receives 0
                    // and 0 as its range, and a drag to -0.5 is set back to 0 here before it
                    // reaches the channel.
                    if (min.HasValue)
                        value = Math.Max(value, min.Value);
                    if (max.HasValue)
                        value = Math.Min(value, max.Value);
                    if (channel != null)
                        channel.Value = value;
                }
                n.Out(1, changed);
                n.Out(2, value);
            }).In<Context>("Context").In<IChannel<float>>("Channel").In<string>("Label", "").In<float>("Speed", 0.01f)
              .In<VL.Core.Optional<float>>("Min").In<VL.Core.Optional<float>>("Max").In<string>("Format", "%.3f").In<ImGuiSliderFlags>("Flags")
              .In<bool>("Notify While Typing").In<IStyle>("Style").Out<Context>("Output").Out<bool>("Changed").Out<float>("Value").Add();

            // The values as bars from Scale Min to Scale Max, starting at Values Offset, in a box of the given size.
            factory.Node("PlotHistogram", Category, n =>
            {
                var label = n.Label(n.In<string>(1));
                // The values are copied into an array once, so the sequence is enumerated a single
                // time per frame.
                var values = System.Linq.Enumerable.ToArray(n.In<IEnumerable<float>>(2) ?? Array.Empty<float>());
                var offset = n.In<int>(3);
                var overlay = n.In<string>(4);
                var scaleMin = n.In<float>(5);
                var scaleMax = n.In<float>(6);
                var size = n.In<Vector2>(7);
                n.Out(0, Styled(n.In<IStyle>(8), n.In<Context>(0), () =>
                {
                    // ImGui reads Values Count floats from the first one on: the array's own first element.
                    var data = values.Length > 0 ? values : new float[1];
                    // With no values the one-element placeholder keeps data[0] a valid reference,
                    // and the count of 0 means ImGui reads none of it.
                    ImGuiNET.ImGui.PlotHistogram(label, ref data[0], values.Length, offset, overlay ?? "", scaleMin, scaleMax, size.ToImGui());
                }));
            }).In<Context>("Context").In<string>("Label", "").In<IEnumerable<float>>("Values").In<int>("Values Offset").In<string>("Overlay Text", "")
              .In<float>("Scale Min").In<float>("Scale Max", 1f).In<Vector2>("Size").In<IStyle>("Style").Out<Context>("Output").Add();
        }
    }
}
