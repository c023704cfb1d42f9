/*
 * Decides whether a node definition can connect to one fixed type and ranks the match. GetResult
 * walks the node's pins on the side chosen by filteredTypeIsSource. It returns the first pin whose
 * type unifies with the filtered type and whose specialized node resolves to an implementation,
 * together with a weight. The weight is 1024*1024 minus a type distance, so closer types score
 * higher. Unification maps, implementation flags and distances are cached for the instance's
 * lifetime, so one instance serves many nodes against the same document and filtered type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    // Speeds up ConnectableNodes
    sealed class ConnectableNodeQuery
    {
        readonly DocSymbols document;

        /// <summary>
        /// A null cached map records that unification failed, so that pin type is not unified
        /// again.
        /// </summary>
        readonly Dictionary<ITypeSymbol, IReadOnlyDictionary<ITypeSymbol, ITypeSymbol>> canConnectCache = new();
        readonly Dictionary<INodeDefinitionSymbol, bool> hasImplementationCache = new();

        readonly ITypeSymbol filteredType;
        /// <summary>
        /// When true, the pin type is treated as source and the filtered type as sink, both when
        /// unifying and when weighing distance.
        /// </summary>
        readonly bool filteredTypeIsSource;

        public ConnectableNodeQuery(DocSymbols document, ITypeSymbol filteredType, bool filteredTypeIsSource)
        {
            this.document = document;
            this.filteredType = filteredType;
            this.filteredTypeIsSource = filteredTypeIsSource;
        }

        public (INodeDefinitionSymbol node, IPinDefinitionSymbol connectedPin, bool canConnect, int weight) GetResult(INodeDefinitionSymbol node, bool allowInvalidConnection = false)
        {
            var pins = NodeDefinitionExtensions.GetPins(node, filteredTypeIsSource) as IEnumerable<IPinDefinitionSymbol>;

            // For non-atomic nodes the Create pin is considered last
            if (!node.IsAtomic)
                pins = pins.OrderBy(p => p.FragmentId == "Create");

            var pinNumber = 0;
            foreach (var pin in pins)
            {
                // The counter also advances for pins that are skipped, so ShallBeWeighted sees the
                // pin's true position in the ordered sequence.
                pinNumber += 1;

                // Hidden pins are skipped only in normal groups, so hidden collection or
                // dictionary group pins are still considered.
                if (pin.Visibility != PinVisibility.Show && pin.PinGroupKind == PinGroupKind.Normal)
                    continue;

                // Skip delegate and region input pins on nodes that can be applied as regions
                if (pin.IsInput && (pin.Type.IsDelegate() || pin.Type.IsCustomRegion()) && node.ApplicationKinds.Any(k => k.HasFlagFast(ElementKind.RegionFlag)))
                    continue;

                var pinType = GetPinType(pin);

                if (CanConnect(pinType, out var typeMap)
                    && HasImplementation(node, typeMap))
                {
                    // The weight stays 0 when the matched pin is not eligible for weighting.
                    int weight = 0;
                    if (ShallBeWeighted(node, pin, pinNumber, pinType))
                    {
                        // Adaptive nodes always get the highest weight
                        if (node.IsAdaptiveLeave)
                            weight = 1024 * 1024;
                        else
                            weight = GetWeight(pinType);
                    }

                    return (node, pin, canConnect: true, weight);
                }
            }

            // int.MinValue ranks below every connectable result; with allowInvalidConnection the
            // first ordered pin is returned even if it is hidden.
            return (node, allowInvalidConnection ? pins.FirstOrDefault() : null, canConnect: false, int.MinValue);
        }

        static ITypeSymbol GetPinType(IPinDefinitionSymbol pin)
        {
            var type = pin.Type;
            if (type is IConcreteTypeSymbol concreteType)
            {
                // Collection groups match on the first type argument and dictionary groups on the
                // second, not on the group type itself.
                switch (pin.PinGroupKind)
                {
                    case PinGroupKind.Collection:
                        return concreteType.Arguments[0];
                    case PinGroupKind.Dictionary:
                        return concreteType.Arguments[1];
                    default:
                        return type;
                }
            }
            return type;
        }

        bool CanConnect(ITypeSymbol type, out IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> typeMap)
        {
            if (canConnectCache.TryGetValue(type, out typeMap))
                return typeMap != null;

            var (source, sink) = filteredTypeIsSource ? (type, filteredType) : (filteredType, type);
            // The return value is ignored; success is read solely from whether typeMap came back
            // non-null.
            TypeUnification.TryToUnify(document.DefaultScope, source, sink, out typeMap);
            canConnectCache[type] = typeMap;
            return typeMap != null;
        }

        bool HasImplementation(INodeDefinitionSymbol node, IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> typeMap)
        {
            // The filtered type might not be known yet - assume it works
            if (filteredType is ITypeParameterSymbol)
                return true;

            // The non-parameterized nodes are safe
            if (!node.IsParameterized())
                return true;

            // Non-adaptive nodes without node parameters - assume it works
            if (!node.IsAdaptiveLeave && node.NodeParameters.None())
                return true;

            // For the rest we actually need to check if there is an implementation
            var nodeInstance = node.SpecializeAndInstantiateIfNecessary(null, typeMap, true);

            // Only parameterized nodes reach this point, specialized with the unified type map
            // before the check.
            return HasImplementationCore(nodeInstance);
        }

        bool HasImplementationCore(INodeDefinitionSymbol nodeInstance)
        {
            // Cached per node instance, because node parameters can recur across different nodes.
            if (hasImplementationCache.TryGetValue(nodeInstance, out bool success))
                return success;

            success = true;
            // Closed adaptive leaves are checked through the adaptive resolver; all other nodes
            // recurse into their node parameters, and a node with none succeeds.
            if (nodeInstance.IsAdaptiveLeave && nodeInstance.IsClosed())
            {
                // Verify that we can resolve the implementation
                success = document.AdaptiveResolver.ResolveImplementation(nodeInstance).Success;
            }
            else
            {
                // All node parameters need an implementation
                foreach (var p in nodeInstance.NodeParameters)
                {
                    if (!HasImplementationCore(p))
                    {
                        success = false;
                        break;
                    }
                }
            }

            return hasImplementationCache[nodeInstance] = success;
        }

        bool ShallBeWeighted(INodeDefinitionSymbol node, IPinDefinitionSymbol pin, int pinNumber, ITypeSymbol pinType)
        {
            // Only the first pin gets weighted
            if (pinNumber > 1)
                return false;

            // Apply pins are not weighted
            if (pin.IsApplyPin())
                return false;

            if (pinType.IsBoolean())
            {
                // Boolean pins are only weighted for nodes of the Primitive.Boolean category
                return node.ParentCategory.Category.FullName == "Primitive.Boolean";
            }

            if (node.IsAdaptiveLeave)
            {
                // For these adaptive names, weighting is limited to numeric or vector pins, or to
                // vector pins for Length, and CreateDefault is never weighted.
                switch (node.Name.NamePart)
                {
                    case "IsNaN":
                    case "AvoidNaN":
                    case "=":
                    case "!=":
                        return pin.Type.IsNumeric() || pin.Type.IsVector();
                    case "Length":
                        return pin.Type.IsVector();
                    case "CreateDefault":
                        return false;
                }
            }

            return true;
        }

        int GetWeight(ITypeSymbol otherType)
        {
            var (source, sink) = filteredTypeIsSource ? (otherType, filteredType) : (filteredType, otherType);
            // Distance 0 gives 1048576, distance 1024 gives 1047552, and unrelated types (4096)
            // give 1044480.
            return (1024 * 1024) - GetDistance(source, sink);
        }

        readonly Dictionary<(ITypeSymbol left, ITypeSymbol right), int> distanceTable = new();

        int GetDistance(ITypeSymbol a, ITypeSymbol b)
        {
            if (distanceTable.TryGetValue((a, b), out var distance))
                return distance;
            // prevent infinite recursion
            distanceTable[(a, b)] = 0;
            return distanceTable[(a, b)] = GetDistanceCore(a, b);
        }

        int GetDistanceCore(ITypeSymbol a, ITypeSymbol b)
        {
            if (a.Equals(b))
                return 0;

            if (a is ITypeParameterSymbol tpa)
            {
                if (tpa.TypeConstraints.Any())
                {
                    return tpa.TypeConstraints.Min(tc => GetDistance(tc.SinkType, b));
                }

                // An unconstrained type parameter is distance 0 from another type parameter and
                // 1024 from any other type.
                return b is ITypeParameterSymbol ? 0 : 1024;
            }

            if (b is ITypeParameterSymbol tpb)
            {
                if (tpb.TypeConstraints.Any())
                {
                    return tpb.TypeConstraints.Min(tc => GetDistance(a, tc.SinkType));
                }

                return 1024;
            }

            // Reaching object as sink costs 1024 unless an earlier case matched.
            if (b.IsObject())
                return 1024;

            if (a is IConcreteTypeSymbol cta 
                && b is IConcreteTypeSymbol ctb 
                && cta.Definition != null
                && cta.Definition.Equals(ctb.Definition))
            {
                // For the same generic definition, the distance is the largest argument distance,
                // with source and sink swapped for contravariant parameters.
                var distance = 0;
                for (int i = 0; i < cta.Arguments.Length; i++)
                {
                    if (cta.Definition.Parameters[i].IsContraVariant)
                        distance = Math.Max(distance, GetDistance(ctb.Arguments[i], cta.Arguments[i]));
                    else
                        distance = Math.Max(distance, GetDistance(cta.Arguments[i], ctb.Arguments[i]));
                }

                // A maximum of exactly 1024 is reported as 1; argument distances 0 and 1024
                // therefore give a distance of 1.
                if (distance == 1024)
                    return 1;

                return distance;
            }

            if (a.DirectSuperTypes.Any())
            {
                var minDistance = a.DirectSuperTypes.Min(s => GetDistance(s, b));
                // The minimum is taken over all direct supertypes, and primitive types add 1 for
                // each step up.
                return a.IsPrimitive() ? minDistance + 1 : minDistance;
            }

            // Types with no supertypes and no other match get 4096, four times the object
            // distance.
            return 1024 * 4;
        }
    }
}
