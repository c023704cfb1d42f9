/*
 * Tracks, while a patch is compiled into CCI method bodies, which storage slot each symbol is
 * bound to and which statements have been emitted into the current block. A root Scope is built
 * per document. Push derives either a method scope, with its own ExpressionBuilder and local-name
 * counter, or a nested block scope that reuses the enclosing method, and Pop returns to the
 * parent. Bindings live in a per-scope dictionary that is copied or shared from the parent at push
 * time, so lookups never walk the chain. Binding a traced data hub to a local also records a
 * PatchLocation on that local, linking it back to the hub.
 */
using System.Collections.Generic;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using Microsoft.Cci.Immutable;
using System;

using VL.Lang.Symbols;
using static VL.Model.InterlockedHelper;
using VL.Core;

namespace VL.Lang.Platforms.CIL.Cci
{
    /// <summary>
    /// Zero-length source location that carries tracing ids instead of text positions. The
    /// top-level definition's TracingId becomes the line and the symbol's TracingId becomes the
    /// column. Every End value equals its Start, and StartIndex is fixed at -1. Bind attaches one
    /// of these to each local that backs a traced data hub.
    /// </summary>
    sealed class PatchLocation : IPrimarySourceLocation
    {
        public PatchLocation(IPrimarySourceDocument document, IDefinitionSymbol definition, ISymbol symbol)
        {
            FDocument = document;
            Definition = definition;
            Symbol = symbol;
        }

        readonly IPrimarySourceDocument FDocument;
        public ISymbol Symbol { get;}
        public IDefinitionSymbol Definition { get; }
        public IDocument Document => FDocument;
        public int EndColumn => StartColumn;
        public int EndIndex => StartIndex;
        public int EndLine => StartLine;
        public int Length => 0;
        public IPrimarySourceDocument PrimarySourceDocument => FDocument;
        public int StartColumn => (int)Symbol.TracingId;
        public int StartLine => (int)Definition.TracingId;
        public string Source => Symbol.ToString();
        public ISourceDocument SourceDocument => FDocument;
        public int StartIndex => -1;

        public bool Contains(ISourceLocation location)
        {
            throw new NotImplementedException();
        }

        public int CopyTo(int offset, char[] destination, int destinationOffset, int length)
        {
            throw new NotImplementedException();
        }
    }

    internal class Scope
    {
        /// <summary>
        /// Root scope: it has no method and no ExpressionBuilder, and Block stays null.
        /// LocalCounter keeps its initial -1, so locals and statements can only be created in
        /// scopes pushed below it.
        /// </summary>
        public Scope(CilDocument document, NameProvider nameProvider, CilCompilation compilation)
        {
            Document = document;
            NameProvider = nameProvider;
            Compilation = compilation;
            Slots = new Dictionary<object, Slot>();
            NameTable = Host.NameTable;
        }

        // New child falls back to parents slots but write to its own slot dictionary
        // Push new block
        Scope(Scope outerScope, IMethodDefinition method, IOperationDefinitionSymbol operation, IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> parameterMap, IExpression nodeContext = null)
        {
            Document = outerScope.Document;
            NameProvider = outerScope.NameProvider;
            Compilation = outerScope.Compilation;
            OuterScope = outerScope;
            MethodDefinition = method;
            Block = new BlockStatement();
            ExpressionBuilder = new ExpressionBuilder(Host, method, operation, Compilation, Document.DocumentSymbols, parameterMap, NameProvider);
            ParameterMap = parameterMap;
            // Copies the parent bindings, so everything visible at push time stays visible while
            // new bindings here do not leak into the parent; bindings the parent adds later are
            // not seen here.
            Slots = new Dictionary<object, Slot>(outerScope.Slots);
            NameTable = Host.NameTable;
            // A method scope starts its own counter at 0, so local names restart per method and
            // nested block scopes draw their numbers from this counter.
            LocalCounter = 0;
            // Node context falls back from the argument to the parent's value, then to a default
            // value of the host's node context type, so a method scope never ends up with null
            // here.
            NodeContext = nodeContext ?? outerScope.NodeContext ?? ExpressionBuilder.GetDefaultValueExpression(Host.NodeContextType);
        }

