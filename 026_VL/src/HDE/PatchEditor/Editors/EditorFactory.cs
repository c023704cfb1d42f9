/*
 * Maps a .NET type to a value editor and to a value cloner for the patch editor. The static
 * constructor fills one ordered registry of selector, cloner and editor triples. Exact-type
 * primitives and math types come first, then one-dimensional arrays and single-argument generic
 * collections whose element type itself has an editor, then static and dynamic enums, then monadic
 * wrappers. GetEditor, GetCloner and HasEditor each walk that registry in order and use the first
 * entry whose selector accepts the type, so registration order decides which editor wins. When no
 * entry matches, GetEditor and GetCloner fall back to a serializable editor or cloner if the app
 * factory can serialize the type; otherwise they return null.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang;
using VL.Lang.View;
using VL.Lib.Collections;
using VL.Lib.IO;
using VL.Model;
using Path = VL.Lib.IO.Path;

namespace VL.HDE.PatchEditor.Editors
{
    static class EditorFactory
    {
        /// <summary>
        /// Ordered registry. Item1 decides whether an entry handles a type, given a view-only flag;
        /// Item2 builds a cloner for the type; Item3 builds the editor from an EditorContext.
        /// Entries are only appended and never removed, and lookups stop at the first match. A
        /// later entry for a type that an earlier selector already accepts is never reached.
        /// </summary>
        static readonly List<Tuple<EditorSelector, EditorValueClonerConstructor, EditorConstructor>> EditorConstructors = new();

        /// <summary>
        /// Runs before any static member of the class is used, including the public Register
        /// methods. The built-in entries therefore always come before any entry added from outside.
        /// </summary>
        static EditorFactory()
        {
            {
                // Shared padding for the scalar, text, color, type and enum editors. The vector,
                // quaternion and matrix editors below keep whatever their own constructors set.
                const int hPadding = 4;
                const int vPadding = 0;
                // Primitive types
                RegisterEditor((CanvasView c, View p, bool v) => new BoolEditor(c, p, v)
                {
                    VerticalValuePadding = vPadding, 
                    HorizontalValuePadding = hPadding, 
                    LabelPosition = Anchor.CenterRight
                });
               
                RegisterEditor((CanvasView c, View p, sbyte v) => new SByteEditor(c, p, v)
                {
                    VerticalValuePadding = vPadding, 
                    HorizontalValuePadding = hPadding, 
                    LabelPosition = Anchor.CenterLeft
                });
                RegisterEditor((CanvasView c, View p, byte v) => new ByteEditor(c, p, v)
                {
                    VerticalValuePadding = vPadding, 
                    HorizontalValuePadding = hPadding, 
                    LabelPosition = Anchor.CenterLeft
                });
                RegisterEditor((CanvasView c, View p, short v) => new ShortEditor(c, p, v)
                {
                    VerticalValuePadding = vPadding, 
                    HorizontalValuePadding = hPadding,
                    LabelPosition = Anchor.CenterLeft
                });
                RegisterEditor((CanvasView c, View p, ushort v) => new UShortEditor(c, p, v)
                {
                    VerticalValuePadding = vPadding, 
                    HorizontalValuePadding = hPadding, 
                    LabelPosition = Anchor.CenterLeft
                });
                RegisterEditor((CanvasView c, View p, int v) => new IntEditor(c, p, v)
                {
                    VerticalValuePadding = vPadding, 
                    HorizontalValuePadding = hPadding, 
                    LabelPosition = Anchor.CenterLeft
                });
                RegisterEditor((CanvasView c, View p, uint v) => new UIntEditor(c, p, v)
                {
                    VerticalValuePadding = vPadding, 
                    HorizontalValuePadding = hPadding, 
                    LabelPosition = Anchor.CenterLeft
                });
                RegisterEditor((CanvasView c, View p, long v) => new LongEditor(c, p, v)
                {
                    VerticalValuePadding = vPadding, 
                    HorizontalValuePadding = hPadding, 
                    LabelPosition = Anchor.CenterLeft
                });
                RegisterEditor((CanvasView c, View p, ulong v) => new ULongEditor(c, p, v)
                {
                    VerticalValuePadding = vPadding, 
                    HorizontalValuePadding = hPadding, 
                    LabelPosition = Anchor.CenterLeft
                });
                RegisterEditor((CanvasView c, View p, float v) => new FloatEditor(c, p, v)
                {
                    VerticalValuePadding = vPadding, 
                    HorizontalValuePadding = hPadding, 
                    LabelPosition = Anchor.CenterLeft
                });
                RegisterEditor((CanvasView c, View p, double v) => new DoubleEditor(c, p, v)
                {
                    VerticalValuePadding = vPadding, 
                    HorizontalValuePadding = hPadding, 
                    LabelPosition = Anchor.CenterLeft
                });
                // Text strings get an editable value field (IsPureLabel false) with the label
                // above it, while the numeric editors put their label to the left.
                RegisterEditor((CanvasView c, View p, string v) => new StringEditor(c, p, v, UserInputPurpose.Text)
                {
                    IsPureLabel = false,
                    VerticalValuePadding = vPadding, 
                    HorizontalValuePadding = hPadding, 
                    LabelPosition = Anchor.TopCenter
                });
                RegisterEditor((CanvasView c, View p, Path v) => new PathEditor(c, p, v)
                {
                    VerticalValuePadding = vPadding, 
                    HorizontalValuePadding = hPadding,
                    LabelPosition = Anchor.TopCenter
                });
                RegisterEditor((CanvasView c, View p, char v) => new CharEditor(c, p, v, UserInputPurpose.Char)
                {
                    VerticalValuePadding = vPadding, 
                    HorizontalValuePadding = hPadding, 
                    LabelPosition = Anchor.TopCenter
                });
                // CompoundEditor but fast to edit
                RegisterEditor((CanvasView c, View p, Vector2 v) => new Vector2Editor(c, p, v));
                RegisterEditor((CanvasView c, View p, Vector3 v) => new Vector3Editor(c, p, v));
                RegisterEditor((CanvasView c, View p, Vector4 v) => new Vector4Editor(c, p, v));
                RegisterEditor((CanvasView c, View p, Quaternion v) => new QuaternionEditor(c, p, v));
                RegisterEditor((CanvasView c, View p, Int2 v) => new Int2Editor(c, p, v));
                RegisterEditor((CanvasView c, View p, Int3 v) => new Int3Editor(c, p, v));
                RegisterEditor((CanvasView c, View p, Int4 v) => new Int4Editor(c, p, v));
                RegisterEditor((CanvasView c, View p, Matrix v) => new MatrixEditor(c, p, v));
                // Colors are edited through the HSV editor and, unlike the other compound math
                // types, use the shared padding.
                RegisterEditor((CanvasView c, View p, Color4 v) => new Color4HSVEditor(c, p, v)
                {
                    VerticalValuePadding = vPadding, 
                    HorizontalValuePadding = hPadding,
                    LabelPosition = Anchor.CenterLeft
                });
              
                RegisterEditor((CanvasView c, View p, TypeReference v) => new TypeReferenceEditor(c, p, v)
                {
                    VerticalValuePadding = vPadding,
                    HorizontalValuePadding = hPadding,
                    LabelPosition = Anchor.TopRight
                });
                // Runtime Collections
                RegisterCollectionEditor(t => t.IsArray && t.GetArrayRank() == 1,
                    (c, p, t, v) => {
                        // Only rank-1 arrays are accepted. The element type closes ArrayEditor<>
                        // and is also passed along, so the constructor arguments are canvas,
                        // parent view, collection type, element type and value, in that order.
                        var vt = t.GetElementType();
                        return (IValueEditor)Activator.CreateInstance(typeof(ArrayEditor<>).MakeGenericType(vt), new object[] {c, p, t, vt, v});
                    },
                    t =>
                    {
                        // A cloner constructor receives only the type, so the element type is
                        // derived again here rather than shared with the editor lambda.
                        var vt = t.GetElementType();
                        return (IValueCloner)Activator.CreateInstance(typeof(ArrayEditorCloner<>).MakeGenericType(vt));
                    });
                // The remaining collection entries follow the same pattern, with the first generic
                // argument as element type. Each selector compares the generic type definition, so
                // only that exact collection type matches. A non-generic subclass of it does not.
                RegisterCollectionEditor(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>),
                    (c, p, t, v) => {
                        var vt = t.GenericTypeArguments[0];
                        return (IValueEditor)Activator.CreateInstance(typeof(ListEditor<>).MakeGenericType(vt), new object[] { c, p, t, vt, v  });
                    },
                    t =>
                    {
                        var vt = t.GenericTypeArguments[0];
                        return (IValueCloner)Activator.CreateInstance(typeof(ListEditorCloner<>).MakeGenericType(vt));
                    });
                RegisterCollectionEditor(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(LinkedList<>),
                    (c, p, t, v) => {
                        var vt = t.GenericTypeArguments[0];
                        return (IValueEditor)Activator.CreateInstance(typeof(LinkedListEditor<>).MakeGenericType(vt), new object[] { c, p, t, vt, v  });
                    },
                     t =>
                    {
                        var vt = t.GenericTypeArguments[0];
                        return (IValueCloner)Activator.CreateInstance(typeof(LinkedListEditorCloner<>).MakeGenericType(vt));
                    });
                RegisterCollectionEditor(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Spread<>),
                    (c, p, t, v) => {
                        var vt = t.GenericTypeArguments[0];
                        return (IValueEditor)Activator.CreateInstance(typeof(SpreadEditor<>).MakeGenericType(vt), new object[] { c, p, t, vt, v  });
                    },
                     t =>
                    {
                        var vt = t.GenericTypeArguments[0];
                        return (IValueCloner)Activator.CreateInstance(typeof(SpreadEditorCloner<>).MakeGenericType(vt));
                    });
                // The definition must equal IEnumerable<>, so this entry is chosen only when the
                // requested type is the interface IEnumerable<T> itself, such as
                // IEnumerable<float>. A HashSet<float> does not match.
                RegisterCollectionEditor(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>),
                    (c, p, t, v) => {
                        var vt = t.GenericTypeArguments[0];
                        return (IValueEditor)Activator.CreateInstance(typeof(EnumerableEditor<>).MakeGenericType(vt), new object[] { c, p, t, vt, v  });
                    },
                     t =>
                    {
                        var vt = t.GenericTypeArguments[0];
                        return (IValueCloner)Activator.CreateInstance(typeof(EnumerableEditorCloner<>).MakeGenericType(vt));
                    });
                RegisterCollectionEditor(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IReadOnlyList<>),
                    (c, p, t, v) => {
                        var vt = t.GenericTypeArguments[0];
                        return (IValueEditor)Activator.CreateInstance(typeof(ReadOnlyListEditor<>).MakeGenericType(vt), new object[] { c, p, t, vt, v  });
                    },
                     t =>
                    {
                        var vt = t.GenericTypeArguments[0];
                        return (IValueCloner)Activator.CreateInstance(typeof(ReadOnlyListEditorCloner<>).MakeGenericType(vt));
                    });
                RegisterCollectionEditor(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(SpreadBuilder<>),
                    (c, p, t, v) => {
                        var vt = t.GenericTypeArguments[0];
                        return (IValueEditor)Activator.CreateInstance(typeof(SpreadBuilderEditor<>).MakeGenericType(vt), new object[] { c, p, t, vt, v  });
                    },
                     t =>
                    {
                        var vt = t.GenericTypeArguments[0];
                        return (IValueCloner)Activator.CreateInstance(typeof(SpreadBuilderEditorCloner<>).MakeGenericType(vt));
                    });
                RegisterCollectionEditor(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ImmutableArray<>),
                    (c, p, t, v) => {
                        var vt = t.GenericTypeArguments[0];
                        return (IValueEditor)Activator.CreateInstance(typeof(ImmutableArrayEditor<>).MakeGenericType(vt), new object[] { c, p, t, vt, v  });
                    },
                     t =>
                    {
                        var vt = t.GenericTypeArguments[0];
                        return (IValueCloner)Activator.CreateInstance(typeof(ImmutableArrayEditorCloner<>).MakeGenericType(vt));
                    });
                RegisterCollectionEditor(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ImmutableList<>),
                    (c, p, t, v) => {
                        var vt = t.GenericTypeArguments[0];
                        return (IValueEditor)Activator.CreateInstance(typeof(ImmutableListEditor<>).MakeGenericType(vt), new object[] { c, p, t, vt, v  });
                    },
                     t =>
                    {
                        var vt = t.GenericTypeArguments[0];
                        return (IValueCloner)Activator.CreateInstance(typeof(ImmutableListEditorCloner<>).MakeGenericType(vt));
                    });
                RegisterCollectionEditor(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ArraySegment<>),
                    (c, p, t, v) => {
                        var vt = t.GenericTypeArguments[0];
                        return (IValueEditor)Activator.CreateInstance(typeof(ArraySegmentEditor<>).MakeGenericType(vt), new object[] { c, p, t, vt, v  });
                    },
                     t =>
                    {
                        var vt = t.GenericTypeArguments[0];
                        return (IValueCloner)Activator.CreateInstance(typeof(ArraySegmentEditorCloner<>).MakeGenericType(vt));
                    });

                // Accepts any enum type regardless of viewOnly. It is registered without a cloner,
                // so GetCloner yields NoCloner.Instance for enums.
                RegisterEditor((t, viewOnly) => t.IsEnum, (context) =>
                {
                    // The closed EnumStaticEditor<T> is only known at run time, so its padding and
                    // label properties are set through dynamic. Its constructor receives canvas,
                    // parent view and value.
                    dynamic editor = (IValueEditor)Activator.CreateInstance(typeof(EnumStaticEditor<>).MakeGenericType(context.Type), new object[] { context.Canvas, context.Parent, context.Value });
                    editor.VerticalValuePadding = vPadding;
                    editor.HorizontalValuePadding = hPadding;
                    editor.LabelPosition = Anchor.TopCenter;
                    return editor;
                });
                
                // Matches any type assignable to IDynamicEnum. Unlike the static enum editor, this
                // constructor also receives the type.
                RegisterEditor((t, viewOnly) => typeof(IDynamicEnum).IsAssignableFrom(t), (context) =>
                {
                    dynamic editor = (IValueEditor)Activator.CreateInstance(typeof(EnumDynamicEditor<>).MakeGenericType(context.Type), new object[] { context.Canvas, context.Parent, context.Type, context.Value });
                    editor.VerticalValuePadding = vPadding;
                    editor.HorizontalValuePadding = hPadding;
                    editor.LabelPosition = Anchor.TopCenter;
                    return editor;
                });
                
                // Monadic wrappers are accepted only when not view-only and when their first
                // generic argument has an editor of its own. The nested HasEditor call can come
                // back through this same entry for a wrapper nested inside a wrapper.
                RegisterEditor((t, viewOnly) => 
                               !viewOnly && t.HasMonadicValueEditor() && HasEditor(t.GenericTypeArguments[0], viewOnly), CreateMonadicEditor);
            }
            // Closes MonadicEditor<,> over the wrapper type and its first generic argument, then
            // invokes that type's public static New with the context. As a local function of the
            // static constructor, it is reachable only through the monadic entry.
            IValueEditor CreateMonadicEditor(EditorContext context)
            {
                var t = context.Type;

                return (IValueEditor)typeof(MonadicEditor<,>)
                    .MakeGenericType(t, t.GenericTypeArguments[0])
                    .GetMethod(nameof(MonadicEditor<object, object>.New), System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
                    .Invoke(null, [context]);
            }
        }

        /// <summary>
        /// Selectors are always asked with viewOnly false, so an entry that accepts a type only in
        /// view-only mode never supplies a cloner. A match returns that entry's cloner, which is
        /// NoCloner.Instance for entries registered without one. Null comes back only for a null
        /// type, or for a type that matches no entry and is not serializable.
        /// </summary>
        public static IValueCloner GetCloner(Type type)
        {
            if (type == null)
                return null;

            foreach (var item in EditorConstructors)
            {
                if (item.Item1(type, false))
                    return item.Item2(type);
            }

            {
                // No canvas is passed here, so the factory is read from the global session
                // instance. The cast requires that session to be an AppHost.
                var appFactory = ((AppHost)VLSession.Instance).Factory;
                if (appFactory is not null)
                {
                    if (Serialization.CanSerialize(appFactory, type))
                    {
                        return (IValueCloner)Activator.CreateInstance(typeof(SerializableValueEditorCloner<>).MakeGenericType(type));
                    }
                }
 
            }

            return null;
        }

        /// <summary>
        /// Selects by the static type T, not by the runtime type of value. For example,
        /// GetEditor&lt;object&gt;(canvas, view, 3) looks for an object editor, not an int one.
        /// </summary>
        public static IValueEditor GetEditor<T>(CanvasView canvas, View parentView, T value, bool viewOnly = false)
        {
            return GetEditor(canvas, parentView, value, typeof(T), viewOnly);
        }

        public static IValueEditor GetEditor(CanvasView canvas, View parentView, object value, Type type, bool viewOnly = false)
        {
            if (type == null)
                return null;

            // A null value is replaced by the session's default value for the type before
            // selection, so constructors receive that default instead of the null.
            if (value == null)
                value = ((AppHost)canvas.Session).GetDefaultValue(type);

            // The first matching selector wins. The EditorContext bundles canvas, parent, type,
            // value and viewOnly for the chosen constructor.
            foreach (var item in EditorConstructors)
            {
                if (item.Item1(type, viewOnly))
                    return item.Item3(new EditorContext(canvas, parentView, type, value, viewOnly));
            }

            {
                var appFactory = ((AppHost)canvas.Session).Factory;
                if (appFactory is not null)
                {
                    // This serializable fallback is reached only when no registry entry matches,
                    // and it ignores viewOnly. The editor's closed generic type is unknown at
                    // compile time, so its label position is set through dynamic.
                    if (Serialization.CanSerialize(appFactory, type))
                    {
                        var @new = (IValueEditor)Activator.CreateInstance(typeof(SerializableValueEditor<>).MakeGenericType(type), canvas, parentView, value);
                        ((dynamic)@new).LabelPosition = Anchor.TopCenter;
                        return @new;
                    }
                }
 
            }

            return null;
        }
      
        /// <summary>
        /// Starts from the session's default value for the type and always uses viewOnly false.
        /// </summary>
        public static IValueEditor GetEditor(CanvasView canvas, View parentView, Type type)
        {
            var value = ((AppHost)canvas.Session).GetDefaultValue(type);

            return GetEditor(canvas, parentView, value, type);
        }

        /// <summary>
        /// Appends a general entry. Without a cloner, GetCloner returns NoCloner.Instance for every
        /// type this selector accepts.
        /// </summary>
        public static void RegisterEditor(EditorSelector editorSelector, EditorConstructor constructor, EditorValueClonerConstructor cloner = null)
        {
            EditorConstructors.Add(Tuple.Create(editorSelector, cloner ?? ((t) => NoCloner.Instance), constructor));
        }
        /// <summary>
        /// Registers an editor for exactly TValue, so a derived type or the nullable form of a
        /// struct does not match. The context value is cast to TValue, so a value of another type
        /// throws InvalidCastException when the editor is built.
        /// </summary>
        public static void RegisterEditor<TValue>(Func<CanvasView, View, TValue, ValueEditor<TValue>> constructor, EditorValueClonerConstructor cloner = null)
        {
            EditorConstructors.Add(Tuple.Create(new EditorSelector((t, _) => t == typeof(TValue)), cloner ?? ((t) => NoCloner.Instance), new EditorConstructor((c) => constructor(c.Canvas, c.Parent, (TValue)c.Value))));
        }

        /// <summary>
        /// Wraps a shape test so that a collection type is accepted only when its element type also
        /// has an editor in the same viewOnly mode.
        /// </summary>
        public static void RegisterCollectionEditor(Func<Type, bool> editorSelector, Func<CanvasView, View, Type, object, IValueEditor> constructor, EditorValueClonerConstructor clonerConstructor)
        {
            EditorConstructors.Add( 
                    Tuple.Create(new EditorSelector((t, viewOnly) => 
                    {
                         if (!editorSelector(t))
                            return false;

                         // The element type is the array element for rank-1 arrays, otherwise the
                         // single generic argument. Types with zero or several generic arguments
                         // yield null and are rejected. For example, List<List<int>> passes the
                         // List<> test, and its element List<int> goes to HasEditor. That reaches
                         // this entry again with element int, which the int editor matches, so
                         // both levels are accepted.
                         var et = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType() : 
                            t.IsGenericType && t.GetGenericArguments().Length == 1 ? t.GetGenericArguments()[0] : null;

                         if (et == null)
                            return false;

                        return HasEditor(et, viewOnly);
                    }), 
                    clonerConstructor, 
                    new EditorConstructor((ctx) => constructor(ctx.Canvas, ctx.Parent, ctx.Type, ctx.Value))
                ));
        }

        /// <summary>
        /// Consults the registry only. A type served just by the serializable fallback in GetEditor
        /// gives false here, even though GetEditor would return an editor for it.
        /// </summary>
        public static bool HasEditor(Type type, bool viewOnly = false)
        {
            if (type == null)
                return false;

            foreach (var item in EditorConstructors)
            {
                if (item.Item1(type, viewOnly))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Stricter than the factory check alone, because every generic argument must also pass,
        /// recursively. Spread&lt;Spread&lt;T&gt;&gt; requires Spread&lt;T&gt; and then T to be
        /// serializable. A null type or null factory gives false. A non-generic type has no
        /// arguments, so All is true and only the factory check counts.
        /// </summary>
        public static bool CanSerialize(Type type, IVLFactory factory = null)
        {
            if (type == null || factory == null)
                return false;

            return
                VL.Core.Serialization.CanSerialize(factory, type) &&
                type.GenericTypeArguments.All(t => CanSerialize(t, factory));
        }
    }
}
