/*
 * Defines the contract each value editor offers the patch editor, plus helpers that walk editors
 * and configure them. Editors nest in two ways: through the Editors of a multicomponent editor and
 * through InnerEditor, and the walking helpers follow these links. Configuration maps a settings
 * dictionary onto properties marked with PropertyAttribute by lowercased name, falling back to
 * attribute defaults. The dictionary is then kept in Settings, which a live subscription consults
 * later.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang.View;
using VL.UI.Core;

namespace VL.HDE.PatchEditor.Editors
{
    interface IValueEditor : IDisposable
    {
        IRectangle Body { get; }
        System.Drawing.PointF Position { get; set; }
        System.Drawing.SizeF Size { get; }
        System.Drawing.SizeF ManualSize { get; set; }
        System.Drawing.SizeF MinimumSize { get; }
        System.Drawing.RectangleF GlobalBounds { get; }
        IStyle Style { get; set; }
        IStyle FontStyle { get; set; }
        bool Visible { get; set; }

        event EventHandler<ValueChangedEventArgs> ValueChanged;
        event EventHandler<EventArgs> ValueDiscarded;

        object Value { get; set; }
        bool SetValue(object value);
        bool SetClonedValue(object value);

        Type Type { get; }
        bool IsMultiComponentEditor { get; }

        IValueEditor InnerEditor { get; }

        object Tag { get; set; }
        IMouseEventHandler GetInputHandler(VMouseEventArgs args);

        /// <summary>
        /// Go into edit mode
        /// </summary>
        /// <returns>Returns true if the editor supports entering edit mode.</returns>
        bool GoIntoEditMode();

        bool Configure { get; set; }
        bool ShowMore { get; set; }

        bool InInspektor { get; }

        View ParentView { get; set; }
        bool IsBusy { get; }

        bool LabelDefinesMinimumSize { get; set; }

        bool Enabled { get; set; }

        void ManageLifeTimeOf(IDisposable disposable);

        ImmutableDictionary<string, object> Settings { get; set; }

        bool OmitClippingIndicator { get; set; }

        bool HasClippedCaption { get; }

        /// <summary>
        /// ValueEditor returns Type; editors wrapping another editor may override it.
        /// </summary>
        Type InnerType { get; }
    }

    static class EditorExtensions
    {
        /// <summary>
        /// Null settings leave both the editor and its Settings untouched. Settings is stored after
        /// applying, and the subscription made in ApplyConfigToEditor checks it on each later
        /// change.
        /// </summary>
        public static void LoadConfiguration(this IValueEditor editor, ImmutableDictionary<string, object> settings, bool preventTogglingProperties = false)
        {
            if (settings == null)
                return;

            // Apply to object
            ApplyConfigToEditor(editor, settings, preventTogglingProperties);

            // Store for future use
            editor.Settings = settings;
        }

        /// <summary>
        /// Returns the editor itself plus all editors of all CollectionEditors - traversing them recursively.
        /// </summary>
        /// <param name="editor"></param>
        /// <returns></returns>
        public static IEnumerable<IValueEditor> Flatten(this IValueEditor editor)
        {
            return new[] { editor }.Expand(e =>
            {
                // A multicomponent editor contributes only its Editors; its InnerEditor is not
                // followed.
                if (e is IMulticomponentEditor collectionEditor)
                    return collectionEditor.Editors;

                if (e.InnerEditor != null)
                    return new[] { e.InnerEditor };
                
                else
                    return Array.Empty<IValueEditor>();
            });
        }


        /// <summary>
        /// Retrieves the inner editor of an editor.
        /// If an InnerEditor does not exist, the editor itself is returned.
        /// </summary>
        /// <param name="editor"></param>
        /// <returns></returns>
        public static IValueEditor InnerMostEditor(this IValueEditor editor)
        {
            // Only the direct InnerEditor is checked; an inner editor's own InnerEditor is not
            // followed.
            if (editor.InnerEditor != null)
                return editor.InnerEditor;
            else
                return editor;
        }


        /// <summary>
        /// Recursivly retrieves the a multicomponenteditor.
        /// </summary>
        /// <param name="editor"></param>
        /// <returns></returns>
        public static IMulticomponentEditor GetMulticomponentEditor(this IValueEditor editor)
        {
            // Follows the InnerEditor chain and returns the first editor that is multicomponent,
            // or null when the chain ends without one.
            var multiEditor = editor as IMulticomponentEditor;
            if (multiEditor != null)
                return multiEditor;

            if (editor.InnerEditor != null)
                return GetMulticomponentEditor(editor.InnerEditor);

            return null;
        }

        static void ApplyConfigToEditor(IValueEditor editor, ImmutableDictionary<string, object> settings, bool preventTogglingProperties)
        {
            // Only public properties carrying PropertyAttribute are configured. Each is looked up
            // by its lowercased name, e.g. a property Horizontal under "horizontal".
            foreach (var prop in editor.GetType().GetProperties().Where(prop => Attribute.IsDefined(prop, typeof(PropertyAttribute))))
            {
                
                var name = prop.Name.ToLower();
                // With preventTogglingProperties, the "horizontal" property is left as it is,
                // whether or not settings hold it.
                if (!preventTogglingProperties || !(name == "horizontal"))
                {
                    if (settings.TryGetValue(name, out object setting))
                    {
                        // A string given for a non-string property is read as an enum member name,
                        // e.g. "Vertical" for a SliderDirectionEnum property. Convert.ChangeType
                        // then brings the value to the property type.
                        if (setting.GetType() == typeof(string) && prop.PropertyType != typeof(string))
                        {
                            setting = Enum.Parse(prop.PropertyType, (string)setting);
                        }
                        prop.SetValue(editor, Convert.ChangeType(setting, prop.PropertyType));
                    }
                    else
                    {
                        // With no key in settings, the attribute's default applies.
                        var defaultValue = (prop.GetCustomAttribute(typeof(PropertyAttribute)) as PropertyAttribute)?.Default;
                        // A slider direction with no default follows the global dragging setting.
                        // It is set now from the setting's current value and updated on each later
                        // change, for as long as the editor lives and its Settings hold no key for
                        // the property; each update casts the editor to View to repaint it.
                        if (prop.PropertyType == typeof(VL.HDE.PatchEditor.Editors.SliderDirectionEnum) && defaultValue == null)
                        {
                            defaultValue = SettingsManager.Settings.DraggingOnValueEditorHorizontal.Value ? VL.HDE.PatchEditor.Editors.SliderDirectionEnum.Horizontal : VL.HDE.PatchEditor.Editors.SliderDirectionEnum.Vertical;

                            editor.ManageLifeTimeOf(SettingsManager.Settings.DraggingOnValueEditorHorizontal.Subscribe(v =>
                            {
                                if (!editor.Settings.ContainsKey(name))
                                {
                                    prop.SetValue(editor, v ? VL.HDE.PatchEditor.Editors.SliderDirectionEnum.Horizontal : VL.HDE.PatchEditor.Editors.SliderDirectionEnum.Vertical);

                                    ((View)editor).Invalidate(false);
                                }
                            }));
                        }

                        prop.SetValue(editor, defaultValue);
                    }
                }
                
            }
        }
    }
}
