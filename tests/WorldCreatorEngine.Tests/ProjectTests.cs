/*
 * Checks that project settings survive saving to XML and loading back. This is tested both through
 * ProjectHelper directly and through the store and reload that Host.Select triggers. FillProject
 * puts non-default values into every panel, and Saved writes the current panels to saved.xml and
 * returns the text. Comparing two Saved results taken before and after a round trip shows whether
 * anything was lost or changed. Switching terrains relies on order: selecting null stores the
 * current settings, then selecting a terrain loads its own.
 */
using System.Globalization;
using System.IO;
using UnityEditor;
using UnityEngine;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Filters.Basic;
using WorldCreatorEngine.Filters.Values;
using WorldCreatorEngine.Masks;
using WorldCreatorEngine.Settings;
using WorldCreatorEngine.Utilities;
using Xunit;

namespace WorldCreatorEngine.Tests
{
    /// <summary>Projects: SaveAs, Open/Import and the save and load on selection.</summary>
    public class ProjectTests : Editor
    {
        /// <summary>Every panel of the window filled with settings other than the defaults.</summary>
        private void FillProject()
        {
            var general = Window.UIGeneral.Settings;
            general.Seed = 4711;
            general.TerrainRealWidth = 1200;
            general.MeanSeaLevel = 0.25f;
            general.HeatMaterialHeatColor = new Color(0, 1, 0, 1);
            general.InputTerrainType = InputTerrainType.Texture;
            general.InputTerrainTexture = TextureAsset("input", (x, y) => 0.5f);
            general.InputTerrainOperationType = InputTerrainOperationType.Average;
            ((IFilterValueFloat)general.InputTerrainLevelStrengths[2]).Value = 0.5f;
            var mask = new Mask("Mountains") { Texture = TextureAsset("mask", (x, y) => 1), Weight = 0.5f, InvertMask = true };
            // The filter's enabled flag, height band and two named values all have to be written
            // and read for the texts to match.
            var filter = new FilterBasic { IsEnabled = false, TerrainHeight = new FloatRange(0, 1, 0.2f, 0.8f) };
            ((IFilterValueFloat)filter.GetFilterValue("Transform %")).Value = 250;
            ((IFilterValueFloat)filter.GetFilterLevel("Level 8")).Value = 12;
            mask.Filters.Add(filter);
            general.Masks.Add(mask);

            Window.UIGenerate.Settings.IsGenerateTexturing = true;
            Window.UIGenerate.Settings.IsGenerateMeshes = true;
            Window.UITexturing.Settings.TextureDescriptions.Add(new TextureDescription { MapDiffuse = TextureAsset("grass", (x, y) => 0.3f), TileSize = 20 });
            Window.UITexturing.Settings.TextureDescriptions.Add(new TextureDescription { MapDiffuse = TextureAsset("rock", (x, y) => 0.6f), CavityType = CavityType.Concave });

            var tree = new TreeDescription { Prefab = PrefabAsset("tree"), Density = 300, Color = new Color(1, 0, 0, 1) };
            // A sub mesh nested in the tree checks that prefab references inside nested lists are
            // kept.
            tree.SubMeshes.Add(new SubMeshDescription { Prefab = PrefabAsset("bush"), Chance = 40 });
            Window.UIObjects.SettingTrees.Trees.Add(tree);
            Window.UIObjects.SettingDetails.Details.Add(new DetailDescription { Texture = TextureAsset("grassblade", (x, y) => 1), ColorDry = new Color(0.5f, 0.25f, 0, 1) });
            Window.UIObjects.SettingDetailMeshes.DetailMeshes.Add(new DetailMeshDescription { Prefab = PrefabAsset("stone"), Occurence = 33 });
            Window.UIObjects.SettingMeshes.Meshes.Add(new MeshDescription { Prefab = PrefabAsset("house"), Radius = 7 });
        }

        private string Saved()
        {
            // Every call overwrites the same file, so only the returned text is compared.
            string path = Path.Combine(ProjectFolder, "saved.xml");
            ProjectHelper.SaveAsXML(path);
            return File.ReadAllText(path);
        }

