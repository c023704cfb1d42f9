namespace _VL_IO_Firmata_.IO.Firmata.Constants
{
    /// <summary>
    /// Command bytes of the Firmata protocol (sysex framing, sysex commands, I2C read/write modes
    /// as they stand in bits 3 and 4 of the I2C request's second byte).
    /// </summary>
    public static class _Operations_
    {
        public static void SYSEXSTART(out byte Output) => Output = 0xF0;

        public static void SYSEXEND(out byte Output) => Output = 0xF7;

        public static void ANALOGMAPPINGQUERY(out byte Output) => Output = 0x69;

        public static void CAPABILITYQUERY(out byte Output) => Output = 0x6B;

        public static void I2CREQUEST(out byte Output) => Output = 0x76;

        public static void I2CREPLY(out byte Output) => Output = 0x77;

        public static void I2CCONFIG(out byte Output) => Output = 0x78;

        public static void FIRMWAREQUERY(out byte Output) => Output = 0x79;

        public static void SAMPLINGINTERVAL(out byte Output) => Output = 0x7A;

        public static void I2CMODEWRITE(out byte Output) => Output = 0x00;

        internal const byte I2CMODEREADONCE = 0x08;

        internal const byte I2CMODEREADCONTINUOUSLY = 0x10;

        public static void I2CMODESTOPREADING(out byte Output) => Output = 0x18;
    }
}
