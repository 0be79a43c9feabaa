/*
 * Tests for the Texturing tab, checked through the shared Host, Window and terrain state set up by
 * the Editor base class. Textures are added by handing an asset to Host before a Draw call, so
 * each helper and test presses or sets values first and then draws the panel that reads them. One
 * test runs a CPU live generation and reads the resulting splat data and heatmap material. Another
 * turns on heatmap visualisation and checks the material placed on the terrain.
 */
using System.Linq;
using UnityEditor;
using UnityEngine;
using WorldCreatorEngine.Editor;
using WorldCreatorEngine.Utilities;
using Xunit;

namespace WorldCreatorEngine.Tests
{
    /// <summary>The Texturing tab (UITexturing.Draw), texturing and the heatmap view.</summary>
    public class TexturingTabTests : Editor
    {
        private readonly GameObject terrain;

        /// <summary>
        /// Each test gets fresh panels and a new terrain, so the textures it adds start from an
        /// empty list.
        /// </summary>
        public TexturingTabTests()
        {
            MakePanels();
            terrain = GenerateNewTerrain();
        }

        private void AddTexture(string name)
        {
            // The texture asset has the constant value 0.5 everywhere, and the Draw call that
            // follows is what takes the given asset into the texture list.
            Host.Give("TextureAdd", TextureAsset(name, (x, y) => 0.5f));
            Window.UITexturing.Draw();
        }

        private string[] TextureNames()
        {
            // Names come in list order, so the result shows both the added textures and any
            // reordering.
            return Window.UITexturing.Settings.TextureDescriptions.Select(t => t.MapDiffuse.name).ToArray();
        }

        [Fact]
        public void TexturesAreAddedMovedAndDeleted()
        {
            AddTexture("grass");
            AddTexture("rock");
            Assert.Equal(new[] { "grass", "rock" }, TextureNames());

            // After the press, the expected order is rock before grass.
            Host.Press("Move up");
            Window.UITexturing.Draw();
            Assert.Equal(new[] { "rock", "grass" }, TextureNames());

            Host.Press("Delete");
            Window.UITexturing.Draw();
            Assert.Single(TextureNames());
        }

        [Fact]
        public void TexturingSetsOneSplatPerTextureAndWeightsThatSumToOne()
        {
            AddTexture("grass");
            AddTexture("rock");
            // The heatmap checks below expect 10 and 40 as the slope min and max, matching the
            // last two arguments here.
            Window.UITexturing.Settings.TextureDescriptions[1].TerrainSlope = new FloatRange(0, 90, 10, 40);
            Window.UITexturing.Settings.TextureDescriptions[1].WeightMultiplicator = 0.7f;
            Window.UIGenerate.Settings.IsGenerateTexturing = true;

            Host.Press("Apply & Live generate [CPU]");
            Window.UIGenerate.Draw();

            TerrainData data = terrain.GetComponent<Terrain>().terrainData;
            Assert.Equal(2, data.splatPrototypes.Length);
            Assert.Equal(Window.UIGeneral.Settings.ControlmapResolution, data.alphamapResolution);
            float[,,] maps = data.GetAlphamaps(0, 0, data.alphamapWidth, data.alphamapHeight);
            // Every texel's two weights must add up to 1 to five decimal places, whatever the
            // slope rule on the second texture.
            for (int y = 0; y < data.alphamapHeight; y++)
                for (int x = 0; x < data.alphamapWidth; x++)
                    Assert.Equal(1f, maps[y, x, 0] + maps[y, x, 1], 5);

            Material heat = Resources.Load<Material>("Materials/HeatmapMaterial");
            Assert.Equal(10f, heat.GetFloat("_TerrainSlopeMin"));
            Assert.Equal(40f, heat.GetFloat("_TerrainSlopeMax"));
            Assert.Equal(0.7f, heat.GetFloat("_WeightMultiplicator"));
            Assert.Equal(0f, heat.GetFloat("_HeightRangeMin"));
            // The expected value is 208 / (1000 / 64) = 208 / 15.625 = 13.312, compared to three
            // decimal places.
            Assert.Equal(208f / (1000f / 64), heat.GetFloat("_OneUnitsHeight"), 3);
        }

        [Fact]
        public void VisualizedHeatmapsShowTheEditedTexturesWeightsOnTheTerrain()
        {
            AddTexture("grass");
            Window.UIGeneral.Settings.IsVisualizeHeatmaps = true;
            Window.UIGeneral.Settings.HeatMaterialHeatColor = Color.blue;

            Host.Clear();
            // Setting GUI.changed after clearing the screen makes this Draw behave as an edit of
            // the tab.
            GUI.changed = true;
            Window.UITexturing.Draw();
            Window.UIGenerate.Draw();

            Material material = terrain.GetComponent<Terrain>().materialTemplate;
            Assert.Same(Resources.Load<Material>("WorldCreatorHeatmap"), material);
            Assert.Equal(Color.blue, material.GetColor("_HeatColor"));
            Assert.Equal(Color.black, material.GetColor("_Color"));
            // The heatmap material samples the same heightmap object that the generator holds, not
            // a copy.
            Assert.Same(WindowMain.Generator.Heightmap, Resources.Load<Material>("Materials/HeatmapMaterial").GetTexture("_HeightMap"));
        }
    }
}
