/*
 * Immutable set of compiler switches. All switches are off by default, and a shared instance has
 * every switch off.
 */
namespace VL.Lang.Platforms;

public record CompilationOptions(
    bool IsRuntimeSupportEnabled = false, 
    bool CollectValuesOnStack = false, 
    bool ForceDebug = false, 
    bool GenerateXmlComments = false)
{
    public static readonly CompilationOptions Default = new CompilationOptions(false, false, false, false);
}
