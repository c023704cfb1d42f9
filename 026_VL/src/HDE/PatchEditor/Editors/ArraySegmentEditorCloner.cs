/*
 * Lets array segments be edited as collections. A default ArraySegment has a null Array, so the
 * editor replaces it with a segment over an empty array in its constructor, in SetValue and when
 * listing components. The cloner returns a shared empty segment instead of cloning such a value.
 * Segments built from element sequences wrap a fresh array starting at offset 0.
 */
using VL.Lang.View;
using VL.Core;
using VL.Lang;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VL.HDE.PatchEditor.Editors
{
    internal class ArraySegmentEditor<TElement> : CollectionEditor<ArraySegment<TElement>, TElement>
    {
        /// <summary>
        /// One shared segment over an empty array, used wherever a segment with a null Array
        /// arrives.
        /// </summary>
        private static readonly ArraySegment<TElement> emptySegment = new ArraySegment<TElement>(Array.Empty<TElement>());

        public ArraySegmentEditor(CanvasView canvasView, View parentView, Type type, Type elementType, ArraySegment<TElement> value) 
            : base(canvasView, parentView, type, elementType, value.Array != null ? value : new ArraySegment<TElement>(Array.Empty<TElement>()))
        {
        }

        public override bool SetValue(ArraySegment<TElement> value)
        {
            if (value.Array == null)
                value = emptySegment;
            return base.SetValue(value);
        }

        public override int ComponentCount
        {
            get
            {
                // Count is the segment's own length, not that of the underlying array; e.g. offset
                // 2 and count 3 over a 10-element array gives 3.
                return Value.Count;
            }
        }

        protected override IEnumerable<TElement> GetComponents()
        {
            if (Value.Array == null)
                return emptySegment;
            return base.GetComponents();
        }
    }

    internal class ArraySegmentEditorCloner<TElement> : CollectionCloner<ArraySegment<TElement>, TElement>
    {
        private static readonly ArraySegment<TElement> emptySegment = new ArraySegment<TElement>(Array.Empty<TElement>());

        public ArraySegmentEditorCloner()
            : base(cloneableElements: true)
        {
        }

        public override ArraySegment<TElement> ToCollection(IEnumerable<TElement> values)
        {
            return new ArraySegment<TElement>(values.ToArray());
        }

        public override object Clone(object value, NodeContext nodeContext)
        {
            var segmentToClone = (ArraySegment<TElement>)value;
            // A default segment is answered with the shared empty one before the base cloner sees
            // it.
            if (segmentToClone.Array == null)
                return emptySegment;
            return base.Clone(value, nodeContext);
        }
    }
}
