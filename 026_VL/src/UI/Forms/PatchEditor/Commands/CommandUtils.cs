/*
 * Helpers for patch editor commands: they flatten a compound symbol tree into a map keyed by
 * tracing id, read element positions and bounds from a canvas view through its model-to-view map,
 * and make a copy of an element with new bounds. Bounds lookups fall back to Rectangle2.Empty when
 * an id has no view, so callers get an empty rectangle instead of an error.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using VL.Model;
using VL.Model.Internal;
using Element = VL.Model.Internal.Element;
using DataHub = VL.Model.Internal.DataHub;
using Pin = VL.Model.Internal.Pin;
using ControlPoint = VL.Model.Internal.ControlPoint;
using Pad = VL.Model.Internal.Pad;
using Node = VL.Model.Internal.Node;
using VL.Lang.Symbols;
using VL.Lang.View;
using VL.HDE.PatchEditor;
using VL.Core;

namespace VL.UI.Forms.PatchEditor.Commands
{
    static class CommandUtils
    {
        public static Dictionary<uint, ISymbol> BuildSymbolMap(ICompoundSymbol c)
        {
            var symbolMap = new Dictionary<uint, ISymbol>();
            BuildSymbolMap(c, symbolMap);
            return symbolMap;
        }

        /// <summary>
        /// Walks the tree depth-first; slot symbols are left out of the map but still searched if
        /// they are compound, and a later symbol with the same TracingId overwrites an earlier one.
        /// </summary>
        static void BuildSymbolMap(ICompoundSymbol c, Dictionary<uint, ISymbol> map)
        {
            foreach (var s in c.Symbols)
            {
                if (!(s is ISlotSymbol))
                    map[s.TracingId] = s;

                if (s is ICompoundSymbol cc)
                    BuildSymbolMap(cc, map);
            }
        }

        /// <summary>
        /// Pins get 2, control points 4, and any other hub 0.
        /// </summary>
        public static int GetHubOffset(DataHub hub)
        {
            var offset = 0;

            if (hub is Pin)
            {
                offset = 2;
            }
            else if (hub is ControlPoint)
            {
                offset = 4;
            }

            return offset;
        }

        public static Point2 GetPosition(this CanvasView canvas, uint id)
        {
            return GetBounds(canvas, id).Position;
        }

        public static Rectangle2 GetBounds(this CanvasView canvas, uint id)
        {
            if (canvas.ModelToViewMap.TryGetValue(id, out var view))
            {
                return view.Bounds;
            }
            return Rectangle2.Empty;
        }

        // Returns the union of the bounds of the specified elements.
        public static Rectangle2 GetBounds(this CanvasView canvas, IEnumerable<Element> elements)
        {
            Rectangle2? union = null;
            foreach (var e in elements)
            {
                var bounds = canvas.GetBounds(e.Identity);
                // The first element's bounds seed the union and each later one is merged in; an
                // empty sequence leaves union null, which gives Rectangle2.Empty.
                union = union?.Union(bounds) ?? bounds;
            }
            return union ?? Rectangle2.Empty;
        }

        /// <summary>
        /// Explicit bounds are replaced only when the element already had them, so an element
        /// without explicit bounds keeps null; element types other than the three handled here come
        /// back unchanged.
        /// </summary>
        public static Element WithBounds(this Element e, Rectangle2 bounds)
        {
            if (e is ControlPoint cp)
            {
                return cp.With(
                    bounds: bounds,
                    explicitBounds: cp.ExplicitBounds.HasValue ? (Rectangle2?)bounds : null
                );
            }
            else if (e is Pad p)
            {
                return p.With(
                    bounds: bounds,
                    explicitBounds: p.ExplicitBounds.HasValue ? (Rectangle2?)bounds : null
                );
            }
            else if (e is Node n)
            {
                return n.With(
                    bounds: bounds,
                    explicitBounds: n.ExplicitBounds.HasValue ? (Rectangle2?)bounds : null
                );
            }
            return e;
        }
    }
}
