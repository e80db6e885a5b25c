// Stand-in for the native map engine's generated wrapper: an image.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A PNG image; the stand-in knows its size, not its pixels.</summary>
    public class CoreImage : IDisposable
    {
        private static readonly byte[] s_signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        /// <summary>Creates the image from PNG bytes, reading the size from the IHDR header.</summary>
        /// <exception cref="ArgumentException">The data is not a PNG.</exception>
        public CoreImage(byte[] data)
        {
            if (data == null || data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(s_signature) || Encoding.ASCII.GetString(data, 12, 4) != "IHDR")
            {
                throw new ArgumentException("The data is not a PNG image.", nameof(data));
            }

            Data = data;
            Width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
            Height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
        }

        /// <summary>Creates a blank image whose <see cref="Data"/> is a minimal PNG (signature, IHDR, IEND).</summary>
        public CoreImage(int width, int height)
        {
            if (width < 1 || height < 1)
            {
                throw new ArgumentOutOfRangeException(width < 1 ? nameof(width) : nameof(height));
            }

            Width = width;
            Height = height;
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8; // bit depth
            header[9] = 6; // RGBA
            var stream = new MemoryStream();
            stream.Write(s_signature, 0, 8);
            WriteChunk(stream, "IHDR", header);
            WriteChunk(stream, "IEND", Array.Empty<byte>());
            Data = stream.ToArray();
        }

        /// <summary>Gets the width in pixels.</summary>
        public int Width { get; }

        /// <summary>Gets the height in pixels.</summary>
        public int Height { get; }

        /// <summary>Gets the PNG bytes.</summary>
        public byte[] Data { get; }

        /// <summary>Releases nothing: the stand-in holds no native resources.</summary>
        public void Dispose()
        {
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 12];
            BinaryPrimitives.WriteInt32BigEndian(chunk, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            data.CopyTo(chunk, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < chunk.Length - 4; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
                }
            }

            BinaryPrimitives.WriteUInt32BigEndian(chunk.AsSpan(chunk.Length - 4), ~crc);
            stream.Write(chunk, 0, chunk.Length);
        }
    }
}