        public readonly BlockStatement Block;
        public readonly NameProvider NameProvider;
        public readonly CilCompilation Compilation;
        public readonly ExpressionBuilder ExpressionBuilder;
        public readonly IMethodDefinition MethodDefinition;
        /// <summary>
        /// Set only by the block constructor; when true, Bind skips recording patch locations on
        /// locals.
        /// </summary>
        public readonly bool IsInline;

        Scope(Scope outerScope, bool shareSlots, bool isInline, IExpression nodeContext)
        {
            Document = outerScope.Document;
            NameProvider = outerScope.NameProvider;
            Compilation = outerScope.Compilation;
            OuterScope = outerScope;
            // MethodDefinition, ExpressionBuilder and ParameterMap are inherited, and LocalCounter
            // is left at -1, so locals created here belong to the enclosing method and take their
            // numbers from its counter.
            MethodDefinition = outerScope.MethodDefinition;
            Block = new BlockStatement();
            ExpressionBuilder = outerScope.ExpressionBuilder;
            ParameterMap = outerScope.ParameterMap;
            // With shareSlots this scope writes into the parent's dictionary, so its bindings
            // outlive Pop; otherwise the parent bindings are copied as in the method constructor.
            Slots = shareSlots ? outerScope.Slots : new Dictionary<object, Slot>(outerScope.Slots);
            IsInline = isInline;
            NameTable = Host.NameTable;
            // Unlike the method constructor there is no fallback here: a null nodeContext leaves
            // NodeContext null in this scope.
            NodeContext = nodeContext;
        }

        public CilDocument Document { get; }

        public IExpression NodeContext;

        public HostEnvironment Host => Compilation.CciHost;

        public PlatformType PlatformType => Host.PlatformType;

        public Scope Push(IMethodDefinition method, IOperationDefinitionSymbol operation, IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> parameterMap, IExpression nodeContext = null)
        {
            return new Scope(this, method, operation, parameterMap, nodeContext);
        }

        /// <summary>
        /// The location argument is not used; only the slot-sharing, inline and node-context
        /// choices reach the new scope.
        /// </summary>
        public Scope Push(ISymbol location, bool shareSlots, bool isInline, IExpression nodeContext)
        {
            return new Scope(this, shareSlots, isInline, nodeContext);
        }

        public Scope Push(bool shareSlots, IExpression nodeContext)
        {
            return new Scope(this, shareSlots, isInline: false, nodeContext: nodeContext);
        }

        /// <summary>
        /// Returns the parent without touching it; the popped scope's Block is not merged into the
        /// parent by this call.
        /// </summary>
        public Scope Pop()
        {
            return OuterScope;
        }

        ThisSlot thisSlot;
        /// <summary>
        /// Null when there is no method or the method is static. Otherwise the slot for the
        /// containing type's this is built on first access through CacheNoLock and kept in
        /// thisSlot.
        /// </summary>
        public ThisSlot ThisSlot => MethodDefinition == null || MethodDefinition.IsStatic ? null : CacheNoLock(ref thisSlot, () => new ThisSlot(Host, MethodDefinition.ContainingType));

        readonly Scope OuterScope;
        /// <summary>
        /// Keys are symbols, or Slot objects when GetArrayRedirectSlot binds a slot to its
        /// redirect.
        /// </summary>
        readonly Dictionary<object, Slot> Slots;
        readonly IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> ParameterMap;
        readonly INameTable NameTable; // Just to make the code terser

        public Slot Bind(object symbol, IExpression expression)
        {
            // Bound expressions go through the overload that can detect locals. Any other
            // expression is wrapped as an ExpressionSlot, which requires a mutable Expression,
            // otherwise the cast throws.
            var boundExpression = expression as IBoundExpression;
            if (boundExpression != null)
                return Bind(symbol, boundExpression);
            else
                return Bind(symbol, new ExpressionSlot(Host, (Expression)expression));
        }

