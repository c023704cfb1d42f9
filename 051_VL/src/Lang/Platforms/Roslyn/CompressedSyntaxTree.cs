/*
 * Holds a C# syntax tree in compressed form and rebuilds it on demand. FromSyntaxTree serializes
 * the tree's root through a Deflate stream and keeps the bytes, file path, encoding and a map from
 * UniqueId to syntax annotation. GetTree inflates and deserializes the bytes on its first call and
 * reuses the rebuilt tree after that. The annotation map is kept as given and is never read or
 * changed here.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using VL.Core;

namespace VL.Lang.Platforms.Roslyn
{
    class CompressedSyntaxTree
    {
        private readonly byte[] serializedRoot;
        private readonly string path;
        private readonly Encoding encoding;
        private readonly IReadOnlyDictionary<UniqueId, SyntaxAnnotation> annotations;
        private SyntaxTree tree;

        public CompressedSyntaxTree(byte[] serializedRoot, string path, Encoding encoding, IReadOnlyDictionary<UniqueId, SyntaxAnnotation> annotations)
        {
            this.serializedRoot = serializedRoot;
            this.path = path;
            this.encoding = encoding;
            this.annotations = annotations;
        }

        public IReadOnlyDictionary<UniqueId, SyntaxAnnotation> Annotations => annotations;

        /// <summary>
        /// Once the tree has been rebuilt, the compressed bytes are no longer read.
        /// </summary>
        public SyntaxTree GetTree(CancellationToken token = default)
        {
            if (tree != null)
                return tree;

            using (var input = new MemoryStream(serializedRoot))
            using (var gzip = new DeflateStream(input, CompressionMode.Decompress, leaveOpen: true))
            {
                var root = CSharpSyntaxNode.DeserializeFrom(gzip, token);
                return tree = SyntaxFactory.SyntaxTree(root, path: path, encoding: encoding);
            }
        }

        public static CompressedSyntaxTree FromSyntaxTree(SyntaxTree tree, IReadOnlyDictionary<UniqueId, SyntaxAnnotation> annotations, CancellationToken token = default)
        {
            using (var output = new MemoryStream())
            {
                var root = tree.GetRoot(token);
                // The inner using closes the Deflate stream before ToArray, which flushes the last
                // compressed block. leaveOpen keeps the memory stream readable after that.
                using (var gzip = new DeflateStream(output, CompressionMode.Compress, leaveOpen: true))
                {
                    root.SerializeTo(gzip, token);
                }
                return new CompressedSyntaxTree(output.ToArray(), tree.FilePath, tree.Encoding, annotations);
            }
        }
    }
}
