/*
 * Round-trips heightmaps through HeightmapExporter and HeightmapImporter. In each format the test
 * writes a synthetic slope and must read it back within one step of that format's precision. A 40
 * by 40 map comes back as 65 by 65, its extra rows and columns filled from its edges.
 */
using System.IO;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Utilities;
using Xunit;

namespace WorldCreatorEngine.Tests
{
    /// <summary>The heightmap files that the Export and Import windows write and read.</summary>
    public class HeightmapFileTests : Editor
    {
        /// <summary>
        /// Heights rise with x and twice as fast with z, divided so the far corner is exactly 1;
        /// for size 33, heights[1, 1] = 3 / 96.
        /// </summary>
        private static float[,] Slope(int size)
        {
            var heights = new float[size, size];
            for (int z = 0; z < size; z++)
                for (int x = 0; x < size; x++)
                    heights[z, x] = (x + 2f * z) / (3f * (size - 1));
            return heights;
        }

        /// <summary>
        /// Only the expected array's extent is checked, so a larger padded result is judged on its
        /// top-left block.
        /// </summary>
        private static void AssertHeights(float[,] expected, float[,] actual, float precision)
        {
            for (int z = 0; z < expected.GetLength(0); z++)
                for (int x = 0; x < expected.GetLength(1); x++)
                    Assert.InRange(actual[z, x], expected[z, x] - precision, expected[z, x] + precision);
        }

        [Fact]
        public void EachFormatImportsBackToTheSameHeights()
        {
            float[,] heights = Slope(33);
            string file = Path.Combine(ProjectFolder, "heights");

            HeightmapExporter.ExportImage(file, heights, ImageFormat.PNG);
            AssertHeights(heights, HeightmapImporter.ImportImage(file), 1 / 255f);

            HeightmapExporter.ExportRawByte(file, heights);
            AssertHeights(heights, HeightmapImporter.ImportRawByte(file), 1 / 255f);

            HeightmapExporter.ExportRawUShort(file, heights, false);
            AssertHeights(heights, HeightmapImporter.ImportRawUShort(file, false), 1 / 65535f);

            HeightmapExporter.ExportRawUShort(file, heights, true);
            AssertHeights(heights, HeightmapImporter.ImportRawUShort(file, true), 1 / 65535f);
            // Reading the big-endian file as little-endian gives a different value at [1, 1] to
            // three decimals, so the byte order flag really changes the result.
            Assert.NotEqual(heights[1, 1], HeightmapImporter.ImportRawUShort(file, false)[1, 1], 3);
        }

        [Fact]
        public void ASizeThatIsNot2nPlus1IsPaddedWithItsEdges()
        {
            float[,] heights = Slope(40);
            string file = Path.Combine(ProjectFolder, "heights.raw");
            HeightmapExporter.ExportRawUShort(file, heights, false);

            float[,] imported = HeightmapImporter.ImportRawUShort(file, false);

            Assert.Equal(65, imported.GetLength(0));
            Assert.Equal(65, imported.GetLength(1));
            AssertHeights(heights, imported, 1 / 65535f);
            // Column 64 repeats column 39 and row 64 repeats row 39: the 40 samples are padded out
            // to 65 with their last edge values.
            Assert.Equal(imported[10, 39], imported[10, 64]);
            Assert.Equal(imported[39, 10], imported[64, 10]);
        }
    }
}
