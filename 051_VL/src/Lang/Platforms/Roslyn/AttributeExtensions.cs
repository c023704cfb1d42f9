/*
 * Finds attributes on Roslyn symbols and rebuilds the matching VL attribute objects from the
 * compile-time attribute data. Lookups match an attribute class in one of three ways: by symbol
 * equality with a fallback to the full metadata name, by the full metadata name of a runtime type,
 * or by simple class name. The converters then read positional constructor arguments by fixed
 * index, or walk the named arguments with a switch on the property name. Any named argument that a
 * converter does not list raises NotImplementedException, so a property added to one of these
 * attribute types also needs a case here. Type-valued arguments become runtime types through a
 * resolver that the caller supplies.
 */
using Microsoft.CodeAnalysis;
using System;
using System.Linq;
using VL.AppServices.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Model;

namespace VL.Lang.Platforms.Roslyn
{
    static class AttributeExtensions
    {
        // INamedTypeSymbol is a shared object across various compilations. If the code cache
        // is disabled then each compilation has its own GetAttributes function which may result 
        // in a different attribute but with an "equal" INamedTypeSymbol. Hence, when checking 
        // whether there is a certain attribute we compare the ISymbol and not the special INamedTypeSymbol
        public static bool HasAttribute<T>(this ISymbol symbol)
        {
            // Matching goes through GetAttributeData, which compares full metadata names rather
            // than symbol identity, so an attribute from another compilation still counts.
            return symbol.GetAttributeData<T>() != null;
        }

        public static bool HasAttribute(this ISymbol symbol, INamedTypeSymbol attributeClass)
        {
            // Delegates to GetAttribute, which tries symbol equality first and then falls back to
            // comparing full metadata names.
            return symbol.GetAttribute(attributeClass) != null;
        }

