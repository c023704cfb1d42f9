/*
 * Turns a byte spread into a spread of 16-bit integers, two bytes per value. ToInt16 counts the
 * input bytes and divides by the chunk-size slot to get how many values to read. It then reads
 * each value at chunk index times the stride slot, low byte first, and adds it to a builder. Every
 * call shares the two static slots.
 */
namespace _VL_IO_Firmata_.IO.Firmata.Converters
{
    [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 397553u, Name = "_Operations_")]
    public static class _Operations_
    {
        [global::VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "VVmZpVNZvJ1MDOW6bVw5w2", Name = "ToInt16")]
        public static void ToInt16([VL.Core.CompilerServices.PinAttribute("Input", (global::VL.Model.PinVisibility)0, false, (global::VL.Model.PinGroupKind)0, 0)] [global::VL.AppServices.CompilerServices.SerializedDefaultValueAttribute("0, 0", false)] global::VL.Lib.Collections.Spread<byte> Input_In, [global::VL.Core.CompilerServices.PinAttribute("Output", (global::VL.Model.PinVisibility)0, false, (global::VL.Model.PinGroupKind)0, 0)] out global::VL.Lib.Collections.Spread<short> Output_Out)
        {
            _ = global::VL.Core.NodeContext.Default;
            global::VL.Lib.Collections.Spread<short> chunks = global::_VL_Collections_.Collections.Spread._Operations_.CreateDefault<short>();
            int chunkSize = (global::_VL_IO_Firmata_.IO.Firmata.Converters._Operations_.__slot_JHXt96DPPskMU1tjyw7axF);
            int byteCount;
            global::_VL_Collections_.Collections.Spread._Operations_.Count<byte>(Input_In, out byteCount);
            int chunkCount;
            // Integer division drops a trailing odd byte: 5 bytes give 2 values from offsets 0 and
            // 2, and byte 4 is ignored. Empty input gives an empty spread.
            global::_CoreLibBasics_.Primitive.Integer32._Operations_.DIV(byteCount, chunkSize, out chunkCount);
            var spreadBuilder = global::VL.Core.Utils.CollectionBuilders.GetBuilder<short>(chunks, 16);
            global::VL.Lib.Collections.Spread<short> result;
            try
            {
                for (int index = 0; index < chunkCount; index++)
                {
                    int chunkIndex = index;
                    // The stride comes from a different slot than the chunk size, so the two must
                    // stay equal for the last read to stay inside the input.
                    int stride = (global::_VL_IO_Firmata_.IO.Firmata.Converters._Operations_.__slot_Fgk7aaglnInM4njilWPl2L);
                    int offset;
                    global::_CoreLibBasics_.Primitive.Integer32._Operations_.OperatorMultiply(chunkIndex, stride, out offset);
                    // False makes the byte at offset the low byte, so bytes 0x01, 0x02 give
                    // 0x0201, which is 513.
                    bool bigEndian = false;
                    short value;
                    global::_VL_Collections_.Collections.Spread._Operations_.ToInt16(Input_In, offset, bigEndian, out value);
                    spreadBuilder.Add(value);
                }
            }
            finally
            {
                // Commit runs in finally, so the builder is committed even if a read throws.
                result = spreadBuilder.Commit();
            }
            Output_Out = result;
        }
        /// <summary>
        /// Input bytes per output value, used only for the chunk count.
        /// </summary>
        [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 404948u, DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "JHXt96DPPskMU1tjyw7axF", Name = "__slot_JHXt96DPPskMU1tjyw7axF")]
        public static int __slot_JHXt96DPPskMU1tjyw7axF = 2;
        
        /// <summary>
        /// Byte distance between reads, multiplied by the chunk index to get each offset.
        /// </summary>
        [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 404939u, DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "Fgk7aaglnInM4njilWPl2L", Name = "__slot_Fgk7aaglnInM4njilWPl2L")]
        public static int __slot_Fgk7aaglnInM4njilWPl2L = 2;
        
    }
}
