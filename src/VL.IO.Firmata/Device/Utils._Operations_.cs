namespace _VL_IO_Firmata_.IO.Firmata.Utils
{
    public static partial class _Operations_
    {
        /// <summary>The custom config when it is valid, else the one the board reported.</summary>
        public static void FirmataConfigSwitcher(FirmataConfig_R Custom_Config, FirmataConfig_R Received_Config, out FirmataConfig_R Output)
        {
            var isValid = false;
            Custom_Config?.IsValid(out isValid);
            Output = isValid ? Custom_Config : Received_Config ?? FirmataConfig_R.CreateDefault();
        }
    }
}
