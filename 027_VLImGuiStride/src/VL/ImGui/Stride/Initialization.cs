/*
 * Declares the ImGui Stride assembly initializer, a sealed class with an empty body that adds no
 * setup of its own.
 */
using Stride.Rendering;
using Stride.Core.Mathematics;
using Stride.Input;
using Stride.Core.Diagnostics;
using Stride.Graphics;
using Stride.Engine;
using ImGuiNET;
using System.Reactive;
using System.Collections.Concurrent;

namespace VL.ImGui.Stride
{
    public sealed class Initialization : VL.Core.CompilerServices.AssemblyInitializer<Initialization>
    {
    }
}
