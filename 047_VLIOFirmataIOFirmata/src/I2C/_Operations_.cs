/*
 * Decodes I2C reply messages received as byte spreads into a register number, a data payload and a
 * debug text, for one expected device address. I2CDecoder walks a sequence of messages, strips the
 * first byte as a prefix, and keeps only the messages whose prefix equals the I2C reply constant.
 * For each message it calls I2CDecode, which reads the 7-bit address and register header, checks
 * the address and unpacks the 7-bit encoded data. The static fields hold the messages, lengths and
 * register sentinels that I2CDecode reads at the start of each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace _VL_IO_Firmata_.IO.Firmata.I2C
{
    [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 397553U, Name = "_Operations_")]
    public static class _Operations_
    {
        /// <summary>
        /// Checks that the address matches our devices address and decodes the 7-bit buffer into a proper i2c message
        /// </summary>
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "Njvub5M5cqVMy8G4RZGPuY", Name = "I2CDecode")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.Core.CompilerServices.SmellAttribute(VL.Core.SymbolSmell.Relaxed)]
        public static void I2CDecode(
            [VL.Core.CompilerServices.PinAttribute(
                "Input",
                VL.Model.PinVisibility.Default,
                false,
                VL.Model.PinGroupKind.Default,
                0)]
            global::VL.Lib.Collections.Spread<byte> Input_In,
            [VL.Core.CompilerServices.PinAttribute(
                "Address",
                VL.Model.PinVisibility.Default,
                false,
                VL.Model.PinGroupKind.Default,
                0)]
            int Address_In,
            [VL.Core.CompilerServices.PinAttribute(
                "Data",
                VL.Model.PinVisibility.Default,
                false,
                VL.Model.PinGroupKind.Default,
                0)]
            out global::VL.Lib.Collections.Spread<byte> Data_Out,
            [VL.Core.CompilerServices.PinAttribute(
                "Register",
                VL.Model.PinVisibility.Default,
                false,
                VL.Model.PinGroupKind.Default,
                0)]
            out int Register_Out,
            [VL.Core.CompilerServices.PinAttribute(
                "Debug",
                VL.Model.PinVisibility.Default,
                false,
                VL.Model.PinGroupKind.Default,
                0)]
            out string Debug_Out)
        {
            var nodeContext_1 = global::VL.Core.NodeContext.Default;
            // The public static settings are copied into locals once per call, so a change to the
            // fields takes effect on the next call only.
            var notEnoughBytes = NotEnoughBytesMessage;
            var noDataBytes = NoDataBytesMessage;
            var emptyRemainderLength = EmptyRemainderLength;
            var headerByteCount = HeaderByteCount;
            var addressMismatch = AddressMismatchMessage;
            // The first two bytes form the 7-bit encoded device address. The payload after them
            // still begins with the two register bytes.
            _VL_IO_Firmata_.IO.Firmata.Utils._Operations_.TakeTwo<byte, __AdaptiveImplementations__VP7aKTwG3SbLh5H5AzSmkc>(Input_In,
                out global::VL.Lib.Collections.Spread<byte> payload, out byte addressLow, out byte addressHigh);
            _VL_Collections_.Collections.Spread._Operations_.Count<byte>(Input_In, out int count);
            // remaining is the byte count after the address header. For example, a 6-byte input
            // gives 6 - 2 = 4, and a 1-byte input gives -1.
            _CoreLibBasics_.Primitive.Integer32._Operations_.OperatorMinus(count, headerByteCount, out int remaining);

            // The debug text is chosen in layers, and each later switch overrides the earlier
            // ones: empty string, then "Not enough bytes" when remaining is below zero, then "No
            // data bytes" when it is exactly zero, then "Address does not match".
            _CoreLibBasics_.Primitive.Integer32._Operations_.OperatorLess(remaining, emptyRemainderLength, out bool tooShort);
            var noError = "";
            _CoreLibBasics_.Control._Operations_.Switch_Boolean<string>(tooShort, noError, notEnoughBytes, out string lengthMessage);
            _CoreLibBasics_.Primitive.Integer32._Operations_.OperatorEquals(remaining, emptyRemainderLength, out bool isEmpty);
            _CoreLibBasics_.Control._Operations_.Switch_Boolean<string>(isEmpty, lengthMessage, noDataBytes, out string dataMessage);
            // The low and high 7-bit halves are combined into the device address and compared with
            // the requested Address_In.
            _VL_IO_Firmata_.IO.Firmata.Utils._Operations_.GetIntegerFrom7bitBytes(addressLow, addressHigh, out int address);
            _CoreLibBasics_.Primitive.Integer32._Operations_.OperatorEquals(Address_In, address, out bool addressMatches);
            _CoreLibBasics_.Primitive.Boolean._Operations_.NOT(addressMatches, out bool addressMismatches);

            // An address mismatch takes priority over any length message. A 1-byte input for the
            // wrong device therefore reports the mismatch, not the shortage.
            _CoreLibBasics_.Control._Operations_.Switch_Boolean<string>(addressMismatches, dataMessage, addressMismatch, out string msg);
            var none = 0;
            // The branch below requires at least one byte after the address header. With remaining
            // 0, the else branch runs and yields empty data and register 0.
            _CoreLibBasics_.Primitive.Integer32._Operations_.OperatorGreaterThan(remaining, none, out bool hasData);
            // Decoding needs both a matching address and a remainder of zero or more (zero gives
            // no data and register 0). A remainder of 1 still passes, and the register decode
            // then runs on a one-byte payload.
            _CoreLibBasics_.Primitive.Boolean._Operations_.AND(addressMatches, hasData, out bool isValid);

            // When this branch is taken, msg is always the empty string, because the address
            // matches and remaining is positive.
            if (isValid)
            {
                var invalidRegister = InvalidRegister;
                var noRegister = NoRegister;
                // Splits the payload again. Its first two bytes are the 7-bit register number, and
                // the rest is 7-bit encoded data.
                _VL_IO_Firmata_.IO.Firmata.Utils._Operations_.TakeTwo<byte, __AdaptiveImplementations__VP7aKTwG3SbLh5H5AzSmkc>(payload,
                    out global::VL.Lib.Collections.Spread<byte> encodedData, out byte registerLow, out byte registerHigh);
                _VL_IO_Firmata_.IO.Firmata.Utils._Operations_.GetIntegerFrom7bitBytes(registerLow, registerHigh, out int register);
                // Unpacks the 7-bit byte sequence into ordinary bytes. This is the only place
                // Data_Out gets non-empty content.
                _VL_IO_Firmata_.IO.Firmata.Utils._Operations_.BytesFrom7bitSequence(encodedData, out global::VL.Lib.Collections.Spread<byte> data);
                Data_Out = data;
                _CoreLibBasics_.Primitive.Integer32._Operations_.OperatorEquals(register, invalidRegister, out bool isInvalidRegister);
                // A decoded register equal to InvalidRegister is replaced with NoRegister. For
                // example, 255 becomes -1, while 12 stays 12.
                _CoreLibBasics_.Control._Operations_.Switch_Boolean<int>(isInvalidRegister, register, noRegister, out int registerValue);
                Register_Out = registerValue;
            }
            else
            {
                // A rejected input gets an empty spread and register 0, not NoRegister. Callers
                // tell the cases apart through Debug_Out.
                Data_Out = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<byte>();
                Register_Out = 0;
            }

            // Debug_Out is set on both paths, so all three out parameters are always assigned.
            Debug_Out = msg;
        }

        /// <summary>
        /// We need to account for the I2C Reply Prefix when matching Expectations of I2C Replies.
        /// </summary>
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "AOizrtjq6cVLPJZD03IWGH", Name = "I2CDecoder")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.Core.CompilerServices.SmellAttribute(VL.Core.SymbolSmell.Default)]
        public static void I2CDecoder(
            [VL.Core.CompilerServices.PinAttribute(
                "Input",
                VL.Model.PinVisibility.Default,
                false,
                VL.Model.PinGroupKind.Default,
                0)]
            global::System.Collections.Generic.IEnumerable<global::VL.Lib.Collections.Spread<byte>> Input_In,
            [VL.Core.CompilerServices.PinAttribute(
                "Address",
                VL.Model.PinVisibility.Default,
                false,
                VL.Model.PinGroupKind.Default,
                0)]
            int Address_In,
            [VL.Core.CompilerServices.PinAttribute(
                "Register",
                VL.Model.PinVisibility.Default,
                false,
                VL.Model.PinGroupKind.Default,
                0)]
            out global::VL.Lib.Collections.Spread<int> Register_Out,
            [VL.Core.CompilerServices.PinAttribute(
                "Data",
                VL.Model.PinVisibility.Default,
                false,
                VL.Model.PinGroupKind.Default,
                0)]
            out global::VL.Lib.Collections.Spread<global::VL.Lib.Collections.Spread<byte>> Data_Out,
            [VL.Core.CompilerServices.PinAttribute(
                "Debug",
                VL.Model.PinVisibility.Default,
                false,
                VL.Model.PinGroupKind.Default,
                0)]
            out global::VL.Lib.Collections.Spread<string> Debug_Out)
        {
            // The results are declared outside the try block so that the finally block can assign
            // them from the builders.
            global::VL.Lib.Collections.Spread<int> registers = default;
            global::VL.Lib.Collections.Spread<global::VL.Lib.Collections.Spread<byte>> datas = default;
            global::VL.Lib.Collections.Spread<string> debugs = default;
            var nodeContext_1 = global::VL.Core.NodeContext.Default;
            var emptyRegisters = global::_VL_Collections_.Collections.Spread._Operations_.CreateDefault<int>();
            var emptyDatas =
                global::_VL_Collections_.Collections.Spread._Operations_.CreateDefault<global::VL.Lib.Collections.Spread<byte>>();
            var emptyDebugs = global::_VL_Collections_.Collections.Spread._Operations_.CreateDefault<string>();
            // Three builders collect the results in step. Index i of each output belongs to the
            // same accepted reply message.
            var registerBuilder = global::VL.Core.Utils.CollectionBuilders.GetBuilder(emptyRegisters);
            var dataBuilder = global::VL.Core.Utils.CollectionBuilders.GetBuilder(emptyDatas);
            var debugBuilder = global::VL.Core.Utils.CollectionBuilders.GetBuilder(emptyDebugs);
            try
            {
                // Input_In is enumerated once, and each element is one complete message including
                // its prefix byte.
                foreach (var message in Input_In)
                {
                    byte defaultByte = 0;
                    // SplitFirst separates the leading prefix byte from the rest. 0 is the
                    // fallback byte passed in for the first element.
                    _VL_Collections_.Collections.Spread._Operations_.SplitFirst<byte>(message, defaultByte,
                        out global::VL.Lib.Collections.Spread<byte> body, out byte prefix);
                    _VL_IO_Firmata_.IO.Firmata.Constants._Operations_.I2CREPLY(out byte i2cReply);
                    _CoreLibBasics_.Primitive.Byte._Operations_.OperatorEquals(prefix, i2cReply, out bool isReply);
                    // Decoding runs for every message, but its results are used only when the
                    // prefix matches the reply constant.
                    I2CDecode(body, Address_In, out global::VL.Lib.Collections.Spread<byte> data, out int register, out string debug);
                    // Messages with another prefix are dropped entirely, with no entry in any
                    // output. Reply messages for a different address are still added, with
                    // register 0, empty data and the mismatch text.
                    if (isReply)
                    {
                        registerBuilder.Add(register);
                        dataBuilder.Add(data);
                        debugBuilder.Add(debug);
                    }
                }
            }
            finally
            {
                // Committing in finally closes all three builders even if enumeration or decoding
                // throws. The out parameters are assigned only after a normal finish.
                registers = registerBuilder.Commit();
                datas = dataBuilder.Commit();
                debugs = debugBuilder.Commit();
            }

            Register_Out = registers;
            Data_Out = datas;
            Debug_Out = debugs;
        }

        /// <summary>
        /// Debug text used when the input has fewer bytes than the two-byte address header.
        /// </summary>
        [global::VL.AppServices.CompilerServices.ElementAttribute(
            TracingId = 403752U,
            DocumentId = "VP7aKTwG3SbLh5H5AzSmkc",
            PersistentId = "EyUNyqLEwh7MGZR2ZQHOys",
            Name = "__slot_EyUNyqLEwh7MGZR2ZQHOys")]
        public static string NotEnoughBytesMessage = "Not enough bytes at all";

        /// <summary>
        /// Debug text used when the input holds only the address header and no bytes after it.
        /// </summary>
        [global::VL.AppServices.CompilerServices.ElementAttribute(
            TracingId = 403753U,
            DocumentId = "VP7aKTwG3SbLh5H5AzSmkc",
            PersistentId = "OJ7TMb7qXBzO5MYauzog0T",
            Name = "__slot_OJ7TMb7qXBzO5MYauzog0T")]
        public static string NoDataBytesMessage = "No data bytes to process";

        /// <summary>
        /// Threshold that the post-header byte count is compared against, both for "too short"
        /// (below it) and "empty" (equal to it).
        /// </summary>
        [global::VL.AppServices.CompilerServices.ElementAttribute(
            TracingId = 403754U,
            DocumentId = "VP7aKTwG3SbLh5H5AzSmkc",
            PersistentId = "CCapkftlcvpQY9FLuFYvWv",
            Name = "__slot_CCapkftlcvpQY9FLuFYvWv")]
        public static int EmptyRemainderLength = 0;

        /// <summary>
        /// Number of leading address bytes subtracted from the input count before the length
        /// checks.
        /// </summary>
        [global::VL.AppServices.CompilerServices.ElementAttribute(
            TracingId = 403755U,
            DocumentId = "VP7aKTwG3SbLh5H5AzSmkc",
            PersistentId = "IJ65eQj5HPdQTbLu5V4TPh",
            Name = "__slot_IJ65eQj5HPdQTbLu5V4TPh")]
        public static int HeaderByteCount = 2;

        /// <summary>
        /// Debug text used when the decoded address differs from Address_In. It overrides both
        /// length messages.
        /// </summary>
        [global::VL.AppServices.CompilerServices.ElementAttribute(
            TracingId = 403756U,
            DocumentId = "VP7aKTwG3SbLh5H5AzSmkc",
            PersistentId = "RJK1VsxCOkYL4L6ZpSer75",
            Name = "__slot_RJK1VsxCOkYL4L6ZpSer75")]
        public static string AddressMismatchMessage = "Address does not match";

        /// <summary>
        /// Decoded register value that I2CDecode replaces with NoRegister.
        /// </summary>
        [global::VL.AppServices.CompilerServices.ElementAttribute(
            TracingId = 403821U,
            DocumentId = "VP7aKTwG3SbLh5H5AzSmkc",
            PersistentId = "DSpnUMbj6wqPpNsqKkIfSr",
            Name = "__slot_DSpnUMbj6wqPpNsqKkIfSr")]
        public static int InvalidRegister = 255;

        /// <summary>
        /// Register value reported in place of InvalidRegister. It differs from the 0 given for
        /// rejected inputs.
        /// </summary>
        [global::VL.AppServices.CompilerServices.ElementAttribute(
            TracingId = 403822U,
            DocumentId = "VP7aKTwG3SbLh5H5AzSmkc",
            PersistentId = "PWDU09zCDoFPAv1Tqfa8Ip",
            Name = "__slot_PWDU09zCDoFPAv1Tqfa8Ip")]
        public static int NoRegister = -1;
    }
}
