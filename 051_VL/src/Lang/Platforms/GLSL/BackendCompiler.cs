/*
 * Translates a shader region into a GLSL shader definition and then into source text. Compile
 * first clears the per-run helper state and declares one uniform for each supplied data hub. It
 * then walks the region patch's inlets and outlets, reusing a matching GLSL built-in variable
 * where one exists and declaring a new in or out global otherwise. The collected input and output
 * expressions go to a FunctionBuilder, which builds main's body and may call back into
 * DefineMapping and the type lookups here; the helper functions it registers are emitted ahead of
 * main. A final visitor pass decides whether a default sampler uniform must be declared, and
 * EmitSource turns the finished definition into text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CSharpSourceEmitter;
using VL.Lang.Model;
using VL.Lang.Platforms.GLSL.Ast;
using VL.Lang.Symbols;
using SymbolCollector = VL.Lang.Platforms.GLSL.SymbolCollector;
using Type = VL.Lang.Platforms.GLSL.Ast.Type;

namespace VL.Lang.Platforms.GLSL
{
    class BackendCompiler
    {
        readonly SymbolHost FSymbolHost;
        readonly TypeMapper FTypeMapper;
        readonly SymbolCollector FSymbolCollector;
        /// <summary>
        /// Built-in GLSL variables per region kind, keyed by the name a patch uses for them. The
        /// constructor fills only the vertex and fragment shader kinds, so a lookup for any other
        /// kind throws.
        /// </summary>
        readonly Dictionary<VLRegionKind, Dictionary<string, GlobalDefinition>> FBuiltInNames = new Dictionary<VLRegionKind, Dictionary<string, GlobalDefinition>>();

        // Functions that are created to callback into the host (e.g. to sample a texture) and thus need to be added to the shader
        readonly List<FunctionDefinition> FAdditionalFunctions = new List<FunctionDefinition>();

        // Mapping from VL.Symbols nodes to GLSL function definitions
        readonly Dictionary<OperationDefinition, FunctionDefinition> FAdditionalFunctionsMap = new Dictionary<OperationDefinition, FunctionDefinition>();

        public BackendCompiler(Platform platform, SymbolHost symbolHost, TypeMapper typeMapper, SymbolCollector symbolCollector)
        {
            Platform = platform;
            FSymbolHost = symbolHost;
            FTypeMapper = typeMapper;
            FSymbolCollector = symbolCollector;

            // Maps GLSL built-in names to the names a patch uses for them, so an outlet named
            // Position in a vertex region binds to gl_Position instead of declaring a new
            // variable. Built-ins not listed keep their GLSL name.
            var renameToVLNames = new Dictionary<string, string>
            {
                {"gl_Position", "Position"},
                {"gl_FragColor", "Color"},
                {"gl_InstanceID", "InstanceID"}
            };

            FBuiltInNames[VLRegionKind.VertexShader] =
                GetBuiltInVariables(symbolCollector, ShaderType.Vertex, renameToVLNames);

            FBuiltInNames[VLRegionKind.FragmentShader] =
                GetBuiltInVariables(symbolCollector, ShaderType.Fragment, renameToVLNames);

        }
        private void AddBuiltIn(VLRegionKind regionKind, string vlName, GlobalDefinition builtinVariable)
        {
            FBuiltInNames[regionKind].Add(vlName, builtinVariable);
        }

        /// <summary>
        /// Indexes the collector's variables for one shader stage under their VL name.
        /// Dictionary.Add throws if two variables end up with the same name after renaming.
        /// </summary>
        private static Dictionary<string, GlobalDefinition> GetBuiltInVariables(SymbolCollector symbolCollector, ShaderType shaderType, Dictionary<string, string> replacements)
        {
            var builtInVariables = new Dictionary<string, GlobalDefinition>();
            foreach (var method in symbolCollector.GetVariables(shaderType))
            {
                var vlName = replacements.ContainsKey(method.Name) ? replacements[method.Name] : method.Name;
                builtInVariables.Add(vlName, method);
            }
            return builtInVariables;
        }

        /// <summary>
        /// Succeeds only when the name is known for that region kind and the built-in's storage
        /// qualifier equals the requested one. An input whose name matches an output-only built-in
        /// is therefore not bound to it and is declared as an ordinary variable instead.
        /// </summary>
        private bool TryGetBuiltIn(VLRegionKind regionKind, string vlName, StorageQualifier storageQualifier,
            out GlobalDefinition builtinVariable)
        {
            if (!FBuiltInNames[regionKind].TryGetValue(vlName, out builtinVariable))
                return false;

            if (builtinVariable.StorageQualifier != storageQualifier)
            {
                builtinVariable = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Called while main is being compiled to register a helper function for an operation. The
        /// list keeps insertion order for emission, and registering the same operation twice throws
        /// because the map uses Add.
        /// </summary>
        internal void DefineMapping(OperationDefinition nodeDef, FunctionDefinition funcDef)
        {
            FAdditionalFunctions.Add(funcDef);
            FAdditionalFunctionsMap.Add(nodeDef, funcDef);
        }

        /// <summary>
        /// Lookup only; lets the function builder reuse a helper already defined during the current
        /// Compile.
        /// </summary>
        internal bool TryGetFunction(OperationDefinition nodeDef, out FunctionDefinition funcDef)
        {
            return FAdditionalFunctionsMap.TryGetValue(nodeDef, out funcDef);
        }

        internal Platform Platform { get; private set; }

        internal SymbolHost SymbolHost { get { return FSymbolHost; } }

        internal TypeMapper TypeMapper { get { return FTypeMapper; } }

        internal SymbolCollector SymbolCollector { get { return FSymbolCollector; } }

        public ShaderDefinition Compile(Region shaderRegion, IEnumerable<DataHub> uniforms)
        {
            // Reset
            FAdditionalFunctions.Clear();
            // Both helper collections hold per-compile state, so clearing them first keeps helpers
            // from a previous shader out of this one.
            FAdditionalFunctionsMap.Clear();

            var shaderDef = new ShaderDefinition();

            // Input pairs keep the originating hub (uniform or inlet) together with the expression
            // that reads it, so the function builder can bind patch inputs to GLSL globals;
            // outputs need only the expression.
            var vsInArgs = new List<Tuple<object, BoundExpression>>();
            var vsOutArgs = new List<BoundExpression>();

            // Add a uniform argument for each portal in the region
            var i = 0;
            foreach (var uniform in uniforms)
            {
                // The running index keeps names unique even when two hubs share a name, e.g.
                // region VS with two uniforms named Tex gives VSTex0 and VSTex1.
                var name = shaderRegion.NameForTextualCode + uniform.NameForTextualCode + (i++);
                var type = GetTypeFor(uniform.Type);
                ConstantExpression defaultValue = null;
                var storageQualifier = StorageQualifier.Uniform;
                var uniformDefinition = new GlobalDefinition(name, type, storageQualifier, defaultValue);
                vsInArgs.Add(Tuple.Create(uniform as object, new BoundExpression(uniformDefinition)));
                shaderDef.Variables.Add(uniformDefinition);
            }
            
            // Now add each parameter pad or output
            var patch = shaderRegion.Patch;
            // Reset so vertex attribute locations start at 0 regardless of how many uniforms were
            // declared.
            i = 0;
            // Hubs already declared as uniforms are excluded, so a hub that is both a pad and a
            // uniform is declared only once.
            foreach (var actualIO in patch.Inlets.Concat(patch.Outlets).Except(uniforms))
            {
                var name = actualIO.NameForTextualCode;
                var type = GetTypeFor(actualIO.Type);
                ConstantExpression defaultValue = null;
                if (actualIO.HasDefaultValue) {
                    defaultValue = new ConstantExpression(type, actualIO.DefaultValue);
                }
                var storageQualifier = actualIO.IsInput 
                                    ? StorageQualifier.In 
                                    : StorageQualifier.Out;
                GlobalDefinition ioDefinition;

                // A matching built-in is reused as it is and is not added to Variables, since it
                // needs no declaration; no default value or layout is applied to it.
                if (!TryGetBuiltIn(shaderRegion.Kind, name, storageQualifier, out ioDefinition))
                {
                    if (actualIO.IsInput)
                    {
                        // Make sure it does not collide with global macro functions in VSGS.glsl, e.g. allowing the HDRColor parameter AA shows jaggies if it collides with the AA macro
                        // I know this is a little a hack, would be better do generalize this by just checking before adding the global vars, but for now this is fine as it fixes the error
                        if (shaderRegion.Kind == VLRegionKind.VertexShader)   
                            name += "In";
                    }

                    
                    ioDefinition = new GlobalDefinition(name, type, storageQualifier, defaultValue);

                    // Only newly declared vertex inputs consume a location, e.g. two declared
                    // vertex inputs followed by an output get locations 0 and 1, and the output
                    // gets none.
                    if (shaderRegion.Kind == VLRegionKind.VertexShader && actualIO.IsInput)
                    {
                        ioDefinition.LayoutQualifiers = new List<LayoutQualifier>
                                                            {
                                                                new LayoutQualifier("location", i++)
                                                            };
                    }

                    shaderDef.Variables.Add(ioDefinition);
                }

                if (actualIO.IsInput)
                {
                    vsInArgs.Add(Tuple.Create(actualIO as object, new BoundExpression(ioDefinition)));
                }
                else
                {
                    vsOutArgs.Add(new BoundExpression(ioDefinition));
                }
            }

            // Compile the main function

            var mainFunc = new FunctionDefinition("main", Platform.PlatformTypes.Void);
            var vsb = new FunctionBuilder(this);
            // The builder receives this compiler and may register helper functions through
            // DefineMapping while compiling, which is why FAdditionalFunctions is read only
            // afterwards.
            mainFunc.Body = vsb.Compile(shaderRegion.Patch, vsInArgs, vsOutArgs);

            // Let the shader contain all functions that have been defined while compiling
            shaderDef.Functions.AddRange(FAdditionalFunctions);
            // Helpers are added before main so that each is defined ahead of its first call in the
            // emitted source, as GLSL requires.
            shaderDef.Functions.Add(mainFunc);

            // Check if we need a default sampler
            var checkVisitor = new CheckForUnassignedSamplerVisitor(this);
            // Scans the finished definition, helpers included, for any default value of sampler
            // type; if one is found, a shared _DEFAULT_SAMPLER_ uniform is declared below.
            checkVisitor.Visit(shaderDef); 
            shaderDef.NeedsDefaultSampler = checkVisitor.Result;

            if (shaderDef.NeedsDefaultSampler)
            {
                var defaultSampler = new GlobalDefinition("_DEFAULT_SAMPLER_", Platform.PlatformTypes.Sampler2D, GLSL.Ast.StorageQualifier.Uniform);
                shaderDef.Variables.Add(defaultSampler);
            }

            return shaderDef;
        }

        public string EmitSource(VLPatch type) {
            return "";
        }

        /// <summary>
        /// Runs the source emitter over the definition, writing into a string buffer whose contents
        /// are returned.
        /// </summary>
        public string EmitSource(ShaderDefinition shaderDefinition)
        {
            var o = new SourceEmitterOutputString();
            new SourceEmitter(o, this.Platform.PlatformTypes).Visit(shaderDefinition);
            return o.Data;
        }

        /// <summary>
        /// Array types the mapper does not know are built recursively from their first type
        /// argument and their size, then registered so the next lookup hits the mapper directly.
        /// For example, an array of 4 floats maps to an array of the mapped float type with size 4.
        /// </summary>
        internal Type GetTypeFor(Symbols.Type type)
        {
            Type result;
            if (!FTypeMapper.TryMapToDestination(type, out result))
            {
                var arrayType = type as Symbols.ArrayType;
                if (arrayType != null)
                {
                    result = new Ast.ArrayType(GetTypeFor(arrayType.Arguments.First()), arrayType.Size);
                    FTypeMapper.RegisterTypeMapping(type, result);
                }
                else
                {
                    // Not supported, so we take some valid type hoping we at least get something instead of just crashing.
                    result = Platform.PlatformTypes.Float;
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike GetTypeFor, there is no array construction and no fallback: false simply means
        /// the mapper has no entry for the type.
        /// </summary>
        internal bool TryGetTypeFor(Symbols.Type type, out Type result)
        {
            return FTypeMapper.TryMapToDestination(type, out result);
        }

        /// <summary>
        /// Sets Result once it meets a DefaultValue typed as the platform's 2D sampler. Result
        /// never resets, and the children of that node are not visited.
        /// </summary>
        class CheckForUnassignedSamplerVisitor : Visitor
        {
            readonly BackendCompiler FCompiler;

            public CheckForUnassignedSamplerVisitor(BackendCompiler compiler)
            {
                FCompiler = compiler;
            }
            
            public override void Visit(DefaultValue defaultValue)
            {
                if (defaultValue.Type == FCompiler.Platform.PlatformTypes.Sampler2D)
                {
                    Result = true;
                    return;
                }
                base.Visit(defaultValue);
            }

            public bool Result { get; private set; }
        }
    }
}
