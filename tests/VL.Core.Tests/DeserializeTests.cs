/*
 * Checks that CompilationHelper.Deserialize turns the text stored for a value back into the typed
 * value: enum names, floats, bools, strings, and comma-separated vector and color components. Text
 * that does not fit the type throws.
 */
using System;
using System.IO;
using Stride.Core.Mathematics;
using VL.AppServices;
using Xunit;

namespace VL.Core.Tests
{
    public class DeserializeTests
    {
        [Fact]
        public void DefaultValuesOfGeneratedCode()
        {
            Assert.Equal(FileMode.Append, CompilationHelper.Deserialize<FileMode>("Append"));
            // A flags enum comes as comma-separated names, the way Enum.ToString writes them, and
            // the result is the bitwise OR of both.
            Assert.Equal(System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Multiline,
                CompilationHelper.Deserialize<System.Text.RegularExpressions.RegexOptions>("IgnoreCase, Multiline"));
            Assert.Equal(0.65000004f, CompilationHelper.Deserialize<float>("0.65000004", false, "Doc", "Id"));
            Assert.False(CompilationHelper.Deserialize<bool>("False"));
            Assert.Equal("127.0.0.1", CompilationHelper.Deserialize<string>("127.0.0.1"));
            Assert.Equal(new Vector2(0.5f, -2f), CompilationHelper.Deserialize<Vector2>("0.5, -2", false, "Doc", "Id"));
            Assert.Equal(new Color4(0.4f, 0.4f, 0.4f, 1f), CompilationHelper.Deserialize<Color4>("0.4, 0.4, 0.4, 1"));
        }

        [Fact]
        public void MalformedValueThrows()
        {
            // Text that is not a number throws FormatException.
            Assert.Throws<FormatException>(() => CompilationHelper.Deserialize<int>("one"));
            // A two-component vector given three numbers is refused with NotSupportedException
            // rather than cut down.
            Assert.Throws<NotSupportedException>(() => CompilationHelper.Deserialize<Vector2>("1, 2, 3"));
        }
    }
}
