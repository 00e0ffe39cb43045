// Stand-in helper: encodes a black image of a size as a real PNG file (used by ScreenCapture).
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Builds a whole PNG of a given size: the raw rows are zlib-compressed into one IDAT chunk
    /// placed between IHDR and IEND, and each chunk ends with its checksum.
    /// </summary>
    internal static class Png
    {
        internal static byte[] Encode(int width, int height)
        {
            // Each row starts with its filter byte, then opaque black pixels.
            var rows = new byte[(width * 4 + 1) * height];
            for (int y = 0, i = 0; y < height; y++)
            {
                i++;
                for (int x = 0; x < width; x++, i += 4)
                {
                    rows[i + 3] = 255;
                }
            }
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                z.Write(rows, 0, rows.Length);
            }
            var o = new MemoryStream();
            o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            Be(ihdr, 0, (uint)width);
            Be(ihdr, 4, (uint)height);
            ihdr[8] = 8;
            ihdr[9] = 6;
            Chunk(o, "IHDR", ihdr);
            Chunk(o, "IDAT", raw.ToArray());
            Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }

        static void Be(byte[] b, int i, uint v)
        {
            b[i] = (byte)(v >> 24);
            b[i + 1] = (byte)(v >> 16);
            b[i + 2] = (byte)(v >> 8);
            b[i + 3] = (byte)v;
        }

        static void Chunk(Stream o, string type, byte[] data)
        {
            var head = new byte[8];
            Be(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) { head[4 + i] = (byte)type[i]; }
            o.Write(head, 0, 8);
            o.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) { crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1)); }
            }
            var tail = new byte[4];
            Be(tail, 0, ~crc);
            o.Write(tail, 0, 4);
        }
    }
}
