using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VL.Lib.Collections;
using SkiaSharp;
using Stride.Core.Mathematics;
using VL.PatchEditor.Utils;
using VL.Lib.Reactive;
using VL.Model;
using VL.HDE.PatchEditor.Editors;
using VL.HDE.PatchEditor;

using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using System;
using System.Collections.Immutable;
using System.Reactive.Linq;

using VL.Lang.Symbols;
using System.Drawing;
using VL.Lib.Graphics.Drawing;
using VL.UI.Core;
using System.Reactive.Subjects;

namespace VL.Lang
{
    public static class ModelViewEx
    {
        private static VL.PatchEditor.Utils.DIPFont Font = new PatchEditor.Utils.DIPFont { FontInDIP = System.Drawing.SystemFonts.DefaultFont };

        /// <summary>
        /// An empty model view. Can be used for creating explicit children.
        /// </summary>
        public static readonly IModelView Empty = new EmptyModelView();

        /// <summary>
        /// Draws nothing until a model is set, then draws the model's text at (10, 10) in DIP with
        /// the shared font.
        /// </summary>
        class EmptyModelView : IModelView
        {
            private Element e;

            public Element GetModel() => e;

            public void Render(System.Drawing.Graphics drawingSession)
            {
                if (e != null)
                {
                    DIPDrawing.DrawStringDIP(drawingSession, e.ToString(), ModelViewEx.Font, System.Drawing.Brushes.Purple, 10, 10);
                }
            }

            public void Render(VL.Skia.CallerInfo callerInfo)
            {
                if (e != null)
                {
                    using var font = new SKFont(SKTypeface.Default, ModelViewEx.Font.DIPSize);
                    using var paint = new SKPaint { Color = SKColors.Purple, IsAntialias = true };
                    callerInfo.Canvas.DrawText(e.ToString(), 10, 10 + font.Size, font, paint);
                }
            }

            public void SetModel(Element newElement)
            {
                e = newElement;
            }
        }
    }

    public static class ModelRestoreNodes
    {
        public static Element? TryRestore(this Element? oldElement, Solution newSolution)
        {
            return newSolution.GetNewElement<Element>(oldElement);
        }

        /// <summary>
        /// Restores the compound in the new solution. Walks up the parents until one can be restored.
        /// Returns the solution itself when there is no old compound.
        /// </summary>
        public static Compound RestoreOrUp(this Compound? oldElement, Solution newSolution)
        {
            if (oldElement is null)
                return newSolution;

            var restored = newSolution.GetNewElement<Compound>(oldElement);
            // Climbs one parent per iteration until the new solution knows the ancestor.
            while (restored is null)
            {
                oldElement = oldElement.Parent;
                restored = newSolution.GetNewElement<Compound>(oldElement);
            }
            return restored;
        }

        /// <summary>
        /// Keeps one view per ElementId across repeated updates. The two dictionaries are swapped
        /// instead of reallocated on each call.
        /// </summary>
        public class Synchronizer<TView, TModel> where TModel: Element
        {
            public Dictionary<ElementId, TView> Map { get; private set; } = new ();
            Dictionary<ElementId, TView> SpareMap = new();

            public void Update(IEnumerable<TModel> input, Func<TModel, TView> create, Action<TView, TModel> updator)
            {
                // Old dict becomes the spare one
                var oldMap = Map;
                // Map now holds the emptied spare dictionary. oldMap holds the previous views, and
                // anything still in it after the loop counts as unused.
                Map = SpareMap;

                // Restore unique elements
                foreach (var newModel in input)
                {
                    var identity = newModel.Identity;
                    if (!oldMap.TryGetValue(identity, out var v))
                    {
                        v = create(newModel);
                    }

                    // Removing the entry marks the view as kept so it escapes disposal below. If
                    // input repeats an identity, the second occurrence finds no entry, gets a
                    // fresh view from create, and that view replaces the first in Map.
                    oldMap.Remove(identity);
                    // Runs for reused and newly created views alike.
                    updator(v, newModel);
                    Map[identity] = v;
                }

                // Dispose unused elements
                foreach (var v in oldMap.Values)
                {
                    (v as IDisposable)?.Dispose();
                }

                // The leftovers have been disposed, so this dictionary is cleared and kept as the
                // next spare.
                SpareMap = oldMap;
                SpareMap.Clear();
            }
        }

        /// <summary>
        /// Lazily yields the new counterparts in input order and skips old elements that no longer
        /// exist.
        /// </summary>
        public static IEnumerable<T> RestoreMany<T>(IEnumerable<T> oldElements, Solution newSolution) where T : Element
        {
            foreach (var e in oldElements)
            {
                var newElement = newSolution.GetNewElement(e);
                if (newElement is object)
                    yield return newElement;
            }
        }

