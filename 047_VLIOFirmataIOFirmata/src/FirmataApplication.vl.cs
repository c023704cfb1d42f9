/*
 * An empty VL patch type that holds no state: Create, CreateDefault, Update and __With__ all hand
 * back an instance without changing anything. Create tags the node context with this definition's
 * ids before constructing. CreateDefault uses a thread-static slot to catch a default of this type
 * being requested while one is already being built on the same thread. Dispose does no work of its
 * own; the IDisposable path only sets up the app host scope around it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using VL.Lib.Basics.Resources;
using VL.Core;
using VL.Core.Diagnostics;
using VL.Core.CompilerServices;
using VL.Lib.Animation;
using VL.Lib.Basics.Imaging;
using VL.Lib.Collections;
using VL.Lib.Control;
using VL.Lib.IO;
using VL.Lib.Mathematics;
using VL.Lib.Reactive;
using VL.Lib.Text;

namespace _VL_IO_Firmata_.IO.Firmata
{
    #pragma warning disable 168,219

    [VL.Core.Import.Category("IO.Firmata")]
    [VL.Core.CompilerServices.Name("VL.IO.FirmataApplication")]
    [VL.Core.Import.Smell(VL.Core.SymbolSmell.Internal)]
    [VL.AppServices.CompilerServices.Element(DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "C2NZZq7l5iaTTzuRNQ60Di", Name = "VL.IO.FirmataApplication")]
    [Serializable]
    public sealed class VL_IO_FirmataApplication_P : VL.Core.PatchedObject<VL_IO_FirmataApplication_P>, System.IDisposable
    {
        /// <summary>
        /// Non-null only while CreateDefault is building an instance on this thread, so a nested
        /// CreateDefault call sees it and reports recursion instead of constructing again.
        /// </summary>
        [ThreadStatic]
        static VL_IO_FirmataApplication_P __instanceBeingConstructed__;

        [VL.Core.CompilerServices.CreateNew()]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [VL.Core.Import.Smell(VL.Core.SymbolSmell.Internal)]
        [VL.AppServices.CompilerServices.Element(DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "SPdEjZcRoHjPhutPLx97ZZ", Name = "Create")]
        [return: VL.Core.Import.Pin(IsState = true)]
        public static VL_IO_FirmataApplication_P Create([VL.Core.Import.Pin(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
        {
            // Stamps the incoming context with the same document and persistent ids as the class
            // attribute, so the instance is bound to this definition rather than the caller's.
            Node_Context = Node_Context.WithDefinitionId("VP7aKTwG3SbLh5H5AzSmkc", "C2NZZq7l5iaTTzuRNQ60Di");
            var instance = new VL_IO_FirmataApplication_P(Node_Context, NewIdentity());
            return instance.__Create__(Node_Context);
        }

        [VL.Core.CompilerServices.CreateDefault()]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [VL.Core.Import.Smell(VL.Core.SymbolSmell.Internal)]
        [VL.AppServices.CompilerServices.Element(Name = "CreateDefault")]
        [return: VL.Core.Import.Pin(IsState = true)]
        public static VL_IO_FirmataApplication_P CreateDefault()
        {
            var __c__ = __instanceBeingConstructed__;
            // A set slot means this call came from inside an ongoing default construction on the
            // same thread; ReportRecursive handles it instead of recursing further.
            if (!(__c__ is null))
                return VL.AppServices.CompilationHelper.ReportRecursive<VL_IO_FirmataApplication_P>(__c__);
            try
            {
                // No context is passed in here, so the current root context is used, with this
                // definition's ids added.
                return (__instanceBeingConstructed__ = new VL_IO_FirmataApplication_P(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("VP7aKTwG3SbLh5H5AzSmkc", "C2NZZq7l5iaTTzuRNQ60Di"), NewIdentity())).__CreateDefault__();
            }
            finally
            {
                // Cleared in finally so that an exception during construction does not leave the
                // slot set, which would make every later call on this thread look recursive.
                __instanceBeingConstructed__ = null;
            }
        }

        [VL.Core.CompilerServices.ShowCategory(true)]
        [VL.Core.Import.Smell(VL.Core.SymbolSmell.Internal)]
        [VL.AppServices.CompilerServices.Element(DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "NzYaZkoONmWQMuvvgwwdJj", Name = "Update")]
        [return: VL.Core.Import.Pin(IsState = true)]
        public VL_IO_FirmataApplication_P Update()
        {
            // No inputs or state, so an update has nothing to compute and returns the same
            // instance.
            return this;
        }



        [VL.Core.Import.Smell(VL.Core.SymbolSmell.Internal)]
        [return: VL.Core.Import.Pin(IsState = true)]
        public VL_IO_FirmataApplication_P __Create__([VL.Core.Import.Pin(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when the stack is nearly exhausted,
            // stopping deep nested creation before a hard stack overflow.
            RuntimeHelpers.EnsureSufficientExecutionStack();

            return this;
        }

        [VL.Core.Import.Smell(VL.Core.SymbolSmell.Internal)]
        [return: VL.Core.Import.Pin(IsState = true)]
        public VL_IO_FirmataApplication_P __CreateDefault__()
        {
            return this;
        }

        public void Dispose()
        {
        }

        void System.IDisposable.Dispose()
        {
            // Makes this object's app host current only if none already is, for the duration of
            // the public Dispose call.
            using (var _ = __GetAppHost__().MakeCurrentIfNone())
                Dispose();
        }


        // Constructors
        public VL_IO_FirmataApplication_P() { }

        public VL_IO_FirmataApplication_P(VL.Core.NodeContext context, UInt32 identity)
            : base(context, identity)
        {
        }

        // Copy Constructor
        public VL_IO_FirmataApplication_P(VL_IO_FirmataApplication_P other)
            : base(other)
        {
        }

        /// <summary>
        /// The values dictionary is ignored because the type has no properties to replace; the
        /// result is this same instance.
        /// </summary>
        protected override VL.Core.IVLObject __With__(IReadOnlyDictionary<string, object> values)
        {
            return __WITH__();
        }

        internal VL_IO_FirmataApplication_P __WITH__()
        {
            return this;
        }

        protected override object __ReadProperty__(string key)
        {
            // With no properties, every key reads as null.
            return null;
        }
    }
    #pragma warning restore 168, 219
}
