/*
 * Presents an enum type as a fixed, sorted list of named choices. The constructor reflects over
 * TEnum once and builds one hidden label view per member. The overrides then set, compare and step
 * Value within that list, so the list order is the order in which choices are stepped through.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang.View;
using VL.Core.Viewer;

namespace VL.HDE.PatchEditor.Editors
{
    internal class EnumStaticEditor<TEnum> : EnumBaseEditor<TEnum> where TEnum : struct, Enum
    {
        private readonly List<EnumEntry> entries;

        public EnumStaticEditor(CanvasView canvasView, View parentView, TEnum value)
            : base(canvasView, parentView, typeof(TEnum), value)
        {
            var converter = TypeDescriptor.GetConverter(Type);
            // Enum members are the static fields; the instance field that holds the underlying
            // value is dropped by IsStatic. Members marked [Browsable(false)] are hidden, and
            // members without the attribute are kept. Sorting compares underlying values, so an
            // enum declared as B = 2, A = 1 is listed A then B.
            entries =
                typeof(TEnum)
                .GetFields()
                .Where(f => f.IsStatic)
                .Where(f => f.GetCustomAttribute<BrowsableAttribute>()?.Browsable ?? true)
                .Select(f => new EnumEntry(f.Name, (TEnum)f.GetValue(value)))
                .OrderBy(v => v.Value)
                .ToList();

            EnumToLabels(canvasView);
        }

        protected override void EnumToLabels(CanvasView canvasView)
        {
            foreach (var (Name, Value) in entries)
            {
                // Tag carries the enum value that each label stands for.
                var node = new LabelView(canvasView, this, Name)
                {
                    Tag = Value,
                    HorizontalLabelPadding = VC.ExplorerHPadding
                };
                node.Visible = false;
                FDropBackground.Add(node.Body);
                FEntries.Add(node);
            }
        }

        protected override bool IsSelectedEntry(object entry)
        {
            return Value.Equals(entry);
        }

        protected override void SetEnum(object newEnum)
        {
            Value = (TEnum)newEnum;
        }

        protected override void SetNextEnum()
        {
            // FindIndex returns -1 when Value is not among the entries, so stepping forward then
            // picks the first entry. At the last entry nothing changes.
            var i = entries.FindIndex(v => Value.Equals(v.Value)) + 1;
            if (i < entries.Count)
            {
                Value = entries[i].Value;
            }
        }

        protected override void SetPrevEnum()
        {
            // If Value is not found the index becomes -2, and Value stays as it is, just as it
            // does at the first entry.
            var i = entries.FindIndex(v => Value.Equals(v.Value)) - 1;
            if (i >= 0)
            {
                Value = entries[i].Value;
            }
        }

        private record struct EnumEntry(string Name, TEnum Value);
    }
}
