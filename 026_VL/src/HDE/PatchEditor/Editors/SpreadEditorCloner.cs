/*
 * Adapts Spread, SpreadBuilder and the IEnumerable and IReadOnlyList interfaces to the collection
 * editor. The Spread and SpreadBuilder editors replace null with an empty instance. The two
 * interface editors pass the value on as it is and guard against null only in ComponentCount. Each
 * cloner builds a concrete collection from an element sequence, and both interface cloners produce
 * a Spread. Only the Spread cloner passes cloneableElements: false.
 */
using VL.Lang.View;
using VL.Core;
using VL.Lang;
using VL.Lib.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VL.HDE.PatchEditor.Editors
{
    internal class SpreadEditor<TElement> : CollectionEditor<Spread<TElement>, TElement>
    {
        public SpreadEditor(CanvasView canvasView, View parentView, Type type, Type elementType, Spread<TElement> value) 
            : base(canvasView, parentView, type, elementType, value ?? Spread<TElement>.Empty)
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

    internal class SpreadEditorCloner<TElement> : CollectionCloner<Spread<TElement>, TElement>
    {
        public SpreadEditorCloner()
            : base(cloneableElements: false)
        {
        }

        public override Spread<TElement> ToCollection(IEnumerable<TElement> values)
        {
            return values.ToSpread();
        }
    }

    internal class EnumerableEditor<TElement> : CollectionEditor<IEnumerable<TElement>, TElement>
    {
        /// <summary>
        /// Unlike the other editors here, a null sequence is handed to the base as it is.
        /// </summary>
        public EnumerableEditor(CanvasView canvasView, View parentView, Type type, Type elementType, IEnumerable<TElement> value)
            : base(canvasView, parentView, type, elementType, value)
        {
        }

        public override int ComponentCount
        {
            // Count() may walk the whole sequence on each read, unless the value is a collection
            // that reports its count directly.
            get { return Value?.Count() ?? 0; }
        }
    }

    internal class EnumerableEditorCloner<TElement> : CollectionCloner<IEnumerable<TElement>, TElement>
    {
        public EnumerableEditorCloner()
            : base(cloneableElements: true)
        {
        }

        public override IEnumerable<TElement> ToCollection(IEnumerable<TElement> values)
        {
            // A Spread serves as the concrete result for the IEnumerable type.
            return values.ToSpread();
        }
    }

    internal class ReadOnlyListEditor<TElement> : CollectionEditor<IReadOnlyList<TElement>, TElement>
    {
        /// <summary>
        /// A null list is handed to the base as it is; ComponentCount then reports 0.
        /// </summary>
        public ReadOnlyListEditor(CanvasView canvasView, View parentView, Type type, Type elementType, IReadOnlyList<TElement> value)
            : base(canvasView, parentView, type, elementType, value)
        {
        }

        public override int ComponentCount
        {
            get { return Value?.Count ?? 0; }
        }
    }

    internal class ReadOnlyListEditorCloner<TElement> : CollectionCloner<IReadOnlyList<TElement>, TElement>
    {
        public ReadOnlyListEditorCloner()
            : base(cloneableElements: true)
        {
        }

        public override IReadOnlyList<TElement> ToCollection(IEnumerable<TElement> values)
        {
            // A Spread is returned as the IReadOnlyList, as in the enumerable cloner.
            return values.ToSpread();
        }
    }

    internal class SpreadBuilderEditor<TElement> : CollectionEditor<SpreadBuilder<TElement>, TElement>
    {
        public SpreadBuilderEditor(CanvasView canvasView, View parentView, Type type, Type elementType, SpreadBuilder<TElement> value) 
            : base(canvasView, parentView, type, elementType, value ?? new SpreadBuilder<TElement>())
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

    internal class SpreadBuilderEditorCloner<TElement> : CollectionCloner<SpreadBuilder<TElement>, TElement>
    {
        public SpreadBuilderEditorCloner()
            : base(cloneableElements: true)
        {
        }

        public override SpreadBuilder<TElement> ToCollection(IEnumerable<TElement> values)
        {
            // Builds a new builder holding the elements, so later edits to it leave the source
            // sequence alone.
            return values.ToSpreadBuilder();
        }
    }
}