        [Fact]
        public void EverySettingSurvivesASaveAndALoad()
        {
            MakePanels();
            GameObject terrain = GenerateNewTerrain();
            FillProject();
            string saved = Saved();

            // Deselecting stores the panels with the terrain and reselecting loads them back.
            Host.Select(null);
            Host.Select(terrain);

            // Two masks come back, one more than FillProject added, and the nested sub mesh prefab
            // resolves to its asset path again.
            Assert.Equal(2, Window.UIGeneral.Settings.Masks.Count);
            Assert.Equal("Assets/bush.prefab", AssetDatabase.GetAssetPath(Window.UIObjects.SettingTrees.Trees[0].SubMeshes[0].Prefab));
            // The text saved after the reload must equal the text saved before, so every filled
            // setting came back unchanged.
            Assert.Equal(saved, Saved());
        }

        [Fact]
        public void AProjectSavedUnderADecimalCommaLoadsItsFractionsAndNoAssetThatOnlyResemblesAMissingOne()
        {
            MakePanels();
            GameObject terrain = GenerateNewTerrain();
            ((IFilterValueFloat)Window.UIGeneral.Settings.InputTerrainLevelStrengths[2]).Value = 0.25f;
            Window.UIObjects.SettingTrees.Trees.Add(new TreeDescription { Prefab = PrefabAsset("pine") });
            Window.UIObjects.SettingTrees.Trees.Add(new TreeDescription { Density = 7 });
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The deselect save runs under German formatting, which writes 0.25 as "0,25"; the
            // finally restores the culture even if Select throws, so later tests don't inherit it.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Host.Select(null);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            // The pine prefab is deleted and a "pinetree" prefab made, whose name contains the
            // missing one's.
            AssetDatabase.DeleteAsset("Assets/pine.prefab");
            PrefabAsset("pinetree");

            Host.Select(terrain);

            // The fraction must read back as 0.25 under the restored culture.
            Assert.Equal(0.25f, Window.UIGeneral.Settings.InputTerrainLevelStrengths[2].AsFloat());
            // The tree whose prefab is missing is dropped rather than bound to pinetree, while the
            // tree that never had a prefab stays with its density of 7.
            TreeDescription tree = Assert.Single(Window.UIObjects.SettingTrees.Trees);
            Assert.Equal(7, tree.Density);
            Assert.Null(tree.Prefab);
        }

        [Fact]
        public void EachSelectedTerrainGetsItsOwnSettingsBack()
        {
            MakePanels();
            Window.UIGeneral.Settings.Seed = 1;
            GameObject a = GenerateNewTerrain();
            Window.UIGeneral.Settings.Seed = 2;
            GameObject b = GenerateNewTerrain();

            // Selecting a loads seed 1; the sea level changed on a is stored when b is selected, b
            // shows its own 0, and a returns 0.4.
            Host.Select(a);
            Assert.Equal(1, Window.UIGeneral.Settings.Seed);
            Window.UIGeneral.Settings.MeanSeaLevel = 0.4f;
            Host.Select(b);
            Assert.Equal(2, Window.UIGeneral.Settings.Seed);
            Assert.Equal(0f, Window.UIGeneral.Settings.MeanSeaLevel);
            Host.Select(a);
            Assert.Equal(0.4f, Window.UIGeneral.Settings.MeanSeaLevel);
        }

        [Fact]
        public void OpeningASavedProjectGeneratesItsTerrain()
        {
            MakePanels();
            Window.UIGeneral.Settings.Seed = 99;
            string path = Path.Combine(ProjectFolder, "project.xml");
            ProjectHelper.SaveAsXML(path);
            // MakePanels again gives fresh panels, so the seed can only come from the file.
            MakePanels();

            // What Open/Import runs on the fresh panels
            ProjectHelper.LoadFromXML(path);
            // A resolution of 512 yields a terrain of 513 samples per side.
            Window.UIGeneral.Settings.HeightmapResolution = 512;
            GameObject terrain = GenerateNewTerrain();

            Assert.Equal(99, Window.UIGeneral.Settings.Seed);
            Assert.Equal(513, terrain.GetComponent<Terrain>().terrainData.heightmapResolution);
        }
    }
}
