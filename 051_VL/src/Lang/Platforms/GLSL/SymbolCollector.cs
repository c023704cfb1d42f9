/*
 * Builds a GLSL symbol table from XML descriptions and links it to VL operation nodes. The private
 * LoadSymbols reads one root element in a fixed order (types, then functions and aliases, then
 * global variables), tags each entry with the shader stages given by its caller and fills
 * FTypeMap, FFunctions and FShaderVariables. RegisterNodes then reads FFunctions to find or create
 * an operation per node element on a containing type and records the name's overloads in Nodes.
 * GetFunction later uses Nodes to pick the overload whose types match a node application. Because
 * every step looks names up in the maps filled earlier, LoadSymbols must run before RegisterNodes,
 * and each type must be declared before anything that refers to it.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using VL.Lang.Symbols;
using VL.Lang.PublicAPI;
using VL.Lang.Callbacks;
using VL.Lang.Platforms.GLSL.Ast;

using Type = VL.Lang.Symbols.Type;
using Operation = VL.Lang.Symbols.OperationDefinition;
using System.Collections.Generic;
using VL.Core.Watchables;
using VL.Lang.Symbols.Errors;
using System.Reactive.Linq;

namespace VL.Lang.Platforms.GLSL
{
    /// <summary>
    /// Keeps the parsed GLSL types, functions and globals, plus the link from VL operations to
    /// their GLSL overloads.
    /// </summary>
    class SymbolCollector
    {
        /// <summary>
        /// Its PlatformTypes.Void is compared with function return types when counting output pins
        /// and when matching overloads.
        /// </summary>
        private readonly Platform FPlatform;
        private readonly SymbolHost FSymbolHost;
        /// <summary>
        /// Converts GLSL types to VL types with MapToSource when pins are built, and back with
        /// MapToDestination when GetFunction matches overloads.
        /// </summary>
        private readonly TypeMapper FTypeMapper;

        /// <summary>
        /// Filled by RegisterNodes with every function of the node's GLSL name; GetFunction
        /// searches this list to resolve an overload.
        /// </summary>
        public Dictionary<Operation, FunctionDefinition[]> Nodes = new Dictionary<Operation, FunctionDefinition[]>();

        /// <summary>
        /// Keyed by the Name of each constructed type; Dictionary.Add throws on a repeated name, so
        /// each type may be declared only once across all loaded roots.
        /// </summary>
        private readonly Dictionary<string, Ast.Type> FTypeMap = new Dictionary<string, Ast.Type>();
        /// <summary>
        /// Holds functions and aliases in document order; alias lookup, RegisterNodes and
        /// FindFunction all search this list by name.
        /// </summary>
        private readonly List<FunctionDefinition> FFunctions = new List<FunctionDefinition>();
        /// <summary>
        /// Interface variables add one entry per interface member, so this list can grow by more
        /// than one per XML element.
        /// </summary>
        private readonly List<GlobalDefinition> FShaderVariables = new List<GlobalDefinition>();

        private Dictionary<string, XElement> FTypeGroups = new Dictionary<string, XElement>();

        public SymbolCollector(Platform platform)
        {
            FPlatform = platform;
            // The host is cached because RegisterNodes compares pin types against its Float32
            // type.
            FSymbolHost = platform.SymbolHost;
            FTypeMapper = platform.TypeMapper;
        }

        internal void LoadSymbols()
        {
            
        }

        void LoadSymbols(XElement rootElement, ShaderType supportedShaders)
        {
            // Types go first because functions, parameters and variables below look their type
            // names up in FTypeMap. Within this loop a vector, matrix, sampler or interface must
            // follow the types it names, or the indexer throws.
            var typesElement = rootElement.Element("types");
            if (typesElement != null)
            {
                foreach (var typeElement in typesElement.Elements())
                {
                    var typeTag = typeElement.Name.LocalName;
                    var typeName = typeElement.Attribute("name").Value;

                    Ast.Type type;

                    switch (typeTag)
                    {
                        case "unit":
                            // CreateVoid ignores typeName, so the map key is whatever Name the
                            // constructed VoidType reports.
                            type = CreateVoid(typeName, typeElement);
                            break;
                        case "scalar":
                            type = CreateScalar(typeName, typeElement);
                            break;
                        case "vector":
                            type = CreateVector(typeName, typeElement);
                            break;
                        case "matrix":
                            type = CreateMatrix(typeName, typeElement);
                            break;
                        case "sampler":
                            type = CreateSampler(typeName, typeElement);
                            break;
                        case "interface":
                            type = CreateInterface(typeName, typeElement);
                            break;
                        default:
                            throw new NotSupportedException("Unknown tag " + typeTag + " encountered!");
                    }

                    // Each type takes the stage set passed by the caller, which GetTypes tests
                    // later.
                    type.SupportedShaders = supportedShaders;
                    FTypeMap.Add(type.Name, type);
                }
            }
            
            var functionsElement = rootElement.Element("functions");
            if (functionsElement != null)
            {
                foreach (var functionElement in functionsElement.Elements())
                {
                    // Any child not named "function" is read as an alias. An alias can only reach
                    // functions added earlier in this loop or in earlier calls.
                    var functionDefinition = CreateFunction(functionElement);
                    functionDefinition.SupportedShaders = supportedShaders;
                    FFunctions.Add(functionDefinition);
                }
            }

            var variablesElement = rootElement.Element("variables");
            if (variablesElement != null)
            {
                foreach (var variableElement in variablesElement.Elements())
                {
                    string elementName = variableElement.Name.LocalName;
                    // Child elements with any other name fall through the switch and are skipped
                    // without error.
                    switch (elementName)
                    {
                        case "interface":
                            var typeName = variableElement.Attribute("type").Value;
                            // The cast throws if the named type exists but is not an interface,
                            // and the lookup throws if it is not declared.
                            var interfaceType = (Ast.InterfaceType)FTypeMap[typeName];
                            var storageQualifier = GetStorageQualifier(variableElement);

                            // Each member becomes its own global. The variable element's qualifier
                            // replaces the qualifier stored on each member, while the member's
                            // initializer is kept.
                            foreach (var member in interfaceType.Members)
                            {
                                var global = new GlobalDefinition(member.Name, member.Type, storageQualifier, member.Initializer);
                                global.SupportedShaders = supportedShaders;
                                FShaderVariables.Add(global);
                            }

                            break;
                        case "variable":
                            var globalDefinition = CreateGlobalVariable(variableElement);
                            globalDefinition.SupportedShaders = supportedShaders;
                            FShaderVariables.Add(globalDefinition);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the name attribute to a stage by exact, case-sensitive match; "vertex" in lower
        /// case would throw.
        /// </summary>
        private ShaderType GetShaderType(XElement element)
        {
            var shaderTypeName = element.Attribute("name").Value;
            switch (shaderTypeName)
            {
                case "Vertex":
                    return ShaderType.Vertex;
                case "Geometry":
                    return ShaderType.Geometry;
                case "Fragment":
                    return ShaderType.Fragment;
                default:
                    throw new Exception(string.Format("Unknown shader type '{0}'.", shaderTypeName));
            }
        }

        /// <summary>
        /// A missing attribute or any value other than "inout" or "out" gives In, so a typo quietly
        /// becomes an input parameter.
        /// </summary>
        private ParameterQualifier GetParameterQualifier(XElement element)
        {
            var qualifierAttribute = element.Attribute("qualifier");
            if (qualifierAttribute != null)
            {
                var qualifierValue = qualifierAttribute.Value;
                switch (qualifierValue)
                {
                    case "inout":
                        return ParameterQualifier.InOut;
                    case "out":
                        return ParameterQualifier.Out;
                }
            }

            return ParameterQualifier.In;
        }

        /// <summary>
        /// Unlike GetParameterQualifier, an unknown value throws, while a missing attribute still
        /// defaults to In.
        /// </summary>
        private StorageQualifier GetStorageQualifier(XElement element)
        {
            var qualifierAttribute = element.Attribute("qualifier");
            if (qualifierAttribute != null)
            {
                var qualifierValue = qualifierAttribute.Value;
                switch (qualifierValue)
                {
                    case "centroidin":
                        return StorageQualifier.CentroidIn;
                    case "centroidout":
                        return StorageQualifier.CentroidOut;
                    case "const":
                        return StorageQualifier.Const;
                    case "in":
                        return StorageQualifier.In;
                    case "none":
                        return StorageQualifier.None;
                    case "out":
                        return StorageQualifier.Out;
                    case "uniform":
                        return StorageQualifier.Uniform;
                    default:
                        throw new Exception(string.Format("Unknown storage qualifier '{0}'.", qualifierValue));
                }
            }

            return StorageQualifier.In;
        }

        private FunctionDefinition CreateFunction(XElement functionElement)
        {
            if (functionElement.Name == "function")
            {
                var functionName = functionElement.Attribute("name").Value;
                var returnTypeName = functionElement.Attribute("return-type").Value;
                // Lazy LINQ query that nothing enumerates, so it does no work.
                var parameterTypes = functionElement.Elements("parameter").Select(p => p.Attribute("type").Value);

                var returnType = FTypeMap[returnTypeName];
                // Parameters are resolved when ToArray runs below, so every parameter type must
                // already be in FTypeMap.
                var parameters = functionElement.Elements("parameter").Select(p => CreateParameter(p));
               
                var result = new FunctionDefinition(functionName, returnType, parameters.ToArray());

                var isInfixAttribute = functionElement.Attribute("is-infix");
                // bool.Parse accepts "true" or "false" in any letter case and throws on anything
                // else.
                if (isInfixAttribute != null)
                    result.IsInfix = bool.Parse(isInfixAttribute.Value);            

                return result;
            }
            else
            {
                // An alias keeps its own name and points at an existing function. Each argument
                // element's text is kept as an expression string.
                var aliasName = functionElement.Attribute("name").Value;
                var functionName = functionElement.Attribute("function").Value;
                IEnumerable<XElement> arguments = functionElement.Elements("argument");

                // Overloads are told apart only by parameter count. First takes the earliest match
                // and throws when none exists, for example an alias with two arguments for a
                // function that has only one-parameter forms.
                var functionDefinition = FFunctions.First(f => f.Name == functionName && f.Parameters.Count == arguments.Count());
                var argumentExpressions = arguments.Select(a => a.Value);

                return new FunctionAlias(aliasName, functionDefinition, argumentExpressions);
            }
        }

        private ParameterDefinition CreateParameter(XElement parameterElement)
        {
            var parameterName = parameterElement.Attribute("name").Value;
            var typeName = parameterElement.Attribute("type").Value;
            var isArrayAttribute = parameterElement.Attribute("array");
            var arraySizeAttribute = parameterElement.Attribute("array-size");

            // The variable holds whether the parameter is an array, not its size.
            var arraySize = false;
            if (isArrayAttribute != null)
            {
                // Only the exact text "true" makes an array; "True" or "1" leave a plain
                // parameter.
                arraySize = isArrayAttribute.Value == "true";
            }

            var type = FTypeMap[typeName];
            if (arraySize)
            {
                // A missing array-size gives a null size. For example, array="true" array-size="4"
                // on type float gives ArrayType(float, 4), and without array-size gives
                // ArrayType(float, null).
                int? size = null;
                if (arraySizeAttribute != null)
                {
                    // int.Parse uses the current culture and throws on non-numeric text.
                    size = int.Parse(arraySizeAttribute.Value);
                }

                type = new ArrayType(type, size);
            }

            var qualifier = GetParameterQualifier(parameterElement);

            return new ParameterDefinition(parameterName, type, qualifier);
        }

        private VoidType CreateVoid(string typeName, XElement typeElement)
        {
            return new VoidType();
        }

        private ScalarType CreateScalar(string typeName, XElement typeElement)
        {
            // The defaultValue attribute is required; without it .Value dereferences null and
            // throws.
            var defaultValue = typeElement.Attribute("defaultValue").Value;

            return new ScalarType(typeName, defaultValue);
        }

        private VectorType CreateVector(string typeName, XElement typeElement)
        {
            var componentTypeName = typeElement.Attribute("component-type").Value;
            // For example, component-type="float" dimension="3" gives a vector of three floats,
            // provided "float" was declared earlier.
            var dimension = int.Parse(typeElement.Attribute("dimension").Value);

            var componentType = FTypeMap[componentTypeName];

            return new VectorType(typeName, componentType, dimension);
        }

        private MatrixType CreateMatrix(string typeName, XElement typeElement)
        {
            var columnTypeName = typeElement.Attribute("column-type").Value;
            var columns = int.Parse(typeElement.Attribute("columns").Value);

            // The cast requires the column type to be a vector type already in FTypeMap.
            var columnType = (VectorType)FTypeMap[columnTypeName];

            return new MatrixType(typeName, columnType, columns);
        }

        private SamplerType CreateSampler(string typeName, XElement typeElement)
        {
            var textureTypeName = typeElement.Attribute("texture-type").Value;

            var textureType = FTypeMap[textureTypeName];

            return new SamplerType(typeName, textureType);
        }

        private InterfaceType CreateInterface(string typeName, XElement typeElement)
        {
            // The interface is created before its members so each MemberDefinition can refer back
            // to its owner.
            var interfaceType = new InterfaceType(typeName);

            foreach (var memberElement in typeElement.Elements("member"))
            {
                var memberName = memberElement.Attribute("name").Value;
                var memberTypeName = memberElement.Attribute("type").Value;

                var memberType = FTypeMap[memberTypeName];
                // Each member keeps its own storage qualifier, defaulting to In when the attribute
                // is missing.
                var qualifier = GetStorageQualifier(memberElement);

                var member = new MemberDefinition(memberName, memberType, interfaceType, qualifier);
                interfaceType.Members.Add(member);
            }

            return interfaceType;
        }

        /// <summary>
        /// Follows the same array rules as CreateParameter but builds a global with a storage
        /// qualifier instead of a parameter qualifier.
        /// </summary>
        private GlobalDefinition CreateGlobalVariable(XElement variableElement)
        {
            var variableName = variableElement.Attribute("name").Value;
            var typeName = variableElement.Attribute("type").Value;
            var isArrayAttribute = variableElement.Attribute("array");
            var arraySizeAttribute = variableElement.Attribute("array-size");

            var arraySize = false;
            if (isArrayAttribute != null)
            {
                arraySize = isArrayAttribute.Value == "true";
            }

            var type = FTypeMap[typeName];
            if (arraySize)
            {
                int? size = null;
                if (arraySizeAttribute != null)
                {
                    size = int.Parse(arraySizeAttribute.Value);
                }

                type = new ArrayType(type, size);
            }

            var qualifier = GetStorageQualifier(variableElement);

            return new GlobalDefinition(variableName, type, qualifier);
        }

        /// <summary>
        /// Upper-cases only the first character using the current culture: "color" becomes "Color".
        /// Null or empty input is returned as is.
        /// </summary>
        string FormatName(string s)
        {
            if (string.IsNullOrEmpty(s))
                return s;
            return s.Substring(0, 1).ToUpper() + s.Substring(1);
        }

        /// <summary>
        /// An explicit name wins. Otherwise the parameter attribute is formatted, so parameter="uv"
        /// gives "Uv", and with neither attribute the pin is called "Output".
        /// </summary>
        string GetPinName(XElement e)
        {
            var nameAttribute = e.Attribute("name");
            var parameterNameAttribute = e.Attribute("parameter");
            if (nameAttribute == null)
                return parameterNameAttribute == null ? "Output" : FormatName(parameterNameAttribute.Value);
            else
                return nameAttribute.Value;
        }

        /// <summary>
        /// A name found among the node's type parameters takes precedence over a GLSL type with the
        /// same name. Otherwise the GLSL type is looked up and mapped to its VL type.
        /// </summary>
        VL.Lang.Symbols.Type GetPinType(XElement e, Dictionary<string, VL.Lang.Symbols.Type> typeParameters)
        {
            var typeName = e.Attribute("type").Value;
            Type type;
            if (typeParameters.TryGetValue(typeName, out type))
                return type;
            return FTypeMapper.MapToSource(FTypeMap[typeName]);
        }

        /// <summary>
        /// Finds the right definition for the given function.
        /// </summary>
        Operation FindNodeDefinition(IEnumerable<VL.Lang.Symbols.OperationDefinition> nodes, FunctionDefinition function)
        {
            var name = function.Name;
            // Inputs are In and InOut parameters, outputs are Out and InOut parameters, so an
            // InOut parameter shows up on both sides.
            var inputTypes = function.Parameters
                .Where(p => p.Qualifier != ParameterQualifier.Out)
                .Select(p => FTypeMapper.MapToSource(p.Type));
            var outputTypes = function.Parameters
                .Where(p => p.Qualifier != ParameterQualifier.In)
                .Select(p => FTypeMapper.MapToSource(p.Type));
            if (function.ReturnType != null)
            {
                // The return type goes in front of the output parameters, matching the pin order
                // that CollectOutputs produces.
                outputTypes = new[] { FTypeMapper.MapToSource(function.ReturnType) }.Concat(outputTypes);
            }
            return FindNodeDefinition(nodes, name, inputTypes, outputTypes);
        }


        /// <summary>
        /// Returns the first node whose name matches and whose input and output pin types equal the
        /// given sequences in order, or null if none does.
        /// </summary>
        Operation FindNodeDefinition(IEnumerable<Operation> nodes, string name, IEnumerable<Type> inputTypes, IEnumerable<Type> outputTypes)
        {
            foreach (var node in nodes)
            {
                if (node.Name != name)
                    continue;
                if (!node.Inputs.Select(p => p.Type).SequenceEqual(inputTypes))
                    continue;
                if (!node.Outputs.Select(p => p.Type).SequenceEqual(outputTypes))
                    continue;
                return node;
            }
            return null;
        }

        void RegisterNodes(VL.Lang.Symbols.ConcreteType containingType, XElement nodesElement)
        {
            foreach (var nodeElement in nodesElement.Elements("node"))
            {
                var functionName = nodeElement.Attribute("function").Value;
                var nameAttribute = nodeElement.Attribute("name");
                var typeParametersAttribute = nodeElement.Attribute("type-parameters");
                // Without a name attribute the node is named after the function, so function="mix"
                // gives node "Mix".
                var nodeName = nameAttribute != null ? nameAttribute.Value : FormatName(functionName);
                var typeParameterNames = typeParametersAttribute != null ? typeParametersAttribute.Value : string.Empty;

                var typeParameters = new Dictionary<string, VL.Lang.Symbols.Type>();

                // Only the first overload with this name sets the expected pin counts. For
                // example, a float return with parameters (In a, InOut b, Out c) gives 2 inputs
                // and 3 outputs.
                var function = FFunctions.First(f => f.Name == functionName);
                var inputCount = function.Parameters.Where(p => p.Qualifier != ParameterQualifier.Out).Count();
                var outputCount = function.Parameters.Where(p => p.Qualifier != ParameterQualifier.In).Count();
                if (function.ReturnType != FPlatform.PlatformTypes.Void)
                    outputCount++;

                // An existing node with the same name and pin counts is reused as is; pin types
                // are not compared here.
                var node = containingType
                    .Nodes
                    .Where(s => s.Name == nodeName)
                    .OfType<VL.Lang.Symbols.OperationDefinition>()
                    .FirstOrDefault(n => n.Inputs.Count == inputCount && n.Outputs.Count == outputCount);
                if (node == null)
                {
                    var parameterTypesAttribute = nodeElement.Attribute("parameter-types");
                    // The attribute is split on '|' and trimmed, so "vec3 | float" becomes
                    // ["vec3", "float"]; without the attribute the array is null.
                    var parameterTypeNames = parameterTypesAttribute != null ? parameterTypesAttribute.Value.Split('|').Select(n => n.Trim()).ToArray() : null;

                    var functions = FFunctions.Where(f => f.Name == functionName).ToArray();

                    function = FindFunction(functions, parameterTypeNames);
                    node = Collect(containingType, function, nodeName);

                    containingType.AddNode(node);

                    // Override default values
                    foreach (var pinElement in nodeElement.Elements("pin"))
                    {
                        var pinName = pinElement.Attribute("name").Value;
                        var value = pinElement.Attribute("default-value").Value;

                        // Pin names match regardless of letter case, inputs are searched before
                        // outputs, and First throws if no pin has the name.
                        var pin = node.Inputs.Concat(node.Outputs).First(p => String.Equals(p.Name, pinName, StringComparison.InvariantCultureIgnoreCase));
                        if (pin.Type == (Type)FSymbolHost.Float32)
                        {
                            // Invariant culture makes "0.5" parse the same on every system locale;
                            // any pin type other than Float32 throws NotSupportedException.
                            pin.DefaultValue = new PrimitiveValue(FSymbolHost.Float32, float.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else throw new NotSupportedException();
                    }

                }
                // Two node elements that resolve to the same existing node store the overload list
                // once more under the same key.
                Nodes[node] = FFunctions.Where(f => f.Name == functionName).ToArray();
            }
        }

        /// <summary>
        /// With one candidate, parameterTypeNames is ignored. With several, a null list becomes
        /// empty, so only a parameterless overload can match, and First throws when no overload's
        /// parameter type names equal the list in order.
        /// </summary>
        FunctionDefinition FindFunction(FunctionDefinition[] functions, string[] parameterTypeNames)
        {
            if (functions.Length > 1)
            {
                parameterTypeNames = parameterTypeNames ?? new string[] { };
                return functions.Where(method => method.Parameters.Select(p => p.Type.Name)
                                                .SequenceEqual(parameterTypeNames))
                                                .First();
            }
            else
            {
                // An empty array throws here, which happens when no function has the node's name.
                return functions[0];
            }
        }

        internal void RegisterSymbols()
        {
        }

        Operation Collect(VL.Lang.Symbols.ConcreteType containingType, FunctionDefinition function, string nodeName)
        {
            // A function flagged as constructor is always exposed as "Join", whatever node name
            // was requested.
            var name = function.IsConstructor ? "Join" : nodeName;
            var nodeHost = new Operation(containingType, containingType.DefaultCategoryForNodes)
            {
                Name = name
            };

            // AddRange enumerates the lazy iterators, so the pins are created at this point, with
            // nodeHost as their owner.
            nodeHost.Inputs.AddRange(CollectInputs(nodeHost, function));
            nodeHost.Outputs.AddRange(CollectOutputs(nodeHost, function));
            return nodeHost;
        }

        IEnumerable<VL.Lang.Symbols.Pin> CollectInputs(VL.Lang.Symbols.Node owner, FunctionDefinition function)
        {
            // Input and output pins are numbered separately, each starting at 0.
            ushort pinCount = 0;
            var inputParameters = function.Parameters.Where(p => p.Qualifier != ParameterQualifier.Out);
            foreach (var input in inputParameters)
            {
                yield return CreatePin(owner, input, isInput: true, index: pinCount++);
            }
        }

        IEnumerable<VL.Lang.Symbols.Pin> CollectOutputs(VL.Lang.Symbols.Node owner, FunctionDefinition function)
        {
            ushort pinCount = 0;
            // This checks the runtime type with VoidType, whereas RegisterNodes compares against
            // the platform's Void instance.
            if (!(function.ReturnType is VoidType))
            {
                // A non-void return always takes output index 0, and output parameters follow from
                // index 1.
                yield return new VL.Lang.Symbols.Pin(owner, isInput: false, index: pinCount++)
                {
                    Name = "Output",
                    Type = FTypeMapper.MapToSource(function.ReturnType)
                };
            }

            var outputParameters = function.Parameters.Where(p => p.Qualifier != ParameterQualifier.In);
            foreach (var output in outputParameters)
            {
                yield return CreatePin(owner, output, isInput: false, index: pinCount++);
            }
        }

        VL.Lang.Symbols.Pin CreatePin(VL.Lang.Symbols.Node owner, ParameterDefinition parameter, bool isInput, ushort index)
        {
            return new VL.Lang.Symbols.Pin(owner, isInput, index)
            {
                Name = FormatName(parameter.Name),
                Type = FTypeMapper.MapToSource(parameter.Type)
            };
        }

        internal Ast.Type GetType(string typeName)
        {
            // The dictionary indexer throws KeyNotFoundException for an undeclared name.
            return FTypeMap[typeName];
        }

        internal IEnumerable<GlobalDefinition> GetVariables(ShaderType shaderType)
        {
            // An entry is kept only when it supports every stage bit in shaderType. An entry for
            // Vertex|Fragment matches a Fragment query but not a Vertex|Geometry query.
            return FShaderVariables.Where(v => (v.SupportedShaders & shaderType) == shaderType);
        }

        internal IEnumerable<FunctionDefinition> GetFunctions(ShaderType shaderType)
        {
            return FFunctions.Where(f => (f.SupportedShaders & shaderType) == shaderType);
        }

        internal IEnumerable<Ast.Type> GetTypes(ShaderType shaderType)
        {
            return FTypeMap.Values.Where(t => (t.SupportedShaders & shaderType) == shaderType);
        }

        internal FunctionDefinition GetFunction(OperationApplication nodeApp)
        {
            FunctionDefinition[] functionDefinitions;
            // Nodes not registered through RegisterNodes give null here.
            if (Nodes.TryGetValue(nodeApp.Definition, out functionDefinitions))
            {
                foreach (var functionDefinition in functionDefinitions)
                {
                    // Fresh enumerators for each overload let every candidate walk the
                    // application's pins from the start.
                    var actualInputTypes = nodeApp.Inputs.Select(i => FTypeMapper.MapToDestination(i.Type)).GetEnumerator();
                    var actualOutputTypes = nodeApp.Outputs.Select(o => FTypeMapper.MapToDestination(o.Type)).GetEnumerator();
                    // A void function takes no output pin for its return. Otherwise the first
                    // output pin must have exactly the return type.
                    var succeeded = functionDefinition.ReturnType == FPlatform.PlatformTypes.Void;
                    if (!succeeded && actualOutputTypes.MoveNext())
                        succeeded = (functionDefinition.ReturnType == actualOutputTypes.Current);
                    if (succeeded)
                    {
                        foreach (var parameter in functionDefinition.Parameters)
                        {
                            // Pins are taken in parameter order: In takes the next input, Out the
                            // next output, and InOut takes one of each. Running out of pins fails
                            // the match.
                            switch (parameter.Qualifier)
                            {
                                case ParameterQualifier.In:
                                    succeeded = actualInputTypes.MoveNext() && parameter.Type == actualInputTypes.Current;
                                    break;
                                case ParameterQualifier.Out:
                                    succeeded = actualOutputTypes.MoveNext() && parameter.Type == actualOutputTypes.Current;
                                    break;
                                case ParameterQualifier.InOut:
                                    succeeded = actualInputTypes.MoveNext() && parameter.Type == actualInputTypes.Current;
                                    succeeded = succeeded && actualOutputTypes.MoveNext() && parameter.Type == actualOutputTypes.Current;
                                    break;
                                // Other qualifier values leave the current result unchanged.
                                default:
                                    break;
                            }
                            if (!succeeded)
                                break;
                        }
                    }
                    // Overloads are tried in stored order, and the first one that passes is
                    // returned.
                    if (succeeded)
                        return functionDefinition;
                }
            }
            return null;
        }

        public bool AcceptsReference(string filename)
        {
            // Returns true for any file name containing "NewNodes.dll", including as part of a
            // longer path.
            return filename.Contains("NewNodes.dll");
        }

        public void AddReference(string filename)
        {
        }
    }
}
