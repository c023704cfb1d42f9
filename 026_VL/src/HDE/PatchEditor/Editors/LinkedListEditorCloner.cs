/*
 * Edits LinkedList values as collections. A null list becomes a new empty one, and the cloner
 * rebuilds lists from element sequences with cloneableElements: true.
 */
using VL.Lang.View;
using VL.Core;
using VL.Lang;
using System;
using System.Collections.Generic;

namespace VL.HDE.PatchEditor.Editors
{
    internal class LinkedListEditor<TElement> : CollectionEditor<LinkedList<TElement>, TElement>
    {
        public LinkedListEditor(CanvasView canvasView, View parentView, Type type, Type elementType, LinkedList<TElement> value) 
            : base(canvasView, parentView, type, elementType, value ?? new LinkedList<TElement>())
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

    internal class LinkedListEditorCloner<TElement> : CollectionCloner<LinkedList<TElement>, TElement>
    {
        public LinkedListEditorCloner()
            : base(cloneableElements: true)
        {
        }

        public override LinkedList<TElement> ToCollection(IEnumerable<TElement> values)
        {
            // Copies the elements into a new list, keeping their order.
            return new LinkedList<TElement>(values);
        }
    }
}
