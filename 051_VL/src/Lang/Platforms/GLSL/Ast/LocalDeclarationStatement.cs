/*
 * GLSL statement node that declares a local variable. The optional initial value stays null when
 * none is given.
 */
namespace VL.Lang.Platforms.GLSL.Ast
{
    class LocalDeclarationStatement : Statement
    {
        public LocalDeclarationStatement(LocalDefinition localVariable, Expression initialValue = null)
            : base(StatementType.LocalDeclaration)
        {
            LocalVariable = localVariable;
            InitialValue = initialValue;
        }

        public LocalDefinition LocalVariable { get; private set; }
        public Expression InitialValue { get; private set; }
    }
}
