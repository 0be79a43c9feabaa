/*
 * Tests the Objects tab and object generation against a terrain that the constructor generates.
 * xUnit builds a new instance for each test, so every test starts on fresh panels with its own
 * terrain. EditSubTab scripts the add, duplicate, remove and clear buttons of one sub-tab, drawing
 * the panel after each scripted input. The other tests put descriptions straight into the settings
 * lists, then check the prototypes and heatmap material that generation produces.
 */
using System;
using UnityEditor;
using UnityEngine;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Generators;
using WorldCreatorEngine.Settings;
using WorldCreatorEngine.Utilities;
using Xunit;

namespace WorldCreatorEngine.Tests
{
    /// <summary>The Objects tab (UIObjects.Draw): trees, details, meshes, detail meshes.</summary>
    public class ObjectsTabTests : Editor
    {
        private readonly GameObject terrain;

        public ObjectsTabTests()
        {
            MakePanels();
            terrain = GenerateNewTerrain();
        }

        /// <summary>
        /// Assets are named after the tab, such as "Trees1" and "Trees2", and count reads the
        /// matching settings list; the expected sequence is 2, then 3 after Duplicate, 2 after
        /// Remove, still 2 after answering No to the clear prompt, and 0 after Yes.
        /// </summary>
        private void EditSubTab(string tab, string addField, Func<string, UnityEngine.Object> asset, Func<int> count, string clear)
        {
            Host.Press(tab);
            Window.UIObjects.Draw();
            Host.Give(addField, asset(tab + "1"));
            // Counts are checked only after the Draw that follows each scripted input.
            Window.UIObjects.Draw();
            Host.Give(addField, asset(tab + "2"));
            Window.UIObjects.Draw();
            Assert.Equal(2, count());

            Host.Press("Duplicate");
            Window.UIObjects.Draw();
            Assert.Equal(3, count());
            Host.Press("Remove");
            Window.UIObjects.Draw();
            Assert.Equal(2, count());

            Host.Press(clear);
            // The clear button asks for confirmation, and No must leave the list as it was.
            Host.Answer("No");
            Window.UIObjects.Draw();
            Assert.Equal(2, count());
            Host.Press(clear);
            Host.Answer("Yes");
            Window.UIObjects.Draw();
            Assert.Equal(0, count());
        }

        [Fact]
        public void EachSubTabAddsDuplicatesRemovesAndClears()
        {
            var objects = Window.UIObjects;
            // Meshes use an "Objects" field and a "Clear" button where the other sub-tabs use an
            // Add field and "Remove All".
            EditSubTab("Trees", "Add Tree", PrefabAsset, () => objects.SettingTrees.Trees.Count, "Remove All");
            EditSubTab("Details", "Add Detail", name => TextureAsset(name, (x, y) => 1), () => objects.SettingDetails.Details.Count, "Remove All");
            EditSubTab("Meshes", "Objects", PrefabAsset, () => objects.SettingMeshes.Meshes.Count, "Clear");
            EditSubTab("Detail Meshes", "Add Detail Mesh", PrefabAsset, () => objects.SettingDetailMeshes.DetailMeshes.Count, "Remove All");
        }

