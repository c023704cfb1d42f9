using System.Collections.Generic;
using System.IO;
using System.Linq;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;

namespace VL.Lib.IO
{
    /// <summary>
    /// Streams handed around as resource providers.
    /// </summary>
    public static class StreamUtils
    {
        /// <summary>
        /// Reads the whole stream of the provider (no bytes for no provider); returns the provider.
        /// </summary>
        public static IResourceProvider<Stream> ReadAllBytes(IResourceProvider<Stream> input, out Spread<byte> bytes)
        {
            if (input is null)
            {
                bytes = Spread<byte>.Empty;
                return input;
            }
            bytes = input.Using(stream =>
            {
                if (stream is null)
                    return Spread<byte>.Empty;
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    return Spread.Create(memory.ToArray());
                }
            });
            return input;
        }

        /// <summary>
        /// A provider of read-only memory streams over the bytes: taken now, or (streamed) read from
        /// the sequence each time a stream is handed out.
        /// </summary>
        public static IResourceProvider<Stream> ToStream(IEnumerable<byte> bytes, bool streamed)
        {
            if (streamed)
                return ResourceProvider.New<Stream>(() => new MemoryStream((bytes ?? Enumerable.Empty<byte>()).ToArray(), false));
            var array = (bytes ?? Enumerable.Empty<byte>()).ToArray();
            return ResourceProvider.New<Stream>(() => new MemoryStream(array, false));
        }
    }
}
