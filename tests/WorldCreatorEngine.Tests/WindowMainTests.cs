/*
 * Tests for the main window, run by drawing it through Host and reading the drawn lines as text.
 * Without a licence file the window shows only the licence prompt, and checking an invoice against
 * a local licensing server must keep it that way. Other tests check the colour tags in drawn text,
 * the inspector for a terrain reference, and that the selection lock stops a selection change from
 * saving or loading settings.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEditor;
using UnityEngine;
using WorldCreatorEngine.Editor;
using WorldCreatorEngine.Security;
using WorldCreatorEngine.Utilities;
using Xunit;

namespace WorldCreatorEngine.Tests
{
    /// <summary>The main window: the licence prompt, the invoice check, messages, the About tab, the inspector, the lock.</summary>
    public class WindowMainTests : Editor
    {
        private bool LicenceFileExists()
        {
            // The licence path from SerialValidator is appended to the project's data folder, so
            // it only says whether that file is present.
            return File.Exists(Application.dataPath + SerialValidator.PathToLicenseFile);
        }

        [Fact]
        public void OpeningTheWindowDrawsTheLicencePromptAndNothingBehindIt()
        {
            var screen = Host.OnGUI(Window);

            Assert.Contains(screen, line => line.Contains("No License File Found"));
            Assert.Contains("Invoice ID:", screen);
            Assert.Contains("[Check Invoice ID]", screen);
            // Controls of the main tabs must not be drawn behind the prompt.
            Assert.DoesNotContain("[Generate]", screen);
            Assert.DoesNotContain("[Open/Import]", screen);
            Assert.False(LicenceFileExists());
        }

        [Fact]
        public void TheInvoiceCheckAgainstTheLicensingServerLeavesThePromptShown()
        {
            using (var server = new LicensingServer.LicensingServer())
            {
                // The client is pointed at the local test server, and the finally block restores
                // the fixed URL even when an assertion fails.
                WorldCreator.LicensingServer = server.Url;
                try
                {
                    // A blank invoice is checked as well as a normal one, and neither may leave a
                    // licence file or an exception message on screen.
                    foreach (string invoice in new[] { "Invoice-12345", " " })
                    {
                        Host.Type("Invoice ID:", invoice);
                        Host.Press("Check Invoice ID");
                        Host.OnGUI(Window);
                        // Only the lines from the second OnGUI pass are checked.
                        var screen = Host.OnGUI(Window);

                        Assert.False(LicenceFileExists());
                        Assert.Contains("[Check Invoice ID]", screen);
                        Assert.DoesNotContain("[Generate]", screen);
                        Assert.DoesNotContain(screen, line => line.Contains("Exception"));
                    }
                    // The server must have seen exactly two requests: "Invoice-12345" arrives as
                    // "12345" and the blank entry as an empty string.
                    Assert.Equal(new[] { "12345", string.Empty }, server.Requests.ToArray());
                }
                finally
                {
                    WorldCreator.LicensingServer = "http://licensing.example/";
                }
            }
        }

        [Fact]
        public void DrawnMessagesAndTheAboutTabCarryValidColourTags()
        {
            var screen = Host.OnGUI(Window).ToList();
            Host.Clear();
            Window.UIAbout.Draw();
            // The About tab must draw exactly three lines made of a size-14 bold label followed by
            // one coloured value.
            Assert.Equal(3, Host.Screen.Count(line => Regex.IsMatch(line, "^<size=14><b>[^<]+</b></size> <color=#[0-9A-F]{6}>[^<]+</color>$")));
            screen.AddRange(Host.Screen);

            var tags = screen.SelectMany(line => Regex.Matches(line, "<color=[^>]*>").Select(m => m.Value)).ToList();
            Assert.NotEmpty(tags);
            // Every colour tag from both the window and the About tab must be a six-digit
            // uppercase hex colour, not a colour name.
            Assert.All(tags, tag => Assert.Matches("^<color=#[0-9A-F]{6}>$", tag));
        }

        [Fact]
        public void TheInspectorDrawsTheReferencesPathAndFileName()
        {
            var terrain = new GameObject("terrain");
            var reference = terrain.AddComponent<WorldCreatorReference>();
            reference.Path = "/project/Assets/WorldCreator/Terrains/WorldCreator1.asset.xml";
            reference.Filename = "WorldCreator/Terrains/WorldCreator1.asset.xml";
            Host.Clear();

            Host.Inspect(reference);

            Assert.Contains(reference.Path, Host.Screen);
            Assert.Contains(reference.Filename, Host.Screen);
            // The reference component must also have an editor icon assigned.
            Assert.NotNull(EditorGUIUtility.GetIconForObject(reference));
        }

        [Fact]
        public void WhileTheLockIsOnASelectionChangeNeitherSavesNorLoads()
        {
            MakePanels();
            GameObject a = GenerateNewTerrain();
            GameObject b = GenerateNewTerrain();
            Host.Select(a);
            string saved = File.ReadAllText(a.GetComponent<WorldCreatorReference>().Path);
            var panel = Window.UIGeneral;
            panel.Settings.Seed = 77;

            // Once the lock is on, selecting b must keep the same General panel, keep a selected,
            // and leave a's saved file as it was, even though its seed was changed to 77.
            Host.MenuItemOf(Window, "Lock Selection");
            Host.Select(b);

            Assert.Same(panel, Window.UIGeneral);
            Assert.Same(a, WindowMain.SelectedTerrain);
            Assert.Equal(saved, File.ReadAllText(a.GetComponent<WorldCreatorReference>().Path));

            // The second menu press turns the lock off, so the next selection change builds a new
            // panel and saves a's edited seed into its file.
            Host.MenuItemOf(Window, "Lock Selection");
            Host.Select(b);
            Assert.NotSame(panel, Window.UIGeneral);
            Assert.Contains("seed=\"77\"", File.ReadAllText(a.GetComponent<WorldCreatorReference>().Path));
        }
    }
}
