using System;
using System.IO;
using System.IO.Compression;
using System.Reflection.Metadata;
using System.Text;

namespace VL.Lang.Platforms.Roslyn
{
    /// <summary>
    /// Reads the C# sources the target compilation embeds into the portable PDB of each emitted assembly
    /// (EmitOptions with DebugInformationFormat.Embedded and embeddedTexts, TargetCompilation.Compile).
    /// </summary>
    static class EmbeddedSourceHelper
    {
        // The kind of custom debug information that holds an embedded source (portable PDB format).
        static readonly Guid EmbeddedSourceKind = new Guid("0E8A571B-6926-466E-B4AD-8AB04611F5FE");

        /// <summary>
        /// The embedded text of the document, or null when none was embedded. The blob starts with an
        /// int32: 0 for the plain bytes, else the size of the deflated bytes that follow.
        /// </summary>
        public static string GetEmbeddedSource(MetadataReader reader, DocumentHandle document)
        {
            foreach (var handle in reader.GetCustomDebugInformation(document))
            {
                var information = reader.GetCustomDebugInformation(handle);
                if (reader.GetGuid(information.Kind) != EmbeddedSourceKind)
                    continue;

                var blob = reader.GetBlobReader(information.Value);
                var format = blob.ReadInt32();
                var bytes = blob.ReadBytes(blob.RemainingBytes);
                Stream stream = new MemoryStream(bytes);
                if (format > 0)
                    stream = new DeflateStream(stream, CompressionMode.Decompress);
                using var textReader = new StreamReader(stream, Encoding.UTF8, detectEncodingFromByteOrderMarks: true);
                return textReader.ReadToEnd();
            }
            return null;
        }
    }
}
