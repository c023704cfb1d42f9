using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using FENROLIO.Boygroup;
using Xunit;

namespace Forms.Tests
{
    // The rules a boygroup client and server rest on: the address a user types, paths relative to the working directory,
    // and the hash that tells whether a document on disc is the one a client started with.
    public class BoygroupUtilsTests
    {
        [Fact]
        public void AServerAddressBecomesHttpOnTheBoygroupPort()
        {
            Assert.Equal(new Uri("http://server:5000/"), BoygroupUtils.ParseServerAddress("server"));
            Assert.Equal(new Uri("http://server:6000/"), BoygroupUtils.ParseServerAddress("server:6000"));
            // https is taken as http; its explicit default port counts as none.
            Assert.Equal(new Uri("http://server:5000/"), BoygroupUtils.ParseServerAddress("https://server:443"));
            Assert.Equal(new Uri("http://server:5000/"), BoygroupUtils.ParseServerAddress("server:80"));
            Assert.Throws<ArgumentException>(() => BoygroupUtils.ParseServerAddress("http://"));
        }

        [Fact]
        public void PathsAreRelativeToTheWorkingDirectory()
        {
            var root = Path.Combine(Path.GetTempPath(), "boygroup");
            var workingDirectory = BoygroupUtils.NormalizeWorkingDirectory(root);
            Assert.Equal(root + Path.DirectorySeparatorChar, workingDirectory);

            var document = Path.Combine(root, "sub", "Main.vl");
            Assert.True(BoygroupUtils.IsPathInsideWorkingDirectory(workingDirectory, document.ToUpperInvariant()));
            Assert.Equal(Path.Combine("sub", "Main.vl"), BoygroupUtils.ToRelativePath(workingDirectory, document));

            // A sibling folder that starts with the same name is outside.
            Assert.Throws<ArgumentException>(() => BoygroupUtils.ToRelativePath(workingDirectory, root + "2" + Path.DirectorySeparatorChar + "Main.vl"));
            // A share prefix stays as it is.
            Assert.Equal(@"\\host\boygroup\", BoygroupUtils.NormalizeWorkingDirectory(@"\\host\boygroup\"));
        }

        [Fact]
        public async Task TheHashCoversTheStreamFromItsPosition()
        {
            var bytes = Encoding.UTF8.GetBytes("<Document />");
            var hash = BoygroupUtils.GetHashCode(new MemoryStream(bytes));
            using (var md5 = System.Security.Cryptography.MD5.Create())
                Assert.Equal(BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", ""), hash);
            Assert.Equal(hash, await BoygroupUtils.GetHashCodeAsync(new MemoryStream(bytes)));

            var atEnd = new MemoryStream(bytes);
            atEnd.Position = atEnd.Length;
            Assert.NotEqual(hash, BoygroupUtils.GetHashCode(atEnd));
        }
    }
}
