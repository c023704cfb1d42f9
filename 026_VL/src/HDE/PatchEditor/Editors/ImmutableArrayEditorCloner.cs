/*
 * Adapts ImmutableArray and ImmutableList to the collection editor. Each editor replaces a missing
 * value, a default ImmutableArray or a null list, with the empty instance. Each cloner builds its
 * collection from an element sequence and passes cloneableElements: false to the base cloner,
 * unlike the array and list cloners.
 */
using VL.Lang.View;
using VL.Core;
using VL.Lang;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Reactive.Linq;

namespace VL.HDE.PatchEditor.Editors
{
    internal class ImmutableArrayEditor<TElement> : CollectionEditor<ImmutableArray<TElement>, TElement>
    {
        /// <summary>
        /// A default ImmutableArray wraps no array and throws on Length, so it is replaced before
        /// reaching the base.
        /// </summary>
        public ImmutableArrayEditor(CanvasView canvasView, View parentView, Type type, Type elementType, ImmutableArray<TElement> value) 
            : base(canvasView, parentView, type, elementType, value.IsDefault ? ImmutableArray<TElement>.Empty : value)
        {
        }

        public override int ComponentCount
        {
            get
            {
                return Value.Length;
            }
        }
    }

    internal class ImmutableArrayEditorCloner<TElement> : CollectionCloner<ImmutableArray<TElement>, TElement>
    {
        public ImmutableArrayEditorCloner()
            : base(cloneableElements: false)
        {
        }

        public override ImmutableArray<TElement> ToCollection(IEnumerable<TElement> values)
        {
            // Builds a new immutable array holding the elements in order.
            return values.ToImmutableArray();
        }
    }

    internal class ImmutableListEditor<TElement> : CollectionEditor<ImmutableList<TElement>, TElement>
    {
        public ImmutableListEditor(CanvasView canvasView, View parentView, Type type, Type elementType, ImmutableList<TElement> value) 
            : base(canvasView, parentView, type, elementType, value ?? ImmutableList<TElement>.Empty)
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

    internal class ImmutableListEditorCloner<TElement> : CollectionCloner<ImmutableList<TElement>, TElement>
    {
        public ImmutableListEditorCloner()
            : base(cloneableElements: false)
        {
        }

        public override ImmutableList<TElement> ToCollection(IEnumerable<TElement> values)
        {
            // Builds a new immutable list holding the elements in order.
            return values.ToImmutableList();
        }
    }
}
