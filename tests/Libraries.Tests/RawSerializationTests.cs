/*
 * Round-trips values through the Raw serialization nodes with the local RoundTrip helper. Covered
 * are a float, an enum, a non-ASCII string, a null string, a spread holding a null and a tuple.
 * Initializing the assembly must register the application type with its VL name and category
 * before the application is created. A second test cuts bytes off a serialized spread and expects
 * reading to fail.
 */
using System;
using System.IO;
using VL.Core;
using VL.Lib.Collections;
using Xunit;
using RawApp = _VL_Serialization_Raw_.Serialization.Raw.VL_Serialization_RawApplication_P;
using RawNodes = _VL_Serialization_Raw_.Serialization.Raw._Operations_;

namespace Libraries.Tests
{
    public class RawSerializationTests
    {
        sealed class Host : AppHost
        {
        }

        /// <summary>
        /// Serializes then deserializes with one type argument; equality of input and result is
        /// what each assert checks.
        /// </summary>
        static T RoundTrip<T>(T value)
        {
            RawNodes.Serialize(value, out var bytes);
            RawNodes.Deserialize<T>(bytes, out var result);
            return result;
        }

        [Fact]
        public void ValuesComeBackEqual()
        {
            using var host = new Host();
            host.InitializeAssembly(typeof(RawApp).Assembly);
            // Registration happens during InitializeAssembly. The entry must carry the CLR type
            // together with the VL name "VL.Serialization.RawApplication" and category
            // "Serialization.Raw".
            Assert.Contains(host.TypeRegistry.RegisteredTypes, t => t.ClrType == typeof(RawApp) && t.Name == "VL.Serialization.RawApplication" && t.Category == "Serialization.Raw");
            using var app = RawApp.Create(NodeContext.Create(host, "ElNAZaAK8PGON9DzXjEceW"));

            Assert.Equal(3.25f, RoundTrip(3.25f));
            Assert.Equal(FileMode.Truncate, RoundTrip(FileMode.Truncate));
            Assert.Equal("grüße", RoundTrip("grüße"));
            // A null string comes back as null, not as an empty string. Likewise the null element
            // inside the spread on the next line keeps its slot.
            Assert.Null(RoundTrip<string>(null));
            Assert.Equal(Spread.Create("a", null, "c"), RoundTrip(Spread.Create("a", null, "c")));
            Assert.Equal(Tuple.Create(7, "x"), RoundTrip(Tuple.Create(7, "x")));
        }

        [Fact]
        public void TruncatedInputThrows()
        {
            RawNodes.Serialize(Spread.Create(1.5, 2.5), out var bytes);
            // Dropping the last three bytes cuts into the final double, so reading runs past the
            // end and throws EndOfStreamException.
            Assert.Throws<EndOfStreamException>(() => RawNodes.Deserialize<Spread<double>>(bytes.Slice(0, bytes.Length - 3), out _));
        }
    }
}
