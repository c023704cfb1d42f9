/*
 * Edits List values as collections. A null list is replaced by a new empty list before it reaches
 * the base editor, and the cloner turns element sequences into new lists with cloneableElements:
 * true.
 */
using VL.Lang.View;
using VL.Core;
using VL.Lang;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VL.HDE.PatchEditor.Editors
{
    internal class ListEditor<TElement> : CollectionEditor<List<TElement>, TElement>
    {
        public ListEditor(CanvasView canvasView, View parentView, Type type, Type elementType, List<TElement> value) 
            : base(canvasView, parentView, type, elementType, value ?? new List<TElement>())
        {
        }

        public override int ComponentCount
        {
            get 
            {
                return Value?.Count ?? 0;
            }
        }
    }

    internal class ListEditorCloner<TElement> : CollectionCloner<List<TElement>, TElement>
    {
        public ListEditorCloner()
            : base(cloneableElements: true)
        {
        }

        /// <summary>
        /// ToList always allocates, so each built list is a distinct instance.
        /// </summary>
        public override List<TElement> ToCollection(IEnumerable<TElement> values)
        {
            return values.ToList();
        }
    }
}
