namespace VL.Stride.TextureFX
{
    using AssemblyProcessedAttribute = global::Stride.Core.AssemblyProcessedAttribute;
}
