/*
 * Edits values of CLR enum types. It builds one hidden label per enum name, each tagged with its
 * value, and marks the entry equal to the current value as selected. Stepping moves through the
 * names in the order Enum.GetNames gives and stops at either end instead of wrapping.
 */
using System;
using System.Linq;

using VL.Core;
using VL.Lang;
using VL.Lang.View;
using VL.Core.Viewer;

using VL.Lib.Collections;

namespace VL.HDE.PatchEditor.Editors
{
    public class EnumStaticEditor : EnumBaseEditor<Enum>
    {
        public EnumStaticEditor(CanvasView canvasView, View parentView, Type type, Enum value)
            : base(canvasView, parentView, type, value)
        {
        }

        protected override void EnumToLabels(CanvasView canvasView)
        {
            // GetNames and GetValues list members in the same order, so index i pairs each name
            // with its value in the label's Tag.
            string[] names = Enum.GetNames(Type);
            Array values = Enum.GetValues(Type);
            for (int i = 0; i < names.Length; i++)
            {
                var v = new LabelView(canvasView, this, names[i]) { Tag = values.GetValue(i) };
                v.Visible = false;
                Body.Add(v.Body);
                FEntries.Add(v);
            }
        }

        public override Enum InternalValue
        {
            get { return (Enum)Value; }
        }

        protected override bool SetInternalValue(object externalValue)
        {
            // Returns true only for a non-null value that differs from the current one, and
            // assigns nothing itself.
            return (externalValue != null && !((Enum)externalValue).Equals(InternalValue));// only update if different
        }

        protected override bool IsSelectedEntry(object entry)
        {
            return InternalValue.Equals(entry);
        }

        protected override void SetEnum(object newEnum)
        {
            Value = newEnum;
        }

        protected override void SetNextEnum()
        {
            var names = Enum.GetNames(Type).ToList();
            // The current value is found by its ToString name. With names A, B, C and value B, the
            // index becomes 2 and C is chosen. At C, 3 is not less than 3, so nothing changes. A
            // value whose name is not listed gives -1 + 1 = 0, which selects the first member.
            var nextIndex = names.IndexOf(Value.ToString()) + 1;
            if (nextIndex < names.Count)
                Value = Enum.GetValues(Type).GetValue(nextIndex);
        }

        protected override void SetPrevEnum()
        {
            var names = Enum.GetNames(Type).ToList();
            // At the first member, or for an unlisted name, the index becomes negative and the
            // value stays as it is.
            var nextIndex = names.IndexOf(Value.ToString()) - 1;
            if (nextIndex >= 0)
                Value = Enum.GetValues(Type).GetValue(nextIndex);
        }
    }
}
