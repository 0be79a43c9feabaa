/*
 * Drives the Import Heightmap window as a user would: it chooses a format, presses Choose File and
 * gives a path. It then compares the terrain the window creates with what HeightmapImporter reads
 * from the same file. A 40 by 40 file comes back padded, so a terrain of resolution 65 is
 * expected.
 */
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;
using WorldCreatorEngine.Editor;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Utilities;
using Xunit;

namespace WorldCreatorEngine.Tests
{
    /// <summary>Import Heightmap (WindowImport.OnGUI) from a freshly opened main window.</summary>
    public class ImportTests : Editor
    {
        /// <summary>
        /// Values (x + 2z) / 117 run from 0 to exactly 1, since 117 = 39 + 2 * 39.
        /// </summary>
        private static float[,] Slope()
        {
            var heights = new float[40, 40];
            for (int z = 0; z < 40; z++)
                for (int x = 0; x < 40; x++)
                    heights[z, x] = (x + 2f * z) / 117f;
            return heights;
        }

        /// <summary>
        /// Choices are scripted before the window is drawn, and an empty path stands for a
        /// cancelled file panel; GameObject.Find yields null when no terrain was made, and that
        /// null is returned instead of dereferenced.
        /// </summary>
        private TerrainData Import(string file, params string[] choices)
        {
            EditorWindow import = EditorWindow.GetWindow(typeof(WindowImport), true, "Import Heightmap");
            foreach (string choice in choices) Host.Choose(choice);
            Host.Press("Choose File ...");
            Host.FilePath(file);
            Host.OnGUI(import);
            GameObject terrain = GameObject.Find("WorldCreatorTerrain");
            return terrain == null ? null : terrain.GetComponent<Terrain>().terrainData;
        }

        private static void AssertImported(float[,] expected, TerrainData data)
        {
            Assert.Equal(65, data.heightmapResolution);
            // 32f / 65 * 1000 / 32 * 64 works out to about 984.615, checked to within 0.001.
            Assert.Equal(32f / 65 * 1000 / 32 * 64, data.size.x, 1e-3f);
            Assert.Equal(208f, data.size.y);
            Assert.NotEqual(string.Empty, AssetDatabase.GetAssetPath(data));
            // The window's terrain must equal the importer's own padded array sample for sample.
            Assert.Equal(expected, data.GetHeights(0, 0, 65, 65));
        }

        [Fact]
        public void EachTypeImportsTheFilesHeightsPadded()
        {
            string png = Path.Combine(ProjectFolder, "heights.png");
            HeightmapExporter.ExportImage(png, Slope(), ImageFormat.PNG);
            AssertImported(HeightmapImporter.ImportImage(png), Import(png));
            // The imported object is destroyed so the next Import's Find returns the new terrain,
            // not this one.
            Object.DestroyImmediate(GameObject.Find("WorldCreatorTerrain"));

            string raw8 = Path.Combine(ProjectFolder, "heights.raw");
            HeightmapExporter.ExportRawByte(raw8, Slope());
            AssertImported(HeightmapImporter.ImportRawByte(raw8), Import(raw8, "RAW 8 bit"));
            Object.DestroyImmediate(GameObject.Find("WorldCreatorTerrain"));

            string raw16 = Path.Combine(ProjectFolder, "heights.r16");
            HeightmapExporter.ExportRawUShort(raw16, Slope(), true);
            AssertImported(HeightmapImporter.ImportRawUShort(raw16, true), Import(raw16, "RAW 16 bit", "Big Endian"));
        }

        [Fact]
        public void CancellingTheFilePanelImportsNothing()
        {
            Assert.Null(Import(string.Empty));
        }
    }
}