        //
        // Summary:
        //     Takes an old collection of views and a new collection of elements. All views
        //     are being reused
        public static IEnumerable<TView> RestoreViews<TModel, TView>(this IEnumerable<TView> views,
                                                                           IEnumerable<TModel> newElements,
                                                                           Func<TModel, TView> creator)
            where TModel : Element where TView : class, IModelView
        {
            // The result is lazy, so each enumeration repeats the matching and calls creator
            // again. Matching is a linear search by Identity over all old views. Unmatched old
            // views are neither returned nor disposed, and a view whose creator returns null is
            // dropped.
            foreach (var newElement in newElements)
            {
                var v = views.FirstOrDefault(x => x.GetModel().Identity == newElement.Identity);

                if (v != null)
                {
                    v.SetModel(newElement);
                }
                else
                {
                    v = creator(newElement);
                }

                if (v != null)
                    yield return v;
            }

        }

        public static IEnumerable<TView> RestoreViews2<TModel, TView>(this IEnumerable<TView> views,
                                                                           IEnumerable<TModel> newElements,
                                                                           Func<TModel, TView> creator,
                                                                           Func<TView, TModel> selector,
                                                                           Action<TView, TModel> modelsetter )
            where TModel : Element where TView: class
        {
            foreach (var newElement in newElements)
            {
                // The first view whose selected model shares the identity wins. One old view can
                // be returned for several new elements, and the last setter call decides its
                // model.
                var v = views.FirstOrDefault(x => selector(x).Identity == newElement.Identity);

                if (v != null)
                {
                    modelsetter(v, newElement);
                }
                else
                {
                    v = creator(newElement);
                }

                if (v != null)
                    yield return v;
            }

        }


        //
        // Summary:
        //     Takes an old collection of views and a new collection of elements. All views
        //     are being reused, a new view is created where none matches
        public static IEnumerable<TView> RestoreViews3<TModel, TView>(this IEnumerable<TView> views,
                                                                           IEnumerable<TModel> newElements,
                                                                           Func<TView> creator,
                                                                           Func<TView, TModel> selector,
                                                                           Action<TView, TModel> updator)
            where TModel : Element where TView : class
        {
            // The creator takes no model, so updator is the only place a view gets its element,
            // whether reused or new.
            foreach (var newElement in newElements)
            {
                var v = views.FirstOrDefault(x => selector(x).Identity == newElement.Identity);

                if (v is null)
                    v = creator();

                updator(v, newElement);

                if (v != null)
                    yield return v;
            }
        }

        //
        // Summary:
        //     Takes an old collection of views and a new collection of elements and mutates
        //     the input "views" to contain the new collections. Disposes left-over views.
        public static void RestoreViews<TView, TModel>(this IEnumerable<TModel> newElements, ref Spread<TView> views,
                                                                             Func<TModel, TView> creator,
                                                                             Func<TView, TModel> selector,
                                                                             Action<TView, TModel> modelsetter)
            where TView : class
                                                                             where TModel : Element
        {
            var oldViews = views;
            // ToSpread enumerates the lazy RestoreViews2 exactly once, so every creator and setter
            // call has happened before the disposal check below. Old views not found in the new
            // spread are disposed if they are IDisposable.
            views = views.RestoreViews2(newElements, x => creator(x), v => selector(v), (v, m) => modelsetter(v, m)).ToSpread();

            foreach (var old in oldViews)
            {
                if (old is IDisposable d)
                {
                    if (!views.Contains(old))
                    {
                        d.Dispose();
                    }
                }
            }
        }

        public static void RestoreViews<TView, TModel>(this IEnumerable<TModel> newElements, Synchronizer<TView, TModel> sync,
                                                                             Func<TModel, TView> creator,
                                                                             Action<TView, TModel> modelsetter)
            where TModel : Element
        {
            // Reuse, creation and disposal all follow Synchronizer.Update.
            sync.Update(newElements, (x) => creator(x), (v, m) => modelsetter(v, m));
        }

        /// <summary>
        /// Restores views. Specialized method when it is unclear how to match old elements to new elements. Need to provide
        /// the matcher fuction for this.
        /// 
        /// A creator function needs to be provided which will create a new element for an unmatched old view. If this
        /// function will not return an element, the model element is ignored and will not translate to a view.
        /// 
        /// The user is responsible for creating proper new models based on old elements.
        /// </summary>
        public static IEnumerable<TView> CustomRestoreViews<TModel, TView>(IEnumerable<TModel> newModels,
                                                                                 IEnumerable<TView> oldViews,
                                                                                 Func<TModel, TView, bool> matcher,
                                                                                 Func<TModel, TView> creator)
            where TView : class
        {
            // The matcher decides identity. The first matching old view wins, and creator runs
            // only when none matches.
            foreach (var m in newModels)
            {
                // matching method-based primitive
                var v = oldViews.FirstOrDefault(v => matcher(m, v));

                v = v ?? creator(m);

                if (v is object)
                    yield return v;
            }
        }
    }
}
