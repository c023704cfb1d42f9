/*
 * Visitor with result type T over operation definitions, unspecialized or specialized, and over
 * processes.
 */
namespace VL.Lang.Symbols
{
    public interface INodeDefinitionVisitor<out T>
    {
        T VisitUnspecialized(OperationDefinition operation);
        T VisitSpecialized(OperationDefinition operation);
        T Visit(ProcessDefinition process);
    }
}
