/*
 * Builds the info objects and strings that the editor shows for model elements and their symbols.
 * GetElementInfo uses dynamic dispatch to pick the ComputeElementInfo overload that matches the
 * runtime type of the element or symbol. Each overload creates an info object bound to a
 * compilation and fills the shared fields through AddCommonLiveInfos, and through
 * AddCommonNodeInfos for nodes. Data hubs also get constant and default values, converted from
 * compile-time values to CLR values. The GetInfoString and GetTooltip methods build plain text
 * instead, adding documentation, IDs and messages as the editor settings allow.
 */
using System;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Diagnostics;
using VL.Core.Viewer;
using VL.Lang.Symbols;
using VL.Model;
using VL.UI.Core;
using VL.UI.Core.Viewer;

namespace VL.Lang.PublicAPI
{
    public static class ElementHelpers
    {
        /// <summary>
        /// Create, CreateDefault, Update and Dispose count as intrinsic operations. StyleFromPatch
        /// gives each of them a style named after itself and leaves them out when it numbers
        /// sibling patches.
        /// </summary>
        static bool IsIntrinsicName(string name)
        {
            return name == "Create" || name == "CreateDefault" || name == "Update" || name == "Dispose";
        }

        /// <summary>
        /// Returns the style of the operation the patch stands for. Update for default and master patches.
        /// </summary>
        public static string StyleFromPatch(this IPatchSymbol patch)
        {
            // Counts only the non-intrinsic siblings that come before e, wrapped by
            // OperationsCount so the styles repeat. With siblings Create, A, B, C and two
            // operation styles, A gives 0, B gives 1 and C gives 0 again.
            int GetIndex(IPatchSymbol e)
            {
                int i = 0;
                foreach (var p in getSiblingPatches(e))
                {
                    if (!IsIntrinsicName(p.Name))
                    {
                        // Interfaces cannot overload ==, so this compares references.
                        if (p == e)
                            return i % Styles.Instance.OperationsCount;
                        else
                            i++;
                    }
                }
                // Reached when e is not among the siblings, for example when its parent is neither
                // a patch nor a node and the sibling list is empty.
                return -1;
            }

            // Default and master patches take the update style before their name is looked at.
            if (patch.IsDefault || patch.Kind.HasFlagFast(ElementKind.MasterPatchFlag))
                return CommonStyles.SUpdate;

            // A patch named Dispose, for example, gets the style ".Dispose".
            if (IsIntrinsicName(patch.Name))
                return "." + patch.Name;

            var index = GetIndex(patch);
            if (index < 0)
                return CommonStyles.SUpdate;

            return $".operation{index}";
        }

        /// <summary>
        /// Data hubs go to the overload that takes the element part, so the sink or source type can
        /// be chosen. Every other element is dispatched through dynamic to the ComputeElementInfo
        /// overload for its concrete type, and a runtime binder error is raised if none matches.
        /// </summary>
        public static IElementInfo GetElementInfo(this Element element, SymbolRendering.ElementPart elementPart = SymbolRendering.ElementPart.Undecided)
        {
            if (element is null)
                return null;
            
            if (element is DataHub hub)
                return ComputeElementInfo(hub, elementPart);

            // The dynamic cast makes the overload choice happen at run time, using the element's
            // real type rather than Element.
            return ComputeElementInfo((dynamic)element);
        }

        /// <summary>
        /// The optional element travels along to supply the compilation, the scope and the compiler
        /// messages.
        /// </summary>
        public static IElementInfo GetElementInfo(this ISymbol symbol, Element element = null, SymbolRendering.ElementPart elementPart = SymbolRendering.ElementPart.Undecided)
        {
            if (symbol is IDataHubSymbol d)
                return ComputeElementInfo(d, element, elementPart);

            return ComputeElementInfo((dynamic)symbol, element);
        }

        public static IDataHubInfo ComputeElementInfo(this DataHub hub, SymbolRendering.ElementPart elementPart)
        {
            // The symbol is null here when the hub's symbol is not a data hub symbol; the next
            // overload copes with that by leaving the type null.
            return ComputeElementInfo(hub.GetSymbol() as IDataHubSymbol, hub, elementPart);
        }

