namespace _VL_IO_OSC_.IO.OSC
{
    /// <summary>
    /// Adaptive decoder of T: the implementing struct holds a static
    /// <c>DataToArgs(string TypeTags_In, Spread&lt;byte&gt; Data_In, int TypeTag_Index_In, int Byte_Index_In, out T Args_Out, out int Next_TypeTag_Index_Out, out int Next_Byte_Index_Out)</c>.
    /// net48 has no static abstract interface members, so the member is not declared here; the
    /// generic operations find it on the struct through <see cref="Adaptive"/> (VL.Core.CompilerServices.Witness).
    /// </summary>
    public interface IAdaptiveDataToArgs<T>
    {
    }
}
