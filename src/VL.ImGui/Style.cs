/*
 * Collects colours and style variables through its builder methods and pushes them onto ImGui's
 * stacks in Set, after first setting the input style it wraps, so chained styles apply innermost
 * last. Reset pops the same counts and then resets the input. It can also swap the context's draw
 * list for the duration.
 */
using System.Collections.Generic;
using ImGuiNET;
using VL.Core;

namespace VL.ImGui
{
    /// <summary>
    /// A style made by a styling node: sets the style it was given, then pushes its colours and style
    /// variables (those that have a value); Reset pops them and resets the given style. Sizes, paddings, spacings,
    /// roundings and border sizes are lengths in units of 100 DIP; the alignments are fractions.
    /// </summary>
    sealed class Style : IStyle
    {
        readonly IStyle input;
        readonly List<(ImGuiCol, System.Numerics.Vector4)> colors = new List<(ImGuiCol, System.Numerics.Vector4)>();
        readonly List<(ImGuiStyleVar, Stride.Core.Mathematics.Vector2)> vectors = new List<(ImGuiStyleVar, Stride.Core.Mathematics.Vector2)>();
        readonly List<(ImGuiStyleVar, float)> floats = new List<(ImGuiStyleVar, float)>();
        bool hasDrawList;
        DrawList drawList, previousDrawList;

        public Style(IStyle input) => this.input = input;

        /// <summary>
        /// An absent optional colour is not added, so an unset pin leaves the colour from the input
        /// style in effect.
        /// </summary>
        public Style Color(ImGuiCol col, Optional<Stride.Core.Mathematics.Color4> value)
        {
            if (value.HasValue)
                colors.Add((col, value.Value.ToImGui()));
            return this;
        }

        public Style Color(ImGuiCol col, Stride.Core.Mathematics.Color4 value)
        {
            colors.Add((col, value.ToImGui()));
            return this;
        }

        public Style Var(ImGuiStyleVar var, Optional<Stride.Core.Mathematics.Vector2> value)
        {
            if (value.HasValue)
                vectors.Add((var, value.Value));
            return this;
        }

        public Style Var(ImGuiStyleVar var, Optional<float> value)
        {
            if (value.HasValue)
                floats.Add((var, value.Value));
            return this;
        }

        /// <summary>
        /// Once called, Set always swaps this value into the context, whatever value it holds.
        /// </summary>
        public Style DrawList(DrawList value)
        {
            hasDrawList = true;
            drawList = value;
            return this;
        }

        public void Set(Context context)
        {
            input?.Set(context);
            foreach (var (col, value) in colors)
                ImGuiNET.ImGui.PushStyleColor(col, value);
            foreach (var (var, value) in vectors)
                ImGuiNET.ImGui.PushStyleVar(var, IsAlignment(var) ? new System.Numerics.Vector2(value.X, value.Y) : value.ToImGui());
            foreach (var (var, value) in floats)
                ImGuiNET.ImGui.PushStyleVar(var, value.ToImGui());
            // The previous draw list is kept so Reset can put it back; with a null context nothing
            // is swapped.
            if (hasDrawList && context != null)
            {
                previousDrawList = context.DrawList;
                context.DrawList = drawList;
            }
        }

        static bool IsAlignment(ImGuiStyleVar var) =>
            var == ImGuiStyleVar.ButtonTextAlign || var == ImGuiStyleVar.WindowTitleAlign || var == ImGuiStyleVar.SelectableTextAlign;

        public void Reset(Context context)
        {
            if (hasDrawList && context != null)
                context.DrawList = previousDrawList;
            // Variables are popped in one call with the combined count, so 2 vectors and 3 floats
            // pop 5; colours likewise. The counts match what Set pushed only if no builder method
            // runs between Set and Reset.
            if (vectors.Count + floats.Count > 0)
                ImGuiNET.ImGui.PopStyleVar(vectors.Count + floats.Count);
            if (colors.Count > 0)
                ImGuiNET.ImGui.PopStyleColor(colors.Count);
            // The input is reset last, the reverse of Set, where it was set first.
            input?.Reset(context);
        }
    }
}
