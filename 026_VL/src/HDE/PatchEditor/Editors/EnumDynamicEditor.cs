/*
 * Edits dynamic enums, whose entries come from a definition that can change while the editor is
 * open. The constructor takes the definition from the current value, or from the type when the
 * value is null, subscribes to its change notifications and rebuilds the labels on the main thread
 * each time. EnumToLabels disposes the old labels, creates one label per definition entry, and
 * appends extra labels for values the definition rejected, kept in FErrorEntries and shown in an
 * error font until the definition accepts them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Core.Viewer;
using VL.Lang;
using VL.Lang.View;
using VL.Lib.Collections;
using System.Reactive.Linq;

namespace VL.HDE.PatchEditor.Editors
{
    class EnumDynamicEditor<T> : EnumBaseEditor<T> where T : VL.Lib.Collections.IDynamicEnum
    {
        readonly VL.Lib.Collections.IDynamicEnumDefinition Definition;

        readonly IDisposable FEnumChangedSubscription;

        /// <summary>
        /// Values found invalid are kept across rebuilds, so their label stays even after the value
        /// changes, until the definition accepts them.
        /// </summary>
        HashSet<string> FErrorEntries = new HashSet<string>();

        public EnumDynamicEditor(CanvasView canvasView, VL.Lang.View.View parentView, Type type, T value)
            : base(canvasView, parentView, type, value)
        {
            Definition = value?.Definition ?? type.GetDynamicEnumDefinition();

            // Each change notification waits for the main thread before rebuilding, since the
            // labels are UI objects.
            FEnumChangedSubscription = Definition.OnChange
                .SelectMany(async _ =>
                {
                    await canvasView.TaskFactory.SwitchToMainThreadAsync();
                    EnumToLabels(CanvasView);
                    return _;
                })
                .Subscribe();

            EnumToLabels(canvasView);
        }

        public override void Dispose()
        {
            FEnumChangedSubscription?.Dispose();
            base.Dispose();
        }

        protected override void EnumToLabels(CanvasView canvasView)
        {
            // Old labels are detached from the background and disposed before new ones are made.
            foreach (var entry in FEntries)
            {
                entry.Visible = false;
                FDropBackground.Remove(entry.Body);
                entry.Dispose();
            }
            FEntries.Clear();

            var allEntries = Definition.Entries;
            for (int i = 0; i < allEntries.Count; i++)
            {
                var name = allEntries[i];
                var entry = new LabelView(canvasView, this, name)
                {
                    Tag = allEntries[i],
                    HorizontalLabelPadding = VC.ExplorerHPadding,
                };
                entry.Visible = false;
                FDropBackground.Add(entry.Body);
                FEntries.Add(entry);
            }

            if (Value != null)
            {
                if (Value.IsEmptyFallback() && allEntries.Count > 0)
                {
                    // Just in case we have an enum instance with an empty string ... 
                    Value = (T)Value.Default;
                }
                // A non-empty value the definition rejects is remembered so it gets its own label
                // below.
                if (!Value.IsEmptyFallback() && !Value.IsValid())
                {
                    FErrorEntries.Add(Value.Value);
                }
            }

            // Accepted values are gathered and removed after the loop, since a HashSet cannot be
            // changed while it is enumerated.
            var noLongerInError = new List<string>();
            foreach (var error in FErrorEntries)
            {
                if (Definition.IsValid(error))
                {
                    noLongerInError.Add(error);
                    continue;
                }

                var entry = new LabelView(canvasView, this, error)
                {
                    Tag = error,
                };
                entry.Visible = false;
                FDropBackground.Add(entry.Body);
                FEntries.Add(entry);
            }
            foreach (var fixedError in noLongerInError)
            {
                FErrorEntries.Remove(fixedError);
            }

            // Select active label even if this enum wasn't changed from the UI
            // e.g. if it was loaded from file
            OnValueChanged(false);

            if (IsDropDownVisible)
            {
                Invalidate();
                CanvasView.RequestUpdateSceneAndDraw();
            }
        }

        protected override string ValueAsString()
        {
            return Value?.Value ?? "Enum value is NULL";
        }

        /// <summary>
        /// Entries are matched by their string against the current value's string; a null value
        /// matches nothing.
        /// </summary>
        protected override bool IsSelectedEntry(object entry) => Value?.Value == (string)entry;

        protected override void SetEnum(object newEnum)
        {
            // With a null value the new enum value is built from the editor's type instead.
            Value = (T)(Value?.CreateValue((string)newEnum) ?? Type.CreateEnumValue((string)newEnum));
        }

        protected override void SetNextEnum()
        {
        }

        protected override void SetPrevEnum()
        {
        }

        protected override void SetEntriesTextStyle()
        {
            // Each label gets the normal or error font depending on whether the definition accepts
            // its text.
            foreach (var entry in FEntries)
                entry.FontStyle = Definition.IsValid(entry.Text) ? VL.Core.Viewer.Styles.Instance.Catalog(".font.iobox-font") : VL.Core.Viewer.Styles.Instance.Catalog(".font.iobox-font.error");
        }
    }
}
