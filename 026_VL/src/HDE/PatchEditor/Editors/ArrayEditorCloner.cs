/*
 * Edits plain arrays as collections. ArrayEditor swaps a null array for an empty one, so the base
 * collection editor always gets an instance. ArrayEditorCloner rebuilds arrays from element
 * sequences and passes cloneableElements: true to the base cloner.
 */
using VL.Lang.View;
using VL.Core;
using VL.Lang;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VL.HDE.PatchEditor.Editors
{
    internal class ArrayEditor<TElement> : CollectionEditor<TElement[], TElement>
    {
        public ArrayEditor(CanvasView canvasView, View parentView, Type type, Type elementType, TElement[] value) 
            : base(canvasView, parentView, type, elementType, value ?? Array.Empty<TElement>())
        {
        }

        public override int ComponentCount
        {
            get 
            {
                return Value?.Length ?? 0;
            }
        }
    }

    internal class ArrayEditorCloner<TElement> : CollectionCloner<TElement[], TElement>
    {
        public ArrayEditorCloner()
            : base(cloneableElements: true)
        {
        }

        /// <summary>
        /// ToArray always allocates, so the result shares no storage with any earlier array.
        /// </summary>
        public override TElement[] ToCollection(IEnumerable<TElement> values)
        {
            return values.ToArray();
        }
    }
}
