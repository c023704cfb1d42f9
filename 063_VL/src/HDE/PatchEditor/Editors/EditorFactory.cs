/*
 * Picks and builds the value editor the patch canvas shows for a given CLR type. The static
 * constructor fills an ordered list of selector and constructor pairs. GetEditor walks that list
 * in order and builds the editor from the first pair whose selector returns non-null, passing the
 * canvas, the parent view, the type and the value. When no selector matches and a factory is given
 * that can serialize the type, it falls back to a SerializableValueEditor. HasEditor runs the same
 * lookup without building anything, so callers can ask first and build later.
 */
using System;
using System.Collections.Generic;

using VL.Core;
using VL.Core.Utils;
using VL.Lang;
using VL.Lang.View;
using VL.Lib.Collections;
using VL.Lang.Symbols;

namespace VL.HDE.PatchEditor.Editors
{
    public static class EditorFactory
    {
        /// <summary>
        /// Each entry pairs a selector, which returns an editor type or null, with a constructor.
        /// The lookups only test the selector result for null, and list order decides which entry
        /// wins when several selectors accept the same type.
        /// </summary>
        private static readonly List<Tuple<Func<Type,IScope,Type>,Func<CanvasView,View,Type,object,IValueEditor>>> EditorConstructors = new List<Tuple<Func<Type, IScope, Type>, Func<CanvasView,View, Type, object, IValueEditor>>>();

        static void InitializeBuiltInTypes()
        {
            // A single padding of 4 is captured by the lambdas and used for both horizontal and
            // vertical value padding.
            int padding = 4;
            RegisterEditor(
                (t, s) => t == typeof(bool) ? typeof(BoolEditor) : null,
                (c, p, t, v) => new BoolEditor(c, p, (bool)v, c.Canvas.Session.RuntimeHost) { VerticalValuePadding = padding, HorizontalValuePadding = padding, HorizontalValueAlignment = HorizontalAlignment.Right, VerticalValueAlignment = VerticalAlignment.Bottom });

            RegisterEditor(
                (t, s) => t.IsInteger() ? typeof(IntEditor) : null,
                (c, p, t, v) => new IntEditor(c, p, t, v) { VerticalValuePadding = padding, HorizontalValuePadding = padding, HorizontalValueAlignment = HorizontalAlignment.Right, VerticalValueAlignment = VerticalAlignment.Bottom });

            RegisterEditor(
                (t, s) => t.IsReal() ? typeof(RealEditor) : null,
                (c, p, t, v) => new RealEditor(c, p, t, v) { VerticalValuePadding = padding, HorizontalValuePadding = padding, HorizontalValueAlignment = HorizontalAlignment.Right, VerticalValueAlignment = VerticalAlignment.Bottom });

            // Strings may be empty, and the editor is set as an editable field rather than a pure
            // label.
            RegisterEditor(
                (t, s) => t == typeof(string) ? typeof(StringEditor) : null,
                (c, p, t, v) => new StringEditor(c, p, (string)v, UserInputPurpose.Default, allowEmpty: true) { IsPureLabel = false, VerticalValuePadding = padding, HorizontalValuePadding = padding, HorizontalValueAlignment = HorizontalAlignment.Left, VerticalValueAlignment = VerticalAlignment.Top });

            RegisterEditor(
                (t, s) => t == typeof(VL.Lib.IO.Path) ? typeof(PathEditor) : null,
                (c, p, t, v) => new PathEditor(c, p, (VL.Lib.IO.Path)v) { VerticalValuePadding = padding, HorizontalValuePadding = padding, HorizontalValueAlignment = HorizontalAlignment.Left, VerticalValueAlignment = VerticalAlignment.Top });

            RegisterEditor(
                (t, s) => t == typeof(char) ? typeof(CharEditor) : null,
                (c, p, t, v) => new CharEditor(c, p, (char)v, UserInputPurpose.Char, allowEmpty: true) { VerticalValuePadding = padding, HorizontalValuePadding = padding, HorizontalValueAlignment = HorizontalAlignment.Left, VerticalValueAlignment = VerticalAlignment.Top });

            // The vector editors get only the TransformEdit purpose. Unlike the others, they
            // receive no padding or alignment settings.
            RegisterEditor(
                (t, s) => t.IsVector2(s) ? typeof(Vector2Editor) : null,
                (c, p, t, v) => new Vector2Editor(c, p, t, v, UserInputPurpose.TransformEdit));

            RegisterEditor(
                (t, s) => t.IsVector3(s) ? typeof(Vector3Editor) : null,
                (c, p, t, v) => new Vector3Editor(c, p, t, v, UserInputPurpose.TransformEdit));

            RegisterEditor(
                (t, s) => t.IsVector4(s) ? typeof(Vector4Editor) : null,
                (c, p, t, v) => new Vector4Editor(c, p, t, v, UserInputPurpose.TransformEdit));

            RegisterEditor(
                (t, s) => t == typeof(SharpDX.Color4) ? typeof(Color4HSVEditor) : null,
                (c, p, t, v) => new Color4HSVEditor(c, p, (SharpDX.Color4)v) { VerticalValuePadding = padding, HorizontalValuePadding = padding, HorizontalValueAlignment = HorizontalAlignment.Right, VerticalValueAlignment = VerticalAlignment.Bottom });

            RegisterEditor(
                (t, s) => t == typeof(VL.Model.TypeReference) ? typeof(TypeReferenceEditor) : null,
                (c, p, t, v) => new TypeReferenceEditor(c, p, (VL.Model.TypeReference)v) { VerticalValuePadding = padding, HorizontalValuePadding = padding, HorizontalValueAlignment = HorizontalAlignment.Left, VerticalValueAlignment = VerticalAlignment.Middle });

            // CLR enums match on Type.IsEnum, while dynamic enums match any type assignable to
            // IDynamicEnum, including interfaces.
            RegisterEditor(
                (t, s) => t.IsEnum ? typeof(EnumStaticEditor) : null,
                (c, p, t, v) => new EnumStaticEditor(c, p, t, (Enum)v) { VerticalValuePadding = padding, HorizontalValuePadding = padding, HorizontalValueAlignment = HorizontalAlignment.Right, VerticalValueAlignment = VerticalAlignment.Middle });

            RegisterEditor(
                (t, s) => typeof(IDynamicEnum).IsAssignableFrom(t) ? typeof(EnumDynamicEditor) : null,
                (c, p, t, v) => new EnumDynamicEditor(c, p, t, (IDynamicEnum)v) { VerticalValuePadding = padding, HorizontalValuePadding = padding, HorizontalValueAlignment = HorizontalAlignment.Right, VerticalValueAlignment = VerticalAlignment.Middle });
        }

