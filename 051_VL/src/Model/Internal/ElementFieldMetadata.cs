using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Reflection;

namespace VL.Model.Internal;

/// <summary>
/// Metadata for a single element field, containing compiled delegates for efficient access.
/// </summary>
internal class ElementFieldMetadata
{
    /// <summary>
    /// Gets or sets the name of the field.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the field info for reflection-based access (kept for reference if needed).
    /// </summary>
    public FieldInfo Field { get; set; }

    /// <summary>
    /// Gets or sets the type that declares this field.
    /// </summary>
    public Type DeclaringType { get; set; }

    /// <summary>
    /// Gets or sets the compiled getter function.
    /// Returns the field value as an object.
    /// </summary>
    public Func<Element, object> Getter { get; set; }

    /// <summary>
    /// Gets or sets the compiled With method invoker.
    /// Takes the target element and the new field value, returns the modified element.
    /// </summary>
    public Func<Element, object, Element>? WithMethodInvoker { get; set; }
}

/// <summary>
/// Provides metadata about element fields for reflection-based operations with caching.
/// Uses compiled expressions to replace reflection calls in hot paths.
/// </summary>
internal static class ElementFieldMetadataProvider
{
    /// <summary>
    /// Shared by the comparer and the applicator, so both use the same field names and order.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, ElementFieldMetadata[]> Cache = new();

    /// <summary>
    /// Gets the cached field metadata for a given element type.
    /// </summary>
    /// <param name="type">The element type to get fields for.</param>
    /// <returns>Cached field metadata array.</returns>
    public static ElementFieldMetadata[] GetFields(Type type) => Cache.GetOrAdd(type, BuildFieldMetadata);

    /// <summary>
    /// Builds compiled metadata for all fields of an element type.
    /// Inspects the type hierarchy to find all lowercase immutable fields and their corresponding With methods.
    /// </summary>
    /// <param name="type">The element type to analyze.</param>
    /// <returns>Array of compiled field metadata.</returns>
    private static ElementFieldMetadata[] BuildFieldMetadata(Type type)
    {
        var metadata = new List<ElementFieldMetadata>();
        var processedFieldNames = new HashSet<string>();

        // Pre-build complete method map for O(1) lookups
        // This eliminates O(inheritance_depth × field_count × method_count) complexity
        var methodMap = BuildWithMethodsMap(type);

        // Walk up the inheritance hierarchy to find all fields
        Type? currentType = type;
        // Fields are collected from the most derived type upwards, so a derived field hides a base
        // field with the same name.
        while (currentType != null && currentType != typeof(object))
        {
            var fields = currentType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);

            foreach (var field in fields)
            {
                // Skip if already processed (from derived class)
                if (processedFieldNames.Contains(field.Name))
                    continue;

                // Skip untracked fields
                if (ShouldSkipField(field, type))
                    continue;

                processedFieldNames.Add(field.Name);

                // Pre-build getter expression: (Element e) => (object)((TypedElement)e).field
                var elementParam = Expression.Parameter(typeof(Element), "element");
                // The getter casts to the declaring type, so it works for any element that derives
                // from it.
                var getterExpr = Expression.Lambda<Func<Element, object>>(
                    Expression.Convert(
                        Expression.Field(
                            Expression.Convert(elementParam, currentType),
                            field),
                        typeof(object)),
                    elementParam);

                var getter = getterExpr.Compile();

                // Use cached method lookup instead of per-field reflection
                // Handle methods with multiple overloads by preferring the one matching the field type
                string fieldPascalCase = char.ToUpper(field.Name[0]) + field.Name.Substring(1);
                // Every tracked field must have a With method, otherwise building metadata throws
                // for the whole type.
                if (!methodMap.TryGetValue(fieldPascalCase, out var candidateMethods))
                {
                    throw new InvalidOperationException(
                        $"With method 'With{fieldPascalCase}' not found on type '{type.Name}'. " +
                        $"The code generator should have created this method for field '{field.Name}'.");
                }

                // If multiple overloads exist, find the one that matches the field type exactly
                MethodInfo? withMethod = null;
                if (candidateMethods.Count == 1)
                {
                    withMethod = candidateMethods[0];
                }
                else
                {
                    // Multiple overloads - select the one that takes the exact field type
                    withMethod = candidateMethods.FirstOrDefault(m =>
                        m.GetParameters()[0].ParameterType == field.FieldType);

                    if (withMethod == null)
                    {
                        throw new InvalidOperationException(
                            $"Multiple overloads of 'With{fieldPascalCase}' found on type '{type.Name}', " +
                            $"but none matches the field type '{field.FieldType.Name}'. " +
                            $"Available overloads: {string.Join(", ", candidateMethods.Select(m => m.GetParameters()[0].ParameterType.Name))}");
                    }
                }

                // Pre-build With method invoker expression: (Element target, object value) => (Element)((TypedElement)target).WithXxx((FieldType)value)
                var withMethodInvoker = BuildWithMethodInvoker(type, withMethod);

                metadata.Add(new ElementFieldMetadata
                {
                    Name = field.Name,
                    Field = field,
                    DeclaringType = currentType,
                    Getter = getter,
                    WithMethodInvoker = withMethodInvoker
                });
            }

            currentType = currentType.BaseType;
        }

