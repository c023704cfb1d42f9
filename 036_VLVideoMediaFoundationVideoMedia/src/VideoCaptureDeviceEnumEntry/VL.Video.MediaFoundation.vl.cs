/*
 * Returns a default VideoCaptureDeviceEnumEntry through a static operations class tagged with VL
 * element metadata, and declares two internal attribute types: an empty marker attribute and a
 * module-level attribute that keeps one integer. The factory reads the default node context and
 * then hands off to the entry type's own CreateDefault.
 */
#nullable enable
#pragma warning disable
namespace _VL_Video_MediaFoundation_.Video.MediaFoundation.VideoCaptureDeviceEnumEntry
{
    #region Operations
    [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 396628U, Name = "_Operations_")]
    public static class _Operations_
    {
        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        [VL.Core.CompilerServices.SmellAttribute(VL.Core.SymbolSmell.Constructor)]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="GCeR2VbZxmMN6ZcU8vYNGe", PersistentId="S36HeXa99rYLQAZbrhLeEi", Name="CreateDefault")]
        [return: VL.Core.CompilerServices.PinAttribute("Output", VL.Model.PinVisibility.Visible, true, VL.Model.PinGroupKind.None, 0)]
        public static global::VL.Video.MediaFoundation.VideoCaptureDeviceEnumEntry CreateDefault()
        {
            // The value is discarded, so the property read itself is the only effect of this step.
            _ = VL.Core.NodeContext.Default;
            return global::VL.Video.MediaFoundation.VideoCaptureDeviceEnumEntry.CreateDefault();
        }
    }
    #endregion Operations
}
namespace Microsoft.CodeAnalysis
{
    #nullable enable
    internal sealed class EmbeddedAttribute : global::System.Attribute
    {
        public EmbeddedAttribute()
        {
        }
    }
}
namespace System.Runtime.CompilerServices
{
    #nullable enable
    /// <summary>
    /// Only modules may carry this attribute, at most once, and it is not inherited.
    /// </summary>
    [global::System.AttributeUsage(global::System.AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : global::System.Attribute
    {
        public readonly int Version;

        public RefSafetyRulesAttribute(int a)
        {
            // The argument is kept unchanged, and the readonly Version field cannot change after
            // construction.
            this.Version = a;
        }
    }
}
#pragma warning restore
