/*
 * Declares small helper types nested in the canvas view. It holds an alignment enum and a class
 * that bundles an element to be snapped with its offset to the mouse and its alignment choices. It
 * also holds a delegate that maps a type reference to a new one and can rewrite a compile-time
 * value through its ref parameter.
 */
#nullable enable
using System.Collections.Concurrent;
using System.Drawing;
using System.IO.Compression;
using System.Numerics;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Collections;


using Stride.Core.Mathematics;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Diagnostics;
using VL.Core.Import;
using VL.Core.Reactive;
using VL.Core.Utils;
using VL.Core.Viewer;
using VL.HDE.PatchEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.Platforms;
using VL.Lang.Symbols;
using VL.Lib.Basics.Imaging;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;
using VL.Lib.IO;
using VL.Lib.Mathematics;
using VL.Lib.Reactive;
using VL.Model;
using VL.UI.Core;
using WeifenLuo.WinFormsUI.Docking;


namespace VL.Lang.View
{
    internal partial class CanvasView : CompoundView, ISelectionProvider
    {

        #region MouseHandler      
        public enum HorizontalAlignment
        {
            Left,
            Right,
            Center,
        }

        private class SnapToBeAligned
        {
            /// <summary>
            /// Typed as object, so any kind of element can be held here.
            /// </summary>
            public object ToBeAlignedElement;
            /// <summary>
            /// Stored as an offset relative to the pointer, not as an absolute position.
            /// </summary>
            public PointF OffsetToMouse;
            public HorizontalAlignment HorizontalAlignment;
            public bool DoVerticalAlignment;
        }
        #endregion

        /// <summary>
        /// Returns the resulting type reference, and may replace the caller's value in place
        /// through the ref parameter.
        /// </summary>
        private delegate TypeReference TypeReferenceAndValueTweaker(TypeReference typeReference, ref CompileTimeValue value);
    }
}
