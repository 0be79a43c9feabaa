/*
 * Reads a heightmap from an image file or from raw 8-bit or 16-bit samples into a square float
 * grid with values from 0 to 1. The grid's side is always a power of two plus one, large enough to
 * hold the source. Cells beyond the source's last row and column are then filled from the edge
 * values by FixHeightmap. Raw files are treated as square, with the side taken as the floored
 * square root of the sample count.
 */
using System;
using System.IO;
using UnityEngine;

namespace WorldCreatorEngine.Utilities
{
    public static class HeightmapImporter
    {
        #region Static Methods

        /// <summary>
        /// Clearing the lowest set bit with x &amp; (x - 1) leaves zero only when at most one bit
        /// is set, for example 256 &amp; 255 = 0; an input of 0 also returns true.
        /// </summary>
        private static bool IsPowerOfTwo(int x)
        {
            return (x & (x - 1)) == 0;
        }

        /// <summary>
        /// Returns the power of two strictly above x: 5 gives floor(log2 5) + 1 = 3, so 8; 8 gives
        /// 3 + 1 = 4, so 16.
        /// </summary>
        private static int GetNextPowerOfTwo(int x)
        {
            return (int) Math.Pow(2, Math.Floor(Math.Log(x, 2)) + 1);
        }

        /// <summary>
        /// Takes the larger side and rounds it up to 2^n + 1. For example, 513 is kept as it is,
        /// 512 becomes 513, and 600 becomes GetNextPowerOfTwo(599) + 1 = 1025.
        /// </summary>
        private static float[,] CreateHeightmapEntry(int width, int height)
        {
            int size = Math.Max(width, height);
            
            if(IsPowerOfTwo(size - 1) == false)
            {
                if (IsPowerOfTwo(size))
                {
                    size++;
                }
                else
                {
                    size = GetNextPowerOfTwo(size - 1) + 1;
                }
            }

            return new float[size, size];
        }

        /// <summary>
        /// width and height are the last valid column and row indices of the source data. The first
        /// loop copies the last source column into the extra columns. For the extra rows it copies
        /// from row height, which already holds the corner value. The second loop uses x as the row
        /// index and z as the column index: each extra row copies row height, and the extra corner
        /// cells average in row height's values.
        /// </summary>
        private static void FixHeightmap(float[,] data, int width, int height)
        {
            // Fix bottom and right side of heightmap
            for (int z = 0; z < data.GetLength(0); z++)
            {
                for (int x = width + 1; x < data.GetLength(1); x++)
                {
                    if (z > height)
                    {
                        data[z, x] = data[height, x];
                    }
                    else
                    {
                        data[z, x] = data[z, width];
                    }
                }
            }

            for (int x = height + 1; x < data.GetLength(0); x++)
            {
                for (int z = 0; z < data.GetLength(1); z++)
                {
                    if (z > width)
                    {
                        data[x, z] = (data[x, z] + data[height, z]) * 0.5f;
                    }
                    else
                    {
                        data[x, z] = data[height, z];
                    }
                }
            }
        }

        public static float[,] ImportImage(string path)
        {
            byte[] bytes = File.ReadAllBytes(path);

            // The 2x2 size is only a starting value, because LoadImage resizes the texture to the
            // decoded image.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(bytes);

            float[,] data = CreateHeightmapEntry(texture.width, texture.height);

            // GetPixels returns rows from the bottom up, which matches how the exporter writes
            // grid rows.
            Color[] pixels = texture.GetPixels(); // Faster than texture.GetPixel(x, y)

            for (int z = 0; z < texture.height; z++)
            {
                for (int x = 0; x < texture.width; x++)
                {
                    data[z, x] = pixels[z * texture.width + x].grayscale;
                }
            }

            // Padding is needed only when the grid is larger than the image, meaning the image was
            // not already 2^n + 1 square.
            if (texture.width != data.GetLength(1) || texture.height != data.GetLength(0))
            {
                FixHeightmap(data, texture.width - 1, texture.height - 1);
            }
            UnityEngine.Object.DestroyImmediate(texture);

            return data;
        }

        public static float[,] ImportRawByte(string path)
        {
            byte[] bytes = File.ReadAllBytes(path);

            // For example, 1,050,625 bytes give res 1025. Bytes beyond res * res are ignored.
            int res = (int) Mathf.Sqrt(bytes.Length);

            float[,] results = CreateHeightmapEntry(res, res);

            for (int z = 0; z < res; z++)
            {
                for (int x = 0; x < res; x++)
                {
                    results[z, x] = bytes[z * res + x] / 255f;
                }
            }

            // When res is already 2^n + 1, both loops in FixHeightmap start past the array's end
            // and change nothing.
            FixHeightmap(results, res - 1, res - 1);

            return results;
        }
        
        public static float[,] ImportRawUShort(string path, bool bigEndian)
        {
            byte[] bytes = File.ReadAllBytes(path);

            int res = (int) Mathf.Sqrt(bytes.Length / 2f);

            float[,] results = CreateHeightmapEntry(res, res);

            if (bigEndian)
            {
                for (int z = 0; z < res; z++)
                {
                    for (int x = 0; x < res; x++)
                    {
                        // In big-endian data the first byte of each pair is the high byte, so 0x7F
                        // followed by 0xFF gives 32767, about 0.49999.
                        byte lowByte = bytes[z * res * 2 + x * 2 + 1];
                        byte highByte = bytes[z * res * 2 + x * 2 + 0];

                        ushort value = (ushort)((highByte << 8) | lowByte);

                        results[z, x] = value / 65535f;
                    }
                }
            }
            else
            {
                for (int z = 0; z < res; z++)
                {
                    for (int x = 0; x < res; x++)
                    {
                        byte lowByte = bytes[z * res * 2 + x * 2 + 0];
                        byte highByte = bytes[z * res * 2 + x * 2 + 1];

                        ushort value = (ushort)((highByte << 8) | lowByte);

                        results[z, x] = value / 65535f;
                    }
                }
            }

            FixHeightmap(results, res - 1, res - 1);

            return results;
        }

        #endregion
    }
}
