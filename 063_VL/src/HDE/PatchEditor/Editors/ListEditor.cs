/*
 * Edits list values that are held as a Spread of objects, built on MultiComponentEditor with one
 * component for each element. The constructor adds a button rectangle and "+" and "-" texts to the
 * body, and Dispose removes them before the base cleanup. Convert turns an incoming value into a
 * spread and reports whether the content changed. If it did not change, the current spread is
 * kept, so callers can skip needless updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang.Symbols;
using VL.Lang.View;
using VL.Lang;
using VL.Lib.Collections;

namespace VL.HDE.PatchEditor.Editors
{
    public class ListEditor : MultiComponentEditor<Spread<object>>
    {
        private IRectangle ListButton;
        private IText Plus;
        private IText Minus;
        
        public ListEditor(CanvasView canvasView, View parentView, Type type, Type elementType, ICollection value, UserInputPurpose purpose) : 
            base(canvasView, parentView, type, elementType, value, purpose)
        {
            GapBetweenEntries = true;
            
            ListButton = CanvasEditor.CreateRectangle();
            Body.Add(ListButton);
            
            Plus = CanvasEditor.CreateText("+");
            Body.Add(Plus);

            Minus = CanvasEditor.CreateText("-");
            Body.Add(Minus);
        }

        public override void Dispose()
        {
            Body.Remove(Plus);
            Body.Remove(Minus);
            Body.Remove(ListButton);
            
            base.Dispose();
        }

        int FInsertPosition;
        int FRemovePosition;
        bool FHovered;
        bool FPlusHovered;

        protected override Spread<object> CreateInternalValue(IEnumerable<object> components)
        {
            // Builds a new spread from the component values in their given order.
            return Spread.ToSpread(components);
        }

        protected override IEnumerable<object> GetComponents()
        {
            // Each element of the current spread is one component.
            return InternalValue;
        }

        protected override bool Convert(object externalValue, out Spread<object> internalValue)
        {
            var listValue = externalValue as IEnumerable;
            // Null and non-enumerable values are treated as an empty list. A string is enumerable,
            // so it becomes its characters.
            if (listValue == null)
            {
                listValue = Spread<object>.Empty;
            }
            // Compares element by element with the current spread; the spread is rebuilt only when
            // they differ.
            if (!Spread.SequenceEqual<object, object>(InternalValue, Enumerable.Cast<object>((IEnumerable)listValue), null))
            {
                // Starts from a builder of the current spread, clears it, and refills it with the
                // incoming elements.
                var builder = InternalValue.ToBuilder();
                builder.Clear();
                foreach (var element in Enumerable.Cast<object>((IEnumerable)listValue))
                {
                    builder.Add(element);
                }
                internalValue = builder.ToSpread();

                return true;
            }
            // When nothing changed, this returns the existing spread and false.
            internalValue = InternalValue;
            return false;
        }

        protected override void DoUpdateShapeAndStructure()
        {
            base.DoUpdateShapeAndStructure();
        }
    }
}
