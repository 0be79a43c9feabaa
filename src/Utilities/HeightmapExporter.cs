/*
 * Writes a 2D height grid to a file as a grayscale PNG or JPEG image, as 8-bit raw samples, or as
 * 16-bit raw samples in either byte order. Each method first resolves the output size, using the
 * array's full extent when a size is -1. It then reads a window that starts at offY/offX, one row
 * z at a time and each column x within it. Heights are scaled by 255 or 65535, so inputs from 0 to
 * 1 span the full output range.
 */
using System.IO;
using UnityEngine;
using WorldCreatorEngine.Enumerations;

namespace WorldCreatorEngine.Utilities
{
    public static class HeightmapExporter
    {
        #region Methods

        public static void ExportImage(string path, float[,] heights, ImageFormat imageFormat, int width = -1, int height = -1, int offX = 0, int offY = 0)
        {
            // Dimension 0 of the array holds rows (z) and dimension 1 holds columns (x); the
            // offset plus the size must stay inside the array, or indexing throws.
            height = height == -1 ? heights.GetLength(0) : height;
            width = width == -1 ? heights.GetLength(1) : width;

            Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false, true);

            for (int z = 0; z < height; z++)
            {
                for (int x = 0; x < width; x++)
                {
                    float h = heights[z + offY, x + offX];

                    Color val = new Color(h, h, h);

                    // Row z of the grid becomes texture row z, and Unity counts texture rows from
                    // the bottom, so grid row 0 ends up as the image's bottom row.
                    texture.SetPixel(x, z, val);
                }
            }

            byte[] bytes = null;

            if (imageFormat == ImageFormat.PNG)
            {
                bytes = texture.EncodeToPNG();
            }
            else if (imageFormat == ImageFormat.JPEG)
            {
                // Quality 90 on Unity's 1 to 100 scale.
                bytes = texture.EncodeToJPG(90);
            }
            // The texture is destroyed right after encoding because only the encoded bytes are
            // needed from here on.
            UnityEngine.Object.DestroyImmediate(texture);
            
            FileStream filestream = File.Create(path);
            filestream.Write(bytes, 0, bytes.Length);
            filestream.Flush();
            filestream.Close();
            filestream.Dispose();
        }

        public static void ExportRawByte(string path, float[,] heights, int width = -1, int height = -1, int offX = 0, int offY = 0)
        {
            height = height == -1 ? heights.GetLength(0) : height;
            width = width == -1 ? heights.GetLength(1) : width;

            FileStream stream = new FileStream(path, FileMode.Create);
            BinaryWriter writer = new BinaryWriter(stream);

            for (int z = 0; z < height; z++)
            {
                for (int x = 0; x < width; x++)
                {
                    // The cast truncates instead of rounding, for example 0.5 * 255 = 127.5
                    // becomes 127.
                    byte value = (byte) (heights[z + offY, x + offX] * 255);

                    writer.Write(value);
                }
            }

            writer.Flush();
            writer.Close();
            stream.Dispose();
        }

        public static void ExportRawUShort(string path, float[,] heights, bool bigEndian, int width = -1, int height = -1, int offX = 0, int offY = 0)
        {
            height = height == -1 ? heights.GetLength(0) : height;
            width = width == -1 ? heights.GetLength(1) : width;

            FileStream stream = new FileStream(path, FileMode.Create);
            BinaryWriter writer = new BinaryWriter(stream);

            if (bigEndian)
            {
                for (int z = 0; z < height; z++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        // The cast truncates, for example 0.5 * 65535 = 32767.5 becomes 32767
                        // (0x7FFF).
                        ushort value = (ushort) (heights[z + offY, x + offX] * 65535);
                        
                        // The high byte is written first for big-endian, so 0x7FFF becomes the
                        // bytes 0x7F then 0xFF.
                        byte highByte = (byte) (value >> 8);
                        byte lowByte = (byte) value;

                        writer.Write(highByte);
                        writer.Write(lowByte);
                    }
                }
            }
            else
            {
                for (int z = 0; z < height; z++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        ushort value = (ushort) (heights[z + offY, x + offX] * 65535);

                        // BinaryWriter writes a ushort low byte first, which gives the
                        // little-endian layout.
                        writer.Write(value);
                    }
                }
            }

            writer.Flush();
            writer.Close();
            stream.Dispose();
        }

        #endregion
    }
}
