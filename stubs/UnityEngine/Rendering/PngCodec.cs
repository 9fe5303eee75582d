// Stand-in for Unity's PNG encoding and decoding behind Texture2D (engine not available here).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    // Minimal PNG: writes 8-bit RGBA or RGB; reads 8-bit grey, grey+alpha, RGB and RGBA, not interlaced.
    // Pixel rows are bottom-up in the texture and top-down in the file.
    internal static class PngCodec
    {
        private static readonly byte[] s_Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] s_CrcTable;

        public static byte[] Encode(int width, int height, Color32[] pixels, bool alpha)
        {
            int channels = alpha ? 4 : 3;
            byte[] raw = new byte[height * (width * channels + 1)];
            int o = 0;
            for (int row = height - 1; row >= 0; row--)
            {
                raw[o++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[row * width + x];
                    raw[o++] = c.r;
                    raw[o++] = c.g;
                    raw[o++] = c.b;
                    if (alpha)
                    {
                        raw[o++] = c.a;
                    }
                }
            }

            byte[] idat;
            using (MemoryStream ms = new MemoryStream())
            {
                using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Optimal, true))
                {
                    z.Write(raw, 0, raw.Length);
                }
                idat = ms.ToArray();
            }

            byte[] ihdr = new byte[13];
            WriteUInt(ihdr, 0, (uint)width);
            WriteUInt(ihdr, 4, (uint)height);
            ihdr[8] = 8;
            ihdr[9] = (byte)(alpha ? 6 : 2);

            using (MemoryStream png = new MemoryStream())
            {
                png.Write(s_Signature, 0, s_Signature.Length);
                WriteChunk(png, "IHDR", ihdr);
                WriteChunk(png, "IDAT", idat);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        // Null when the data is not a PNG this reader understands.
        public static Color32[] Decode(byte[] data, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (data == null || data.Length < 8)
            {
                return null;
            }
            for (int i = 0; i < 8; i++)
            {
                if (data[i] != s_Signature[i])
                {
                    return null;
                }
            }

            int colorType = -1;
            MemoryStream idat = new MemoryStream();
            int p = 8;
            while (p + 12 <= data.Length)
            {
                int length = (int)ReadUInt(data, p);
                string type = System.Text.Encoding.ASCII.GetString(data, p + 4, 4);
                int body = p + 8;
                if (length < 0 || body + length + 4 > data.Length)
                {
                    return null;
                }
                if (type == "IHDR")
                {
                    width = (int)ReadUInt(data, body);
                    height = (int)ReadUInt(data, body + 4);
                    int bitDepth = data[body + 8];
                    colorType = data[body + 9];
                    int interlace = data[body + 12];
                    // Only 8-bit, non-interlaced PNGs of colour types 0, 2, 4 and 6 get through
                    // here, so palette, 16-bit and interlaced files give null, unlike Unity's
                    // LoadImage, which decodes them.
                    if (bitDepth != 8 || interlace != 0 || Channels(colorType) == 0)
                    {
                        return null;
                    }
                }
                else if (type == "IDAT")
                {
                    idat.Write(data, body, length);
                }
                else if (type == "IEND")
                {
                    break;
                }
                p = body + length + 4;
            }
            if (colorType < 0 || width <= 0 || height <= 0)
            {
                return null;
            }

            int bpp = Channels(colorType);
            int stride = width * bpp;
            byte[] raw = new byte[height * (stride + 1)];
            try
            {
                idat.Position = 0;
                using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
                {
                    int read = 0;
                    while (read < raw.Length)
                    {
                        int n = z.Read(raw, read, raw.Length - read);
                        if (n == 0)
                        {
                            return null;
                        }
                        read += n;
                    }
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }

            Color32[] pixels = new Color32[width * height];
            byte[] prev = new byte[stride];
            byte[] cur = new byte[stride];
            for (int row = 0; row < height; row++)
            {
                int start = row * (stride + 1);
                int filter = raw[start];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? cur[i - bpp] : 0;
                    int b = prev[i];
                    int c = i >= bpp ? prev[i - bpp] : 0;
                    int x = raw[start + 1 + i];
                    switch (filter)
                    {
                        case 0: break;
                        case 1: x += a; break;
                        case 2: x += b; break;
                        case 3: x += (a + b) / 2; break;
                        case 4: x += Paeth(a, b, c); break;
                        default: return null;
                    }
                    cur[i] = (byte)x;
                }
                int texRow = height - 1 - row;
                for (int xPix = 0; xPix < width; xPix++)
                {
                    int q = xPix * bpp;
                    Color32 px;
                    switch (colorType)
                    {
                        case 0: px = new Color32(cur[q], cur[q], cur[q], 255); break;
                        case 4: px = new Color32(cur[q], cur[q], cur[q], cur[q + 1]); break;
                        case 2: px = new Color32(cur[q], cur[q + 1], cur[q + 2], 255); break;
                        default: px = new Color32(cur[q], cur[q + 1], cur[q + 2], cur[q + 3]); break;
                    }
                    pixels[texRow * width + xPix] = px;
                }
                byte[] t = prev;
                prev = cur;
                cur = t;
            }
            return pixels;
        }

        private static int Channels(int colorType)
        {
            switch (colorType)
            {
                case 0: return 1;
                case 2: return 3;
                case 4: return 2;
                case 6: return 4;
                default: return 0;
            }
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            if (pa <= pb && pa <= pc)
            {
                return a;
            }
            return pb <= pc ? b : c;
        }

        private static void WriteChunk(Stream s, string type, byte[] body)
        {
            byte[] head = new byte[8];
            WriteUInt(head, 0, (uint)body.Length);
            for (int i = 0; i < 4; i++)
            {
                head[4 + i] = (byte)type[i];
            }
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            uint crc = Crc(0xFFFFFFFFu, head, 4, 4);
            crc = Crc(crc, body, 0, body.Length) ^ 0xFFFFFFFFu;
            byte[] tail = new byte[4];
            WriteUInt(tail, 0, crc);
            s.Write(tail, 0, 4);
        }

        private static uint Crc(uint crc, byte[] buf, int offset, int count)
        {
            if (s_CrcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                s_CrcTable = table;
            }
            for (int i = offset; i < offset + count; i++)
            {
                crc = s_CrcTable[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }

        private static void WriteUInt(byte[] b, int o, uint v)
        {
            b[o] = (byte)(v >> 24);
            b[o + 1] = (byte)(v >> 16);
            b[o + 2] = (byte)(v >> 8);
            b[o + 3] = (byte)v;
        }

        private static uint ReadUInt(byte[] b, int o)
        {
            return ((uint)b[o] << 24) | ((uint)b[o + 1] << 16) | ((uint)b[o + 2] << 8) | b[o + 3];
        }
    }
}
