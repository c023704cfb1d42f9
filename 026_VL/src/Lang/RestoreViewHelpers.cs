/*
 * Reconciles a sequence of model elements with existing views, reusing a view whose model matches
 * and creating the others. RestoreViews2 and CustomRestoreViews are lazy matchers. RestoreViews
 * with a ref Spread materializes the result and disposes old views that were not reused.
 * Synchronizer instead keeps views in the canvas's model-to-view map, keyed by Identity. It
 * replaces entries of the wrong view type and reports a failure for one element without stopping
 * the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using VL.Model;
using VL.Lang.View;
using VL.Lib.Collections;
using VL.Core;

namespace VL.Lang
{
    static class RestoreViewHelpers
    {
        // RestoreViews2 and RestoreViews(ref Spread) are plain static methods here: 017's ModelRestoreNodes (same
        // assembly, same namespace) holds the same two as extension methods, which the callers use.
        /// <summary>
        /// Lazy, so it runs only when enumerated. A new element takes over the view whose selected
        /// model has the same Identity. Otherwise a view is created, and null results are skipped.
        /// </summary>
        public static IEnumerable<TView> RestoreViews2<TModel, TView>(
            IEnumerable<TView> views,
            IEnumerable<TModel> newElements,
            Func<TModel, TView> creator,
            Func<TView, TModel> selector,
            Action<TView, TModel> modelsetter)
            where TModel : Element
            where TView : class
        {
            foreach (var e in newElements)
            {
                // A linear search for each element, where the first view with an equal Identity
                // wins; nothing stops one view from matching several elements.
                var c = views.FirstOrDefault(v => selector(v).Identity == e.Identity);
                if (c != null)
                {
                    modelsetter(c, e);
                }
                else
                {
                    c = creator(e);
                }

                // The creator may return null, so the result can be shorter than newElements.
                if (c != null)
                {
                    yield return c;
                }
            }
        }

        public static void RestoreViews<TView, TModel>(
            IEnumerable<TModel> newElements,
            ref Spread<TView> views,
            Func<TModel, TView> creator,
            Func<TView, TModel> selector,
            Action<TView, TModel> modelsetter)
            where TView : class
            where TModel : Element
        {
            var oldViews = views;
            // ToSpread forces the lazy matching to run now, so the Contains check below sees the
            // final set.
            views = views.RestoreViews2(newElements, creator, selector, modelsetter).ToSpread();
            // Only old views that were not carried into the new spread are disposed; reused ones
            // stay alive.
            foreach (var oldView in oldViews)
            {
                var disposable = oldView as IDisposable;
                if (disposable != null && !views.Contains(oldView))
                    disposable.Dispose();
            }
        }

        public static void RestoreViews<TView, TModel>(
            this IEnumerable<TModel> content,
            Synchronizer<TView, TModel> sync,
            Func<TModel, TView> createOrGet,
            Action<TView, TModel> update)
            where TView : ModelView
            where TModel : Element
        {
            // A thin extension wrapper, so a caller can start from the content and hand the work
            // to Synchronizer.Update.
            sync.Update(content, createOrGet, update);
        }

        public static IEnumerable<TView> CustomRestoreViews<TModel, TView>(
            this IEnumerable<TModel> newModels,
            IEnumerable<TView> oldViews,
            Func<TModel, TView, bool> matcher,
            Func<TModel, TView> creator)
            where TView : class
        {
            foreach (var newModel in newModels)
            {
                // The matcher replaces the Identity comparison here, and a matched view can be
                // returned for more than one model.
                var view = oldViews.FirstOrDefault(v => matcher(newModel, v));
                view = view ?? creator(newModel);
                if (view != null)
                {
                    yield return view;
                }
            }
        }

        public class Synchronizer<TView, TModel> where TModel : Element
                                                 where TView : ModelView
        {
            /// <summary>
            /// Rebuilt on every Update, holding the successfully synced views in input order.
            /// </summary>
            public List<TView> Views { get; private set; } = new List<TView>();

            private readonly ElementView View;

            public Synchronizer(ElementView view)
            {
                View = view;
            }

            public void Update(IEnumerable<TModel> input, Func<TModel, TView> create, Action<TView, TModel> updator)
            {
                Views.Clear();

                // The map belongs to the canvas, so views survive between Update calls and are
                // found by element Identity.
                var m2v = View.CanvasView.ModelToViewMap;
                foreach (var model in input)
                {
                    try
                    {
                        var elementId = model.Identity;
                        var oldView = m2v.ValueOrDefault(elementId);
                        TView view;
                        if (oldView is null)
                        {
                            view = create(model);
                        }
                        else if (oldView is TView v)
                        {
                            view = v;
                        }
                        else
                        {
                            // An existing view of a different type for this element is disposed
                            // and replaced by a newly created one.
                            oldView.Dispose();
                            view = create(model);
                        }

                        // Set before updator runs, so the updator sees the view already attached
                        // to this element view.
                        view.ParentView = View;
                        view.ToBeDisposed = false;

                        updator(view, model);

                        Views.Add(view);
                        // The map is written only after updator returns, so a failure leaves the
                        // entry as it was.
                        m2v[elementId] = view;
                    }
                    catch (Exception e)
                    {
                        // The error for one model is reported through the session and the loop
                        // goes on; that model gets no entry in Views.
                        VLSession.Instance.ReportException(ExceptionDispatchInfo.Capture(e));
                    }
                }
            }
        }
    }
}
