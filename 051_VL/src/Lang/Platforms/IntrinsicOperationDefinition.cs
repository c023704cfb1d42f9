/*
 * Specialises the intrinsic base for built-in operations. Every such definition applies only as an
 * operation node, is atomic and never inlined, and is neither static, virtual, abstract nor an
 * override. It has no region and no patch, and points to a shared dummy instead of a real
 * definition it implements.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Core;
using VL.Lang.Platforms.Roslyn;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms
{
    abstract class IntrinsicOperationDefinition : IntrinsicNodeDefinition, IOperationDefinitionSymbol
    {
        public IntrinsicOperationDefinition(
            ISymbolSource symbolSource,
            IPlatformTypes platformTypes,
            NameAndVersion name) 
            : base(symbolSource, platformTypes, name)
        {
        }

        /// <summary>
        /// Sealed, so no subclass can make an intrinsic operation apply as anything but an
        /// OperationNode.
        /// </summary>
        protected sealed override IEnumerable<ElementKind> GetApplicationKinds() => new[] { ElementKind.OperationNode };

        /// <summary>
        /// Returns a shared dummy rather than null.
        /// </summary>
        public IOperationDefinitionSymbol ImplementationOf => Dummy.OperationDefinitionSymbol;
        public bool IsAbstract => false;
        /// <summary>
        /// Uses ordinal string equality on the name part: "Update" makes this the default fragment,
        /// while "update" or "UpdateAll" do not; subclasses may override the rule.
        /// </summary>
        public virtual bool IsDefaultFragment => Name.NamePart == "Update";
        public sealed override bool IsAtomic => true;
        public bool IsOverride => false;
        public bool IsStatic => false;
        public bool IsTracingEnabled => false;
        public bool IsVirtual => false;
        public bool NeverInline => true;

        public IPatchSymbol GetPatch(PreCompilation compilation) => null;
        public sealed override IRegionDefinitionSymbol Region => null;
    }
}
