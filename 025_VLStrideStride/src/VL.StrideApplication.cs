/*
 * A stateless object type that the VL runtime sees as an internal node in the Stride category. It
 * also carries the factory, update and copy hooks that the runtime calls. Create stamps a
 * definition id onto the given node context and builds the instance with a fresh identity.
 * CreateDefault does the same from the current root context and guards against recursion with a
 * per-thread field. Update, the With hook and the Dispose path all return or keep the same
 * instance, since the type holds no fields to change or release.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Model;
using NameAttribute = VL.Core.CompilerServices.NameAttribute;
using SmellAttribute = VL.Core.Import.SmellAttribute;
using PinAttribute = VL.Core.Import.PinAttribute;

namespace _VL_Stride_.Stride
{
    [Serializable]
    [VL.AppServices.CompilerServices.Element(DocumentId = "DZTiJFhHydJQMleZQmJvQj", PersistentId = "GLGlNfsOnrZP7PwNthN41C", Name = "VL.StrideApplication")]
    [Name("VL.StrideApplication")]
    [Category("Stride")]
    [Smell(SymbolSmell.Internal)]
    public sealed class VL_StrideApplication_P : PatchedObject<VL_StrideApplication_P>, IDisposable
    {
        /// <summary>
        /// ThreadStatic gives each thread its own record of the instance it is building. While this
        /// is non-null, a nested CreateDefault call on that thread counts as recursive.
        /// </summary>
        [ThreadStatic]
        private static VL_StrideApplication_P __instanceBeingConstructed__;

        [CreateNew]
        [VL.AppServices.CompilerServices.Element(DocumentId = "DZTiJFhHydJQMleZQmJvQj", PersistentId = "PsdMxGwcQm2MOefWOg12UH", Name = "Create")]
        [ShowCategory(true)]
        [Smell(SymbolSmell.Internal)]
        [return: Pin(IsState = true)]
        public static VL_StrideApplication_P Create([Pin(Name = "Node Context", Visibility = PinVisibility.Hidden)] NodeContext Node_Context)
        {
            Node_Context = Node_Context.WithDefinitionId("DZTiJFhHydJQMleZQmJvQj", "GLGlNfsOnrZP7PwNthN41C");
            var instance = new VL_StrideApplication_P(Node_Context, PatchedObject.NewIdentity());
            return instance.__Create__(Node_Context);
        }

        [CreateDefault]
        [VL.AppServices.CompilerServices.Element(Name = "CreateDefault")]
        [ShowCategory(true)]
        [Smell(SymbolSmell.Internal)]
        [return: Pin(IsState = true)]
        public static VL_StrideApplication_P CreateDefault()
        {
            // A re-entrant call on the same thread hands off to the helper's recursion report
            // instead of building another instance, which would otherwise recurse without end.
            if (__instanceBeingConstructed__ is not null)
                return VL.AppServices.CompilationHelper.ReportRecursive<VL_StrideApplication_P>(__instanceBeingConstructed__);

            try
            {
                __instanceBeingConstructed__ = new VL_StrideApplication_P(
                    NodeContext.CurrentRoot.WithDefinitionId("DZTiJFhHydJQMleZQmJvQj", "GLGlNfsOnrZP7PwNthN41C"),
                    PatchedObject.NewIdentity());
                return __instanceBeingConstructed__.__CreateDefault__();
            }
            finally
            {
                // Clearing the field in finally means a constructor that throws cannot leave the
                // thread flagged as mid-construction, which would make every later CreateDefault
                // call look recursive.
                __instanceBeingConstructed__ = null;
            }
        }

        [VL.AppServices.CompilerServices.Element(DocumentId = "DZTiJFhHydJQMleZQmJvQj", PersistentId = "OU5IE3F3dAhLnLPf7MjlZn", Name = "Update")]
        [ShowCategory(true)]
        [Smell(SymbolSmell.Internal)]
        [return: Pin(IsState = true)]
        public VL_StrideApplication_P Update()
        {
            return this;
        }

        [Smell(SymbolSmell.Internal)]
        [return: Pin(IsState = true)]
        public VL_StrideApplication_P __Create__([Pin(Name = "Node Context", Visibility = PinVisibility.Hidden)] NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when too little stack remains, so deep
            // nesting fails early rather than with a stack overflow.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            return this;
        }

        [Smell(SymbolSmell.Internal)]
        [return: Pin(IsState = true)]
        public VL_StrideApplication_P __CreateDefault__()
        {
            return this;
        }

        public void Dispose()
        {
        }

        void IDisposable.Dispose()
        {
            // Runs the public Dispose inside a frame obtained from the app host; the frame is
            // disposed when the using block ends, even if Dispose throws.
            using (var frame = __GetAppHost__().MakeCurrentIfNone())
            {
                Dispose();
            }
        }

        public VL_StrideApplication_P()
        {
        }

        public VL_StrideApplication_P(NodeContext context, uint identity) : base(context, identity)
        {
        }

        public VL_StrideApplication_P(VL_StrideApplication_P other) : base((PatchedObject)other)
        {
        }

        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
        {
            // The incoming values are ignored because the type has no properties, so the result is
            // always this instance.
            return __WITH__();
        }

        internal VL_StrideApplication_P __WITH__()
        {
            return this;
        }

        protected override object __ReadProperty__(string key)
        {
            // With no properties, every key reads as null.
            return null;
        }
    }
}