        public Slot Bind(object symbol, IBoundExpression boundExpression)
        {
            // A bound reference to a local is rebound as a LocalSlot on the same definition, so
            // writes assign the local directly; other definitions stay expression slots.
            var local = boundExpression.Definition as ILocalDefinition;
            if (local != null)
                return Bind(symbol, new LocalSlot(Host, local));

            return Bind(symbol, new ExpressionSlot(Host, (Expression)boundExpression));
        }

        public Slot Bind(object symbol, Slot slot)
        {
            if (symbol == null)
                throw new ArgumentNullException(nameof(symbol));

            if (slot == null)
                throw new ArgumentNullException(nameof(slot));

            // Overwrites any earlier binding for the same key. In a copied dictionary this shadows
            // the parent's binding; in a shared one it replaces it for the parent as well.
            Slots[symbol] = slot;

            if (!IsInline)
            {
                var dataHub = symbol as IDataHubSymbol;
                // Only hubs with a positive TracingId are recorded. The location is appended
                // rather than set, so a local bound to several hubs keeps one location per hub.
                if (dataHub != null && dataHub.TracingId > 0)
                {
                    var local = GetLocal(slot);
                    if (local != null)
                    {
                        var location = new PatchLocation(Document, PatchAndDataflowHelpers.GetTopLevelDefinition(dataHub), dataHub);
                        if (local.Locations == null)
                            local.Locations = new List<ILocation>() { location };
                        else
                            local.Locations.Add(location);
                    }
                }
            }

            return slot;
        }

        /// <summary>
        /// Finds the LocalDefinition behind a LocalSlot, or behind an ExpressionSlot whose
        /// expression is a BoundExpression of a local; any other slot yields null and no location
        /// is recorded.
        /// </summary>
        LocalDefinition GetLocal(Slot slot) => (slot as LocalSlot)?.Local as LocalDefinition ?? ((slot as ExpressionSlot)?.Expression as BoundExpression)?.Definition as LocalDefinition;

        public bool IsBound(object symbol)
        {
            // Checks only this scope's dictionary, which already holds the parent bindings copied
            // at push time.
            return Slots.ContainsKey(symbol);
        }

        public Slot GetBackingSlot(IPadSymbol pad)
        {
            // We might be able to inline non-complex values
            if (pad.IsConstant)
            {
                // Constant pads of a compile-time constant type get a fresh, unbound
                // ExpressionSlot holding the literal value, so no local is needed; other constants
                // fall through to normal lookup.
                var type = Compilation.GetCciType(pad.Type);
                if (TypeHelper.IsCompileTimeConstantType(type))
                    return new ExpressionSlot(Host, ExpressionBuilder.GetValueExpression(pad.Value, type));
            }

            // Dive into overriden slot
            Slot s = null;
            // If the pad points to another slot symbol and that symbol is bound, its slot wins.
            // Otherwise the pad's own binding is used, and the result is null when neither is
            // bound.
            var ss = pad.Slot;
            if (ss != null)
                s = GetSlot(ss);

            return s ?? GetSlot(pad);
        }

        public Slot GetSlot(object symbol)
        {
            if (Slots.TryGetValue(symbol, out Slot slot))
                return slot;
            return null;
        }

        public void Forward(IDataHubSymbol hub, IDataHubSymbol toHub, IPatchCompiler compiler)
        {
            // toHub must already be bound, because the overload below reads the slot's Type
            // immediately.
            var valueSlot = GetSlot(toHub);
            Forward(hub, valueSlot, compiler);
        }

        public Slot Forward(IDataHubSymbol hub, Slot toSlot, IPatchCompiler compiler)
        {
            var sourceType = Compilation.GetCciType(hub.SinkType);
            // When the target slot cannot be assigned from the hub's sink type, a new local of the
            // sink type is declared, filled from the target, and bound in place of the target.
            if (!Helpers.TypesAreAssignmentCompatible(toSlot.Type, sourceType))
            {
                // We need a copy that is of the same type
                var copySlot = CreateLocalSlot(hub.Name, sourceType);
                copySlot.WriteToBlock(this, toSlot, compiler);
                toSlot = copySlot;
            }
            return Bind(hub, toSlot);
        }

