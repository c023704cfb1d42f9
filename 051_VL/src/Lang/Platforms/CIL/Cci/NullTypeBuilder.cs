/*
 * Emits a public static type definition for a NullType with no fields, methods, body or static
 * constructor of its own; any method builders it creates are immutable ones.
 */
using Microsoft.Cci;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Backend;

namespace VL.Lang.Platforms.CIL.Cci
{
    class NullTypeBuilder : TypeBuilder
    {
        public NullTypeBuilder(Compiler compiler, CciCompilation compilation, NullType nullType, 
            IUnitNamespace containingUnitNamespace, bool withRuntimeSupport, NameProvider typeNameProvider)
            :base (compiler, compilation, nullType, containingUnitNamespace, withRuntimeSupport, TypeMemberVisibility.Public, typeNameProvider)
	    {
            // Marking the definition static means the type cannot be instantiated.
            FTypeDefinition.IsStatic = true;
        }
        
        protected override MethodBuilder CreateMethodBuilder(OperationDefinition nodeDefinition, IMethodReference debugMethod)
        {
            return new ImmutableMethodBuilder(this, nodeDefinition, debugMethod);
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
