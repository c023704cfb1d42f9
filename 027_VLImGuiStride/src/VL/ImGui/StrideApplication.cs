/*
 * A disposable application type whose constructor, Dispose and Update all do no work.
 */
using ImGuiNET;
using Stride.Engine;
using Stride.Games;
using System;
using VL.ImGui.Skia;
using VL.Skia.Egl;

namespace VL.ImGui
{
    public sealed class StrideApplication : IDisposable
    {
        public StrideApplication()
        {
        }

        public void Dispose()
        {
        }

        public StrideApplication Update()
        {

            // Returns the same instance so calls can be chained.
            return this;
        }
    }
}
