/*
 * Decodes one TUIO set message from OSC byte data into a typed record: a cursor, object or blob in
 * 2D, 2.5D or 3D form. The Args output type picks the overload. Each overload walks the arguments
 * with the OSC DataToArgs readers, feeding the byte index and type-tag index returned by one read
 * into the next, so the reads must run in exactly the order written. The leading string argument
 * is read only to step past it. Some overloads convert angle readings with RadiansToCycles. The
 * decoded values go, in reading order, to the record type's Create together with a sub-context of
 * the current root node context. The indices after the last read are returned so a caller can keep
 * reading from there.
 */
#pragma warning disable 664, 1591, 1573, 162, 219, 414
using System;
using System.Collections.Immutable;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;


using _VL_IO_OSC_.IO.OSC;
namespace _VL_IO_TUIO_.IO.TUIO.TUIOClient_Reactive
{
    /// <summary>
    /// Holds the eight DataToArgs overloads. They keep no fields and share no state; each result
    /// depends only on the arguments and on NodeContext.CurrentRoot at the moment of the call, so
    /// the overloads can be called in any order and any number of times.
    /// </summary>
    public static class _Operations_
    {
        /// <summary>
        /// Decodes a TUIOCursor_R from arguments typed string, int, Vector2, Vector2, float,
        /// starting at TypeTag Index and Byte Index. This matches the argument order of TUIO's 2D
        /// cursor set message: command word, session id, position, velocity and motion
        /// acceleration. On return, Next TypeTag Index and Next Byte Index point just past the
        /// float, so a caller can decode further arguments from the same data.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "Ic1967c8GoFNSzvvv21kFS", Name = "DataToArgs")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)(20))]
        public static void DataToArgs([VL.AppServices.CompilerServices.SerializedDefaultValueAttribute("0, 0, 0, 0", false)] [VL.Core.Import.PinAttribute(Name = "Data")] VL.Lib.Collections.Spread<byte> Data_In, [VL.Core.Import.PinAttribute(Name = "TypeTags")] string TypeTags_In, [VL.Core.Import.PinAttribute(Name = "TypeTag Index")] int TypeTag_Index_In, [VL.Core.Import.PinAttribute(Name = "Byte Index")] int Byte_Index_In, [VL.Core.Import.PinAttribute(Name = "Args")] out TUIOCursor_R Args_Out, [VL.Core.Import.PinAttribute(Name = "Next TypeTag Index")] out int Next_TypeTag_Index_Out, [VL.Core.Import.PinAttribute(Name = "Next Byte Index")] out int Next_Byte_Index_Out)
        {
            // The root context is read once and used only to build the sub-context handed to
            // Create. The record is therefore tied to whichever root is current when this method
            // runs, not to the caller's own node.
            var context = NodeContext.CurrentRoot;

            // The forward-ref blocks only copy Data and TypeTags into fresh locals. Every read
            // below receives the same two inputs unchanged; only the two indices differ from read
            // to read.
            var tmpForwardRef_0 = default(string);
            var tmpForwardRef_1 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_0 = TypeTags_In;
                tmpForwardRef_1 = Data_In;
            }
            var tmpForwardRef_2 = default(string);
            var tmpForwardRef_3 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_2 = TypeTags_In;
                tmpForwardRef_3 = Data_In;
            }
            // These are the caller's indices, and they feed only the first read. Every later read
            // starts from the indices returned by the read before it, so a wrong starting pair
            // shifts every value decoded after it.
            var tmpForwardRef_4 = default(int);
            var tmpForwardRef_5 = default(int);
            {
                tmpForwardRef_4 = TypeTag_Index_In;
                tmpForwardRef_5 = Byte_Index_In;
            }
            var tmpVar_6 = default(string);
            var tmpVar_7 = default(int);
            var tmpVar_8 = default(int);
            // The declared type of the first out variable selects which OSC reader runs, here a
            // string reader. The string lands in tmpVar_6 and is never used again; the call exists
            // only to advance both indices past the command word. The sixth argument returns the
            // next byte index and the seventh the next type-tag index, as the wiring into the next
            // call shows.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_3, tmpForwardRef_5, tmpForwardRef_2, tmpForwardRef_4, out tmpVar_6, out tmpVar_8, out tmpVar_7);
            var tmpVar_9 = default(int);
            var tmpVar_10 = default(int);
            var tmpVar_11 = default(int);
            // Reads an int, starting exactly where the string read stopped. For example, if the
            // string read returned byte index 8 and type-tag index 1, this read is called with 8
            // and 1. Swapping the order of any two reads would decode values from the wrong
            // offsets.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_1, tmpVar_8, tmpForwardRef_0, tmpVar_7, out tmpVar_9, out tmpVar_11, out tmpVar_10);
            var tmpForwardRef_12 = default(string);
            var tmpForwardRef_13 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_12 = TypeTags_In;
                tmpForwardRef_13 = Data_In;
            }
            var tmpVar_14 = default(Vector2);
            var tmpVar_15 = default(int);
            var tmpVar_16 = default(int);
            // A Vector2 out variable makes the reader return a two-component value in one call.
            // The indices it returns skip everything this read consumed, which the velocity read
            // below relies on.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_13, tmpVar_11, tmpForwardRef_12, tmpVar_10, out tmpVar_14, out tmpVar_16, out tmpVar_15);
            // Data and TypeTags are copied in the opposite order here, but they are passed in the
            // same argument positions as everywhere else, so the read behaves like the others.
            var tmpForwardRef_17 = default(VL.Lib.Collections.Spread<byte>);
            var tmpForwardRef_18 = default(string);
            {
                tmpForwardRef_17 = Data_In;
                tmpForwardRef_18 = TypeTags_In;
            }
            var tmpVar_19 = default(Vector2);
            var tmpVar_20 = default(int);
            var tmpVar_21 = default(int);
            // The second Vector2 read starts from the indices left by the first one, so it always
            // receives the pair that follows the position.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_17, tmpVar_16, tmpForwardRef_18, tmpVar_15, out tmpVar_19, out tmpVar_21, out tmpVar_20);
            var tmpForwardRef_22 = default(string);
            var tmpForwardRef_23 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_22 = TypeTags_In;
                tmpForwardRef_23 = Data_In;
            }
            var tmpVar_24 = default(float);
            var tmpVar_25 = default(int);
            var tmpVar_26 = default(int);
            // The final float read. Its two returned indices become the method's outputs, so
            // anything a caller reads next starts right after this value.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_23, tmpVar_21, tmpForwardRef_22, tmpVar_20, out tmpVar_24, out tmpVar_26, out tmpVar_25);
            var tmpVar_27 = default(TUIOCursor_R);
            {var instance = TUIOCursor_R.Create(context.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "R2k0KJd2sKqNJoADtiPZfq"), tmpVar_9, tmpVar_14, tmpVar_19, tmpVar_24);tmpVar_27 = instance;}
            var tmpVar_29 = default(int);
            var tmpVar_30 = default(int);
            {
                // The seventh out of the last read (tmpVar_25) becomes Next TypeTag Index and the
                // sixth (tmpVar_26) becomes Next Byte Index. Mixing these two up would make a
                // chained decode start from mismatched positions.
                tmpVar_29 = tmpVar_25;
                tmpVar_30 = tmpVar_26;
            }
            var tmpVar_31 = default(TUIOCursor_R);
            {
                tmpVar_31 = tmpVar_27;
            }
            var tmpVar_32 = default(int);
            {
                tmpVar_32 = tmpVar_29;
            }
            var tmpVar_33 = default(int);
            {
                tmpVar_33 = tmpVar_30;
            }
            {Args_Out = tmpVar_31;
            // All three outputs are assigned together at the very end. If any read or Create
            // throws, the exception propagates and the caller's out variables are never assigned.
            Next_TypeTag_Index_Out = tmpVar_32;
            Next_Byte_Index_Out = tmpVar_33;}
        }

        /// <summary>
        /// Decodes a TUIOObject_R from arguments typed string, int, int, Vector2, float, Vector2,
        /// float, float, float. This matches TUIO's 2D object set message: command word, session
        /// id, class id, position, angle, velocity, rotation speed, motion acceleration and
        /// rotation acceleration. Only the angle is converted, from radians to cycles, before
        /// Create.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "B9e5yTiMrZvMdYzLiodwbM", Name = "DataToArgs")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)(20))]
        public static void DataToArgs([VL.AppServices.CompilerServices.SerializedDefaultValueAttribute("0, 0, 0, 0", false)] [VL.Core.Import.PinAttribute(Name = "Data")] VL.Lib.Collections.Spread<byte> Data_In, [VL.Core.Import.PinAttribute(Name = "TypeTags")] string TypeTags_In, [VL.Core.Import.PinAttribute(Name = "TypeTag Index")] int TypeTag_Index_In, [VL.Core.Import.PinAttribute(Name = "Byte Index")] int Byte_Index_In, [VL.Core.Import.PinAttribute(Name = "Args")] out TUIOObject_R Args_Out, [VL.Core.Import.PinAttribute(Name = "Next TypeTag Index")] out int Next_TypeTag_Index_Out, [VL.Core.Import.PinAttribute(Name = "Next Byte Index")] out int Next_Byte_Index_Out)
        {
            // Used only to derive the sub-context for TUIOObject_R.Create; no other call in this
            // overload reads it.
            var context = NodeContext.CurrentRoot;

            var tmpForwardRef_34 = default(string);
            var tmpForwardRef_35 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_34 = TypeTags_In;
                tmpForwardRef_35 = Data_In;
            }
            var tmpForwardRef_36 = default(string);
            var tmpForwardRef_37 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_36 = TypeTags_In;
                tmpForwardRef_37 = Data_In;
            }
            var tmpForwardRef_38 = default(int);
            var tmpForwardRef_39 = default(int);
            {
                tmpForwardRef_38 = TypeTag_Index_In;
                tmpForwardRef_39 = Byte_Index_In;
            }
            var tmpVar_40 = default(string);
            var tmpVar_41 = default(int);
            var tmpVar_42 = default(int);
            // Reads and discards the leading string so that both indices move past it; tmpVar_40
            // is never read afterwards.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_37, tmpForwardRef_39, tmpForwardRef_36, tmpForwardRef_38, out tmpVar_40, out tmpVar_42, out tmpVar_41);
            var tmpVar_43 = default(int);
            var tmpVar_44 = default(int);
            var tmpVar_45 = default(int);
            // First int read, which starts from the indices the string read returned.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_35, tmpVar_42, tmpForwardRef_34, tmpVar_41, out tmpVar_43, out tmpVar_45, out tmpVar_44);
            var tmpForwardRef_46 = default(string);
            var tmpForwardRef_47 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_46 = TypeTags_In;
                tmpForwardRef_47 = Data_In;
            }
            var tmpVar_48 = default(int);
            var tmpVar_49 = default(int);
            var tmpVar_50 = default(int);
            // Second int read. It is a separate call so that its value stays distinct from the
            // first int, and it starts from that read's indices.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_47, tmpVar_45, tmpForwardRef_46, tmpVar_44, out tmpVar_48, out tmpVar_50, out tmpVar_49);
            var tmpForwardRef_395 = default(string);
            var tmpForwardRef_396 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_395 = TypeTags_In;
                tmpForwardRef_396 = Data_In;
            }
            var tmpVar_397 = default(Vector2);
            var tmpVar_398 = default(int);
            var tmpVar_399 = default(int);
            // The Vector2 read starts after the second int. Its variable is numbered out of
            // sequence, but the chaining is unaffected: it still takes tmpVar_50 and tmpVar_49 and
            // passes tmpVar_399 and tmpVar_398 to the angle read.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_396, tmpVar_50, tmpForwardRef_395, tmpVar_49, out tmpVar_397, out tmpVar_399, out tmpVar_398);
            var tmpForwardRef_51 = default(string);
            var tmpForwardRef_52 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_51 = TypeTags_In;
                tmpForwardRef_52 = Data_In;
            }
            var tmpVar_53 = default(float);
            var tmpVar_54 = default(int);
            var tmpVar_55 = default(int);
            // Reads the angle as a float. Only the converted value below is passed to Create; the
            // raw reading in tmpVar_53 is used nowhere else.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_52, tmpVar_399, tmpForwardRef_51, tmpVar_398, out tmpVar_53, out tmpVar_55, out tmpVar_54);
            var tmpVar_56 = default(float);
            // Rescales the angle so that one full turn of 2π reads as 1. An input of π becomes
            // 0.5, and π/2 becomes 0.25.
            _CoreLibBasics_.Primitive.Float32._Operations_.RadiansToCycles(tmpVar_53, out tmpVar_56);
            var tmpForwardRef_57 = default(string);
            var tmpForwardRef_58 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_57 = TypeTags_In;
                tmpForwardRef_58 = Data_In;
            }
            var tmpVar_59 = default(Vector2);
            var tmpVar_60 = default(int);
            var tmpVar_61 = default(int);
            // Velocity read. It continues from the angle read's indices, not from the conversion
            // step, which does not touch the indices.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_58, tmpVar_55, tmpForwardRef_57, tmpVar_54, out tmpVar_59, out tmpVar_61, out tmpVar_60);
            var tmpForwardRef_62 = default(string);
            var tmpForwardRef_63 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_62 = TypeTags_In;
                tmpForwardRef_63 = Data_In;
            }
            var tmpVar_64 = default(float);
            var tmpVar_65 = default(int);
            var tmpVar_66 = default(int);
            // This float is passed to Create exactly as read; unlike the angle, it does not go
            // through RadiansToCycles.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_63, tmpVar_61, tmpForwardRef_62, tmpVar_60, out tmpVar_64, out tmpVar_66, out tmpVar_65);
            var tmpForwardRef_67 = default(string);
            var tmpForwardRef_68 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_67 = TypeTags_In;
                tmpForwardRef_68 = Data_In;
            }
            var tmpVar_69 = default(float);
            var tmpVar_70 = default(int);
            var tmpVar_71 = default(int);
            // Next float in the chain, also passed to Create unchanged.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_68, tmpVar_66, tmpForwardRef_67, tmpVar_65, out tmpVar_69, out tmpVar_71, out tmpVar_70);
            var tmpForwardRef_72 = default(string);
            var tmpForwardRef_73 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_72 = TypeTags_In;
                tmpForwardRef_73 = Data_In;
            }
            var tmpVar_74 = default(float);
            var tmpVar_75 = default(int);
            var tmpVar_76 = default(int);
            // Last read. Its indices are the method's outputs, so a caller continues right after
            // this float.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_73, tmpVar_71, tmpForwardRef_72, tmpVar_70, out tmpVar_74, out tmpVar_76, out tmpVar_75);
            var tmpVar_77 = default(TUIOObject_R);
            {var instance = TUIOObject_R.Create(context.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "UBqiRRmn94vGhs3nUHnwhg"), tmpVar_43, tmpVar_48, tmpVar_397, tmpVar_56, tmpVar_59, tmpVar_64, tmpVar_69, tmpVar_74);tmpVar_77 = instance;}
            var tmpVar_79 = default(int);
            var tmpVar_80 = default(int);
            {
                // Next TypeTag Index takes the seventh out of the final read and Next Byte Index
                // the sixth, the same wiring used by every overload.
                tmpVar_79 = tmpVar_75;
                tmpVar_80 = tmpVar_76;
            }
            var tmpVar_81 = default(TUIOObject_R);
            {
                tmpVar_81 = tmpVar_77;
            }
            var tmpVar_82 = default(int);
            {
                tmpVar_82 = tmpVar_79;
            }
            var tmpVar_83 = default(int);
            {
                tmpVar_83 = tmpVar_80;
            }
            {Args_Out = tmpVar_81;
            Next_TypeTag_Index_Out = tmpVar_82;
            Next_Byte_Index_Out = tmpVar_83;}
        }

        /// <summary>
        /// Decodes a TUIOBlob_R from arguments typed string, int, Vector2, float, Vector2, float,
        /// Vector2, float, float, float. This matches TUIO's 2D blob set message: command word,
        /// session id, position, angle, width and height, area, velocity, rotation speed, motion
        /// acceleration and rotation acceleration. As with 2D objects, only the angle goes through
        /// RadiansToCycles.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "JBgowETDAPUL4qb0gtDQge", Name = "DataToArgs")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)(20))]
        public static void DataToArgs([VL.AppServices.CompilerServices.SerializedDefaultValueAttribute("0, 0, 0, 0", false)] [VL.Core.Import.PinAttribute(Name = "Data")] VL.Lib.Collections.Spread<byte> Data_In, [VL.Core.Import.PinAttribute(Name = "TypeTags")] string TypeTags_In, [VL.Core.Import.PinAttribute(Name = "TypeTag Index")] int TypeTag_Index_In, [VL.Core.Import.PinAttribute(Name = "Byte Index")] int Byte_Index_In, [VL.Core.Import.PinAttribute(Name = "Args")] out TUIOBlob_R Args_Out, [VL.Core.Import.PinAttribute(Name = "Next TypeTag Index")] out int Next_TypeTag_Index_Out, [VL.Core.Import.PinAttribute(Name = "Next Byte Index")] out int Next_Byte_Index_Out)
        {
            var context = NodeContext.CurrentRoot;

            var tmpForwardRef_84 = default(string);
            var tmpForwardRef_85 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_84 = TypeTags_In;
                tmpForwardRef_85 = Data_In;
            }
            var tmpForwardRef_86 = default(string);
            var tmpForwardRef_87 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_86 = TypeTags_In;
                tmpForwardRef_87 = Data_In;
            }
            var tmpForwardRef_88 = default(int);
            var tmpForwardRef_89 = default(int);
            {
                tmpForwardRef_88 = TypeTag_Index_In;
                tmpForwardRef_89 = Byte_Index_In;
            }
            var tmpVar_90 = default(string);
            var tmpVar_91 = default(int);
            var tmpVar_92 = default(int);
            // The leading string is read only to advance both indices; tmpVar_90 is not used
            // again.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_87, tmpForwardRef_89, tmpForwardRef_86, tmpForwardRef_88, out tmpVar_90, out tmpVar_92, out tmpVar_91);
            var tmpVar_93 = default(int);
            var tmpVar_94 = default(int);
            var tmpVar_95 = default(int);
            // Reads the int that follows the command word. Blobs have only one int, so the
            // position read comes next.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_85, tmpVar_92, tmpForwardRef_84, tmpVar_91, out tmpVar_93, out tmpVar_95, out tmpVar_94);
            var tmpForwardRef_96 = default(string);
            var tmpForwardRef_97 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_96 = TypeTags_In;
                tmpForwardRef_97 = Data_In;
            }
            var tmpVar_98 = default(Vector2);
            var tmpVar_99 = default(int);
            var tmpVar_100 = default(int);
            // Position read as a Vector2, starting where the int read stopped.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_97, tmpVar_95, tmpForwardRef_96, tmpVar_94, out tmpVar_98, out tmpVar_100, out tmpVar_99);
            var tmpForwardRef_101 = default(string);
            var tmpForwardRef_102 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_101 = TypeTags_In;
                tmpForwardRef_102 = Data_In;
            }
            var tmpVar_103 = default(float);
            var tmpVar_104 = default(int);
            var tmpVar_105 = default(int);
            // Reads the angle as a float in radians. It is converted right below, and only the
            // converted value reaches Create.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_102, tmpVar_100, tmpForwardRef_101, tmpVar_99, out tmpVar_103, out tmpVar_105, out tmpVar_104);
            var tmpVar_106 = default(float);
            // Converts radians to cycles, where 2π becomes 1. For example, 3π/2 becomes 0.75.
            _CoreLibBasics_.Primitive.Float32._Operations_.RadiansToCycles(tmpVar_103, out tmpVar_106);
            var tmpForwardRef_107 = default(string);
            var tmpForwardRef_108 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_107 = TypeTags_In;
                tmpForwardRef_108 = Data_In;
            }
            var tmpVar_109 = default(Vector2);
            var tmpVar_110 = default(int);
            var tmpVar_111 = default(int);
            // This Vector2 follows the angle in the chain and is passed to Create as read.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_108, tmpVar_105, tmpForwardRef_107, tmpVar_104, out tmpVar_109, out tmpVar_111, out tmpVar_110);
            var tmpForwardRef_112 = default(string);
            var tmpForwardRef_113 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_112 = TypeTags_In;
                tmpForwardRef_113 = Data_In;
            }
            var tmpVar_114 = default(float);
            var tmpVar_115 = default(int);
            var tmpVar_116 = default(int);
            // A float read between two Vector2 reads. Because every read starts from the last
            // read's indices, dropping this call would make the next Vector2 begin at this float's
            // position.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_113, tmpVar_111, tmpForwardRef_112, tmpVar_110, out tmpVar_114, out tmpVar_116, out tmpVar_115);
            var tmpForwardRef_117 = default(string);
            var tmpForwardRef_118 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_117 = TypeTags_In;
                tmpForwardRef_118 = Data_In;
            }
            var tmpVar_119 = default(Vector2);
            var tmpVar_120 = default(int);
            var tmpVar_121 = default(int);
            // Second Vector2 after the angle, passed as read.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_118, tmpVar_116, tmpForwardRef_117, tmpVar_115, out tmpVar_119, out tmpVar_121, out tmpVar_120);
            var tmpForwardRef_122 = default(string);
            var tmpForwardRef_123 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_122 = TypeTags_In;
                tmpForwardRef_123 = Data_In;
            }
            var tmpVar_124 = default(float);
            var tmpVar_125 = default(int);
            var tmpVar_126 = default(int);
            // First of the three trailing floats.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_123, tmpVar_121, tmpForwardRef_122, tmpVar_120, out tmpVar_124, out tmpVar_126, out tmpVar_125);
            var tmpForwardRef_127 = default(string);
            var tmpForwardRef_128 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_127 = TypeTags_In;
                tmpForwardRef_128 = Data_In;
            }
            var tmpVar_129 = default(float);
            var tmpVar_130 = default(int);
            var tmpVar_131 = default(int);
            // Second trailing float.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_128, tmpVar_126, tmpForwardRef_127, tmpVar_125, out tmpVar_129, out tmpVar_131, out tmpVar_130);
            var tmpForwardRef_395 = default(string);
            var tmpForwardRef_396 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_395 = TypeTags_In;
                tmpForwardRef_396 = Data_In;
            }
            var tmpVar_397 = default(float);
            var tmpVar_398 = default(int);
            var tmpVar_399 = default(int);
            // The last float reuses variable names that other overloads declare with different
            // types. Each method has its own scope, so here tmpVar_397 is a float and its indices
            // become the outputs.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_396, tmpVar_131, tmpForwardRef_395, tmpVar_130, out tmpVar_397, out tmpVar_399, out tmpVar_398);
            var tmpVar_132 = default(TUIOBlob_R);
            {var instance = TUIOBlob_R.Create(context.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "DebpvmwoLY7PuhTkQu9aPz"), tmpVar_93, tmpVar_98, tmpVar_106, tmpVar_109, tmpVar_114, tmpVar_119, tmpVar_124, tmpVar_129, tmpVar_397);tmpVar_132 = instance;}
            var tmpVar_134 = default(int);
            var tmpVar_135 = default(int);
            {
                // The outputs come from the final read's tmpVar_398 (type-tag index) and
                // tmpVar_399 (byte index).
                tmpVar_134 = tmpVar_398;
                tmpVar_135 = tmpVar_399;
            }
            var tmpVar_136 = default(TUIOBlob_R);
            {
                tmpVar_136 = tmpVar_132;
            }
            var tmpVar_137 = default(int);
            {
                tmpVar_137 = tmpVar_134;
            }
            var tmpVar_138 = default(int);
            {
                tmpVar_138 = tmpVar_135;
            }
            {Args_Out = tmpVar_136;
            Next_TypeTag_Index_Out = tmpVar_137;
            Next_Byte_Index_Out = tmpVar_138;}
        }

        /// <summary>
        /// Decodes a TUIOCursor__3D_R from arguments typed string, int, Vector3, Vector3, float.
        /// This matches TUIO's 3D cursor set message: command word, session id, position, velocity
        /// and motion acceleration. It has the same shape as the 2D cursor overload, with Vector3
        /// reads in place of Vector2.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "KFm9h7XmRehOQgoyUlkM6u", Name = "DataToArgs")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)(20))]
        public static void DataToArgs([VL.AppServices.CompilerServices.SerializedDefaultValueAttribute("0, 0, 0, 0", false)] [VL.Core.Import.PinAttribute(Name = "Data")] VL.Lib.Collections.Spread<byte> Data_In, [VL.Core.Import.PinAttribute(Name = "TypeTags")] string TypeTags_In, [VL.Core.Import.PinAttribute(Name = "TypeTag Index")] int TypeTag_Index_In, [VL.Core.Import.PinAttribute(Name = "Byte Index")] int Byte_Index_In, [VL.Core.Import.PinAttribute(Name = "Args")] out TUIOCursor__3D_R Args_Out, [VL.Core.Import.PinAttribute(Name = "Next TypeTag Index")] out int Next_TypeTag_Index_Out, [VL.Core.Import.PinAttribute(Name = "Next Byte Index")] out int Next_Byte_Index_Out)
        {
            // Used only to build the sub-context for TUIOCursor__3D_R.Create.
            var context = NodeContext.CurrentRoot;

            var tmpForwardRef_139 = default(string);
            var tmpForwardRef_140 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_139 = TypeTags_In;
                tmpForwardRef_140 = Data_In;
            }
            var tmpForwardRef_141 = default(string);
            var tmpForwardRef_142 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_141 = TypeTags_In;
                tmpForwardRef_142 = Data_In;
            }
            var tmpForwardRef_143 = default(int);
            var tmpForwardRef_144 = default(int);
            {
                tmpForwardRef_143 = TypeTag_Index_In;
                tmpForwardRef_144 = Byte_Index_In;
            }
            var tmpVar_145 = default(string);
            var tmpVar_146 = default(int);
            var tmpVar_147 = default(int);
            // The command string is read and discarded; only the advanced indices matter.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_142, tmpForwardRef_144, tmpForwardRef_141, tmpForwardRef_143, out tmpVar_145, out tmpVar_147, out tmpVar_146);
            var tmpVar_148 = default(int);
            var tmpVar_149 = default(int);
            var tmpVar_150 = default(int);
            // Reads the int that follows the command word, starting from the indices the string
            // read left.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_140, tmpVar_147, tmpForwardRef_139, tmpVar_146, out tmpVar_148, out tmpVar_150, out tmpVar_149);
            var tmpForwardRef_151 = default(string);
            var tmpForwardRef_152 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_151 = TypeTags_In;
                tmpForwardRef_152 = Data_In;
            }
            var tmpVar_153 = default(Vector3);
            var tmpVar_154 = default(int);
            var tmpVar_155 = default(int);
            // A Vector3 out variable makes the reader return three components in one value.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_152, tmpVar_150, tmpForwardRef_151, tmpVar_149, out tmpVar_153, out tmpVar_155, out tmpVar_154);
            // Data and TypeTags are copied here in swapped order, but the call below passes them
            // in the usual positions, so the read is unaffected.
            var tmpForwardRef_156 = default(VL.Lib.Collections.Spread<byte>);
            var tmpForwardRef_157 = default(string);
            {
                tmpForwardRef_156 = Data_In;
                tmpForwardRef_157 = TypeTags_In;
            }
            var tmpVar_158 = default(Vector3);
            var tmpVar_159 = default(int);
            var tmpVar_160 = default(int);
            // Second Vector3 read, continuing after the position.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_156, tmpVar_155, tmpForwardRef_157, tmpVar_154, out tmpVar_158, out tmpVar_160, out tmpVar_159);
            var tmpForwardRef_161 = default(string);
            var tmpForwardRef_162 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_161 = TypeTags_In;
                tmpForwardRef_162 = Data_In;
            }
            var tmpVar_163 = default(float);
            var tmpVar_164 = default(int);
            var tmpVar_165 = default(int);
            // The final float read; its indices become the method's outputs.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_162, tmpVar_160, tmpForwardRef_161, tmpVar_159, out tmpVar_163, out tmpVar_165, out tmpVar_164);
            var tmpVar_166 = default(TUIOCursor__3D_R);
            {var instance = TUIOCursor__3D_R.Create(context.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "HVefv3VEg1mYMwbXNTT2Sh"), tmpVar_148, tmpVar_153, tmpVar_158, tmpVar_163);tmpVar_166 = instance;}
            var tmpVar_168 = default(int);
            var tmpVar_169 = default(int);
            {
                // The seventh and sixth outs of the final read become Next TypeTag Index and Next
                // Byte Index.
                tmpVar_168 = tmpVar_164;
                tmpVar_169 = tmpVar_165;
            }
            var tmpVar_170 = default(TUIOCursor__3D_R);
            {
                tmpVar_170 = tmpVar_166;
            }
            var tmpVar_171 = default(int);
            {
                tmpVar_171 = tmpVar_168;
            }
            var tmpVar_172 = default(int);
            {
                tmpVar_172 = tmpVar_169;
            }
            {Args_Out = tmpVar_170;
            Next_TypeTag_Index_Out = tmpVar_171;
            Next_Byte_Index_Out = tmpVar_172;}
        }

        /// <summary>
        /// Decodes a TUIOObject__25D_R from arguments typed string, int, int, Vector3, float,
        /// Vector3, float, float, float. This matches TUIO's 2.5D object set message: command word,
        /// session id, class id, position with height, a single angle, velocity, rotation speed and
        /// the two accelerations. Only the angle is converted to cycles.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "Mud4ItjOoGOPGBcH5siSel", Name = "DataToArgs")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)(20))]
        public static void DataToArgs([VL.AppServices.CompilerServices.SerializedDefaultValueAttribute("0, 0, 0, 0", false)] [VL.Core.Import.PinAttribute(Name = "Data")] VL.Lib.Collections.Spread<byte> Data_In, [VL.Core.Import.PinAttribute(Name = "TypeTags")] string TypeTags_In, [VL.Core.Import.PinAttribute(Name = "TypeTag Index")] int TypeTag_Index_In, [VL.Core.Import.PinAttribute(Name = "Byte Index")] int Byte_Index_In, [VL.Core.Import.PinAttribute(Name = "Args")] out TUIOObject__25D_R Args_Out, [VL.Core.Import.PinAttribute(Name = "Next TypeTag Index")] out int Next_TypeTag_Index_Out, [VL.Core.Import.PinAttribute(Name = "Next Byte Index")] out int Next_Byte_Index_Out)
        {
            // Used only to build the sub-context for TUIOObject__25D_R.Create.
            var context = NodeContext.CurrentRoot;

            var tmpForwardRef_173 = default(string);
            var tmpForwardRef_174 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_173 = TypeTags_In;
                tmpForwardRef_174 = Data_In;
            }
            var tmpForwardRef_175 = default(string);
            var tmpForwardRef_176 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_175 = TypeTags_In;
                tmpForwardRef_176 = Data_In;
            }
            var tmpForwardRef_177 = default(int);
            var tmpForwardRef_178 = default(int);
            {
                tmpForwardRef_177 = TypeTag_Index_In;
                tmpForwardRef_178 = Byte_Index_In;
            }
            var tmpVar_179 = default(string);
            var tmpVar_180 = default(int);
            var tmpVar_181 = default(int);
            // The leading string is read only to move both indices past it.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_176, tmpForwardRef_178, tmpForwardRef_175, tmpForwardRef_177, out tmpVar_179, out tmpVar_181, out tmpVar_180);
            var tmpVar_182 = default(int);
            var tmpVar_183 = default(int);
            var tmpVar_184 = default(int);
            // First int, read from where the string read stopped.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_174, tmpVar_181, tmpForwardRef_173, tmpVar_180, out tmpVar_182, out tmpVar_184, out tmpVar_183);
            var tmpForwardRef_185 = default(string);
            var tmpForwardRef_186 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_185 = TypeTags_In;
                tmpForwardRef_186 = Data_In;
            }
            var tmpVar_187 = default(int);
            var tmpVar_188 = default(int);
            var tmpVar_189 = default(int);
            // Second int, chained from the first.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_186, tmpVar_184, tmpForwardRef_185, tmpVar_183, out tmpVar_187, out tmpVar_189, out tmpVar_188);
            var tmpForwardRef_395 = default(string);
            var tmpForwardRef_396 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_395 = TypeTags_In;
                tmpForwardRef_396 = Data_In;
            }
            var tmpVar_397 = default(Vector3);
            var tmpVar_398 = default(int);
            var tmpVar_399 = default(int);
            // Position read as a Vector3 into tmpVar_397. That name is reused with other types in
            // other overloads, but here it holds the position.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_396, tmpVar_189, tmpForwardRef_395, tmpVar_188, out tmpVar_397, out tmpVar_399, out tmpVar_398);
            var tmpForwardRef_190 = default(string);
            var tmpForwardRef_191 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_190 = TypeTags_In;
                tmpForwardRef_191 = Data_In;
            }
            var tmpVar_192 = default(float);
            var tmpVar_193 = default(int);
            var tmpVar_194 = default(int);
            // The single angle is read as a float. Unlike the 3D object overload, this layout has
            // one angle rather than three.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_191, tmpVar_399, tmpForwardRef_190, tmpVar_398, out tmpVar_192, out tmpVar_194, out tmpVar_193);
            var tmpVar_195 = default(float);
            // Radians to cycles: π/2 becomes 0.25 and 2π becomes 1. Only this converted value goes
            // to Create.
            _CoreLibBasics_.Primitive.Float32._Operations_.RadiansToCycles(tmpVar_192, out tmpVar_195);
            var tmpForwardRef_196 = default(string);
            var tmpForwardRef_197 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_196 = TypeTags_In;
                tmpForwardRef_197 = Data_In;
            }
            var tmpVar_198 = default(Vector3);
            var tmpVar_199 = default(int);
            var tmpVar_200 = default(int);
            // Velocity read as a Vector3, continuing from the angle read's indices.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_197, tmpVar_194, tmpForwardRef_196, tmpVar_193, out tmpVar_198, out tmpVar_200, out tmpVar_199);
            var tmpForwardRef_201 = default(string);
            var tmpForwardRef_202 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_201 = TypeTags_In;
                tmpForwardRef_202 = Data_In;
            }
            var tmpVar_203 = default(float);
            var tmpVar_204 = default(int);
            var tmpVar_205 = default(int);
            // First float after the velocity, passed to Create as read.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_202, tmpVar_200, tmpForwardRef_201, tmpVar_199, out tmpVar_203, out tmpVar_205, out tmpVar_204);
            var tmpForwardRef_206 = default(string);
            var tmpForwardRef_207 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_206 = TypeTags_In;
                tmpForwardRef_207 = Data_In;
            }
            var tmpVar_208 = default(float);
            var tmpVar_209 = default(int);
            var tmpVar_210 = default(int);
            // Second float after the velocity.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_207, tmpVar_205, tmpForwardRef_206, tmpVar_204, out tmpVar_208, out tmpVar_210, out tmpVar_209);
            var tmpForwardRef_400 = default(string);
            var tmpForwardRef_401 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_400 = TypeTags_In;
                tmpForwardRef_401 = Data_In;
            }
            var tmpVar_402 = default(float);
            var tmpVar_403 = default(int);
            var tmpVar_404 = default(int);
            // Last float read. It ends the chain, and its indices are returned to the caller.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_401, tmpVar_210, tmpForwardRef_400, tmpVar_209, out tmpVar_402, out tmpVar_404, out tmpVar_403);
            var tmpVar_211 = default(TUIOObject__25D_R);
            {var instance = TUIOObject__25D_R.Create(context.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "G9YrVAOba1PU6xAGMj0ytF"), tmpVar_182, tmpVar_187, tmpVar_397, tmpVar_195, tmpVar_198, tmpVar_203, tmpVar_208, tmpVar_402);tmpVar_211 = instance;}
            var tmpVar_213 = default(int);
            var tmpVar_214 = default(int);
            {
                // Outputs come from the final read: tmpVar_403 is the type-tag index and
                // tmpVar_404 the byte index.
                tmpVar_213 = tmpVar_403;
                tmpVar_214 = tmpVar_404;
            }
            var tmpVar_215 = default(TUIOObject__25D_R);
            {
                tmpVar_215 = tmpVar_211;
            }
            var tmpVar_216 = default(int);
            {
                tmpVar_216 = tmpVar_213;
            }
            var tmpVar_217 = default(int);
            {
                tmpVar_217 = tmpVar_214;
            }
            {Args_Out = tmpVar_215;
            Next_TypeTag_Index_Out = tmpVar_216;
            Next_Byte_Index_Out = tmpVar_217;}
        }

        /// <summary>
        /// Decodes a TUIOObject__3D_R from arguments typed string, int, int, Vector3, Vector3,
        /// Vector3, Vector3, float, float. This matches TUIO's 3D object set message: command word,
        /// session id, class id, position, three angles, velocity, three rotation speeds, motion
        /// acceleration and rotation acceleration. Each of the three angles is converted to cycles
        /// separately.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "PLaaNOcqHiEPXGWp9g23y6", Name = "DataToArgs")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)(20))]
        public static void DataToArgs([VL.AppServices.CompilerServices.SerializedDefaultValueAttribute("0, 0, 0, 0", false)] [VL.Core.Import.PinAttribute(Name = "Data")] VL.Lib.Collections.Spread<byte> Data_In, [VL.Core.Import.PinAttribute(Name = "TypeTags")] string TypeTags_In, [VL.Core.Import.PinAttribute(Name = "TypeTag Index")] int TypeTag_Index_In, [VL.Core.Import.PinAttribute(Name = "Byte Index")] int Byte_Index_In, [VL.Core.Import.PinAttribute(Name = "Args")] out TUIOObject__3D_R Args_Out, [VL.Core.Import.PinAttribute(Name = "Next TypeTag Index")] out int Next_TypeTag_Index_Out, [VL.Core.Import.PinAttribute(Name = "Next Byte Index")] out int Next_Byte_Index_Out)
        {
            // Used only to build the sub-context for TUIOObject__3D_R.Create.
            var context = NodeContext.CurrentRoot;

            var tmpForwardRef_218 = default(string);
            var tmpForwardRef_219 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_218 = TypeTags_In;
                tmpForwardRef_219 = Data_In;
            }
            var tmpForwardRef_220 = default(string);
            var tmpForwardRef_221 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_220 = TypeTags_In;
                tmpForwardRef_221 = Data_In;
            }
            var tmpForwardRef_222 = default(int);
            var tmpForwardRef_223 = default(int);
            {
                tmpForwardRef_222 = TypeTag_Index_In;
                tmpForwardRef_223 = Byte_Index_In;
            }
            var tmpVar_224 = default(string);
            var tmpVar_225 = default(int);
            var tmpVar_226 = default(int);
            // The command string is read and discarded to advance both indices.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_221, tmpForwardRef_223, tmpForwardRef_220, tmpForwardRef_222, out tmpVar_224, out tmpVar_226, out tmpVar_225);
            var tmpVar_227 = default(int);
            var tmpVar_228 = default(int);
            var tmpVar_229 = default(int);
            // First int, chained from the string read.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_219, tmpVar_226, tmpForwardRef_218, tmpVar_225, out tmpVar_227, out tmpVar_229, out tmpVar_228);
            var tmpForwardRef_230 = default(string);
            var tmpForwardRef_231 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_230 = TypeTags_In;
                tmpForwardRef_231 = Data_In;
            }
            var tmpVar_232 = default(int);
            var tmpVar_233 = default(int);
            var tmpVar_234 = default(int);
            // Second int, chained from the first.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_231, tmpVar_229, tmpForwardRef_230, tmpVar_228, out tmpVar_232, out tmpVar_234, out tmpVar_233);
            var tmpForwardRef_395 = default(string);
            var tmpForwardRef_396 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_395 = TypeTags_In;
                tmpForwardRef_396 = Data_In;
            }
            var tmpVar_397 = default(Vector3);
            var tmpVar_398 = default(int);
            var tmpVar_399 = default(int);
            // Position read as a Vector3.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_396, tmpVar_234, tmpForwardRef_395, tmpVar_233, out tmpVar_397, out tmpVar_399, out tmpVar_398);
            var tmpForwardRef_235 = default(VL.Lib.Collections.Spread<byte>);
            var tmpForwardRef_236 = default(string);
            {
                tmpForwardRef_235 = Data_In;
                tmpForwardRef_236 = TypeTags_In;
            }
            var tmpVar_237 = default(Vector3);
            var tmpVar_238 = default(int);
            var tmpVar_239 = default(int);
            // The three angles arrive together as one Vector3 in radians. The chain continues from
            // this read's indices, so the split and join below do not affect later reads.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_235, tmpVar_399, tmpForwardRef_236, tmpVar_398, out tmpVar_237, out tmpVar_239, out tmpVar_238);
            var tmpVar_240 = default(float);
            var tmpVar_241 = default(float);
            var tmpVar_242 = default(float);
            // The Vector3 is split so that each component can be converted on its own;
            // RadiansToCycles takes a single float.
            _CoreLibBasics_.ThreeD.Vector3._Operations_.Vector_Split(tmpVar_237, out tmpVar_240, out tmpVar_241, out tmpVar_242);
            var tmpVar_243 = default(float);
            // Converts the first angle component. With the two calls below, an input of (π, π/2,
            // 0) becomes (0.5, 0.25, 0).
            _CoreLibBasics_.Primitive.Float32._Operations_.RadiansToCycles(tmpVar_240, out tmpVar_243);
            var tmpVar_244 = default(float);
            _CoreLibBasics_.Primitive.Float32._Operations_.RadiansToCycles(tmpVar_241, out tmpVar_244);
            var tmpVar_245 = default(float);
            _CoreLibBasics_.Primitive.Float32._Operations_.RadiansToCycles(tmpVar_242, out tmpVar_245);
            var tmpVar_246 = default(Vector3);
            // Joins the three converted components back into one Vector3, in the same x, y, z
            // order, for Create.
            _CoreLibBasics_.ThreeD.Vector3._Operations_.Vector_Join(tmpVar_243, tmpVar_244, tmpVar_245, out tmpVar_246);
            var tmpForwardRef_247 = default(string);
            var tmpForwardRef_248 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_247 = TypeTags_In;
                tmpForwardRef_248 = Data_In;
            }
            var tmpVar_249 = default(Vector3);
            var tmpVar_250 = default(int);
            var tmpVar_251 = default(int);
            // Velocity read as a Vector3, starting after the angle vector.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_248, tmpVar_239, tmpForwardRef_247, tmpVar_238, out tmpVar_249, out tmpVar_251, out tmpVar_250);
            var tmpForwardRef_252 = default(string);
            var tmpForwardRef_253 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_252 = TypeTags_In;
                tmpForwardRef_253 = Data_In;
            }
            var tmpVar_254 = default(Vector3);
            var tmpVar_255 = default(int);
            var tmpVar_256 = default(int);
            // This Vector3 follows the velocity and is passed to Create as read, without any
            // cycles conversion.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_253, tmpVar_251, tmpForwardRef_252, tmpVar_250, out tmpVar_254, out tmpVar_256, out tmpVar_255);
            var tmpForwardRef_257 = default(string);
            var tmpForwardRef_258 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_257 = TypeTags_In;
                tmpForwardRef_258 = Data_In;
            }
            var tmpVar_259 = default(float);
            var tmpVar_260 = default(int);
            var tmpVar_261 = default(int);
            // First trailing float.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_258, tmpVar_256, tmpForwardRef_257, tmpVar_255, out tmpVar_259, out tmpVar_261, out tmpVar_260);
            var tmpForwardRef_262 = default(string);
            var tmpForwardRef_263 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_262 = TypeTags_In;
                tmpForwardRef_263 = Data_In;
            }
            var tmpVar_264 = default(float);
            var tmpVar_265 = default(int);
            var tmpVar_266 = default(int);
            // The last read; its indices become the outputs.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_263, tmpVar_261, tmpForwardRef_262, tmpVar_260, out tmpVar_264, out tmpVar_266, out tmpVar_265);
            var tmpVar_267 = default(TUIOObject__3D_R);
            {var instance = TUIOObject__3D_R.Create(context.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "CWsUHTz8N6GIIw2w8v8uB7"), tmpVar_227, tmpVar_232, tmpVar_397, tmpVar_246, tmpVar_249, tmpVar_254, tmpVar_259, tmpVar_264);tmpVar_267 = instance;}
            var tmpVar_269 = default(int);
            var tmpVar_270 = default(int);
            {
                // Outputs come from the final read's seventh and sixth outs, in that order.
                tmpVar_269 = tmpVar_265;
                tmpVar_270 = tmpVar_266;
            }
            var tmpVar_271 = default(TUIOObject__3D_R);
            {
                tmpVar_271 = tmpVar_267;
            }
            var tmpVar_272 = default(int);
            {
                tmpVar_272 = tmpVar_269;
            }
            var tmpVar_273 = default(int);
            {
                tmpVar_273 = tmpVar_270;
            }
            {Args_Out = tmpVar_271;
            Next_TypeTag_Index_Out = tmpVar_272;
            Next_Byte_Index_Out = tmpVar_273;}
        }

        /// <summary>
        /// Decodes a TUIOBlob__25D_R from arguments typed string, int, Vector3, float, Vector2,
        /// float, Vector3, float, float, float. This matches TUIO's 2.5D blob set message: command
        /// word, session id, position with height, one angle, width and height, area, velocity,
        /// rotation speed and the two accelerations. Only the angle is converted to cycles.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "V3ASm47xLWZPxSF51wqWF8", Name = "DataToArgs")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)(20))]
        public static void DataToArgs([VL.AppServices.CompilerServices.SerializedDefaultValueAttribute("0, 0, 0, 0", false)] [VL.Core.Import.PinAttribute(Name = "Data")] VL.Lib.Collections.Spread<byte> Data_In, [VL.Core.Import.PinAttribute(Name = "TypeTags")] string TypeTags_In, [VL.Core.Import.PinAttribute(Name = "TypeTag Index")] int TypeTag_Index_In, [VL.Core.Import.PinAttribute(Name = "Byte Index")] int Byte_Index_In, [VL.Core.Import.PinAttribute(Name = "Args")] out TUIOBlob__25D_R Args_Out, [VL.Core.Import.PinAttribute(Name = "Next TypeTag Index")] out int Next_TypeTag_Index_Out, [VL.Core.Import.PinAttribute(Name = "Next Byte Index")] out int Next_Byte_Index_Out)
        {
            // Used only to build the sub-context for TUIOBlob__25D_R.Create.
            var context = NodeContext.CurrentRoot;

            var tmpForwardRef_274 = default(string);
            var tmpForwardRef_275 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_274 = TypeTags_In;
                tmpForwardRef_275 = Data_In;
            }
            var tmpForwardRef_276 = default(string);
            var tmpForwardRef_277 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_276 = TypeTags_In;
                tmpForwardRef_277 = Data_In;
            }
            var tmpForwardRef_278 = default(int);
            var tmpForwardRef_279 = default(int);
            {
                tmpForwardRef_278 = TypeTag_Index_In;
                tmpForwardRef_279 = Byte_Index_In;
            }
            var tmpVar_280 = default(string);
            var tmpVar_281 = default(int);
            var tmpVar_282 = default(int);
            // The command string is read and discarded to advance both indices.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_277, tmpForwardRef_279, tmpForwardRef_276, tmpForwardRef_278, out tmpVar_280, out tmpVar_282, out tmpVar_281);
            var tmpVar_283 = default(int);
            var tmpVar_284 = default(int);
            var tmpVar_285 = default(int);
            // The single int that follows the command word.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_275, tmpVar_282, tmpForwardRef_274, tmpVar_281, out tmpVar_283, out tmpVar_285, out tmpVar_284);
            var tmpForwardRef_286 = default(string);
            var tmpForwardRef_287 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_286 = TypeTags_In;
                tmpForwardRef_287 = Data_In;
            }
            var tmpVar_288 = default(Vector3);
            var tmpVar_289 = default(int);
            var tmpVar_290 = default(int);
            // Position read as a Vector3.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_287, tmpVar_285, tmpForwardRef_286, tmpVar_284, out tmpVar_288, out tmpVar_290, out tmpVar_289);
            var tmpForwardRef_291 = default(string);
            var tmpForwardRef_292 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_291 = TypeTags_In;
                tmpForwardRef_292 = Data_In;
            }
            var tmpVar_293 = default(float);
            var tmpVar_294 = default(int);
            var tmpVar_295 = default(int);
            // Reads the angle in radians, chained from the position read.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_292, tmpVar_290, tmpForwardRef_291, tmpVar_289, out tmpVar_293, out tmpVar_295, out tmpVar_294);
            var tmpVar_296 = default(float);
            // Radians to cycles, where π becomes 0.5. The converted value replaces the raw one in
            // Create.
            _CoreLibBasics_.Primitive.Float32._Operations_.RadiansToCycles(tmpVar_293, out tmpVar_296);
            var tmpForwardRef_297 = default(string);
            var tmpForwardRef_298 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_297 = TypeTags_In;
                tmpForwardRef_298 = Data_In;
            }
            var tmpVar_299 = default(Vector2);
            var tmpVar_300 = default(int);
            var tmpVar_301 = default(int);
            // A Vector2 read. This overload mixes Vector2 and Vector3 reads, so each variable's
            // declared type must match the argument layout exactly, or every later read shifts.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_298, tmpVar_295, tmpForwardRef_297, tmpVar_294, out tmpVar_299, out tmpVar_301, out tmpVar_300);
            var tmpForwardRef_302 = default(string);
            var tmpForwardRef_303 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_302 = TypeTags_In;
                tmpForwardRef_303 = Data_In;
            }
            var tmpVar_304 = default(float);
            var tmpVar_305 = default(int);
            var tmpVar_306 = default(int);
            // The float that follows the Vector2, passed as read.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_303, tmpVar_301, tmpForwardRef_302, tmpVar_300, out tmpVar_304, out tmpVar_306, out tmpVar_305);
            var tmpForwardRef_307 = default(string);
            var tmpForwardRef_308 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_307 = TypeTags_In;
                tmpForwardRef_308 = Data_In;
            }
            var tmpVar_309 = default(Vector3);
            var tmpVar_310 = default(int);
            var tmpVar_311 = default(int);
            // Velocity read as a Vector3.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_308, tmpVar_306, tmpForwardRef_307, tmpVar_305, out tmpVar_309, out tmpVar_311, out tmpVar_310);
            var tmpForwardRef_312 = default(string);
            var tmpForwardRef_313 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_312 = TypeTags_In;
                tmpForwardRef_313 = Data_In;
            }
            var tmpVar_314 = default(float);
            var tmpVar_315 = default(int);
            var tmpVar_316 = default(int);
            // First of the three trailing floats.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_313, tmpVar_311, tmpForwardRef_312, tmpVar_310, out tmpVar_314, out tmpVar_316, out tmpVar_315);
            var tmpForwardRef_317 = default(string);
            var tmpForwardRef_318 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_317 = TypeTags_In;
                tmpForwardRef_318 = Data_In;
            }
            var tmpVar_319 = default(float);
            var tmpVar_320 = default(int);
            var tmpVar_321 = default(int);
            // Second trailing float.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_318, tmpVar_316, tmpForwardRef_317, tmpVar_315, out tmpVar_319, out tmpVar_321, out tmpVar_320);
            var tmpForwardRef_322 = default(string);
            var tmpForwardRef_323 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_322 = TypeTags_In;
                tmpForwardRef_323 = Data_In;
            }
            var tmpVar_324 = default(float);
            var tmpVar_325 = default(int);
            var tmpVar_326 = default(int);
            // Last float; its indices end the chain and are returned.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_323, tmpVar_321, tmpForwardRef_322, tmpVar_320, out tmpVar_324, out tmpVar_326, out tmpVar_325);
            var tmpVar_327 = default(TUIOBlob__25D_R);
            {var instance = TUIOBlob__25D_R.Create(context.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "NQWdSngKdQtVyP5X7UWR1u"), tmpVar_283, tmpVar_288, tmpVar_296, tmpVar_299, tmpVar_304, tmpVar_309, tmpVar_314, tmpVar_319, tmpVar_324);tmpVar_327 = instance;}
            var tmpVar_329 = default(int);
            var tmpVar_330 = default(int);
            {
                // tmpVar_325 becomes Next TypeTag Index and tmpVar_326 becomes Next Byte Index.
                tmpVar_329 = tmpVar_325;
                tmpVar_330 = tmpVar_326;
            }
            var tmpVar_331 = default(TUIOBlob__25D_R);
            {
                tmpVar_331 = tmpVar_327;
            }
            var tmpVar_332 = default(int);
            {
                tmpVar_332 = tmpVar_329;
            }
            var tmpVar_333 = default(int);
            {
                tmpVar_333 = tmpVar_330;
            }
            {Args_Out = tmpVar_331;
            Next_TypeTag_Index_Out = tmpVar_332;
            Next_Byte_Index_Out = tmpVar_333;}
        }

        /// <summary>
        /// Decodes a TUIOBlob__3D_R from arguments typed string, int, Vector3, Vector3, Vector3,
        /// float, Vector3, Vector3, float, float. This matches TUIO's 3D blob set message: command
        /// word, session id, position, three angles, width, height and depth, volume, velocity,
        /// three rotation speeds and the two accelerations. The angle vector is converted per
        /// component.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "LNaBeXXxhkLQSmX99uPWdR", Name = "DataToArgs")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)(20))]
        public static void DataToArgs([VL.AppServices.CompilerServices.SerializedDefaultValueAttribute("0, 0, 0, 0", false)] [VL.Core.Import.PinAttribute(Name = "Data")] VL.Lib.Collections.Spread<byte> Data_In, [VL.Core.Import.PinAttribute(Name = "TypeTags")] string TypeTags_In, [VL.Core.Import.PinAttribute(Name = "TypeTag Index")] int TypeTag_Index_In, [VL.Core.Import.PinAttribute(Name = "Byte Index")] int Byte_Index_In, [VL.Core.Import.PinAttribute(Name = "Args")] out TUIOBlob__3D_R Args_Out, [VL.Core.Import.PinAttribute(Name = "Next TypeTag Index")] out int Next_TypeTag_Index_Out, [VL.Core.Import.PinAttribute(Name = "Next Byte Index")] out int Next_Byte_Index_Out)
        {
            // Used only to build the sub-context for TUIOBlob__3D_R.Create.
            var context = NodeContext.CurrentRoot;

            var tmpForwardRef_334 = default(string);
            var tmpForwardRef_335 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_334 = TypeTags_In;
                tmpForwardRef_335 = Data_In;
            }
            var tmpForwardRef_336 = default(string);
            var tmpForwardRef_337 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_336 = TypeTags_In;
                tmpForwardRef_337 = Data_In;
            }
            var tmpForwardRef_338 = default(int);
            var tmpForwardRef_339 = default(int);
            {
                tmpForwardRef_338 = TypeTag_Index_In;
                tmpForwardRef_339 = Byte_Index_In;
            }
            var tmpVar_340 = default(string);
            var tmpVar_341 = default(int);
            var tmpVar_342 = default(int);
            // The command string is read and discarded to advance both indices.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_337, tmpForwardRef_339, tmpForwardRef_336, tmpForwardRef_338, out tmpVar_340, out tmpVar_342, out tmpVar_341);
            var tmpVar_343 = default(int);
            var tmpVar_344 = default(int);
            var tmpVar_345 = default(int);
            // The single int that follows the command word.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_335, tmpVar_342, tmpForwardRef_334, tmpVar_341, out tmpVar_343, out tmpVar_345, out tmpVar_344);
            var tmpForwardRef_395 = default(string);
            var tmpForwardRef_396 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_395 = TypeTags_In;
                tmpForwardRef_396 = Data_In;
            }
            var tmpVar_397 = default(Vector3);
            var tmpVar_398 = default(int);
            var tmpVar_399 = default(int);
            // Position read as a Vector3 into tmpVar_397.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_396, tmpVar_345, tmpForwardRef_395, tmpVar_344, out tmpVar_397, out tmpVar_399, out tmpVar_398);
            var tmpForwardRef_346 = default(string);
            var tmpForwardRef_347 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_346 = TypeTags_In;
                tmpForwardRef_347 = Data_In;
            }
            var tmpVar_348 = default(Vector3);
            var tmpVar_349 = default(int);
            var tmpVar_350 = default(int);
            // Reads the three angles as a Vector3 in radians. Later reads continue from this
            // call's indices, not from the conversion steps.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_347, tmpVar_399, tmpForwardRef_346, tmpVar_398, out tmpVar_348, out tmpVar_350, out tmpVar_349);
            var tmpVar_351 = default(float);
            var tmpVar_352 = default(float);
            var tmpVar_353 = default(float);
            // Splits the angle vector because RadiansToCycles works on one float at a time.
            _CoreLibBasics_.ThreeD.Vector3._Operations_.Vector_Split(tmpVar_348, out tmpVar_351, out tmpVar_352, out tmpVar_353);
            var tmpVar_354 = default(float);
            // Converts the first angle component; the two calls below do the same for the other
            // components.
            _CoreLibBasics_.Primitive.Float32._Operations_.RadiansToCycles(tmpVar_351, out tmpVar_354);
            var tmpVar_355 = default(float);
            _CoreLibBasics_.Primitive.Float32._Operations_.RadiansToCycles(tmpVar_352, out tmpVar_355);
            var tmpVar_356 = default(float);
            _CoreLibBasics_.Primitive.Float32._Operations_.RadiansToCycles(tmpVar_353, out tmpVar_356);
            var tmpVar_357 = default(Vector3);
            // Rejoins the converted components in x, y, z order. For example, (2π, π, π/2) becomes
            // (1, 0.5, 0.25).
            _CoreLibBasics_.ThreeD.Vector3._Operations_.Vector_Join(tmpVar_354, tmpVar_355, tmpVar_356, out tmpVar_357);
            var tmpForwardRef_358 = default(string);
            var tmpForwardRef_359 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_358 = TypeTags_In;
                tmpForwardRef_359 = Data_In;
            }
            var tmpVar_360 = default(Vector3);
            var tmpVar_361 = default(int);
            var tmpVar_362 = default(int);
            // A Vector3 read that starts after the angle vector and is passed to Create as read.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_359, tmpVar_350, tmpForwardRef_358, tmpVar_349, out tmpVar_360, out tmpVar_362, out tmpVar_361);
            var tmpForwardRef_363 = default(string);
            var tmpForwardRef_364 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_363 = TypeTags_In;
                tmpForwardRef_364 = Data_In;
            }
            var tmpVar_365 = default(float);
            var tmpVar_366 = default(int);
            var tmpVar_367 = default(int);
            // The float between two Vector3 reads, passed as read.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_364, tmpVar_362, tmpForwardRef_363, tmpVar_361, out tmpVar_365, out tmpVar_367, out tmpVar_366);
            var tmpForwardRef_368 = default(string);
            var tmpForwardRef_369 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_368 = TypeTags_In;
                tmpForwardRef_369 = Data_In;
            }
            var tmpVar_370 = default(Vector3);
            var tmpVar_371 = default(int);
            var tmpVar_372 = default(int);
            // Velocity read as a Vector3.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_369, tmpVar_367, tmpForwardRef_368, tmpVar_366, out tmpVar_370, out tmpVar_372, out tmpVar_371);
            var tmpForwardRef_373 = default(string);
            var tmpForwardRef_374 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_373 = TypeTags_In;
                tmpForwardRef_374 = Data_In;
            }
            var tmpVar_375 = default(Vector3);
            var tmpVar_376 = default(int);
            var tmpVar_377 = default(int);
            // A Vector3 read that follows the velocity; no cycles conversion is applied to it.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_374, tmpVar_372, tmpForwardRef_373, tmpVar_371, out tmpVar_375, out tmpVar_377, out tmpVar_376);
            var tmpForwardRef_378 = default(string);
            var tmpForwardRef_379 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_378 = TypeTags_In;
                tmpForwardRef_379 = Data_In;
            }
            var tmpVar_380 = default(float);
            var tmpVar_381 = default(int);
            var tmpVar_382 = default(int);
            // First trailing float.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_379, tmpVar_377, tmpForwardRef_378, tmpVar_376, out tmpVar_380, out tmpVar_382, out tmpVar_381);
            var tmpForwardRef_383 = default(string);
            var tmpForwardRef_384 = default(VL.Lib.Collections.Spread<byte>);
            {
                tmpForwardRef_383 = TypeTags_In;
                tmpForwardRef_384 = Data_In;
            }
            var tmpVar_385 = default(float);
            var tmpVar_386 = default(int);
            var tmpVar_387 = default(int);
            // Last read; its indices become the method's outputs.
            _VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(tmpForwardRef_384, tmpVar_382, tmpForwardRef_383, tmpVar_381, out tmpVar_385, out tmpVar_387, out tmpVar_386);
            var tmpVar_388 = default(TUIOBlob__3D_R);
            {var instance = TUIOBlob__3D_R.Create(context.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "NsGJkGlg3CnD0oCWM7TOfI"), tmpVar_343, tmpVar_397, tmpVar_357, tmpVar_360, tmpVar_365, tmpVar_370, tmpVar_375, tmpVar_380, tmpVar_385);tmpVar_388 = instance;}
            var tmpVar_390 = default(int);
            var tmpVar_391 = default(int);
            {
                // The seventh and sixth outs of the final read become Next TypeTag Index and Next
                // Byte Index. A caller chaining decodes continues from after the last float.
                tmpVar_390 = tmpVar_386;
                tmpVar_391 = tmpVar_387;
            }
            var tmpVar_392 = default(TUIOBlob__3D_R);
            {
                tmpVar_392 = tmpVar_388;
            }
            var tmpVar_393 = default(int);
            {
                tmpVar_393 = tmpVar_390;
            }
            var tmpVar_394 = default(int);
            {
                tmpVar_394 = tmpVar_391;
            }
            {Args_Out = tmpVar_392;
            Next_TypeTag_Index_Out = tmpVar_393;
            Next_Byte_Index_Out = tmpVar_394;}
        }
    }
}
