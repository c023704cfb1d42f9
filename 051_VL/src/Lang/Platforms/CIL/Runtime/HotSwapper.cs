/*
 * Carries live runtime objects from a previous compilation over to the current one, rebuilding
 * each object whose type or content changed and reusing those that did not. The constructor maps
 * old emitted types to new ones, pauses the runtime graph and runs the new compilation's static
 * entry points. After that, callers pass root values to the public Swap method. Swap walks the
 * object graph depth first, converting primitives, rebuilding nodes, delegates and arrays, and
 * copying fields through cached populators. Shared identity is kept through FSwappedValues.
 * Disposing the swapper resumes the runtime, so Dispose must follow the last Swap call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using VL.Core;
using VL.Lang.Platforms.CIL.Cci;
using VL.Lang.Symbols;
using VL.Model;
using VL.Model.Comparers;

namespace VL.Lang.Platforms.CIL.Runtime
{
    /// <summary>
    /// Holds per-swap state: caches of mapped types, replaced instances, populators and NeedsSwap
    /// results that live only as long as one swap pass.
    /// </summary>
    public sealed class HotSwapper : IDisposable
    {
        private const BindingFlags bindingFlags = BindingFlags.NonPublic
            | BindingFlags.Public | BindingFlags.Instance;

        public readonly CilCompilation Compilation;

        /// <summary>
        /// Captures the name inside the angle brackets of nested type names of the form
        /// &lt;name&gt;c__DisplayClass..., so a closure class can be found again under the new
        /// declaring type.
        /// </summary>
        private static readonly Regex FClosureClassRegex = new Regex("^<(.*?)>c__DisplayClass", RegexOptions.Compiled);
        /// <summary>
        /// Captures the bracketed prefix of lambda-like method names such as &lt;name&gt;b__...,
        /// used to find the matching method on a swapped delegate target.
        /// </summary>
        private static readonly Regex FClosureMethodRegex = new Regex("^<(.*?)>[b|p]__", RegexOptions.Compiled);

        /// <summary>
        /// Maps each old instance to its replacement by reference, so objects reached through
        /// several paths or cycles are rebuilt once and stay shared. It is seeded with the
        /// old-to-new Type pairs, so Type objects held in the graph are replaced as well.
        /// </summary>
        private readonly Dictionary<object, object> FSwappedValues = new Dictionary<object, object>(ReferenceEqualityComparer<object>.Default);
        /// <summary>
        /// Old CLR type to new CLR type. GetNewType also stores derived entries here, including the
        /// typeof(object) fallback for types that cannot be resolved.
        /// </summary>
        private readonly Dictionary<Type, Type> FTypeMap;
        /// <summary>
        /// Field-copy delegates keyed by (old type, new type). They are built once per pair by
        /// CreatePopulator and reused for every instance of that pair.
        /// </summary>
        private readonly Dictionary<Tuple<Type, Type>, Action<NodeContext, object, object, int>> FPopulators = new Dictionary<Tuple<Type, Type>, Action<NodeContext, object, object, int>>();
        /// <summary>
        /// Memoized NeedsSwap answers per instance, compared by reference. A provisional false
        /// entry breaks cycles while the check recurses.
        /// </summary>
        private readonly Dictionary<object, bool> FCheckedValues = new Dictionary<object, bool>(ReferenceEqualityComparer<object>.Default);
        private readonly Dictionary<Type, bool> FCheckedTypes = new Dictionary<Type, bool>();
        private readonly IDisposable pauseLock;

        /// <summary>
        /// Counts Swap calls, including null and unchanged values.
        /// </summary>
        public int TraverseCount;
        /// <summary>
        /// Counts values that went past the unchanged shortcuts and were actually rebuilt.
        /// </summary>
        public int ChangeCount;

        public HotSwapper(CilCompilation previous, CilCompilation current, System.Threading.CancellationToken token)
        {
            Compilation = current;
            FTypeMap = new Dictionary<Type, Type>();
            // Two mapping passes are made: one for emitted type definitions and one for each
            // document's global method container, skipping documents that have none.
            BuildTypeMap(FTypeMap, previous.Definitions.OfType<IEmittedTypeDefinition>(), current.Definitions.OfType<IEmittedTypeDefinition>());
            BuildTypeMap(FTypeMap,
                previous.Documents.Select(d => d.GlobalMethodContainer).Where(t => t != null),
                current.Documents.Select(d => d.GlobalMethodContainer).Where(t => t != null));
            //Add initial values for the type pair
            foreach (var item in FTypeMap)
                FSwappedValues.Add(item.Key, item.Value);

            //Pause the runtime while we are swapping and resume it once the swap is done
            using (var timeout = new System.Threading.CancellationTokenSource(VL.UI.Core.Settings.Default.RuntimeHotSwapTimeout))
            using (var cts = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(token, timeout.Token))
                pauseLock = RuntimeGraph.Pause(cts.Token);

            // If notifying the factories or running static entry points throws, Dispose releases
            // the pause before the exception propagates, so a failed construction does not leave
            // the runtime paused.
            try
            {
                RuntimeGraph.OnSwapping(Compilation.SystemFactory);
                RuntimeGraph.OnSwapping(Compilation.UserFactory);

                // Static entry points run before any instance is swapped. Static state of the new
                // types therefore exists when the static-field matching in Swap reads it.
                Compilation.CallStaticEntryPoints();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Pairs each previous definition with at most one current definition. An unbound concrete
        /// symbol that TypeComparer finds equal wins. Otherwise the pairing falls back to the sole
        /// definition sharing the element identity. Definitions with zero or several candidates are
        /// left unmapped.
        /// </summary>
        private static void BuildTypeMap(Dictionary<Type, Type> typeMap, IEnumerable<IEmittedTypeDefinition> previous, IEnumerable<IEmittedTypeDefinition> current)
        {
            // The lookup returns an empty sequence for unknown ids, so a previous definition with
            // no counterpart simply ends up unmapped.
            var currentById = current.ToLookup(d => d.Element.Identity);
            foreach (var previousDefinition in previous)
            {
                var id = previousDefinition.Element.Identity;
                var definitions = currentById[id];
                var found = false;

                //New type in this compilation is related to the other definition using the .net definition symbol, because in this case it won't have a legit element id
                foreach (var definition in definitions)
                {
                    // Only symbols not yet bound to a .NET type are considered here. Those are
                    // freshly created types whose element id cannot be relied on.
                    var concreteDefinitionSymbol = definition.DefinitionSymbol as IConcreteTypeSymbol;
                    if (concreteDefinitionSymbol != null)
                        if (!concreteDefinitionSymbol.IsBoundToType)
                            if (TypeComparer.Instance.Equals(previousDefinition.DefinitionSymbol, concreteDefinitionSymbol))
                            {
                                //Replace .net type
                                AddToMap(typeMap, previousDefinition, definition);
                                found = true;
                                break;
                            }
                }

                //If not found, relate to the definition with the same element id if there is one, otherwise skip it
                if (!found)
                {
                    // Returns null when there are zero or several candidates, so ambiguous ids are
                    // not mapped at all.
                    var definition = definitions.SingleOrDefaultIfNoneOrMany();
                    if (definition != null)
                        AddToMap(typeMap, previousDefinition, definition);
                }
            }
        }

        private static void AddToMap(Dictionary<Type, Type> typeMap, IEmittedTypeDefinition previousDefinition, IEmittedTypeDefinition currentDefinition)
        {
            // Dictionary.Add throws if the same previous CLR type is mapped twice, so each
            // previous definition must resolve to one entry.
            typeMap.Add(previousDefinition.ClrDefinition, currentDefinition.ClrDefinition);
        }

        /// <summary>
        /// Entry point for a root value. It starts at depth 0 with a root NodeContext built from
        /// the given factory.
        /// </summary>
        public object Swap(object value, DocSymbols scope, Core.IVLFactory factory)
        {
            return Swap(value, scope, NodeContext.Create(0, factory), 0);
        }

        private object Swap(object value, DocSymbols scope, NodeContext context, int depth)
        {
            // A null value stays null. Otherwise the target type is whatever the value's own
            // runtime type maps to.
            var vt = value?.GetType();
            if (vt != null)
                return Swap(value, GetNewType(vt, FTypeMap), scope, context, depth);
            else
                return null;
        }

        private object Swap(object value, Type newBaseType, DocSymbols scope, NodeContext context, int depth)
        {
            return Swap(value, newBaseType, scope, null, context, depth);
        }

        /// <summary>
        /// Core recursive swap. The initializer is optional and supplies a value when the old value
        /// is null or must be replaced from scratch. Steps run in order: depth guard, null
        /// handling, unchanged shortcut, primitive conversion, reuse of an already swapped
        /// instance, then node, delegate or array handling, or generic field population.
        /// </summary>
        private object Swap(object value, Type newBaseType, DocSymbols scope, Func<NodeContext, object> initializer, NodeContext context, int depth)
        {
            // Stops runaway recursion. Depth grows by one per populated object level, so a chain
            // of 401 nested objects aborts the whole swap with an exception.
            if (depth > 400)
                throw new Exception("Hot swap failed! Object graph was too deep.");

            TraverseCount++;
            if (value == null)
            {
                // A null field gets a fresh value only when an initializer exists, for example a
                // managed field whose node must now be created.
                if (initializer == null)
                    return null;
                else
                    return initializer(context);
            }
            var oldType = value.GetType();
            // Same type and nothing reachable that needs swapping: the very same instance is kept.
            if (oldType == newBaseType && !NeedsSwap(value, scope, context.Factory))
                return value;

            object newValue;
            // Primitive, string and enum values are converted rather than copied. For example, an
            // int 5 going to a float field becomes 5f, while the string "abc" going to an int
            // fails conversion and gets the compilation's default value instead.
            if (oldType.IsPrimitiveOrStringOrEnum() && newBaseType.IsPrimitiveOrStringOrEnum())
            {
                try
                {
                    newValue = Convert.ChangeType(value, newBaseType);
                }
                catch (Exception)
                {
                    newValue = Compilation.DefaultClrValue(newBaseType, scope);
                }
            }
            else
            {
                // Value types are never looked up or stored, because each boxing produces a new
                // reference and would never match.
                if (!oldType.IsValueType)
                    if (FSwappedValues.TryGetValue(value, out newValue))
                        return newValue;

                // The mapped runtime type is preferred when it fits the declared target type.
                // Otherwise the declared base type is used, for example when a subtype was
                // removed.
                var newType = GetNewType(oldType, FTypeMap);
                if (!newBaseType.IsAssignableFrom(newType))
                    newType = newBaseType;

                if (oldType == newType && !NeedsSwap(value, scope, context.Factory))
                    return value;

                ChangeCount++;

                // Nodes are not copied field by field. They are disposed and recreated from the
                // new node description.
                var node = value as IVLNode;
                if (node != null)
                    return SwapNode(node, scope);

                if (value is Delegate && typeof(Delegate).IsAssignableFrom(newType))
                    return SwapDelegate(value as Delegate, oldType, newType, scope, context, depth);

                if (value is Array && typeof(Array).IsAssignableFrom(newType))
                    return SwapArray(value as Array, oldType, newType, scope, context, depth);

                // If hot swap is enabled create new value by VL so that it contains the correct initial values
                if (newType.GetCustomAttribute<HotSwapAttribute>(true) != null || newType.IsAbstract)
                {
                    newValue = (initializer != null ? initializer(context) : null)
                        ?? Compilation.CreateClrValue(newType, scope, context)
                        ?? Compilation.DefaultClrValue(newType, scope);
                }
                else
                {
                    // Create an uninitialized instance, its fields get populated below
                    newValue = FormatterServices.GetUninitializedObject(newType);
                }

                // The replacement is registered before its fields are populated, so cycles leading
                // back to this value resolve to the new instance instead of recursing forever.
                if (!oldType.IsValueType)
                    FSwappedValues.Add(value, newValue);

                Action<NodeContext, object, object, int> populator;
                // GetPopulator returns true only the first time a type pair is seen. Static field
                // matching therefore happens once per pair.
                if (GetPopulator(oldType, newType, scope, out populator))
                {
                    var oldStaticFields = oldType.GetRuntimeFields().Where(f => !f.IsLiteral && f.IsStatic).ToArray();
                    var newStaticFields = newType.GetRuntimeFields().Where(f => !f.IsLiteral && f.IsStatic).ToArray();
                    // Static fields are paired only when both types declare the same non-literal
                    // static field names in the same order. In that case each old static object is
                    // mapped to the corresponding new static object, so references to it elsewhere
                    // in the graph point at the new type's static instance.
                    if (oldStaticFields.Length == newStaticFields.Length
                        && oldStaticFields.Select(f => f.Name).SequenceEqual(newStaticFields.Select(f => f.Name)))
                    {
                        // Static fields are read through GetObjectData. The instance argument is
                        // not used for static fields.
                        var staticFieldValues = FormatterServices.GetObjectData(value, oldStaticFields);
                        var newStaticFieldValues = FormatterServices.GetObjectData(newValue, newStaticFields);
                        for (int i = 0; i < staticFieldValues.Length; i++)
                        {
                            var kvp = staticFieldValues[i];
                            if (kvp != null)
                            {
                                var oldPairType = kvp.GetType();
                                if (!oldPairType.IsValueType)
                                    FSwappedValues[kvp] = newStaticFieldValues[i];
                            }
                        }
                    }
                }

                // The populator fills newValue's fields by recursively swapping the old field
                // values at depth + 1.
                try
                {
                    populator(context, value, newValue, depth + 1);
                }
                catch (Exception)
                {
                    // On failure the old value is disposed best effort, with disposal errors
                    // swallowed, and a fresh value is built through the same fallback chain as
                    // above. The entry in FSwappedValues still points at the abandoned instance.
                    try
                    {
                        (value as IDisposable)?.Dispose();
                    }
                    catch (Exception)
                    {
                    }

                    newValue = (initializer != null ? initializer(context) : null)
                        ?? Compilation.CreateClrValue(newType, scope, context)
                        ?? Compilation.DefaultClrValue(newType, scope);
                }
                // Both sides are notified only when a distinct object actually replaced the old
                // one.
                if (newValue != value)
                {
                    (value as INotifyHotSwapped)?.SwappedOut(newValue);
                    (newValue as INotifyHotSwapped)?.SwappedIn(value);
                }
                return newValue;
            }

            return newValue;
        }

        /// <summary>
        /// Memoizing wrapper around MapType. For types MapType cannot resolve it falls back to a
        /// mapped type from a dynamic assembly with the same full name, and finally to
        /// typeof(object). Every outcome is cached, including the object fallback.
        /// </summary>
        private Type GetNewType(Type type, Dictionary<Type, Type> typeMap)
        {
            Type result;
            if (!typeMap.TryGetValue(type, out result))
            {
                result = MapType(type, typeMap);
                if (result == null)
                {
                    if (type.Assembly.IsDynamic)
                        result = typeMap.Values.FirstOrDefault(t => (t.Assembly.IsDynamic) && (t.FullName == type.FullName));
                    if (result == null)
                        result = typeof(object);
                }
                typeMap.Add(type, result);
            }
            return result;
        }

        /// <summary>
        /// Decides whether an instance of an unchanged type still has to be rebuilt because
        /// something reachable from it changed. Results are cached per instance.
        /// </summary>
        private bool NeedsSwap(object value, DocSymbols scope, Core.IVLFactory factory)
        {
            if (value == null)
                return false;

            var valueType = value.GetType();
            if (valueType.IsPrimitiveOrStringOrEnum())
                return false;

            bool result;
            if (!TryGetCheckedValue(value, out result))
            {
                // The provisional false marks the value as in progress, so a cycle back to it ends
                // the recursion instead of looping.
                SetCheckedState(value, false);

                // Hack to check if node needs to be swapped. Although the node type does not change it could be that the description of the node is different. But sadly we don't have any information about the location of the node at this point
                var node = value as IVLNode;
                // A node needs a swap when the scope holds a description for the element id on top
                // of its path and that description differs from the node's current one.
                if (node != null)
                {
                    var path = node.Context.Path;
                    // The top of the path stack is taken as the node's own element id.
                    var elementId = path.Stack.Peek();
                    var previousNodeDescription = node.NodeDescription;
                    var newNodeDescription = scope.GetNodeDescription(elementId);

                    // There exist a new node description -> swap
                    result = newNodeDescription != null && (previousNodeDescription != newNodeDescription);
                }
                else if (CouldNeedSwap(valueType, factory))
                {
                    var vlObject = value as IVLObject;
                    if (valueType.IsPatched() && vlObject != null)
                    {
                        // Patched VL objects are inspected through their VL property model rather
                        // than CLR fields.
                        result = vlObject.Type.AllProperties.Any(p => NeedsSwap(p.GetValue(vlObject), scope, factory));
                    }
                    else if (valueType.IsArray)
                    {
                        // Only the first 8 elements are sampled, so a change that appears only in
                        // later elements is not detected here.
                        result = (value as Array).Cast<object>().Take(8).Any(v => NeedsSwap(v, scope, factory));
                    }
                    else
                    {
                        // Other objects are inspected through their hot-swap fields, recursing
                        // into each field value.
                        result = FormatterServices.GetObjectData(value, valueType.GetHotSwapFields())
                            .Any(f => NeedsSwap(f, scope, factory));
                    }
                }

                SetCheckedState(value, result);
            }
            return result;
        }

        private bool TryGetCheckedValue(object value, out bool result)
        {
            return FCheckedValues.TryGetValue(value, out result);
        }

        private void SetCheckedState(object value, bool result)
        {
            FCheckedValues[value] = result;
        }

        /// <summary>
        /// Type-level prefilter for NeedsSwap. It is cached per type, so instances of types that
        /// can never contain swappable content are skipped without walking them.
        /// </summary>
        private bool CouldNeedSwap(Type type, Core.IVLFactory factory)
        {
            bool result;
            if (!FCheckedTypes.TryGetValue(type, out result))
            {
                // Stores a provisional answer before the real computation. A type whose fields
                // refer back to itself reads this entry instead of recursing without end. The line
                // after it overwrites the entry with the final result.
                FCheckedTypes[type] = type.IsPatched() || type.IsInterface;
                FCheckedTypes[type] = result = CouldNeedSwap_(type, factory);
            }
            return result;
        }

        private bool CouldNeedSwap_(Type type, Core.IVLFactory factory)
        {
            // For object and interface-typed values the answer depends on whether the factory
            // knows the type. IFrameClock is always excluded.
            if ((type == typeof(object)) || type.IsInterface)
            {
                if (type == typeof(VL.Lib.Animation.IFrameClock))
                    return false;

                return factory.IsKnownType(type);
            }

            // A patched type that maps to a different real type may need a swap. One that maps to
            // typeof(object) could not be resolved, so it does not count. An unchanged patched
            // type needs a swap only if one of its hot-swap fields could.
            if (type.IsPatched())
            {
                var newType = GetNewType(type, FTypeMap);
                if (newType != type)
                    return (newType != typeof(object));

                return type.GetHotSwapFields().Any(fi => CouldNeedSwap(fi.FieldType, factory));
            }

            // Arrays and constructed generics defer to their element or argument types. Any other
            // type never needs a swap.
            if (type.IsArray)
                return CouldNeedSwap(type.GetElementType(), factory);

            if (type.IsGenericType)
                return type.GetGenericArguments().Any(a => CouldNeedSwap(a, factory));

            return false;
        }
        #region Type Resolution

        /// <summary>
        /// Equates type symbols by element identity and then by structurally equal type arguments,
        /// falling back to the symbols' own Equals. The hash uses only the element identity, so
        /// symbols equal by identity share a hash.
        /// </summary>
        private sealed class TypeComparer : IEqualityComparer<ITypeSymbol>
        {
            public static readonly TypeComparer Instance = new TypeComparer();
            public bool Equals(ITypeSymbol x, ITypeSymbol y)
            {
                if (object.ReferenceEquals(x, y))
                    return true;

                if (ByIdentity.Equals(x.Element, y.Element))
                {
                    var xc = x as IConcreteTypeSymbol;
                    var yc = y as IConcreteTypeSymbol;
                    if (xc != null && yc != null)
                        return xc.Arguments.SequenceEqual(yc.Arguments, this);
                }

                return x.Equals(y);
            }

            public int GetHashCode(ITypeSymbol obj)
            {
                var e = obj.Element;
                if (e == null)
                    return obj.GetHashCode();
                return e.Identity.GetHashCode();
            }
        }

        /// <summary>
        /// Treats two CLR types as equal when both map to the same new type through GetNewType.
        /// Mapping old types can add entries to FTypeMap.
        /// </summary>
        private sealed class RTypeComparer : IEqualityComparer<Type>
        {
            readonly HotSwapper FSwapper;

            public RTypeComparer(HotSwapper swapper)
            {
                FSwapper = swapper;
            }

            public bool Equals(Type x, Type y)
            {
                var newtypeX = FSwapper.GetNewType(x, FSwapper.FTypeMap);
                var newtypeY = FSwapper.GetNewType(y, FSwapper.FTypeMap);
                return newtypeX.Equals(newtypeY);
            }

            public int GetHashCode(Type obj)
            {
                // A constant hash puts every type in one bucket, so equality is decided entirely
                // by Equals after mapping.
                return 0;
            }
        }
        /// <summary>
        /// Matches methods by name, mapped return type and mapped parameter types in order. Used to
        /// recognise closure classes that have the same method set.
        /// </summary>
        private sealed class MethodComparer : IEqualityComparer<MethodInfo>
        {
            readonly RTypeComparer FComparer;

            public MethodComparer(RTypeComparer comparer)
            {
                FComparer = comparer;
            }

            public bool Equals(MethodInfo x, MethodInfo y)
            {
                if (x.Name != y.Name)
                    return false;

                if (!FComparer.Equals(x.ReturnType, y.ReturnType))
                    return false;

                // Parameter lists must have the same length and pairwise equal mapped types.
                return x.GetParameters().Select(p => p.ParameterType).SequenceEqual(y.GetParameters().Select(p => p.ParameterType), FComparer);

            }

            public int GetHashCode(MethodInfo obj)
            {
                return obj.Name.GetHashCode();
            }
        }

        /// <summary>
        /// Structurally rebuilds a type from mapped parts: array element, generic definition and
        /// arguments, declaring type, pointer and by-ref element. It resolves only sealed patched
        /// types, mapping them to their document's global method container, and returns null for
        /// other patched types. Non-patched leaf types are returned unchanged.
        /// </summary>
        private Type MapType(Type type, Dictionary<Type, Type> typeMap)
        {
            if (type.IsArray)
            {
                var elementType = GetNewType(type.GetElementType(), typeMap);
                var rank = type.GetArrayRank();
                // Multi-dimensional arrays keep their rank. A rank-1 array uses MakeArrayType() so
                // it stays a plain vector type.
                if (rank > 1)
                    return elementType.MakeArrayType(rank);
                else
                    return elementType.MakeArrayType();
            }

            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                var genericTypeDefinition = GetNewType(type.GetGenericTypeDefinition(), typeMap);
                var genericArgumentTypes = type.GetGenericArguments().Select(a => GetNewType(a, typeMap)).ToArray();
                return genericTypeDefinition.MakeGenericType(genericArgumentTypes);
            }

            // A nested type changes only if its declaring type changed. Otherwise the type itself
            // is kept.
            if (type.IsNested)
            {
                var declaringType = GetNewType(type.DeclaringType, typeMap);
                if (declaringType != type.DeclaringType)
                {
                    var match = FClosureClassRegex.Match(type.Name);
                    if (match.Success)
                    {
                        var className = match.Groups[1];

                        var classTypes = declaringType.GetNestedTypes(BindingFlags.Public 
                            | BindingFlags.NonPublic
                            | BindingFlags.Static 
                            | BindingFlags.Instance).Where(c => c.Name.StartsWith($"<{className}>")).ToArray();
                        // With exactly one nested type whose name starts with the captured prefix,
                        // that type is taken directly.
                        if (classTypes.Length == 1)
                            return classTypes[0];

                        var comparer = new RTypeComparer(this);
                        var methodComparer = new MethodComparer(comparer);
                        // When several candidates share the prefix, the one whose instance methods
                        // match the old type's set under MethodComparer is chosen. If zero or
                        // several match, the old type is kept.
                        classTypes = classTypes.Where(c =>
                        {
                            var m1 = c.GetMethods(BindingFlags.Public
                            | BindingFlags.NonPublic
                            | BindingFlags.Instance).ToHashSet(methodComparer);

                            var m2 = type.GetMethods(BindingFlags.Public
                            | BindingFlags.NonPublic
                            | BindingFlags.Instance);

                            return m1.SetEquals(m2);

                        }).ToArray();

                        if (classTypes.Length == 1)
                            return classTypes[0];

                        return type;
                    }
                    // Non-closure nested types are looked up by name. A null result makes
                    // GetNewType fall back further.
                    return declaringType.GetNestedType(type.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                }
                return type;
            }

            if (type.IsPointer)
            {
                return GetNewType(type.GetElementType(), typeMap).MakePointerType();
            }

            if (type.IsByRef)
            {
                return GetNewType(type.GetElementType(), typeMap).MakeByRefType();
            }

            if (type.IsPatched())
            {
                var id = type.GetTracingId();
                // Only sealed patched types are mapped here, by looking up the document whose
                // identity equals the type's tracing id.
                if (type.IsSealed)
                {
                    var document = Compilation.DocumentMap.FirstOrDefault(e => e.Key.Document.Identity == id).Value;
                    if (document != null)
                        return document.GlobalMethodContainer?.ClrDefinition;
                }
                return null;
            }

            return type;
        }
        #endregion

        /// <summary>
        /// Disposes the old node and recreates it from the current description for its element id
        /// in the same context. If no description exists the result is null. The mapping is
        /// recorded so later references get the same new node.
        /// </summary>
        private IVLNode SwapNode(IVLNode node, DocSymbols scope)
        {
            var context = node.Context;

            //New value can only be another IVLNode
            var path = context.Path;
            var elementId = path.Stack.Peek();
            var newNodeDescription = scope.GetNodeDescription(elementId);

            node.Dispose();

            var newValue = newNodeDescription?.CreateInstance(context);
            FSwappedValues.Add(node, newValue);

            return newValue;
        }

        /// <summary>
        /// Swaps the delegate's target first and rebinds the method only when the target changed. A
        /// delegate whose target is unchanged, including one with a null target, is returned as is.
        /// </summary>
        private Delegate SwapDelegate(Delegate value, Type oldType, Type newType, DocSymbols scope, NodeContext context, int depth)
        {
            var bindingFlags = BindingFlags.NonPublic
                | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

            var target = value.Target;
            var method = value.Method;
            var swappedTarget = Swap(target, scope, context, depth);

            object swappedValue;
            //Handled
            if (FSwappedValues.TryGetValue(value, out swappedValue))
                return swappedValue as Delegate;

            if (swappedTarget != target)
            {
                // The method is looked up on the new target's runtime type, matched against the
                // new delegate type's Invoke signature.
                var newMethod = GetNewMethod(swappedTarget.GetType(), bindingFlags, method, newType);
                if (newMethod != null)
                {
                    // A different method requires a new delegate. If the method is unchanged, the
                    // existing delegate is retargeted by writing its private _target field through
                    // reflection.
                    if (newMethod != method)
                    {
                        swappedValue = Delegate.CreateDelegate(newType, swappedTarget, newMethod);
                        FSwappedValues.Add(value, swappedValue);
                        return swappedValue as Delegate;
                    }
                    else
                    {
                        oldType.GetField("_target", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(value, swappedTarget);
                        return value;
                    }
                }
                // No matching method was found, so the delegate is dropped and null is returned.
                return null;
            }
            return value;
        }

        private Array SwapArray(Array value, Type oldType, Type newType, DocSymbols scope, NodeContext context, int depth)
        {
            // The new array has the same length as the old one. It is registered before its
            // elements are filled so cycles through it resolve. Elements are swapped at the same
            // depth as the array.
            var newArray = Array.CreateInstance(newType.GetElementType(), value.Length);
            FSwappedValues.Add(value, newArray);
            for (int i = 0; i < value.Length; i++)
            {
                var v = value.GetValue(i);
                var newValue = Swap(v, newType.GetElementType(), scope, context, depth);
                newArray.SetValue(newValue, i);
            }
            return newArray;
        }

        /// <summary>
        /// Finds the counterpart of oldMethod on newType. For lambda-like names it picks a method
        /// with the same bracket prefix and the delegate's Invoke signature, with the return type
        /// placed first. If several match, the exact old name is preferred. Other names are matched
        /// by exact name and signature, walking up base types until oldMethod itself is returned.
        /// </summary>
        private static MethodInfo GetNewMethod(Type newType, BindingFlags bindingFlags, MethodInfo oldMethod, Type newDelegateType)
        {
            var match = FClosureMethodRegex.Match(oldMethod.Name);
            if (match.Success)
            {
                var methodName = match.Groups[1];

                var invokeMethod = newDelegateType.GetMethod("Invoke");
                // The signature is written as (return type, parameter types...). For example,
                // Func<int, string> becomes [string, int], and candidates are compared in the same
                // form.
                var invokeSignature = invokeMethod.GetParameters().Select(p => p.ParameterType).StartWith(invokeMethod.ReturnType).ToArray();
                var newMethods = newType.GetMethods(bindingFlags)
                    .Where(t => t.Name.StartsWith($"<{methodName}>"))
                    .Where(c => c.GetParameters().Select(p => p.ParameterType).StartWith(c.ReturnType).SequenceEqual(invokeSignature)).ToArray();
                if (newMethods.Length == 1)
                    return newMethods[0];

                var method = newMethods.FirstOrDefault(c => c.Name == oldMethod.Name);
                if (method != null)
                    return method;

                // The lambda-like branch returns null when nothing matches. It does not search
                // base types.
                return null;
            }
            else
            {
                var methods = newType.GetMethods(bindingFlags).Where(m => m.Name == oldMethod.Name).ToArray();

                var invokeMethod = newDelegateType.GetMethod("Invoke");
                var invokeSignature = invokeMethod.GetParameters().Select(p => p.ParameterType).StartWith(invokeMethod.ReturnType).ToArray();
                var result = methods.FirstOrDefault(c => c.GetParameters().Select(p => p.ParameterType).StartWith(c.ReturnType).SequenceEqual(invokeSignature));
                if (result != null)
                    return result;
            }

            var baseType = newType.BaseType;
            if (baseType != null)
            {
                return GetNewMethod(baseType, bindingFlags, oldMethod, newDelegateType);
            }

            return oldMethod;
        }

        /// <summary>
        /// Returns the cached populator for the type pair or creates it. The return value reports
        /// whether it was newly created, not whether a populator exists.
        /// </summary>
        private bool GetPopulator(Type oldType, Type newType, DocSymbols scope, out Action<NodeContext, object, object, int> result)
        {
            var key = Tuple.Create(oldType, newType);
            if (!FPopulators.TryGetValue(key, out result))
            {
                result = CreatePopulator(oldType, newType, scope);
                FPopulators.Add(key, result);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a delegate that copies an old instance's hot-swap fields into a new instance. All
        /// reflection and matching work is done once here: field index maps in both directions,
        /// initializers for managed or unmatched fields, sub-context factories, and the old managed
        /// fields that have no counterpart and must be disposed.
        /// </summary>
        private Action<NodeContext, object, object, int> CreatePopulator(Type oldType, Type newType, DocSymbols scope)
        {
            var oldFields = oldType.GetHotSwapFields();
            var newFields = newType.GetHotSwapFields();

            // fieldMap[i] gives the old field index feeding new field i, or -1. inverseFieldMap
            // maps old fields to new ones and finds old fields that disappeared.
            var fieldMap = GetFieldMap(newType, oldFields, newFields);
            var inverseFieldMap = GetFieldMap(oldType, newFields, oldFields);

            var fieldInitializers = new Func<NodeContext, object>[newFields.Length];
            var contexts = new Func<NodeContext, NodeContext>[newFields.Length];
            var fieldsToDispose = new HashSet<int>();

            for (int i = 0; i < newFields.Length; i++)
            {
                var fieldIndex = fieldMap[i];
                var fieldInfo = newFields[i];

                // Managed fields get a sub-context named by their tracing id. They are initialized
                // from the scope's node description when the id resolves to a node symbol, and
                // otherwise from a CLR value creator.
                if (fieldInfo.GetIsManaged())
                {
                    var id = fieldInfo.GetElementAttribute().TracingId;
                    contexts[i] = c => c.CreateSubContext(id);

                    // Create new value from node in scope if one exists.
                    var symbol = scope.GetSymbol(id) ?? scope.Compilation.GetSymbol(id);
                    if (symbol is INodeSymbol)
                    {
                        var nodeDescription = scope.GetNodeDescription(id);
                        if (nodeDescription != null)
                        {
                            fieldInitializers[i] = c => nodeDescription.CreateInstance(c);
                            continue;
                        }
                    }

                    fieldInitializers[i] = c => Compilation.GetCreateClrValueCreator(fieldInfo.FieldType, scope)?.Invoke(c);
                }
                else if (fieldIndex == -1)
                {
                    fieldInitializers[i] = _ => Compilation.GetDefaultClrValueCreator(fieldInfo.FieldType, scope)?.Invoke();
                }
            }

            for (int i = 0; i < oldFields.Length; i++)
            {
                // Only managed old fields that no new field takes over are disposed after
                // population.
                if (inverseFieldMap[i] == -1 && oldFields[i].GetIsManaged())
                {
                    fieldsToDispose.Add(i);
                }
            }

            return new Action<NodeContext, object, object, int>(
                (context, value, newValue, depth) =>
                {
                    //Same reference -> no swap
                    var needSwap = value != newValue;

                    //Update context for IVLObject instances which might contain an element path. The idea is to bring it up to
                    //date.
                    context = (value as IVLObject)?.Context ?? context;

                    //As long as no swap is needed iterate the original array, because the CLR would clone the field value object array.
                    var oldFieldsValue = FormatterServices.GetObjectData(value, oldFields);
                    var newFieldsValue = needSwap ? new object[newFields.Length] : oldFieldsValue;

                    // The arrays differ only when a separate new instance is being populated.
                    if (oldFieldsValue != newFieldsValue)
                    {
                        for (int i = 0; i < newFieldsValue.Length; i++)
                        {
                            //Initializer which is used if the enabled swap attribute got removed or the value is null in case of lifted fields.
                            var initializer = fieldInitializers[i];

                            var inverttedFieldIndex = fieldMap[i];
                            object newFieldValue;

                            var ctx = contexts[i]?.Invoke(context) ?? context;
                            // A matched field swaps the old value toward the new field type, using
                            // the initializer as a fallback. An unmatched one is built from its
                            // initializer alone.
                            if (inverttedFieldIndex >= 0)
                            {
                                var oldFieldValue = oldFieldsValue[inverttedFieldIndex];
                                newFieldValue = Swap(oldFieldValue, newFields[i].FieldType, scope, initializer, ctx, depth);
                            }
                            else
                            {
                                //No old value found. Do a normal initialization. Normally only hit by IEnvironment top level state variables
                                newFieldValue = initializer(ctx);
                            }
                            newFieldsValue[i] = newFieldValue;
                        }

                        //Dispose now unused fields
                        foreach (var index in fieldsToDispose)
                        {
                            var disposable = oldFieldsValue[index] as IDisposable;
                            if (disposable != null)
                                disposable.Dispose();
                        }
                    }
                    else
                    {
                        for (int i = 0; i < oldFieldsValue.Length; i++)
                        {
                            var ctx = contexts[i]?.Invoke(context) ?? context;
                            var oldFieldValue = oldFieldsValue[i];
                            var newFieldValue = Swap(oldFieldValue, newFields[i].FieldType, scope, fieldInitializers[i], ctx, depth);
                            if (newFieldValue != oldFieldValue)
                            {
                                newFieldsValue[i] = newFieldValue;
                                needSwap = true;
                            }
                        }
                    }

                    // Writing happens once, with every new field value, and only when something
                    // changed or a different instance is being filled.
                    if (needSwap)
                        FormatterServices.PopulateObjectMembers(newValue, newFields, newFieldsValue);
                }
               );
        }

        /// <summary>
        /// Pairs new fields with old fields. Patched types are matched by tracing id and others by
        /// field name, and the same index is checked before a linear search. Example: old [a, b, c]
        /// and new [a, c, d] give [0, 2, -1], unless CheckType rejects a pair's types, which also
        /// yields -1.
        /// </summary>
        private static int[] GetFieldMap(Type newType, FieldInfo[] oldFields, FieldInfo[] newFields)
        {
            var result = new int[newFields.Length];

            if (newType.IsPatched())
            {
                for (int i = 0; i < newFields.Length; i++)
                {
                    var newField = newFields[i];
                    var id = newField.GetTracingId();
                    //Common case: Fields share the same index
                    var oldField = oldFields.ElementAtOrDefault(i);
                    if (oldField != null)
                    {
                        if (oldField.GetTracingId() == id)
                        {
                            result[i] = CheckType(i, oldField, newField);
                            continue;
                        }
                    }
                    //Find old field
                    var found = false;
                    for (int j = 0; j < oldFields.Length; j++)
                    {
                        oldField = oldFields[j];
                        if (oldField.GetTracingId() == id)
                        {
                            found = true;
                            result[i] = CheckType(j, oldField, newField);
                            break;
                        }
                    }
                    if (!found)
                        result[i] = -1;
                }
            }
            else
            {
                for (int i = 0; i < newFields.Length; i++)
                {
                    var newField = newFields[i];
                    var name = newField.Name;
                    //Common case: Fields share the same index
                    var oldField = oldFields.ElementAtOrDefault(i);
                    if (oldField != null)
                    {
                        if (oldField.Name == name)
                        {
                            result[i] = CheckType(i, oldField, newField);
                            continue;
                        }
                    }
                    //Find old field
                    var found = false;
                    for (int j = 0; j < oldFields.Length; j++)
                    {
                        oldField = oldFields[j];
                        if (oldField.Name == name)
                        {
                            found = true;
                            result[i] = CheckType(j, oldField, newField);
                            break;
                        }
                    }
                    if (!found)
                        result[i] = -1;
                }
            }

            return result;
        }

        /// <summary>
        /// Accepts a field pair whose types are compatible enough to carry a value: identical
        /// types, the same generic definition, two arrays, patched types with the same tracing id,
        /// or two primitive, string or enum types, which Swap converts. Two generics with different
        /// definitions are rejected outright.
        /// </summary>
        private static int CheckType(int index, FieldInfo oldField, FieldInfo newField)
        {
            var nt = newField.FieldType;
            var ot = oldField.FieldType;
            if (ot == nt)
                return index;

            if (ot.IsGenericType && nt.IsGenericType)
            {
                if (ot.GetGenericTypeDefinition() == nt.GetGenericTypeDefinition())
                    return index;
            }
            else
            {
                if (ot.IsArray && nt.IsArray)
                    return index;

                if (ot.IsPatched() && nt.IsPatched())
                {
                    if (ot.GetTracingId() == nt.GetTracingId())
                        return index;
                }
                else if (ot.IsPrimitiveOrStringOrEnum() && nt.IsPrimitiveOrStringOrEnum())
                    return index;
            }

            return -1;
        }

        /// <summary>
        /// Releases the runtime pause and notifies both factories that swapping has ended. If the
        /// pause was never obtained, nothing happens.
        /// </summary>
        public void Dispose()
        {
            if (pauseLock != null)
            {
                pauseLock.Dispose();
                RuntimeGraph.OnSwapped(Compilation.SystemFactory);
                RuntimeGraph.OnSwapped(Compilation.UserFactory);
            }
        }
    }
}
