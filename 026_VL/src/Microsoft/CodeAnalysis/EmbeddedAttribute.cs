/*
 * Empty marker attribute, applied to itself and to the nullable attribute classes.
 */
namespace Microsoft.CodeAnalysis
{
    [System.Runtime.CompilerServices.CompilerGenerated]
    [Embedded]
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
