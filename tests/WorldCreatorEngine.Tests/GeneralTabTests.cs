using System.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;

namespace WorldCreatorEngine.Tests
{
    /// <summary>The General tab (UIGeneral.Draw): masks, filters, input terrain.</summary>
    public class GeneralTabTests : Editor
    {
        public GeneralTabTests()
        {
            // Every test starts with a generated terrain selected.
            MakePanels();
            GenerateHeights();
        }

        private float[,] GenerateHeights()
        {
            // 65 x 65 matches MakePanels' default resolution of 64.
            return GenerateNewTerrain().GetComponent<Terrain>().terrainData.GetHeights(0, 0, 65, 65);
        }

        private static float Mean(float[,] heights, int fromX, int toX)
        {
            float sum = 0;
            for (int z = 0; z < 65; z++)
                for (int x = fromX; x < toX; x++)
                    sum += heights[z, x];
            // Averages columns fromX to toX - 1 over all 65 rows. For example, 0..16 averages 65 *
            // 16 = 1040 samples.
            return sum / (65 * (toX - fromX));
        }

        [Fact]
        public void ClearAllMasksAsksFirstAndKeepsTheDefaultMask()
        {
            Host.Press("New Mask");
            Window.UIGeneral.Draw();
            Assert.Equal(new[] { "Default", "New Mask 1" }, Window.UIGeneral.Settings.Masks.Select(m => m.Name));

            Host.Press("Clear All");
            // Answering "No" leaves both masks in place.
            Host.Answer("No");
            Window.UIGeneral.Draw();
            Assert.Equal(2, Window.UIGeneral.Settings.Masks.Count);

            Host.Press("Clear All");
            Host.Answer("Yes");
            Window.UIGeneral.Draw();
            Assert.Equal("Default", Window.UIGeneral.Settings.Masks.Single().Name);
        }

        [Fact]
        public void TheBaseFilterCanNotBeMovedRemovedOrDisabled()
        {
            // Emptied first, so Host.Screen holds only this draw's lines.
            Host.Clear();
            Window.UIGeneral.Draw();

            Assert.Contains("[Generated Flats]", Host.Screen);
            Assert.DoesNotContain("[Remove]", Host.Screen);
            Assert.DoesNotContain("[Move upwards]", Host.Screen);
            Assert.DoesNotContain("[Move downwards]", Host.Screen);
            Assert.DoesNotContain("Filter Active", Host.Screen);
        }

        [Fact]
        public void ALevelIntensityAndItsResetChangeTheHeights()
        {
            float[,] before = GenerateHeights();
            Host.Type("Filter Level Intensity", true);
            // Level 4 at 0 must change the generated heights.
            Host.Type("Level 4 Intensity", 0f);
            Window.UIGeneral.Draw();
            Assert.NotEqual(before, GenerateHeights());

            ((Filters.Values.IFilterValueFloat)Window.UIGeneral.Settings.Masks[0].Filters[0].GetFilterValue("Transform %")).Value = 50;
            Host.Type("Filter Level Intensity", true);
            Host.Press("Reset", 2);
            Window.UIGeneral.Draw();
            Assert.Equal(100f, Window.UIGeneral.Settings.Masks[0].Filters[0].GetFilterLevel("Level 4").AsFloat());
            Assert.Equal(50f, Window.UIGeneral.Settings.Masks[0].Filters[0].GetFilterValue("Transform %").AsFloat());
        }

        [Fact]
        public void AMaskTextureLowersTheHeightsWhereItIsDark()
        {
            // Gray runs from 0 at x = 0 to 1 at x = 63 and does not change with y, so every row of
            // heights must be the same.
            Host.Give("Mask Texture", TextureAsset("mask", (x, y) => x / 63f));
            Window.UIGeneral.Draw();

            float[,] heights = GenerateHeights();

            for (int z = 0; z < 65; z++)
                Assert.Equal(heights[0, 0], heights[z, 0]);
            Assert.InRange(heights[0, 0], 0f, 1f);
            Assert.True(Mean(heights, 0, 16) < Mean(heights, 48, 65));
        }

        [Fact]
        public void AddFilterListsTheFilterAndUsingItAddsItToTheNewMask()
        {
            Host.Press("New Mask");
            Window.UIGeneral.Draw();
            Host.Press("Add Filter");
            Window.UIGeneral.Draw();
            var windowFilters = EditorWindow.GetWindow<WorldCreatorEngine.Editor.WindowFilters>();
            // Lines that start with a colour tag are left out here and checked on their own below.
            Assert.Equal(new[] { "Type: Standard", "GPUPowered: Yes", "MultiThreaded: Yes", "[Use Filter: Generated Flats]" },
                Host.OnGUI(windowFilters).Where(line => !line.StartsWith("<color=")));
            Assert.Contains(Host.Screen, line => line.Contains("Name: Generated Flats") && line.StartsWith("<color=#"));
            Assert.Contains(Host.Screen, line => line.Contains("Library: Basic<"));

            Host.Press("Use Filter: Generated Flats");
            Host.OnGUI(windowFilters);
            // Using a filter closes the filters window, so GetWindow has to make a new one.
            var reopened = EditorWindow.GetWindow<WorldCreatorEngine.Editor.WindowFilters>();
            Assert.NotSame(windowFilters, reopened);
            reopened.Close();
            Host.Clear();
            Window.UIGeneral.Draw();
            // The filter goes into the new mask, index 1, and not into Default.
            Assert.Equal("Generated Flats", Window.UIGeneral.Settings.Masks[1].Filters.Single().Name);
            Assert.Contains("[Generated Flats]", Host.Screen);
        }

        [Fact]
        public void AnInputTextureAddedRaisesTheHeightsWhereItIsBright()
        {
            float[,] before = GenerateHeights();
            Host.Choose("Texture");
            // Dark in the left half (x < 32), bright in the right half.
            Host.Give("Input Texture", TextureAsset("input", (x, y) => x < 32 ? 0 : 1));
            Window.UIGeneral.Draw();

            float[,] after = GenerateHeights();

            // Columns 40..64 and 0..23 stay clear of the step at 32. After the texture, the bright
            // side must gain more than 0.1 over the dark side, compared with before.
            Assert.True(Mean(after, 40, 65) - Mean(after, 0, 24) > Mean(before, 40, 65) - Mean(before, 0, 24) + 0.1f);
        }
    }
}
