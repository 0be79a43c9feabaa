using System.IO;
using UnityEditor;
using UnityEngine;
using WorldCreatorEngine.Editor;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Generators;
using WorldCreatorEngine.Utilities;
using Xunit;

namespace WorldCreatorEngine.Tests
{
    public class GenerateTests : Editor
    {
        /// <summary>What the Generate button runs, on the window's panels.</summary>
        private GameObject Generate()
        {
            WindowMain.SelectedTerrain = null;
            WindowMain.Generator = new HeightmapGenerator(Window.UIGeneral, Window.UITexturing, Window.UIObjects);
            WindowMain.Generator.Generate(GeneratorType.Terrain);
            return WindowMain.SelectedTerrain;
        }

        private static float[,] Heights(GameObject terrain)
        {
            TerrainData data = terrain.GetComponent<Terrain>().terrainData;
            return data.GetHeights(0, 0, data.heightmapWidth, data.heightmapHeight);
        }

        [Fact]
        public void GenerateMakesATerrainWithItsAssetProjectFileAndHeights()
        {
            MakePanels();
            Window.UIGeneral.Settings.HeightmapResolution = 64;

            GameObject terrain = Generate();

            var reference = terrain.GetComponent<WorldCreatorReference>();
            Assert.True(File.Exists(reference.Path));
            TerrainData data = terrain.GetComponent<Terrain>().terrainData;
            Assert.Equal("Assets/" + reference.Filename.Replace(".xml", string.Empty), AssetDatabase.GetAssetPath(data));
            Assert.Equal(reference.Path, Application.dataPath + "/" + reference.Filename);

            float[,] heights = Heights(terrain);
            Assert.Equal(65, heights.GetLength(0));
            float min = 1, max = 0;
            foreach (float h in heights)
            {
                min = Mathf.Min(min, h);
                max = Mathf.Max(max, h);
            }
            Assert.InRange(min, 0f, 1f);
            Assert.InRange(max, 0f, 1f);
            Assert.True(max - min > 0.1f);
        }

        [Fact]
        public void TheSameSeedGivesTheSameHeightsAndAnotherSeedOthers()
        {
            MakePanels();
            Window.UIGeneral.Settings.HeightmapResolution = 64;
            Window.UIGeneral.Settings.Seed = 7;
            float[,] first = Heights(Generate());
            float[,] again = Heights(Generate());
            Window.UIGeneral.Settings.Seed = 8;
            float[,] other = Heights(Generate());

            Assert.Equal(first, again);
            Assert.NotEqual(first, other);
        }
    }
}
