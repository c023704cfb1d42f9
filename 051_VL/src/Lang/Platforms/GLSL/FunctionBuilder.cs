/*
 * Translates a VL patch into a GLSL syntax tree, producing one block of statements per call to the
 * public Compile. Work is driven by demand: each patch outlet pulls the expression feeding it,
 * which compiles the nodes it depends on and appends their statements first. Results are cached in
 * the shared FBlockBuilder, so a node writes into locals declared for all of its outputs and is
 * compiled once even when several outputs are read. Built-in operators become GLSL operators,
 * swizzles or conversions; other definitions with a patch are compiled by a fresh FunctionBuilder
 * and registered with the compiler. For-loop regions become a GLSL for statement over arrays and
 * accumulator locals.
 */
namespace VL.Lang.Platforms.GLSL
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using VL.Lang.Model;
    using VL.Lang.Symbols;
    using Ast = VL.Lang.Platforms.GLSL.Ast;

    partial class FunctionBuilder
    {
        /// <summary>
        /// Owning compiler, used for type mapping, the symbol collector, the function mappings and
        /// the built-in node definitions.
        /// </summary>
        private readonly BackendCompiler FCompiler;

        private readonly PlatformTypes FPlatformTypes;

        /// <summary>
        /// Replaced on every public Compile call; every private Compile overload relies on it, so
        /// it must not be used before that call.
        /// </summary>
        private BlockBuilder FBlockBuilder;

        public FunctionBuilder(BackendCompiler compiler)
        {
            FCompiler = compiler;
            FPlatformTypes = compiler.Platform.PlatformTypes;
        }

        /// <summary>
        /// Binds the given inputs, pulls one expression per outlet, then assigns each expression to
        /// the matching output in order, and returns the finished block.
        /// </summary>
        public Ast.BlockStatement Compile(Patch patch, IEnumerable<Tuple<object, Ast.BoundExpression>> boundInputs, IEnumerable<Ast.BoundExpression> outputs)
        {
            FBlockBuilder = new BlockBuilder(this);
            FBlockBuilder.BeginBlock();

            foreach (var input in boundInputs)
            {
                var symbol = input.Item1;
                var arg = input.Item2;

                // Binding source symbols up front lets Compile(Pad) find them; a source pad left
                // unbound makes compilation throw.
                FBlockBuilder.BindLocal(symbol, arg);
            }

            var result = new List<Ast.Expression>();

            foreach (var outlet in patch.Outlets)
            {
                if (outlet.IsState)
                {
                    throw new NotSupportedException("States are not supported in GLSL backend.");
                }

                // Compiling the outlet emits the statements of every node upstream of it before
                // the outlet's expression is returned.
                result.Add(Compile(outlet));
            }

            // Zip pairs outputs and outlet results by position and stops at the shorter sequence,
            // so any extra outputs or outlets get no assignment.
            foreach (var pair in outputs
                    .Zip(result, (p, e) => Tuple.Create(p, e)))
            {
                var output = pair.Item1;
                var expression = pair.Item2;

                // These assignments come after all node statements, so every local they read has
                // already been written.
                var assignment = new Ast.Assignment(output, expression);
                FBlockBuilder.AppendStatement(new Ast.ExpressionStatement(assignment));

            }

            return FBlockBuilder.EndBlock();
        }

        /// <summary>
        /// Reached only for nodes that own a requested output pin; definitions throw, and only
        /// applications and regions produce code.
        /// </summary>
        private void Compile(Node node)
        {
            switch (node.NodeType)
            {
                case NodeType.Application:
                    Compile((OperationApplication)node);
                    break;

                case NodeType.Definition:
                    throw new Exception("This is not supposed to happen!");

                case NodeType.Region:
                    Compile((Region)node);
                    break;

                default:
                    throw new Exception(string.Format("Unknown node type {0}.", node.NodeType));
            }
        }

        /// <summary>
        /// A sink reads only its first connection and compiles that connection's source; with no
        /// connection it falls back to the hub's own default value, or else to the default value of
        /// its type.
        /// </summary>
        private Ast.Expression Compile(DataHub hub)
        {
            if (hub.IsSink)
            {
                var link = hub.Connections?.FirstOrDefault();
                if (link == null)
                {
                    if (hub.HasDefaultValue)
                    {
                        // The hub's default value becomes a literal of the mapped GLSL type.
                        return new Ast.ConstantExpression(GetTypeFor(hub.Type), hub.DefaultValue);
                    }

                    return GetDefaultValue(hub.Type);
                }

                return Compile(link.DataSource);
            }

            // A hub that is not a sink is dispatched by its hub type.
            switch (hub.HubType)
            {
                case DataHubType.Constant:
                    return Compile((Constant)hub);
                case DataHubType.Pad:
                    return Compile((Pad)hub);
                case DataHubType.Pin:
                    return Compile((Pin)hub);
                default:
                    throw new Exception(string.Format("Unknown data hub type {0}.", hub.HubType));
            }
        }

        /// <summary>
        /// A constant is cached on its first use, so every later reader gets the same expression
        /// object.
        /// </summary>
        private Ast.Expression Compile(Constant constant)
        {
            Ast.Expression value;
            if (!FBlockBuilder.TryGetLocal(constant, out value))
            {
                value = new Ast.ConstantExpression(GetTypeFor(constant.Type), constant.DefaultValue);
                FBlockBuilder.BindLocal(constant, value);
            }

            return value;
        }

        /// <summary>
        /// A bound pad returns its binding; an unbound source pad is an error; any other unbound
        /// pad goes through the data hub path to reach whatever feeds it.
        /// </summary>
        private Ast.Expression Compile(Pad pad)
        {
            Ast.Expression value;
            if (!FBlockBuilder.TryGetLocal(pad, out value))
            {
                if (pad.IsSource)
                {
                    throw new Exception(string.Format("Source pads must be bound before compiling a patch. Unbound source pad found {0}.", pad));
                }

                return Compile((DataHub)pad);
            }

            return value;
        }

        /// <summary>
        /// Input pins read from their connection; output pins resolve to locals that the owning
        /// node writes.
        /// </summary>
        private Ast.Expression Compile(Pin pin)
        {
            if (pin.IsInput)
            {
                return Compile((DataHub)pin);
            }

            Ast.Expression value;
            // On the first read of any output of a node, locals are declared for all its non-state
            // outputs and bound, so reading a second output later finds its binding and does not
            // compile the node again.
            if (!FBlockBuilder.TryGetLocal(pin, out value))
            {
                Node owner = pin.Owner;
                foreach (Pin outputPin in owner.Outputs.Where(o => !o.IsState).ToArray())
                {
                    var type = GetTypeFor(outputPin.Type);
                    var local = FBlockBuilder.DefineLocal(type);
                    var localDeclaration = new Ast.LocalDeclarationStatement(local, initializer: null);
                    FBlockBuilder.AppendStatement(localDeclaration);

                    var bound = new Ast.BoundExpression(local);

                    FBlockBuilder.BindLocal(outputPin, bound);
                    if (outputPin == pin)
                    {
                        value = bound;
                    }
                }

                // The owner is compiled only after its output locals exist, so its statements can
                // assign into them.
                Compile(owner);
            }

            return value;
        }

        /// <summary>
        /// Looks for a function first in the symbol collector, then in the compiler's mappings,
        /// then among built-ins matched by definition identity or by name, then compiles the
        /// definition's own patch; a definition with none of these only traces an error and emits
        /// nothing.
        /// </summary>
        private void Compile(OperationApplication nodeApp)
        {
            var def = nodeApp.Definition;
            Ast.FunctionDefinition function = FCompiler.SymbolCollector.GetFunction(nodeApp);
            if (function == null)
            {
                if (!FCompiler.TryGetFunction(def, out function))
                {
                    // Builtin nodes
                    var symbolHost = FCompiler.SymbolHost;
                    if (def == symbolHost.AdditionNode)
                    {
                        CompileBinaryOperation(nodeApp, Ast.ExpressionType.Add);
                    }
                    else if (def == symbolHost.SubtractionNode)
                    {
                        CompileBinaryOperation(nodeApp, Ast.ExpressionType.Subtract);
                    }
                    else if (def == symbolHost.MultiplicationNode)
                    {
                        CompileBinaryOperation(nodeApp, Ast.ExpressionType.Multiply);
                    }
                    else if (def == symbolHost.DivisionNode)
                    {
                        CompileBinaryOperation(nodeApp, Ast.ExpressionType.Divide);
                    }
                    else if (def == symbolHost.GreaterThanNode)
                    {
                        CompileBinaryOperation(nodeApp, Ast.ExpressionType.GreaterThan);
                    }
                    else if (def == symbolHost.GreaterThanOrEqualNode)
                    {
                        CompileBinaryOperation(nodeApp, Ast.ExpressionType.GreaterThanOrEqual);
                    }
                    else if (def == symbolHost.EqualityNode)
                    {
                        CompileBinaryOperation(nodeApp, Ast.ExpressionType.Equal);
                    }
                    else if (def == symbolHost.LessThanOrEqualNode)
                    {
                        CompileBinaryOperation(nodeApp, Ast.ExpressionType.LessThanOrEqual);
                    }
                    else if (def == symbolHost.LessThanNode)
                    {
                        CompileBinaryOperation(nodeApp, Ast.ExpressionType.LessThan);
                    }
                    else if (def.Name == "GetXY")
                    {
                        CompileGetXY(nodeApp);
                    }
                    else if (def.Name == "ToReal")
                    {
                        CompileToReal(nodeApp);
                    }
                    else if (def.Patch != null)
                    {
                        // Build child function
                        var childBuilder = new FunctionBuilder(FCompiler);
                        // A separate builder keeps its own block state, leaving this builder's
                        // current block untouched; DefineMapping lets later applications of the
                        // same definition be found by TryGetFunction.
                        function = childBuilder.Compile(def);

                        FCompiler.DefineMapping(def, function);
                    }
                    else
                    {
                        Trace.TraceError("{0} is not available on {1}.", def, FCompiler.Platform);
                    }
                }
            }

            // Built-ins leave function null, because they have already appended their own
            // statements.
            if (function != null)
            {
                // Reading the inputs compiles their sources; the outputs were bound to locals
                // before this node was compiled, so compiling them returns those locals.
                var arguments = nodeApp.Inputs
                    .Select(pin => Compile(pin)).ToArray();

                var resultArgs = nodeApp.Outputs
                    .Select(pin => Compile(pin)).ToArray();

                if (function.ReturnType == FPlatformTypes.Void)
                {
                    // A void function receives every output as an extra argument after the inputs.
                    var call = new Ast.FunctionCall(function, arguments.Concat(resultArgs));
                    FBlockBuilder.AppendStatement(new Ast.ExpressionStatement(call));
                }
                else
                {
                    // A non-void function's result goes to the first output and the remaining
                    // outputs are passed as arguments; for example two outputs a and b give a =
                    // f(inputs..., b).
                    var call = new Ast.FunctionCall(function, arguments.Concat(resultArgs.Skip(1)));
                    var assignment = new Ast.Assignment(resultArgs.First(), call);
                    FBlockBuilder.AppendStatement(new Ast.ExpressionStatement(assignment));
                }
            }
        }

        /// <summary>
        /// Sources referenced inside the region and the region inputs are compiled first, so their
        /// statements come before the loop that reads them.
        /// </summary>
        private void Compile(Region region)
        {
            foreach (var source in region.GetReferencedSources().Concat(region.Inputs))
            {
                Compile(source);
            }

            switch (region.Kind)
            {
                case VLRegionKind.Neutral:
                case VLRegionKind.Abstraction:
                    throw new NotSupportedException();

                // This is the region that we're handling so far
                case VLRegionKind.ForLoop:
                    CompileLoopRegion((ForLoopRegion)region);
                    break;

                case VLRegionKind.VertexShader:
                case VLRegionKind.FragmentShader:
                    throw new NotSupportedException();

                default:
                    throw new Exception(string.Format("Unknown region kind {0}.", region.Kind));
            }
        }

        /// <summary>
        /// The first output's local is assigned the xy swizzle of the first input, typed vec2.
        /// </summary>
        private void CompileGetXY(OperationApplication nodeApp)
        {
            var inputExpression = Compile(nodeApp.Inputs.First());
            var assignment = new Ast.Assignment(
                FBlockBuilder.GetBoundExpression(nodeApp.Outputs.First()),
                new Ast.Swizzle(inputExpression, "xy", FPlatformTypes.Vec2));
            FBlockBuilder.AppendStatement(new Ast.ExpressionStatement(assignment));
        }

        /// <summary>
        /// The first output's local is assigned the first input converted to float.
        /// </summary>
        private void CompileToReal(OperationApplication nodeApp)
        {
            var inputExpression = Compile(nodeApp.Inputs.First());
            var assignment = new Ast.Assignment(
                FBlockBuilder.GetBoundExpression(nodeApp.Outputs.First()),
                new Ast.Conversion(FPlatformTypes.Float, inputExpression));
            FBlockBuilder.AppendStatement(new Ast.ExpressionStatement(assignment));
        }

        /// <summary>
        /// Only the first two inputs are used, and the result type comes from the output local, not
        /// from the operands; a comparison therefore takes the output's type, not the type of its
        /// inputs.
        /// </summary>
        private void CompileBinaryOperation(OperationApplication nodeApp, Ast.ExpressionType expressionType)
        {
            var inputs = nodeApp.Inputs.ToArray();
            var output = nodeApp.Outputs.First();

            var outputExpression = FBlockBuilder.GetBoundExpression(output);

            var operationExpression = new Ast.BinaryOperation(
                left: Compile(inputs[0]),
                right: Compile(inputs[1]),
                type: outputExpression.Type,
                expressionType: expressionType);

            var assignment = new Ast.Assignment(outputExpression, operationExpression);

            FBlockBuilder.AppendStatement(new Ast.ExpressionStatement(assignment));
        }

        private void CompileSwitch(OperationApplication switchApp)
        {
            var selector = Compile(switchApp.Inputs.First());

            var output = switchApp.Outputs.First();

            var outputExpression = FBlockBuilder.GetBoundExpression(output);

            // The output is first set to its type's default, so it keeps a value when no case
            // matches.
            var defaultAssignement = new Ast.Assignment(outputExpression, new Ast.DefaultValue(outputExpression.Type));
            FBlockBuilder.AppendStatement(new Ast.ExpressionStatement(defaultAssignement));

            var cases = new List<Ast.SwitchCase>();

            // Case values are consumed in input order, one for each data input after the selector.
            var caseValues = GetSwitchCaseValues(switchApp);

            var index = 0;
            foreach (var input in switchApp.Inputs.Skip(1))
            {
                // Each case body is built in its own block, and only that block's statements go
                // into the case, so values compiled for that input stay inside the case.
                FBlockBuilder.BeginBlock();
                var caseStatement = new Ast.ExpressionStatement(new Ast.Assignment(outputExpression, Compile(input)));
                FBlockBuilder.AppendStatement(caseStatement);
                FBlockBuilder.AppendStatement(new Ast.BreakStatement());
                var caseBody = FBlockBuilder.EndBlock();

                // The case label is a literal of the selector's type.
                var c = new Ast.SwitchCase(new Ast.ConstantExpression(selector.Type, caseValues[index++]), @default: false, statements: caseBody.Statements);
                cases.Add(c);
            }

            var switchStatement = new Ast.SwitchStatement(selector, cases);
            FBlockBuilder.AppendStatement(switchStatement);
        }

        private void CompileBooleanSwitch(OperationApplication switchApp)
        {
            //select is not short-circuit in GLSL, need to use if/else statements
            var selector = Compile(switchApp.Inputs.First());

            var output = switchApp.Outputs.First();

            var outputExpression = FBlockBuilder.GetBoundExpression(output);

            // The output is first set to its type's default before the branches run.
            var defaultAssignement = new Ast.Assignment(outputExpression, new Ast.DefaultValue(outputExpression.Type));
            FBlockBuilder.AppendStatement(new Ast.ExpressionStatement(defaultAssignement));

            var cases = new Ast.Statement[2];

            var index = 0;
            // Each data input after the selector is compiled into its own block; the first becomes
            // the true branch and the second becomes the false branch.
            foreach (var input in switchApp.Inputs.Skip(1))
            {
                FBlockBuilder.BeginBlock();
                var caseStatement = new Ast.ExpressionStatement(new Ast.Assignment(outputExpression, Compile(input)));
                FBlockBuilder.AppendStatement(caseStatement);

                //c# can't tell us the order of the inputs, so assume false/true.
                cases[index++] = FBlockBuilder.EndBlock();
            }

            var ifStatement = new Ast.ConditionalStatement(selector, @true: cases[0], @false: cases[1]);
            FBlockBuilder.AppendStatement(ifStatement);
        }

        /// <summary>
        /// Returns the fixed values 0 and 1, whatever the application passed in.
        /// </summary>
        private List<object> GetSwitchCaseValues(OperationApplication switchApp)
        {
            //c# can't tell us the order of the select inputs, so assume 0-n, which is true for most case codegen.
            return new List<object>() { 0, 1 };
        }

        /// <summary>
        /// Builds a call to GLSL length, typed int, on the first input and appends it as a
        /// statement.
        /// </summary>
        private void CompileArrayLength(OperationApplication nodeApp)
        {
            var inputExpression = Compile(nodeApp.Inputs.First());
            var lengthCall = new Ast.FunctionCall(new Ast.FunctionDefinition("length", FPlatformTypes.Int), true, inputExpression);
            FBlockBuilder.AppendStatement(new Ast.ExpressionStatement(lengthCall));
        }

        /// <summary>
        /// Emits the loop setup, the accumulator initializations and then the for statement into
        /// the current block; in the loop, pads holds the inner inlet pads and inlets holds the
        /// inner outlet pads.
        /// </summary>
        private void CompileLoopRegion(ForLoopRegion loop)
        {
            var inputPins = loop.Inputs.Where(p => !p.IsState).ToArray();
            var pads = loop.Patch.Inlets.Where(p => !p.IsState).ToArray();
            var pins = loop.Outputs.Where(p => !p.IsState).ToArray();
            var inlets = loop.Patch.Outlets.Where(p => !p.IsState).ToArray();

            // The iteration count is compiled before the loop, so it is evaluated once outside the
            // body.
            var iterationCountExpression = Compile(loop.IterationCountPin);

            // Compile iteration variable, e.g. i
            var iterationPad = FBlockBuilder.DefineLocal(FPlatformTypes.Int);
            // The same expression is used for reads, writes and the increment, so all of them
            // refer to the one counter.
            var iterationExpression = new Ast.BoundExpression(iterationPad);

            var inputSourceMap = new Dictionary<Pin, Ast.Expression>();
            var arrayMap = new Dictionary<Pin, Ast.Expression>();

            // Each accumulator pairs an input pin with an output pin in order; both map to the
            // output local, which is initialized from the input before the loop.
            var accumulatorOutputs = inlets.Where(o => o.PadType == VLPadType.Accumulator).Select(o => o.RelatedPin);
            foreach (var pair in pads.Where(p => p.PadType == VLPadType.Accumulator)
                    .Zip(accumulatorOutputs, (p, o) => Tuple.Create(p.RelatedPin, o)))
            {
                // The output pin's local was declared when the region's output was first read, so
                // it already exists.
                var accumulator = FBlockBuilder.GetBoundExpression(pair.Item2);
                // Initialization runs once before the loop, so the first iteration reads the input
                // value.
                var initialization = new Ast.Assignment(accumulator, Compile(pair.Item1));
                FBlockBuilder.AppendStatement(new Ast.ExpressionStatement(initialization));
                inputSourceMap[pair.Item1] = accumulator;
                inputSourceMap[pair.Item2] = accumulator;
            }

            // Outputs that are not accumulators collect one element per iteration into the output
            // pin's bound array.
            foreach (var pin in pins)
            {
                // Every non-state output pin that is not an accumulator is added to arrayMap; a
                // duplicate pin would make Add throw.
                if (inputSourceMap.ContainsKey(pin))
                {
                    continue;
                }

                arrayMap.Add(
                    pin,
                    FBlockBuilder.GetBoundExpression(pin));
            }

            // Everything built from here to EndBlock becomes the loop body, so pad reads and inner
            // node statements run once per iteration.
            FBlockBuilder.BeginBlock();

            foreach (var pad in pads)
            {
                var pin = pad.RelatedPin;

                Ast.Expression boundExpression;
                if (pad.PadType == VLPadType.Iteration)
                {
                    boundExpression = iterationExpression;
                }
                else if (pad.PadType == VLPadType.Accumulator)
                {
                    // Accumulator pads read the accumulator local from inputSourceMap.
                    boundExpression = inputSourceMap[pin];
                }
                else if (pin.Connections.Any())
                {
                    var inputArray = Compile(pin);
                    // The element index is the counter modulo the iteration count; for a count of
                    // 4 and a counter of 3 it reads element 3.
                    var indexer = new Ast.ArrayIndexer(inputArray, new Ast.BinaryOperation(iterationExpression, iterationCountExpression, iterationCountExpression.Type, Ast.ExpressionType.Modulo));
                    // Each element read gets its own local, so the inner patch reads it once per
                    // iteration.
                    var localArrayRead = FBlockBuilder.DefineLocal(indexer.Type);
                    FBlockBuilder.AppendStatement(new Ast.LocalDeclarationStatement(localArrayRead, indexer));
                    boundExpression = new Ast.BoundExpression(localArrayRead);

                }
                else
                {
                    // An unconnected pad gets its type's default, which for an array is a
                    // one-element array.
                    boundExpression = GetDefaultValue(pad.Type);
                }

                // Binding the pad lets the inner patch's Compile(Pad) return this expression
                // rather than throw for an unbound source pad.
                FBlockBuilder.BindLocal(pad, boundExpression);
            }

            foreach (var inlet in inlets)
            {
                var pin = inlet.RelatedPin;
                var pinType = GetTypeFor(inlet.Type);

                Ast.Expression outputLocation;
                if (arrayMap.ContainsKey(pin))
                {
                    // Array outputs are written at the counter itself, without the modulo applied
                    // to reads.
                    outputLocation = new Ast.ArrayIndexer(arrayMap[pin], iterationExpression);
                }
                else
                {
                    // Outlets whose pin was not collected into arrayMap are accumulators and
                    // write to their local in inputSourceMap.
                    outputLocation = inputSourceMap[pin];
                }
                // Compiling the outlet here emits the inner nodes feeding it into the body block,
                // ahead of this assignment.
                var assignment = new Ast.Assignment(outputLocation, Compile(inlet));
                FBlockBuilder.AppendStatement(new Ast.ExpressionStatement(assignment));
            }

            var body = FBlockBuilder.EndBlock();

            // Create the for loop
            var forLoop = new Ast.ForStatement(
                initializerStatements: new List<Ast.Statement>()
                {
                    new Ast.LocalDeclarationStatement(iterationPad, new Ast.ConstantExpression(iterationPad.Type, 0))
                },
                condition: new Ast.BinaryOperation(new Ast.BoundExpression(iterationPad), iterationCountExpression, FPlatformTypes.Bool, Ast.ExpressionType.LessThan),
                iteratorStatement: new List<Ast.Statement>()
                {
                    new Ast.ExpressionStatement(new Ast.Assignment(iterationExpression, new Ast.BinaryOperation(iterationExpression, new Ast.ConstantExpression(iterationPad.Type, 1), iterationPad.Type, Ast.ExpressionType.Add)))
                },
                body: body);

            // The loop is appended after the accumulator initializations already in the current
            // block, so it runs with those values set.
            FBlockBuilder.AppendStatement(forLoop);
        }

        /// <summary>
        /// Array types become a new array of their first type argument with defaultArraySize
        /// elements; any other type becomes the default value of the mapped type.
        /// </summary>
        private Ast.Expression GetDefaultValue(Symbols.Type type, int defaultArraySize = 1)
        {
            var arrayType = type as ArrayType;
            if (arrayType != null)
            {
                var inner = arrayType.Arguments.First();
                return new Ast.CreateArray(GetTypeFor(inner), defaultArraySize);
            }
            else
            {
                return new Ast.DefaultValue(GetTypeFor(type));
            }
        }

        /// <summary>
        /// Type mapping is left to the compiler, so every builder uses the same symbol-to-GLSL type
        /// mapping.
        /// </summary>
        private Ast.Type GetTypeFor(Symbols.Type type) => FCompiler.GetTypeFor(type);
    }
}
