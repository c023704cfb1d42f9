/*
 * Base class for symbols that move data along links. It holds incoming and outgoing link arrays,
 * declares abstract source and sink types and patches, and may carry a type annotation.
 * ResolveReferences resolves that annotation into ResolveResult and AnnotatedType. CollectMessages
 * and GetUpdatedElement read ResolveResult later, so resolution has to run first whenever an
 * annotation is present. GetUpdatedElement writes the resolver's updated reference back into the
 * element, or clears the annotation when the subclass forbids one.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Core.Import;
using VL.Core.Utils;
using VL.Model;
using VL.Lang.Symbols;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Operations;
using System.ComponentModel.Design;

namespace VL.Lang.Symbols
{
    abstract class PatchedDataHubSymbol : PatchedNamedSymbol, IPatchedDataHubSymbol, ISymbolWithTypeAnnotation
    {
        /// <summary>
        /// Both arrays are internal so other code in the assembly can assign them. They start empty
        /// so Any and Length work before any links are wired.
        /// </summary>
        internal ImmutableArray<ILinkSymbol> FIncomingLinks = ImmutableArray<ILinkSymbol>.Empty;
        internal ImmutableArray<ILinkSymbol> FOutgoingLinks = ImmutableArray<ILinkSymbol>.Empty;

        public abstract PatchSymbol ContainingPatch { get; }

        public PatchedDataHubSymbol(PatchedCompoundSymbol parent, IDataHub dataHub) : base(parent, dataHub)
        {
            // This check runs only after the base constructor has already received dataHub.
            if (dataHub is null)
                throw new ArgumentNullException(nameof(dataHub));
        }

        internal override void ResolveReferences(Resolver resolver)
        {
            // Only ITypeSymbolReference annotations are resolved. With any other annotation,
            // ResolveResult and AnnotatedType keep their previous values.
            if (Element.TypeAnnotation is ITypeSymbolReference typeAnnotation)
            {
                ResolveResult = typeAnnotation.Resolve(resolver);
                AnnotatedType = ResolveResult.ResolvedSymbol;
            }

            base.ResolveReferences(resolver);
        }

        public new IDataHub Element => FElement as IDataHub;

        public new PatchedSymbol Parent => FParent;

        public override string Name => Element.Name;

        public virtual bool CanBeSink => true;

        public virtual bool CanBeSource => true;

        public ResolveResult<ITypeSymbol> ResolveResult { get; private set; }

        public virtual bool IsConnected => IncomingLinks.Any() || OutgoingLinks.Any();

        public virtual bool IsUserConnected
        {
            get
            {
                // Only PatchedLinkSymbol links count as user connections; other ILinkSymbol kinds
                // do not.
                if (IncomingLinks.Length > 0)
                {
                    if (IncomingLinks.OfType<PatchedLinkSymbol>().Any())
                        return true;
                }

                if (OutgoingLinks.Length > 0)
                {
                    if (OutgoingLinks.OfType<PatchedLinkSymbol>().Any())
                        return true;
                }

                return false;
            }
        }

        public abstract bool IsSynchronous { get; }

        public abstract CompileTimeValue Value { get; }

        public virtual CompileTimeValue DefaultValue => null;

        public ITypeSymbol AnnotatedType { get; internal set; }

        public abstract ITypeSymbol SourceType { get; }

        public abstract ITypeSymbol SinkType { get; }

        public string FragmentId { get; internal set; }

        public ImmutableArray<ILinkSymbol> IncomingLinks => FIncomingLinks;

        public ImmutableArray<ILinkSymbol> OutgoingLinks => FOutgoingLinks;

        public abstract PatchSymbol SourcePatch { get; }

        public abstract PatchSymbol SinkPatch { get; }

        internal override void CollectMessages(MessageCollectionContext context)
        {
            // Walks down an unused type. A concrete instance with a broken definition is reported;
            // otherwise the walk recurses into its type arguments, so the innermost broken types
            // get the messages. Unused types that are not concrete produce no message.
            void ReportTypeErrors(MessageCollectionContext b, ITypeSymbol type)
            {
                if (type.IsUnused)
                {
                    if (type is ConcreteTypeInstanceSymbol c)
                    {
                        if (c.Definition.IsUnused)
                        {
                            b.Report(NewMessage(Element, MessageSeverity.Error, $"The type definition {c.Definition} has errors."));
                        }
                        else
                        {
                            foreach (var t in c.Arguments)
                                ReportTypeErrors(b, t);
                        }
                    }
                    else if (type is IConcreteTypeSymbol)
                    {
                        b.Report(NewMessage(Element, MessageSeverity.Error, $"The type {type} has errors."));
                    }
                }
            }

            if (Element.TypeAnnotation != null)
            {
                // A failed resolution reports the resolver's own message, while a successful
                // resolution to an unused type descends into its parts.
                if (!ResolveResult.Success)
                {
                    context.Report(NewMessage(Element, MessageSeverity.Error, ResolveResult.ErrorMessage));
                }
                else if (ResolveResult.ResolvedSymbol.IsUnused)
                {
                    ReportTypeErrors(context, ResolveResult.ResolvedSymbol);
                }
            }

            base.CollectMessages(context);
        }

        internal override Model.Internal.Element GetUpdatedElement(BuildContext context)
        {
            // When the element is not a Model.Internal.DataHub, the cast gives null and null is
            // returned.
            var e = this.Element as Model.Internal.DataHub;
            if (e != null)
            {
                if (CanHaveTypeReference())
                {
                    if (this.ResolveResult.Success && this.Element.TypeAnnotation is Model.TypeReference typeReference)
                    {
                        // The annotation is replaced only if the resolver returns an updated
                        // TypeReference; otherwise it stays as it was.
                        var updated = context.Resolver.GetUpdatedReference(this.ResolveResult, typeReference) as Model.TypeReference;
                        if (updated != null)
                            e = e.WithTypeAnnotation(updated);
                    }
                }
                else
                {
                    e = e.WithTypeAnnotation(null);
                }
            }
            return e;
        }

        /// <summary>
        /// Subclasses return false to have any annotation removed on update.
        /// </summary>
        protected virtual bool CanHaveTypeReference() => true;

        /// <summary>
        /// The interface views replace a null patch with Dummy.PatchSymbol.
        /// </summary>
        IPatchSymbol IDataHubSymbol.SourcePatch => SourcePatch ?? Dummy.PatchSymbol;

        IPatchSymbol IDataHubSymbol.SinkPatch => SinkPatch ?? Dummy.PatchSymbol;
    }
}
