/*
 * Extension helpers over the model interfaces: file names from a document's path, walks over a
 * compound's children, pin lookups on nodes, and conversion of hub and compile-time values into
 * CLR objects through the global AppHost. The node pin queries build on GetPins, which filters the
 * node's children, so inputs, outputs and state pins come back in child order. The value helpers
 * fall back in steps: the hub's own value first, then its symbol's default value, then the type's
 * default from the AppHost. The default-value helpers turn an exception thrown during conversion
 * into that type default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VL.Core;
using VL.Lang;
using VL.Lang.Symbols;

#nullable enable

namespace VL.Model
{
    public static class ModelInterfaceExtensions
    {
        public static string GetFileName(this IDocument document)
        {
            // PortablePath runs before Path.GetFileName so that a backslashed UNC path still
            // splits into folders when the separator is '/'. For example, \\host\boygroup\a.vl
            // gives a.vl.
            return Path.GetFileName(PortablePath(document.FilePath));
        }

        public static string GetName(this IDocument document)
        {
            return Path.GetFileNameWithoutExtension(PortablePath(document.FilePath));
        }

        // A boygroup client's documents lie under \\host\boygroup\ (UNC style): off Windows '\' is no separator for Path.
        internal static string PortablePath(string path) => path is not null && path.StartsWith(@"\\") && Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path;

        /// <summary>
        /// Yields every direct child first, then recurses into each compound child in order.
        /// Children A and B, where B holds C, give A, B, C.
        /// </summary>
        public static IEnumerable<IElement> GetDescendents(this ICompound compound)
        {
            foreach (var element in compound.Children)
            {
                yield return element;
            }

            foreach (var childCompound in compound.Children.OfType<ICompound>())
            {
                foreach (var t in GetDescendents(childCompound))
                {
                    yield return t;
                }
            }
        }

        /// <summary>
        /// Uses the same order as GetDescendents, but it only descends into ICanvas children. The
        /// contents of any other compound child are left out.
        /// </summary>
        public static IEnumerable<IElement> GetActualChildren(this ICompound compound)
        {
            // All direct children - we're interested in internal canvases only
            foreach (var element in compound.Children)
            {
                yield return element;
            }

            foreach (var canvas in compound.Children.OfType<ICanvas>())
            {
                foreach (var t in GetActualChildren(canvas))
                {
                    yield return t;
                }
            }
        }

        public static IEnumerable<IPin> GetPins(this INode node)
        {
            return node.Children.OfType<IPin>();
        }

        public static IEnumerable<IPin> GetInputs(this INode node)
        {
            return node.GetPins().Where(p => p.IsInput);
        }

        public static IEnumerable<IPin> GetOutputs(this INode node)
        {
            return node.GetPins().Where(p => p.IsOutput);
        }
        
        public static IPin? GetStateInput(this INode node)
        {
            return node.GetPins().FirstOrDefault(p => p.Kind.HasFlagFast(ElementKind.StateInputPin));
        }

        public static IPin? GetStateOutput(this INode node)
        {
            return node.GetPins().FirstOrDefault(p => p.Kind.HasFlagFast(ElementKind.StateOutputPin));
        }

        /// <summary>
        /// Searches only among pins of the same direction as the given pin, so an input never
        /// matches an output of the same name.
        /// </summary>
        public static IPin? FindPin(this INode node, IPin pin)
        {
            return pin.IsInput ? node.GetInputs().FindPin(pin) : node.GetOutputs().FindPin(pin);
        }

        public static IPin? FindPin(this IEnumerable<IPin> pins, IPin pin)
        {
            // Matches by name alone, so the first pin with that name wins. The result is null when
            // no pin has that name.
            return pins.FirstOrDefault(p => p.Name == pin.Name);
        }

        public static IEnumerable<IDocument> GetDocuments(this ISolution solution)
        {
            return solution.Children.OfType<IDocument>();
        }

        /// <summary>
        /// Creates a CLR object from the given compile value.
        /// </summary>
        /// <param name="type">The CLR type which components are used to create the object.</param>
        /// <param name="id">The id to use for optional spread generation</param>
        /// <remarks>
        /// For instance a compile value created for a struct PatchRevision { Int32 PatchId; Int32 PatchVersion; String Comment; } will have 3 child values (arbitrary order, due to applications global constant pool).
        /// If given the CLR type typeof(PatchRevision) a new instance of PatchRevision will be created with it's fields set with the corresponding compile value data.
        /// </remarks>
        public static object? GetClrValue(this CompileTimeValue? value, ITypeSymbol type, UniqueId id)
        {
            // A null value gives null instead of a converted object.
            if (value is null)
                return default;
            
            return value.GetClrValue(type, AppHost.Global, id);
        }

        public static object? GetClrValue_Unsafe(this DataHub hub, Type type)
        {
            // The hub's stored value takes priority over the symbol's default. The result is null
            // when the hub has no IDataHubSymbol.
            if (hub.Value != null)
                return hub.Value.GetClrValue_Unsafe(type, AppHost.Global, hub.UniqueId);

            if (hub.GetSymbol() is IDataHubSymbol symbol)
                return symbol.GetClrDefaultValue_Unsafe(type);

            return null;
        }
        
        public static object? GetClrValue(this DataHub hub, ITypeSymbol type)
        {
            if (hub.Value != null)
                return hub.Value.GetClrValue(type, AppHost.Global, hub.UniqueId);
            
            if (hub.GetSymbol() is IDataHubSymbol symbol)
                return symbol.GetClrDefaultValue(type);

            return null;
        }

        public static object? GetClrDefaultValue(this IDataHubSymbol dataHubSymbol, ITypeSymbol type)
        {
            try
            {
                // A null DefaultValue, or a conversion that yields null, falls through to the
                // type's default. A throwing conversion reaches the catch below with the same
                // result.
                return dataHubSymbol.DefaultValue?.GetClrValue(type, AppHost.Global, dataHubSymbol.UniqueId) 
                    ?? type.GetClrDefaultValue();
            }
            catch (Exception)
            {
                return type.GetClrDefaultValue();
            }
        }

        public static object? GetClrDefaultValue_Unsafe(this IDataHubSymbol dataHubSymbol, Type type)
        {
            var appHost = AppHost.Global;

            try
            {
                // This mirrors GetClrDefaultValue but works with a CLR Type. It reads
                // AppHost.Global once, so the try and the catch use the same host.
                return dataHubSymbol.DefaultValue?.GetClrValue_Unsafe(type, appHost, dataHubSymbol.UniqueId) 
                    ?? appHost.GetDefaultValue(type);
            }
            catch (Exception)
            {
                return appHost.GetDefaultValue(type);
            }
        }

        public static object? GetClrDefaultValue(this ITypeSymbol type)
        {
            return AppHost.Global.GetDefaultValue(type);
        }

        public static object? GetDefaultValue(this AppHost appHost, ITypeSymbol type)
        {
            var clrType = type.ToClrType();
            // A symbol with no CLR counterpart gives null, not an AppHost default.
            if (clrType is null) 
                return null;

            return appHost.GetDefaultValue(clrType);
        }

        public static Type? GetClrType(this DataHub hub)
        {
            if (hub.GetSymbol() is not IDataHubSymbol symbol)
                return null;
            
            return symbol.GetClrType();
        }

        public static Type? GetClrType(this IDataHubSymbol hub)
        {
            var sourceType = hub.SourceType;
            // A symbol without a SourceType has no CLR type, so the result is null.
            if (sourceType is null)
                return null;
            
            return sourceType.ToClrType();
        }
    }
}
