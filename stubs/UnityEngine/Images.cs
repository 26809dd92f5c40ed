// Part of the engine stand-in: reads an image's size from PNG bytes, and writes a blank
// RGBA PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// ReadSize checks only the PNG signature and takes width and height from the fixed header
    /// fields, and BlankPng writes a transparent 8-bit RGBA image of a given size, whereas Unity's
    /// Texture2D.LoadImage decodes the actual pixels (and accepts JPG as well) and EncodeToPNG
    /// writes the texture's real pixels.
    /// </summary>
    internal static class Images
    {
        private static readonly byte[] s_pngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        private static uint[] s_crcTable;

        public static bool ReadSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 24)
            {
                return false;
            }
            if (!data.AsSpan(0, 8).SequenceEqual(s_pngSignature))
            {
                return false;
            }
            width = (int)Be32(data, 16);
            height = (int)Be32(data, 20);
            return width > 0 && height > 0;
        }

        public static byte[] BlankPng(int width, int height)
        {
            MemoryStream png = new MemoryStream();
            png.Write(s_pngSignature, 0, 8);
            byte[] header = new byte[13];
            PutBe32(header, 0, (uint)width);
            PutBe32(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                // Each row: filter type 0, then width RGBA pixels, all zero (transparent).
                byte[] row = new byte[1 + 4 * width];
                for (int y = 0; y < height; y++)
                {
                    z.Write(row, 0, row.Length);
                }
            }
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
            data.CopyTo(body, 4);
            byte[] n = new byte[4];
            PutBe32(n, 0, (uint)data.Length);
            s.Write(n, 0, 4);
            s.Write(body, 0, body.Length);
            PutBe32(n, 0, Crc(body));
            s.Write(n, 0, 4);
        }

        private static uint Crc(byte[] data)
        {
            if (s_crcTable == null)
            {
                s_crcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    }
                    s_crcTable[n] = c;
                }
            }
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc = s_crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFF;
        }

        private static uint Be32(byte[] d, int i)
        {
            return (uint)(d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]);
        }

        private static void PutBe32(byte[] d, int i, uint v)
        {
            d[i] = (byte)(v >> 24);
            d[i + 1] = (byte)(v >> 16);
            d[i + 2] = (byte)(v >> 8);
            d[i + 3] = (byte)v;
        }
    }
}
