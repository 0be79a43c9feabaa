using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;
using WorldCreatorEngine.Editor;
using WorldCreatorEngine.Utilities;
using Xunit;

namespace WorldCreatorEngine.Tests
{
    /// <summary>Export (WindowExport.OnGUI): heightmaps and meshes.</summary>
    public class ExportTests : Editor
    {
        /// <summary>
        /// 65 x 65 matches the terrain made by MakePanels' default resolution of 64.
        /// </summary>
        private readonly float[,] heights = new float[65, 65];

        private EditorWindow OpenExport()
        {
            return EditorWindow.GetWindow(typeof(WindowExport), true, "Export Terrain");
        }

        private void SelectTerrainOfKnownHeights()
        {
            MakePanels();
            GenerateNewTerrain();
            for (int z = 0; z < 65; z++)
                for (int x = 0; x < 65; x++)
                    heights[z, x] = (x + 2f * z) / 192f;
            WindowMain.SelectedTerrain.GetComponent<Terrain>().terrainData.SetHeights(0, 0, heights);
        }

        /// <summary>Chooses the type and types the settings in one pass, then presses Export in the next, as a user does.</summary>
        private void Export(string path, params string[] choices)
        {
            EditorWindow export = OpenExport();
            // Choices take effect in the first pass. The Export press and the chosen file are
            // handled in the second.
            foreach (string choice in choices) Host.Choose(choice);
            Host.OnGUI(export);
            Host.Press("Export");
            Host.FilePath(path);
            Host.OnGUI(export);
        }

        [Fact]
        public void ARaw16BigEndianExportImportsBackToTheHeights()
        {
            SelectTerrainOfKnownHeights();
            string path = Path.Combine(ProjectFolder, "terrain.r16");

            Export(path, "RAW 16 bit", "Big Endian");

            // 1e-4 is several 16-bit steps of 1 / 65535 (about 1.5e-5).
            float[,] imported = HeightmapImporter.ImportRawUShort(path, true);
            for (int z = 0; z < 65; z++)
                for (int x = 0; x < 65; x++)
                    Assert.Equal(heights[z, x], imported[z, x], 1e-4f);
        }

        [Fact]
        public void ASplitExportWritesTilesThatShareTheirEdges()
        {
            SelectTerrainOfKnownHeights();
            Host.Type("Horizontal Files", 2);
            Host.Type("Vertical Files", 2);
            Export(Path.Combine(ProjectFolder, "terrain.raw"), "RAW 16 bit");

            for (int row = 0; row < 2; row++)
            {
                for (int column = 0; column < 2; column++)
                {
                    // Tiles are named by row and column. Each is 33 = 32 + 1 samples wide, so
                    // neighbours share their edge row or column.
                    float[,] tile = HeightmapImporter.ImportRawUShort(Path.Combine(ProjectFolder, "terrain_" + row + "_" + column + ".raw"), false);
                    Assert.Equal(33, tile.GetLength(0));
                    // Row 0 holds the upper half of the heights: it starts at z = 32, and row 1
                    // starts at z = 0.
                    int startZ = (1 - row) * 32, startX = column * 32;
                    for (int z = 0; z < 33; z++)
                        for (int x = 0; x < 33; x++)
                            Assert.Equal(heights[startZ + z, startX + x], tile[z, x], 1e-4f);
                }
            }

            Host.Type("Horizontal Files", 3);
            // In 8-bit RAW each sample is one byte.
            Export(Path.Combine(ProjectFolder, "strips.raw"), "RAW 8 bit");
            byte[] lastStrip = File.ReadAllBytes(Path.Combine(ProjectFolder, "strips_0_0.raw"));
            // 23 rows of 65 bytes.
            Assert.Equal(23 * 65, lastStrip.Length);
            // The last byte is the corner sample, 1.0 * 255 = 255, cast down like the exporter's
            // byte.
            Assert.Equal((byte)(heights[64, 64] * 255), lastStrip[lastStrip.Length - 1]);
        }

        [Fact]
        public void AnObjExportHasAVertexPerSampleAndItsFaces()
        {
            SelectTerrainOfKnownHeights();
            string triangles = Path.Combine(ProjectFolder, "triangles.obj");
            string quads = Path.Combine(ProjectFolder, "quads.obj");

            Export(triangles, "OBJ");
            Export(quads, "OBJ", "Quads");

            string[] lines = File.ReadAllLines(triangles);
            Assert.Equal(65 * 65, lines.Count(l => l.StartsWith("v ")));
            Assert.Equal(65 * 65, lines.Count(l => l.StartsWith("vt ")));
            // 64 x 64 cells with two triangles each gives 8192 faces. Quads give one face per
            // cell, 4096.
            Assert.Equal(64 * 64 * 2, lines.Count(l => l.StartsWith("f ")));
            // Faces pair a vertex index with a texture-coordinate index, with no normal index.
            Assert.Matches(@"^f \d+/\d+ \d+/\d+ \d+/\d+$", lines.First(l => l.StartsWith("f ")));
            Assert.Matches(@"^v -?[\d.E-]+ -?[\d.E-]+ -?[\d.E-]+$", lines.First(l => l.StartsWith("v ")));
            Assert.Equal(64 * 64, File.ReadAllLines(quads).Count(l => l.StartsWith("f ")));
        }

        [Fact]
        public void WithNoTerrainSelectedTheWindowShowsItsWarning()
        {
            // No terrain is selected, because the constructor cleared the selection.
            var screen = Host.OnGUI(OpenExport());

            Assert.Contains(screen, line => line.Contains("Select a World Creator terrain to export."));
            Assert.DoesNotContain("[Export]", screen);
        }
    }
}
