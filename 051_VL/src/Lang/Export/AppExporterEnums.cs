/*
 * Defines three export option sets: the executable kind (console Exe or windowed WinExe), the
 * processor target, and whether asset paths resolve relative to the document or the output.
 */
using System.Runtime.Loader;
using Microsoft.Build.Locator;
using Stride.Core.Reflection;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Lang.Symbols;
using VL.Lang.Packages;
using VL.Model;
using VL.Lang.Platforms.Roslyn;

namespace VL.Lang.Export
{
    public enum OutputType
    {
        Exe,
        WinExe
    }

    public enum PlatformTarget
    {
        AnyCPU,
        x64,
        x86
    }

    public enum AssetBehavior
    {
        RelativeToDocument,
        RelativeToOutput,
    }
}
