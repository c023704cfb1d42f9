/*
 * Update only stores the latest spread of layers and the enabled flag and sets Output to the group
 * itself; drawing happens later in Render, which skips null entries and draws nothing while
 * disabled.
 */
using System.Collections.Generic;
using VL.Core;
using VL.Lib.Collections;
using VL.Skia;

namespace _VL_Skia_.Graphics.Skia
{
    /// <summary>Draws a spread of layers one after the other (the first at the bottom).</summary>
    public sealed class Group_Spectral_P : ILayer
    {
        IReadOnlyList<ILayer> layers = Spread<ILayer>.Empty;
        bool enabled;

        public static Group_Spectral_P Create(NodeContext Node_Context) => new Group_Spectral_P();

        public static Group_Spectral_P CreateDefault() => new Group_Spectral_P();

        public Group_Spectral_P Update(Spread<ILayer> Input, bool Debug, bool Enabled, ref ILayer Output)
        {
            // A null input becomes an empty spread, so Render can always iterate.
            layers = Input ?? Spread<ILayer>.Empty;
            enabled = Enabled;
            Output = this;
            return this;
        }

        public void Render(CallerInfo caller)
        {
            if (!enabled)
                return;
            foreach (var layer in layers)
                layer?.Render(caller);
        }
    }
}
