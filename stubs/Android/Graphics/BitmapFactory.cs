// Stand-in for the Android host API (Mono.Android): reads a bitmap's size from PNG/JPEG headers.
using System.IO;

namespace Android.Graphics
{
    /// <summary>Makes bitmaps from encoded images (PNG IHDR and JPEG SOF headers are read; pixels are not decoded).</summary>
    public static class BitmapFactory
    {
        /// <summary>Reads a bitmap from a stream; null for a null stream or an unknown format.</summary>
        public static Bitmap DecodeStream(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                byte[] data = buffer.ToArray();
                return DecodeByteArray(data, 0, data.Length);
            }
        }

        /// <summary>Reads a bitmap from bytes; null for an unknown format.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            // An out-of-range offset or length gives null in this stub, unlike Android, which
            // throws ArrayIndexOutOfBoundsException.
            if (data == null || offset < 0 || length < 0 || offset + length > data.Length)
            {
                return null;
            }
            int end = offset + length;
            byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (length >= 24)
            {
                bool isPng = true;
                for (int i = 0; i < png.Length && isPng; i++)
                {
                    isPng = data[offset + i] == png[i];
                }
                if (isPng && data[offset + 12] == 'I' && data[offset + 13] == 'H' && data[offset + 14] == 'D' && data[offset + 15] == 'R')
                {
                    return Make(ReadInt(data, offset + 16, 4), ReadInt(data, offset + 20, 4));
                }
            }
            if (length >= 4 && data[offset] == 0xFF && data[offset + 1] == 0xD8)
            {
                int p = offset + 2;
                while (p + 4 <= end)
                {
                    if (data[p] != 0xFF)
                    {
                        return null;
                    }
                    byte marker = data[p + 1];
                    if (marker == 0xFF)
                    {
                        p++;
                        continue;
                    }
                    if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD8))
                    {
                        p += 2;
                        continue;
                    }
                    if (marker == 0xD9 || marker == 0xDA)
                    {
                        return null;
                    }
                    int segmentLength = ReadInt(data, p + 2, 2);
                    bool isSof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (isSof && p + 9 <= end)
                    {
                        return Make(ReadInt(data, p + 7, 2), ReadInt(data, p + 5, 2));
                    }
                    p += 2 + segmentLength;
                }
            }
            // Formats other than PNG and JPEG, such as GIF, WebP or BMP, give null in this stub,
            // while Android decodes them.
            return null;
        }

        private static Bitmap Make(int width, int height) => width > 0 && height > 0 ? new Bitmap(width, height) : null;

        private static int ReadInt(byte[] data, int index, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | data[index + i];
            }
            return value;
        }
    }
}
