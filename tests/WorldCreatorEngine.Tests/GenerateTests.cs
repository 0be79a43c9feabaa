/*
 * Exercises terrain generation from the main window's panels. Each test calls MakePanels first. It
 * then generates in one of three ways: through GenerateNewTerrain, through a Generator built from
 * the panel settings, or by pressing buttons and drawing the Generate panel. Heights reads a
 * terrain's full heightmap so results can be compared, and Gradient builds input textures of any
 * size. Settings changed on Window.UIGeneral decide what the next generation produces, so each
 * change must come before the call it is meant to affect.
 */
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
        /// <summary>
        /// Reads every sample, from corner (0, 0) across the whole width and height, into a [row,
        /// column] array; Assert.Equal on two such arrays compares them element by element.
        /// </summary>
        private static float[,] Heights(GameObject terrain)
        {
            TerrainData data = terrain.GetComponent<Terrain>().terrainData;
            return data.GetHeights(0, 0, data.heightmapWidth, data.heightmapHeight);
        }

        [Fact]
        public void GenerateMakesATerrainWithItsAssetProjectFileAndHeights()
        {
            MakePanels();

            GameObject terrain = GenerateNewTerrain();

            var reference = terrain.GetComponent<WorldCreatorReference>();
            Assert.True(File.Exists(reference.Path));
            TerrainData data = terrain.GetComponent<Terrain>().terrainData;
            // The terrain data asset sits under Assets/ with the project file's name minus ".xml",
            // so a Filename of "t.xml" expects the asset at "Assets/t".
            Assert.Equal("Assets/" + reference.Filename.Replace(".xml", string.Empty), AssetDatabase.GetAssetPath(data));
            // The project file itself lies directly inside the data folder.
            Assert.Equal(reference.Path, Application.dataPath + "/" + reference.Filename);

            float[,] heights = Heights(terrain);
            Assert.Equal(65, heights.GetLength(0));
            // Starting min at 1 and max at 0 means the first sample in [0, 1] replaces both.
            float min = 1, max = 0;
            foreach (float h in heights)
            {
                min = Mathf.Min(min, h);
                max = Mathf.Max(max, h);
            }
            Assert.InRange(min, 0f, 1f);
            Assert.InRange(max, 0f, 1f);
            // A spread above 0.1 shows the generated terrain is not flat.
            Assert.True(max - min > 0.1f);
        }

        [Fact]
        public void TheSameSeedGivesTheSameHeightsAndAnotherSeedOthers()
        {
            MakePanels();
            Window.UIGeneral.Settings.Seed = 7;
            float[,] first = Heights(GenerateNewTerrain());
            float[,] again = Heights(GenerateNewTerrain());
            Window.UIGeneral.Settings.Seed = 8;
            float[,] other = Heights(GenerateNewTerrain());

            // Seed 7 must give identical arrays twice, while seed 8 must differ in at least one
            // sample.
            Assert.Equal(first, again);
            Assert.NotEqual(first, other);
        }
    
        [Fact]
        public void ApplyWithUseGpuRegeneratesTheSelectedTerrainOnTheGpuPath()
        {
            MakePanels();
            GameObject terrain = GenerateNewTerrain();
            Window.UIGeneral.Settings.IsUseGPU = true;

            // Pressing and drawing twice checks that a second apply still works on the same
            // selected terrain instead of making another, as the Assert.Same below requires.
            for (int apply = 0; apply < 2; apply++)
            {
                Host.Press("Apply & Live generate [GPU]");
                Window.UIGenerate.Draw();
            }

            // IsType demands exactly Generator, not a subclass.
            Assert.IsType<WorldCreatorEngine.Generator>(WindowMain.Generator);
            Assert.Same(terrain, WindowMain.SelectedTerrain);
            TerrainData data = terrain.GetComponent<Terrain>().terrainData;
            Assert.Equal("Assets/" + terrain.GetComponent<WorldCreatorReference>().Filename.Replace(".xml", string.Empty), AssetDatabase.GetAssetPath(data));
            Assert.Equal(65, Heights(terrain).GetLength(0));
        }

        [Fact]
        public void ThePreviewIsItsOwnObjectAndLeavesAnImportedTerrainAsItWas()
        {
            MakePanels();
            GenerateNewTerrain();
            // A 33 by 33 flat RAW 8 bit file is imported through the Import window, so a
            // WorldCreatorTerrain object exists beside the generated one.
            string file = Path.Combine(ProjectFolder, "imported.raw");
            HeightmapExporter.ExportRawByte(file, new float[33, 33]);
            var import = EditorWindow.GetWindow(typeof(WindowImport), true, "Import Heightmap");
            Host.Choose("RAW 8 bit");
            Host.Press("Choose File ...");
            Host.FilePath(file);
            Host.OnGUI(import);
            GameObject imported = GameObject.Find("WorldCreatorTerrain");
            // The imported terrain's position is kept to show later that the GPU preview does not
            // move it.
            Vector3 position = imported.transform.position;

            Window.UIGeneral.Settings.UpdateFilterProcessorType(ProcessorType.GPU);
            WindowMain.Generator = new WorldCreatorEngine.Generator(Window.UIGeneral, Window.UITexturing, Window.UIObjects);
            WindowMain.Generator.GeneratePreview();

            // The GPU preview must be a separate object whose mesh renderer's material holds the
            // heightmap compute buffer, while the imported terrain keeps its position and unit
            // scale.
            Assert.NotSame(imported, WindowMain.PreviewTerrain);
            Material material = WindowMain.PreviewTerrain.GetComponent<MeshRenderer>().material;
            Assert.NotNull(material);
            Assert.IsType<ComputeBuffer>(material.GetValue("_HeightmapBuffer"));
            Assert.Equal(position, imported.transform.position);
            Assert.Equal(Vector3.one, imported.transform.localScale);
        }

        private static Texture2D Gradient(int width, int height)
        {
            // Red rises with x and green with y, each as index over size, so values stay below 1:
            // at x = 6 of a 12 wide texture red is 0.5.
            var texture = new Texture2D(width, height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    texture.SetPixel(x, y, new Color((float)x / width, (float)y / height, 0));
            return texture;
        }

        [Fact]
        public void InputTexturesOfAnySizeBlendInAndAGeneratorThatGeneratesAgainMatchesANewOne()
        {
            MakePanels();
            Window.UIGeneral.Settings.InputTerrainType = InputTerrainType.Texture;
            Window.UIGeneral.Settings.InputTerrainTexture = Gradient(128, 128);
            GameObject terrain = GenerateNewTerrain();
            IGenerator generator = WindowMain.Generator;

            // The retained generator now meets a 12 by 5 texture, neither square nor the
            // heightmap's size; its result is stored before a fresh Generate runs on the same
            // settings, and both must agree.
            Window.UIGeneral.Settings.InputTerrainTexture = Gradient(12, 5);
            generator.Generate(GeneratorType.Terrain);
            float[,] again = Heights(terrain);
            Generate(GeneratorType.Terrain);

            Assert.Equal(Heights(terrain), again);
        }

        [Fact]
        public void TexturesAndObjectsWithNoTerrainSelectedMakeNoTerrain()
        {
            MakePanels();
            Window.UIGeneral.Settings.UpdateFilterProcessorType(ProcessorType.CPU);
            // With CPU processing and no terrain selected, generating texturing and trees returns
            // null, and a directly built Generator doing the same leaves no terrain selected.
            Assert.Null(Generate(GeneratorType.Texturing | GeneratorType.Trees));
            new WorldCreatorEngine.Generator(Window.UIGeneral, Window.UITexturing, Window.UIObjects).Generate(GeneratorType.Texturing | GeneratorType.Trees);
            Assert.Null(WindowMain.SelectedTerrain);
        }

        [Fact]
        public void TheGpuGeneratorPreviewsAndStoresANewTerrainAndAppliesWhatItsBufferHolds()
        {
            MakePanels();
            Window.UIGeneral.Settings.UpdateFilterProcessorType(ProcessorType.GPU);
            var generator = new WorldCreatorEngine.Generator(Window.UIGeneral, Window.UITexturing, Window.UIObjects);
            WindowMain.Generator = generator;
            generator.GeneratePreview();
            // The preview is centred on the terrain square, so a real width of 1200 would place it
            // at (600, 0, 600).
            float half = Window.UIGeneral.Settings.TerrainRealWidth * 0.5f;
            Assert.Equal(new Vector3(half, 0, half), WindowMain.PreviewTerrain.transform.position);

            generator.Generate(GeneratorType.Terrain);
            GameObject terrain = WindowMain.SelectedTerrain;
            var reference = terrain.GetComponent<WorldCreatorReference>();
            string asset = AssetDatabase.GetAssetPath(terrain.GetComponent<Terrain>().terrainData);
            Assert.Equal("Assets/" + reference.Filename.Replace(".xml", string.Empty), asset);
            // Together with the previous assertion, the reference filename with ".xml" removed
            // must end in ".asset".
            Assert.EndsWith(".asset", asset);

            generator.GeneratePreview();
            var buffer = (ComputeBuffer)WindowMain.PreviewTerrain.GetComponent<MeshRenderer>().material.GetValue("_HeightmapBuffer");
            // A 64 by 64 ramp, value i / 4096, is written into the preview's buffer, and applying
            // must copy it into the terrain.
            var ramp = new float[64 * 64];
            for (int i = 0; i < ramp.Length; i++)
                ramp[i] = i / (float)ramp.Length;
            buffer.SetData(ramp);
            generator.Generate(GeneratorType.Terrain);
            float[,] heights = Heights(terrain);
            // Index 63 * 64 + 5 = 4037 lands at heights[63, 5], so the buffer is read row by row,
            // 64 values per row; the corner of the 65 by 65 heightmap takes the last entry, 4095 /
            // 4096.
            Assert.Equal(ramp[63 * 64 + 5], heights[63, 5]);
            Assert.Equal(ramp[63 * 64 + 63], heights[64, 64]);
        }
    }
}
