/*
 * Turns language symbols into readable text such as info strings and tooltips. A visitor factory
 * dispatches on the symbol's kind to create a matching renderer, then hands it the symbol and
 * scope. A second visitor, InfoStringBuilder, dispatches again to pick a default SymbolRendering
 * preset for that kind, unless the caller passes one. Renderers append into one shared
 * StringBuilder. They recurse into related symbols (containing types, element types, type
 * arguments, constraints, pins) through the AppendToRendering extension, which creates a fresh
 * renderer for each nested symbol in the same scope. Options are changed through the With...
 * methods, and the code always passes the returned rendering on.
 */
extern alias Ix;
using static Ix::System.Linq.EnumerableEx;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using VL.Model;
using VL.UI.Core;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Builds the text in a fixed order: containing type, then short array or delegate form (either
    /// ends early), then the name with any needed parent qualification, the parameter count and the
    /// type arguments.
    /// </summary>
    internal sealed class ConcreteTypeRenderer : CategorizableSymbolRenderer
    {
        public new IConcreteTypeSymbol Symbol => base.Symbol as IConcreteTypeSymbol;

        public override void AppendToRendering(SymbolRendering r, StringBuilder b)
        {
            // Nested types get their containing type and a dot first, for example "Outer.Inner".
            // This prefix comes before the array and delegate checks, so it appears in those forms
            // too.
            if (Symbol.IsBoundToType)
            {
                Symbol.ContainingType.AppendToRendering(r, b, Scope);
                b.Append(".");
            }

            // A short array renders only its element type in brackets, e.g. "[Float32]", and
            // returns, so parameter count and specializations are never added to arrays.
            if (r.ShortArrays && Symbol.IsArray())
            {
                b.Append("[");
                Symbol
                    .GetElementType()
                    .AppendToRendering(r, b, Scope);
                b.Append("]");
                return;
            }

            // Delegates are shown as their input and output type lists, "(inputs) -> (outputs)",
            // and also return before any name is written.
            if (Symbol.IsDelegate())
            {
                b.Append("(");
                AppendCommaSeperatedList(r, b, Symbol.GetDelegateInputTypes());
                b.Append(") -> (");
                AppendCommaSeperatedList(r, b, Symbol.GetDelegateOutputTypes());
                b.Append(")");
                return;
            }

            // Kept separate from r so that forcing full parent names affects only this type's own
            // name; the parameter count, the specialization check and the type argument list below
            // still use the original r.
            var rendering = r;

            // if there exists a type declaration in a parent scope that has the same name as this symbol then include parents
            if (r.ToBeIncludedParents == -1 && Scope != null)
            {
                // Compares against the generic definition so that an instantiation such as a type
                // with concrete arguments still matches the declaration found in a layer.
                var definition = Symbol.UninstantiateAndUnspecialize();
                foreach (var layer in Scope.Layers)
                {
                    // Memoize caches the lookup, because it is enumerated once by Any and possibly
                    // again by Many.
                    var symbols = layer.GetSymbols<IConcreteTypeSymbol>(Symbol.Name.NamePart).Memoize();
                    var existsInParentScope = symbols.Any(a => object.Equals(a.ResolvedSymbol, definition));

                    if (existsInParentScope)
                    {
                        // Parents are forced when the layer is extended, or when more than one
                        // candidate has the same full name and the same parameter count. For
                        // example, two declarations of a one-parameter type with equal names are
                        // ambiguous, so all parents (int.MaxValue) are included.
                        if (layer.IsExtended || symbols.Many(i => i.ResolvedSymbol.Name == Symbol.Name && i.ResolvedSymbol.Parameters.Length == definition.Parameters.Length))
                        {
                            rendering = rendering.WithToToBeIncludedParents(int.MaxValue);
                        }
                        // The first layer that contains the definition decides; later layers are
                        // never examined, even when nothing was changed.
                        break;
                    }
                }
            }

            base.AppendToRendering(rendering, b);

            // Adds a backtick and the parameter count, so a type with two parameters renders as
            // "Name`2".
            if (r.IncludeParameterCount && Symbol.IsGeneric)
            {
                b.Append("`");
                b.Append(Symbol.Parameters.Length);
            }

            if (r.IncludeSpezalizations)
            {
                // The check keeps non-specialized types from getting empty "<>".
                if (Symbol.Arguments.Length > 0)
                {
                    b.Append("<");
                    AppendCommaSeperatedList(r, b, Symbol.Arguments);
                    b.Append(">");
                }
            }
        }
    }

    /// <summary>
    /// Has three forms: the bare name when there are no constraints or constraints are hidden, a
    /// multi-line "which" list, and a compact inline form.
    /// </summary>
    internal sealed class TypeParameterRenderer : CategorizableSymbolRenderer
    {
        public new ITypeParameterSymbol Symbol => base.Symbol as ITypeParameterSymbol;

        public override void AppendToRendering(SymbolRendering r, StringBuilder b)
        {
            var name = Symbol.Name;
            var constraints = Symbol.TypeConstraints;

            if (constraints.Length == 0)
            {
                b.Append(name);
                return;
            }

            if (r.ShowParameterConstraints)
            {
                // The long form puts each constraint on its own indented line as "shall be a X".
                // Only constraints whose source is this parameter are expected; any other kind
                // throws.
                if (r.DoNotAbbreviateSingleConstraintTypeParams)
                {
                    b.Append(name);
                    b.AppendLine(" which");

                    foreach (var c in constraints)
                    {
                        b.Append("  ");
                        if (c.SourceType == Symbol)
                        {
                            c.SinkType.AppendWithPreFix(r, b, Scope, "shall be a ");
                        }
                        else
                        {
                            throw new Exception($"unexcepted type constraint: {c.SourceType} :> {name}");
                        }
                        b.AppendLine();
                    }
                }
                else
                {
                    // Explicit parameters and parameters that depend on themselves print "T: " and
                    // then switch off constraint display. When a constraint mentions T again, it
                    // renders as the bare name instead of expanding without end.
                    var depends = Symbol.TypeParameterDependsOnItself();

                    if (Symbol.IsExplicit || depends)
                    {
                        r = r.WithShowParameterConstraints(false);

                        b.Append(name);
                        b.Append(": ");
                    }
                    else if (constraints.Length == 1)
                    {
                        b.Append("a ");
                    }

                    int index = 0;
                    foreach (var constraint in constraints)
                    {
                        if (index++ > 0)
                        {
                            b.Append(" & ");
                        }

                        // A constraint that points back at this parameter as its sink is not
                        // allowed here and throws.
                        if (constraint.SinkType == Symbol)
                        {
                            throw new Exception($"unexcepted type constraint: {constraint.SourceType} :> {name}");
                        }
                        constraint.SinkType.AppendToRendering(r, b, Scope);
                    }
                }
            }
            else
                b.Append(name);
        }
    }

    /// <summary>
    /// The factory also uses this for process and operation definitions. It writes the name, the
    /// optional `count and type arguments, and then the visible pins.
    /// </summary>
    internal sealed class NodeDefinitionRenderer : CategorizableSymbolRenderer
    {
        public new INodeDefinitionSymbol Symbol => base.Symbol as INodeDefinitionSymbol;

        public override void AppendToRendering(SymbolRendering r, StringBuilder b)
        {
            base.AppendToRendering(r, b);

            if (r.IncludeParameterCount && Symbol.IsGeneric)
            {
                b.Append("`");
                b.Append(Symbol.TypeParameters.Length);
            }

            if (r.IncludeNodeSpezalizations)
            {
                if (Symbol.TypeArguments.Any())
                {
                    b.Append("<");
                    AppendCommaSeperatedList(r, b, Symbol.TypeArguments);
                    b.Append(">");
                }
            }

            if (r.IncludePins)
            {
                // Hidden pins are left out. The "In:" and "Out:" lines are written only when at
                // least one visible pin of that direction exists, each on a new indented line.
                var inputs = Symbol.Inputs.Where(p => p.Visibility != PinVisibility.Hidden);
                if (inputs.Any())
                {
                    b.AppendLine();
                    b.Append("    In: ");
                    AppendCommaSeperatedList(r, b, inputs);
                }

                var outputs = Symbol.Outputs.Where(p => p.Visibility != PinVisibility.Hidden);
                if (outputs.Any())
                {
                    b.AppendLine();
                    b.Append("    Out: ");
                    AppendCommaSeperatedList(r, b, outputs);
                }
            }
        }
    }

    internal sealed class PinDefinitionRenderer : NamedSymbolRenderer
    {
        public new IPinDefinitionSymbol Symbol => base.Symbol as IPinDefinitionSymbol;

        public override void AppendToRendering(SymbolRendering r, StringBuilder b)
        {
            base.AppendToRendering(r, b);

            // The type is rendered through GetInfoString with its own preset for its kind, not
            // with r, so a pin's options never reach its type.
            if (Symbol.Type != null)
                b.Append($": {Symbol.Type.GetInfoString(Scope)}");

            AppendLayer(b);
        }
    }

    internal sealed class PinRenderer : NamedSymbolRenderer
    {
        public new IPinSymbol Symbol => base.Symbol as IPinSymbol;

        public override void AppendToRendering(SymbolRendering r, StringBuilder b)
        {
            base.AppendToRendering(r, b);

            if (Symbol.Type != null)
                b.Append($": {Symbol.Type.GetInfoString(Scope)}");

            // Unlike the other renderers, this one passes the pin's parent to AppendLayer.
            AppendLayer(b, Symbol.Parent);
        }
    }

    internal sealed class ControlPointRenderer : NamedSymbolRenderer
    {
        public new IControlPointSymbol Symbol => base.Symbol as IControlPointSymbol;

        public override void AppendToRendering(SymbolRendering r, StringBuilder b)
        {
            base.AppendToRendering(r, b);

            // Tests the whole builder, which GetInfoString starts empty, so no colon is written
            // when the name produced nothing.
            if (b.Length > 0)
            {
                b.Append(": ");
            }

            // The rendering decides whether the sink or the source type is shown. A missing type
            // is written literally as "null".
            var type = r.SelectPart(Symbol.SinkType, Symbol.SourceType);

            if (type != null)
                b.Append(type.GetInfoString(Scope));
            else
                b.Append("null");

            AppendLayer(b);
        }
    }

    internal sealed class PadRenderer : NamedSymbolRenderer
    {
        public new IPadSymbol Symbol => base.Symbol as IPadSymbol;

        public override void AppendToRendering(SymbolRendering r, StringBuilder b)
        {
            base.AppendToRendering(r, b);

            if (Symbol.Type != null)
                b.Append($": {Symbol.Type.GetInfoString(Scope)}");

            AppendLayer(b);
        }
    }

    internal sealed class FieldDefinitionRenderer : NamedSymbolRenderer
    {
        public new IFieldDefinitionSymbol Symbol => base.Symbol as IFieldDefinitionSymbol;
    }

    /// <summary>
    /// Renders a node through its definition with the parameter count switched off, and falls back
    /// to the node's own name when it has no definition. Depending on a setting, it adds the source
    /// file name.
    /// </summary>
    internal sealed class NodeRenderer : SymbolRenderer
    {
        public new INodeSymbol Symbol => base.Symbol as INodeSymbol;

        public override void AppendToRendering(SymbolRendering r, StringBuilder b)
        {
            var n = Symbol.NodeDefinition;

            if (n != null)
            {
                r = r.WithIncludeParameterCount(false);
                n.AppendToRendering(r, b, Scope);
            }
            else
            {
                b.Append(Symbol.Name);
            }

            AppendLayer(b);

            if (SettingsManager.Settings.TooltipShowSymbolSource.Value && n?.FilePath is not null)
            {
                // Only the file name is shown, never the directory part of the path.
                var fileName = System.IO.Path.GetFileName(n.FilePath);
                if (fileName is not null)
                {
                    b.Append($" - {fileName}");
                }
            }
        }
    }

    internal class LinkSymbolRenderer : SymbolRenderer
    {
        public new ILinkSymbol Symbol => base.Symbol as ILinkSymbol;

        /// <summary>
        /// Writes the data source and the data sink on two lines, separated by CRLF.
        /// </summary>
        public override void AppendToRendering(SymbolRendering r, StringBuilder b)
        {
            b.Append(Symbol.DataSource);
            b.Append("\r\n");
            b.Append(Symbol.DataSink);
            AppendLayer(b);
        }
    }

    public static class SymbolRenderingExtensions
    {
        /// <summary>
        /// Each Visit returns a new renderer, so renderers are never shared between symbols.
        /// Canvases get the plain SymbolRenderer, and slots and patches get NamedSymbolRenderer.
        /// </summary>
        sealed class SymbolRendererFactory : ISymbolVisitor<SymbolRenderer>
        {
            public PreCompilation Compilation { get; }

            public SymbolRendererFactory(PreCompilation compilation) => Compilation = compilation;

            public SymbolRenderer Visit(PreCompilation compilation)
            {
                return new CompilationRenderer();
            }

            public SymbolRenderer Visit(DocSymbols document)
            {
                return new DocumentRenderer();
            }

            public SymbolRenderer Visit(Category category)
            {
                return new CategoryRenderer();
            }

            public SymbolRenderer Visit(ICanvasSymbol canvas)
            {
                return new SymbolRenderer();
            }

            public SymbolRenderer Visit(IDependencySymbol dependency)
            {
                return new DependencyRenderer();
            }

            public SymbolRenderer Visit(IConcreteTypeSymbol type)
            {
                return new ConcreteTypeRenderer();
            }

            public SymbolRenderer Visit(INodeDefinitionSymbol node)
            {
                return new NodeDefinitionRenderer();
            }

            public SymbolRenderer Visit(IProcessDefinitionSymbol process)
            {
                return new NodeDefinitionRenderer();
            }

            public SymbolRenderer Visit(IFieldDefinitionSymbol field)
            {
                return new FieldDefinitionRenderer();
            }

            public SymbolRenderer Visit(IOperationDefinitionSymbol operation)
            {
                return new NodeDefinitionRenderer();
            }

            public SymbolRenderer Visit(ITypeParameterSymbol type)
            {
                return new TypeParameterRenderer();
            }

            public SymbolRenderer Visit(IPinDefinitionSymbol pin)
            {
                return new PinDefinitionRenderer();
            }

            public SymbolRenderer Visit(IControlPointSymbol controlPoint)
            {
                return new ControlPointRenderer();
            }

            public SymbolRenderer Visit(ISlotSymbol slot)
            {
                return new NamedSymbolRenderer();
            }

            public SymbolRenderer Visit(IPatchSymbol patch)
            {
                return new NamedSymbolRenderer();
            }

            public SymbolRenderer Visit(ILinkSymbol link)
            {
                return new LinkSymbolRenderer();
            }

            public SymbolRenderer Visit(INodeSymbol node)
            {
                return new NodeRenderer();
            }

            public SymbolRenderer Visit(IPinSymbol pin)
            {
                return new PinRenderer();
            }

            public SymbolRenderer Visit(IPadSymbol pad)
            {
                return new PadRenderer();
            }
        }

        /// <summary>
        /// Symbol and Scope are set after construction, so renderers can use them only inside
        /// AppendToRendering. A null result from dispatch falls back to the plain SymbolRenderer.
        /// The scope's Compilation is read here, so the scope must not be null.
        /// </summary>
        static SymbolRenderer CreateSymbolRenderer(this ISymbol symbol, Scope scope)
        {
            var visitor = new SymbolRendererFactory(scope.Compilation);
            var renderer = symbol.Dispatch(visitor) ?? new SymbolRenderer();
            renderer.Symbol = symbol;
            renderer.Scope = scope;
            return renderer;
        }

        public static string GetInfoString(this ISymbol symbol, SymbolRendering? rendering = null)
        {
            // The scope is found in this order: the current scope, then the default scope of the
            // symbol's document (the symbol itself if it is one, otherwise its nearest ancestor).
            // If this gives null, the overload below falls back to Scope.Empty.
            var scope = Scope.Current ?? (symbol as DocSymbols ?? symbol.GetAncestor<DocSymbols>())?.DefaultScope;
            return GetInfoString(symbol, scope, rendering);
        }

        public static string GetInfoString(this ISymbol symbol, Scope scope, SymbolRendering? rendering = null)
        {
            // The symbol is dispatched twice: once inside CreateSymbolRenderer to choose the
            // renderer, and once here to choose the default rendering and run it.
            var visitor = new InfoStringBuilder(CreateSymbolRenderer(symbol, scope ?? Scope.Current ?? Scope.Empty), rendering);
            return symbol.Dispatch(visitor);
        }

        /// <summary>
        /// Picks a preset per kind: full name for categories, ConcreteTypeRendering for concrete
        /// types, ParameterRendering for type parameters, and DefaultRendering for the rest. A
        /// rendering passed by the caller overrides every preset. Each call creates a new instance,
        /// so its builder always starts empty.
        /// </summary>
        class InfoStringBuilder : SymbolVisitor<string>
        {
            public readonly SymbolRenderer Renderer;
            public readonly SymbolRendering? Rendering;
            readonly StringBuilder Builder = new();

            public InfoStringBuilder(SymbolRenderer renderer, SymbolRendering? rendering)
                : base(VL.Model.Solution.Current?.Compilation)
            {
                Renderer = renderer;
                Rendering = rendering;
            }

            public override string Visit(Category category)
            {
                Renderer.AppendToRendering(Rendering ?? SymbolRendering.FullNameRendering, Builder);
                return Builder.ToString();
            }

            public override string Visit(IConcreteTypeSymbol type)
            {
                Renderer.AppendToRendering(Rendering ?? SymbolRendering.ConcreteTypeRendering, Builder);
                return Builder.ToString();
            }

            public override string Visit(INodeDefinitionSymbol node)
            {
                Renderer.AppendToRendering(Rendering ?? SymbolRendering.DefaultRendering, Builder);
                return Builder.ToString();
            }

            public override string Visit(INodeSymbol node)
            {
                Renderer.AppendToRendering(Rendering ?? SymbolRendering.DefaultRendering, Builder);
                return Builder.ToString();
            }

            public override string Visit(ITypeParameterSymbol type)
            {
                Renderer.AppendToRendering(Rendering ?? SymbolRendering.ParameterRendering, Builder);
                return Builder.ToString();
            }

            public override string Visit(ILinkSymbol link)
            {
                Renderer.AppendToRendering(Rendering ?? SymbolRendering.DefaultRendering, Builder);
                return Builder.ToString();
            }

            public override string Visit(INamedSymbol symbol)
            {
                Renderer.AppendToRendering(Rendering ?? SymbolRendering.DefaultRendering, Builder);
                return Builder.ToString();
            }
        }

        /// <summary>
        /// The entry point for nested rendering. It creates a fresh renderer for the nested symbol
        /// and appends into the caller's builder with the caller's rendering, so options set with
        /// With... carry down.
        /// </summary>
        internal static void AppendToRendering(this INamedSymbol symbol, SymbolRendering r, StringBuilder b, Scope scope)
        {
            var renderer = symbol.CreateSymbolRenderer(scope);
            renderer.AppendToRendering(r, b);
        }

        /// <summary>
        /// Appends the optional prefix, then the symbol, then each postfix in order. A null prefix
        /// is skipped, and with no postfixes nothing follows the symbol. The constraint list uses
        /// this with "shall be a ".
        /// </summary>
        internal static void AppendWithPreFix(this ICategorizableSymbol s, SymbolRendering r, StringBuilder builder, Scope scope, string? prefix = null, params string[] postfixes)
        {
            if (prefix != null)
            {
                builder.Append(prefix);
            }
            s.AppendToRendering(r, builder, scope);
            foreach (var p in postfixes)
            {
                builder.Append(p);
            }
        }
    }
}
