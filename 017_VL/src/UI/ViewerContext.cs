/*
 * Describes how a value viewer should present a value: nesting depth, node context, compile-time
 * type, tooltip mode, whether the runtime type is shown, keyed extra data and a checkpoint set.
 * All fields are readonly, and each For, With, Enter and Set method returns a new context with one
 * aspect changed. The Checkpoints set is passed by reference to every derived context unless
 * WithFreshCheckpoints is used. GetRuntimeType compares a value's actual type with
 * CompileTimeType.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Core;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Model;


namespace VL.UI
{
    public class ViewerContext
    {
        public readonly int Depth;
        public readonly VL.Core.NodeContext NodeContext;
        public readonly ITypeSymbol CompileTimeType;
        public readonly bool IsTooltip = true;
        public readonly bool ShowRuntimeType = true;
        public readonly ImmutableDictionary<object, object?> AdditionalData = ImmutableDictionary<object, object?>.Empty;
        /// <summary>
        /// Derived contexts share this instance, so an item added through any of them is visible
        /// through all.
        /// </summary>
        public readonly HashSet<object> Checkpoints = new();

        /// <summary>
        /// Internal; other assemblies start from New. A null additionalData becomes empty, while
        /// checkpoints is stored as given.
        /// </summary>
        internal ViewerContext(int depth, NodeContext nodeContext, ITypeSymbol compileTimeType, bool showRuntimeType, bool istooltip, ImmutableDictionary<object, object?> additionalData, HashSet<object> checkpoints)
        {
            Depth = depth;
            NodeContext = nodeContext;
            CompileTimeType = compileTimeType;
            ShowRuntimeType = showRuntimeType;
            IsTooltip = istooltip;
            this.AdditionalData = additionalData ?? ImmutableDictionary<object, object?>.Empty;
            this.Checkpoints = checkpoints;
        }

        /// <summary>
        /// Fallback type taken from the latest compilation of the current session, which must be a
        /// DevEnvHost or the cast throws; it is looked up again on each access.
        /// </summary>
        static ITypeSymbol Object => ((DevEnvHost)VLSession.Instance).LatestCompilation.PlatformTypes.Object;

        public ViewerContext SetCompileTimeType(Type t)
        {
            return new ViewerContext(Depth, NodeContext, t.ToVlType(), ShowRuntimeType, IsTooltip, AdditionalData, Checkpoints);
        }

        /// <summary>
        /// Starts at depth 0 with the runtime type shown and no extra data; a new checkpoint set is
        /// created when none is passed, while context and type may stay null.
        /// </summary>
        public static ViewerContext New(bool isTooltip, NodeContext? context = null, ITypeSymbol? compileTimeType = null, HashSet<object>? checkpoints = null)
        {
            return new ViewerContext(0, context, compileTimeType, true, isTooltip, ImmutableDictionary<object, object?>.Empty, checkpoints ?? new HashSet<object>());
        }

        public ViewerContext EnterCollection()
        {
            return ContextForTypeArgument(0);
        }

        public ViewerContext ContextForTypeArgument(int argIndex)
        {
            // Example: for List<Int32>, index 0 gives Int32; index 1, or any type that is not
            // concrete, gives the platform Object type. Depth stays the same.
            return new ViewerContext(Depth, NodeContext, CompileTimeType is IConcreteTypeSymbol concreteType && argIndex < concreteType.Arguments.Length ? concreteType.Arguments[argIndex] : Object, ShowRuntimeType, IsTooltip, AdditionalData, Checkpoints);
        }

        public ViewerContext ContextForField(IVLPropertyInfo propertyInfo)
        {
            return new ViewerContext(Depth, NodeContext, propertyInfo.Type.ClrType.ToVlType(), ShowRuntimeType, IsTooltip, AdditionalData, Checkpoints);
        }

        public ViewerContext ContextForChildViewer()
        {
            // Only the depth grows by one; everything else, including the checkpoint set, is
            // carried over.
            return new ViewerContext(Depth + 1, NodeContext, CompileTimeType, ShowRuntimeType, IsTooltip, AdditionalData, Checkpoints);
        }

        public ViewerContext ContextForLiveValue(NodeContext nodeContext)
        {
            // Like a child viewer context, but the node context is replaced with the given one.
            return new ViewerContext(Depth + 1, nodeContext, CompileTimeType, ShowRuntimeType, IsTooltip, AdditionalData, Checkpoints);
        }

        public ViewerContext DontShowType()
        {
            return new ViewerContext(Depth, NodeContext, CompileTimeType, false, IsTooltip, AdditionalData, Checkpoints);
        }

        public ViewerContext FromDataHubInfo(Lang.PublicAPI.IDataHubInfo dataHubInfo)
        {
            // Showing the runtime type is switched back on, and the type comes from the data hub.
            return new ViewerContext(Depth, NodeContext, dataHubInfo.CompiletimeType, true, IsTooltip, AdditionalData, Checkpoints);
        }

        public ViewerContext WithAdditionalData(object key, object? value)
        {
            // SetItem replaces an existing key and returns a new dictionary, so this context's
            // data stays unchanged.
            return new ViewerContext(Depth, NodeContext, CompileTimeType, ShowRuntimeType, IsTooltip, AdditionalData.SetItem(key, value), Checkpoints);
        }

        /// <summary>
        /// Returns an equivalent <see cref="ViewerContext"/> but with a fresh instance of <see cref="Checkpoints"/>.
        /// </summary>
        public ViewerContext WithFreshCheckpoints()
        {
            return new ViewerContext(Depth, NodeContext, CompileTimeType, ShowRuntimeType, IsTooltip, AdditionalData, new HashSet<object>());
        }

        public void GetRuntimeType(object? value, out ITypeSymbol? runtimeType, out bool runtimeTypeDiffersFromCompileTimeType)
        {
            runtimeType = null;
            runtimeTypeDiffersFromCompileTimeType = false;
            // For null both outputs stay at their defaults: no runtime type and no difference.
            if (value == null)
                return;

            runtimeType = value.GetType().ToVlType();
            runtimeTypeDiffersFromCompileTimeType = !Equals(runtimeType, this.CompileTimeType);
        }

        public string RenderTypeAsString(ITypeSymbol? typeSymbol)
        {
            // A null type renders as an empty string.
            return typeSymbol?.GetInfoString() ?? "";
        }
    }
}
