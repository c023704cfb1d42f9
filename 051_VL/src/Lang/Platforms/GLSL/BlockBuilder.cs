/*
 * Tracks nested statement blocks while a function body is built. BeginBlock pushes a new
 * BlockStatement together with a new symbol-binding scope, AppendStatement adds to the innermost
 * block, and EndBlock pops both and returns the finished block. Lookups search the scopes from
 * innermost outward, so an inner binding shadows an outer one for the same symbol. BeginBlock has
 * to come first, because appending, binding and CurrentBlock all peek a stack, and Peek on an
 * empty stack throws.
 */
using System.Collections.Generic;
using VL.Lang.Platforms.GLSL.Ast;

namespace VL.Lang.Platforms.GLSL
{
    class BlockBuilder
    {
        private readonly Stack<Dictionary<object, Expression>> FBoundLocals = new Stack<Dictionary<object, Expression>>();
        private readonly Stack<BlockStatement> FBlockStack = new Stack<BlockStatement>();

        private readonly FunctionBuilder FFunctionBuilder;

        public BlockBuilder(FunctionBuilder functionBuilder)
        {
            FFunctionBuilder = functionBuilder;
        }

        /// <summary>
        /// Counter for generated names: var_0, var_1 and so on, counted across all blocks of this
        /// builder and never reset.
        /// </summary>
        private int FLocalCount;

        public LocalDefinition DefineLocal(string name, Type type)
        {
            return new LocalDefinition(name, type);
        }

        public LocalDefinition DefineLocal(Type type)
        {
            return DefineLocal(string.Format("var_{0}", FLocalCount++), type);
        }

        public void BindLocal(object symbol, Expression local)
        {
            // Dictionary.Add throws if the symbol is already bound in the innermost block; binding
            // it again inside a nested block is allowed and shadows the outer entry.
            FBoundLocals.Peek().Add(symbol, local);
        }

        public Expression GetBoundExpression(object symbol)
        {
            Expression local;
            if (TryGetLocal(symbol, out local))
                return local;

            throw new KeyNotFoundException(string.Format("{0} not bound.", symbol));
        }

        public bool TryGetLocal(object symbol, out Expression local)
        {
            local = null;
            // A Stack enumerates from the top, so the innermost scope is checked first.
            foreach (var boundLocals in FBoundLocals)
            {
                if (boundLocals.TryGetValue(symbol, out local))
                    return true;
            }
            return false;
        }

        public void AppendStatement(Statement statement)
        {
            FBlockStack.Peek().Statements.Add(statement);
        }

        public BlockStatement CurrentBlock
        {
            get { return FBlockStack.Peek(); }
        }

        public void BeginBlock()
        {
            var block = new BlockStatement();
            FBoundLocals.Push(new Dictionary<object, Expression>());
            FBlockStack.Push(block);
        }

        public BlockStatement EndBlock()
        {
            FBoundLocals.Pop();
            return FBlockStack.Pop();
        }
    }
}
