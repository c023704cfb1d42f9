/*
 * Carries views and elements from an old model solution over to a new one. `GetNewElement` finds
 * an element's counterpart, and views are matched by the `Identity` of their model. A matched view
 * is kept and given the new model, other views are built by the creator, and null results are
 * skipped. Every `IEnumerable`-returning method runs lazily, so reuse, setter calls and creation
 * happen only as the caller enumerates. The `Spread`-based `RestoreViews` forces that enumeration
 * and then disposes old views that were not kept.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using System.Collections.Immutable;
using System.Linq;

using VL.Lib.Collections;

namespace VL.Lang
{
    public static class ModelRestoreNodes
    {                
        /// <summary>
        /// Returns exactly what `GetNewElement` yields for the old element, with no fallback.
        /// </summary>
        public static VL.Model.Element TryRestore(this VL.Model.Element oldElement, VL.Model.Solution newSolution)
        {
            return newSolution.GetNewElement<VL.Model.Element>(oldElement);
        }

        public static VL.Model.Compound RestoreOrUp(this VL.Model.Compound oldElement, VL.Model.Solution newSolution)
        {
            // A null old element resolves to the new solution itself, the outermost compound.
            if (oldElement == null)
                return newSolution;
            
            var result = newSolution.GetNewElement<VL.Model.Compound>(oldElement);

            // Climbs one parent per pass until `GetNewElement` yields something, so the result is
            // the nearest ancestor that has a counterpart; e.g. a missing patch C inside B inside
            // A returns B's counterpart if B has one.
            while (result == null)
            {
                oldElement = oldElement.Parent;
                result = newSolution.GetNewElement<VL.Model.Compound>(oldElement);
            }

            return result;
        }

        /// <summary>
        /// Not an extension method; yields counterparts in input order and silently drops elements
        /// that have none.
        /// </summary>
        public static IEnumerable<T> RestoreMany<T>(IEnumerable<T> oldElements, VL.Model.Solution newSolution) where T : VL.Model.Element
        {
            foreach (var oldElement in oldElements)
            {
                var result = newSolution.GetNewElement<T>(oldElement);

                if (result != null)
                    yield return result;
            }
        }
		
        /// <summary>
        /// For each new element, the first view whose `GetModel().Identity` matches is reused and
        /// handed the new model, otherwise `creator` builds one; views that match no new element
        /// are left out of the result, and output order follows `newElements`.
        /// </summary>
        public static IEnumerable<TView> RestoreViews<TModel, TView>(this IEnumerable<TView> views, IEnumerable<TModel> newElements, Func<TModel, TView> creator) where TView : class, IModelView where TModel : VL.Model.Element
        {
            foreach (var newElement in newElements)
            {
                var result = views.FirstOrDefault(v => v.GetModel().Identity == newElement.Identity);
                
                if (result != null)
                    result.SetModel(newElement);
                else
                    result = creator(newElement);

                if (result != null)
                    yield return result;
            }
        }		

        /// <summary>
        /// Same matching as `RestoreViews`, but `selector` reads a view's model and `modelsetter`
        /// writes it, so `TView` need not implement `IModelView`.
        /// </summary>
        public static IEnumerable<TView> RestoreViews2<TModel, TView>(this IEnumerable<TView> views, IEnumerable<TModel> newElements, Func<TModel, TView> creator, Func<TView, TModel> selector, Action<TView, TModel> modelsetter) where TView : class where TModel : VL.Model.Element
        {
            foreach (var newElement in newElements)
            {                
                var result = views.FirstOrDefault(v =>
                {
                    return selector(v).Identity == newElement.Identity;
                });
                
                if (result != null)
                    modelsetter(result, newElement);
                else
                    result = creator(newElement);

                if (result != null)
                    yield return result;
            }
        }

        //if only creator w/o any argument is needed
        public static IEnumerable<TView> RestoreViews3<TModel, TView>(this IEnumerable<TView> views, IEnumerable<TModel> newElements, Func<TView> creator, Func<TView, TModel> selector, Action<TView, TModel> updator) where TView : class where TModel : VL.Model.Element
        {
            foreach (var newElement in newElements)
            {                
                var result = views.FirstOrDefault(v =>
                {
                    return selector(v).Identity == newElement.Identity;
                });
                
                // `creator` takes no model, so both reused and freshly created views get their
                // model only through `updator` below.
                if (result == null)
                    result = creator();

                updator(result, newElement);

                if (result != null)
                    yield return result;
            }
        }

        /// <summary>
        /// Replaces the caller's spread with the restored views and disposes every old
        /// `IDisposable` view that is not in the new spread.
        /// </summary>
        public static void RestoreViews<TView, TModel>(this IEnumerable<TModel> newElements, ref Spread<TView> views, Func<TModel, TView> creator, Func<TView, TModel> selector, Action<TView, TModel> modelsetter) where TView : class where TModel : VL.Model.Element
        {
            // Keeps the previous spread, because `views` is overwritten on the next line.
            var oldViews = views;

            // `ToSpread` enumerates the lazy `RestoreViews2` now, so all reuse and creation is
            // finished before the disposal check compares against the new spread.
            views = ModelRestoreNodes.RestoreViews2(views, newElements, creator, selector, modelsetter).ToSpread();
            
            foreach (var oldView in oldViews)
            {
                var disposable = oldView as IDisposable;

                if (disposable != null && !views.Contains(oldView))
                    disposable.Dispose();
            }
        }

        /// <summary>
        /// Matching is left entirely to `matcher`, and a matched view is returned unchanged because
        /// no model setter is applied.
        /// </summary>
        public static IEnumerable<TView> CustomRestoreViews<TModel, TView>(
            IEnumerable<TModel> newModels, 
            IEnumerable<TView> oldViews, 
            Func<TModel, TView, bool> matcher,
            Func<TModel, TView> creator) where TView : class
        {
            foreach (var model in newModels)
            {
                var result = oldViews.FirstOrDefault(v =>
                {
                    return matcher(model, v);
                });

                // `creator` runs only when no old view matched this model.
                result = result ?? creator(model);

                if (result != null)
                    yield return result;
            }
        }
    }
}
