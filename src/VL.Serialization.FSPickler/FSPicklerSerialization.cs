using System;
using System.Collections.Generic;
using System.Linq;
using MBrace.FsPickler;

namespace VL.Serialization.FSPickler
{
    /// <summary>
    /// The C# half of the FSPickler nodes: binary and XML pickles of any value, by FsPickler.
    /// The Json nodes need the FsPickler.Json package, which is not to be had here: they throw
    /// NotSupportedException saying so.
    /// </summary>
    public static class FSPicklerSerialization
    {
        public static byte[] SerializeBinary<T>(T value, bool forceLittleEndian)
        {
            var serializer = FsPickler.CreateBinarySerializer(forceLittleEndian, null, null);
            return serializer.Pickle(value, null, null);
        }

        public static T DeserializeBinary<T>(IEnumerable<byte> input, bool forceLittleEndian)
        {
            var serializer = FsPickler.CreateBinarySerializer(forceLittleEndian, null, null);
            return serializer.UnPickle<T>(input as byte[] ?? input.ToArray(), null, null);
        }

        public static string SerializeXml<T>(T value, bool indent)
        {
            var serializer = FsPickler.CreateXmlSerializer(null, indent, null);
            return serializer.PickleToString(value, null);
        }

        public static T DeserializeXml<T>(string input, bool indent)
        {
            var serializer = FsPickler.CreateXmlSerializer(null, indent, null);
            return serializer.UnPickleOfString<T>(input, null);
        }

        public static string SerializeJson<T>(T value, bool indent, bool omitHeader)
        {
            throw new NotSupportedException("Json pickles need the FsPickler.Json package, which is not available.");
        }

        public static T DeserializeJson<T>(string input, bool indent, bool omitHeader)
        {
            throw new NotSupportedException("Json pickles need the FsPickler.Json package, which is not available.");
        }
    }
}