        [Fact]
        public void GenerationSetsThePrototypesAndTheTreesRules()
        {
            var objects = Window.UIObjects;
            // FloatRange's last two values are the allowed height and slope bands; the oak keeps
            // its default rules.
            objects.SettingTrees.Trees.Add(new TreeDescription { Prefab = PrefabAsset("pine"), TerrainHeight = new FloatRange(0, 1, 0.3f, 0.6f), TerrainSlope = new FloatRange(0, 90, 20, 50) });
            objects.SettingTrees.Trees.Add(new TreeDescription { Prefab = PrefabAsset("oak") });
            objects.SettingDetails.Details.Add(new DetailDescription { Texture = TextureAsset("grass", (x, y) => 1), ColorHealthy = Color.green, ColorDry = Color.red });
            objects.SettingDetailMeshes.DetailMeshes.Add(new DetailMeshDescription { Prefab = PrefabAsset("stone"), ColorHealthy = Color.white, ColorDry = Color.gray });

            Generate(GeneratorType.Trees | GeneratorType.Details | GeneratorType.DetailMeshes);

            TerrainData data = terrain.GetComponent<Terrain>().terrainData;
            // Tree prototypes follow the list order.
            Assert.Equal(new[] { "pine", "oak" }, Array.ConvertAll(data.treePrototypes, p => p.prefab.name));
            // Detail textures and detail meshes share one detailPrototypes array, the grass
            // texture first and the stone mesh second, each carrying its dry and healthy colours.
            Assert.Equal(2, data.detailPrototypes.Length);
            Assert.Equal("grass", data.detailPrototypes[0].prototypeTexture.name);
            Assert.Equal(Color.red, data.detailPrototypes[0].dryColor);
            Assert.Equal(Color.green, data.detailPrototypes[0].healthyColor);
            Assert.Equal("stone", data.detailPrototypes[1].prototype.name);
            Assert.Equal(Color.gray, data.detailPrototypes[1].dryColor);

            // Pressing that Delete in the Generate panel and drawing removes the stone prototype
            // from the terrain data at once, leaving only the grass.
            Host.Press("Delete", 3);
            Window.UIGenerate.Draw();
            Assert.Equal("grass", Assert.Single(data.detailPrototypes).prototypeTexture.name);
        }

        [Fact]
        public void ATreeDistributedOnTheFirstTextureGetsTheDistributionTexture()
        {
            // A texture layer is generated and the terrain selected first, so the tree can be
            // distributed on texture index 0.
            Window.UITexturing.Settings.TextureDescriptions.Add(new TextureDescription { MapDiffuse = TextureAsset("grass", (x, y) => 1) });
            Generate(GeneratorType.Texturing);
            Host.Select(terrain);
            Window.UIObjects.SettingTrees.Trees.Add(new TreeDescription { Prefab = PrefabAsset("pine"), EnableTextureDistribution = true, SelectedTextureDistributionIndex = 0, TerrainHeight = new FloatRange(0, 1, 0.3f, 0.6f), TerrainSlope = new FloatRange(0, 90, 20, 50) });

            Generate(GeneratorType.Trees);

            Material heat = Resources.Load<Material>("Materials/HeatmapMaterial");
            Assert.NotNull(heat.GetTexture("_CustomTexture"));
            // The heatmap material must show the panel's temporary heatmap texture and the tree's
            // own bounds: heights 0.3 to 0.6 and a minimum slope of 20.
            Assert.Same(Window.UIGenerate.Description.TextureTempHeatmap, heat.GetTexture("_CustomTexture"));
            Assert.Equal(0.3f, heat.GetFloat("_HeightRangeMin"));
            Assert.Equal(0.6f, heat.GetFloat("_HeightRangeMax"));
            Assert.Equal(20f, heat.GetFloat("_TerrainSlopeMin"));
        }

        [Fact]
        public void DetailsFinerThanTheControlMapAndAMeshWithNoPrefabGenerate()
        {
            var objects = Window.UIObjects;
            // A detail map four times finer than the control map, plus a mesh description with no
            // prefab, must still generate; detailWidth follows the 128 detail resolution and the
            // empty mesh adds no detail prototype.
            Window.UIGeneral.Settings.ControlmapResolution = 32;
            Window.UIGeneral.Settings.DetailmapResolution = 128;
            objects.SettingDetails.Details.Add(new DetailDescription { Texture = TextureAsset("grass", (x, y) => 1) });
            objects.SettingDetailMeshes.DetailMeshes.Add(new DetailMeshDescription { Prefab = PrefabAsset("stone") });
            objects.SettingMeshes.Meshes.Add(new MeshDescription());

            Generate(GeneratorType.Terrain | GeneratorType.Details | GeneratorType.DetailMeshes | GeneratorType.Meshes);

            TerrainData data = terrain.GetComponent<Terrain>().terrainData;
            Assert.Equal(128, data.detailWidth);
            Assert.Equal(2, data.detailPrototypes.Length);
        }
    }
}