        return metadata.ToArray();
    }

    /// <summary>
    /// Pre-builds a map from method name suffix (e.g., "Label") to MethodInfo.
    /// This eliminates repeated reflection calls by scanning methods once per type.
    /// </summary>
    private static Dictionary<string, List<MethodInfo>> BuildWithMethodsMap(Type type)
    {
        var map = new Dictionary<string, List<MethodInfo>>();

        // Only public one-argument methods are gathered; a method such as "Within" also yields a
        // suffix but is only chosen when a field's name matches it.
        var withMethods = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .Where(m => m.Name.StartsWith("With") && m.GetParameters().Length == 1);

        foreach (var method in withMethods)
        {
            string suffix = method.Name.Substring(4); // Remove "With" prefix
            if (!map.TryGetValue(suffix, out var methodList))
            {
                methodList = new List<MethodInfo>();
                map[suffix] = methodList;
            }
            methodList.Add(method);
        }

        return map;
    }

    /// <summary>
    /// Builds a compiled method invoker for a With method.
    /// </summary>
    private static Func<Element, object, Element> BuildWithMethodInvoker(Type type, MethodInfo method)
    {
        var targetParam = Expression.Parameter(typeof(Element), "target");
        var valueParam = Expression.Parameter(typeof(object), "value");

        // Convert target element to specific type
        var convertedTarget = Expression.Convert(targetParam, type);

        // Convert value to parameter type
        var paramInfo = method.GetParameters()[0];
        // Unboxes or casts the value; a value of the wrong type throws at call time.
        var convertedValue = Expression.Convert(valueParam, paramInfo.ParameterType);

        // Call the method and convert result back to Element
        var call = Expression.Call(convertedTarget, method, convertedValue);
        // Assumes the With method returns an Element or a subtype.
        var resultConverted = Expression.Convert(call, typeof(Element));

        var lambda = Expression.Lambda<Func<Element, object, Element>>(resultConverted, targetParam, valueParam);

        return lambda.Compile();
    }

    /// <summary>
    /// Determines if a field should be skipped during reflection-based comparison and With method generation.
    /// </summary>
    private static bool ShouldSkipField(FieldInfo field, Type elementType)
    {
        // Skip compilation artifacts
        if (field.Name == "identity")
            return true;

        // Skip Compound's children (handled separately)
        if (field.Name == "children")
            return true;

        // Skip compilation-time helper fields
        if (field.Name == "lookupTable" || field.Name == "inefficiencyLoad")
            return true;

        // Skip fields marked with IgnoreInEqualityComparisonAttribute
        if (field.GetCustomAttribute<IgnoreInEqualityComparisonAttribute>() != null)
            return true;

        // Only the lowercase fields are tracked (the caches FCanvas, FPins ... are not)
        if (char.IsUpper(field.Name[0]))
            return true;

        return false;
    }
}

/// <summary>
/// Specifies the type of change between two elements.
/// </summary>
public enum DiffType
{
    /// <summary>
    /// Element content was modified (fields changed) but identity and structure remain the same.
    /// Example: A prompt message edit where the element ID stays the same.
    /// </summary>
    Modified,

    /// <summary>
    /// Element was completely replaced with a new element (different ID or incompatible structure).
    /// Example: A node was deleted and recreated with a new ID.
    /// </summary>
    Replaced,

    /// <summary>
    /// A child/sub-element was added to a compound element.
    /// Example: A new parameter was added to a node in the definition.
    /// </summary>
    ChildAdded,

    /// <summary>
    /// Children were reordered without adding/removing elements.
    /// </summary>
    ChildrenReordered
}