        public Slot EnsureSlot(IDataHubSymbol hub, ITypeSymbol type, bool writeable, IPatchCompiler compiler, Func<IExpression> valueFactory = null)
        {
            var s = GetSlot(hub);
            if (s != null)
            {
                // An existing binding is reused unless the caller needs to write and the slot is
                // read-only, such as a readonly or constant field; in that case a new local
                // shadows it in this scope.
                if (!writeable || !s.IsReadOnly)
                    return s;
            }

            // We can't use the slot as it is readonly or doesn't exist, so we create our own, shadowing the old one
            s = CreateLocalSlot(hub.Name, type);

            // We shouldn't use Forward here
            Bind(hub, s);

            // The factory runs only when a new local was just created, so an existing slot is
            // never rewritten here.
            if (valueFactory != null)
                s.WriteToBlock(this, valueFactory(), compiler);
            return s;
        }

        public Slot EnsureSlotAndWrite(IDataHubSymbol hub, ITypeSymbol type, IExpression value, IPatchCompiler compiler)
        {
            // Passing writeable as true guarantees a slot that is not read-only before the
            // unconditional write.
            var s = EnsureSlot(hub, type, true, compiler);
            s.WriteToBlock(this, value, compiler);
            return s;
        }

        public Slot EnsureSlotAndCache(IDataHubSymbol hub, Expression value, IPatchCompiler compiler)
        {
            var s = GetSlot(hub);
            if (s != null)
            {
                // An already bound slot receives the value as a write statement. Without a
                // binding, the expression itself becomes the slot, so later reads repeat the
                // expression instead of loading a local.
                s.WriteToBlock(this, value, compiler);
            }
            else
            {
                s = new ExpressionSlot(Host, value);
                Bind(hub, s);
            }
            return s;
        }

        public LocalSlot CreateLocalSlot(string name, ITypeReference type)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));

            // Locals belong to a method, so this throws in the root scope.
            if (MethodDefinition == null)
                throw new InvalidOperationException();

            var local = CreateLocal(name, type);
            return new LocalSlot(Host, local);
        }

        public LocalDefinition CreateLocal(string name, ITypeReference type)
        {
            // Blank names become "_", and the per-method counter is appended to keep names unique:
            // with the counter at 2, "x" becomes "x2" and a following blank name becomes "_3".
            if (string.IsNullOrWhiteSpace(name))
                name = "_";

            return new LocalDefinition()
            {
                MethodDefinition = MethodDefinition,
                Name = NameTable.GetNameFor(name + IncreaseAndReturnLocalCounter()),
                Type = type,
            };
        }

        /// <summary>
        /// -1 marks a scope without its own counter; only method scopes set it to 0.
        /// </summary>
        int LocalCounter = -1;
        int IncreaseAndReturnLocalCounter()
        {
            // Post-increment returns the current value and then advances it. Block scopes walk up
            // to the nearest method scope, so this must be reached from within a method scope.
            if (LocalCounter >= 0)
                return LocalCounter++;
            return OuterScope.IncreaseAndReturnLocalCounter();
        }

        public LocalSlot CreateLocalSlot(string name, ITypeSymbol type)
        {
            // ParameterMap maps the symbol's type parameters to the method's generic parameters
            // when resolving the CCI type.
            return CreateLocalSlot(name, Compilation.GetCciType(type, ParameterMap));
        }

        public Slot CreateLocalSlotAndBind(IDataHubSymbol hub, ITypeSymbol type)
        {
            // Use the hubs name - while we do allow slots not to be named this is the only place where we define local slots so all far the compiler should make sure its set
            var localSlot = CreateLocalSlot(hub.Name, type);
            return Bind(hub, localSlot);
        }

        public Slot CreateLocalSlotAndBind(ISlotSymbol slot)
        {
            // Slot symbols are bound with themselves as the key, and are named and typed after
            // their own declaration.
            var localSlot = CreateLocalSlot(slot.Name, slot.Type);
            return Bind(slot, localSlot);
        }
    }
}