        public static IDataHubInfo ComputeElementInfo(this IDataHubSymbol hubSymbol, Element element, SymbolRendering.ElementPart elementPart)
        {
            // The incoming part shows the sink type and every other part shows the source type.
            var type = hubSymbol == null
                ? null
                : elementPart == SymbolRendering.ElementPart.IncomingPart
                ? hubSymbol.SinkType
                : hubSymbol.SourceType;
            
            var info = new DataHubInfo(GetCompilation(element, hubSymbol));
            info.AddCommonLiveInfos(hubSymbol, element, elementPart);
            info.Name = hubSymbol?.Name;
            info.CompiletimeType = type;
            info.ConstantType = type as IConcreteTypeSymbol;
            info.IsUnused = hubSymbol?.IsUnused ?? true;
            info.Element = element as DataHub;
            // These flags start false, so only the element-specific branches below can turn them
            // on.
            info.HasDefaultValue = false;
            info.HasConstantValue = false;
            info.CanHaveConstantValue = false;
            // Only pin symbols whose dictated visibility is Optional are marked optional.
            info.IsOptional = hubSymbol is IPinSymbol p && p.GetDictatedVisibility() == PinVisibility.Optional;

            // For a control point that stands for a pin, the name and direction come from the
            // model pin. A default value is offered only for inputs with a closed concrete type
            // where a value can exist: either the control point carries one, or the type is
            // primitive or a value type.
            if (element is ControlPoint cp && cp.ReferencedHub is Pin pin)
            {
                info.IsInput = pin.IsInput;
                info.Name = pin.Name;

                if (hubSymbol is IControlPointSymbol controlPoint && info.ConstantType is not null)
                {
                    var defaultByValue = controlPoint.Value is not null || info.ConstantType.IsPrimitive() || info.ConstantType.IsValueType();
                    info.HasDefaultValue = pin.IsInput && defaultByValue && info.ConstantType.IsClosed();
                    if (info.HasDefaultValue)
                    {
                        if (controlPoint.Value is not null)
                            info.DefaultValue = GetClrValue(controlPoint.Value, info.ConstantType, true);
                        else
                            info.DefaultValue = GetClrValue(default(CompileTimeValue), type, true);
                    }
                }
            }
            else if (element is Pad pad)
            {
                // A constant pad reports a value only when it has one and its type is closed.
                // CanHaveConstantValue needs no more than a known concrete type. A non-constant
                // pad only takes the name from the model.
                if (pad.IsConstant)
                {
                    info.HasConstantValue = pad.Value is not null && info.ConstantType is not null && info.ConstantType.IsClosed();
                    if (info.HasConstantValue)
                        info.Value = GetClrValue(pad.Value, info.ConstantType);
                    info.CanHaveConstantValue = info.ConstantType is not null;
                }
                else
                {
                    info.Name = pad.Name;
                }
            }
            else if (element is Pin pin1)
            {
                info.IsInput = pin1.IsInput;
                // Only an unconnected input pin with a closed concrete type can hold a typed
                // constant.
                info.CanHaveConstantValue = info.ConstantType is not null && pin1.IsInput && !pin1.IsConnected && info.ConstantType.IsClosed();

                // There can be an active smell change in the editor. Therefore we use our live pin symbol and fill this from the model.
                if (info.ConstantType is not null && hubSymbol is not null)
                {
                    if (info.CanHaveConstantValue)
                    {
                        if (pin1.Value is not null)
                        {
                            // If the user has typed a constant
                            info.HasConstantValue = true;
                            // If conversion gives null, the raw serialized text is shown instead.
                            info.Value = GetClrValue(pin1.Value, info.ConstantType) ?? pin1.Value.SerializedValue;
                        }
                        else
                        {
                            // We don't use the default value if the pin is unused and it's the generated apply pin defaulting to true
                            var useCompileTimeValue = false;
                            // An unused apply pin whose symbol default serializes to "True" gets
                            // no value, so HasConstantValue stays false for it.
                            if (pin1.IsCurrentlyUnused() && hubSymbol.IsApplyPin())
                            {
                                if (Equals(hubSymbol.DefaultValue?.SerializedValue, "True"))
                                    useCompileTimeValue = true;
                            }

                            if (useCompileTimeValue == false)
                            {
                                // Here the symbol's default is shown, or the type's default when
                                // the symbol has none. HasConstantValue is set only if a value
                                // actually came out.
                                info.Value = GetClrValue(hubSymbol.DefaultValue, type, true);
                                info.HasConstantValue = info.Value is not null;
                            }
                        }
                    }
                    // DefaultValue is filled for every pin that has a concrete type and a symbol,
                    // even one that cannot take a constant.
                    info.DefaultValue = GetClrValue(hubSymbol.DefaultValue, info.ConstantType, true);
                }
            }

            return info;

            // Returns null for a type that is missing or not concrete. A null value gives the
            // type's default only when fallbackToTypeDefault is set, otherwise null. Any exception
            // during conversion also yields null.
            object GetClrValue(CompileTimeValue value, ITypeSymbol type, bool fallbackToTypeDefault = false)
            {
                if (type is null || type is not IConcreteTypeSymbol)
                    return null;

                try
                {
                    return value != null
                        ? value.GetClrValue(type, AppHost.Global, element.UniqueId)
                        : fallbackToTypeDefault ? AppHost.Global.GetDefaultValue(type) : null;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public static INodeInfo ComputeElementInfo(this Node node)
        {
            // For a container definition the symbol is taken from the process definition of its
            // single patch. The node's own symbol is used when that chain gives null.
            var symbol = node.Kind != ElementKind.ContainerDefinition ?
                node.GetSymbol() : node.SinglePatch?.ProcessDefinition?.GetSymbol() ?? node.GetSymbol();

            if (symbol is null)
                return new NodeInfo(GetCompilation(node, symbol));

            // Dynamic dispatch picks the symbol overload, and its result is cast to NodeInfo. The
            // Tags that AddCommonLiveInfos copied are then replaced with an empty sequence.
            var info = (NodeInfo)ComputeElementInfo((dynamic)symbol, node);
            info.Tags = Enumerable.Empty<string>();
            return info;
        }

        public static INodeInfo ComputeElementInfo(this INodeSymbol nodeSymbol, Element element)
        {
            var nodeDef = nodeSymbol?.NodeDefinition;

            // The definition info is built first. The live fields are then applied again from the
            // node symbol, so the usage flag, the info string and the messages describe the node
            // application rather than the definition.
            var info = nodeDef != null ? (NodeInfo)ComputeElementInfo(nodeDef, element) : new NodeInfo(GetCompilation(element, nodeSymbol));
            info.AddCommonLiveInfos(nodeSymbol, element);
            return info;
        }

        public static INodeInfo ComputeElementInfo(this INodeDefinitionSymbol nodeDef, Element element)
        {
            var info = new NodeInfo(GetCompilation(element, nodeDef));
            info.AddCommonNodeInfos(nodeDef, element);
            // Stays null when the symbol source has no package.
            info.PackageOfNodeDefinition = nodeDef.SymbolSource.Package?.Description;
            return info;
        }

        public static INodeInfo ComputeElementInfo(this ICategorizableSymbol cs, Element element)
        {
            var info = new NodeInfo(GetCompilation(element, cs));
            info.AddCommonNodeInfos(cs, element);
            return info;
        }

        public static ILinkInfo ComputeElementInfo(this Link link)
        {
            // A symbol that is not a link symbol becomes null. AddCommonLiveInfos then only marks
            // the info as unused.
            return ComputeElementInfo(link.GetSymbol() as ILinkSymbol, link);
        }

        public static ILinkInfo ComputeElementInfo(this ILinkSymbol linkSymbol, Element element)
        {
            var info = new LinkInfo(GetCompilation(element, linkSymbol));
            info.AddCommonLiveInfos(linkSymbol, element);
            return info;
        }

        public static IDataHubInfo ComputeElementInfo(this ISlotSymbol slotSymbol, Element element)
        {
            var info = new DataHubInfo(GetCompilation(element, slotSymbol));
            info.AddCommonLiveInfos(slotSymbol, element);
            info.Name = slotSymbol.Name;
            info.CompiletimeType = slotSymbol.Type;
            info.IsUnused = slotSymbol.IsUnused;
            // The initial value acts both as the default flag and as the shown value, and it is
            // not converted.
            info.HasDefaultValue = slotSymbol.InitialValue != null;
            info.Value = slotSymbol.InitialValue;
            return info;
        }

        /// <summary>
        /// A null symbol only sets IsUnused to true. The info string is lazy, so rendering it costs
        /// nothing until it is read. Flexible type symbols are rendered without the hidden smell.
        /// Documentation and the local ID are copied only when the matching tooltip settings are
        /// on.
        /// </summary>
        static void AddCommonLiveInfos(this CommonStaticInfos info, ISymbol symbol, Element element, SymbolRendering.ElementPart partHint = SymbolRendering.ElementPart.Undecided)
        {
            info.IsUnused = symbol?.IsUnused ?? true;

            if (symbol != null)
            {
                var rendering = SymbolRendering.DefaultRendering.WithPartHint(partHint);
                if (symbol is ITypeSymbol t && t.IsFlexible())
                    rendering = rendering.WithExcludeHiddenSmell(true);

                info.SymbolInfoStringLazy = new Lazy<string>(() => symbol.GetInfoString(element?.GetScope(), rendering));
                if (SettingsManager.Settings.TooltipShowDocumentation.Value)
                {
                    if (symbol is IInfo info1 && !string.IsNullOrEmpty(info1.Summary))
                        info.Summary = info1.Summary;
                    if (symbol is IInfo info2 && !string.IsNullOrEmpty(info2.Remarks))
                        info.Remarks = info2.Remarks;
                }

                if (symbol is ITaggedInfo tags)
                    info.Tags = tags.Tags;

                if (SettingsManager.Settings.TooltipShowLocalID.Value)
                    info.ElementID = symbol.Element?.Identity;

                info.CompilerMessages = element?.GetSymbolMessages() ?? Enumerable.Empty<Message>();

                var container = symbol.GetSubPatchContainer();
                // && binds tighter than ||, so moments are listed in two cases. The first is the
                // operation setting on with a container present for any non-pin element. The
                // second is a pin whose fragment gets executed.
                if (SettingsManager.Settings.TooltipShowOperation.Value && container is not null && element is not Pin || (element is Pin p && p.ComputeIfFragmentOfPinGetsExecuted()))
                    info.Moments = container.GetSubPatchesUsingTheSymbol(symbol).Select(sp => new MomentInfo(sp)).ToArray();
            }
        }

        /// <summary>
        /// Adds name, category, smells and source file path after the live infos. The category is
        /// read without a null check on the parent category.
        /// </summary>
        static void AddCommonNodeInfos(this NodeInfo info, ICategorizableSymbol cs, Element element, SymbolRendering.ElementPart partHint = SymbolRendering.ElementPart.Undecided)
        {
            info.AddCommonLiveInfos(cs, element, partHint);
            if (cs != null)
            {
                info.Name = cs.Name;
                info.Category = cs.ParentCategory.Category.FullName;
                info.Smells = cs.Smell.ToStringSequence();
                info.SymbolSource = cs.FilePath;
            }
        }

        static PreCompilation GetCompilation(Element element = null, ISymbol symbol = null)
        {
            // Uses the element's solution compilation, falling back to the current solution's when
            // there is no element.
            return element?.Solution.Compilation ?? Solution.Current.Compilation;
        }

        /// <summary>
        /// Siblings are the patches of the parent patch or node. Any other parent gives an empty
        /// array.
        /// </summary>
        static ImmutableArray<IPatchSymbol> getSiblingPatches(IPatchSymbol patch) => patch.Parent switch
        {
            IPatchSymbol p => p.Patches,
            INodeSymbol n => n.Patches,
            _ => ImmutableArray<IPatchSymbol>.Empty
        };

        public static string GetInfoString(this Element element)
        {
            return element.GetInfoString(SymbolRendering.ElementPart.Undecided);
        }

        /// <summary>
        /// Builds the same content as AddCommonLiveInfos, but joined into one string. Elements
        /// without a symbol fall back to ToString, and the ID line is added in either case.
        /// </summary>
        public static string GetInfoString(this Element element, SymbolRendering.ElementPart partHint)
        {
            string infoString;

            var symbol = element.GetSymbol();
            if (symbol is not null)
            {
                var rendering = SymbolRendering.DefaultRendering.WithPartHint(partHint);
                if (symbol is ITypeSymbol t && t.IsFlexible())
                    rendering = rendering.WithExcludeHiddenSmell(true);

                infoString = symbol.GetInfoString(element?.GetScope(), rendering);

                if (SettingsManager.Settings.TooltipShowDocumentation.Value)
                {
                    if (symbol is IInfo info1 && !string.IsNullOrEmpty(info1.Summary))
                        infoString += Environment.NewLine + info1.Summary;
                    if (symbol is IInfo info2 && !string.IsNullOrEmpty(info2.Remarks))
                        infoString += Environment.NewLine + "Remarks: " + info2.Remarks;
                }
            }
            else
                infoString = element.GetFallbackInfoString();

            if (SettingsManager.Settings.TooltipShowLocalID.Value)
                infoString += Environment.NewLine + "ID: " + element.Identity.ToString();

            return infoString;
        }

        /// <summary>
        /// Shows the type that flows out of the link's source hub. When that type is not known, it
        /// uses the hub's own info string, rendered as the outgoing part.
        /// </summary>
        public static string GetInfoString(this Link link)
        {
            var builder = new StringBuilder();
            var dataHub = link.Source;
            var linkSymbol = dataHub.GetSymbol() as IDataHubSymbol;
            if (linkSymbol != null && linkSymbol.SourceType != null)
            {
                builder.Append(linkSymbol.SourceType.GetInfoString(link?.GetScope()));
            }
            else
            {
                // Fallback
                builder.Append(dataHub.GetInfoString(SymbolRendering.ElementPart.OutgoingPart));
            }

            if (SettingsManager.Settings.TooltipShowLocalID.Value)
                builder.Append(Environment.NewLine + "ID: " + link.Identity.ToString());
            
            return builder.ToString();
        }

        public static string GetFallbackInfoString(this Element element)
        {
            // Returns a fixed message when element is null.
            return element?.ToString() ?? "Argh..element is null?!";
        }

        /// <summary>
        /// Joins the info string, the compiler messages and the runtime messages into one tooltip.
        /// </summary>
        public static string GetTooltip(this Element element, SymbolRendering.ElementPart partHint)
        {
            var tooltip = element.GetInfoString(partHint);

            // Replaces the generated pad name before the first colon with "IOBox", so "__pad_7:
            // Float32" becomes "IOBox: Float32".
            if (element.IsIOBox() && tooltip.StartsWith("__pad_"))
                tooltip = "IOBox" + tooltip.Substring(tooltip.IndexOf(':'));

            var sb = new StringBuilder(tooltip);

            var messages = element.GetSymbolMessages();
            // Definitions show only warnings and anything more severe.
            if (element.Kind.IsAnyDefinition())
                messages = messages.Where(m => m.Severity >= MessageSeverity.Warning);

            if (messages.Any())
            {
                sb.AppendLine();
                // A message text that repeats is shown only once.
                sb.AppendLine(string.Join(Environment.NewLine, messages.Select(m => m.What).Distinct()));
            }

            var runtimeMessages = element.GetRuntimeMessages();
            if (runtimeMessages.Any())
            {
                sb.AppendLine();
                sb.AppendLine(string.Join(Environment.NewLine, runtimeMessages.Select(m => m.What).Distinct()));
            }

            // Trim removes the trailing newline left by AppendLine.
            return sb.ToString().Trim();
        }

        /// <summary>
        /// A given handle is returned unchanged. Otherwise a handle is made from the identity of
        /// the canvas's own, definition or document patch, cast to uint.
        /// </summary>
        public static PatchHandle SelectHandle(this Canvas canvas, PatchHandle patchHandle = null)
        {
            // Nothing selected -> associate with the canvas
            return patchHandle ?? new PatchHandle((uint)canvas.SelfOrDefinitionOrDocumentPatch.Identity);
        }
    }
}