        /// <summary>
        /// The static constructor runs before any member is first used, so the built-in entries
        /// always come ahead of entries added later through RegisterEditor.
        /// </summary>
        static EditorFactory()
        {
            InitializeBuiltInTypes();
        }

        //the view is for correct event processing in nested (ie listy) values
        public static IValueEditor GetEditor(CanvasView canvas, View parentView, Type type, object value, IVLFactory factory = null)
        {
            // A null type has no editor, and this check runs before the canvas scope is read.
            if (type == null)
                return null;

            // A missing value is replaced by the type's default in the canvas scope, so
            // constructors that cast the value, such as (bool)v, receive a typed value.
            if (value == null)
            {
                // create a default value (as internal value), if no value given
                value = Values.Default(type, canvas.Scope);
            }

            // Only the first matching entry is used, and its constructor receives the value that
            // may have been defaulted above.
            foreach (var tuple in EditorConstructors)
                if (tuple.Item1(type, canvas.Scope) != null)
                    return tuple.Item2(canvas, parentView, type, value);

            // No editor, try make a constructor editor as last resort.
            return factory != null && Serialization.CanSerialize(factory, type) ? new SerializableValueEditor(canvas, parentView, value, type) : null;
        }

        /// <summary>
        /// Always starts from the type's default value, then delegates to the overload that also
        /// takes a value.
        /// </summary>
        public static IValueEditor GetEditor(CanvasView canvas, View parentView, Type type, IVLFactory factory = null)
        {
            object defaultValue = Values.Default(type, canvas.Scope);
            return GetEditor(canvas, parentView, type, defaultValue, factory);
        }

        /// <summary>
        /// New pairs are appended after the built-ins, so they only take effect for types no
        /// earlier selector accepts.
        /// </summary>
        public static void RegisterEditor(Func<Type, IScope, Type> editorSelector, Func<CanvasView, View, Type, object, IValueEditor> constructor)
        {
            EditorConstructors.Add(Tuple.Create(editorSelector, constructor));
        }

        /// <summary>
        /// Uses the same order and fallback as GetEditor, but takes the scope as an argument
        /// instead of reading it from a canvas.
        /// </summary>
        public static bool HasEditor(Type type, IScope scope, IVLFactory factory = null)
        {
            if (type != null)
            {
                foreach (var tuple in EditorConstructors)
                {
                    if (tuple.Item1(type, scope) != null)
                        return true;
                }
                // Serialization is only consulted when no selector matched, the same fallback
                // GetEditor uses.
                if (factory != null)
                    return Serialization.CanSerialize(factory, type);
            }
            return false;
        }
    }
}
