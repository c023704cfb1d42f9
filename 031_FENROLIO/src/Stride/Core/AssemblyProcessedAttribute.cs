namespace Stride.Core
{
    // Empty attribute to detect assemblies processed by Stride.Core.CodeGen (those assemblies will have this attribute)
    public class AssemblyProcessedAttribute : System.Attribute
    {
    }
}
