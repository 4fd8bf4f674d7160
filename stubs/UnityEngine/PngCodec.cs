// Stand-in for the Unity engine: the PNG encoder/decoder behind Texture2D.EncodeToPNG and WWW.texture (host side, not Unity API).
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    internal static class PngCodec
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] s_crcTable;

        // 8-bit RGBA, rows written top first (Unity keeps row 0 at the bottom).
        internal static byte[] Encode(int width, int height, Color[] pixels)
        {
            byte[] raw = new byte[(width * 4 + 1) * height];
            int k = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                raw[k++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    raw[k++] = ToByte(c.r);
                    raw[k++] = ToByte(c.g);
                    raw[k++] = ToByte(c.b);
                    raw[k++] = ToByte(c.a);
                }
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);

            MemoryStream png = new MemoryStream();
            png.Write(Signature, 0, Signature.Length);
            byte[] ihdr = new byte[13];
            PutInt(ihdr, 0, width);
            PutInt(ihdr, 4, height);
            ihdr[8] = 8;  // bit depth
            ihdr[9] = 6;  // RGBA
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", z.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // Reads the size from the header; false if the data is not a PNG.
        internal static bool ReadSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 24) return false;
            for (int i = 0; i < 8; i++) if (data[i] != Signature[i]) return false;
            width = GetInt(data, 16);
            height = GetInt(data, 20);
            return width > 0 && height > 0;
        }

        // 8-bit, non-interlaced grey, RGB, palette, grey+alpha and RGBA. Null for anything else.
        internal static Color[] Decode(byte[] data, out int width, out int height)
        {
            if (!ReadSize(data, out width, out height)) return null;
            int depth = data[24], type = data[25], interlace = data[28];
            if (depth != 8 || interlace != 0) return null;
            int channels = type == 0 ? 1 : type == 2 ? 3 : type == 3 ? 1 : type == 4 ? 2 : type == 6 ? 4 : 0;
            if (channels == 0) return null;

            MemoryStream idat = new MemoryStream();
            byte[] palette = null, alphas = null;
            int pos = 8;
            while (pos + 8 <= data.Length)
            {
                int len = GetInt(data, pos);
                string name = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                if (len < 0 || pos + 12 + len > data.Length) break;
                if (name == "IDAT") idat.Write(data, pos + 8, len);
                else if (name == "PLTE") { palette = new byte[len]; System.Array.Copy(data, pos + 8, palette, 0, len); }
                else if (name == "tRNS") { alphas = new byte[len]; System.Array.Copy(data, pos + 8, alphas, 0, len); }
                else if (name == "IEND") break;
                pos += 12 + len;
            }

            int stride = width * channels;
            byte[] raw = new byte[(stride + 1) * height];
            idat.Position = 0;
            using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress))
            {
                int read = 0, n;
                while (read < raw.Length && (n = zs.Read(raw, read, raw.Length - read)) > 0) read += n;
                if (read < raw.Length) return null;
            }

            byte[] prev = new byte[stride], cur = new byte[stride];
            Color[] pixels = new Color[width * height];
            for (int row = 0; row < height; row++)
            {
                int f = raw[row * (stride + 1)];
                System.Array.Copy(raw, row * (stride + 1) + 1, cur, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                    int add = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? Paeth(a, b, c) : 0;
                    cur[i] = (byte)(cur[i] + add);
                }
                int y = height - 1 - row;
                for (int x = 0; x < width; x++)
                {
                    int o = x * channels;
                    Color col;
                    if (type == 0) col = Grey(cur[o], 255);
                    else if (type == 4) col = Grey(cur[o], cur[o + 1]);
                    else if (type == 2) col = Rgba(cur[o], cur[o + 1], cur[o + 2], 255);
                    else if (type == 6) col = Rgba(cur[o], cur[o + 1], cur[o + 2], cur[o + 3]);
                    else
                    {
                        int p = cur[o];
                        if (palette == null || p * 3 + 2 >= palette.Length) col = Color.clear;
                        else col = Rgba(palette[p * 3], palette[p * 3 + 1], palette[p * 3 + 2], alphas != null && p < alphas.Length ? alphas[p] : 255);
                    }
                    pixels[y * width + x] = col;
                }
                byte[] t = prev; prev = cur; cur = t;
            }
            return pixels;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = System.Math.Abs(p - a), pb = System.Math.Abs(p - b), pc = System.Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        static Color Grey(int v, int a) { return Rgba(v, v, v, a); }
        static Color Rgba(int r, int g, int b, int a) { return new Color(r / 255f, g / 255f, b / 255f, a / 255f); }

        static byte ToByte(float f)
        {
            int v = (int)System.Math.Round(f * 255f);
            return (byte)(v < 0 ? 0 : v > 255 ? 255 : v);
        }

        static int GetInt(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }

        static void PutInt(byte[] d, int o, int v)
        {
            d[o] = (byte)(v >> 24); d[o + 1] = (byte)(v >> 16); d[o + 2] = (byte)(v >> 8); d[o + 3] = (byte)v;
        }

        static void WriteChunk(Stream s, string type, byte[] body)
        {
            byte[] head = new byte[8];
            PutInt(head, 0, body.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            uint crc = Crc(head, 4, 4, 0xFFFFFFFFu);
            crc = Crc(body, 0, body.Length, crc) ^ 0xFFFFFFFFu;
            byte[] tail = new byte[4];
            PutInt(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        static uint Crc(byte[] d, int o, int n, uint crc)
        {
            if (s_crcTable == null)
            {
                uint[] t = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    uint c = i;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[i] = c;
                }
                s_crcTable = t;
            }
            for (int i = o; i < o + n; i++) crc = s_crcTable[(crc ^ d[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }
}
