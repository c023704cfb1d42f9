/*
 * Declares a marker interface for live canvases, plus an extension member that exposes the element
 * as a Canvas, or null for any other element type.
 */
using System.Reactive.Linq;
using System.Reactive.Subjects;

using VL.Model;
using VL.Core;
using VL.Lang.Symbols;
using VL.Lang.PublicAPI;
using VL.Lang;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace VL.Lang.PublicAPI
{
    public interface ILiveCanvas : ILiveElement
    {
    }

    public static class LiveCanvasExtensions
    {
        extension(ILiveCanvas liveCanvas)
        {
            public Canvas Canvas => liveCanvas.Element as Canvas;
        }
    }
}
