/*
 * Tests the Split Terrain window on terrains whose heights, splat maps, detail layers and trees
 * are set by hand. Each part is then looked up by the name source_column_row and compared with its
 * share of the source. The first test splits a 257-sample terrain into four parts and checks where
 * each kind of data lands. The second checks that parts of a 33-sample terrain keep 33 samples.
 */
using UnityEditor;
using UnityEngine;
using WorldCreatorEngine.Editor;
using Xunit;

namespace WorldCreatorEngine.Tests
{
    /// <summary>Split Terrain (WindowSplit.OnGUI).</summary>
    public class SplitTests : Editor
    {
        [Fact]
        public void SplittingInTwoPerAxisMakesFourTerrainsWithTheirShares()
        {
            MakePanels(256);
            Window.UIGeneral.Settings.ControlmapResolution = 64;
            Window.UIGeneral.Settings.DetailmapResolution = 64;
            GameObject source = GenerateNewTerrain();
            source.transform.position = new Vector3(100, 0, 200);
            TerrainData data = source.GetComponent<Terrain>().terrainData;
            // (x + 2z) / 768 reaches exactly 1 at the far corner, since 768 = 256 * 3.
            var heights = new float[257, 257];
            for (int z = 0; z < 257; z++)
                for (int x = 0; x < 257; x++)
                    heights[z, x] = (x + 2f * z) / 768f;
            data.SetHeights(0, 0, heights);
            data.splatPrototypes = new[] { new SplatPrototype(), new SplatPrototype() };
            var alphamaps = new float[64, 64, 2];
            for (int z = 0; z < 64; z++)
                for (int x = 0; x < 64; x++)
                    alphamaps[z, x, x < 32 ? 0 : 1] = 1;
            data.SetAlphamaps(0, 0, alphamaps);
            data.detailPrototypes = new[] { new DetailPrototype() };
            var details = new int[64, 64];
            // Row 40, column 10 falls in the part at row 1, column 0, at local [8, 10] of its 32
            // by 32 detail layer.
            details[40, 10] = 7;
            data.SetDetailLayer(0, 0, 0, details);
            // Normalized x 0.75, z 0.25 lies in the part at column 1, row 0.
            data.treeInstances = new[] { new TreeInstance { position = new Vector3(0.75f, 0, 0.25f) } };

            EditorWindow split = EditorWindow.GetWindow(typeof(WindowSplit), true, "Split Terrain");
            Host.Press("Split");
            var screen = Host.OnGUI(split);

            Assert.Contains("Splitted into 4 terrains.", screen);
            for (int row = 0; row < 2; row++)
            {
                for (int column = 0; column < 2; column++)
                {
                    GameObject part = GameObject.Find(source.name + "_" + column + "_" + row);
                    TerrainData partData = part.GetComponent<Terrain>().terrainData;
                    // Each part has 256 / 2 + 1 = 129 samples starting at source offset row * 128,
                    // column * 128, so neighbours share their edge row or column, and each step
                    // moves the position by half the source size.
                    Assert.Equal(129, partData.heightmapResolution);
                    Assert.Equal("Assets/" + part.name + ".asset", AssetDatabase.GetAssetPath(partData));
                    Assert.Equal(new Vector3(100 + column * data.size.x / 2, 0, 200 + row * data.size.z / 2), part.transform.position);
                    float[,] partHeights = partData.GetHeights(0, 0, 129, 129);
                    for (int z = 0; z < 129; z++)
                        for (int x = 0; x < 129; x++)
                            Assert.Equal(heights[row * 128 + z, column * 128 + x], partHeights[z, x]);
                    float[,,] partAlphamaps = partData.GetAlphamaps(0, 0, 32, 32);
                    Assert.Equal(1f, partAlphamaps[5, 5, column]);
                    Assert.Equal(row == 1 && column == 0 ? 7 : 0, partData.GetDetailLayer(0, 0, 32, 32, 0)[8, 10]);
                    Assert.Equal(row == 0 && column == 1 ? 1 : 0, partData.treeInstances.Length);
                }
            }
            // Within its part the tree is rescaled: (0.75 - 0.5) * 2 and 0.25 * 2 give (0.5, 0,
            // 0.5).
            Assert.Equal(new Vector3(0.5f, 0, 0.5f), GameObject.Find(source.name + "_1_0").GetComponent<Terrain>().terrainData.treeInstances[0].position);
        }

        [Fact]
        public void PartsUnderTheEnginesSmallestResolutionAreFilledWholly()
        {
            MakePanels(32);
            GameObject source = GenerateNewTerrain();
            var heights = new float[33, 33];
            for (int z = 0; z < 33; z++)
                for (int x = 0; x < 33; x++)
                    heights[z, x] = (x + 2f * z) / 96f;
            source.GetComponent<Terrain>().terrainData.SetHeights(0, 0, heights);

            Host.Press("Split");
            Host.OnGUI(EditorWindow.GetWindow(typeof(WindowSplit), true, "Split Terrain"));

            TerrainData part = GameObject.Find(source.name + "_1_1").GetComponent<Terrain>().terrainData;
            // Half of 32 would give 17 samples, yet the part keeps 33 and spreads source rows and
            // columns 16 to 32 over them, two part samples per source step: local [16, 8] maps to
            // source [16 + 8, 16 + 4] = [24, 20].
            Assert.Equal(33, part.heightmapResolution);
            float[,] partHeights = part.GetHeights(0, 0, 33, 33);
            Assert.Equal(heights[16, 16], partHeights[0, 0]);
            Assert.Equal(heights[24, 20], partHeights[16, 8]);
            Assert.Equal(heights[32, 32], partHeights[32, 32]);
        }
    }
}
