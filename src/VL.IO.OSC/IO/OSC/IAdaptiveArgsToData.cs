namespace _VL_IO_OSC_.IO.OSC
{
    /// <summary>
    /// Adaptive encoder of T: the implementing struct holds a static
    /// <c>ArgsToData(SerializationContext_C Context_In, T Args_In, out SerializationContext_C Context_Out)</c>.
    /// net48 has no static abstract interface members, so the member is not declared here; the
    /// generic operations find it on the struct through <see cref="Adaptive"/> (VL.Core.CompilerServices.Witness).
    /// </summary>
    public interface IAdaptiveArgsToData<T>
    {
    }
}
