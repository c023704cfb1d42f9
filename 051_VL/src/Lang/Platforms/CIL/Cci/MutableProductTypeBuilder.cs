/*
 * Builds the CLR type for a mutable product type as a public type marked with the host's
 * serializable attribute. This class only chooses the method builder for each operation. Its
 * field, method, compile and static-constructor hooks are left empty.
 */
using Microsoft.Cci;
using System.Collections.Generic;
using VL.Core;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.CIL.Cci
{
    internal class MutableProductTypeBuilder : TypeBuilder
    {
        public MutableProductTypeBuilder(Compiler compiler, CciCompilation compilation, ProductType productType, object container, bool withRuntimeSupport, NameProvider typeNameProvider)
            : base(compiler, compilation, productType, container, withRuntimeSupport, TypeMemberVisibility.Public, typeNameProvider)
        {
            // Replaces any existing attribute list, so the serializable attribute is the only
            // custom attribute set by this constructor.
            this.FTypeDefinition.Attributes = new List<ICustomAttribute>(1) { Host.SerializeableAttribute };
        }

        protected override MethodBuilder CreateMethodBuilder(OperationDefinition nodeDefinition, IMethodReference debugMethod)
        {
            // Create operations get a MutableCreateBuilder, and every other operation gets a
            // MutableMethodBuilder.
            if (nodeDefinition.IsACreate)
            {
                return new MutableCreateBuilder(this, nodeDefinition, debugMethod);
            }

            return new MutableMethodBuilder(this, nodeDefinition, debugMethod);
        }


        protected override void DoInitializeFields()
        {
        }

        protected override void DoInitializeMethods()
        {
        }

        protected override void DoCompile(Scope outerScope)
        {
        }

        protected override void DoCompileStaticCtor(ExpressionBuilder expressionBuilder, Scope scope)
        {
        }
    }
}
