using Stride.Core.Mathematics;
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using VL.Core;
using VL.Lib.Animation;
using VL.Lib.Collections;
using VL.Lang;
using VL.Lib.Basics.Resources;
using System.Reactive.Disposables;
using VL.Lang.PublicAPI;
using VL.Core.CompilerServices;
using VL.Lib.Graphics.Drawing;
using VL.Skia;
using SkiaSharp;
using VL.Lib.IO.Notifications;
using VL.Core.Viewer;
using VL.PatchEditor.Utils;
using VL.Lib.Graphics;
using VL.UI.Core;

namespace VL.UI
{
    /// <summary>
    /// Non-generic viewer that hands back the view for a value through the out parameter. It must
    /// be disposed.
    /// </summary>
    public interface IElementViewer : IDisposable
    {
        void Update(object value, ViewerContext context, out IWidgetView widget);
    }

    /// <summary>
    /// Contravariant in T, so a viewer for a base type can stand in for a viewer of a derived type.
    /// </summary>
    public interface IElementViewer<in T>
    {
        void Update(T value, ViewerContext context, out IWidgetView widget);
    }

    public interface IValueViewer : IDisposable
    {
        void ReportChildren(object value, ViewerContext context);
        void Update(object value, ViewerContext context, out IWidget widget);
    }

    /// <summary>
    /// Contravariant in T like IElementViewer&lt;T&gt;. ReportChildren still takes an untyped
    /// object.
    /// </summary>
    public interface IValueViewer<in T>
    {
        void ReportChildren(object value, ViewerContext context);
        void Update(T value, ViewerContext context, out IWidget widget);
    }

    /// <summary>
    /// Widget model. Each CreateView call produces a view bound to it.
    /// </summary>
    public interface IWidget : IVLObject
    {
        IWidgetView CreateView();
    }

    /// <summary>
    /// A view goes through Measure, then Layout. Update may run at any time.
    /// </summary>
    public interface IWidgetView
    {
        /// <summary>
        /// The model is returned through an out parameter, matching the viewer Update signatures.
        /// </summary>
        void Model(out IWidget model);

        void SetModel(IWidget value);

        // Step 1: Measures each widget so that we know the exact wanted size for every node in tree.
        // - Widgets call Measure on their children. A child might respond with a smaller size than what was given (minSize) but never larger than maxSize.
        void Measure(Vector2 minSize, Vector2 maxSize, out Vector2 size);

        // Step 2: Lays out each widget (positions them according to size, parent and sibling widgets)
        // - Based on their size each widget positions their children.
        // - =>  Widgets must not change their size during Layout
        void Layout(RectangleF bounds);

        /// <summary> Update at any time the view on the given UI model. Dirty state is checked on additional model instances</summary>
        void Update(out ILayer layer);
    }
}
