/*
 * Maps node-definition kinds to distinct one-letter string constants; because they are const,
 * their values are compiled into callers, so changing one means rebuilding every dependent
 * assembly.
 */
namespace VL.Model
{
    /// <summary>
    /// Short names for the different node types
    /// </summary>
    public static class ShortNames
    {
        public const string Delegate = "D";
        public const string ClassDefinition = "C";
        public const string RecordDefinition = "R";
        public const string OperationDefinition = "O";
        public const string ContainerDefinition = "P";
        public const string ForwardDefinition = "F";
        public const string InterfaceDefinition = "I";

    }
}
