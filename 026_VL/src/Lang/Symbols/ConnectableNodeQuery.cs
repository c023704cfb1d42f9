/*
 * Ranks a node definition's pins by how well they connect to a filtered type that the user is
 * dragging from (source) or into (sink). GetResult walks the node's pins in order and takes the
 * first one whose type unifies with the filtered type and whose node still has an implementation
 * under the resulting type map. It scores that pin as 2^20 minus a penalty sum from GetDistance.
 * Unification, implementation checks and type distances are cached per query instance. When both
 * ends are given, a second query for the sink is chained and both must match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    internal sealed class ConnectableNodeQuery
    {
        readonly DocSymbols document;
        readonly ITypeSymbol filteredType;
        readonly bool filteredTypeIsSource;
        readonly Category filteredTypeCategory;
        ConnectableNodeQuery subQuery;

        public static ConnectableNodeQuery Create(DocSymbols document, ITypeSymbol sourceType, ITypeSymbol sinkType)
        {
            // With only a sink type given, the sink becomes the filtered type and
            // filteredTypeIsSource is false.
            var query = new ConnectableNodeQuery(document, sourceType ?? sinkType, sourceType is not null);
            if (sourceType is not null && sinkType is not null)
                query = query.CombineWith(new ConnectableNodeQuery(document, sinkType, false));
            return query;
        }

        /// <summary>
        /// Failed unifications are stored as a null map, so a cache hit still tells success from
        /// failure.
        /// </summary>
        readonly Dictionary<(ITypeSymbol, bool), IReadOnlyDictionary<ITypeSymbol, ITypeSymbol>> canConnectCache = [];
        readonly Dictionary<INodeDefinitionSymbol, bool> hasImplementationCache = [];
        readonly Dictionary<(ITypeSymbol, ITypeSymbol), int> distanceTable = [];

        int notFirstPinPenalty;
        int noAdaptivePenalty;
        int operationPenalty;
        int advancedPenalty;
        int notCategoryOfFilteredType;
        int typeObjectPenalty;
        int typeConversionOrWrongPinPenalty;
        int experimentalOrObsoletePenalty;
        int typeParamPenalty;

        public ConnectableNodeQuery(DocSymbols document, ITypeSymbol filteredType, bool filteredTypeIsSource)
        {
            this.document = document;
            this.filteredType = filteredType;
            this.filteredTypeIsSource = filteredTypeIsSource;
            this.filteredTypeCategory = filteredType.DefaultCategoryForNodes.Category;

            // Penalties are bit-weighted so that larger ones outrank any sum of smaller ones. The
            // 1048576 (2^20) values equal the base score and therefore reject a pin outright. For
            // primitive filters, noAdaptivePenalty plus typeParamPenalty is exactly 2^20, so only
            // non-adaptive nodes with type-parameter pins are ruled out. A non-adaptive node with
            // an exact first-pin match in the same category still scores 2^20 - 1048320 = 256.
            if (filteredType.IsPrimitive())
            {
                this.experimentalOrObsoletePenalty = 1;
                this.operationPenalty = 8;
                this.advancedPenalty = 16;
                this.typeObjectPenalty = 32;
                this.notFirstPinPenalty = 64;
                this.notCategoryOfFilteredType = 128;
                this.typeParamPenalty = 256;
                this.noAdaptivePenalty = 1048576 - typeParamPenalty;
                this.typeConversionOrWrongPinPenalty = 1048576;
            }
            else
            {
                this.experimentalOrObsoletePenalty = 1;
                this.noAdaptivePenalty = 2;
                this.operationPenalty = 8;
                this.advancedPenalty = 16;
                this.typeObjectPenalty = 32;
                this.notFirstPinPenalty = 64;
                this.notCategoryOfFilteredType = 128;
                this.typeParamPenalty = 1048576;
                this.typeConversionOrWrongPinPenalty = 1048576;

                // When the filtered type is a sink with type arguments, pins that reach no common
                // supertype cost only 1 instead of being rejected.
                if (!filteredTypeIsSource && filteredType is IConcreteTypeSymbol t && t.Arguments.Any())
                    this.typeConversionOrWrongPinPenalty = 1;
            }
        }

        /// <summary>
        /// This will add a query for the given type. GetResult will return a pin for each of the two queries.
        /// </summary>
        public ConnectableNodeQuery CombineWith(ConnectableNodeQuery subQuery)
        {
            // Mutates and returns this, so Create's chained query shares the outer instance.
            this.subQuery = subQuery;
            return this;
        }

        public ConnectableResult GetResult(INodeDefinitionSymbol node, bool allowInvalidConnection = false)
        {
            var result = GetResultForOneDirection(filteredTypeIsSource);

            if (subQuery is not null && result.canConnect)
            {
                var subResult = subQuery.GetResult(node, allowInvalidConnection);
                if (subResult.canConnect)
                    return new ConnectableResult(node, [result.pin[0], subResult.pin[0]], true, Math.Max(result.weight, subResult.weight));
                else
                    return new ConnectableResult(node, [], false, int.MinValue);
            }
            else
            {
                return result;
            }


            // The first acceptable pin wins; later pins are not compared for a better weight.
            ConnectableResult GetResultForOneDirection(bool filteredTypeIsSource)
            {
                IEnumerable<IPinDefinitionSymbol> pins = node.GetPins(filteredTypeIsSource);
                // OrderBy is stable and sorts false before true, so pins of the "Create" fragment
                // move behind all others.
                if (!node.IsAtomic)
                    pins = pins.OrderBy(p => p.FragmentId == "Create");

                int pinNumber = 0;
                foreach (var pin in pins)
                {
                    // Hidden pins are skipped unless they belong to a pin group, and skipped pins
                    // do not advance pinNumber.
                    if (pin.Visibility != PinVisibility.Visible && pin.PinGroupKind == PinGroupKind.None)
                        continue;

                    if (pin.IsInput &&
                        (pin.Type.IsDelegate() || pin.Type.IsCustomRegion()) &&
                        node.ApplicationKinds.Any(k => k.HasFlagFast(ElementKind.OperationCallFlag)))
                        continue;

                    var pinType = GetPinType(pin);

                    (ITypeSymbol sourceType, ITypeSymbol sinkType) = filteredTypeIsSource ? (filteredType, pinType) : (pinType, filteredType);
                    if (CanConnect(pinType, out var typeMap, filteredTypeIsSource) && HasImplementation(node, typeMap))
                    {
                        // Example: an adaptive node in the filter's category with an exact match
                        // on its second considered pin (pinNumber 1) gets penalty 64 + 1 = 65 and
                        // weight 1048511. A distance of 2^20 or more yields weight ≤ 0 and the pin
                        // is passed over.
                        var distance = (1 << 20) - GetDistance(pinType, pinNumber, node, filteredTypeIsSource);
                        if (distance > 0)
                            return new ConnectableResult(node, [pin], true, distance);
                    }

                    pinNumber++;
                }

                // With allowInvalidConnection the first ordered pin is returned even if it was
                // skipped above; it is null when the node has no pins.
                return new ConnectableResult(node, allowInvalidConnection ? [pins.FirstOrDefault()] : [], false, int.MinValue);

                ITypeSymbol GetPinType(IPinDefinitionSymbol pin)
                {
                    var pinType = pin.Type;
                    if (pinType is IConcreteTypeSymbol c)
                    {
                        // For pin groups, matching uses the element type: the first type argument
                        // for collections and the second for dictionaries.
                        return pin.PinGroupKind switch
                        {
                            PinGroupKind.Collection => c.Arguments[0],
                            PinGroupKind.Dictionary => c.Arguments[1],
                            _ => pinType,
                        };
                    }
                    return pinType;
                }
            }
        }

        /// <summary>
        /// Tries to match all variables in source to variables in sink.
        /// If the source or sink are not convertible, it returns false.
        /// </summary>
        bool CanConnect(ITypeSymbol type, out IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> typeMap, bool filteredTypeIsSource)
        {
            if (canConnectCache.TryGetValue((type, filteredTypeIsSource), out typeMap))
                return typeMap is not null;

            var (sourceType, sinkType) = filteredTypeIsSource ? (filteredType, type) : (type, filteredType);

            TypeUnification.TryToUnify(document.DefaultScope, sourceType, sinkType, out typeMap);

            // Cache the work done here
            canConnectCache[(type, filteredTypeIsSource)] = typeMap;

            return typeMap is not null;
        }

        bool HasImplementation(INodeDefinitionSymbol node, IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> typeMap)
        {
            // Skips specialization when the filter is itself a type parameter or when nothing
            // about the node depends on the type map.
            if (filteredType is ITypeParameterSymbol)
                return true;

            if (!node.IsParameterized())
                return true;

            if (!node.IsAdaptiveLeave && !node.NodeParameters.Any())
                return true;

            var nodeInstance = node.SpecializeAndInstantiateIfNecessary(null, typeMap);

            return HasImplementationCore(nodeInstance);
        }

        bool HasImplementationCore(INodeDefinitionSymbol nodeInstance)
        {
            // The result is cached per instantiated node, and the recursion over node parameters
            // reuses that cache.
            if (hasImplementationCache.TryGetValue(nodeInstance, out var result))
                return result;
            result = true;

            // For performance reasons only test for closed adaptive nodes
            if (nodeInstance.IsAdaptiveLeave && nodeInstance.IsClosed())
            {
                result = document.AdaptiveResolver.ResolveImplementation(nodeInstance, null).Success;
            }
            else
            {
                foreach (var nodeParam in nodeInstance.NodeParameters)
                {
                    if (!HasImplementationCore(nodeParam))
                    {
                        result = false;
                        break;
                    }
                }
            }
            // The assignment both stores and returns the result.
            return hasImplementationCache[nodeInstance] = result;
        }

        int GetDistance(ITypeSymbol otherType, int pinNumber, INodeDefinitionSymbol node, bool filteredTypeIsSource)
        {
            var (sourceType, sinkType) = filteredTypeIsSource ? (filteredType, otherType) : (otherType, filteredType);
            var distance = GetDistance(sourceType, sinkType);

            // Adding pinNumber on top of the flat penalty makes pins further along rank
            // progressively worse.
            if (pinNumber != 0)
                distance += notFirstPinPenalty + pinNumber;

            if (node.Kind.HasFlag(ElementKind.OperationFlag))
                distance += operationPenalty;

            if (!node.IsAdaptiveLeave)
                distance += noAdaptivePenalty;

            if (node.Smell.HasFlag(SymbolSmell.Advanced))
                distance += advancedPenalty;

            // Picking a pin from an operator which is not in the same category as the filter type 
            // hints at a completely unintended data flow and hence gets penalized
            if (node.ParentCategory.Category != filteredTypeCategory)
                distance += notCategoryOfFilteredType;

            if (node.Smell.HasFlag(SymbolSmell.Obsolete) ||
                node.Smell.HasFlag(SymbolSmell.Experimental))
                distance += experimentalOrObsoletePenalty;

            return distance;
        }

        int GetDistance(ITypeSymbol a, ITypeSymbol b)
        {
            if (distanceTable.TryGetValue((a, b), out var result))
                return result;

            result = GetDistanceCore(a, b);
            distanceTable[(a, b)] = result;
            return result;
        }

        int GetDistanceCore(ITypeSymbol a, ITypeSymbol b)
        {
            // A type parameter with a single concrete constraint is measured against that
            // constraint. Two type parameters are distance 0.
            if (b is ITypeParameterSymbol t)
            {
                if (t.TypeConstraints.Length == 1 && t.TypeConstraints[0].SinkType is IConcreteTypeSymbol c)
                    return GetDistance(a, c);

                return a is ITypeParameterSymbol ? 0 : typeParamPenalty;
            }
            else
            {
                if (a is ITypeParameterSymbol)
                    return typeParamPenalty;
                // Both sides are compared through their Definition when one exists, so differing
                // type arguments do not affect the distance.
                var aa = a as IConcreteTypeSymbol;
                var bb = b as IConcreteTypeSymbol;
                return GetDistanceCoreRecursiveTypeDefinitions(aa.Definition ?? aa, bb.Definition ?? bb);
            }
        }

        int GetDistanceCoreRecursiveTypeDefinitions(IConcreteTypeSymbol a, IConcreteTypeSymbol b)
        {
            if (a.Equals(b))
                return 0;

            if (b.IsObject())
                return typeObjectPenalty;

            // Each step up the supertype chain adds 1, taking the closest route. For example, two
            // levels below the target type gives distance 2.
            if (a.DirectSuperTypes.Any())
                return a.DirectSuperTypes.Min(s => GetDistance(s, b)) + 1;

            // Reached when no supertype path leads to b.
            return typeConversionOrWrongPinPenalty;
        }
    }
}
