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
        /// <summary>
        /// Null when the live element is not a canvas.
        /// </summary>
        Canvas Canvas => Element as Canvas;
    }
}