        // Prefer method with static INamedTypeSymbol above if possible
        public static bool HasAttribute(this ISymbol symbol, string className)
        {
            foreach (var attribute in symbol.GetAttributes())
            {
                // Only the simple Name is compared, so classes with that name in any namespace
                // match. className must be the declared class name, including any Attribute
                // suffix, because the shorthand used at usage sites is not expanded here.
                if (attribute.AttributeClass.Name == className)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first attribute whose class equals attributeType under
        /// SymbolEqualityComparer.Default (or, for a symbol of another compilation, has its full metadata name), or null when there is none.
        /// </summary>
        public static AttributeData GetAttribute(this ISymbol s, INamedTypeSymbol attributeType)
        {
            // Error-typed attribute classes, which Roslyn produces for attributes it could not
            // resolve, are excluded from the name fallback, and so is a null attributeType. This
            // keeps an unresolved attribute from being taken for the requested one. The first
            // match in declaration order wins.
            foreach (var a in s.GetAttributes())
                if (SymbolEqualityComparer.Default.Equals(a.AttributeClass, attributeType) || attributeType != null && a.AttributeClass is { TypeKind: not TypeKind.Error } c && c.GetFullMetadataName() == attributeType.GetFullMetadataName())
                    return a;
            return null;
        }

        public static AttributeData GetAttributeData<T>(this ISymbol symbol)
        {
            // Reads all attributes of the symbol and hands them to the array overload below.
            return symbol.GetAttributes().GetAttributeData<T>();
        }

        public static AttributeData GetAttributeData<T>(this System.Collections.Immutable.ImmutableArray<AttributeData> attributes)
        {
            foreach (var attribute in attributes)
            {
                // Compares with the reflection FullName of T, so T must be the runtime type whose
                // name matches the attribute class as it appears in metadata. The first match is
                // returned.
                if (attribute.AttributeClass.GetFullMetadataName() == typeof(T).FullName)
                    return attribute;
            }
            return null;
        }

        public static TypeImportAttribute ToTypeAttribute(this AttributeData attributeData)
        {
            // Reads the string array at constructor position 10 into a plain string array.
            string[] GetOperationsToHide(AttributeData attr)
            {
                // Position 10 must hold an array constant, because Values is the element list of
                // an array-kind TypedConstant.
                var nameConstants = attr.ConstructorArguments[10].Values;
                if (nameConstants.Length == 0)
                {
                    // An empty argument list gives the shared empty array and allocates nothing.
                    return Array.Empty<string>();
                }

                var names = new string[nameConstants.Length];
                for (int i = 0; i < names.Length; i++)
                {
                    // Each element is cast to string, so a null element in the attribute stays
                    // null in the result.
                    names[i] = (string)nameConstants[i].Value;
                }

                return names;
            }

            // Positions 0 to 5 and 8 to 10 are read. Positions 6 and 7 are never read, and their
            // constructor parameters receive null below.
            var args = attributeData.ConstructorArguments;
            var uniqueName = (string)args[0].Value;
            var originalName = (string)args[1].Value;
            var category = (string)args[2].Value;
            var summary = (string)args[3].Value;
            // The cast unboxes the enum's underlying integral value, which TypedConstant stores.
            // The runtime allows this when the enum's underlying type matches the stored value.
            var additonalFlags = (SymbolSmell)args[4].Value;
            var structure = (KnownTypeStructure)args[5].Value;
            var isSealed = (bool)args[8].Value;
            var isValueType = (bool)args[9].Value;

            string[] hiddenOperations = GetOperationsToHide(attributeData);

            // The two nulls fill the constructor slots that correspond to the skipped positions 6
            // and 7.
            return new TypeImportAttribute(uniqueName, originalName, category, summary, additonalFlags, structure, null, null, isSealed, isValueType, hiddenOperations);
        }

        /// <summary>
        /// Reads only the first two positional arguments, which is enough to identify a type
        /// without building a whole TypeImportAttribute.
        /// </summary>
        public static UniqueId GetUniqueIdFromTypeImportAttribute(this AttributeData attributeData)
        {
            var args = attributeData.ConstructorArguments;
            var uniqueName = (string)args[0].Value;
            var originalName = (string)args[1].Value;

            return new UniqueId(uniqueName, originalName);
        }

        public static ProcessAttribute ToProcessAttribute(this AttributeData attributeData)
        {
            // Positional argument 3 is not read, and its constructor parameter is passed null
            // below.
            var nameOfConstant = (string)attributeData.ConstructorArguments[0].Value;
            var category = (string)attributeData.ConstructorArguments[1].Value;
            var minLang = (SymbolSmell)attributeData.ConstructorArguments[2].Value;
            var hasState = (bool)attributeData.ConstructorArguments[4].Value;
            // Both filter arrays are projected element by element, so an empty array in the
            // attribute yields an empty string array, not null.
            var namespaceFilter = attributeData.ConstructorArguments[5].Values
                .Select(v => (string)v.Value).ToArray();
            var categoryFilters = attributeData.ConstructorArguments[6].Values
                .Select(v => (string)v.Value).ToArray();
                
            return new ProcessAttribute(nameOfConstant, category, minLang, null, hasState, namespaceFilter, categoryFilters);
        }

        public static OperationsAttribute ToOperationsAttribute(this AttributeData attributeData)
        {
            var category = (string)attributeData.ConstructorArguments[0].Value;
            // Only the category and the flags are read. The third constructor parameter is passed
            // null.
            var flags = (SymbolSmell)attributeData.ConstructorArguments[1].Value;

            return new OperationsAttribute(category, flags, null);
        }

        public static ElementAttribute ToElementAttribute(this AttributeData attributeData)
        {
            // Properties that do not appear among the named arguments keep whatever defaults
            // ElementAttribute's parameterless constructor gives them.
            var attr = new ElementAttribute();
            // NamedArguments holds only the properties that were set where the attribute was
            // applied, so an unused property never reaches the switch.
            foreach (var argument in attributeData.NamedArguments)
            {
                switch (argument.Key)
                {
                    case nameof(ElementAttribute.DocumentId):
                        attr.DocumentId = (string)argument.Value.Value;
                        break;

                    case nameof(ElementAttribute.PersistentId):
                        attr.PersistentId = (string)argument.Value.Value;
                        break;

                    case nameof(ElementAttribute.IsAutoGenerated):
                        attr.IsAutoGenerated = (bool)argument.Value.Value;
                        break;

                    case nameof(ElementAttribute.IsManaged):
                        attr.IsManaged = (bool)argument.Value.Value;
                        break;

                    case nameof(ElementAttribute.Name):
                        attr.Name = (string)argument.Value.Value;
                        break;

                    case nameof(ElementAttribute.NodeName):
                        attr.NodeName = (string)argument.Value.Value;
                        break;

                    case nameof(ElementAttribute.NodeCategory):
                        attr.NodeCategory = (string)argument.Value.Value;
                        break;

                    default:
                        // A property set at the usage site that has no case here stops the
                        // conversion instead of being silently dropped.
                        throw new NotImplementedException();
                }
            }
            return attr;
        }

        public static ImportAsIsAttribute ToImportAsIsAttribute(this AttributeData attributeData)
        {
            // Same pattern as ToElementAttribute: only Namespace and Category are recognised, and
            // any other named argument throws.
            var attr = new ImportAsIsAttribute();
            foreach (var argument in attributeData.NamedArguments)
            {
                switch (argument.Key)
                {
                    case nameof(ImportAsIsAttribute.Namespace):
                        attr.Namespace = (string)argument.Value.Value;
                        break;

                    case nameof(ImportAsIsAttribute.Category):
                        attr.Category = (string)argument.Value.Value;
                        break;

                    default:
                        throw new NotImplementedException();
                }
            }
            return attr;
        }

        public static ImportNamespaceAttribute ToImportNamespaceAttribute(this AttributeData attributeData)
        {
            // The namespace comes from the single positional argument, and Category is the only
            // named argument accepted.
            var attr = new ImportNamespaceAttribute((string)attributeData.ConstructorArguments[0].Value);
            foreach (var argument in attributeData.NamedArguments)
            {
                if (argument.Key == nameof(ImportNamespaceAttribute.Category))
                {
                    attr.Category = (string)argument.Value.Value;
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
            return attr;
        }

        public static ImportTypeAttribute ToImportTypeAttribute(this AttributeData attributeData, Func<ITypeSymbol, Type> typeResolver)
        {
            // A typeof argument shows up as an ITypeSymbol. The hard cast throws if position 0
            // holds anything else.
            var typeSymbol = (ITypeSymbol)attributeData.ConstructorArguments[0].Value;
            // Using OriginalDefinition means a constructed generic, for example a list of int, is
            // resolved through its generic definition. The same definition is kept in
            // OriginalTypeSymbol.
            var type = typeResolver(typeSymbol.OriginalDefinition);
            var attr = new ImportTypeAttribute(type)
            {
                OriginalTypeSymbol = typeSymbol.OriginalDefinition
            };
            foreach (var argument in attributeData.NamedArguments)
            {
                switch (argument.Key)
                {
                    case nameof(ImportTypeAttribute.Name):
                        attr.Name = (string)argument.Value.Value;
                        break;

                    case nameof(ImportTypeAttribute.Category):
                        attr.Category = (string)argument.Value.Value;
                        break;

                    case nameof(ImportTypeAttribute.NamespacePrefixToStrip):
                        attr.NamespacePrefixToStrip = (string)argument.Value.Value;
                        break;

                    default:
                        throw new NotImplementedException();
                }
            }
            return attr;
        }

        public static ProcessNodeAttribute ToProcessNodeAttribute(this AttributeData attributeData)
        {
            var attr = new ProcessNodeAttribute();
            foreach (var argument in attributeData.NamedArguments)
            {
                switch (argument.Key)
                {
                    case nameof(ProcessNodeAttribute.Name):
                        attr.Name = (string)argument.Value.Value;
                        break;

                    case nameof(ProcessNodeAttribute.Category):
                        attr.Category = (string)argument.Value.Value;
                        break;

                    case nameof(ProcessNodeAttribute.HasStateOutput):
                        attr.HasStateOutput = (bool)argument.Value.Value;
                        break;

                    case nameof(ProcessNodeAttribute.StateOutputNotVisibleByDefault):
                        attr.StateOutputNotVisibleByDefault = (bool)argument.Value.Value;
                        break;

                    case nameof(ProcessNodeAttribute.FragmentSelection):
                        attr.FragmentSelection = (FragmentSelection)argument.Value.Value;
                        break;

                    case nameof(ProcessNodeAttribute.Summary):
                        attr.Summary = (string)argument.Value.Value;
                        break;

                    case nameof(ProcessNodeAttribute.Remarks):
                        attr.Remarks = (string)argument.Value.Value;
                        break;

                    case nameof(ProcessNodeAttribute.Tags):
                        attr.Tags = (string)argument.Value.Value;
                        break;

                    default:
                        throw new NotImplementedException();
                }
            }
            return attr;
        }

        public static ProcessNodeFactoryAttribute ToProcessNodeFactoryAttribute(this AttributeData attributeData, Func<ITypeSymbol, Type> typeResolver)
        {
            // Unlike ToImportTypeAttribute, this uses a soft cast and passes the symbol itself
            // rather than its OriginalDefinition, so the resolver may receive null or a
            // constructed type.
            var typeSymbol = attributeData.ConstructorArguments[0].Value as ITypeSymbol;
            // When the resolver cannot map the symbol, the whole attribute is dropped and null is
            // returned. Callers must handle that null.
            if (typeResolver(typeSymbol) is not { } type)
                return null;

            var attr = new ProcessNodeFactoryAttribute(type);
            foreach (var argument in attributeData.NamedArguments)
            {
                if (argument.Key == nameof(ProcessNodeFactoryAttribute.ImportClass))
                    attr.ImportClass = (bool)argument.Value.Value;
                else
                    throw new NotImplementedException();
            }
            return attr;
        }

        public static FragmentAttribute ToFragmentAttribute(this AttributeData attributeData)
        {
            var attr = new FragmentAttribute();
            foreach (var argument in attributeData.NamedArguments)
            {
                switch (argument.Key)
                {
                    case nameof(FragmentAttribute.Order):
                        // Order is unboxed as int. This works because an int-typed named argument
                        // is stored as a boxed int.
                        attr.Order = (int)argument.Value.Value;
                        break;

                    case nameof(FragmentAttribute.IsHidden):
                        attr.IsHidden = (bool)argument.Value.Value;
                        break;

                    case nameof(FragmentAttribute.IsDefault):
                        attr.IsDefault = (bool)argument.Value.Value;
                        break;

                    default:
                        throw new NotImplementedException();
                }
            }
            return attr;
        }

        public static PinAttribute ToImportPinAttribute(this AttributeData attributeData)
        {
            var attr = new PinAttribute();
            foreach (var argument in attributeData.NamedArguments)
            {
                switch (argument.Key)
                {
                    case nameof(PinAttribute.Name):
                        attr.Name = (string)argument.Value.Value;
                        break;

                    case nameof(PinAttribute.Visibility):
                        // Like the other enum properties here, Visibility arrives as its
                        // underlying integral value and is unboxed straight into the enum type.
                        attr.Visibility = (PinVisibility)argument.Value.Value;
                        break;

                    case nameof(PinAttribute.Exposition):
                        attr.Exposition = (PinExpositionMode)argument.Value.Value;
                        break;

                    case nameof(PinAttribute.PinGroupKind):
                        attr.PinGroupKind = (PinGroupKind)argument.Value.Value;
                        break;

                    case nameof(PinAttribute.PinGroupDefaultCount):
                        attr.PinGroupDefaultCount = (int)argument.Value.Value;
                        break;

                    case nameof(PinAttribute.PinGroupEditMode):
                        attr.PinGroupEditMode = (PinGroupEditModes)argument.Value.Value;
                        break;

                    case nameof(PinAttribute.IsState):
                        attr.IsState = (bool)argument.Value.Value;
                        break;

                    default:
                        throw new NotImplementedException();
                }
            }
            return attr;
        }

        public static PinAttribute GetImportPinAttribute(this System.Collections.Immutable.ImmutableArray<AttributeData> attributes)
        {
            // The attribute is located by the full metadata name of PinAttribute. If no attribute
            // matches, the method returns null without attempting a conversion.
            var a = attributes.GetAttributeData<PinAttribute>();
            if (a == null)
                return null;
            return a.ToImportPinAttribute();
        }
    }
}
