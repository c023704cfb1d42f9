using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Topten.RichTextKit
{
    /// <summary>
    /// Lookup table in the Trie2 layout. Index entries, shifted left by 2, give the start of
    /// 32-entry data blocks.
    /// </summary>
    internal class UnicodeTrie
    {
        private int[] _data;       
        private int _highStart;
        private uint _errorValue;

        public UnicodeTrie(Stream stream)
        {
            int dataLength;

            // Metadata header
            using (var reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                // The header holds three big-endian ints: highStart, the error value, and the data
                // length in bytes. The byte count is divided by 4 to get the int count.
                _highStart = reader.ReadInt32BE();
                _errorValue = reader.ReadUInt32BE();

                // Data length
                dataLength = reader.ReadInt32BE() / 4;
            }

            // Read the data
            using (var deflateStream = new DeflateStream(stream, CompressionMode.Decompress, true))
            using (var stream2 = new DeflateStream(deflateStream, CompressionMode.Decompress, true))
            using (var reader = new BinaryReader(stream2, Encoding.UTF8, true))
            {
                // The body is deflated twice by Save, so it is inflated twice here. If the body is
                // short, BlockCopy copies only what arrived and the rest of _data stays zero.
                _data = new int[dataLength];

                // Get raw data for faster deserialization
                var raw = reader.ReadBytes(_data.Length * 4);

                // Copy the raw bytes into the data array
                Buffer.BlockCopy(raw, 0, _data, 0, raw.Length);
            }
        }

        public UnicodeTrie(byte[] buf) : this(new MemoryStream(buf))
        {
        }

        /// <summary>
        /// Uses the given array as is, without copying it.
        /// </summary>
        internal UnicodeTrie(int[] data, int highStart, uint errorValue)
        {
            _data = data;
            _highStart = highStart;
            _errorValue = errorValue;
        }

        /// <summary>
        /// Both writers and deflaters leave the stream open, so the caller still owns and disposes
        /// it.
        /// </summary>
        internal void Save(Stream stream)
        {
            // Metadata header
            using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                writer.WriteBE(_highStart);
                writer.WriteBE(_errorValue);
                // Writes the length in bytes, to match the division by 4 in the reading
                // constructor.
                writer.WriteBE(_data.Length * 4);
            }

            using (var deflateStream = new DeflateStream(stream, CompressionLevel.Optimal, true))
            using (var deflateStream2 = new DeflateStream(deflateStream, CompressionLevel.Optimal, true))
            using (var writer = new BinaryWriter(deflateStream2, Encoding.UTF8, true))
            {
                // Data blocks
                foreach (var i in _data)
                {
                    // BinaryWriter writes each int little-endian, unlike the big-endian header.
                    // The reader relies on this through BlockCopy.
                    writer.Write(i);
                }

                writer.Flush();
                deflateStream2.Flush();
                deflateStream.Flush();


            }
        }

        public uint Get(Int32 codePoint)
        {
            // Negative and beyond-Unicode values return the error value from the header.
            if (codePoint < 0 || codePoint > 0x10ffff)
            {
                return _errorValue;
            }
            else if ((codePoint < 0xd800) || (codePoint > 0xdbff && codePoint <= 0xffff))
            {
                // Ordinary BMP code point, excluding leading surrogates.
                // BMP uses a single level lookup.  BMP index starts at offset 0 in the Trie2 index.
                var i = (_data[codePoint >> 5] << 2) + (codePoint & 0x1f);
                // For example, 0x41 reads index entry _data[2], shifts it left by 2 and adds
                // offset 1 within the block.
                return (uint)_data[i];
            }
            else if (codePoint <= 0xffff)
            {
                // Lead Surrogate Code Point.  A Separate index section is stored for
                // lead surrogate code units and code points.
                //   The main index has the code unit data.
                //   For this function, we need the code point data.
                // Note: this expression could be refactored for slightly improved efficiency, but
                //       surrogate code points will be so rare in practice that it's not worth it.
                var i = (_data[(0x800 + ((codePoint - 0xd800) >> 5))] << 2) + (codePoint & 0x1f);
                return (uint)_data[i];
            }
            // Every code point at or above highStart shares one value, kept in the slot four
            // entries before the end of the data.
            if (codePoint < _highStart)
            {
                // Supplemental code point, use two-level lookup.
                var i = _data[0x820 + (codePoint >> 11)];
                // Bits 5 to 10 select one of 64 entries in the index block chosen by codePoint >>
                // 11.
                i = _data[i + ((codePoint >> 5) & 0x3f)];
                i = (i << 2) + (codePoint & 0x1f);
                return (uint)_data[i];
            }
            else
            {
                 // Code point is in the last range (always all the same value. See "last resort" discussion in
                 // build process.)
                return (uint)_data[_data.Length - 4];
            }
        }
    }    
}
